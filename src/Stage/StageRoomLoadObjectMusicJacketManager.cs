/*
 * Tracks one jacket loader per key and the jacket ids each loader has queued, mirroring the item
 * manager with the MUSIC_JACKET download type. Add returns null when the key already has a loader
 * with the same id and action; otherwise it stops any old loader and creates a new one. Each
 * loader's Run reports back through AddLoadListCount. Keys can be any object, so RemoveNullKey
 * only drops keys that are destroyed Unity objects. AllRelease is registered with the stage load
 * manager and removes every queued download.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Stage
{
    public class StageRoomLoadObjectMusicJacketManager : RoomSingleton<StageRoomLoadObjectMusicJacketManager>
	{
		private const int PANEL_MAX = 12;
		
		/// <summary>
		/// 12 + 4, so the tables are trimmed once the load table holds 16 loaders.
		/// </summary>
		private const int OBJECT_MAX = PANEL_MAX + 4;


		public struct MusicJacketData
		{
			public int id;


			public MusicJacketData(int id)
			{
				this.id = id;
			}
		}


		private int _loadCount = 0;
		

		/// <summary>
		/// Maps a key to its current loader; the key may be any object, not only a widget.
		/// </summary>
		private Dictionary<object, StageRoomLoadObjectMusicJacket> _objectTable = new Dictionary<object, StageRoomLoadObjectMusicJacket>(OBJECT_MAX);
		/// <summary>
		/// Maps a loader to the jacket ids it queued, oldest first.
		/// </summary>
		private Dictionary<StageRoomLoadObjectMusicJacket, List<MusicJacketData>> _loadTable = new Dictionary<StageRoomLoadObjectMusicJacket, List<MusicJacketData>>();


		public StageRoomLoadObjectMusicJacketManager()
			: base()
		{
			// The same 1100 value is passed to Init in InitObj.
			StageRoomLoadManager.GetInstance().AddReleaseProcess(1100, AllRelease);
		}


		public int objectTableCount { get { return _objectTable.Count; } }
		public int loadTableCount { get { return _loadTable.Count; } }


		public void AddLoadListCount(StageRoomLoadObjectMusicJacket obj, int id)
		{
			List<MusicJacketData> dataList = null;

			if(_loadTable.ContainsKey(obj))
			{
				dataList = _loadTable[obj];
			}
			else
			{
				dataList = new List<MusicJacketData>();
				_loadTable.Add(obj, dataList);
			}

			dataList.Add(new MusicJacketData(id));
		}


		public StageRoomLoadObjectMusicJacket Add(object key, int id, System.Action<Texture2D> action)
		{
			// A null key cannot be stored as a dictionary key, so nothing is created.
			if (key == null) return null;

			StageRoomLoadObjectMusicJacket obj = null;

			if (_objectTable.ContainsKey(key))
			{
				obj = _objectTable[key];

				// The same key, id and action are already registered, so null means no new load.
				if (obj.IsSameObject(key, id, action)) return null;

				StageRoomLoadManager.GetInstance().StopLoadObject(obj);

				_objectTable.Remove(key);
			}

			obj = new StageRoomLoadObjectMusicJacket();
			_objectTable.Add(key, obj);

			RemoveNullKey();

			InitObj(obj, key, id, action);

			return obj;
		}


		public void AllRelease()
		{
			// Skipped while a download runs, so the tables stay intact until a later release.
			if (SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.isRunning) return;

			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.UnLoadExec();

			_objectTable.Clear();

			StageRoomLoadObjectMusicJacket[] array = new StageRoomLoadObjectMusicJacket[_loadTable.Count];
			_loadTable.Keys.CopyTo(array, 0);

			for (int i = 0; i < array.Length; ++i)
			{
				StageRoomLoadObjectMusicJacket key = array[i];

				List<MusicJacketData> dataList = _loadTable[key];

				for(int j = 0; j < dataList.Count; ++j)
				{
					MusicJacketData data = dataList[j];

					SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.MUSIC_JACKET, data.id, -1);
				}

				_loadTable.Remove(key);
			}
		}


		private void RemoveNullKey()
		{
			if (SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.isRunning) return;

			// Trimming starts only once the load table has 16 or more loaders.
			if(_loadTable.Count < OBJECT_MAX) return;

			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.UnLoadExec();

			Dictionary<object, StageRoomLoadObjectMusicJacket>.KeyCollection key = _objectTable.Keys;

			object[] tmpArray = new object[key.Count];

			key.CopyTo(tmpArray, 0);

			for (int i = 0; i < tmpArray.Length; ++i)
			{
				// Non-Unity keys are never dropped here; Unity keys go only when destroyed, which
				// Unity's overloaded null test detects.
				if (!(tmpArray[i] is UnityEngine.Object) || (UnityEngine.Object)tmpArray[i] != null) continue;

				_objectTable.Remove(tmpArray[i]);
			}

			StageRoomLoadObjectMusicJacket[] array = new StageRoomLoadObjectMusicJacket[_loadTable.Count];
			_loadTable.Keys.CopyTo(array, 0);

			for (int i = 0; i < array.Length; ++i)
			{
				StageRoomLoadObjectMusicJacket loadItem = array[i];

				List<MusicJacketData> dataList = _loadTable[loadItem];

				// A live loader keeps only its last id; with [3, 4] the loop starts at index 0,
				// removes 3 and keeps 4.
				if(_objectTable.ContainsValue(loadItem))
				{
					for(int j = dataList.Count - 2; j >= 0; --j)
					{
						MusicJacketData data = dataList[j];

						dataList.Remove(dataList[j]);

						SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.MUSIC_JACKET, data.id, -1);
					}
				}
				else
				{
					// A loader no longer in the object table releases every queued id and is
					// forgotten.
					for (int j = 0; j < dataList.Count; ++j)
					{
						MusicJacketData data = dataList[j];
						SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.MUSIC_JACKET, data.id, -1);
					}

					_loadTable.Remove(loadItem);
				}
			}			
		}


		private void InitObj(StageRoomLoadObjectMusicJacket obj, object key, int id, System.Action<Texture2D> action)
		{
			// Init must precede SetData, which ignores an object without the Init flag.
			obj.Init(1100);
			obj.SetData(key, id, action);
		}
	}
}
