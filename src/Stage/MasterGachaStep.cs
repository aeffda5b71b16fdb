/*
 * Loads gacha step rows into a two-level lookup: the outer key is the step id and the inner key is
 * the step number within that id. Each row needs 19 columns. Columns 0 to 4 are integers for the
 * step and for draw and cost counts, columns 5 and 6 are source strings kept unparsed, and then
 * come four groups of reward type, reward and amount. The constructor groups rows as they arrive,
 * and GetStep reads one entry by both keys; the nested dictionary is not otherwise exposed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterGachaStep
	{
			/// <summary>
			/// Maps a step id to a dictionary from step number to step. For rows (1,1), (1,2) and
			/// (2,1) it holds two outer keys, with two inner entries under id 1.
			/// </summary>
			private Dictionary<int, Dictionary<int, GachaStep>> _dictionary = new Dictionary<int, Dictionary<int, GachaStep>>();

		public class GachaStep
		{
			private ObscuredInt _step_id;
			private ObscuredInt _step_num;
			private ObscuredInt _draw_num;
			private ObscuredInt _draw_guarantee_num;
			private ObscuredInt _cost_num_multi;
			private ObscuredString _source;
			private ObscuredString _source_guarantee;
			private ObscuredInt _reward_type_1;
			private ObscuredInt _reward_1;
			private ObscuredInt _reward_num_1;
			private ObscuredInt _reward_type_2;
			private ObscuredInt _reward_2;
			private ObscuredInt _reward_num_2;
			private ObscuredInt _reward_type_3;
			private ObscuredInt _reward_3;
			private ObscuredInt _reward_num_3;
			private ObscuredInt _reward_type_4;
			private ObscuredInt _reward_4;
			private ObscuredInt _reward_num_4 = 0;

			public GachaStep(string[] record)
			{
				_step_id = int.Parse(record[0]);
				_step_num = int.Parse(record[1]);
				_draw_num  = int.Parse(record[2]);
				_draw_guarantee_num  = int.Parse(record[3]);
				_cost_num_multi  = int.Parse(record[4]);
				// The source columns are stored as raw cell text; only the other columns must be
				// integers.
				_source = record[5];
				_source_guarantee = record[6];
				_reward_type_1 = int.Parse(record[7]);
				_reward_1 = int.Parse(record[8]);
				_reward_num_1 = int.Parse(record[9]);
				_reward_type_2 = int.Parse(record[10]);
				_reward_2 = int.Parse(record[11]);
				_reward_num_2 = int.Parse(record[12]);
				_reward_type_3 = int.Parse(record[13]);
				_reward_3 = int.Parse(record[14]);
				_reward_num_3 = int.Parse(record[15]);
				_reward_type_4 = int.Parse(record[16]);
				_reward_4 = int.Parse(record[17]);
				_reward_num_4 = int.Parse(record[18]);
			}

			public ObscuredInt stepId {
				get { return _step_id; }
			}
			
			public ObscuredInt stepNum {
				get { return _step_num; }
			}
			
			public ObscuredInt drawNum {
				get { return _draw_num; }
			}
			
			public ObscuredInt drawGuaranteeNum {
				get { return _draw_guarantee_num; }
			}
			
			public ObscuredInt costNumMulti {
				get { return _cost_num_multi; }
			}
			
			public ObscuredString source {
				get { return _source; }
			}
			
			public ObscuredString sourceGuarantee {
				get { return _source_guarantee; }
			}
			
			public ObscuredInt rewardType1 {
				get { return _reward_type_1; }
			}
			
			public ObscuredInt reward1 {
				get { return _reward_1; }
			}
			
			public ObscuredInt rewardNum1 {
				get { return _reward_num_1; }
			}
			
			public ObscuredInt rewardType2 {
				get { return _reward_type_2; }
			}
			
			public ObscuredInt reward2 {
				get { return _reward_2; }
			}
			
			public ObscuredInt rewardNum2 {
				get { return _reward_num_2; }
			}
			
			public ObscuredInt rewardType3 {
				get { return _reward_type_3; }
			}
			
			public ObscuredInt reward3 {
				get { return _reward_3; }
			}
			
			public ObscuredInt rewardNum3 {
				get { return _reward_num_3; }
			}
			
			public ObscuredInt rewardType4 {
				get { return _reward_type_4; }
			}
			
			public ObscuredInt reward4 {
				get { return _reward_4; }
			}
			
			public ObscuredInt rewardNum4 {
				get { return _reward_num_4; }
			}

		}
		
		public MasterGachaStep(ArrayList list)
		{
			// Reused on each row to point at the inner dictionary for the current row's step id.
			Dictionary<int, GachaStep> _dic = null;

			for (int i = 0; i < list.Count; i++)
			{
				var record = (ArrayList)list[i];
				var rec = (string[])record.ToArray(typeof(string));

				int stepId  = int.Parse(rec[0]);
				int stepNum  = int.Parse(rec[1]);

				// The first row for a step id creates its inner dictionary, and later rows with
				// that id join it. A repeated pair of step id and step number makes the inner Add
				// throw.
				if (_dictionary.ContainsKey(stepId))
				{
					_dic = _dictionary[stepId];
					_dic.Add(stepNum, new GachaStep(rec));
				} else {
					_dic = new Dictionary<int, GachaStep>();
					_dic.Add(stepNum, new GachaStep(rec));
					_dictionary.Add(stepId, _dic);
				}
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException if either the step id or the step number is absent; there is
		/// no fallback.
		/// </summary>
		public GachaStep GetStep(int stepId, int stepNum) {
			return _dictionary[stepId][stepNum];
		}
	}
}
