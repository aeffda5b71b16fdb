/*
 * Holds the tour score rank display table as TourScoreRankDisp rows (id, eventId, rankMin,
 * rankMax). The rows come either from an in-memory ArrayList of string rows or on demand from a
 * MasterTourDatabase. Every lookup shares _lazyPrimaryKeyDictionary keyed by id. Get fills it one
 * row at a time and records misses in _notFounds, while the dictionary property loads the whole
 * table first. GetMinMaxArray turns the full table into a RankMinMax array once and keeps it.
 */
using System.Collections.Generic;
using SqliteUtil = Sqlite3Plugin;

// generated

namespace Stage
{
	public class MasterTourScoreRankDisp : AbstractMasterData
	{
		public const string TABLE_NAME = "tour_score_rank_disp";

		public class TourScoreRankDisp
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
			{
				get { return _id; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
			{
				get { return _eventId; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rankMin;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rankMin
			{
				get { return _rankMin; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rankMax;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rankMax
			{
				get { return _rankMax; }
			}

			/// <summary>
			/// Expects four string columns id, eventId, rankMin, rankMax; a bad number makes Parse
			/// throw.
			/// </summary>
			public TourScoreRankDisp(string[] record)
			{
				this._id = int.Parse(record[0]);
				this._eventId = int.Parse(record[1]);
				this._rankMin = int.Parse(record[2]);
				this._rankMax = int.Parse(record[3]);
			}

			public TourScoreRankDisp(int id = 0, int eventId = 0, int rankMin = 0, int rankMax = 0)
			{
				this._id = id;
				this._eventId = eventId;
				this._rankMin = rankMin;
				this._rankMax = rankMax;
			}
		}



		// constructor
		public MasterTourScoreRankDisp(MasterTourDatabase db) : base(db)
		{
			// Database mode starts empty and not preloaded, so the first dictionary access reads
			// the whole table.
			this._lazyPrimaryKeyDictionary =
				new Dictionary<int, TourScoreRankDisp>();
    
			this._db = db;
		}

    
		// constructor
		public MasterTourScoreRankDisp(System.Collections.ArrayList list) : base(list)
		{
			// Each inner ArrayList of strings is parsed into a row, and a duplicate id throws.
			// Setting _preloaded keeps the dictionary property from needing _db.
			this._lazyPrimaryKeyDictionary =
				new Dictionary<int, TourScoreRankDisp>( list.Count );
				for (int i = 0, imax = list.Count; i < imax; i++) {
					TourScoreRankDisp t =
						new TourScoreRankDisp((string[])( (System.Collections.ArrayList)list[i] ).ToArray(typeof(string) ));
					this._lazyPrimaryKeyDictionary.Add((int)t.id, t);
				}
			
    

			this._loadFromMemory = true;
			this._preloaded = true;
		}




		MasterTourDatabase _db;
		bool _loadFromMemory, _preloaded;
		System.Collections.Generic.HashSet<int> _notFounds;





		Dictionary<int, TourScoreRankDisp> _lazyPrimaryKeyDictionary;

		public Dictionary<int, TourScoreRankDisp> dictionary {
			get {
				if (!this._preloaded)
					this._ForcePreloadAllEntries();
				return _lazyPrimaryKeyDictionary;
			}
		}

		// Select by primary key(s)
		public TourScoreRankDisp Get(int id)
		{
			int key = id;
			TourScoreRankDisp t = null;

			// A cached hit returns directly, and without a database a miss is null. A database
			// miss, including an unavailable statement or a failed bind, is stored in _notFounds
			// and never queried again.
			if ( !(this._lazyPrimaryKeyDictionary.TryGetValue(key, out t)) )
			{

				if (this._db == null) {

					t = null;
				}
				else
				{
					if (this._notFounds == null || !(this._notFounds.Contains(key)))
					{
						t = this._SelectOne(id);
						if (t == null)
						{
							if (this._notFounds == null)
							{
								this._notFounds = new System.Collections.Generic.HashSet<int>();
							}
							this._notFounds.Add(key);
						}
						else
						{
							this._lazyPrimaryKeyDictionary.Add(key, t);
						}
					}
				}
			}
			return t;
		}

		// Select one by primary key(s)
		private TourScoreRankDisp _SelectOne(int id)
		{
			
			// The single-row query's columns begin at eventId because the id comes from the
			// argument.
			SqliteUtil.PreparedQuery stmt = this._db.GetSelectQuery_TourScoreRankDisp();
			if (stmt == null)
			{
				return null;	
			}

			{
				if (!stmt.BindInt(1, id)) { return null; }
			}

			TourScoreRankDisp ret = null;
			// only fetch one record
			if (stmt.Step()) {
					// PRIMARY KEY(s) as arguments
					int _eventId = stmt.GetInt(0);
					int _rankMin = stmt.GetInt(1);
					int _rankMax = stmt.GetInt(2);


				ret = new TourScoreRankDisp(id, _eventId, _rankMin, _rankMax);
			}
			else
			{
				/* not found. key cannot be found in the table. */
			}
			stmt.Reset();
			return ret;
		}

		public override void Unload()
		{
			// Only database-backed rows are cleared; resetting _preloaded makes the next
			// dictionary access reload them all.
			if (this._loadFromMemory) {
				// nothing to unload.
				return;
			}
			
			this._lazyPrimaryKeyDictionary.Clear();

			this._preloaded = false;
		}


		private void _ForcePreloadAllEntries()
		{
			// preload all entries
			using( SqliteUtil.Query query = this._db.GetSelectAllQuery_TourScoreRankDisp() )
			{
				while( query.Step() ) {
					// primary key
					int _id = query.GetInt(0);
					int _eventId = query.GetInt(1);
					int _rankMin = query.GetInt(2);
					int _rankMax = query.GetInt(3);
					int key = _id; // assuming _id is INTEGER PRIMARY KEY
					TourScoreRankDisp value = new TourScoreRankDisp(_id, _eventId,  _rankMin,  _rankMax);
					// An id already cached keeps its existing object.
					if (!this._lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						this._lazyPrimaryKeyDictionary.Add(key, value);
					}
				}
			}
			_preloaded = true;
		}
		
		
		private MasterRankDisp.RankMinMax[] _minMaxArray;
		/// <summary>
		/// ツアーのスコアランキングのデータをランク範囲配列の形に変形する
		/// </summary>
		public MasterRankDisp.RankMinMax[] GetMinMaxArray()
		{
			// Built on the first call from the full table and reused afterwards. Each element
			// takes one row's rankMin and rankMax in dictionary enumeration order, so the length
			// equals the row count; e.g. three rows give three ranges.
			if ( this._minMaxArray == null )
			{
				this._minMaxArray = new MasterRankDisp.RankMinMax[this.dictionary.Count];
				var loopCount = 0;
				foreach ( var scoreRankDisp in this.dictionary )
				{
					this._minMaxArray[loopCount].rankMin = scoreRankDisp.Value.rankMin;
					this._minMaxArray[loopCount].rankMax = scoreRankDisp.Value.rankMax;
					loopCount += 1;
				}
			}
			
			return this._minMaxArray;
		}
	}
}
