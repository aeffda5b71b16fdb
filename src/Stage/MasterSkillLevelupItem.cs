/*
 * Holds skill_levelup_item rows, a prob value per rarity difference, behind an id-keyed cache. A
 * database-backed instance fills the cache on demand: Get fetches one row and remembers both hits
 * and misses, and the first read of dictionary pulls in the whole table. A list-backed instance
 * parses every row in its constructor and never queries. Unload only empties a database-backed
 * cache, so the next read reloads it.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	// マスターデータ：skill_levelup_item
	public class MasterSkillLevelupItem : AbstractMasterData
	{
		public const string TABLE_NAME = "skill_levelup_item";
		private MasterCardDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false; //override でなく new を使用しているケースでは全件プリロードは行わない
		/// <summary>
		/// Set of diffRarity values already known to have no row. It is created on the first miss
		/// and survives Unload.
		/// </summary>
		private HashSet<int> _notFounds; // _lazyPrimaryKeyDictionary に見つからなかった場合、Keyが存在した、を覚えとくやつ。キャッシュ。

		private Dictionary<int, SkillLevelupItem> _lazyPrimaryKeyDictionary;

		public MasterSkillLevelupItem (MasterCardDatabase db) : base (db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SkillLevelupItem> ();

			_db = db;
		}

		public MasterSkillLevelupItem (System.Collections.ArrayList list) : base (list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SkillLevelupItem> (list.Count);

			int i;
			int n;
			for (i = 0, n = list.Count; i < n; ++i) {
				// Each list element is itself an ArrayList whose items are copied into a string[].
				// A non-numeric cell makes int.Parse throw.
				SkillLevelupItem data = new SkillLevelupItem ((string[])((System.Collections.ArrayList)list [i]).ToArray (typeof(string)));
				int key = data.diffRarity;
				_lazyPrimaryKeyDictionary.Add (key, data);
			}

			// Both flags are set so that Unload keeps these rows and the dictionary getter returns
			// them without touching the null _db.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, SkillLevelupItem> dictionary {
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries ();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		public SkillLevelupItem Get (int diffRarity)
		{
			int primaryKey = diffRarity;

			SkillLevelupItem data;
			// On a miss without a database, the result is null. With a database, a key already in
			// _notFounds skips the query and also returns null.
			if (!_lazyPrimaryKeyDictionary.TryGetValue (primaryKey, out data)) {
				if (_db == null) {
					data = null;
				} else {
					//未知のレコードのときだけクエリ発行。
					if (_notFounds == null || !_notFounds.Contains (primaryKey)) { 
						data = _SelectOne (diffRarity);
						if (data == null) {
							if (_notFounds == null) {
								_notFounds = new HashSet<int> ();
							}
							_notFounds.Add (primaryKey);
						} else {
							_lazyPrimaryKeyDictionary.Add (primaryKey, data);
						}
					}
				}
			}
			return data;
		}
		
		//クエリ発行
		private SkillLevelupItem _SelectOne (int diffRarity)
		{
			PreparedQuery query = _db.GetSelectQuery_SkillLevelupItem ();
			if (query == null) {
				return null;
			}

			// If binding fails, no row is read and null comes back, but the key is still recorded
			// in _notFounds by Get.
			if (!query.BindInt (1, diffRarity)) {
				return null;
			}

			SkillLevelupItem data = null;
			if (query.Step ()) {
				int prob = query.GetInt (0);

				data = new SkillLevelupItem (diffRarity, prob);
			}
			// Reset returns the prepared statement to its start so the next Get can rebind it.
			query.Reset ();

			return data;
		}

		public override void Unload ()
		{
			// After clearing, _preloaded is false, so the next dictionary read reloads the full
			// table.
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear ();
				_preloaded = false;
			}
		}

		
		//クエリ発行
		private void _ForcePreloadAllEntries ()
		{
			using (Query query = _db.GetSelectAllQuery_SkillLevelupItem()) {
				while (query.Step ()) {
					int diffRarity = query.GetInt (0);
					int prob = query.GetInt (1);
					int primaryKey = diffRarity;
					SkillLevelupItem data = new SkillLevelupItem (diffRarity, prob);

					// Entries fetched earlier by Get take precedence over the freshly read row
					// with the same key.
					if (!_lazyPrimaryKeyDictionary.ContainsKey (primaryKey)) {
						_lazyPrimaryKeyDictionary.Add (primaryKey, data);
					}
				}
			}
			_preloaded = true;
		}

		
		/// <summary>
		/// MasterSkillLevelupItem / 内部クラス
		/// </summary>
		public class SkillLevelupItem
		{

			//name : diff_rarity
			//comment : レアリティ差
			//type : Integer
			//table : skill_levelup_item
			//visible : True
			//key : PRIMARY
			//nn : True
			//ai : False
			protected ObscuredInt _diffRarity;
	
	
			//name : prob
			//comment : 確率
			//type : Integer
			//table : skill_levelup_item
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _prob;
	

			public SkillLevelupItem (
				string[] record
			)
			{
				// Column 0 is the key and column 1 the probability, matching the select-all column
				// order.
				_diffRarity = (ObscuredInt)(int.Parse(record[0]));
				_prob = (ObscuredInt)(int.Parse(record[1]));
			}

			public SkillLevelupItem (
				int diffRarity = 0,
				int prob = 0
			)
			{
				_diffRarity = (ObscuredInt)diffRarity;
				_prob = (ObscuredInt)prob;
			}

	
	
			/// <summary>
			/// レアリティ差
			/// </summary>
			/// <value>レアリティ差</value>
			public ObscuredInt diffRarity {
				get {
					return _diffRarity;
				}
			}
			
	
			/// <summary>
			/// 確率
			/// </summary>
			/// <value>確率</value>
			public ObscuredInt prob {
				get {
					return _prob;
				}
			}
			
	

		} // class SkillLevelupItem

	} // class MasterSkillLevelupItem
} // namespace Stage
