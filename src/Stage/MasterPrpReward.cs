/*
 * Holds PRP reward rows keyed by id, built either from parsed string records or lazily from SQLite
 * through prepared queries. Get caches each row it finds and remembers missing ids, so repeated
 * misses do not query again. The dictionary property loads every row on first database-backed
 * access. Each row exposes its two reward slots as a small array, and GetPrpRewardList returns all
 * rows ordered by condition.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class MasterPrpReward : AbstractMasterData
	{
		public const string TABLE_NAME = "prp_reward";

		private MasterPrpDatabase									_db;
		private bool												_loadFromMemory												= false;
		private bool												_preloaded													= false;
		/// <summary>
		/// Ids whose single-row query found nothing; created on the first miss and not cleared by
		/// Unload.
		/// </summary>
		private HashSet<int>										_notFounds;
		/// <summary>
		/// Only missing keys are ever added, so one instance per id is shared by all lookups.
		/// </summary>
		private Dictionary<int, PrpReward>							_lazyPrimaryKeyDictionary;

		public	MasterPrpReward(MasterPrpDatabase db)
			:	base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PrpReward>();
			_db = db;
		}

		public	MasterPrpReward(ArrayList list)
			:	base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PrpReward>(list.Count);
			for (int i = 0, size = list.Count; i < size; ++i)
			{
				// Rows are string lists of eight numeric fields, id first; a repeated id makes Add
				// throw.
				PrpReward item = new PrpReward((string[])(((ArrayList)list[i]).ToArray(typeof(string))));
				int key = (int)item.id;
				_lazyPrimaryKeyDictionary.Add(key, item);
			}
			// Record-built data cannot be reloaded, so these flags keep both the full load and
			// Unload away from it.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public	Dictionary<int, PrpReward>	dictionary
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

		public	PrpReward			Get(int id)
		{
			int key = id;
			PrpReward ret;
			// For an id already recorded as absent, ret keeps the null that TryGetValue set and no
			// query runs.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out ret))
			{
				if (_db == null)
				{
					ret = null;
				}
				else if (_notFounds != null && _notFounds.Contains(key))
				{
					// skip. No database transactions
				}
				else
				{
					ret = _SelectOne(id);
					if (ret == null)
					{
						if (_notFounds == null)
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, ret);
					}
				}
			}

			return ret;
		}

		private PrpReward _SelectOne(int id)
		{
			// Parameter 1 is the id and the row starts at condition, so the id comes from the
			// argument.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_PrpReward();
			if (query == null)
			{
				return null;
			}

			bool bindOk;
			bindOk = query.BindInt(1,id);
			if (!bindOk)
			{
				return null;
			}

			PrpReward ret = null;
			bool moreRow = query.Step();
			if (moreRow)
			{
				int conditionColumn = query.GetInt(0);
				int rewardType1Column = query.GetInt(1);
				int rewardId1Column = query.GetInt(2);
				int rewardValue1Column = query.GetInt(3);
				int rewardType2Column = query.GetInt(4);
				int rewardId2Column = query.GetInt(5);
				int rewardValue2Column = query.GetInt(6);
				ret = new PrpReward(id,conditionColumn,rewardType1Column,rewardId1Column,rewardValue1Column,rewardType2Column,rewardId2Column,rewardValue2Column);
			}
			else
			{
				// do nothing
			}
			// Reset lets the reused prepared statement be bound and stepped again by the next
			// call.
			query.Reset();
			return ret;
		}

		public	override		void		Unload()
		{
			// Only database-backed data is cleared; the next dictionary access reloads it in full.
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}

		void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_PrpReward())
			{
				while (query.Step())
				{
					// Select-all puts id in column 0, shifting every other column one index up
					// from the single-row query.
					int idColumn = query.GetInt(0);
					int conditionColumn = query.GetInt(1);
					int rewardType1Column = query.GetInt(2);
					int rewardId1Column = query.GetInt(3);
					int rewardValue1Column = query.GetInt(4);
					int rewardType2Column = query.GetInt(5);
					int rewardId2Column = query.GetInt(6);
					int rewardValue2Column = query.GetInt(7);
					int key;
					PrpReward item;
					key = idColumn;
					item = new PrpReward(idColumn,conditionColumn,rewardType1Column,rewardId1Column,rewardValue1Column,rewardType2Column,rewardId2Column,rewardValue2Column);
					// Rows already cached by Get are kept, so existing references stay the cached
					// instances.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, item);
					}
				}
			}
			_preloaded = true;
		}

		public class PrpReward
		{
			protected ObscuredInt _id;
			protected ObscuredInt _condition;
			protected ObscuredInt _rewardType1;
			protected ObscuredInt _rewardId1;
			protected ObscuredInt _rewardValue1;
			protected ObscuredInt _rewardType2;
			protected ObscuredInt _rewardId2;
			protected ObscuredInt _rewardValue2;

			public	PrpReward(string[] record)
			{
				_id = int.Parse(record[0]);
				_condition = int.Parse(record[1]);
				_rewardType1 = int.Parse(record[2]);
				_rewardId1 = int.Parse(record[3]);
				_rewardValue1 = int.Parse(record[4]);
				_rewardType2 = int.Parse(record[5]);
				_rewardId2 = int.Parse(record[6]);
				_rewardValue2 = int.Parse(record[7]);
			}

			public	PrpReward(
				int id = 0,
				int condition = 0,
				int rewardType1 = 0,
				int rewardId1 = 0,
				int rewardValue1 = 0,
				int rewardType2 = 0,
				int rewardId2 = 0,
				int rewardValue2 = 0)
			{
				_id = id;
				_condition = condition;
				_rewardType1 = rewardType1;
				_rewardId1 = rewardId1;
				_rewardValue1 = rewardValue1;
				_rewardType2 = rewardType2;
				_rewardId2 = rewardId2;
				_rewardValue2 = rewardValue2;
			}

			public ObscuredInt id
			{
				get
				{
					return _id;
				}
			}

			public ObscuredInt condition
			{
				get
				{
					return _condition;
				}
			}

			public ObscuredInt rewardType1
			{
				get
				{
					return _rewardType1;
				}
			}

			public ObscuredInt rewardId1
			{
				get
				{
					return _rewardId1;
				}
			}

			public ObscuredInt rewardValue1
			{
				get
				{
					return _rewardValue1;
				}
			}

			public ObscuredInt rewardType2
			{
				get
				{
					return _rewardType2;
				}
			}

			public ObscuredInt rewardId2
			{
				get
				{
					return _rewardId2;
				}
			}

			public ObscuredInt rewardValue2
			{
				get
				{
					return _rewardValue2;
				}
			}

			PrpRewardData[] _rewardData;
			public PrpRewardData[] rewardData
			{
				get
				{
					// Built once on first read and cached per row: slot 0 takes the first reward
					// triple and slot 1 the second. Callers share this array, so writes to its
					// elements persist.
					if(_rewardData == null)
					{
						_rewardData = new PrpRewardData[2];
						for (int i = 0; i < 2; i++)
						{
							_rewardData[i] = new PrpRewardData();
						}
						_rewardData[0].Type = _rewardType1;
						_rewardData[0].Id = _rewardId1;
						_rewardData[0].Value = _rewardValue1;
						_rewardData[1].Type = _rewardType2;
						_rewardData[1].Id = _rewardId2;
						_rewardData[1].Value = _rewardValue2;
					}
					return _rewardData;
				}
			}

		}

		public class PrpRewardData
		{
			public ObscuredInt Type = 0;
			public ObscuredInt Id = 0;
			public ObscuredInt Value = 0;
		}

		public List<PrpReward> GetPrpRewardList()
		{
			List<PrpReward> list = new List<PrpReward>();

			// Reading dictionary loads every row first on the database path.
			foreach (var item in dictionary.Values)
			{
				list.Add(item);
			}

			// Ascending by condition; List.Sort is not stable, so rows with equal condition have
			// no fixed relative order.
			list.Sort(delegate(PrpReward x, PrpReward y)
			{
				return ((int)x.condition).CompareTo((int)y.condition);
			});

			return list;
		}
	}
}
