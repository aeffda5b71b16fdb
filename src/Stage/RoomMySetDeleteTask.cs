/*
 * Deletes one saved room layout preset on the server and, once the call succeeds, clears the
 * matching local MySetData entry.
 */
using System;

namespace Stage
{
	public class RoomMySetDeleteTask : BaseTask
	{
		//--------------------------
		#region Private Variables
		private int _layoutId = 0;
		#endregion

		//--------------------------
		#region Public Methods


		public RoomMySetDeleteTask()
		{
			type = ApiType.Type.RoomMySetDelete;
		}

		public void SetParameter(int layoutID)
		{
			RoomMySetDeleteTaskParam param = new RoomMySetDeleteTaskParam();

			// Kept in a field so Parse can find the same layout after the reply arrives.
			_layoutId = layoutID;
			param.layout_id = layoutID;
			param.room_layout_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMySetProcState;

			Params = param;
		}

		protected override int Parse()
		{
			int retCode = base.Parse();
			if(retCode != 1)	return retCode;

			// Runs only on a return code of 1, so a failed delete leaves the local preset
			// untouched.
			RoomSingleton<RoomDataManager>.instance.mySetData[_layoutId].MySetDataClear();

			return retCode;
		}

		#endregion

		//--------------------------
		#region Private Classes

		public class RoomMySetDeleteTaskParam : BaseParam
		{
			public int layout_id;
			public int room_layout_enabled;
			public RoomMySetDeleteTaskParam(){}
		}
		#endregion
	}
}
