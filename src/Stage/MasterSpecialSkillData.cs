using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	// マスターデータ：special_skill_data
	public class MasterSpecialSkillData : AbstractMasterData
	{
		/// <summary>
		/// Table this class reads, keyed by specialId.
		/// </summary>
		public const string TABLE_NAME = "special_skill_data";
		private MasterCardDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false; //override でなく new を使用しているケースでは全件プリロードは行わない
		private HashSet<int> _notFounds; // _lazyPrimaryKeyDictionary に見つからなかった場合、Keyが存在した、を覚えとくやつ。キャッシュ。

		private Dictionary<int, SpecialSkillData> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// Database-backed instance. The cache fills lazily through Get, or fully on first
		/// dictionary access.
		/// </summary>
		public MasterSpecialSkillData (MasterCardDatabase db) : base (db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SpecialSkillData> ();

			_db = db;
		}

		/// <summary>
		/// In-memory instance keyed by specialId. A duplicate id makes Add throw. _db is null, so
		/// unknown ids return null without a query.
		/// </summary>
		public MasterSpecialSkillData (System.Collections.ArrayList list) : base (list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SpecialSkillData> (list.Count);

			int i;
			int n;
			for (i = 0, n = list.Count; i < n; ++i) {
				SpecialSkillData data = new SpecialSkillData ((string[])((System.Collections.ArrayList)list [i]).ToArray (typeof(string)));
				int key = data.specialId;
				_lazyPrimaryKeyDictionary.Add (key, data);
			}

			_loadFromMemory = true;
			_preloaded = true;
		}

		/// <summary>
		/// The first access on a database-backed instance loads every row and returns the live
		/// cache.
		/// </summary>
		public Dictionary<int, SpecialSkillData> dictionary {
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries ();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// Cache first, then remembered misses, then a single query. Returns null when the id is
		/// absent.
		/// </summary>
		public SpecialSkillData Get (int specialId)
		{
			int primaryKey = specialId;

			SpecialSkillData data;
			if (!_lazyPrimaryKeyDictionary.TryGetValue (primaryKey, out data)) {
				if (_db == null) {
					data = null;
				} else {
					//未知のレコードのときだけクエリ発行。
					if (_notFounds == null || !_notFounds.Contains (primaryKey)) { 
						data = _SelectOne (specialId);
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
		private SpecialSkillData _SelectOne (int specialId)
		{
			PreparedQuery query = _db.GetSelectQuery_SpecialSkillData ();
			if (query == null) {
				return null;
			}

			if (!query.BindInt (1, specialId)) {
				return null;
			}

			SpecialSkillData data = null;
			if (query.Step ()) {
				// specialId is the bound argument and is not read back, so column 0 is the name,
				// one index below the full read.
				string name = query.GetText (0);
				string explain = query.GetText (1);
				int type = query.GetInt (2);
				int needCute = query.GetInt (3);
				int needCool = query.GetInt (4);
				int needPassion = query.GetInt (5);
				// The cast keeps only the low 8 bits of the stored value. For example, 258 becomes
				// 2.
				byte targetAttribute = (byte)(query.GetInt (6));
				int targetParam = query.GetInt (7);
				int upValue = query.GetInt (8);

				data = new SpecialSkillData (specialId, name, explain, type, needCute, needCool, needPassion, targetAttribute, targetParam, upValue);
			}
			// Resets the shared statement so the next lookup can rebind it.
			query.Reset ();

			return data;
		}

		/// <summary>
		/// Memory-loaded rows are kept because there is no database to refill them from.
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
			using (Query query = _db.GetSelectAllQuery_SpecialSkillData()) {
				while (query.Step ()) {
					int specialId = query.GetInt (0);
					string name = query.GetText (1);
					string explain = query.GetText (2);
					int type = query.GetInt (3);
					int needCute = query.GetInt (4);
					int needCool = query.GetInt (5);
					int needPassion = query.GetInt (6);
					byte targetAttribute = (byte)query.GetInt (7);
					int targetParam = query.GetInt (8);
					int upValue = query.GetInt (9);
					int primaryKey = specialId;
					SpecialSkillData data = new SpecialSkillData (specialId, name, explain, type, needCute, needCool, needPassion, targetAttribute, targetParam, upValue);

					// Keeps rows cached by Get and skips repeated ids instead of throwing.
					if (!_lazyPrimaryKeyDictionary.ContainsKey (primaryKey)) {
						_lazyPrimaryKeyDictionary.Add (primaryKey, data);
					}
				}
			}
			// Stays false if the read throws, so the next access retries.
			_preloaded = true;
		}

		
		/// <summary>
		/// MasterSpecialSkillData / 内部クラス
		/// </summary>
		public class SpecialSkillData
		{

			//name : special_id
			//comment : 個性的スキルID
			//type : Integer
			//table : special_skill_data
			//visible : False
			//key : PRIMARY
			//nn : True
			//ai : False
			protected ObscuredInt _specialId;
	
	
			//name : name
			//comment : 個性的スキル名
			//type : varchar(128)
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredString _name;
	
	
			//name : explain
			//comment : 説明
			//type : varchar(128)
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredString _explain;
	
	
			//name : type
			//comment : 個性的スキルタイプ
			//type : Integer
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _type;
	
	
			//name : need_cute
			//comment : 必要CUTE値
			//type : Integer
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _needCute;
	
	
			//name : need_cool
			//comment : 必要COOL値
			//type : Integer
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _needCool;
	
	
			//name : need_passion 
			//comment : 必要PASSION値
			//type : Integer
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _needPassion;
	
	
			//name : target_attribute
			//comment : 効果対象 属性
			//type : Integer
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredByte _targetAttribute;
	
	
			//name : target_param
			//comment : 効果対象 ステータス
			//type : Integer
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _targetParam;
	
	
			//name : up_value
			//comment : 効果量
			//type : Integer
			//table : special_skill_data
			//visible : True
			//key : 
			//nn : True
			//ai : False
			protected ObscuredInt _upValue;
	

			/// <summary>
			/// Builds a row from strings with fixed indices. A short array throws
			/// IndexOutOfRangeException, non-numeric text makes int.Parse throw, and byte.Parse
			/// throws for a target attribute outside 0 to 255.
			/// </summary>
			public SpecialSkillData (
				string[] record
			)
			{
				_specialId = (ObscuredInt)(int.Parse(record[0]));
				_name = (ObscuredString)(record[1]);
				_explain = (ObscuredString)(record[2]);
				_type = (ObscuredInt)(int.Parse(record[3]));
				_needCute = (ObscuredInt)(int.Parse(record[4]));
				_needCool = (ObscuredInt)(int.Parse(record[5]));
				_needPassion = (ObscuredInt)(int.Parse(record[6]));
				_targetAttribute = (ObscuredByte)(byte.Parse(record[7]));
				_targetParam = (ObscuredInt)(int.Parse(record[8]));
				// upValue is read from index 10, not 9.
				_upValue = (ObscuredInt)(int.Parse(record[10]));
			}

			/// <summary>
			/// All arguments default, giving id 0, empty strings and zero values.
			/// </summary>
			public SpecialSkillData (
				int specialId = 0,
				string name = "",
				string explain = "",
				int type = 0,
				int needCute = 0,
				int needCool = 0,
				int needPassion = 0,
				byte targetAttribute = 0,
				int targetParam = 0,
				int upValue = 0
			)
			{
				_specialId = (ObscuredInt)specialId;
				_name = (ObscuredString)name;
				_explain = (ObscuredString)explain;
				_type = (ObscuredInt)type;
				_needCute = (ObscuredInt)needCute;
				_needCool = (ObscuredInt)needCool;
				_needPassion = (ObscuredInt)needPassion;
				_targetAttribute = (ObscuredByte)targetAttribute;
				_targetParam = (ObscuredInt)targetParam;
				_upValue = (ObscuredInt)upValue;
			}

	
	
			/// <summary>
			/// 個性的スキルID
			/// </summary>
			/// <value>個性的スキルID</value>
			public ObscuredInt specialId {
				get {
					return _specialId;
				}
			}
			
	
			/// <summary>
			/// 個性的スキル名
			/// </summary>
			/// <value>個性的スキル名</value>
			public ObscuredString name {
				get {
					return _name;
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
			/// 個性的スキルタイプ
			/// </summary>
			/// <value>個性的スキルタイプ</value>
			public ObscuredInt type {
				get {
					return _type;
				}
			}
			
	
			/// <summary>
			/// 必要CUTE値
			/// </summary>
			/// <value>必要CUTE値</value>
			public ObscuredInt needCute {
				get {
					return _needCute;
				}
			}
			
	
			/// <summary>
			/// 必要COOL値
			/// </summary>
			/// <value>必要COOL値</value>
			public ObscuredInt needCool {
				get {
					return _needCool;
				}
			}
			
	
			/// <summary>
			/// 必要PASSION値 
			/// </summary>
			/// <value>必要PASSION値 </value>
			public ObscuredInt needPassion {
				get {
					return _needPassion;
				}
			}
			
	
			/// <summary>
			/// 効果対象 属性
			/// </summary>
			/// <value>効果対象 属性</value>
			public ObscuredByte targetAttribute {
				get {
					return _targetAttribute;
				}
			}
			
	
			/// <summary>
			/// 効果対象 ステータス
			/// </summary>
			/// <value>効果対象 ステータス</value>
			public ObscuredInt targetParam {
				get {
					return _targetParam;
				}
			}
			
	
			/// <summary>
			/// 効果量
			/// </summary>
			/// <value>効果量</value>
			public ObscuredInt upValue {
				get {
					return _upValue;
				}
			}
			
	

		} // class SpecialSkillData

	} // class MasterSpecialSkillData
} // namespace Stage
