/*
 * Serves user rank rows (name, condition and up to two rewards) from either a list of string
 * records or a database. Get caches single rows lazily and remembers ids with no row, while the
 * dictionary property loads every row on first access unless the instance is already preloaded.
 * Each UserRank exposes its two reward triples as a lazily built two-element array.
 * GetUserRankName handles id 100 separately, taking its name from the string master instead of
 * this table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;
using Stage;


namespace Stage
{
	public class MasterUserRank: AbstractMasterData
	{
		public class UserRank
		{
			protected ObscuredInt		_id;
			protected ObscuredString	_name;
			protected ObscuredInt		_condition;
			protected ObscuredInt		_rewardType1;
			protected ObscuredInt		_rewardId1;
			protected ObscuredInt		_rewardValue1;
			protected ObscuredInt		_rewardType2;
			protected ObscuredInt		_rewardId2;
			protected ObscuredInt		_rewardValue2;

			private UserRankRewardData[] _rewardData;

			/// <summary>
			/// Expects nine columns: id, name, condition, then type, id and value for reward 1 and
			/// for reward 2.
			/// </summary>
			public UserRank(string[] record)
			{
				_id				= int.Parse(record[0]);
				_name			= record[1];
				_condition		= int.Parse(record[2]);
				_rewardType1	= int.Parse(record[3]);
				_rewardId1		= int.Parse(record[4]);
				_rewardValue1	= int.Parse(record[5]);
				_rewardType2	= int.Parse(record[6]);
				_rewardId2		= int.Parse(record[7]);
				_rewardValue2	= int.Parse(record[8]);
			}

			public UserRank(int	id = 0, string name = "",int condition = 0, int rewardType1 = 0, int rewardId1 = 0, int rewardValue1 = 0, int rewardType2 = 0, int rewardId2 = 0, int rewardValue2 = 0)
			{
				_id				= id;
				_name			= name;
				_condition		= condition;
				_rewardType1	= rewardType1;
				_rewardId1		= rewardId1;
				_rewardValue1	= rewardValue1;
				_rewardType2	= rewardType2;
				_rewardId2		= rewardId2;
				_rewardValue2	= rewardValue2;
			}

			public ObscuredInt id {
				get {
					return _id;
				}
			}
			public ObscuredString name {
				get {
					return _name;
				}
			}
			public ObscuredInt condition {
				get {
					return _condition;
				}
			}
			public ObscuredInt rewardType1 {
				get {
					return _rewardType1;
				}
			}
			public ObscuredInt rewardId1 {
				get {
					return _rewardId1;
				}
			}
			public ObscuredInt rewardValue1 {
				get {
					return _rewardValue1;
				}
			}
			public ObscuredInt rewardType2 {
				get {
					return _rewardType2;
				}
			}
			public ObscuredInt rewardId2 {
				get {
					return _rewardId2;
				}
			}
			public ObscuredInt rewardValue2 {
				get {
					return _rewardValue2;
				}
			}

			public UserRankRewardData[] rewardData
			{
				get
				{
					// Built on first access and reused afterwards, so every caller gets the same
					// array and element objects.
					if(_rewardData == null)
					{
						_rewardData = new UserRankRewardData[2];
						for(int i=0;i<2;i++)
						{
							_rewardData[i]	= new UserRankRewardData();
						}

						_rewardData[0].Type  = _rewardType1;
						_rewardData[0].Id    = _rewardId1;
						_rewardData[0].Value = _rewardValue1;

						_rewardData[1].Type  = _rewardType2;
						_rewardData[1].Id    = _rewardId2;
						_rewardData[1].Value = _rewardValue2;
					}

					return _rewardData;

				}
			}

		}
		public class UserRankRewardData
		{
			public ObscuredInt Type = 0;
			public ObscuredInt Id = 0;
			public ObscuredInt Value = 0;
		}

		/// <summary>
		/// 報酬で開放されるもの (reward types, as GameDefine.eRewardType)
		/// </summary>
		public enum eGrantItemType
		{
			STORY = (int)GameDefine.eRewardType.Community,
			LIVE = (int)GameDefine.eRewardType.LiveData,
		}

		public const string TABLE_NAME = "user_rank";
		private MasterUserDatabase	_db;
		private bool				_loadFromMemory;
		/// <summary>
		/// True when the dictionary holds every row; list construction sets it, and Unload clears
		/// it for database instances.
		/// </summary>
		private bool				_preloaded;
		private HashSet<int>		_notFounds;

		/// <summary>
		/// SSSランクはマスタ管理されていない
		/// </summary>
		int INDEX_RANK_SSS_NAME = 22;

		Dictionary<int, UserRank>	_lazyPrimaryKeyDictionary;

		public MasterUserRank(MasterUserDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, UserRank>();
			_db = db;
		}

		public MasterUserRank(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, UserRank>(list.Count);
			for (int i = 0, max = list.Count; i < max; i++) {
				// A duplicate id in the list makes Add throw.
				UserRank data = new UserRank((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int key = (int)data.id;

				_lazyPrimaryKeyDictionary.Add(key, data);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, UserRank> dictionary
		{
			get
			{
				// The first access runs one full-table load; a list-built instance is already
				// preloaded and never touches the database here.
				if (!_preloaded)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		public UserRank Get(int id)
		{
			int num = id;
			UserRank result;

			// Same flow as the level lookup: cache, then known-missing set, then a single-row
			// query.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(num, out result)) {
				if (_db != null) {
					if (_notFounds == null || !_notFounds.Contains(num)) {
						result = _SelectOne(id);
						if (result == null) {
							if (_notFounds == null) {
								_notFounds = new HashSet<int>();
							}
							_notFounds.Add(num);
						} else {
							_lazyPrimaryKeyDictionary.Add(num, result);
						}
					}
				} else {
					result = null;
				}
			}
			return result;
		}

		UserRank _SelectOne(int id)
		{
			PreparedQuery query = _db.GetSelectQuery_UserRank();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, id)) {
				return null;
			}
			UserRank data = null;
			if (query.Step()) {
				// The query selects by id, so column 0 is the name and the id comes from the
				// argument.
				data = new UserRank(id, query.GetText(0), query.GetInt(1), query.GetInt(2), query.GetInt(3), query.GetInt(4), query.GetInt(5), query.GetInt(6), query.GetInt(7));
			}
			query.Reset();

			return data;
		}

		public override void Unload()
		{
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
				// Clearing the flag makes the next dictionary access reload all rows.
				_preloaded = false;
			}
		}

		void _ForcePreloadAllEntries()
		{
			using (Query query = _db.GetSelectAllQuery_UserRank()) {
				while (query.Step()) {
					int num = query.GetInt(0);
					// The select-all query returns the id at column 0, so every column sits one
					// position later than in _SelectOne.
					UserRank value = new UserRank(query.GetInt(0), query.GetText(1), query.GetInt(2), query.GetInt(3), query.GetInt(4), query.GetInt(5), query.GetInt(6), query.GetInt(7), query.GetInt(8));
					var key = num;
					// Rows already cached by Get are kept; calling Add for them would throw.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key)) {
						_lazyPrimaryKeyDictionary.Add(key, value);
					}
				}
			}
			_preloaded = true;
		}

		public string GetUserRankName(int id)
		{
			string rankName = string.Empty;

			// Id 100 is not looked up in the table; its name comes from the ProducerRankCommon
			// string category at INDEX_RANK_SSS_NAME.
			if (id == 100) {
				rankName = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_RANK_SSS_NAME);
			} else {
				UserRank rankData = Get(id);
				// An unknown id leaves the result as an empty string, not null.
				if (rankData != null) {
					rankName = (string)rankData.name;
				}
			}

			return rankName;
		}

	}
}
