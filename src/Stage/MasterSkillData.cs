using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	// マスターデータ：skill_data
	public class MasterSkillData : AbstractMasterData
	{
		/// <summary>
		/// Table this class reads. The database helpers named in the queries below are specific to
		/// this table.
		/// </summary>
		public const string TABLE_NAME = "skill_data";
		private MasterCardDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false; //override でなく new を使用しているケースでは全件プリロードは行わない
		private HashSet<int> _notFounds; // _lazyPrimaryKeyDictionary に見つからなかった場合、Keyが存在した、を覚えとくやつ。キャッシュ。

		private Dictionary<int, SkillData> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// Database-backed instance. The cache starts empty and is filled one row at a time by Get,
		/// or in full on first access to dictionary.
		/// </summary>
		public MasterSkillData (MasterCardDatabase db) : base (db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SkillData> ();

			_db = db;
		}

		/// <summary>
		/// In-memory instance. Each list element must be an ArrayList of strings in record column
		/// order. A duplicate id makes Dictionary.Add throw. _db stays null, so Get never queries
		/// and returns null for any id not in the list.
		/// </summary>
		public MasterSkillData (System.Collections.ArrayList list) : base (list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SkillData> (list.Count);

			int i;
			int n;
			for (i = 0, n = list.Count; i < n; ++i) {
				SkillData data = new SkillData ((string[])((System.Collections.ArrayList)list [i]).ToArray (typeof(string)));
				int key = data.id;
				_lazyPrimaryKeyDictionary.Add (key, data);
			}

			// Marks the rows as complete and unreloadable: Unload keeps them, and dictionary never
			// tries to preload through the null _db.
			_loadFromMemory = true;
			_preloaded = true;
		}

		/// <summary>
		/// On a database-backed instance, the first access loads every row. The live cache is
		/// returned, so changes made by a caller also change what Get returns.
		/// </summary>
		public Dictionary<int, SkillData> dictionary {
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries ();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// Lookup order is cache, then remembered misses, then one query. Returns null when the id
		/// has no row or there is no database.
		/// </summary>
		public SkillData Get (int id)
		{
			int primaryKey = id;

			SkillData data;
			if (!_lazyPrimaryKeyDictionary.TryGetValue (primaryKey, out data)) {
				if (_db == null) {
					data = null;
				} else {
					//未知のレコードのときだけクエリ発行。
					if (_notFounds == null || !_notFounds.Contains (primaryKey)) { 
						data = _SelectOne (id);
						if (data == null) {
							if (_notFounds == null) {
								_notFounds = new HashSet<int> ();
							}
							_notFounds.Add (primaryKey);
						} else {
							// Add cannot collide here because TryGetValue just failed for this
							// key.
							_lazyPrimaryKeyDictionary.Add (primaryKey, data);
						}
					}
				}
			}
			return data;
		}
		
		//クエリ発行
		private SkillData _SelectOne (int id)
		{
			PreparedQuery query = _db.GetSelectQuery_SkillData ();
			if (query == null) {
				return null;
			}

			// Parameter indices are 1-based in SQLite binding.
			if (!query.BindInt (1, id)) {
				return null;
			}

			SkillData data = null;
			if (query.Step ()) {
				string skillName = query.GetText (0);
				string explain = query.GetText (1);
				// The cast keeps only the low 8 bits. For example, a stored 300 becomes 44.
				byte skillType = (byte)(query.GetInt (2));
				int skillTriggerType = query.GetInt (3);
				int skillTriggerValue = query.GetInt (4);
				int cutinType = query.GetInt (5);
				int condition = query.GetInt (6);
				int value = query.GetInt (7);
				int probabilityType = query.GetInt (8);
				int availableTimeType = query.GetInt (9);
				int value2 = query.GetInt (10);

				data = new SkillData (id, skillName, explain, skillType, skillTriggerType, skillTriggerValue, cutinType, condition, value, probabilityType, availableTimeType, value2);
			}
			// Resets the shared prepared statement so the next call can bind and step it again.
			query.Reset ();

			return data;
		}

		/// <summary>
		/// Only database-backed data is dropped; the next Get or dictionary access reloads it.
		/// Memory-loaded rows have no source to reload from, so they are kept.
		/// </summary>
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
			using (Query query = _db.GetSelectAllQuery_SkillData()) {
				while (query.Step ()) {
					int id = query.GetInt (0);
					string skillName = query.GetText (1);
					string explain = query.GetText (2);
					byte skillType = (byte)query.GetInt (3);
					int skillTriggerType = query.GetInt (4);
					int skillTriggerValue = query.GetInt (5);
					int cutinType = query.GetInt (6);
					int condition = query.GetInt (7);
					int value = query.GetInt (8);
					int probabilityType = query.GetInt (9);
					int availableTimeType = query.GetInt (10);
					int value2 = query.GetInt (11);
					int primaryKey = id;
					SkillData data = new SkillData (id, skillName, explain, skillType, skillTriggerType, skillTriggerValue, cutinType, condition, value, probabilityType, availableTimeType, value2);

					// Rows already cached by Get are kept as they are. A repeated id keeps its
					// first row instead of throwing.
					if (!_lazyPrimaryKeyDictionary.ContainsKey (primaryKey)) {
						_lazyPrimaryKeyDictionary.Add (primaryKey, data);
					}
				}
			}
			// Set only after the loop completes, so an exception during the read leaves it false
			// and the next access retries.
			_preloaded = true;
		}

		
		/// <summary>
		/// MasterSkillData / 内部クラス
		/// </summary>
		public class SkillData
		{

			//name : id
			//comment : スキルID
			//type : Integer
			//table : skill_data
			//visible : False
			//key : PRIMARY
			//nn : True
			//ai : False
			protected ObscuredInt _id;
	
	
			//name : skill_name
			//comment : スキル名
			//type : varchar(32)
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredString _skillName;
	
	
			//name : explain
			//comment : 説明
			//type : varchar(64)
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredString _explain;
	
	
			//name : skill_type
			//comment : スキルタイプ
			//index : m_skill_type
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredByte _skillType;
	
	
			//name : skill_trigger_type
			//comment : スキル発動タイプ
			//index : m_skill_trigger_type
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _skillTriggerType;
	
	
			//name : skill_trigger_value
			//comment : スキル発動条件値
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _skillTriggerValue;
	
	
			//name : cutin_type
			//comment : カットインタイプ
			//index : m_cutin_type
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _cutinType;
	
	
			//name : condition
			//comment : 条件
			//index : m_condition
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _condition;
	
	
			//name : value
			//comment : 値
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _value;
	
	
			//name : probability_type
			//comment : 確率タイプ
			//index : m_probability_type
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _probabilityType;
	
	
			//name : available_time_type
			//comment : 有効時間タイプ
			//index : m_available_time_type
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _availableTimeType;
	
	
			//name : value2
			//comment : 効果量2
			//type : Integer
			//table : skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _value2;
	

			/// <summary>
			/// Builds a row from text fields. int.Parse throws on non-numeric text, and byte.Parse
			/// throws for values outside 0 to 255. The indices are fixed, so a shorter array throws
			/// IndexOutOfRangeException.
			/// </summary>
			public SkillData (
				string[] record
			)
			{
				_id = (ObscuredInt)(int.Parse(record[0]));
				_skillName = (ObscuredString)(record[1]);
				_explain = (ObscuredString)(record[2]);
				_skillType = (ObscuredByte)(byte.Parse(record[3]));
				_skillTriggerType = (ObscuredInt)(int.Parse(record[5]));
				_skillTriggerValue = (ObscuredInt)(int.Parse(record[6]));
				_cutinType = (ObscuredInt)(int.Parse(record[7]));
				_condition = (ObscuredInt)(int.Parse(record[8]));
				_value = (ObscuredInt)(int.Parse(record[9]));
				_probabilityType = (ObscuredInt)(int.Parse(record[10]));
				_availableTimeType = (ObscuredInt)(int.Parse(record[11]));
				_value2 = (ObscuredInt)(int.Parse(record[12]));
			}

			/// <summary>
			/// Every argument has a default, so new SkillData() gives id 0 with empty strings.
			/// </summary>
			public SkillData (
				int id = 0,
				string skillName = "",
				string explain = "",
				byte skillType = 0,
				int skillTriggerType = 0,
				int skillTriggerValue = 0,
				int cutinType = 0,
				int condition = 0,
				int value = 0,
				int probabilityType = 0,
				int availableTimeType = 0,
				int value2 = 0
			)
			{
				_id = (ObscuredInt)id;
				_skillName = (ObscuredString)skillName;
				_explain = (ObscuredString)explain;
				_skillType = (ObscuredByte)skillType;
				_skillTriggerType = (ObscuredInt)skillTriggerType;
				_skillTriggerValue = (ObscuredInt)skillTriggerValue;
				_cutinType = (ObscuredInt)cutinType;
				_condition = (ObscuredInt)condition;
				_value = (ObscuredInt)value;
				_probabilityType = (ObscuredInt)probabilityType;
				_availableTimeType = (ObscuredInt)availableTimeType;
				_value2 = (ObscuredInt)value2;
			}

	
	
			/// <summary>
			/// スキルID
			/// </summary>
			/// <value>スキルID</value>
			public ObscuredInt id {
				get {
					return _id;
				}
			}
			
	
			/// <summary>
			/// スキル名
			/// </summary>
			/// <value>スキル名</value>
			public ObscuredString skillName {
				get {
					return _skillName;
				}
			}
			
	
			/// <summary>
			/// 説明
			/// </summary>
			/// <value>説明</value>
			public ObscuredString explain {
				get {
					return _explain;
				}
			}
			
	
			/// <summary>
			/// スキルタイプ
			/// </summary>
			/// <value>スキルタイプ</value>
			public ObscuredByte skillType {
				get {
					return _skillType;
				}
			}
			
	
			/// <summary>
			/// スキル発動タイプ
			/// </summary>
			/// <value>スキル発動タイプ</value>
			public ObscuredInt skillTriggerType {
				get {
					return _skillTriggerType;
				}
			}
			
	
			/// <summary>
			/// スキル発動条件値
			/// </summary>
			/// <value>スキル発動条件値</value>
			public ObscuredInt skillTriggerValue {
				get {
					return _skillTriggerValue;
				}
			}
			
	
			/// <summary>
			/// カットインタイプ
			/// </summary>
			/// <value>カットインタイプ</value>
			public ObscuredInt cutinType {
				get {
					return _cutinType;
				}
			}
			
	
			/// <summary>
			/// 条件
			/// </summary>
			/// <value>条件</value>
			public ObscuredInt condition {
				get {
					return _condition;
				}
			}
			
	
			/// <summary>
			/// 値
			/// </summary>
			/// <value>値</value>
			public ObscuredInt value {
				get {
					return _value;
				}
			}
			
	
			/// <summary>
			/// 確率タイプ
			/// </summary>
			/// <value>確率タイプ</value>
			public ObscuredInt probabilityType {
				get {
					return _probabilityType;
				}
			}
			
	
			/// <summary>
			/// 有効時間タイプ
			/// </summary>
			/// <value>有効時間タイプ</value>
			public ObscuredInt availableTimeType {
				get {
					return _availableTimeType;
				}
			}
			
	
			/// <summary>
			/// 効果量2
			/// </summary>
			/// <value>効果量2</value>
			public ObscuredInt value2 {
				get {
					return _value2;
				}
			}
			
	

		} // class SkillData

	} // class MasterSkillData
} // namespace Stage
