/*
 * Caches rows of the tour_area table as TourArea objects, read either from a list passed to the
 * constructor or lazily from a database. Rows are cached by id in one dictionary, and lists of
 * rows per event id in a second one. Every database path checks the id cache before storing a new
 * object, so Get and the event lookups hand out the same instance for a given id. In database mode
 * Get remembers ids with no row so they are queried only once, while the event lookups query again
 * until a list is cached. Unload clears both caches in database mode only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using Sqlite3Plugin;

namespace Stage
{
    public class MasterTourArea : AbstractMasterData
    {
        public const string TABLE_NAME = "tour_area";

        /// <summary>
        /// Null when built from a list; Get and GetWithEventIdOrderByIdAsc branch on it.
        /// </summary>
        private MasterTourDatabase _db;
        /// <summary>
        /// True only for the list constructor. It makes the lookups scan the in-memory rows instead
        /// of querying, and it makes Unload keep the caches.
        /// </summary>
        private bool _loadFromMemory;
        /// <summary>
        /// Ids that Get queried without finding a row, created on the first miss. The event lookups
        /// neither read nor add to it, and Unload leaves it as is.
        /// </summary>
        private HashSet<int> _notFounds;
        
        /// <summary>
        /// Id-keyed cache shared by all lookups; in list mode it holds every row from the start.
        /// </summary>
        private Dictionary<int, TourArea> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Per event id, the list returned by GetListWithEventIdOrderByIdAsc, sorted by ascending
        /// id. An empty list is cached too, so an event with no areas is not looked up again.
        /// </summary>
        private Dictionary<int, List<TourArea>> _dictionaryWithEventId;


        /// <summary>
        ///  MasterTourAreaのコンストラクタ
        /// </summary>
        /// <param name="db">データベース</param>
        public MasterTourArea(MasterTourDatabase db)
            : base(db)
		{
			// Both caches start empty and fill on demand.
			_lazyPrimaryKeyDictionary = new Dictionary<int, TourArea>();
			_dictionaryWithEventId = new Dictionary<int, List<TourArea>>();
            _db = db;
		}

        /// <summary>
        ///  MasterTourAreaのコンストラクタ
        /// </summary>
        /// <param name="list">指定したデータベースから取得したMasterTourArea一覧</param>
        public MasterTourArea(ArrayList list)
            : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, TourArea>(list.Count);
			// Stays empty here; each event's list is built on its first request by scanning the id
			// cache.
			_dictionaryWithEventId = new Dictionary<int, List<TourArea>>();

            for (int i = 0, n = list.Count; i < n; ++i)
            {
                // Each list item is an ArrayList of strings in the column order of the TourArea
                // record constructor. Add throws on a repeated id.
                TourArea item = new TourArea((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                int key = item.id;
                _lazyPrimaryKeyDictionary.Add(key, item);
            }

            // There is no preloaded flag in this class, so this field alone marks list mode.
            _loadFromMemory = true;
		}

        /// <summary>
        ///  指定した主キーに該当する、MasterTourAreaを取得する
        /// </summary>
        /// <param name="id">プライマリーキー</param>
        public TourArea Get(int id)
		{
			int key = id;
            TourArea obj;
			// A hit returns at once. A miss in list mode gives null; in database mode the id is
			// queried once and then either cached or remembered as missing.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out obj))
			{
				if (_db == null)
				{
					obj = null;
					if (_loadFromMemory) {
						return null;
					}
				}
				else
				{
					// A known miss returns null without a query. For example, asking twice for an
					// id with no row runs the query only the first time.
					if (_notFounds != null && _notFounds.Contains(key))
					{
						return null;
					}
                    
					// Null also comes back when the query cannot be prepared or bound, and such
					// ids are recorded as misses as well.
					obj = _SelectOne(id);
					if (obj == null)
					{
						if (_notFounds == null) {
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, obj);
					}
				}
			}
			return obj;
		}

        /// <summary>
        ///  指定した主キーに該当する、MasterTourAreaをDBから取得する
        /// </summary>
        /// <param name="id">プライマリーキー</param>
        private TourArea _SelectOne(int id)
        {
            // Shared prepared statement, reset before the method returns so the next call can bind
            // it again.
            PreparedQuery query = _db.GetSelectQuery_TourArea();
            if (query == null)
            {
                return null;
            }
        
            // The id is bound to the first placeholder and not read back, so column 0 below is
            // event_id and the seventeen other columns follow it.
            if (!query.BindInt(1, id)) {
                return null;
            }

            TourArea obj = null;
            // Only the first row is read; no row leaves obj null.
            if (query.Step())
            {
                int eventId = query.GetInt(0);
                string name = query.GetText(1);
                int baseId = query.GetInt(2);
                int maxAudience = query.GetInt(3);
                int needAreaValue1 = query.GetInt(4);
                int needAreaValue2 = query.GetInt(5);
                int needAreaValue3 = query.GetInt(6);
                int needAreaValue4 = query.GetInt(7);
                int needAreaValue5 = query.GetInt(8);
                int needAreaValue6 = query.GetInt(9);
                int needAreaValue7 = query.GetInt(10);
                int isOpenAreaId1 = query.GetInt(11);
                int isOpenAreaId2 = query.GetInt(12);
                int isOpenAreaId3 = query.GetInt(13);
                int isOpenAreaId4 = query.GetInt(14);
                int isOpenAreaId5 = query.GetInt(15);
                int isOpenAreaId6 = query.GetInt(16);
                int isOpenAreaId7 = query.GetInt(17);

                // The id comes from the argument because the query bound it rather than returning
                // it.
                obj = new TourArea(
                    id,
                    eventId,
                    name,
                    baseId,
                    maxAudience,
                    needAreaValue1,
                    needAreaValue2,
                    needAreaValue3,
                    needAreaValue4,
                    needAreaValue5,
                    needAreaValue6,
                    needAreaValue7,
                    isOpenAreaId1,
                    isOpenAreaId2,
                    isOpenAreaId3,
                    isOpenAreaId4,
                    isOpenAreaId5,
                    isOpenAreaId6,
                    isOpenAreaId7
                        );
            }
            
            // Lets this statement be rebound and stepped on the next call.
            query.Reset();
            
            return obj;
        }


        /// <summary>
        ///  指定したeventIdでインデックスの形成された、idの昇順に該当する最小のMasterTourAreaを取得する
        /// </summary>
        /// <param name="eventId">マスターイベントID</param>
        public TourArea GetWithEventIdOrderByIdAsc(int eventId)
        {
            TourArea obj;
            // In list mode this returns the first entry whose eventId matches, in dictionary
            // enumeration order. With no match, or with neither a database nor list mode, it
            // returns null.
            if (_db == null)
			{
				obj = null;
				if (_loadFromMemory)
				{
					foreach (KeyValuePair<int, TourArea> pair in _lazyPrimaryKeyDictionary)
					{
						if (pair.Value.eventId == eventId)
						{
							return pair.Value;
						}
					}
				}
			}
			else
			{
				// Only the first row the event-id query returns is turned into an object. This
				// path does not consult or fill _notFounds or the per-event list cache.
				obj = _SelectWithEventIdOrderByIdAsc(eventId);
				if (obj != null)
				{
					int key = (int)obj.id;
					// If Get or a list lookup already cached this id, the cached instance replaces
					// the fresh one, so callers share one object per id.
					if (_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						obj = _lazyPrimaryKeyDictionary[key];
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, obj);
					}
				}
			}

			return obj;
        }

        /// <summary>
        ///  指定したeventIdでインデックスの形成された、idの昇順に該当する最小のMasterTourAreaをDBから取得する
        /// </summary>
        /// <param name="eventId">マスターイベントID</param>
        private TourArea _SelectWithEventIdOrderByIdAsc(int eventId)
        {
            // This is the same prepared statement that _ListSelectWithEventIdOrderByIdAsc uses, so
            // each use resets it before returning.
            PreparedQuery query = _db.GetSelectQueryWithIndex_TourArea_EventId();
            if (query == null)
            {
                return null;
            }
        
            // The event id is the bound parameter, so the row's columns start at id and the event
            // id is passed on from here rather than read.
            if (!query.BindInt(1, eventId)) {
                return null;
            }

            TourArea obj = null;
            if (query.Step())
            {
                // The row mapper takes eventId from the argument because this query's columns
                // leave it out.
                obj = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
            }
            
            query.Reset();
            return obj;
        }

        /// <summary>
        ///  指定したeventIdでインデックスの形成された、idの昇順のMasterTourAreaのリストを取得する。
        /// </summary>
        /// <param name="eventId">master.event_id</param>
        public List<TourArea> GetListWithEventIdOrderByIdAsc(int eventId)
        {
            int key = eventId;
            // The first call for an event builds and caches its list. Later calls return that same
            // list object, so changes a caller makes to it are seen by every later caller until
            // Unload.
            if (!_dictionaryWithEventId.ContainsKey(key))
            {
                if (_loadFromMemory)
                {
                    // In list mode the rows are filtered from the id cache and sorted here, since
                    // the dictionary keeps no order by id.
                    List<TourArea> list = new List<TourArea>();
                    foreach (KeyValuePair<int, TourArea> pair in _lazyPrimaryKeyDictionary)
                    {
                        if (pair.Value.eventId == eventId)
                        {
                            list.Add(pair.Value);
                        }
                    }
                    // The comparison subtracts ids, so ids 7 and 3 give 4 and 3 sorts first,
                    // producing ascending order.
                    list.Sort(delegate(TourArea x, TourArea y) { return (int)x.id - (int)y.id; });
                    _dictionaryWithEventId.Add(key, list);
                }
                else
                {
                    // A null list means the query could not be prepared or bound. It is not
                    // cached, so the next call tries again; an empty list is cached like any
                    // other.
                    List<TourArea> list = _ListSelectWithEventIdOrderByIdAsc(eventId);
                    if (list == null)
                    {
                        return null;
                    }
                    _dictionaryWithEventId.Add(key, list);
                }
            }
            // Reached after either branch added the key, or on any later call for the same event.
            return _dictionaryWithEventId[key];
        }

        /// <summary>
        ///  指定したeventIdでインデックスの形成された、idの昇順のMasterTourAreaのリストを取得する。空の場合はnullを返す。
        /// </summary>
        /// <param name="eventId">master.event_id</param>
        public List<TourArea> MaybeListWithEventIdOrderByIdAsc(int eventId)
        {
            // Folds the empty and failure cases together: an event with no areas yields null, as
            // does a query that could not run, so callers need only one null check.
            List<TourArea> list = GetListWithEventIdOrderByIdAsc(eventId);
            return (list != null && list.Count > 0) ? list : null;
        }

        /// <summary>
        ///  指定したeventIdでインデックスの形成された、idの昇順のMasterTourAreaのリストをDBから取得する
        /// </summary>
        /// <param name="eventId">master.event_id</param>
        private List<TourArea> _ListSelectWithEventIdOrderByIdAsc(int eventId)
        {
            // Created before the query checks, so an event that simply has no rows gives an empty
            // list rather than null.
            List<TourArea> list = new List<TourArea>();

            PreparedQuery query = _db.GetSelectQueryWithIndex_TourArea_EventId();
            if (query == null)
            {
                return null;
            }
        
            if (!query.BindInt(1, eventId)) {
                return null;
            }

            // Every row is mapped and merged with the id cache, so objects already handed out by
            // Get are reused and new ones become visible to Get.
            while (query.Step())
            {
                TourArea obj = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
                int key = obj.id;
                if (_lazyPrimaryKeyDictionary.ContainsKey(key))
                {
                    obj = _lazyPrimaryKeyDictionary[key];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(key, obj);
                }
                list.Add(obj);
            }

            // Reset after the last row so the shared statement is ready for the next event id.
            query.Reset();

            return list;
        }


        /// <summary>
        /// Maps the current row of the event-id query. Columns 0 to 17 are id, name, base id, max
        /// audience, needAreaValue1 to needAreaValue7 and isOpenAreaId1 to isOpenAreaId7, and
        /// eventId comes from the caller.
        /// </summary>
        private TourArea _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
        {
			int id = query.GetInt(0);
			string name = query.GetText(1);
			int baseId = query.GetInt(2);
			int maxAudience = query.GetInt(3);
			int needAreaValue1 = query.GetInt(4);
			int needAreaValue2 = query.GetInt(5);
			int needAreaValue3 = query.GetInt(6);
			int needAreaValue4 = query.GetInt(7);
			int needAreaValue5 = query.GetInt(8);
			int needAreaValue6 = query.GetInt(9);
			int needAreaValue7 = query.GetInt(10);
			int isOpenAreaId1 = query.GetInt(11);
			int isOpenAreaId2 = query.GetInt(12);
			int isOpenAreaId3 = query.GetInt(13);
			int isOpenAreaId4 = query.GetInt(14);
			int isOpenAreaId5 = query.GetInt(15);
			int isOpenAreaId6 = query.GetInt(16);
			int isOpenAreaId7 = query.GetInt(17);

			return new TourArea(
                id,
                eventId,
				name,
				baseId,
				maxAudience,
				needAreaValue1,
				needAreaValue2,
				needAreaValue3,
				needAreaValue4,
				needAreaValue5,
				needAreaValue6,
				needAreaValue7,
				isOpenAreaId1,
				isOpenAreaId2,
				isOpenAreaId3,
				isOpenAreaId4,
				isOpenAreaId5,
				isOpenAreaId6,
				isOpenAreaId7
				);
        }

        /// <summary>
        ///  キャッシュを破棄する
        /// </summary>
        public override void Unload()
        {
			// In list mode the id cache is the only copy of the data and is kept. In database mode
			// both caches are emptied and later lookups query again.
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithEventId.Clear();
			}
        }

		/// <summary>
		/// One tour_area row with nineteen columns, each held in an Obscured wrapper and exposed
		/// through a read-only property.
		/// </summary>
		public class TourArea {
            /// <summary>
            ///  master: tour_area id
            /// </summary>
            protected ObscuredInt _id;

            /// <summary>
            ///  master: tour_area event_id
            /// </summary>
            protected ObscuredInt _eventId;

            /// <summary>
            ///  master: tour_area name
            /// </summary>
            protected ObscuredString _name;

            /// <summary>
            ///  master: tour_area baseId
            /// </summary>
            protected ObscuredInt _baseId;

            /// <summary>
            ///  master: tour_area maxAudience
            /// </summary>
            protected ObscuredInt _maxAudience;

            /// <summary>
            ///  master: tour_area needAreaValue1
            /// </summary>
            protected ObscuredInt _needAreaValue1;

            /// <summary>
            ///  master: tour_area needAreaValue2
            /// </summary>
            protected ObscuredInt _needAreaValue2;

            /// <summary>
            ///  master: tour_area needAreaValue3
            /// </summary>
            protected ObscuredInt _needAreaValue3;

            /// <summary>
            ///  master: tour_area needAreaValue4
            /// </summary>
            protected ObscuredInt _needAreaValue4;

            /// <summary>
            ///  master: tour_area needAreaValue5
            /// </summary>
            protected ObscuredInt _needAreaValue5;

            /// <summary>
            ///  master: tour_area needAreaValue6
            /// </summary>
            protected ObscuredInt _needAreaValue6;

            /// <summary>
            ///  master: tour_area needAreaValue7
            /// </summary>
            protected ObscuredInt _needAreaValue7;

            /// <summary>
            ///  master: tour_area isOpenAreaId1
            /// </summary>
            protected ObscuredInt _isOpenAreaId1;

            /// <summary>
            ///  master: tour_area isOpenAreaId2
            /// </summary>
            protected ObscuredInt _isOpenAreaId2;

            /// <summary>
            ///  master: tour_area isOpenAreaId3
            /// </summary>
            protected ObscuredInt _isOpenAreaId3;

            /// <summary>
            ///  master: tour_area isOpenAreaId4
            /// </summary>
            protected ObscuredInt _isOpenAreaId4;

            /// <summary>
            ///  master: tour_area isOpenAreaId5
            /// </summary>
            protected ObscuredInt _isOpenAreaId5;

            /// <summary>
            ///  master: tour_area isOpenAreaId6
            /// </summary>
            protected ObscuredInt _isOpenAreaId6;

            /// <summary>
            ///  master: tour_area isOpenAreaId7
            /// </summary>
            protected ObscuredInt _isOpenAreaId7;
            
			/// <summary>
			/// Needs at least nineteen strings ordered id, event_id, name, baseId, maxAudience,
			/// needAreaValue1 to 7, isOpenAreaId1 to 7. Every entry except name goes through
			/// int.Parse, which throws on non-numeric text, and a shorter array throws when
			/// indexed.
			/// </summary>
			public TourArea(string[] record)
			{
                _id = int.Parse(record[0]);
                _eventId = int.Parse(record[1]);
                _name = record[2];
                _baseId = int.Parse(record[3]);
                _maxAudience = int.Parse(record[4]);
                _needAreaValue1 = int.Parse(record[5]);
                _needAreaValue2 = int.Parse(record[6]);
                _needAreaValue3 = int.Parse(record[7]);
                _needAreaValue4 = int.Parse(record[8]);
                _needAreaValue5 = int.Parse(record[9]);
                _needAreaValue6 = int.Parse(record[10]);
                _needAreaValue7 = int.Parse(record[11]);
                _isOpenAreaId1 = int.Parse(record[12]);
                _isOpenAreaId2 = int.Parse(record[13]);
                _isOpenAreaId3 = int.Parse(record[14]);
                _isOpenAreaId4 = int.Parse(record[15]);
                _isOpenAreaId5 = int.Parse(record[16]);
                _isOpenAreaId6 = int.Parse(record[17]);
                _isOpenAreaId7 = int.Parse(record[18]);
			}
            
			/// <summary>
			/// Every parameter has a default, so omitted columns become zero and the name an empty
			/// string.
			/// </summary>
			public TourArea(
                int id = 0,
                int eventId = 0,
                string name = "",
                int baseId = 0,
                int maxAudience = 0,
                int needAreaValue1 = 0,
                int needAreaValue2 = 0,
                int needAreaValue3 = 0,
                int needAreaValue4 = 0,
                int needAreaValue5 = 0,
                int needAreaValue6 = 0,
                int needAreaValue7 = 0,
                int isOpenAreaId1 = 0,
                int isOpenAreaId2 = 0,
                int isOpenAreaId3 = 0,
                int isOpenAreaId4 = 0,
                int isOpenAreaId5 = 0,
                int isOpenAreaId6 = 0,
                int isOpenAreaId7 = 0
                )
			{
                _id = id;
                _eventId = eventId;
                _name = name;
                _baseId = baseId;
                _maxAudience = maxAudience;
                _needAreaValue1 = needAreaValue1;
                _needAreaValue2 = needAreaValue2;
                _needAreaValue3 = needAreaValue3;
                _needAreaValue4 = needAreaValue4;
                _needAreaValue5 = needAreaValue5;
                _needAreaValue6 = needAreaValue6;
                _needAreaValue7 = needAreaValue7;
                _isOpenAreaId1 = isOpenAreaId1;
                _isOpenAreaId2 = isOpenAreaId2;
                _isOpenAreaId3 = isOpenAreaId3;
                _isOpenAreaId4 = isOpenAreaId4;
                _isOpenAreaId5 = isOpenAreaId5;
                _isOpenAreaId6 = isOpenAreaId6;
                _isOpenAreaId7 = isOpenAreaId7;
			}
			
            /// <summary>
            ///  master: tour_area id
            /// </summary>
            public ObscuredInt id
            {
                get { return _id; }
            }

            /// <summary>
            ///  master: tour_area event id
            /// </summary>
            public ObscuredInt eventId
            {
                get { return _eventId; }
            }

            /// <summary>
            ///  master: tour_area name
            /// </summary>
            public ObscuredString name
            {
                get { return _name; }
            }

            /// <summary>
            ///  master: tour_area baseId
            /// </summary>
            public ObscuredInt baseId
            {
                get { return _baseId; }
            }

            /// <summary>
            ///  master: tour_area maxAudience
            /// </summary>
            public ObscuredInt maxAudience
            {
                get { return _maxAudience; }
            }

            /// <summary>
            ///  master: tour_area needAreaValue1
            /// </summary>
            public ObscuredInt needAreaValue1
            {
                get { return _needAreaValue1; }
            }

            /// <summary>
            ///  master: tour_area needAreaValue2
            /// </summary>
            public ObscuredInt needAreaValue2
            {
                get { return _needAreaValue2; }
            }

            /// <summary>
            ///  master: tour_area needAreaValue3
            /// </summary>
            public ObscuredInt needAreaValue3
            {
                get { return _needAreaValue3; }
            }

            /// <summary>
            ///  master: tour_area needAreaValue4
            /// </summary>
            public ObscuredInt needAreaValue4
            {
                get { return _needAreaValue4; }
            }

            /// <summary>
            ///  master: tour_area needAreaValue5
            /// </summary>
            public ObscuredInt needAreaValue5
            {
                get { return _needAreaValue5; }
            }

            /// <summary>
            ///  master: tour_area needAreaValue6
            /// </summary>
            public ObscuredInt needAreaValue6
            {
                get { return _needAreaValue6; }
            }

            /// <summary>
            ///  master: tour_area needAreaValue7
            /// </summary>
            public ObscuredInt needAreaValue7
            {
                get { return _needAreaValue7; }
            }

            /// <summary>
            ///  master: tour_area isOpenAreaId1
            /// </summary>
            public ObscuredInt isOpenAreaId1
            {
                get { return _isOpenAreaId1; }
            }

            /// <summary>
            ///  master: tour_area isOpenAreaId2
            /// </summary>
            public ObscuredInt isOpenAreaId2
            {
                get { return _isOpenAreaId2; }
            }

            /// <summary>
            ///  master: tour_area isOpenAreaId3
            /// </summary>
            public ObscuredInt isOpenAreaId3
            {
                get { return _isOpenAreaId3; }
            }

            /// <summary>
            ///  master: tour_area isOpenAreaId4
            /// </summary>
            public ObscuredInt isOpenAreaId4
            {
                get { return _isOpenAreaId4; }
            }

            /// <summary>
            ///  master: tour_area isOpenAreaId5
            /// </summary>
            public ObscuredInt isOpenAreaId5
            {
                get { return _isOpenAreaId5; }
            }

            /// <summary>
            ///  master: tour_area isOpenAreaId6
            /// </summary>
            public ObscuredInt isOpenAreaId6
            {
                get { return _isOpenAreaId6; }
            }

            /// <summary>
            ///  master: tour_area isOpenAreaId7
            /// </summary>
            public ObscuredInt isOpenAreaId7
            {
                get { return _isOpenAreaId7; }
            }
        }
    }
}
