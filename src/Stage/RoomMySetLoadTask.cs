/*
 * Fetches the list of saved room layout presets and rebuilds each local MySetData from it.
 * SetParameter uses eLoadType to choose whether only names, or names plus placement data, are
 * requested. Parse stores the preset count on user data and reloads the locally saved preset data.
 * For each layout entry it then creates or clears its MySetData and fills in the name, save time,
 * floor and wall items, and themes.
 */
using System;
using LitJson;

namespace Stage
{
	public class RoomMySetLoadTask : BaseTask
	{
		//--------------------------
		#region Public Methods


		public RoomMySetLoadTask()
		{
			type = ApiType.Type.RoomMySetLoad;
		}

		public void SetParameter(eLoadType loadType)
		{
			RoomMySetLoadTaskParam param = new RoomMySetLoadTaskParam();
			// with_items is 0 for names only and 1 for names with placement info.
			param.with_items = (int)loadType;
			param.room_layout_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMySetProcState;

			Params = param;
		}

		protected override int Parse()
		{
			int retCode = base.Parse();
			if(retCode != 1)	return retCode;

			RoomDataManager roomDataManager = RoomSingleton<RoomDataManager>.instance;

			JsonData data = ResponseData["data"];
			JsonData layoutInfoListData = null;
			JsonData layoutDetailData = null;
			JsonData dataRoomInfo = null;
			JsonData dataRoomInfoDetail = null;

			if(data.Keys.Contains("layout_info_list"))
			{
				layoutInfoListData = data["layout_info_list"];
				int i = 0;
				int j = 0;
				int k = 0;
				string mysetName = string.Empty;
				long mysetUpdateTime = 0;

				MySetRoomInfoParam mySetRoomInfoParam = null;

				// myset数をセット
				SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.roomMysetMaxNum = layoutInfoListData.Count;
				SingletonMonoBehaviour<LocalData>.instance.roomSaveData.LoadMysetData();
				for(i=0; i<layoutInfoListData.Count; i++)
				{
					layoutDetailData = layoutInfoListData[i];
					// An entry lacking any of these four keys is skipped, and its existing
					// MySetData, if any, keeps its old contents.
					if(!layoutDetailData.Keys.Contains("layout_id")
					|| !layoutDetailData.Keys.Contains("name")
					|| !layoutDetailData.Keys.Contains("update_time")
					|| !layoutDetailData.Keys.Contains("room_info"))	continue;

					k = layoutDetailData["layout_id"].ToInt();
					mysetName = layoutDetailData["name"].ToString();
					mysetUpdateTime = layoutDetailData["update_time"].ToLong();

					// A layout id not seen before gets a new MySetData; a known one is reused and
					// cleared, so no items from an earlier load remain.
					if(!roomDataManager.mySetData.ContainsKey(k))	roomDataManager.mySetData[k] = new MySetData();

					MySetData mysetData = roomDataManager.mySetData[k];
					mysetData.MySetDataClear();
					mysetData.mysetName = mysetName;
					mysetData.saveTime = mysetUpdateTime;

					// アイテムあり
					dataRoomInfo = layoutDetailData["room_info"];
					if(dataRoomInfo.Keys.Contains("floor"))
					{
						dataRoomInfoDetail = dataRoomInfo["floor"];
						for(j=0; j<dataRoomInfoDetail.Count; j++)
						{
							// Each element is converted by serializing it back to JSON and mapping
							// it onto MySetRoomInfoParam with LitJson.
							mySetRoomInfoParam = JsonMapper.ToObject<MySetRoomInfoParam>(JsonMapper.ToJson(dataRoomInfoDetail[j]));
							mysetData.AddMySetDataFloor(mySetRoomInfoParam);
						}
					}
					if(dataRoomInfo.Keys.Contains("wall"))
					{
						dataRoomInfoDetail = dataRoomInfo["wall"];
						for(j=0; j<dataRoomInfoDetail.Count; j++)
						{
							mySetRoomInfoParam = JsonMapper.ToObject<MySetRoomInfoParam>(JsonMapper.ToJson(dataRoomInfoDetail[j]));
							mysetData.AddMySetDataWall(mySetRoomInfoParam);
						}
					}
					if(dataRoomInfo.Keys.Contains("theme"))
					{
						dataRoomInfoDetail = dataRoomInfo["theme"];
						for(j=0; j<dataRoomInfoDetail.Count; j++)
						{
							mySetRoomInfoParam = JsonMapper.ToObject<MySetRoomInfoParam>(JsonMapper.ToJson(dataRoomInfoDetail[j]));
							// A theme's kind comes from its position in the array, not its
							// contents: index 0 is background, 1 floor, 2 wall, and any further
							// element is ignored.
							switch(j)
							{
								case (int)eThemeTypeId.THEME_TYPE_BG:
								{
									mysetData.AddMySetDataBackTheme(mySetRoomInfoParam.room_item_id, 0, 0, MySetData.eMySetState.UNKNOWN);
								}
								break;
								case (int)eThemeTypeId.THEME_TYPE_FLOOR:
								{
									mysetData.AddMySetDataFloorTheme(mySetRoomInfoParam.room_item_id, 0, 0, MySetData.eMySetState.UNKNOWN);
								}
								break;
								case (int)eThemeTypeId.THEME_TYPE_WALL:
								{
									mysetData.AddMySetDataWallTheme(mySetRoomInfoParam.room_item_id, 0, 0, MySetData.eMySetState.UNKNOWN);
								}
								break;
							}
						}
					}
				}
			}

			return retCode;
		}

		#endregion
		//--------------------------
		#region Private Classes
		//--------------------------
		public class RoomMySetLoadTaskParam : BaseParam
		{
			public int with_items;
			public int room_layout_enabled;
			public RoomMySetLoadTaskParam(){}
		}

		public enum eLoadType
		{
			LOAD_NAME_ONLY = 0,			// 名前のみ取得
			LOAD_ROOM_INFO,				// 名前と配置情報を取得
		}

		public enum eThemeTypeId
		{
			THEME_TYPE_BG = 0,			// 背景
			THEME_TYPE_FLOOR,			// 床
			THEME_TYPE_WALL,			// 壁
		}
		#endregion
	}
}
