/*
 * Loads story rows keyed by id, each tying an event to a story type, the event point at which it
 * opens and a following detail id, and answers lookups by id, by event plus type, and by the next
 * point to reach. An instance works in one of two modes. Built from a database, it fills
 * _lazyPrimaryKeyDictionary row by row as Get asks and remembers misses in _notFounds. Built from
 * an ArrayList, it parses every row up front and never touches a database. The dictionary property
 * pulls in every row on first use, so GetNextPointStory always scans the full table, and Unload
 * empties only the database-backed cache.
 */
namespace Stage
{
	public class MasterAtaponStoryDetail : AbstractMasterData
	{
		public const string TABLE_NAME = "atapon_story_detail";

		/// <summary>
		/// type (the values of StoryDefine.ATAPON_STORY_TYPE)
		/// </summary>
		public static class EventStoryType
		{
			/// <summary>
			/// Casting the enum values to int makes these compile-time int constants, usable in
			/// switch labels and plain int comparisons.
			/// </summary>
			public const int PROLOGUE = (int)StoryDefine.ATAPON_STORY_TYPE.Prologue;
			public const int EPILOGUE = (int)StoryDefine.ATAPON_STORY_TYPE.Epilogue;
		}

		public class AtaponStoryDetail
		{
			/// <summary>
			/// Each field is held in an obscured type from the CodeStage anti-cheat library;
			/// callers get plain numbers back by casting, as (int)ormData.id does below.
			/// </summary>
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _type;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _openEventPoint;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _nextDetailId;

