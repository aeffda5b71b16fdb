/*
 * Renames one saved room layout preset on the server and, after a successful reply, writes the new
 * name into the local MySetData for that layout.
 */
using System;

namespace Stage
{
	public class RoomMySetRenameTask : BaseTask
	{
		//--------------------------
		#region Private Variables
		private int _layoutId = 0;
		private string _name = string.Empty;
		#endregion

		//--------------------------
		#region Public Methods


		public RoomMySetRenameTask()
		{
			type = ApiType.Type.RoomMySetRename;
		}

		public void SetParameter(int layoutID, string name)
		{
			RoomMySetDeleteTaskParam param = new RoomMySetDeleteTaskParam();

			_layoutId = layoutID;
			// Both values are kept in fields because Parse applies them only after the server
			// confirms, so a failed call leaves the local name unchanged.
			_name = name;
			param.layout_id = layoutID;
			param.name = name;
			param.room_layout_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMySetProcState;

			Params = param;
		}

		protected override int Parse()
		{
			int retCode = base.Parse();
			if(retCode != 1)	return retCode;

			RoomSingleton<RoomDataManager>.instance.mySetData[_layoutId].mysetName = _name;

			return retCode;
		}

		#endregion

		//--------------------------
		#region Private Classes

		public class RoomMySetDeleteTaskParam : BaseParam
		{
			public int layout_id;
			public string name;
			public int room_layout_enabled;
			public RoomMySetDeleteTaskParam(){}
		}
		#endregion
	}
}
