/*
 * Serves rows of the live_daily_bonus_drop table by id, either preloaded from a list of string
 * records or fetched one at a time through a SQLite prepared query and cached. Ids the database
 * lacks are remembered, so they are not queried again. Callers also register bonus windows of id,
 * start and end. GetNowBonusData keeps the windows that contain the server time and resolves each
 * through Get, and GetImageIdList gathers the distinct image ids of every registered bonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	public class MasterLiveDailyBonusDrop : AbstractMasterData
	{
        public const string TABLE_NAME = "live_daily_bonus_drop";

		private List<BonusData> _bonusDataList = new List<BonusData>();
		public MasterLiveDailyBonusDrop(MasterLiveDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, LiveDailyBonusDrop>();
			_db = db;
		}
		public MasterLiveDailyBonusDrop(ArrayList list)
			: base(list)
		{
			// No database is kept here, so Get can only answer from these preloaded rows.
			_lazyPrimaryKeyDictionary = new Dictionary<int, LiveDailyBonusDrop>(list.Count);
			for (int i = 0, count = list.Count; i < count; ++i)
			{
				// Column 0 holds the id and column 7 the image id, as read by the record
				// constructor.
				string[] record = (string[])((ArrayList)list[i]).ToArray(typeof(string));
				LiveDailyBonusDrop row = new LiveDailyBonusDrop(record);
				int key = row.id;
				// A duplicate id makes Dictionary.Add throw.
				_lazyPrimaryKeyDictionary.Add(key, row);
			}
			// Marks the rows as preloaded so that Unload keeps them.
			_loadFromMemory = true;
		}

		public LiveDailyBonusDrop Get(int id)
		{
			int key = id;
			LiveDailyBonusDrop result;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out result))
			{
				if (_db == null)
				{
					result = null;
				}
				else if (_notFounds == null || !_notFounds.Contains(key))
				{
					result = this._SelectOne(id);
					if (result == null)
					{
						if (_notFounds == null)
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, result);
					}
				}
			}
			return result;
		}

		private LiveDailyBonusDrop _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_LiveDailyBonusDrop();
			if (query == null)
			{
				return null;
			}
			// SQLite parameter indexes start at 1.
			if (! query.BindInt(1, id))
			{
				return null;
			}

			LiveDailyBonusDrop result = null;
			// Only the first row is read, and its column 0 is the image id.
			if (query.Step())
			{
				int imgId = query.GetInt(0);
				result = new LiveDailyBonusDrop(id, imgId);
			}
			// Resets the shared prepared query so the next call can bind again.
			query.Reset();
			return result;
		}

		private MasterLiveDatabase _db;
		private bool _loadFromMemory;
		private HashSet<int> _notFounds;

		/*************************
		 * on-memory destructor
		 *************************/
		public override void Unload()
		{
			// Only database-fed cache entries are dropped, and the not-found set is kept.
			if (! _loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		private Dictionary<int, LiveDailyBonusDrop> _lazyPrimaryKeyDictionary;

		/********************
		 * LiveDailyBonusDrop
		 ********************/
		public class LiveDailyBonusDrop
		{
			protected ObscuredInt _id;
			protected ObscuredInt _imgId;

			public LiveDailyBonusDrop(string[] record)
			{
				this._id = int.Parse(record[0]); this._imgId = int.Parse(record[7]);
			}
	
			public LiveDailyBonusDrop(int id = 0, int imgId = 0)
			{
				this._id = id; this._imgId = imgId;
			}

			public ObscuredInt id { get { return _id; } }
			public ObscuredInt imgId { get { return _imgId; } }
		}

		// ライブ用ドロップ情報作成

		public void ClearBonusData()
		{
			_bonusDataList.Clear();
		}

		public void AddBonusData(int id, int startTime, int endTime)
		{
			BonusData bonus = new BonusData();
			bonus.id = id;
			bonus.startTime = startTime;
			bonus.endTime = endTime;
			_bonusDataList.Add(bonus);
		}

		public List<LiveDailyBonusDrop> GetNowBonusData()
		{
			List<LiveDailyBonusDrop> bonusDataList = new List<LiveDailyBonusDrop>();
			int now = (int)TimeUtil.GetServerTimeStamp();
			for (int i = 0; i < _bonusDataList.Count; ++i)
			{
				// Both bounds are inclusive: with start 100 and end 200, a time of 200 matches and
				// 201 does not.
				if ((int)_bonusDataList[i].startTime > now) continue;
				if (now > (int)_bonusDataList[i].endTime) continue;
				if (Get((int)_bonusDataList[i].id) == null) continue;
				bonusDataList.Add(Get((int)_bonusDataList[i].id));
			}
			return bonusDataList;
		}

		public List<int> GetImageIdList()
		{
			List<int> imageIdList = new List<int>();
			for (int i = 0; i < _bonusDataList.Count; ++i)
			{
				LiveDailyBonusDrop drop = Get((int)_bonusDataList[i].id);
				if (drop == null) continue;
				int imageId = (int)drop.imgId;
				// Keeps the first occurrence of each image id in registration order.
				if (imageIdList.Contains(imageId)) continue;
				imageIdList.Add(imageId);
			}
			return imageIdList;
		}

		#region Structs

		public struct BonusData
		{
			public ObscuredInt id;
			public ObscuredInt startTime;
			public ObscuredInt endTime;
		};

		#endregion
	}
}
