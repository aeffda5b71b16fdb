/*
 * Caches skill_levelup rows keyed by rarity difference, each row holding one prob value. When
 * built from a database, rows load lazily: Get queries a single key through _SelectOne and caches
 * it, and the dictionary property runs _ForcePreloadAllEntries once to fill in every remaining
 * row. When built from an in-memory list, every row is parsed up front and marked loaded, so no
 * query runs and Unload keeps the rows.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	// マスターデータ：skill_levelup
	public class MasterSkillLevelup : AbstractMasterData
	{
		public const string TABLE_NAME = "skill_levelup";
		private MasterCardDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false; //override でなく new を使用しているケースでは全件プリロードは行わない
		/// <summary>
		/// Keys whose single-row query found nothing are recorded here so that later Get calls skip
		/// the query. Unload does not clear this set, so those keys keep returning null.
		/// </summary>
		private HashSet<int> _notFounds; // _lazyPrimaryKeyDictionary に見つからなかった場合、Keyが存在した、を覚えとくやつ。キャッシュ。

		private Dictionary<int, SkillLevelup> _lazyPrimaryKeyDictionary;

		public MasterSkillLevelup (MasterCardDatabase db) : base (db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SkillLevelup> ();

			_db = db;
		}

		public MasterSkillLevelup (System.Collections.ArrayList list) : base (list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SkillLevelup> (list.Count);

			int i;
			int n;
			for (i = 0, n = list.Count; i < n; ++i) {
				SkillLevelup data = new SkillLevelup ((string[])((System.Collections.ArrayList)list [i]).ToArray (typeof(string)));
				int key = data.diffRarity;
				// The key goes through the implicit ObscuredInt-to-int conversion. Add throws if
				// two list rows share a diffRarity, because keys must be unique.
				_lazyPrimaryKeyDictionary.Add (key, data);
			}

			// Setting _loadFromMemory stops Unload from clearing these rows. Setting _preloaded
			// stops the dictionary getter from querying through _db, which is null on this path.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, SkillLevelup> dictionary {
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries ();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		public SkillLevelup Get (int diffRarity)
		{
			int primaryKey = diffRarity;

			SkillLevelup data;
			// Example: the first Get(2) misses, runs _SelectOne, and caches the row, so a second
			// Get(2) hits here. If no row exists, 2 is added to _notFounds and later calls return
			// null without a query, since TryGetValue leaves data null.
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
		private SkillLevelup _SelectOne (int diffRarity)
		{
			PreparedQuery query = _db.GetSelectQuery_SkillLevelup ();
			if (query == null) {
				return null;
			}

			// SQLite parameters are numbered from 1. The result row carries only prob in column 0,
			// because the key comes from the argument.
			if (!query.BindInt (1, diffRarity)) {
				return null;
			}

			SkillLevelup data = null;
			if (query.Step ()) {
				int prob = query.GetInt (0);

				data = new SkillLevelup (diffRarity, prob);
			}
			// Resetting lets the shared prepared statement be bound and stepped again on the next
			// lookup.
			query.Reset ();

			return data;
		}

		public override void Unload ()
		{
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear ();
				_preloaded = false;
			}
		}

		
		//クエリ発行
		private void _ForcePreloadAllEntries ()
		{
			using (Query query = _db.GetSelectAllQuery_SkillLevelup()) {
				while (query.Step ()) {
					int diffRarity = query.GetInt (0);
					int prob = query.GetInt (1);
					int primaryKey = diffRarity;
					SkillLevelup data = new SkillLevelup (diffRarity, prob);

					// Rows already cached by Get are kept, so objects handed out earlier remain
					// the ones stored in the dictionary.
					if (!_lazyPrimaryKeyDictionary.ContainsKey (primaryKey)) {
						_lazyPrimaryKeyDictionary.Add (primaryKey, data);
					}
				}
			}
			_preloaded = true;
		}

		
		/// <summary>
		/// MasterSkillLevelup / 内部クラス
		/// </summary>
		public class SkillLevelup
		{

			//name : diff_rarity
			//comment : レアリティ差
			//type : Integer
			//table : skill_levelup
			//visible : True
			//key : PRIMARY
			//nn : True
			//ai : False
			protected ObscuredInt _diffRarity;
	
	
			//name : prob
			//comment : 確率
			//type : Integer
			//table : skill_levelup
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _prob;
	

			public SkillLevelup (
				string[] record
			)
			{
				_diffRarity = (ObscuredInt)(int.Parse(record[0]));
				_prob = (ObscuredInt)(int.Parse(record[1]));
			}

			public SkillLevelup (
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
			
	

		} // class SkillLevelup

	} // class MasterSkillLevelup
} // namespace Stage
