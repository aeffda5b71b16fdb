/*
 * Tracks the thumbnail load objects behind UI textures and returns their item thumbnails to the
 * download manager. _thumbnailTable maps each UITexture to its current load object, and _loadTable
 * lists, per load object, every (id, level) pair registered through AddLoadListCount. Add swaps in
 * a fresh load object when a texture asks for something new, then trims the tables once 24 load
 * objects are tracked, keeping only the latest request of objects still bound to a texture.
 * AllRelease is registered for the thumbnail group in the constructor and empties both tables.
 * Both release paths do nothing while the download manager is running.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage {
  public class StageRoomLoadObjectThumbnailManager : RoomSingleton<StageRoomLoadObjectThumbnailManager> {
    private const int THMBNAIL_PANEL_MAX = 12;
	/// <summary>
	/// 24 load objects, twice the panel count, is the point at which RemoveNullKey starts
	/// releasing.
	/// </summary>
	private const int THMBNAIL_OBJECT_MAX = THMBNAIL_PANEL_MAX * 2;
	public struct ThumbnailData {
		public int id;
		public int level;

		public ThumbnailData(int id, int level) {
			this.id = id;
			this.level = level;
		}
	};
	private Dictionary<UITexture, StageRoomLoadObjectThumbnail> _thumbnailTable = new Dictionary<UITexture, StageRoomLoadObjectThumbnail>(THMBNAIL_OBJECT_MAX);
	private Dictionary<StageRoomLoadObjectThumbnail, List<ThumbnailData>> _loadTable = new Dictionary<StageRoomLoadObjectThumbnail, List<ThumbnailData>>();

	public StageRoomLoadObjectThumbnailManager() {
		StageRoomLoadManager.GetInstance().AddReleaseProcess(StageRoomLoadObjectUniqueId.GROUP_ID_THUMBNAIL, AllRelease);
	}

	public int thumbnailTableCount
	{
		get
		{
			return _thumbnailTable.Count;
		}
	}

	public int loadTableCount
	{
		get
		{
			return _loadTable.Count;
		}
	}

	/// <summary>
	/// Every call appends, so the same id and level can be listed more than once for one object.
	/// </summary>
	public void AddLoadListCount(StageRoomLoadObjectThumbnail obj, int id, int level) {
		List<ThumbnailData> list = null;
		if (_loadTable.ContainsKey(obj) == true)
		{
			list = _loadTable[obj];
		}
		else
		{
			list = new List<ThumbnailData>();
			_loadTable.Add(obj, list);
		}
		list.Add(new ThumbnailData(id, level));
	}

	public StageRoomLoadObjectThumbnail Add(UITexture texture, int id, int level)
	{
		// Same as texture != null, where Unity's overloaded == also treats destroyed textures as
		// null. Null is returned both for a null texture and for a request matching what the
		// texture already holds, so callers must handle it.
		if (texture == null == false)
		{
			StageRoomLoadObjectThumbnail obj = null;
			// 指定のオブジェクトが登録済み
			if (_thumbnailTable.ContainsKey(texture) == true)
			{
				obj = _thumbnailTable[texture];
				if (obj.IsSameObject(texture, id, level) == true) {
					return null;
				}
				//旧オブジェクトが登録済み、ロード済み。
				StageRoomLoadManager.GetInstance().StopLoadObject(obj);
				_thumbnailTable.Remove(texture);
			}
			obj = new StageRoomLoadObjectThumbnail(); 
			// ＬＲＵオブジェクト登録
			_thumbnailTable.Add(texture, obj);
			// 全チェック、無効オブジェクトの後始末 
			RemoveNullKey();
			// 指定の引数で初期化し、状態をOPEN
			InitObj(obj, texture, id, level);	
			return obj;
		}
		return null;
	}
	public void AllRelease() {
		// While a download is running nothing is released, and both tables keep their contents.
		if (SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.isRunning == true)
		{
			return;
		}
		SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.UnLoadExec();
		_thumbnailTable.Clear();

		// 外部参照されている可能性があったので、Key＋Listでテーブル管理する。
		StageRoomLoadObjectThumbnail[] keyList = new StageRoomLoadObjectThumbnail[_loadTable.Count];
		// Keys are copied first because removing from a Dictionary while enumerating its Keys
		// throws.
		_loadTable.Keys.CopyTo(keyList, 0);
		for (int keyNum = 0; keyNum < keyList.Length; ++keyNum)
		{
			StageRoomLoadObjectThumbnail key = keyList[keyNum];
			List<ThumbnailData> list = _loadTable[key];

			for (int valueNum = 0; valueNum < list.Count; ++valueNum)
			{
				ThumbnailData value = list[valueNum];
				//持っているオブジェクトを返却。（ロード前だったら、ここでロード予約キャンセル）
				SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.ITEM_THUMBNAIL, value.id, value.level);
			}
			_loadTable.Remove(key);
		}
	}

	//全チェック
	private void RemoveNullKey()
	{
		// 解放担当が列挙中に解放してしまい、不具合が発生するので、
		// ロード中のときは解放処理しない。
		if (SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.isRunning == true)
		{
			return;
		}

		// 上限に達していないので、解放処理を行わず抜ける。
		if (_loadTable.Count < THMBNAIL_OBJECT_MAX)
		{
			return;
		}

		// 追加で２歩進んで一歩下がる処理が入っていて、
		// 内部的にオブジェクトを所持している可能性があるので、前で解放処理をしておく。
		SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.UnLoadExec();

		{ 
			//ＬＲＵチェック
			Dictionary<UITexture, StageRoomLoadObjectThumbnail>.KeyCollection keyColl = _thumbnailTable.Keys;
			UITexture[] arrayKey = new UITexture[keyColl.Count];
			keyColl.CopyTo(arrayKey, 0);

			// Textures destroyed by Unity compare equal to null, and their entries are dropped,
			// which unbinds their load objects for the pass below.
			for (int num = 0; num < arrayKey.Length; ++num)
			{
				// インスタンス解放
				if (arrayKey[num] == null)
				{
					_thumbnailTable.Remove(arrayKey[num]);
				}
			}
		}

		{
			// 外部参照されている可能性があったので、Key＋Listでテーブル管理する。
			StageRoomLoadObjectThumbnail[] keyList = new StageRoomLoadObjectThumbnail[_loadTable.Count];
			_loadTable.Keys.CopyTo(keyList, 0);
			for (int keyNum = 0; keyNum < keyList.Length; ++keyNum)
			{
				StageRoomLoadObjectThumbnail key = keyList[keyNum];
				List<ThumbnailData> list = _loadTable[key];

				// まだＬＲＵに登録されている。
				// →１つ溜めて、後は全部解放する。　ロードキューから、ロードデータを解放
				if(_thumbnailTable.ContainsValue( key ) == true)
				{
					// 解放中に破棄してしまい、UIに設定されているオブジェクトを破棄してしまわない様に、
					// 先に現在持っているオブジェクトを解放する。
					// UIとオブジェクトの紐付は、指定が無ければ「0」初期化される。
					for (int valueNum = list.Count - 2; valueNum >= 0; --valueNum)	// 表示されている物以外を解放:「-2」
					{
						// Starting at Count - 2 keeps the last entry: with [a, b, c], b and then a
						// are released and c stays.
						ThumbnailData value = list[valueNum];
						list.Remove(list[valueNum]);
						SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.ITEM_THUMBNAIL, value.id, value.level);
					}
				}
				else
				{
					// もうＬＲＵには表示されていない物
					// →全部解放する。
					for (int valueNum = 0; valueNum < list.Count; ++valueNum)
					{
						ThumbnailData value = list[valueNum];
						//持っているオブジェクトを返却。（ロード前だったら、ここでロード予約キャンセル）
						SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.ITEM_THUMBNAIL, value.id, value.level);
					}
					// Objects no longer bound to any texture lose their whole list and their table
					// entry.
					_loadTable.Remove(key);
				}
			}
		}
	}

	/// <summary>
	/// 指定の引数で初期化し、状態をOPEN
	/// </summary>
	private void InitObj(StageRoomLoadObjectThumbnail obj, UITexture texture, int id, int level) {
		obj.Init(StageRoomLoadObjectUniqueId.GROUP_ID_THUMBNAIL);
		obj.SetData(texture, id, level);
	}
  }
}	// end of namespace Stage
