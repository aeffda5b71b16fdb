/*
 * Caches rows of the dress_target table by integer id; each row has a target type and twenty
 * character slots. A list of string records fills the cache up front and marks it preloaded. On a
 * database-backed instance, Get reads one row at a time through a prepared query and records
 * misses. The dictionary property loads every remaining row with one select-all query, and does so
 * again after each Unload. On first request, each DressTarget also builds a list of the positive
 * ids among its twenty slots, in slot order.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace Stage
{
	
	public class MasterDressTarget : AbstractMasterData
	{
		public const string	TABLE_NAME	= "dress_target";

		/// <summary>
		/// Null when the instance is built from a list, so Get then returns only entries the list
		/// contained and null for anything else.
		/// </summary>
		private MasterCardDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// True once every row is in the cache, either from the list constructor or after a full
		/// select; the dictionary property tests it.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Ids whose query returned no row. Unload leaves this set as it is, so an id that missed
		/// keeps returning null from Get.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, DressTarget> _lazyPrimaryKeyDictionary;
		
		public MasterDressTarget(MasterCardDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, DressTarget>();
			
			_db = db;
		}
		
		public MasterDressTarget(ArrayList list)
			: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, DressTarget>(list.Count);
			
			for (int n = 0; n < list.Count; ++n)
			{
				ArrayList record = (ArrayList)list[n];
				DressTarget item = new DressTarget((string[])record.ToArray(typeof(string)));
				int key = (int)item.id;
				// Two records with the same id make Dictionary.Add throw, which ends construction.
				_lazyPrimaryKeyDictionary.Add(key, item);
			}
			// Both flags are set so that Unload keeps these entries and the dictionary property
			// never reaches for the absent database.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int,DressTarget> dictionary
		{
			get
			{
				// Returns the live cache, not a copy, so changes a caller makes to it stay in
				// place for later Get calls.
				if(!_preloaded)	_ForcePreloadAllEntries();
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		public DressTarget Get(int id)
		{
			int key = id;
			DressTarget element;
			// Lookup order is the cache, then the set of known misses, then one query. A found row
			// is cached and a missing one is recorded, so each id is queried at most once until
			// Unload clears the cache.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out element))
			{
				if (_db == null)
				{
					element = null;
				}
				else
				{
					if(_notFounds == null || !_notFounds.Contains(key) )
					{
						element = _SelectOne(id);
						if (element == null)
						{
							if (_notFounds == null) _notFounds = new HashSet<int>();
							_notFounds.Add(key);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(key, element);
						}
					}
				}
			}
			return element;
		}
		
		private DressTarget _SelectOne(int id)
		{
			// Returns null without binding anything if the database provides no query.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_DressTarget();
			if (query == null)
			{
				return null;
			}
			
			// Get records any null from here as a missing id, including a failed bind.
			if (!query.BindInt(1,id)) {return null;}
			
			DressTarget element = null;
			// The id is bound as parameter 1, so the result starts at the type: column 0 is
			// targetCharaType and columns 1 to 20 are slots 1 to 20.
			if (query.Step())
			{
				int targetCharaType = query.GetInt(0);
				int targetChara1 = query.GetInt(1);
				int targetChara2 = query.GetInt(2);
				int targetChara3 = query.GetInt(3);
				int targetChara4 = query.GetInt(4);
				int targetChara5 = query.GetInt(5);
				int targetChara6 = query.GetInt(6);
				int targetChara7 = query.GetInt(7);
				int targetChara8 = query.GetInt(8);
				int targetChara9 = query.GetInt(9);
				int targetChara10 = query.GetInt(10);
				int targetChara11 = query.GetInt(11);
				int targetChara12 = query.GetInt(12);
				int targetChara13 = query.GetInt(13);
				int targetChara14 = query.GetInt(14);
				int targetChara15 = query.GetInt(15);
				int targetChara16 = query.GetInt(16);
				int targetChara17 = query.GetInt(17);
				int targetChara18 = query.GetInt(18);
				int targetChara19 = query.GetInt(19);
				int targetChara20 = query.GetInt(20);
				element = new DressTarget(id, targetCharaType, targetChara1, targetChara2, targetChara3, targetChara4, targetChara5, targetChara6, targetChara7, targetChara8, targetChara9, targetChara10, targetChara11, targetChara12, targetChara13, targetChara14, targetChara15, targetChara16, targetChara17, targetChara18, targetChara19, targetChara20);
			}
			
			// Resets the reused prepared statement so the next call can bind a new id.
			query.Reset();
			
			return element;
		}
		
		public override void Unload()
		{
			// ロードしたデータを優先的に使う場合はクリアしない
			if (!_loadFromMemory)
			{
				// Clearing the cache and the flag together makes the next dictionary read run a
				// full reload.
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			// The using block disposes the select-all query even if reading a row throws.
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_DressTarget())
			{
				while(query.Step())
				{
					// In this query the id comes first, so every other column sits one position
					// later than in _SelectOne: the type is at column 1 and slot n is at column n
					// + 1.
					int id = query.GetInt(0);
					int targetCharaType = query.GetInt(1);
					int targetChara1 = query.GetInt(2);
					int targetChara2 = query.GetInt(3);
					int targetChara3 = query.GetInt(4);
					int targetChara4 = query.GetInt(5);
					int targetChara5 = query.GetInt(6);
					int targetChara6 = query.GetInt(7);
					int targetChara7 = query.GetInt(8);
					int targetChara8 = query.GetInt(9);
					int targetChara9 = query.GetInt(10);
					int targetChara10 = query.GetInt(11);
					int targetChara11 = query.GetInt(12);
					int targetChara12 = query.GetInt(13);
					int targetChara13 = query.GetInt(14);
					int targetChara14 = query.GetInt(15);
					int targetChara15 = query.GetInt(16);
					int targetChara16 = query.GetInt(17);
					int targetChara17 = query.GetInt(18);
					int targetChara18 = query.GetInt(19);
					int targetChara19 = query.GetInt(20);
					int targetChara20 = query.GetInt(21);
					
					int key = id;
					DressTarget entry = new DressTarget(id, targetCharaType, targetChara1, targetChara2, targetChara3, targetChara4, targetChara5, targetChara6, targetChara7, targetChara8, targetChara9, targetChara10, targetChara11, targetChara12, targetChara13, targetChara14, targetChara15, targetChara16, targetChara17, targetChara18, targetChara19, targetChara20);
					// Rows that Get has already cached are kept, so objects handed out earlier
					// remain the ones stored.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, entry);
					}
				}
			}
			// Set only after the loop finishes, so an exception while reading leaves the flag
			// false and the next dictionary read tries again.
			_preloaded = true;
		}
		
		/// <summary>
		/// One row of the table; every value is held as an ObscuredInt and converted back to int
		/// when it is compared or cast.
		/// </summary>
		public class DressTarget
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetCharaType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara3;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara4;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara5;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara6;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara7;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara8;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara9;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara10;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara11;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara12;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara13;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara14;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara15;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara16;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara17;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara18;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara19;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetChara20;
			/// <summary>
			/// Null until CreateTargetCharacterList first runs, since neither constructor fills it;
			/// after that the same list is kept.
			/// </summary>
			protected List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> _targetCharacterList;

			/// <summary>
			/// Expects at least 22 numeric strings: record[0] is the id, record[1] is the type, and
			/// record[2] to record[21] are slots 1 to 20. int.Parse throws on text that is not a
			/// number.
			/// </summary>
			public DressTarget(string[] record)
			{
				this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[0]));
				this._targetCharaType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[1]));
				this._targetChara1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[2]));
				this._targetChara2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[3]));
				this._targetChara3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[4]));
				this._targetChara4 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[5]));
				this._targetChara5 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[6]));
				this._targetChara6 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[7]));
				this._targetChara7 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[8]));
				this._targetChara8 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[9]));
				this._targetChara9 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[10]));
				this._targetChara10 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[11]));
				this._targetChara11 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[12]));
				this._targetChara12 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[13]));
				this._targetChara13 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[14]));
				this._targetChara14 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[15]));
				this._targetChara15 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[16]));
				this._targetChara16 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[17]));
				this._targetChara17 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[18]));
				this._targetChara18 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[19]));
				this._targetChara19 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[20]));
				this._targetChara20 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[21]));
			}
			
			/// <summary>
			/// Every parameter defaults to 0, and a slot of 0 is left out of targetCharacterList.
			/// </summary>
			public DressTarget(int id = 0, int targetCharaType = 0, int targetChara1 = 0, int targetChara2 = 0, int targetChara3 = 0, int targetChara4 = 0, int targetChara5 = 0, int targetChara6 = 0, int targetChara7 = 0, int targetChara8 = 0, int targetChara9 = 0, int targetChara10 = 0, int targetChara11 = 0, int targetChara12 = 0, int targetChara13 = 0, int targetChara14 = 0, int targetChara15 = 0, int targetChara16 = 0, int targetChara17 = 0, int targetChara18 = 0, int targetChara19 = 0, int targetChara20 = 0)
			{
				this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
				this._targetCharaType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetCharaType;
				this._targetChara1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara1;
				this._targetChara2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara2;
				this._targetChara3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara3;
				this._targetChara4 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara4;
				this._targetChara5 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara5;
				this._targetChara6 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara6;
				this._targetChara7 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara7;
				this._targetChara8 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara8;
				this._targetChara9 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara9;
				this._targetChara10 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara10;
				this._targetChara11 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara11;
				this._targetChara12 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara12;
				this._targetChara13 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara13;
				this._targetChara14 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara14;
				this._targetChara15 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara15;
				this._targetChara16 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara16;
				this._targetChara17 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara17;
				this._targetChara18 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara18;
				this._targetChara19 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara19;
				this._targetChara20 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetChara20;
			}
			
			/// <summary>
			/// Each slot is also exposed on its own, including the zeros and negatives that
			/// targetCharacterList leaves out.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get { return _id; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetCharaType { get { return _targetCharaType; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara1 { get { return _targetChara1; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara2 { get { return _targetChara2; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara3 { get { return _targetChara3; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara4 { get { return _targetChara4; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara5 { get { return _targetChara5; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara6 { get { return _targetChara6; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara7 { get { return _targetChara7; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara8 { get { return _targetChara8; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara9 { get { return _targetChara9; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara10 { get { return _targetChara10; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara11 { get { return _targetChara11; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara12 { get { return _targetChara12; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara13 { get { return _targetChara13; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara14 { get { return _targetChara14; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara15 { get { return _targetChara15; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara16 { get { return _targetChara16; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara17 { get { return _targetChara17; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara18 { get { return _targetChara18; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara19 { get { return _targetChara19; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetChara20 { get { return _targetChara20; } }

			/// <summary>
			/// Each read calls CreateTargetCharacterList, which returns early after the first
			/// build. The same cached list is handed out every time, so changes a caller makes to
			/// it are seen by later reads.
			/// </summary>
			public List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> targetCharacterList
			{
				get
				{
					this.CreateTargetCharacterList();
					return _targetCharacterList;
				}
			}

			/// <summary>
			/// Walks slots 1 to 20 in order and keeps only positive ids. For example, slots 101, 0,
			/// -1 and 205, with the rest 0, give the list [101, 205]. A repeated id is added once
			/// for each slot that holds it.
			/// </summary>
			public void CreateTargetCharacterList()
			{
				// The list is built at most once per object, so this check must stay ahead of the
				// allocation.
				if (this._targetCharacterList != null)
				{
					return;
				}

				this._targetCharacterList = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();

				this.AddTargetCharacter(this._targetChara1);
				this.AddTargetCharacter(this._targetChara2);
				this.AddTargetCharacter(this._targetChara3);
				this.AddTargetCharacter(this._targetChara4);
				this.AddTargetCharacter(this._targetChara5);
				this.AddTargetCharacter(this._targetChara6);
				this.AddTargetCharacter(this._targetChara7);
				this.AddTargetCharacter(this._targetChara8);
				this.AddTargetCharacter(this._targetChara9);
				this.AddTargetCharacter(this._targetChara10);
				this.AddTargetCharacter(this._targetChara11);
				this.AddTargetCharacter(this._targetChara12);
				this.AddTargetCharacter(this._targetChara13);
				this.AddTargetCharacter(this._targetChara14);
				this.AddTargetCharacter(this._targetChara15);
				this.AddTargetCharacter(this._targetChara16);
				this.AddTargetCharacter(this._targetChara17);
				this.AddTargetCharacter(this._targetChara18);
				this.AddTargetCharacter(this._targetChara19);
				this.AddTargetCharacter(this._targetChara20);
			}

			private void AddTargetCharacter(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt charaId)
			{
				// Zero and negative values are skipped, so only ids above 0 reach the list.
				if ((int)charaId <= 0)
				{
					return;
				}

				// Entries are appended in call order, so the list follows slot numbering.
				this._targetCharacterList.Add(charaId);
			}
		}
	}
}
