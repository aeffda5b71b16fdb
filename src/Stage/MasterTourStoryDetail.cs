/*
 * Serves rows of the tour_story_detail table as TourStoryDetail objects, either built in memory
 * from string records or read lazily from the tour database. Lookups by id, by event and type, and
 * the full preload all store results in one id-keyed cache, so once an id is cached it maps to one
 * shared instance. Ids missing from the database are remembered in _notFounds. GetNextPointStory
 * scans the fully preloaded cache to choose a story by event point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;
namespace Stage
{
	public class MasterTourStoryDetail : AbstractMasterData
	{
		public const string TABLE_NAME = "tour_story_detail";

		/// <summary>
		/// type (the values of StoryDefine.TOUR_STORY_TYPE)
		/// </summary>
		public static class EventStoryType
		{
			public const int PROLOGUE = (int)StoryDefine.TOUR_STORY_TYPE.Prologue;
			public const int EPILOGUE = (int)StoryDefine.TOUR_STORY_TYPE.Epilogue;
		}
		
		public class TourStoryDetail
		{
			protected ObscuredInt _id;
			public ObscuredInt id
			{
				get { return _id; }
			}
			
			protected ObscuredInt _eventId;
			public ObscuredInt eventId
			{
				get { return _eventId; }
			}
			
			protected ObscuredByte _type;
			public ObscuredByte type
			{
				get { return _type; }
			}
			
			protected ObscuredInt _openEventPoint;
			public ObscuredInt openEventPoint
			{
				get { return _openEventPoint; }
			}
			
			protected ObscuredInt _nextDetailId;
			public ObscuredInt nextDetailId
			{
				get { return _nextDetailId; }
			}
			
			/// <summary>
			/// Expects five fields: id, eventId, type, openEventPoint, nextDetailId. The type must
			/// fit 0 to 255, or byte.Parse throws OverflowException.
			/// </summary>
			public TourStoryDetail(string[] record)
			{
				_id = int.Parse(record[0]);
				_eventId = int.Parse(record[1]);
				_type = byte.Parse(record[2]);
				_openEventPoint = int.Parse(record[3]);
				_nextDetailId = int.Parse(record[4]);
			}

			public TourStoryDetail(int id = default(int), int eventId = default(int), byte type = default(byte), int openEventPoint = default(int), int nextDetailId = default(int))
			{
				_id = id;
				_eventId = eventId;
				_type = type;
				_openEventPoint = openEventPoint;
				_nextDetailId = nextDetailId;
			}
		}

		private MasterTourDatabase _db;
		
		private bool _loadFromMemory;
		
		private bool _preloaded;
	
		private HashSet<int> _notFounds;
	
		private Dictionary<int, TourStoryDetail> _lazyPrimaryKeyDictionary;
		
		public MasterTourStoryDetail(MasterTourDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, TourStoryDetail>();
			_db = db;
		}
		
		/// <summary>
		/// A duplicate id among the records throws from Dictionary.Add. This mode never queries and
		/// is kept by Unload.
		/// </summary>
		public MasterTourStoryDetail(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, TourStoryDetail>(list.Count);
			for (int i = 0, n = list.Count; i < n; i++)
			{
				var orm = new TourStoryDetail((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				var key = orm.id;
				{ _lazyPrimaryKeyDictionary.Add(key, orm); }
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, TourStoryDetail> dictionary
		{
			get
			{
				if (_preloaded == false)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// On a cache miss with a database, queries unless the id is in _notFounds, then caches the
		/// hit or records the miss.
		/// </summary>
		public TourStoryDetail Get(int id)
		{
			var key = id;
			TourStoryDetail orm;
			if (_lazyPrimaryKeyDictionary.TryGetValue(key, out orm) == false)
			{
				if (_db == null)
				{
					orm = null;
				}
				else if (_notFounds == null || _notFounds.Contains(key) == false)
				{
					orm = _SelectOne(id);
					if (orm == null)
					{
						if (_notFounds == null)
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					}
					else
					{
						 _lazyPrimaryKeyDictionary.Add(key, orm); 
					}
				}
			}

			return orm;
		}


		/// <summary>
		/// Column 0 is eventId because id is the bound key. The cast truncates column 1 to a byte.
		/// </summary>
		private TourStoryDetail _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_TourStoryDetail();
			if (query == null)
			{
				return null;
			}
			
    		if (query.BindInt(1, id) == false)
    		{
    			return null;
    		}
    		
    		TourStoryDetail orm = null;
    		if (query.Step())
    		{
    	        int eventIdIndex = query.GetInt(0);
    	        byte type = (byte)query.GetInt(1);
    	        int openEventPointIndex = query.GetInt(2);
    	        int nextDetailIdIndex = query.GetInt(3);
    	        orm = new TourStoryDetail(id, eventIdIndex, type, openEventPointIndex, nextDetailIdIndex);
    	    }
    		query.Reset();
    		
    		return orm;
		}

		/// <summary>
		/// In memory, returns the first entry met while enumerating that has both the eventId and
		/// the type. With a database, returns the first query row, or the cached instance with that
		/// id if one exists. Misses are not remembered, so each one queries again.
		/// </summary>
		public TourStoryDetail GetWithEventIdAndType(int eventId, byte type)
		{
			TourStoryDetail orm;
			if (_db == null)
			{
				orm = null;
				if (_loadFromMemory)
				{
					foreach (var pair in _lazyPrimaryKeyDictionary)
					{
						if (pair.Value.eventId == eventId && pair.Value.type == type)
						{
							return pair.Value;
						}
					}			
				}
			}
			else
			{
				orm = _SelectWithEventIdAndType(eventId, type);
				if (orm != null)
				{
					var key = orm.id;
					if (_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						orm = _lazyPrimaryKeyDictionary[key];
					}
					else
					{
						 _lazyPrimaryKeyDictionary.Add(key, orm); 
					}
				}
			}
			return orm;
		}
		
		/// <summary>
		/// The byte type is widened to int for parameter 2. If either bind fails, the result is
		/// null.
		/// </summary>
		private TourStoryDetail _SelectWithEventIdAndType(int eventId, byte type)
		{
			var query = _db.GetSelectQueryWithIndex_TourStoryDetail_EventId_Type();
			if (query == null)
			{
				return null;
			}
			
			if (query.BindInt(1, eventId) == false)
			{
				return null;
			}
			if (query.BindInt(2, type) == false)
			{
				return null;
			}

			TourStoryDetail orm = null;
			if (query.Step())
			{
				orm = _CreateOrmByQueryResultWithEventIdAndType(query, eventId, type);
			}
			query.Reset();

			return orm;			
		}			
		
		/// <summary>
		/// The query returns only id, openEventPoint and nextDetailId; the bound values fill
		/// eventId and type.
		/// </summary>
		private TourStoryDetail _CreateOrmByQueryResultWithEventIdAndType(PreparedQuery query, int eventId, byte type)
		{
			int idIndex = query.GetInt(0);
			int openEventPointIndex = query.GetInt(1);
			int nextDetailIdIndex = query.GetInt(2);
			return new TourStoryDetail(idIndex, eventId, type, openEventPointIndex, nextDetailIdIndex);
		}

        /// <summary>
        /// Database mode only: the cache is emptied, so the next dictionary read reloads all rows.
        /// </summary>
        public override void Unload()
        {
			if (_loadFromMemory == false)
			{
            	_lazyPrimaryKeyDictionary.Clear();
            	_preloaded = false;
            }
        }

        private void _ForcePreloadAllEntries()
        {
            using (var query = _db.GetSelectAllQuery_TourStoryDetail())
            {
                while (query.Step())
                {
                    int idIndex = query.GetInt(0);
                    int eventIdIndex = query.GetInt(1);
                    byte type = (byte)query.GetInt(2);
                    int openEventPointIndex = query.GetInt(3);
                    int nextDetailIdIndex = query.GetInt(4);
					var key = idIndex;
                    var orm = new TourStoryDetail(idIndex, eventIdIndex, type, openEventPointIndex, nextDetailIdIndex);
					if (_lazyPrimaryKeyDictionary.ContainsKey(key) == false)
					{
                    	 _lazyPrimaryKeyDictionary.Add(key, orm);
                    }
                }
            }

            _preloaded = true;
        }
		
		/// <summary>
		/// Returns 0 when the event has no detail of type 1.
		/// </summary>
		public int GetPrologueSpecialStoryId(int eventId)
		{
			TourStoryDetail tourStoryDetail = GetWithEventIdAndType(eventId, 1);
			
			return (tourStoryDetail == null) ? 0 : (int)tourStoryDetail.id;
		}
		
		/// <summary>
		/// Prefers the entry whose openEventPoint is above point by the smallest amount. Only when
		/// no entry is above point does it return the one with the highest openEventPoint at or
		/// below it, and only if that value is above 0, since latest starts at 0. For example,
		/// point 50 with entries at 30, 60 and 80 gives 60, while entries at 30 and 40 give 40. On
		/// equal distance, the first entry enumerated wins. Reading dictionary preloads all rows
		/// first.
		/// </summary>
		public TourStoryDetail GetNextPointStory(int point, int eventId)
		{
			TourStoryDetail ret = null;
			int diffSmall = 0;
			int latest = 0;
			foreach(var p in this.dictionary)
			{
				if( p.Value.eventId != eventId)
				{
					continue;
				}
				
				if(p.Value.openEventPoint > point)
				{
					int diff = p.Value.openEventPoint - point;
					if(diffSmall == 0 || diffSmall > diff)
					{
						diffSmall = diff;
						ret = p.Value;
					}
				}
				else
				{
					if(latest < p.Value.openEventPoint)
					{
						latest = p.Value.openEventPoint;
						if(diffSmall == 0)
						{
							ret = p.Value;
						}
					}
				}
			}
			return ret;
		}
		
	}
}
