/*
 * Caches star_rank_effect rows keyed by star rank, each carrying a drop rate and a money rate for
 * four rarity groups. Rows load from an in-memory list or on demand from a MasterCardDatabase.
 * Get, dictionary and Unload follow the same caching flow as the other master tables here:
 * single-row hits are cached, misses are remembered, and the select-all query fills the rest once.
 * GetDropBonusRate and GetMoneyBonusRate build on Get. They reduce a card rarity to one of four
 * simple groups, look up the rank's row and add that group's rate to a base of 1000.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using static Stage.GameDefine;

namespace Stage
{
	public class MasterStarRankEffect : AbstractMasterData
	{
		public const string TABLE_NAME = "star_rank_effect";

		MasterCardDatabase _db = null;
		bool _loadFromMemory = false;
		bool _preloaded = false;
		/// <summary>
		/// Star ranks whose single-row select found nothing; kept across Unload.
		/// </summary>
		HashSet<int> _notFounds = null;
		Dictionary<int, StarRankEffect> _lazyPrimaryKeyDictionary = null;
		
		public MasterStarRankEffect(MasterCardDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, StarRankEffect>();
			_db = db;
		}
		
		public MasterStarRankEffect(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, StarRankEffect>(list.Count);
			for (int i = 0, count = list.Count; i < count; i++)
			{
				var record = list[i] as ArrayList;
				var data = new StarRankEffect(record.ToArray(typeof(string)) as string[]);
				// The key is the star rank from the first field, so two rows with the same rank
				// make Add throw.
				int key = data.starRank;
				_lazyPrimaryKeyDictionary.Add(key, data);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, StarRankEffect> dictionary
		{
			get
			{
				if (!_preloaded)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
			
		public StarRankEffect Get(int starRank)
		{
			int key = starRank;
			StarRankEffect data;
			// A cached rank returns at once; an uncached one is queried only when a database
			// exists and the rank is not in the miss set, else null comes back.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out data))
			{
				if (_db != null)
				{
					if (_notFounds == null || !_notFounds.Contains(key))
					{
						data = _SelectOne(starRank);
						if (data == null)
						{
							if (_notFounds == null)
								_notFounds = new HashSet<int>();
							_notFounds.Add(key);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(key, data);
						}
					}
				}
			}
			return data;
		}

		/**
		 *  一意なレコードを選択
		 */
		StarRankEffect _SelectOne(int starRank)
		{
			var query = _db.GetSelectQuery_StarRankEffect();
			if (query == null)
				return null;
			int queryResult = 0;
			
			// The rank is bound to placeholder 1 and the eight rate columns come back at 0 to 7;
			// in the select-all query the rank is column 0 and the rates sit at 1 to 8.
			queryResult = query.BindInt(1, starRank) ? 0 : 1;
			if (queryResult != 0)
				return null;
			StarRankEffect data = null;
			if (query.Step())
			{
				int param_type1_drop_rate = query.GetInt(0);
				int param_type1_money_rate = query.GetInt(1);
				int param_type2_drop_rate = query.GetInt(2);
				int param_type2_money_rate = query.GetInt(3);
				int param_type3_drop_rate = query.GetInt(4);
				int param_type3_money_rate = query.GetInt(5);
				int param_type4_drop_rate = query.GetInt(6);
				int param_type4_money_rate = query.GetInt(7);
				data = new StarRankEffect(starRank, param_type1_drop_rate, param_type1_money_rate, param_type2_drop_rate, param_type2_money_rate, param_type3_drop_rate, param_type3_money_rate, param_type4_drop_rate, param_type4_money_rate);
			}
			// Reset makes the query reusable by the next Get miss.
			query.Reset();
			
			return data;
		}
		
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_StarRankEffect())
			{
				
				while (query.Step())
				{
					int param_star_rank = query.GetInt(0);
					int param_type1_drop_rate = query.GetInt(1);
					int param_type1_money_rate = query.GetInt(2);
					int param_type2_drop_rate = query.GetInt(3);
					int param_type2_money_rate = query.GetInt(4);
					int param_type3_drop_rate = query.GetInt(5);
					int param_type3_money_rate = query.GetInt(6);
					int param_type4_drop_rate = query.GetInt(7);
					int param_type4_money_rate = query.GetInt(8);
					int key = param_star_rank;
					var data = new StarRankEffect(param_star_rank, param_type1_drop_rate, param_type1_money_rate, param_type2_drop_rate, param_type2_money_rate, param_type3_drop_rate, param_type3_money_rate, param_type4_drop_rate, param_type4_money_rate);
					// Ranks already cached by Get keep their existing objects.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, data);
					}
				}
			}
			_preloaded = true;
		}

		public class StarRankEffect
		{
			protected ObscuredInt _starRank;

			public ObscuredInt starRank
			{
				get
				{
					return _starRank;
				}
			}

			protected ObscuredInt _type1DropRate;

			public ObscuredInt type1DropRate
			{
				get
				{
					return _type1DropRate;
				}
			}

			protected ObscuredInt _type1MoneyRate;

			public ObscuredInt type1MoneyRate
			{
				get
				{
					return _type1MoneyRate;
				}
			}

			protected ObscuredInt _type2DropRate;

			public ObscuredInt type2DropRate
			{
				get
				{
					return _type2DropRate;
				}
			}

			protected ObscuredInt _type2MoneyRate;

			public ObscuredInt type2MoneyRate
			{
				get
				{
					return _type2MoneyRate;
				}
			}

			protected ObscuredInt _type3DropRate;

			public ObscuredInt type3DropRate
			{
				get
				{
					return _type3DropRate;
				}
			}

			protected ObscuredInt _type3MoneyRate;

			public ObscuredInt type3MoneyRate
			{
				get
				{
					return _type3MoneyRate;
				}
			}

			protected ObscuredInt _type4DropRate;

			public ObscuredInt type4DropRate
			{
				get
				{
					return _type4DropRate;
				}
			}

			protected ObscuredInt _type4MoneyRate;

			public ObscuredInt type4MoneyRate
			{
				get
				{
					return _type4MoneyRate;
				}
			}
			
			/// <summary>
			/// Fields are read as rank, then a drop and money pair for each of types 1 to 4; list
			/// rows must use this order, and a non-integer field makes int.Parse throw.
			/// </summary>
			public StarRankEffect(string[] record)
			{
				_starRank = int.Parse(record[0]);
				_type1DropRate = int.Parse(record[1]);
				_type1MoneyRate = int.Parse(record[2]);
				_type2DropRate = int.Parse(record[3]);
				_type2MoneyRate = int.Parse(record[4]);
				_type3DropRate = int.Parse(record[5]);
				_type3MoneyRate = int.Parse(record[6]);
				_type4DropRate = int.Parse(record[7]);
				_type4MoneyRate = int.Parse(record[8]);
			}
			
			public StarRankEffect(int starRank = 0, int type1DropRate = 0, int type1MoneyRate = 0, int type2DropRate = 0, int type2MoneyRate = 0, int type3DropRate = 0, 
			 int type3MoneyRate = 0, int type4DropRate = 0, int type4MoneyRate = 0)
			{
				_starRank = starRank;
				_type1DropRate = type1DropRate;
				_type1MoneyRate = type1MoneyRate;
				_type2DropRate = type2DropRate;
				_type2MoneyRate = type2MoneyRate;
				_type3DropRate = type3DropRate;
				_type3MoneyRate = type3MoneyRate;
				_type4DropRate = type4DropRate;
				_type4MoneyRate = type4MoneyRate;
			}
			
		}

        /// <summary>
        /// Starts from 1000 and adds the drop rate of the card's group: type1 for Normal, type2 for
        /// Rare, type3 for SRare and type4 for SSRare. For example, if rank 3's row has
        /// type2DropRate 150, a Rare card at rank 3 gets 1150. A rank with no row, or a simple
        /// rarity outside the four groups, returns 1000 unchanged.
        /// </summary>
        public int GetDropBonusRate(eCardRarity rarity, int rank)
        {
            int bonusRate = 1000;
            // StageUtil maps the full rarity to its simple group; only the four resulting groups
            // are handled below.
            eCardRaritySimple rarity_s = StageUtil.GetSimpleRarityFromRarity(rarity, false);
            // The rank is the lookup key; a cache miss may run a database query, and a rank
            // already known to be missing gives null without querying.
            StarRankEffect starLv = Get(rank);
            if(starLv != null)
            {
                switch(rarity_s)
                {
                    // Each ObscuredInt rate converts implicitly to int before being added.
                    case eCardRaritySimple.Normal: bonusRate += starLv.type1DropRate; break;
                    case eCardRaritySimple.Rare: bonusRate += starLv.type2DropRate; break;
                    case eCardRaritySimple.SRare: bonusRate += starLv.type3DropRate; break;
                    case eCardRaritySimple.SSRare: bonusRate += starLv.type4DropRate; break;
                    default: bonusRate += 0; break;
                }
            }
            return bonusRate;
        }

        /// <summary>
        /// Same flow as GetDropBonusRate but adds the group's money rate; with type4MoneyRate 500,
        /// an SSRare card gets 1500.
        /// </summary>
        public int GetMoneyBonusRate(eCardRarity rarity, int rank)
        {
            int bonusRate = 1000;
            eCardRaritySimple rarity_s = StageUtil.GetSimpleRarityFromRarity(rarity, false);
            StarRankEffect starLv = Get(rank);
            if (starLv != null)
            {
                switch (rarity_s)
                {
                    case eCardRaritySimple.Normal: bonusRate += starLv.type1MoneyRate; break;
                    case eCardRaritySimple.Rare: bonusRate += starLv.type2MoneyRate; break;
                    case eCardRaritySimple.SRare: bonusRate += starLv.type3MoneyRate; break;
                    case eCardRaritySimple.SSRare: bonusRate += starLv.type4MoneyRate; break;
                    default: bonusRate += 0; break;
                }
            }
            return bonusRate;
        }
    }
}
