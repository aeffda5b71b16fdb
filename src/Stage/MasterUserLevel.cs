/*
 * Serves user level rows (level, maximum stamina, maximum friends, experience) from either a list
 * of string records or a database. A list-built instance parses every row into the dictionary up
 * front and keeps it across Unload. A database-built instance fills the dictionary lazily in Get,
 * one prepared-query row at a time, and records levels with no row so each miss is queried once.
 * GetMaxLevel computes the highest level once, by scanning the dictionary or by a SQL MAX query,
 * and caches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;
using Stage;


namespace Stage
{
	public class MasterUserLevel: AbstractMasterData
	{
		public const string TABLE_NAME = "user_level";

		public class UserLevel
		{
			protected ObscuredInt		_level;
			protected ObscuredInt		_maxStamina;
			protected ObscuredInt		_maxFriend;
			protected ObscuredInt		_exp;

			/// <summary>
			/// Columns are read in fixed order: level, maximum stamina, maximum friends,
			/// experience; int.Parse throws on a short record or a non-numeric entry.
			/// </summary>
			public UserLevel(string[] record)
			{
				_level		= int.Parse(record[0]);
				_maxStamina		= int.Parse(record[1]);
				_maxFriend		= int.Parse(record[2]);
				_exp		= int.Parse(record[3]);
			}

			public UserLevel(int level = 0, int maxStamina = 0, int maxFriend = 0, int exp = 0)
			{
				_level	= level;
				_maxStamina	= maxStamina;
				_maxFriend	= maxFriend;
				_exp		= exp;
			}

			public ObscuredInt level {
				get {
					return _level;
				}
			}
			public ObscuredInt maxStamina {
				get {
					return _maxStamina;
				}
			}
			public ObscuredInt maxFriend {
				get {
					return _maxFriend;
				}
			}
			public ObscuredInt exp {
				get {
					return _exp;
				}
			}
		}

		private MasterUserDatabase	_db;
		private bool				_loadFromMemory;
		/// <summary>
		/// Levels the database returned no row for; created on the first miss and not cleared by
		/// Unload.
		/// </summary>
		private HashSet<int>		_notFounds;
		/// <summary>
		/// -1 marks "not computed yet"; once GetMaxLevel runs it holds 0 or more and is returned
		/// directly afterwards.
		/// </summary>
		private int					_maxLevel = -1;

		Dictionary<int, UserLevel>	_lazyPrimaryKeyDictionary;

		public MasterUserLevel(MasterUserDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, UserLevel>();
			_db = db;
		}

		public MasterUserLevel(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, UserLevel>(list.Count);
			for (int i = 0, max = list.Count; i < max; i++) {
				// Each element is itself an ArrayList of strings, converted to a string array; a
				// duplicate level makes Add throw.
				UserLevel data = new UserLevel((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int key = (int)data.level;

				_lazyPrimaryKeyDictionary.Add(key, data);
			}
			_loadFromMemory = true;
		}

		public UserLevel Get(int level)
		{
			var num = level;
			UserLevel result;

			// Lookup order is cache, then known-missing set, then database. Example: Get(5) with
			// no row adds 5 to _notFounds, so a second Get(5) returns null without another query.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(num, out result)) {
				if (_db != null) {
					if (_notFounds == null || !_notFounds.Contains(num)) {
						result = _SelectOne(level);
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
					// A list-built instance has no database, so any level not in the list yields
					// null.
					result = null;
				}
			}
			return result;
		}

		UserLevel _SelectOne(int level)
		{
			PreparedQuery query = _db.GetSelectQuery_UserLevel();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, level)) {
				return null;
			}
			UserLevel data = null;
			// The query selects by level, so column 0 is maximum stamina and the level comes from
			// the argument.
			if (query.Step()) {
				data = new UserLevel(level, query.GetInt(0), query.GetInt(1), query.GetInt(2));
			}
			// Resets the prepared query, which comes from the database object, so the next lookup
			// can bind and step it again.
			query.Reset();

			return data;
		}

		public override void Unload()
		{
			// List-loaded rows have no source to reload from, so only the database cache is
			// cleared.
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		public int GetMaxLevel()
		{
			if (_maxLevel >= 0) {
				return _maxLevel;
			}

			if (_loadFromMemory) {
				_maxLevel = 0;
				foreach (var kvp in _lazyPrimaryKeyDictionary) {
					int key = (int)kvp.Value.level;
					if (key > _maxLevel) {
						_maxLevel = key;
					}
				}
				return _maxLevel;
			}

			_maxLevel = 0;
			// If Step yields no row, _maxLevel stays 0.
			using (Query query = _db.Query("SELECT MAX(`level`) FROM `" + TABLE_NAME + "`;")) {
				if (query.Step()) {
					_maxLevel = query.GetInt(0);
				}
			}

			return _maxLevel;
		}
	}
}
