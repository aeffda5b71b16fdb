/*
 * Serves read-only lookups of special campaign reward rows by id, by campaign id, and by campaign
 * id plus rank, backed either by rows parsed from an in-memory list or by prepared SQLite queries
 * on a MasterCampaignDatabase. In database mode each row read is checked against
 * _lazyPrimaryKeyDictionary, the id-keyed cache, so Get, the single-row lookups and the list
 * lookups share one SpCampaignReward instance per id. Per-key lists are cached in two further
 * dictionaries, ids that Get could not find are remembered in _notFounds, and the dictionary
 * property pulls in the whole table once. Unload drops the caches in database mode so they refill
 * on demand.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Stage
{
	public class MasterSpCampaignReward : AbstractMasterData
	{
		public const string TABLE_NAME = "sp_campaign_reward";

		private MasterCampaignDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// True once the id cache holds the whole table, set by the list constructor or
		/// _ForcePreloadAllEntries and cleared by Unload in database mode.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Ids that Get queried without a result, so repeating Get for them returns null without
		/// another query; created on the first miss.
		/// </summary>
		private HashSet<int> _notFounds;
		
		private Dictionary<int, MasterSpCampaignReward.SpCampaignReward> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Keyed by campaign id in the low 32 bits and rank in the high 32 bits, as packed in
		/// GetListWithCampaignIdAndRankOrderByRankAsc.
		/// </summary>
		private Dictionary<UInt64, List<MasterSpCampaignReward.SpCampaignReward>> _dictionaryWithCampaignIdAndRank;
		private Dictionary<int, List<MasterSpCampaignReward.SpCampaignReward>> _dictionaryWithCampaignId;
		// Constructor for lazy loading.

		public MasterSpCampaignReward(MasterCampaignDatabase db) : base (db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MasterSpCampaignReward.SpCampaignReward>();
			_dictionaryWithCampaignIdAndRank = new Dictionary<UInt64, List<MasterSpCampaignReward.SpCampaignReward>>();
			_dictionaryWithCampaignId = new Dictionary<int, List<MasterSpCampaignReward.SpCampaignReward>>();

			_db = db;
		}
		
		// Constructor for preloading.
		
		public MasterSpCampaignReward(ArrayList list) : base (list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MasterSpCampaignReward.SpCampaignReward>(list.Count);
			_dictionaryWithCampaignIdAndRank = new Dictionary<UInt64, List<MasterSpCampaignReward.SpCampaignReward>>();
			_dictionaryWithCampaignId = new Dictionary<int, List<MasterSpCampaignReward.SpCampaignReward>>();
			for (int i = 0, max = list.Count; i < max; i++)
			{
				MasterSpCampaignReward.SpCampaignReward row = 
					new MasterSpCampaignReward.SpCampaignReward((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				
				// Rows are keyed by their own id column, so two list rows with the same id make
				// Dictionary.Add throw ArgumentException.
				int id = row.id;
				
				_lazyPrimaryKeyDictionary.Add(id, row);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		// Preload methods.
		
		public Dictionary<int, MasterSpCampaignReward.SpCampaignReward> dictionary
		{
			get
			{
				// In database mode the first access loads every row; later accesses return the
				// same cache until Unload clears _preloaded.
				if (!_preloaded)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		// Select one from cache or DB by PK.

		public MasterSpCampaignReward.SpCampaignReward Get(int id)
		{
			int key = id;
			MasterSpCampaignReward.SpCampaignReward orm = null;
			
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out orm)) {
				// Without a database the cache already holds every list row, so a miss there is
				// final.
				if (_db == null) 
				{
					orm = null;
				}
				
				else if (_notFounds == null || !_notFounds.Contains (key)) 
				{
					orm = _SelectOne (id);
					if (orm == null) 
					{
						if (_notFounds == null) 
						{
							_notFounds = new HashSet<int> ();
						}
						_notFounds.Add (key);
					} else 
					{
						_lazyPrimaryKeyDictionary.Add (key, orm);
					}
				}
			}
			
			return orm;
		}
		
		/// <summary>
		/// Column 0 to 5 hold campaign id, rank, reward type, reward id, reward value and lot num;
		/// the id is the bound argument and is not read back.
		/// </summary>
		private MasterSpCampaignReward.SpCampaignReward _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_SpCampaignReward();
			if (query == null)
			{
				// Disk IO failed. Rescue.
				return null;
			}
			// Bind parameters.
			
			if (!query.BindInt(1, id))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			MasterSpCampaignReward.SpCampaignReward orm = null;
			if (query.Step())
			{
				int CampaignId = query.GetInt(0);
				int Rank = query.GetInt(1);
				int RewardType = query.GetInt(2);
				int RewardId = query.GetInt(3);
				int RewardValue = query.GetInt(4);
				int LotNum = query.GetInt(5);

				orm = new MasterSpCampaignReward.SpCampaignReward(id, CampaignId, Rank, RewardType, RewardId, RewardValue, LotNum);
			}
			query.Reset();
			return orm;
		}

		/// <summary>
		/// In list mode it returns the first row with a matching campaign id in dictionary
		/// enumeration order; in database mode it takes the first row the query yields.
		/// </summary>
		public MasterSpCampaignReward.SpCampaignReward GetWithCampaignIdOrderByCampaignIdAsc(int campaignId)
		{
			MasterSpCampaignReward.SpCampaignReward orm = null;
			if (_db == null)
			{
				if (_loadFromMemory)
				{
					foreach(KeyValuePair<int, SpCampaignReward> pair in _lazyPrimaryKeyDictionary)
					{
						if(pair.Value.campaignId == campaignId) return pair.Value;
					}
				}
				return null;
			}

			orm = _SelectWithCampaignIdOrderByCampaignIdAsc(campaignId);
			if (orm == null) return null;
			// If the id is already cached the cached instance is returned instead of the new one,
			// so callers holding the earlier object see the same row.
			int key = orm.id;
			if (_lazyPrimaryKeyDictionary.ContainsKey(key))
			{
				orm = _lazyPrimaryKeyDictionary[key];
				return orm;
			}
			_lazyPrimaryKeyDictionary.Add(key, orm);
			return orm;
		}
		private MasterSpCampaignReward.SpCampaignReward _SelectWithCampaignIdOrderByCampaignIdAsc(int campaignId)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_SpCampaignReward_CampaignId();
			if (query == null)
			{
				// Disk IO failed. Rescue.
				return null;
			}
			// Bind parameters.
			
			if (!query.BindInt(1, campaignId))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			MasterSpCampaignReward.SpCampaignReward orm = null;
			if (query.Step())
			{
				orm = _CreateOrmByQueryResultWithCampaignIdOrderByCampaignIdAsc(query, campaignId);
			}
			query.Reset();
			return orm;
		}

		public List<MasterSpCampaignReward.SpCampaignReward> GetListWithCampaignIdOrderByCampaignIdAsc(int campaignId)
		{
			int key = campaignId;
		
			if (!_dictionaryWithCampaignId.ContainsKey(key))
			{
				if (_loadFromMemory)
				{
					List<MasterSpCampaignReward.SpCampaignReward> list = 
						new List<MasterSpCampaignReward.SpCampaignReward>();
					foreach(KeyValuePair<int, SpCampaignReward> pair in _lazyPrimaryKeyDictionary)
					{
						if(pair.Value.campaignId == campaignId) list.Add(pair.Value);
					}
					// Every row in this list has the requested campaign id, so the comparer
					// returns 0 for each pair and sets no order between them.
					list.Sort(
						(x, y) =>
						{
							return
								x.campaignId - y.campaignId
							;
						}
					);
					_dictionaryWithCampaignId.Add(key, list);
				}
				else
				{
					// On a failed query or bind this returns null without storing it, so a later
					// call tries the query again.
					List<MasterSpCampaignReward.SpCampaignReward> list = _ListSelectWithCampaignIdOrderByCampaignIdAsc(campaignId);
					if (list == null)
					{
						return null;
					}
					_dictionaryWithCampaignId.Add(key, list);
				}
			}

			return _dictionaryWithCampaignId[key];
		}
		
		public List<MasterSpCampaignReward.SpCampaignReward> MaybeListWithCampaignIdOrderByCampaignIdAsc(int campaignId)
		{
			List<MasterSpCampaignReward.SpCampaignReward> list = GetListWithCampaignIdOrderByCampaignIdAsc(campaignId);
			return list != null && list.Count > 0 ? list : null;
		}
		
		private List<MasterSpCampaignReward.SpCampaignReward> _ListSelectWithCampaignIdOrderByCampaignIdAsc(int campaignId)
		{
			List<MasterSpCampaignReward.SpCampaignReward> list = new List<MasterSpCampaignReward.SpCampaignReward>();
			
			// Uses the same prepared statement as _SelectWithCampaignIdOrderByCampaignIdAsc; each
			// method resets it after stepping so the other can rebind it.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_SpCampaignReward_CampaignId();
			if (query == null)
			{
				// Disk IO failed. Rescue.
				return null;
			}
			// Bind parameters.
			
			if (!query.BindInt(1, campaignId))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			while (query.Step())
			{
				MasterSpCampaignReward.SpCampaignReward orm = _CreateOrmByQueryResultWithCampaignIdOrderByCampaignIdAsc(query, campaignId);

				// Swaps each row for the cached instance with the same id, or caches it, so list
				// entries are the same objects Get returns.
				int key = orm.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(key))
				{
					orm = _lazyPrimaryKeyDictionary[key];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
				list.Add(orm);
			}
			query.Reset();
			
			return list;
		}

		/// <summary>
		/// The campaign-id query returns id, rank, reward type, reward id, reward value and lot num
		/// in columns 0 to 5; campaign id is the bound argument.
		/// </summary>
		private MasterSpCampaignReward.SpCampaignReward _CreateOrmByQueryResultWithCampaignIdOrderByCampaignIdAsc(Sqlite3Plugin.PreparedQuery query, int campaignId)
		{
			int Id = query.GetInt(0);
			int CampaignId = campaignId;
			int Rank = query.GetInt(1);
			int RewardType = query.GetInt(2);
			int RewardId = query.GetInt(3);
			int RewardValue = query.GetInt(4);
			int LotNum = query.GetInt(5);

			MasterSpCampaignReward.SpCampaignReward orm = new MasterSpCampaignReward.SpCampaignReward(Id, CampaignId, Rank, RewardType, RewardId, RewardValue, LotNum);
			return orm;
		}

		/// <summary>
		/// Same pattern as the campaign-id lookup with rank added: first match in list mode, first
		/// query row in database mode, then reconciled with the id cache.
		/// </summary>
		public MasterSpCampaignReward.SpCampaignReward GetWithCampaignIdAndRankOrderByRankAsc(int campaignId, int rank)
		{
			MasterSpCampaignReward.SpCampaignReward orm = null;
			if (_db == null)
			{
				if (_loadFromMemory)
				{
					foreach(KeyValuePair<int, SpCampaignReward> pair in _lazyPrimaryKeyDictionary)
					{
						if(pair.Value.campaignId == campaignId &&
							pair.Value.rank == rank) return pair.Value;
					}
				}
				return null;
			}

			orm = _SelectWithCampaignIdAndRankOrderByRankAsc(campaignId, rank);
			if (orm == null) return null;
			int key = orm.id;
			if (_lazyPrimaryKeyDictionary.ContainsKey(key))
			{
				orm = _lazyPrimaryKeyDictionary[key];
				return orm;
			}
			_lazyPrimaryKeyDictionary.Add(key, orm);
			return orm;
		}
		private MasterSpCampaignReward.SpCampaignReward _SelectWithCampaignIdAndRankOrderByRankAsc(int campaignId, int rank)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_SpCampaignReward_CampaignId_Rank();
			if (query == null)
			{
				// Disk IO failed. Rescue.
				return null;
			}
			// Bind parameters.
			
			if (!query.BindInt(1, campaignId))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			if (!query.BindInt(2, rank))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			MasterSpCampaignReward.SpCampaignReward orm = null;
			if (query.Step())
			{
				orm = _CreateOrmByQueryResultWithCampaignIdAndRankOrderByRankAsc(query, campaignId, rank);
			}
			query.Reset();
			return orm;
		}

		public List<MasterSpCampaignReward.SpCampaignReward> GetListWithCampaignIdAndRankOrderByRankAsc(int campaignId, int rank)
		{
			int lo = campaignId;
			int hi = rank;
			// Shift binds tighter than |, so rank lands in the high half. For campaign id 5 and
			// rank 2 the key is 2 × 4294967296 + 5 = 8589934597.
			UInt64 key = (UInt64)lo | (UInt64)hi << 32;
		
			if (!_dictionaryWithCampaignIdAndRank.ContainsKey(key))
			{
				if (_loadFromMemory)
				{
					List<MasterSpCampaignReward.SpCampaignReward> list = 
						new List<MasterSpCampaignReward.SpCampaignReward>();
					foreach(KeyValuePair<int, SpCampaignReward> pair in _lazyPrimaryKeyDictionary)
					{
						if(pair.Value.campaignId == campaignId &&
						   pair.Value.rank == rank) list.Add(pair.Value);
					}
					// Every row in this list has the requested rank, so the comparer returns 0 for
					// each pair.
					list.Sort(
						(x, y) =>
						{
							return
								x.rank - y.rank
							;
						}
					);
					_dictionaryWithCampaignIdAndRank.Add(key, list);
				}
				else
				{
					// On a failed query or bind the null is returned without being cached, so the
					// next call queries again.
					List<MasterSpCampaignReward.SpCampaignReward> list = _ListSelectWithCampaignIdAndRankOrderByRankAsc(campaignId, rank);
					if (list == null)
					{
						return null;
					}
					_dictionaryWithCampaignIdAndRank.Add(key, list);
				}
			}

			return _dictionaryWithCampaignIdAndRank[key];
		}
		
		public List<MasterSpCampaignReward.SpCampaignReward> MaybeListWithCampaignIdAndRankOrderByRankAsc(int campaignId, int rank)
		{
			List<MasterSpCampaignReward.SpCampaignReward> list = GetListWithCampaignIdAndRankOrderByRankAsc(campaignId, rank);
			return list != null && list.Count > 0 ? list : null;
		}
		
		private List<MasterSpCampaignReward.SpCampaignReward> _ListSelectWithCampaignIdAndRankOrderByRankAsc(int campaignId, int rank)
		{
			List<MasterSpCampaignReward.SpCampaignReward> list = new List<MasterSpCampaignReward.SpCampaignReward>();
			
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_SpCampaignReward_CampaignId_Rank();
			if (query == null)
			{
				// Disk IO failed. Rescue.
				return null;
			}
			// Bind parameters.
			
			if (!query.BindInt(1, campaignId))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			if (!query.BindInt(2, rank))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			while (query.Step())
			{
				MasterSpCampaignReward.SpCampaignReward orm = _CreateOrmByQueryResultWithCampaignIdAndRankOrderByRankAsc(query, campaignId, rank);

				// Reconciles each row with the id cache, as the campaign-id list query does.
				int key = orm.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(key))
				{
					orm = _lazyPrimaryKeyDictionary[key];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
				list.Add(orm);
			}
			query.Reset();
			
			return list;
		}

		/// <summary>
		/// This query returns id, reward type, reward id, reward value and lot num in columns 0 to
		/// 4; campaign id and rank are the bound arguments.
		/// </summary>
		private MasterSpCampaignReward.SpCampaignReward _CreateOrmByQueryResultWithCampaignIdAndRankOrderByRankAsc(Sqlite3Plugin.PreparedQuery query, int campaignId, int rank)
		{
			int Id = query.GetInt(0);
			int CampaignId = campaignId;
			int Rank = rank;
			int RewardType = query.GetInt(1);
			int RewardId = query.GetInt(2);
			int RewardValue = query.GetInt(3);
			int LotNum = query.GetInt(4);

			MasterSpCampaignReward.SpCampaignReward orm = new MasterSpCampaignReward.SpCampaignReward(Id, CampaignId, Rank, RewardType, RewardId, RewardValue, LotNum);
			return orm;
		}
		
		
		// Unload from memory if loaded from db.
		
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithCampaignIdAndRank.Clear();
				_dictionaryWithCampaignId.Clear();
				_preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			// The using block disposes this select-all query when the loop ends, so unlike the
			// prepared queries it is not reset. Columns 0 to 6 run id, campaign id, rank, reward
			// type, reward id, reward value, lot num.
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_SpCampaignReward()) 
			{
				while (query.Step ()) 
				{
					int Id = query.GetInt(0);
					int CampaignId = query.GetInt(1);
					int Rank = query.GetInt(2);
					int RewardType = query.GetInt(3);
					int RewardId = query.GetInt(4);
					int RewardValue = query.GetInt(5);
					int LotNum = query.GetInt(6);

					int key = Id;
					MasterSpCampaignReward.SpCampaignReward orm = 
						new MasterSpCampaignReward.SpCampaignReward(Id, CampaignId, Rank, RewardType, RewardId, RewardValue, LotNum);
					// Rows already cached by earlier lookups keep their existing instances; only
					// ids not yet seen are added.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key)) 
					{
						_lazyPrimaryKeyDictionary.Add(key, orm);
					}
				}
			}
			
			_preloaded = true;
		}

		/// <summary>
		/// One reward row, read-only after construction, with each value held in an ObscuredInt and
		/// exposed through a getter-only property.
		/// </summary>
		public class SpCampaignReward
		{
			protected ObscuredInt _id;
			protected ObscuredInt _campaignId;
			protected ObscuredInt _rank;
			protected ObscuredInt _rewardType;
			protected ObscuredInt _rewardId;
			protected ObscuredInt _rewardValue;
			protected ObscuredInt _lotNum;
			
			/// <summary>
			/// Expects id, campaign id, rank, reward type, reward id, reward value and lot num in
			/// elements 0 to 6; int.Parse throws FormatException on non-numeric text.
			/// </summary>
			public SpCampaignReward(string[] @record)
			{
				this._id = int.Parse(@record[0]);
				this._campaignId = int.Parse(@record[1]);
				this._rank = int.Parse(@record[2]);
				this._rewardType = int.Parse(@record[3]);
				this._rewardId = int.Parse(@record[4]);
				this._rewardValue = int.Parse(@record[5]);
				this._lotNum = int.Parse(@record[6]);
			}
			
			public SpCampaignReward(int id = 0,int campaignId = 0,int rank = 0,int rewardType = 0,int rewardId = 0,int rewardValue = 0,int lotNum = 0)
			{
				this._id = id;
				this._campaignId = campaignId;
				this._rank = rank;
				this._rewardType = rewardType;
				this._rewardId = rewardId;
				this._rewardValue = rewardValue;
				this._lotNum = lotNum;
			}
			
			public ObscuredInt id
			{
				get {
					return this._id;
				}
			}
			public ObscuredInt campaignId
			{
				get {
					return this._campaignId;
				}
			}
			public ObscuredInt rank
			{
				get {
					return this._rank;
				}
			}
			public ObscuredInt rewardType
			{
				get {
					return this._rewardType;
				}
			}
			public ObscuredInt rewardId
			{
				get {
					return this._rewardId;
				}
			}
			public ObscuredInt rewardValue
			{
				get {
					return this._rewardValue;
				}
			}
			public ObscuredInt lotNum
			{
				get {
					return this._lotNum;
				}
			}
		}
	}
}
