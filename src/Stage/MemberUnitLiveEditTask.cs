/*
 * Sends one unit's new member list under the same API type as the multi-unit edit; a success
 * changes no local data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class MemberUnitLiveEditTask : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MemberUnitLiveEditTask ()
		{
			type = ApiType.Type.MemberUnitEdit;
		}
		
		public void SetParameter(int mainUnit, int selectUnit, List<int> unitData)
		{
			// Costumes are taken from the unit's current local data, while the serials come from
			// the list passed in.
			WorkUnitData.UnitData unitTempData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[selectUnit];
			
			MemberUnitLiveEditTaskParam param = new MemberUnitLiveEditTaskParam ();
			
			// [NO0101]メインユニットID設定
			param.main_unit_id = mainUnit;
			param.unit_info_list[0] = new MemberUnitLiveEditTaskParam.UnitInfo ();
			param.unit_info_list[0].unit_id = selectUnit;
			
			// unitData must hold at least five entries; only the first five are sent.
			for (int i=0; i<5; i++)
			{
				param.unit_info_list[0].serial_ids[i] = unitData[i];
				param.unit_info_list[0].dress_types[i] = (int)unitTempData.GetCostumeId(i);
			}
			
			// 配列のサイズをキャストしてまとめて設定
			System.Array.Resize (ref param.unit_info_list, 1);
				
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
