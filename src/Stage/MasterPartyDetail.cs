/*
 * Serves rows of the party_detail table as PartyDetail objects, either from rows handed over in
 * memory or by lazily querying a MasterPartyDatabase. The constructor chooses the mode: the list
 * constructor parses every row up front and sets _loadFromMemory, while the database constructor
 * leaves the caches empty and fills them on demand. Lookups by id and by eventId share
 * _lazyPrimaryKeyDictionary, so a row reached either way is one instance per id. Lists per eventId
 * are cached separately, and Unload drops both caches only in database mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public class MasterPartyDetail : AbstractMasterData
	{
		// MasterPartyDatabase.sqlから参照。
		public const string TABLE_NAME = "party_detail";

		// メンバ変数
		MasterPartyDatabase _db;
		/// <summary>
		/// True only when built from an in-memory list; _db is then never assigned, so every lookup
		/// is answered from the dictionaries alone.
		/// </summary>
		bool _loadFromMemory;

		// 見つからなかった場合にdbを問い合わせないようにするためのセット。
		System.Collections.Generic.HashSet<int> _notFounds;

		// FetchedOrm(lazy loadですでにとってきたorm)のインスタンスを保持する辞書。
		Dictionary<int, PartyDetail> _lazyPrimaryKeyDictionary;

		// 引数の値をキーとした辞書。
		Dictionary<int, List<PartyDetail>> _dictionaryWithEventId;


		// コンストラクタ
		public MasterPartyDetail(MasterPartyDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PartyDetail>();
			_dictionaryWithEventId = new Dictionary<int, List<PartyDetail>>();
			_db = db;
		}
		public MasterPartyDetail(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PartyDetail>(list.Count);
			_dictionaryWithEventId = new Dictionary<int, List<PartyDetail>>();

			for (int i = 0, size = list.Count; i < size; i++) {
				// Each row is an ArrayList of strings converted to string[] and parsed by
				// PartyDetail; rows are keyed by the parsed id, so Dictionary.Add throws if two
				// rows share an id.
				PartyDetail master = new PartyDetail((string[])((ArrayList)list[i]).ToArray (typeof(string)));
				int primaryKey = master.id;
				_lazyPrimaryKeyDictionary.Add (primaryKey, master);
			}
			_loadFromMemory = true;
		}

		// 指定したプライマリキーのインスタンスを返します。
		public PartyDetail Get(int id)
		{
			var record = (int) id;
			PartyDetail orm;
			if (!_lazyPrimaryKeyDictionary.TryGetValue (record, out orm)) {
				// メモリ上にロードされたデータで無いなら、キャッシュには無いはず。
				if (_db == null) {
					if (_loadFromMemory == true) {
						orm = null;
					}
					// dbが無くメモリ上には無いので無視。
				}
				// _notFoundsに含まれた値なら、dbにはそんなレコードは無い。
				else if (_notFounds == null || !_notFounds.Contains(record)) {
					// キャッシュに無いなら、dbから取ってきて登録します。
					orm = _SelectOne (id);
					// A miss is remembered in _notFounds so repeated calls skip the query; for
					// example Get(7) with no row 7 queries once, and a second Get(7) returns null
					// without touching the database.
					if (orm == null) {
						// nullなら_notFoundsに追加
						if (_notFounds == null) {
							_notFounds = new HashSet<int> ();
						}
						_notFounds.Add (record);
					} else {
						// Caching the hit means later Get calls and the eventId lookups hand back
						// this same instance.
						_lazyPrimaryKeyDictionary.Add (record, orm);
					}
				}
			}

			return orm;
		}

		// pkを使ってdbにアクセスします。
		PartyDetail _SelectOne(int id)
		{
			// preparedQueryがnullはDB破損状態　つまり無い場合と同意義
			Sqlite3Plugin.PreparedQuery preparedQuery = _db.GetSelectQuery_PartyDetail();
			if (preparedQuery == null) { return null; }
			// bindIdの失敗はDB破損、idの値がおかしい場合と同意義
			if (preparedQuery.BindInt (1, id) == false) {
				return null;
			}

			PartyDetail orm = null;
			// まず1回目のSTEP
			if (preparedQuery.Step ()) {
				int id_0 = preparedQuery.GetInt (0);
				int eventId_1 = preparedQuery.GetInt (1);
				int type_2 = preparedQuery.GetInt (2);
				int difficulty_3 = preparedQuery.GetInt (3);
				orm = new PartyDetail(id, id_0, eventId_1, type_2, difficulty_3);
			}
			else {
				//If you want display error message, plz invoke preparedQuery.GetLatestErrorMessage()
			}

			// Resetting the statement lets the shared prepared query be bound and stepped again by
			// the next call.
			preparedQuery.Reset ();

			return orm;
		}



		// データベースから検索するためのメソッド　複数存在する場合は1件だけ返す 見つからない場合はnull
		// インデックス付けされていて且つユニーク (パフォーマンスは向上する)
		public PartyDetail GetWithEventIdOrderByIdAsc(int eventId)
		{
			PartyDetail orm;

			if (_db == null)
			{
				orm = null;
				// Without a database the answer is the first row with a matching eventId met while
				// enumerating the dictionary; nothing is cached by eventId here.
				if (_loadFromMemory)
				{
					foreach (KeyValuePair<int, PartyDetail> item in _lazyPrimaryKeyDictionary)
					{
						if (item.Value.eventId == eventId)
						{
							return item.Value;
						}
					}
				}
			}
			else
			{
				// With a database the query runs on every call; only the resulting instance is
				// deduplicated by id, swapping in an already cached object when one exists.
				orm = _SelectWithEventIdOrderByIdAsc (eventId);
				if (orm != null) {
					int primaryKey = orm.id;
					if(_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
					{
						orm = _lazyPrimaryKeyDictionary[primaryKey];
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add (primaryKey, orm);
					}
				} 
			} 

			return orm;
		}

		// eventIdを使ってdbにアクセスします。
		PartyDetail _SelectWithEventIdOrderByIdAsc(int eventId)
		{
			// preparedQueryがnullはDB破損状態　つまり無い場合と同意義
			Sqlite3Plugin.PreparedQuery preparedQuery = _db.GetSelectQueryWithIndex_PartyDetail_EventId();
			if (preparedQuery == null) { return null; }
			// bindIdの失敗はDB破損、idの値がおかしい場合と同意義
			if (preparedQuery.BindInt (1, eventId) == false) {
				return null;
			}

			PartyDetail orm = null;

			// まず1回目のSTEP
			if (preparedQuery.Step ()) {
				orm = _CreateOrmByQueryResultWithEventIdOrderByIdAsc (preparedQuery, eventId);
			}
			preparedQuery.Reset ();
			return orm;
		}



		// データベースから検索するためのメソッド　複数存在する場合もリストで返す。
		// インデックス付けされていて且つユニークでない (パフォーマンスは向上する)
		// 検索対象のデータを持った構造体(class)のリストを戻します。
		// 見つからない場合は空のリストを戻します。
		public List<PartyDetail> GetListWithEventIdOrderByIdAsc(int eventId)
		{
			var primaryKey = (int) eventId;
			// 登録されているかチェックします。
			if (!_dictionaryWithEventId.ContainsKey(primaryKey))
			{
				// In memory mode the list is built by a full scan and cached even when empty, so a
				// second call for the same eventId is a dictionary lookup.
				if (_loadFromMemory) {
					List<PartyDetail> localList = new List<PartyDetail> ();
					foreach (KeyValuePair<int, PartyDetail> item in _lazyPrimaryKeyDictionary)
					{
						if (item.Value.eventId == eventId)
						{
							localList.Add (item.Value);
						}
					}
					// Sorts by ascending id; the comparer subtracts ids, so ids 5 and 3 give 5 - 3
					// = 2 and 3 is placed first.
					localList.Sort((x, y) => x.id - y.id);
					_dictionaryWithEventId.Add (primaryKey, localList);
				} else {
					// The query returns null when the prepared query is missing or binding fails,
					// and that null is not cached for this eventId.
					List<PartyDetail> list = _ListSelectWithEventIdOrderByIdAsc (eventId);
					if (list == null) {
						return null;
					}
					_dictionaryWithEventId.Add (primaryKey, list);
				}
			}

			// Returns the cached list object itself, so a caller that changes it changes what
			// later calls for this eventId receive.
			return _dictionaryWithEventId [primaryKey];
		}

		// GetListWithEventIdOrderByIdAscとの違いとしては
		// そもそも結果が見つからなかった場合に空のリストではなくnullを返します。
		// 使って結果が見つからなかった場合の後片付けを楽にしたいだけのためのメソッド。
		public List<PartyDetail> MaybeListWithEventIdOrderByIdAsc(int eventId)
		{
			List<PartyDetail> list = GetListWithEventIdOrderByIdAsc (eventId);

			// Folds both the null from a failed query and an empty result into null.
			if (list != null && list.Count > 0) {
				return list;
			} else {
				return null;
			}
		}

		// eventIdを使ってdbにアクセスします。
		List<PartyDetail> _ListSelectWithEventIdOrderByIdAsc(int eventId)
		{
			List<PartyDetail> ormList = new List<PartyDetail>();

			// preparedQueryがnullはDB破損状態　つまり無い場合と同意義
			Sqlite3Plugin.PreparedQuery preparedQuery = _db.GetSelectQueryWithIndex_PartyDetail_EventId();
			// These early returns give null instead of the empty ormList, which lets the caller
			// tell a failed query from no rows.
			if (preparedQuery == null) { return null; }
			// bindIdの失敗はDB破損、idの値がおかしい場合と同意義
			if (preparedQuery.BindInt (1, eventId) == false) {
				return null;
			}

			while (preparedQuery.Step())
			{
				// Each stepped row becomes a PartyDetail; if its id is already cached the cached
				// instance is used, so lists and Get share objects.
				PartyDetail orm = _CreateOrmByQueryResultWithEventIdOrderByIdAsc (preparedQuery, eventId);
				int primaryKey = orm.id;
				if(_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
				{
					orm = _lazyPrimaryKeyDictionary[primaryKey];
				}
				else
				{	
					_lazyPrimaryKeyDictionary.Add(primaryKey, orm);
				}
				ormList.Add (orm);

			}
			preparedQuery.Reset ();
			return ormList;
		}

		/// <summary>
		/// Reads columns 0 to 3 as id, type, difficulty and scoreRate; eventId is not read from the
		/// row but taken from the argument the query was bound with.
		/// </summary>
		PartyDetail _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
		{
			int id_0 = query.GetInt (0);
			int type_1 = query.GetInt (1);
			int difficulty_2 = query.GetInt (2);
			int scoreRate_3 = query.GetInt (3);
			return new PartyDetail(id_0, eventId, type_1, difficulty_2, scoreRate_3);
		}

		// LazyLoadにより、メモリに保持しているORMインスタンス群のキープを破棄します。
		public override void Unload()
		{
			// In memory mode the dictionaries are the only copy of the table, so they are kept; in
			// database mode they are refilled on demand after clearing.
			if (_loadFromMemory == false)
			{
				_lazyPrimaryKeyDictionary.Clear ();
				_dictionaryWithEventId.Clear ();
			}
		}

		/// <summary>
		/// Picks from the eventId list the first row whose type and difficulty both match, or null
		/// if none does; the list comes through MasterDataManager's shared masterPartyDetail rather
		/// than this instance.
		/// </summary>
		public PartyDetail GetPartyDetail( int eventId, int musicType, int difficulty ) {
			PartyDetail partyDetail = null;
			var partyDetailList = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyDetail.GetListWithEventIdOrderByIdAsc( eventId );
			for( int i = 0; i < partyDetailList.Count; i++ ) {
				if( partyDetailList[i].type == musicType && partyDetailList[i].difficulty == difficulty ) {
					partyDetail = partyDetailList[i];
					break;
				}
			}
			return partyDetail;
		}


		/// <summary>
		/// One party_detail row, exposed only through getters, so its values do not change after
		/// construction.
		/// </summary>
		public class PartyDetail
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _type;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _difficulty;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _scoreRate;


			/// <summary>
			/// Initializes a new instance of the <see cref="Stage.MasterPartyDetail+PartyDetail"/> class.
			/// </summary>
			/// <param name="record">Record.</param>
			public PartyDetail(string[] record)
			{
				// Expects at least five fields in the order id, eventId, type, difficulty,
				// scoreRate; int.Parse throws on a field that is not an integer.
				_id = int.Parse(record[0]);
				_eventId = int.Parse(record[1]);
				_type = int.Parse(record[2]);
				_difficulty = int.Parse(record[3]);
				_scoreRate = int.Parse(record[4]);
			}


			/// <summary>
			/// Initializes a new instance of the <see cref="Stage.MasterPartyDetail+PartyDetail"/> class.
			/// </summary>
			/// <param name="id">Identifier.</param>
			/// <param name="eventId">イベントID</param>
			/// <param name="type">楽曲タイプ（1～3）INT_NUMBER not null</param>
			/// <param name="difficulty">楽曲難易度</param>
			/// <param name="scoreRate">スコアポイント算出時の倍数</param>
			public PartyDetail(
				int id = 0
				, int eventId = 0
				, int type = 0
				, int difficulty = 0
				, int scoreRate = 0
				)
			{
				_id = id;
				_eventId = eventId;
				_type = type;
				_difficulty = difficulty;
				_scoreRate = scoreRate;
			}

			/// <summary> [INT_NUMBER]クエリー番号 </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get { return _id; } }
			/// <summary> [INT_NUMBER]イベントID </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId { get { return _eventId; } }
			/// <summary> [INT_NUMBER not null]楽曲タイプ（1～3） </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type { get { return _type; } }
			/// <summary> [INT_NUMBER]楽曲難易度 </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt difficulty { get { return _difficulty; } }
			/// <summary> [INT_NUMBER]スコアポイント算出時の倍数 </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt scoreRate { get { return _scoreRate; } }



		}

	}
}
