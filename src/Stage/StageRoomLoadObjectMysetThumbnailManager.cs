/*
 * Keeps one myset thumbnail loader per key and records every operation type and id each loader has
 * started, so the myset thumbnail manager can be told to remove those resources. Add returns null
 * for a request identical to the current one; otherwise it stops and replaces the old loader. Each
 * loader's Run reports back through AddLoadListCount. Once five or more loaders are tracked and
 * the myset loader is idle, RemoveNullKey trims the tables. AllRelease, registered with the stage
 * load manager, clears them entirely. Resources are removed through
 * RoomMysetThumbnailManager.RemoveResource with the recorded type, not through the download
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Stage
{
    public sealed class StageRoomLoadObjectMysetThumbnailManager : RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>
    {
        /// <summary>
        /// Trimming begins once the load table holds 5 loaders.
        /// </summary>
        private const int OBJECT_MAX = 5;
        
		/// <summary>
		/// Pairs the operation type with the id because RemoveResource needs both.
		/// </summary>
		public struct MysetData
		{
			private StageRoomLoadObjectMysetThumbnail.eType _type;
			private int _id;


			public MysetData(StageRoomLoadObjectMysetThumbnail.eType type, int id)
			{
				_type = type;
				_id = id;
			}


			public StageRoomLoadObjectMysetThumbnail.eType type { get { return _type; } }
			public int id { get { return _id; } }
		}


		private Dictionary<object, StageRoomLoadObjectMysetThumbnail> _objectTable = new Dictionary<object, StageRoomLoadObjectMysetThumbnail>(OBJECT_MAX);
		private Dictionary<StageRoomLoadObjectMysetThumbnail, List<MysetData>> _loadTable = new Dictionary<StageRoomLoadObjectMysetThumbnail, List<MysetData>>();


		public StageRoomLoadObjectMysetThumbnailManager()
		{
			// The same 1300 value is passed to Init in InitObj.
			StageRoomLoadManager.GetInstance().AddReleaseProcess(1300, AllRelease);
		}


		public int objectTableCount { get { return _objectTable.Count; } }
		public int loadTableCount { get { return _loadTable.Count; } }


		public void AddLoadListCount(StageRoomLoadObjectMysetThumbnail obj, StageRoomLoadObjectMysetThumbnail.eType type, int id)
		{
			List<MysetData> dataList = null;

			if(_loadTable.ContainsKey(obj))
			{
				dataList = _loadTable[obj];
			}
			else
			{
				dataList = new List<MysetData>();
				_loadTable.Add(obj, dataList);
			}

			dataList.Add(new MysetData(type, id));
		}


		public StageRoomLoadObjectMysetThumbnail Add(StageRoomLoadObjectMysetThumbnail.eType type, object key, int id, long saveTime, System.Action<Texture2D, RoomTextureIO.eErrorType> action)
        {
            if (key == null) return null;

			StageRoomLoadObjectMysetThumbnail obj = null;

			if (_objectTable.ContainsKey(key))
			{
				obj = _objectTable[key];

                // IsSameObject also fails when a UITexture key has lost its image, so a cleared
                // widget always gets a new loader.
                if (obj.IsSameObject(type, key, id, saveTime, action)) return null;

				StageRoomLoadManager.GetInstance().StopLoadObject(obj);

				_objectTable.Remove(key);
			}

			obj = new StageRoomLoadObjectMysetThumbnail();
			_objectTable.Add(key, obj);

			RemoveNullKey(id);

            InitObj(type, obj, key, id, saveTime, action);

			return obj;
		}


		public void AllRelease()
		{
			RoomMysetThumbnailManager loader = SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager;

			// Skipped while the loader is busy; the tables stay intact until a later call.
			if (loader.isRunning) return;

			loader.UnLoadExec();

			_objectTable.Clear();

			StageRoomLoadObjectMysetThumbnail[] array = new StageRoomLoadObjectMysetThumbnail[_loadTable.Count];
			_loadTable.Keys.CopyTo(array, 0);

			for (int i = 0; i < array.Length; ++i)
			{
				StageRoomLoadObjectMysetThumbnail key = array[i];

				List<MysetData> dataList = _loadTable[key];

				for(int j = 0; j < dataList.Count; ++j)
				{
					// Each recorded type and id is removed through RemoveObj.
					RemoveObj(dataList[j]);
				}

				_loadTable.Remove(key);
			}
		}


		private void RemoveNullKey(int id)
		{
			RoomMysetThumbnailManager loader = SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager;

			if (loader.isRunning) return;

			// Nothing is trimmed until the load table holds at least 5 loaders.
			if(_loadTable.Count < OBJECT_MAX) return;

			loader.UnLoadExec();

			Dictionary<object, StageRoomLoadObjectMysetThumbnail>.KeyCollection key = _objectTable.Keys;

			object[] tmpArray = new object[key.Count];

			key.CopyTo(tmpArray, 0);

			for (int i = 0; i < tmpArray.Length; ++i)
			{
				// Keys that are not Unity objects always stay; Unity keys go only once destroyed.
				if (!(tmpArray[i] is UnityEngine.Object) || (UnityEngine.Object)tmpArray[i] != null) continue;

				_objectTable.Remove(tmpArray[i]);
			}

			StageRoomLoadObjectMysetThumbnail[] array = new StageRoomLoadObjectMysetThumbnail[_loadTable.Count];
			_loadTable.Keys.CopyTo(array, 0);

			for (int i = 0; i < array.Length; ++i)
			{
				StageRoomLoadObjectMysetThumbnail loadItem = array[i];

				List<MysetData> dataList = _loadTable[loadItem];

				// A live loader keeps only its most recent operation; for [Load 2, Save 2, Load
				// 3], Save 2 and Load 2 are removed and Load 3 stays.
				if(_objectTable.ContainsValue(loadItem))
				{
					for(int j = dataList.Count - 2; j >= 0; --j)
					{
						MysetData data = dataList[j];

						dataList.Remove(dataList[j]);

						RemoveObj(data);
					}
				}
				else
				{
					// A loader no longer in the object table removes all its recorded resources
					// and leaves the load table.
					for (int j = 0; j < dataList.Count; ++j)
					{
						RemoveObj(dataList[j]);
					}

					_loadTable.Remove(loadItem);
				}
			}
		}


        private void InitObj(StageRoomLoadObjectMysetThumbnail.eType type, StageRoomLoadObjectMysetThumbnail obj, object key, int id, long saveTime, System.Action<Texture2D, RoomTextureIO.eErrorType> action)
		{
			// Init must precede SetData, which ignores an object without the Init flag.
			obj.Init(1300);
            obj.SetData(type, key, id, saveTime, action);
		}


		private void RemoveObj(MysetData data)
		{
			// Removal goes through the same loader that ran the operation, keyed by type and id.
			RoomMysetThumbnailManager loader = SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager;

            loader.RemoveResource(data.type, data.id);
		}
	}
}
