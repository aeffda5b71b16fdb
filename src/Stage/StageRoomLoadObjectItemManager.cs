/*
 * Keeps one item loader per UITexture and records every id each loader has queued for download, so
 * those downloads can later be removed. AddItem reuses or replaces the loader for a widget, and
 * each loader's Run calls back into AddLoadListCount. RemoveNullKey trims the tables once the load
 * table reaches ITEM_OBJECT_MAX entries and no download is running. AllRelease, registered with
 * the stage load manager at construction, drops everything.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Stage
{
    public class StageRoomLoadObjectItemManager : RoomSingleton<StageRoomLoadObjectItemManager>
	{
		private const int ITEM_PANEL_MAX = 12;

		private const int ITEM_OBJECT_MAX = 24;


        /// <summary>
        /// Maps each widget to its current loader.
        /// </summary>
        private Dictionary<UITexture, StageRoomLoadObjectItem> _itemTable = new Dictionary<UITexture, StageRoomLoadObjectItem>(ITEM_OBJECT_MAX);
		/// <summary>
		/// Maps each loader to the ids it has queued, in queue order; a loader that ran more than
		/// once has several entries.
		/// </summary>
		private Dictionary<StageRoomLoadObjectItem, List<ItemData>> _loadItemTable = new Dictionary<StageRoomLoadObjectItem, List<ItemData>>();


		public struct ItemData
		{
			public int id;

            
			public ItemData(int id)
			{
				this.id = id;
			}
		}


		public StageRoomLoadObjectItemManager()
		{
			// The same 1200 value is passed to Init in InitItemObj.
			StageRoomLoadManager.GetInstance().AddReleaseProcess(1200, AllRelease);
		}


		public int itemTableCount { get { return _itemTable.Count; } }
		public int loadTableCount { get { return _loadItemTable.Count; } }


		public void AddLoadListCount(StageRoomLoadObjectItem obj, int id)
		{
			List<ItemData> dataList = null;

			if(_loadItemTable.ContainsKey(obj))
			{
				dataList = _loadItemTable[obj];
			}
			else
			{
				dataList = new List<ItemData>();
				_loadItemTable.Add(obj, dataList);
			}

			dataList.Add(new ItemData(id));
		}


		public StageRoomLoadObjectItem AddItem(UITexture texture, int id)
		{
            if (texture == null) return null;
            
            StageRoomLoadObjectItem obj = null;

			if (_itemTable.ContainsKey(texture))
			{
				obj = _itemTable[texture];

				// The same widget and id are already bound, so null tells the caller there is
				// nothing new to load.
				if (obj.IsSameObject(texture, id)) return null;

				// A different id for the same widget stops the old loader before a fresh one
				// replaces it.
				StageRoomLoadManager.GetInstance().StopLoadObject(obj);

				_itemTable.Remove(texture);
			}

			obj = new StageRoomLoadObjectItem();
			_itemTable.Add(texture, obj);

			RemoveNullKey();

			InitItemObj(obj, texture, id);

			return obj;
		}


		public void AllRelease()
		{
			// Skipped entirely while a download is running, so nothing is released mid-download.
			if (SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.isRunning) return;

			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.UnLoadExec();

			_itemTable.Clear();

			StageRoomLoadObjectItem[] array = new StageRoomLoadObjectItem[_loadItemTable.Count];
			_loadItemTable.Keys.CopyTo(array, 0);

			for (int i = 0; i < array.Length; ++i)
			{
				StageRoomLoadObjectItem key = array[i];

				List<ItemData> dataList = _loadItemTable[key];

				for(int j = 0; j < dataList.Count; ++j)
				{
					ItemData data = dataList[j];

					SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.ITEM, data.id, -1);
				}

				_loadItemTable.Remove(key);
			}
		}


		private void RemoveNullKey()
		{
			if (SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.isRunning) return;

			// Trimming starts only once the load table holds 24 or more loaders.
			if (_loadItemTable.Count < ITEM_OBJECT_MAX) return;

			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.UnLoadExec();

			Dictionary<UITexture, StageRoomLoadObjectItem>.KeyCollection key = _itemTable.Keys;

			UITexture[] tmpArray = new UITexture[key.Count];

			key.CopyTo(tmpArray, 0);

			for (int i = 0; i < tmpArray.Length; ++i)
			{
				// Unity's overloaded null test is true for destroyed widgets, so only keys whose
				// UITexture was destroyed are removed.
				if (tmpArray[i] != null) continue;

				_itemTable.Remove(tmpArray[i]);
			}

			StageRoomLoadObjectItem[] array = new StageRoomLoadObjectItem[_loadItemTable.Count];
			_loadItemTable.Keys.CopyTo(array, 0);

			for (int i = 0; i < array.Length; ++i)
			{
				StageRoomLoadObjectItem loadItem = array[i];
                
				List<ItemData> dataList = _loadItemTable[loadItem];

				// A loader still bound to a widget keeps only its newest id; the loop starts at
				// Count-2, so for [5, 8, 9] it removes 8, then 5, and leaves 9.
				if(_itemTable.ContainsValue(loadItem))
				{
					for(int j = dataList.Count - 2; j >= 0; --j)
					{
						ItemData data = dataList[j];

						dataList.Remove(dataList[j]);

                        SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.ITEM, data.id, -1);
					}
				}
				else
				{
					// A loader no longer in the item table releases all its queued ids and leaves
					// the load table.
					for (int j = 0; j < dataList.Count; ++j)
					{
						ItemData data = dataList[j];

                        SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.ITEM, data.id, -1);
					}

					_loadItemTable.Remove(loadItem);
				}
			}
		}


		private void InitItemObj(StageRoomLoadObjectItem obj, UITexture texture, int id)
		{
			// Init must come before SetData, which ignores an object without the Init flag.
			obj.Init(1200);
			obj.SetData(texture, id);
		}
	}
}
