/*
 * Renames a unit on the server and, after a successful response, stores the new name on the local
 * unit.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberUnitRenameTask : BaseTask
	{
		private int _unitId;
		private string _rename;

		public MemberUnitRenameTask ()
		{
			type = ApiType.Type.MemberUnitRename;
		}
		
		public void SetParameter (int unitId, string unitName)
		{
			MemberUnitRenameTaskParam param = new MemberUnitRenameTaskParam ();
			
			// [No0101]ユニットname追加
			param.unit_id = unitId;
			param.unit_name = unitName;

			// The id and name are kept so that Parse can apply them after the response; a failed
			// call leaves the local name unchanged.
			_unitId = unitId;
			_rename = param.unit_name;
			Params = param;
			
		}
		
		protected override int Parse ()
		{

			int result = base.Parse ();

			// 失敗したら返す
			if (result != 1) {
				return result;
			}
			
			
			WorkUnitData.UnitData data = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary [_unitId];
			data.unitName = _rename;
			return result;
		}
	}
}
