/*
 * Serves party_main_idol rows as PartyMainIdol objects looked up by mainIdol, either from rows
 * held in memory or by querying a MasterPartyDatabase. The list constructor parses every row and
 * sets _loadFromMemory, while the database constructor leaves the dictionary empty.
 * GetWithMainIdol scans the dictionary in memory mode and otherwise runs the indexed query on each
 * call without caching.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public class MasterPartyMainIdol : AbstractMasterData
	{
		// MasterPartyDatabase.sqlから参照。
		public const string TABLE_NAME = "party_main_idol";

		// メンバ変数
		MasterPartyDatabase _db;
		bool _loadFromMemory;

		// FetchedOrm(lazy loadですでにとってきたorm)のインスタンスを保持する辞書。
		Dictionary<int, PartyMainIdol> _lazyPrimaryKeyDictionary;


		// コンストラクタ
		public MasterPartyMainIdol(MasterPartyDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PartyMainIdol>();
			_db = db;
		}
		public MasterPartyMainIdol(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PartyMainIdol>(list.Count);

			for (int i = 0, size = list.Count; i < size; i++) {
				PartyMainIdol master = new PartyMainIdol((string[])((ArrayList)list[i]).ToArray (typeof(string)));
				// Rows are keyed by their position in the list, 0 to n-1, not by a column, so rows
				// with equal values are all kept.
				int primaryKey = i;
				_lazyPrimaryKeyDictionary.Add (primaryKey, master);
			}
			_loadFromMemory = true;
		}

		public PartyMainIdol GetWithMainIdol(int mainIdol)
		{
			PartyMainIdol orm;

			if (_db == null)
			{
				orm = null;
				if (_loadFromMemory)
				{
					// Returns the first row with a matching mainIdol met while enumerating; null
					// if none matches.
					foreach (KeyValuePair<int, PartyMainIdol> item in _lazyPrimaryKeyDictionary)
					{
						if (item.Value.mainIdol == mainIdol)
						{
							return item.Value;
						}
					}
				}
			}
			else
			{
				// Nothing is added to _lazyPrimaryKeyDictionary here, so each call reaches the
				// database and returns a new instance.
				orm = _SelectWithMainIdol (mainIdol);
			} 

			return orm;
		}
		PartyMainIdol _SelectWithMainIdol(int mainIdol)
		{
			// preparedQueryがnullはDB破損状態　つまり無い場合と同意義
			Sqlite3Plugin.PreparedQuery preparedQuery = _db.GetSelectQueryWithIndex_PartyMainIdol_MainIdol();
			if (preparedQuery == null) { return null; }
			// bindIdの失敗はDB破損、idの値がおかしい場合と同意義
			if (preparedQuery.BindInt (1, mainIdol) == false) {
				return null;
			}

			PartyMainIdol orm = null;

			// まず1回目のSTEP
			if (preparedQuery.Step ()) {
				orm = _CreateOrmByQueryResultWithMainIdol (preparedQuery, mainIdol);
			}
			// Reset lets the shared prepared query be reused by the next call.
			preparedQuery.Reset ();
			return orm;
		}

		PartyMainIdol _CreateOrmByQueryResultWithMainIdol(Sqlite3Plugin.PreparedQuery query, int mainIdol)
		{
			// Only column 0, eventId, is read; mainIdol comes from the argument the query was
			// bound with.
			int eventId_0 = query.GetInt (0);
			return new PartyMainIdol(eventId_0, mainIdol);
		}

		// LazyLoadにより、メモリに保持しているORMインスタンス群のキープを破棄します。
		public override void Unload()
		{
			// In memory mode the dictionary is the only copy of the table, so Unload keeps it.
			if (_loadFromMemory == false)
			{
				_lazyPrimaryKeyDictionary.Clear ();
			}
		}



		public class PartyMainIdol
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _mainIdol;


			/// <summary>
			/// Initializes a new instance of the <see cref="Stage.MasterPartyMainIdol+PartyMainIdol"/> class.
			/// </summary>
			/// <param name="record">Record.</param>
			public PartyMainIdol(string[] record)
			{
				// record[0] is eventId and record[1] is mainIdol; int.Parse throws on a
				// non-integer field.
				_eventId = int.Parse(record[0]);
				_mainIdol = int.Parse(record[1]);
			}


			/// <summary>
			/// Initializes a new instance of the <see cref="Stage.MasterPartyMainIdol+PartyMainIdol"/> class.
			/// </summary>
			/// <param name="eventId">INT_NUMBER not null</param>
			/// <param name="mainIdol">INT_NUMBER</param>
			public PartyMainIdol(
				int eventId = 0
				, int mainIdol = 0
				)
			{
				_eventId = eventId;
				_mainIdol = mainIdol;
			}

			/// <summary> [INT_NUMBER not null] </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId { get { return _eventId; } }
			/// <summary> [INT_NUMBER] </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mainIdol { get { return _mainIdol; } }



		}

	}
}
