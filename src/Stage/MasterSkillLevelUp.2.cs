/*
 * Loads rows that pair a rarity difference with a probability value into SkillLevelUpData entries.
 * Each entry is keyed by its rarity difference, the same column 0 it stores, so each difference
 * may appear only once; a repeat makes Dictionary.Add throw.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterSkillLevelUp
	{
		private Dictionary<int, SkillLevelUpData> _dictionary = new Dictionary<int, SkillLevelUpData>();
				
		public class SkillLevelUpData
		{
			private ObscuredInt _diffRarity;
			private ObscuredInt _prob;
			
			public SkillLevelUpData(string[] record)
			{
				// Both columns must be integers or int.Parse throws.
				_diffRarity = int.Parse(record[0]);
				_prob  = int.Parse(record[1]);
			}
			
			public ObscuredInt diffRarity
			{
				get { return _diffRarity; }
			}
			
			public ObscuredInt prob
			{
				get { return _prob; }
			}
		}
		
		public MasterSkillLevelUp(ArrayList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var record = (ArrayList)list[i];
				var rec = (string[])record.ToArray(typeof(string));
				
				int key = int.Parse(rec[0]);
				
				_dictionary.Add(key, new SkillLevelUpData(rec));
			}
		}
		
		public Dictionary<int, SkillLevelUpData> dictionary
		{
			get { return _dictionary; }
		}
	}
}
