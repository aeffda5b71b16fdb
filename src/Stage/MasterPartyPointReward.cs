/*
 * Holds party point reward rows keyed by id. It fills them either all at once from parsed string
 * records or lazily from an SQLite-backed database through prepared queries. Single-id lookups
 * cache each row they find and remember ids that were absent, and event lookups reuse cached
 * instances so that each id maps to one object. The dictionary property triggers a full load on
 * first database-backed use. GetNextPointReward walks that dictionary to find the nearest reward
 * threshold above a point total, repeating thresholds for rewards that loop. Unload drops
 * database-backed caches so they refill on demand.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class MasterPartyPointReward : AbstractMasterData
	{
		public const string TABLE_NAME = "party_point_reward";

		/// <summary>
		/// Null for record-built instances; those are marked preloaded and Unload never clears that
		/// flag for them, so _ForcePreloadAllEntries never runs with a null database.
		/// </summary>
		private MasterPartyDatabase									_db;
		private bool												_loadFromMemory												= false;
		private bool												_preloaded													= false;
		/// <summary>
		/// Ids whose single-row query returned nothing, created on the first miss so Get skips
		/// repeat queries for them; Unload leaves it untouched.
		/// </summary>
		private HashSet<int>										_notFounds;
		/// <summary>
		/// Every path adds only keys that are not yet present, so once a row instance is stored,
		/// all later lookups for that id return that same object.
		/// </summary>
		private Dictionary<int, PartyPointReward>					_lazyPrimaryKeyDictionary;
		/// <summary>
		/// Per-event lists filled on demand by GetListWithEventIdOrderByIdAsc, including empty
		/// lists for events with no rows.
		/// </summary>
		private Dictionary<int, List<PartyPointReward>>				_dictionaryWithEventId;

		public	MasterPartyPointReward(MasterPartyDatabase db)
			:	base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PartyPointReward>();
			_dictionaryWithEventId = new Dictionary<int, List<PartyPointReward>>();
			_db = db;
		}

		public	MasterPartyPointReward(ArrayList list)
			:	base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PartyPointReward>(list.Count);
			_dictionaryWithEventId = new Dictionary<int, List<PartyPointReward>>();
			for (int i = 0, size = list.Count; i < size; ++i)
			{
				// Each row is an ArrayList of strings in table column order; int.Parse throws on a
				// non-numeric field and Add throws on a repeated id.
				PartyPointReward item = new PartyPointReward((string[])(((ArrayList)list[i]).ToArray(typeof(string))));
				int key = (int)item.id;
				_lazyPrimaryKeyDictionary.Add(key, item);
			}
			// Record-built data is complete and cannot be reloaded, so these flags stop both the
			// full load and Unload from touching it.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public	Dictionary<int, PartyPointReward>	dictionary
		{
			get
			{
				if (!_preloaded)
				{
					// On the database path the first access loads every row, and later Get calls
					// then hit the cache.
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		public	PartyPointReward			Get(int id)
		{
			int key = id;
			PartyPointReward ret;
			// For an id already known to be absent, ret keeps the null that TryGetValue set, so no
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

		private PartyPointReward _SelectOne(int id)
		{
			// The prepared statement is reused across calls; it binds the id as parameter 1 and
			// its columns start at event id, so the id comes from the argument rather than the
			// row.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_PartyPointReward();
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

			PartyPointReward ret = null;
			bool moreRow = query.Step();
			if (moreRow)
			{
				int eventIdColumn = query.GetInt(0);
				int needPointColumn = query.GetInt(1);
				int rewardTypeColumn = query.GetInt(2);
				int rewardIdColumn = query.GetInt(3);
				int rewardValueColumn = query.GetInt(4);
				int addValue1Column = query.GetInt(5);
				int addValue2Column = query.GetInt(6);
				int addValue3Column = query.GetInt(7);
				int loopValueColumn = query.GetInt(8);
				ret = new PartyPointReward(id,eventIdColumn,needPointColumn,rewardTypeColumn,rewardIdColumn,rewardValueColumn,addValue1Column,addValue2Column,addValue3Column,loopValueColumn);
			}
			else
			{
				// do nothing
			}
			// Resetting lets the next caller bind and step the same statement again; the early
			// returns above happen before any step.
			query.Reset();
			return ret;
		}

		public	PartyPointReward			GetWithEventIdOrderByIdAsc(int eventId)
		{
			// Without a database, the in-memory path returns the first matching entry in
			// dictionary enumeration order; with one, it takes the first row the event-id query
			// yields.
			if (_db == null)
			{
				if (_loadFromMemory)
				{
					foreach (KeyValuePair<int, PartyPointReward> kvp in _lazyPrimaryKeyDictionary)
					{
						if (kvp.Value.eventId == eventId)
						{
							return kvp.Value;
						}
					}
				}
				return null;
			}
			else
			{
				PartyPointReward ret = _SelectWithEventIdOrderByIdAsc(eventId);
				if (ret == null)
				{
					return null;
				}
				int key = (int)ret.id;
				// A cached instance replaces the freshly built one so callers keep sharing one
				// object per id.
				if (_lazyPrimaryKeyDictionary.ContainsKey(key))
				{
					ret = _lazyPrimaryKeyDictionary[key];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(key, ret);
				}
				return ret;
			}
		}

		private PartyPointReward _SelectWithEventIdOrderByIdAsc(int eventId)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_PartyPointReward_EventId();
			if (query == null)
			{
				return null;
			}

			bool bindOk;
			bindOk = query.BindInt(1,eventId);
			if (!bindOk)
			{
				return null;
			}

			PartyPointReward ret = null;
			bool moreRow = query.Step();
			if (moreRow)
			{
				ret = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query,eventId);
			}
			else
			{
				// do nothing
			}
			query.Reset();
			return ret;
		}

		/// <summary>
		/// The result is cached per event, including an empty list, so a later call reuses the
		/// first answer even if the table changes. The database path returns null, storing nothing,
		/// when the query cannot be prepared or bound.
		/// </summary>
		public	List<PartyPointReward>		GetListWithEventIdOrderByIdAsc(int eventId)
		{
			int key = eventId;
			if (!_dictionaryWithEventId.ContainsKey(key))
			{
				if (_loadFromMemory)
				{
					List<PartyPointReward> list = new List<PartyPointReward>();
					foreach (KeyValuePair<int, PartyPointReward> kvp in _lazyPrimaryKeyDictionary)
					{
						if (kvp.Value.eventId == eventId)
						{
							list.Add(kvp.Value);
						}
					}
					// Orders by id ascending through subtraction, so ids 5 and 3 give 2 and 3 is
					// placed first.
					list.Sort(
						delegate(PartyPointReward x, PartyPointReward y) { return x.id - y.id; }
					);
					_dictionaryWithEventId.Add(key, list);
				}
				else
				{
					// A null from a failed prepare or bind is not stored, so the next call tries
					// the query again.
					List<PartyPointReward> list = _ListSelectWithEventIdOrderByIdAsc(eventId);
					if (list == null)
					{
						return null;
					}
					_dictionaryWithEventId.Add(key, list);
				}
			}
			return _dictionaryWithEventId[key];
		}

		public	List<PartyPointReward>		MaybeListWithEventIdOrderByIdAsc(int eventId)
		{
			List<PartyPointReward> list = GetListWithEventIdOrderByIdAsc(eventId);
			// An empty list comes back as null, as does a null list from a failed query.
			return (list != null && list.Count > 0) ? (list) : (null);
		}

		private List<PartyPointReward>	_ListSelectWithEventIdOrderByIdAsc(int eventId)
		{
			List<PartyPointReward> ret = new List<PartyPointReward>();
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_PartyPointReward_EventId();
			if (query == null)
			{
				return null;
			}

			bool bindOk;
			bindOk = query.BindInt(1,eventId);
			if (!bindOk)
			{
				return null;
			}

			while (query.Step())
			{
				// The event query has no event id column, so the bound eventId fills that field;
				// cached instances replace new ones as in the single lookup.
				PartyPointReward data = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query,eventId);
				int key = (int)data.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(key))
				{
					data = _lazyPrimaryKeyDictionary[key];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(key, data);
				}
				ret.Add(data);
			}
			query.Reset();
			return ret;
		}

		private PartyPointReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
		{
			int idColumn = query.GetInt(0);
			int needPointColumn = query.GetInt(1);
			int rewardTypeColumn = query.GetInt(2);
			int rewardIdColumn = query.GetInt(3);
			int rewardValueColumn = query.GetInt(4);
			int addValue1Column = query.GetInt(5);
			int addValue2Column = query.GetInt(6);
			int addValue3Column = query.GetInt(7);
			int loopValueColumn = query.GetInt(8);
			return new PartyPointReward(idColumn,eventId,needPointColumn,rewardTypeColumn,rewardIdColumn,rewardValueColumn,addValue1Column,addValue2Column,addValue3Column,loopValueColumn);
		}

		public	override		void		Unload()
		{
			// Only database-backed data is dropped; record-built data stays because it has no
			// source to reload from.
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithEventId.Clear();
				_preloaded = false;
			}
		}

		void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_PartyPointReward())
			{
				while (query.Step())
				{
					// The select-all query returns id in column 0, so every column here sits one
					// index higher than in the single-row queries.
					int idColumn = query.GetInt(0);
					int eventIdColumn = query.GetInt(1);
					int needPointColumn = query.GetInt(2);
					int rewardTypeColumn = query.GetInt(3);
					int rewardIdColumn = query.GetInt(4);
					int rewardValueColumn = query.GetInt(5);
					int addValue1Column = query.GetInt(6);
					int addValue2Column = query.GetInt(7);
					int addValue3Column = query.GetInt(8);
					int loopValueColumn = query.GetInt(9);
					int key;
					PartyPointReward item;
					key = idColumn;
					item = new PartyPointReward(idColumn,eventIdColumn,needPointColumn,rewardTypeColumn,rewardIdColumn,rewardValueColumn,addValue1Column,addValue2Column,addValue3Column,loopValueColumn);
					// Rows cached by earlier lookups are kept, so references already handed out
					// stay the cached instances.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, item);
					}
				}
			}
			_preloaded = true;
		}

		public class PartyPointReward
		{
			protected ObscuredInt _id;
			protected ObscuredInt _eventId;
			protected ObscuredInt _needPoint;
			protected ObscuredInt _rewardType;
			protected ObscuredInt _rewardId;
			protected ObscuredInt _rewardValue;
			protected ObscuredInt _addValue1;
			protected ObscuredInt _addValue2;
			protected ObscuredInt _addValue3;
			protected ObscuredInt _loopValue;

			/// <summary>
			/// Expects ten numeric strings, id first and loopValue last; int.Parse throws on a bad
			/// field.
			/// </summary>
			public	PartyPointReward(string[] record)
			{
				_id = int.Parse(record[0]);
				_eventId = int.Parse(record[1]);
				_needPoint = int.Parse(record[2]);
				_rewardType = int.Parse(record[3]);
				_rewardId = int.Parse(record[4]);
				_rewardValue = int.Parse(record[5]);
				_addValue1 = int.Parse(record[6]);
				_addValue2 = int.Parse(record[7]);
				_addValue3 = int.Parse(record[8]);
				_loopValue = int.Parse(record[9]);
			}

			public	PartyPointReward(
				int id = 0,
				int eventId = 0,
				int needPoint = 0,
				int rewardType = 0,
				int rewardId = 0,
				int rewardValue = 0,
				int addValue1 = 0,
				int addValue2 = 0,
				int addValue3 = 0,
				int loopValue = 0)
			{
				_id = id;
				_eventId = eventId;
				_needPoint = needPoint;
				_rewardType = rewardType;
				_rewardId = rewardId;
				_rewardValue = rewardValue;
				_addValue1 = addValue1;
				_addValue2 = addValue2;
				_addValue3 = addValue3;
				_loopValue = loopValue;
			}

			public ObscuredInt id
			{
				get
				{
					return _id;
				}
			}

			public ObscuredInt eventId
			{
				get
				{
					return _eventId;
				}
			}

			public ObscuredInt needPoint
			{
				get
				{
					return _needPoint;
				}
			}

			public ObscuredInt rewardType
			{
				get
				{
					return _rewardType;
				}
			}

			public ObscuredInt rewardId
			{
				get
				{
					return _rewardId;
				}
			}

			public ObscuredInt rewardValue
			{
				get
				{
					return _rewardValue;
				}
			}

			public ObscuredInt addValue1
			{
				get
				{
					return _addValue1;
				}
			}

			public ObscuredInt addValue2
			{
				get
				{
					return _addValue2;
				}
			}

			public ObscuredInt addValue3
			{
				get
				{
					return _addValue3;
				}
			}

			public ObscuredInt loopValue
			{
				get
				{
					return _loopValue;
				}
			}
		}

		/// <summary>
		/// Returns the unreached reward with the smallest gap above point, or for a reached looping
		/// reward a copy with needPoint moved to its next repeat; null if nothing qualifies.
		/// </summary>
		public PartyPointReward GetNextPointReward(int point, bool storySkipFlag = false, int eventId = 0)
		{
			PartyPointReward nextPointReward = null;

			// An eventId of 0 means use the current party user's event; if that data is null it
			// stays 0 and no event filter applies.
			if (eventId == 0 && SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData != null)
			{
				eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;
			}

			int nextPoint = 0;
			foreach (KeyValuePair<int, MasterPartyPointReward.PartyPointReward> pair in dictionary)
			{
				// イベントIDが合致しない場合は弾く
				if (eventId != 0 && pair.Value.eventId != eventId)
				{
					continue;
				}

				if (storySkipFlag && pair.Value.rewardType == (int)PartyRewardData.RewardType.StoryPortion)
				{
					// ストーリーが有効ではない場合は、報酬リストから削除
					continue;
				}

				if (pair.Value.needPoint > point)
				{
					// 獲得ポイントがまだ届かない場合
					int diff = pair.Value.needPoint - point;
					// Keeps the smallest positive gap: with point 80 and thresholds 100 and 150,
					// gaps 20 then 70 leave the 100 entry chosen.
					if (nextPoint == 0 || nextPoint > diff)
					{
						nextPoint = diff;
						nextPointReward = pair.Value;
					}
				}
				else if (pair.Value.loopValue > 0)
				{
					// すでに届いていて、ループが設定されている場合
					int diff = point - pair.Value.needPoint;
					// With needPoint 100, loopValue 50 and point 230, diff 130 gives 2 whole
					// repeats, so next is 3 times 50 plus 100, which is 250.
					int amari = Mathf.FloorToInt(diff / pair.Value.loopValue);
					int next = ((amari + 1) * pair.Value.loopValue) + pair.Value.needPoint;

					// The copy differs only in needPoint, leaving the cached row unchanged.
					PartyPointReward loopPointReward
						= new PartyPointReward(
						pair.Value.id,
						pair.Value.eventId,
						next,
						pair.Value.rewardType,
						pair.Value.rewardId,
						pair.Value.rewardValue,
						pair.Value.addValue1,
						pair.Value.addValue2,
						pair.Value.addValue3,
						pair.Value.loopValue);

					// Resetting nextPoint lets a later unreached entry replace this looped copy,
					// and a later looping entry overwrites it, so the result follows dictionary
					// enumeration order.
					nextPoint = 0;
					nextPointReward = loopPointReward;
				}
			}

			return nextPointReward;
		}
	}
}