			/// <summary>
			/// The first five fields must be id, event id, type, open event point and next detail
			/// id, in that order. A missing field throws IndexOutOfRangeException, a non-numeric
			/// one throws FormatException, and a type outside 0 to 255 throws OverflowException.
			/// </summary>
			public AtaponStoryDetail(string[] @record)
			{
				this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[0]);
				this._eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[1]);
				this._type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)byte.Parse(@record[2]);
				this._openEventPoint = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[3]);
				this._nextDetailId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[4]);
			}

			/// <summary>
			/// Every parameter defaults to zero, so new AtaponStoryDetail() gives a row whose
			/// fields are all 0.
			/// </summary>
			public AtaponStoryDetail(int id = 0, int eventId = 0, byte type = 0, int openEventPoint = 0, int nextDetailId = 0)
			{
				this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
				this._eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)eventId;
				this._type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)type;
				this._openEventPoint = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)openEventPoint;
				this._nextDetailId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)nextDetailId;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get { return this._id; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId { get { return this._eventId; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte type { get { return this._type; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt openEventPoint { get { return this._openEventPoint; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nextDetailId { get { return this._nextDetailId; } }
		}

		/// <summary>
		/// Stays null when the instance is built from an ArrayList, because that constructor never
		/// sets it; Get and GetWithEventIdAndType test it to tell the two modes apart.
		/// </summary>
		private MasterAtaponDatabase _db;
		/// <summary>
		/// Rows are added here but never replaced, so every caller asking for one id gets the same
		/// object until Unload clears the cache.
		/// </summary>
		private System.Collections.Generic.Dictionary< int, AtaponStoryDetail > _lazyPrimaryKeyDictionary;
		private bool   _loadFromMemory;
		private bool   _preloaded;
		/// <summary>
		/// Ids the database reported missing, created on the first miss; Get skips the query for
		/// them, and Unload leaves this set as it is.
		/// </summary>
		private System.Collections.Generic.HashSet< int > _notFounds;

		public MasterAtaponStoryDetail (MasterAtaponDatabase db)
			: base(db)
		{
			this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary< int, AtaponStoryDetail >();
			this._db                    = db;
		}

		public MasterAtaponStoryDetail (System.Collections.ArrayList list)
			: base(list)
		{
			// Add throws ArgumentException if two records share an id.
			this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary< int, AtaponStoryDetail >(list.Count);
			for (int i = 0, length = list.Count; i<length; ++i) {
				var ormData = new AtaponStoryDetail((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				var key = (int)ormData.id;
				this._lazyPrimaryKeyDictionary.Add(key, ormData);
			}
			// Marking the table preloaded keeps the dictionary property from calling
			// _ForcePreloadAllEntries, which needs the database this mode lacks.
			this._loadFromMemory = true;
			this._preloaded      = true;
		}

		public System.Collections.Generic.Dictionary< int, AtaponStoryDetail > dictionary {
			get {
				if (!this._preloaded) {
					this._ForcePreloadAllEntries();
				}

				return this._lazyPrimaryKeyDictionary;
			}
		}

		public AtaponStoryDetail Get(int id)
		{
			var key = id;

			AtaponStoryDetail ret;
			// Lookup order is cache first, then, with a database, a single-row query unless the id
			// is already known missing; without a database a cache miss yields null.
			if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out ret)) {
				if (this._db == null) {
					ret = null;
				} else {
					if (this._notFounds == null || !this._notFounds.Contains(key)) {
						ret = this._SelectOne(id);

						// A miss is recorded, so repeated Get calls for an absent id cost one
						// query in total; a hit joins the cache.
						if (ret == null) {
							if (this._notFounds == null) {
								this._notFounds = new System.Collections.Generic.HashSet<int>();
							}
							this._notFounds.Add(key);
						} else {
							this._lazyPrimaryKeyDictionary.Add(key, ret);
						}
					}
				}
			}

			return ret;
		}

		private AtaponStoryDetail _SelectOne(int id)
		{
			var query = this._db.GetSelectQuery_AtaponStoryDetail();
			if (query == null) {
				return null;
			}

			// Placeholders are numbered from 1 in SQLite. A failed bind returns null, which Get
			// then records as a miss.
			if (!query.BindInt(1, id)) {
				return null;
			}

			AtaponStoryDetail ret = null;
			if (query.Step()) {
				// Column 0 is the event id, not the id, because the id is the bound parameter and
				// is passed through from the argument.
				var _eventId = query.GetInt(0);
				var _type = (byte)query.GetInt(1);
				var _openEventPoint = query.GetInt(2);
				var _nextDetailId = query.GetInt(3);
				ret = new AtaponStoryDetail(id, _eventId, _type, _openEventPoint, _nextDetailId);
			} else {}

			// Reset rewinds the prepared statement so the next call can bind and step it again.
			query.Reset();
			return ret;
		}

		public AtaponStoryDetail GetWithEventIdAndType(int eventId, byte type)
		{
			AtaponStoryDetail masterTrainingEventCard = null;
			// Without a database, the cache is scanned and the first row matching both event id
			// and type is returned, in dictionary enumeration order; a table built with a null
			// database and no list returns null.
			if (this._db == null) {
				if (this._loadFromMemory) {
					foreach (var ormDataPair in this._lazyPrimaryKeyDictionary) {
						if ((int)ormDataPair.Value.eventId == eventId && (byte)ormDataPair.Value.type == type) {
							return ormDataPair.Value;
						}
					}
				}
			} else {
				// With a database, the query runs on every call. The result is then replaced by
				// any cached row with the same id, so callers share one object with Get.
				masterTrainingEventCard = this._SelectWithEventIdAndType(eventId,type);
				if (masterTrainingEventCard != null) {
					var key = (int)masterTrainingEventCard.id;
					if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
						masterTrainingEventCard = this._lazyPrimaryKeyDictionary[key];
					} else {
						this._lazyPrimaryKeyDictionary.Add(key, masterTrainingEventCard);
					}
				}
			}

			return masterTrainingEventCard;
		}

		private AtaponStoryDetail _SelectWithEventIdAndType(int eventId, byte type)
		{
			// Only the first row the query steps to is used, so if several rows share an event id
			// and type, the others are never returned.
			var query = this._db.GetSelectQueryWithIndex_AtaponStoryDetail_EventId_Type();
			if (query == null) {
				return null;
			}

			if (!query.BindInt(1, eventId)) {
				return null;
			}
			if (!query.BindInt(2, type)) {
				return null;
			}

			AtaponStoryDetail masterTrainingEventCard = null;
			if (query.Step()) {
				masterTrainingEventCard = this._CreateOrmByQueryResultWithEventIdAndType(query, eventId, type);
			}

			query.Reset();
			return masterTrainingEventCard;
		}

		/// <summary>
		/// This query returns only id, open event point and next detail id; event id and type come
		/// from the search arguments rather than being read back.
		/// </summary>
		private AtaponStoryDetail _CreateOrmByQueryResultWithEventIdAndType(Sqlite3Plugin.PreparedQuery query, int eventId, byte type)
		{
			var id      = query.GetInt(0);
			var _openEventPoint = query.GetInt(1);
			var _nextDetailId = query.GetInt(2);
			return new AtaponStoryDetail(id, eventId, type, _openEventPoint,_nextDetailId);
		}

		public override void Unload()
		{
			// An ArrayList-built table keeps its rows, since it has no database to reload them
			// from.
			if (!this._loadFromMemory) {
				this._lazyPrimaryKeyDictionary.Clear();
				this._preloaded = false;
			}
		}

		private void _ForcePreloadAllEntries()
		{
			// The select-all query lists all five columns with id first; the using block disposes
			// it after the last row.
			using (var query = this._db.GetSelectAllQuery_AtaponStoryDetail()) {
				while (query.Step()) {
					var id      = query.GetInt(0);
					var eventId = query.GetInt(1);
					var type    = (byte)query.GetInt(2);
					var openEventPoint = query.GetInt(3);
					var nextDetailId = query.GetInt(4);

					var key = (int)id;
					var ormData = new AtaponStoryDetail(id, eventId, type, openEventPoint, nextDetailId);
					// Rows already cached by Get or GetWithEventIdAndType are kept, so objects
					// handed out earlier remain the ones in the dictionary.
					if (!this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
						this._lazyPrimaryKeyDictionary.Add(key, ormData);
					}
				}
			}
			this._preloaded = true;
		}

		/// <summary>
		/// 001 ATAPON開催中：プロローグの特別ストーリーのIDを取得する
		/// </summary>
		/// <returns>IDを取得する</returns>
		/// <param name="eventId">EventId.</param>
		public int GetPrologueSpecialStoryId(int eventId)
		{
			// Type 1 is passed directly; a missing row gives 0, which therefore serves as the
			// no-story result.
			AtaponStoryDetail prologueSpecialStory = this.GetWithEventIdAndType( eventId, 1 );
			return prologueSpecialStory == null ? 0 : (int)prologueSpecialStory.id;
		}

		/// <summary>
		/// ATAPON開催中：次の開放ポイントのストーリーを取得する
		/// </summary>
		/// <returns>次のストーリーデータ : 無し : null</returns>
		/// <param name="point">Point.</param>
		/// <param name="eventId">EventId.</param>
		public AtaponStoryDetail GetNextPointStory( int point, int eventId )
		{
			// Among this event's rows, picks the one with the smallest open point above point; if
			// none lies above, it falls back to the row with the highest open point at or below
			// point. For stories at 100, 200 and 300, point 150 gives diffs 50 and 150 and returns
			// the 200 row. Point 400 finds nothing above, lastPoint climbs to 300, and that row is
			// returned. minDiffPoint 0 means nothing above has been found yet, since any diff is
			// at least 1.
			AtaponStoryDetail minPointStoryDetail = null;
			int minDiffPoint = 0;
			int lastPoint = 0;
			
			foreach ( var pointStoryDataPair in this.dictionary ) {
				if ( (int)pointStoryDataPair.Value.eventId != eventId ) {
					continue;
				}
				if ( (int)pointStoryDataPair.Value.openEventPoint > point ) {
					int diff = (int)pointStoryDataPair.Value.openEventPoint - point;
					// On equal diffs the row met first is kept.
					if ( minDiffPoint == 0 || minDiffPoint > diff ) {
						minDiffPoint = diff;
						minPointStoryDetail = pointStoryDataPair.Value;
					}
				} else if ( lastPoint < (int)pointStoryDataPair.Value.openEventPoint ) {
					lastPoint = (int)pointStoryDataPair.Value.openEventPoint;
					// Once an upcoming row has been found, a reached row never overrides it,
					// whatever order the dictionary enumerates in.
					if ( minDiffPoint == 0 ) {
						minPointStoryDetail = pointStoryDataPair.Value;
					}
				}
			}

			return minPointStoryDetail;
		}


	}
}
