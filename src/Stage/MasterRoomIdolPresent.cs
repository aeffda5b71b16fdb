/*
 * Looks up room idol present rows by id, each holding a reward type, reward id, reward count and
 * image name. Found rows are cached in a dictionary and missing ids in a set, so Get queries the
 * database at most once per id. A list-backed instance parses every row in its constructor and
 * keeps it through Unload. A database-backed instance only gains entries one id at a time through
 * Get. There is no full-table read and no public view of the whole cache.
 */
using Generic = System.Collections.Generic;

namespace Stage
{
	// ----------------------------------------------------------------------
	// room_idol_present
	public class MasterRoomIdolPresent : AbstractMasterData
	{
		public const string TABLE_NAME = "room_idol_present";
		private MasterRoomDatabase _db;
		private bool _loadFromMemory;

		/// <summary>
		/// Created on the first miss and never cleared, including by Unload, so a missing id stays
		/// null without another query.
		/// </summary>
		private Generic.HashSet<int> _notFounds;
		private Generic.Dictionary<int, RoomIdolPresent> _lazyPrimaryKeyDictionary;

		public MasterRoomIdolPresent(MasterRoomDatabase db)
			:base((AbstractMasterDatabase)db)
		{
			this._lazyPrimaryKeyDictionary = new Generic.Dictionary<int, RoomIdolPresent>();
			this._db = db;
		}

		//全件展開でも、PrimaryKeyでの公開はやはり欲しいという意見が出たため、PrimaryKeyでアクセス可能状態で全件展開して読み込むモードのコンストラクタ。
		//こちらはよりマスターデータに対して素朴にアクセスできるように、RoomIdolPresentをpublicにしました。
		public MasterRoomIdolPresent(System.Collections.ArrayList list)
			:base(list)
		{
			// Add throws if two list rows share an id.
			this._lazyPrimaryKeyDictionary = new Generic.Dictionary<int, RoomIdolPresent>(list.Count);
			for (var i = 0; i < list.Count; ++i) {
				var record = new RoomIdolPresent((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				var key = (int)(record.id);
				this._lazyPrimaryKeyDictionary.Add(key, record);
			}
			// In list mode the flag only makes Unload keep the parsed rows, since _db stays null
			// and Get cannot query.
			this._loadFromMemory = true;
		}
		
		public RoomIdolPresent Get(int id)
		{
			var key = id;
			RoomIdolPresent returnValue;
			if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out returnValue)) {
				// Without a database, an id that is not in the list returns null.
				if (this._db == null) {
					returnValue = null;
					return returnValue;
				}
				if (this._notFounds != null && this._notFounds.Contains(key)) {
					return returnValue;
				}
				returnValue = this._SelectOne(id);
				if (returnValue == null) {
					if (this._notFounds == null) {
						this._notFounds = new Generic.HashSet<int>();
					}
					this._notFounds.Add(key);
					return returnValue;
				}
				this._lazyPrimaryKeyDictionary.Add(key, returnValue);
			}
			return returnValue;
		}

		private RoomIdolPresent _SelectOne(int id)
		{
			var query = this._db.GetSelectQuery_RoomIdolPresent();
			if (query == null) {
				return null;
			}
			// A bind failure returns null, and Get then caches the id as not found.
			if (!query.BindInt(1, id)) {
				return null;
			}
			RoomIdolPresent record = null;
			// Reads only the first row; columns 0 to 3 are reward type, reward id, reward count
			// and image, and the id is the bound parameter.
			if (query.Step()) {
				var _rewardType = query.GetInt(0);
				var _rewardId = query.GetInt(1);
				var _rewardNum = query.GetInt(2);
				var _image = query.GetText(3);
				record = new RoomIdolPresent(id: id, rewardType: _rewardType, rewardId: _rewardId, rewardNum: _rewardNum, image: _image);
			}
			// Reset runs whether or not a row was found, so the query can be stepped again on a
			// later call.
			query.Reset();
			return record;
		}

		public override void Unload()
		{
			if (!this._loadFromMemory) {
				// In database mode the cache is emptied, and later Gets query again for ids that
				// were found.
				this._lazyPrimaryKeyDictionary.Clear();
			}
		}
		
		// ----------------------------------------------------------------------
		// RoomIdolPresent
		public class RoomIdolPresent
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardNum;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _image;

			public RoomIdolPresent(string[] record)
			{
				// Reads index 0 and indices 3 to 6, skipping 1 and 2; for example a row {"7", a,
				// b, "1", "100", "3", "icon"} gives id 7, rewardType 1, rewardId 100, rewardNum 3
				// and image "icon".
				_id = int.Parse(record[0]);
				_rewardType = int.Parse(record[3]);
				_rewardId = int.Parse(record[4]);
				_rewardNum = int.Parse(record[5]);
				_image = record[6];
			}

			/// <summary>
			/// With no arguments every number is 0 and the image is an empty string.
			/// </summary>
			public RoomIdolPresent(int id=0, int rewardType=0, int rewardId=0, int rewardNum=0, string image="")
			{
				_id = id;
				_rewardType = rewardType;
				_rewardId = rewardId;
				_rewardNum = rewardNum;
				_image = image;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id {
				get { return this._id; }
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType {
				get { return this._rewardType; }
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId {
				get { return this._rewardId; }
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardNum {
				get { return this._rewardNum; }
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString image {
				get { return this._image; }
			}

		}
	}
}
