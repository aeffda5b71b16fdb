/*
 * Saves the room's current layout as a preset on the server and, on success, rebuilds the local
 * MySetData for that layout id from the items now placed in the room. SetParameter fills the
 * request's room info from local work data. Parse copies the placed floor and wall items, plus the
 * floor, wall and background themes, from RoomDataManager.
 */
using System;
using LitJson;

namespace Stage
{
	public class RoomMySetSaveTask : BaseTask
	{
		//--------------------------
		#region Private Variables
		private int _layoutId = 0;
		#endregion

		//--------------------------
		#region Public Methods


		public RoomMySetSaveTask()
		{
			type = ApiType.Type.RoomMySetSave;
		}

		public void SetParameter(int layoutID)
		{
			RoomMySetSaveTaskParam param = new RoomMySetSaveTaskParam();

			_layoutId = layoutID;
			param.layout_id = layoutID;
			param.room_info.SetLocalWorkData(-1, false, false);
			param.room_layout_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMySetProcState;

			Params = param;
		}

		protected override int Parse()
		{
			// The local preset is rebuilt only when the server reports success.
			int retCode = base.Parse();
			if(retCode != 1)
			{
				return retCode;
			}

			JsonData data = ResponseData["data"];

			RoomDataManager roomDataManager = RoomSingleton<RoomDataManager>.instance;
			// 使うアイテムのリスト
			System.Collections.Generic.Dictionary<int, RoomWorkTempItemSetData> useItemDatas = roomDataManager.setData;

			MySetData mySetData = RoomSingleton<RoomDataManager>.instance.mySetData[_layoutId];
			// The preset is cleared before refilling. The local copy is built from
			// RoomDataManager.setData rather than from the response, which supplies only the
			// optional update_time.
			mySetData.MySetDataClear();

			if(data.Keys.Contains("update_time"))
			{
				mySetData.saveTime = data["update_time"].ToLong();
			}

			RoomWorkTempItemSetData roomWorkItem;
			foreach(int dataID in useItemDatas.Keys)
			{
				roomWorkItem = useItemDatas[dataID];

				// Floor items go to the floor list, and Wall or AlongTheWall items to the wall
				// list; any other item type is not stored in the preset.
				switch(roomWorkItem._masterItem.type)
				{
					// 床
					case RoomDefine.eItemType.Floor:
					{
						mySetData.AddMySetDataFloor(roomWorkItem._itemID, roomWorkItem._level, roomWorkItem._posNo, 0, roomWorkItem._dirType, null, MySetData.eMySetState.UNKNOWN);
					}
					break;
					// 壁
					case RoomDefine.eItemType.Wall:
					case RoomDefine.eItemType.AlongTheWall:
					{
						mySetData.AddMySetDataWall(roomWorkItem._itemID, roomWorkItem._level, roomWorkItem._posNo, 0, roomWorkItem._dirType, null, MySetData.eMySetState.UNKNOWN);
					}
					break;
				}
			}

			// 床テーマ
			mySetData.AddMySetDataFloorTheme(roomDataManager.floorData._itemID, 0, 0, MySetData.eMySetState.UNKNOWN);
			// 壁テーマ
			mySetData.AddMySetDataWallTheme(roomDataManager.wallData._itemID, 0, 0, MySetData.eMySetState.UNKNOWN);
			// 背景テーマ
			mySetData.AddMySetDataBackTheme(roomDataManager.bgData._itemID, 0, 0, MySetData.eMySetState.UNKNOWN);

			return retCode;
		}

		#endregion

		//--------------------------
		#region Private Classes

		public class RoomMySetSaveTaskParam : BaseParam
		{
			public int layout_id;
			public RoomInfoList room_info = new RoomInfoList();
			public int room_layout_enabled;
			public RoomMySetSaveTaskParam(){}
		}
		#endregion
	}
}
