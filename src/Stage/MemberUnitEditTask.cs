/*
 * Sends the member and costume layout of several units plus the main unit id; a success changes no
 * local data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class MemberUnitEditTask : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MemberUnitEditTask ()
		{
			type = ApiType.Type.MemberUnitEdit;
		}
		
		public void SetParameter(int mainUnit, Dictionary<int, int> unitDataList)
		{
			MemberUnitEditTaskParam param = new MemberUnitEditTaskParam ();
			
			// [NO0101]メインユニットID設定
			param.main_unit_id = mainUnit;
			
			int unitSize = unitDataList.Count;
			// Keys 0 to Count-1 of unitDataList are read in order, and each value is used as a
			// unit id. The keys must therefore run from 0 without gaps, and at most 18 units fit
			// the buffer.
			for (int j = 0; j < unitSize; j++)
			{
				WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[unitDataList[j]];
				
				// ユニット情報の設定
				param.unit_info_list[j] = new MemberUnitEditTaskParam.UnitInfo ();
				
				param.unit_info_list[j].unit_id = (int)unitData.unitId;
				
				// Each unit sends five slots, each with a card serial and a costume id.
				for (int i=0; i<5; i++)
				{
					param.unit_info_list[j].serial_ids[i] = (int)unitData.GetUnitSerial(i);
					param.unit_info_list[j].dress_types[i] = (int)unitData.GetCostumeId(i);
				}
			}
			
			// 配列のサイズをキャストしてまとめて設定
			System.Array.Resize (ref param.unit_info_list, unitSize);
				
			Params = param;
		}
		
		protected override int Parse ()
		{
			int result = base.Parse ();
			
			// 失敗したら返す
			if (result != 1) {
				return result;
			}
			
			return result;
		}
	}
}
