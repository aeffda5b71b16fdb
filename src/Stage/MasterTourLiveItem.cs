/*
 * Gives read access to tour_live_item rows. Each row is an item tied to an event, with a name, a
 * description, a money cost and an effect type and value. The rows come either from in-memory
 * string records or lazily from a MasterTourDatabase. Every lookup path stores entities in one
 * primary dictionary keyed by id, so a given id maps to one shared instance. Lists per event id
 * are cached in _dictionaryWithEventId, and ids the database lacked are remembered in _notFounds.
 * Unload clears the caches only in database mode, and the dictionary property then reloads the
 * whole table.
 */
namespace Stage
{
    public class MasterTourLiveItem : AbstractMasterData
    {
        public const string TABLE_NAME = "tour_live_item";
        /// <summary>
        /// Null when the object is built from a list, which makes every lookup answer from memory.
        /// </summary>
        private MasterTourDatabase _db;
        /// <summary>
        /// Set only by the list constructor. It switches the per-event list lookup to a scan of
        /// memory and stops Unload from clearing data that has no source to reload from.
        /// </summary>
        private bool _loadFromMemory;
        /// <summary>
        /// True once the whole table is cached, so the dictionary property reads it only once per
        /// load.
        /// </summary>
        private bool _preloaded;
        /// <summary>
        /// Lazily created set of ids that a single-row query found missing; Get returns null for
        /// them without another query.
        /// </summary>
        private System.Collections.Generic.HashSet<int> _notFounds;
        private System.Collections.Generic.Dictionary<int, Stage.MasterTourLiveItem.TourLiveItem> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Maps an event id to its sorted item list; empty lists are cached as well.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Stage.MasterTourLiveItem.TourLiveItem>> _dictionaryWithEventId;

        public MasterTourLiveItem(Stage.MasterTourDatabase db)
            : base(db)
        {
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, Stage.MasterTourLiveItem.TourLiveItem>();
            this._dictionaryWithEventId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Stage.MasterTourLiveItem.TourLiveItem>>();
            _db = db;
        }

        /// <summary>
        /// Builds every entity at once from rows of strings in the order id, eventId, name,
        /// description, needMoney, effectType, effectValue. A repeated id makes Dictionary.Add
        /// throw.
        /// </summary>
        public MasterTourLiveItem(System.Collections.ArrayList list)
            : base(list)
        {
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, Stage.MasterTourLiveItem.TourLiveItem>(list.Count);
            this._dictionaryWithEventId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Stage.MasterTourLiveItem.TourLiveItem>>();
            var cnt = list.Count;
            var i = 0;
            for (; i < cnt; i++)
            {
                var entity = new Stage.MasterTourLiveItem.TourLiveItem((string[]) ((System.Collections.ArrayList) list[i]).ToArray(typeof (string)));
                var _dictionaryKey = (int) entity.id;
                _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
            }

            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>
        /// In database mode, the first read (and the first read after Unload) fills the cache from
        /// the full table. The property returns the cache object itself.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, Stage.MasterTourLiveItem.TourLiveItem> dictionary
        {
            get
            {
                if (!_preloaded)
                {
                    _ForcePreloadAllEntries();
                }

                return _lazyPrimaryKeyDictionary;
            }
        }

        /// <summary>
        /// A cache hit wins. On a miss, a list-built instance returns null, and an id already in
        /// _notFounds returns null with no query. Otherwise the database is asked once: a found row
        /// is cached and a missing one is recorded in _notFounds.
        /// </summary>
        public Stage.MasterTourLiveItem.TourLiveItem Get(int id)
        {
            var _dictionaryKey = id;
            if (!_lazyPrimaryKeyDictionary.TryGetValue(_dictionaryKey, out var entity))
            {
                if (_db == null)
                {
                    entity = null;
                }
                else
                {
                    if (_notFounds == null || !_notFounds.Contains(_dictionaryKey))
                    {
                        entity = _SelectOne(id);
                        if (entity == null)
                        {
                            if (_notFounds == null)
                            {
                                _notFounds = new System.Collections.Generic.HashSet<int>();
                            }

                            _notFounds.Add(_dictionaryKey);
                        }
                        else
                        {
                            _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
                        }
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// The id is bound to parameter 1 and not read back, so the columns start at eventId: 0
        /// eventId, 1 name, 2 description, 3 needMoney, 4 effectType, 5 effectValue.
        /// </summary>
        private Stage.MasterTourLiveItem.TourLiveItem _SelectOne(int id)
        {
            var query = _db.GetSelectQuery_TourLiveItem();
            if (query == null)
            {
                return null;
            }

            if (!query.BindInt(1, id))
            {
                return null;
            }

            Stage.MasterTourLiveItem.TourLiveItem entity = null;
            if (query.Step())
            {
                var eventId = query.GetInt(0);
                var name = query.GetText(1);
                var description = query.GetText(2);
                var needMoney = query.GetInt(3);
                var effectType = query.GetInt(4);
                var effectValue = query.GetInt(5);
                entity = new Stage.MasterTourLiveItem.TourLiveItem(id, eventId, name, description, needMoney, effectType, effectValue);
            }

            // Reset lets the shared prepared statement be bound again by the next lookup.
            query.Reset();
            return entity;
        }

        /// <summary>
        /// Memory mode returns the first item with this event id met while enumerating the
        /// dictionary, or null. Database mode takes the first row from the event-id index query. If
        /// that id is already cached it returns the cached instance; otherwise it caches the new
        /// one.
        /// </summary>
        public Stage.MasterTourLiveItem.TourLiveItem GetWithEventIdOrderByIdAsc(int eventId)
        {
            Stage.MasterTourLiveItem.TourLiveItem entity;
            if (_db == null)
            {
                entity = null;
                if (_loadFromMemory)
                {
                    foreach (var entity_iterator in _lazyPrimaryKeyDictionary)
                    {
                        if (entity_iterator.Value.eventId == eventId)
                        {
                            return entity_iterator.Value;
                        }
                    }
                }
            }
            else
            {
                entity = _SelectWithEventIdOrderByIdAsc(eventId);
                if (entity != null)
                {
                    // The id alone is the primary key, so it is used directly as the cache key.
                    var _dictionaryKey = (int) entity.id;
                    if (_lazyPrimaryKeyDictionary.ContainsKey(_dictionaryKey))
                    {
                        entity = _lazyPrimaryKeyDictionary[_dictionaryKey];
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// Reads only the first row of the index query bound to the event id.
        /// </summary>
        private Stage.MasterTourLiveItem.TourLiveItem _SelectWithEventIdOrderByIdAsc(int eventId)
        {
            var query = _db.GetSelectQueryWithIndex_TourLiveItem_EventId();
            if (query == null)
            {
                return null;
            }

            if (!query.BindInt(1, eventId))
            {
                return null;
            }

            Stage.MasterTourLiveItem.TourLiveItem entity = null;
            if (query.Step())
            {
                entity = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
            }

            query.Reset();
            return entity;
        }

        /// <summary>
        /// A cached list is returned as the same object each time. A new memory-mode list holds
        /// every entry with this event id, sorted by id; a new database-mode list comes from the
        /// index query in its row order. If the query cannot be prepared or bound, null comes back
        /// and nothing is cached, so the next call retries.
        /// </summary>
        public System.Collections.Generic.List<Stage.MasterTourLiveItem.TourLiveItem> GetListWithEventIdOrderByIdAsc(int eventId)
        {
            var _key = eventId;
            if (!_dictionaryWithEventId.ContainsKey(_key))
            {
                if (_loadFromMemory)
                {
                    var retAll = new System.Collections.Generic.List<Stage.MasterTourLiveItem.TourLiveItem>();
                    foreach (var entity in _lazyPrimaryKeyDictionary)
                    {
                        if (entity.Value.eventId == eventId)
                        {
                            retAll.Add(entity.Value);
                        }
                    }

                    // Sorts by ascending id: ids 12, 4, 9 become 4, 9, 12.
                    retAll.Sort((x, y) => { return (int) x.id - (int) y.id; });
                    _dictionaryWithEventId.Add(_key, retAll);
                }
                else
                {
                    var list = _ListSelectWithEventIdOrderByIdAsc(eventId);
                    if (list == null)
                    {
                        return null;
                    }
                    _dictionaryWithEventId.Add(_key, list);
                }
            }

            return _dictionaryWithEventId[_key];
        }

        /// <summary>
        /// Maps both a null and an empty list to null, so callers need one check for an event
        /// without items.
        /// </summary>
        public System.Collections.Generic.List<Stage.MasterTourLiveItem.TourLiveItem> MaybeListWithEventIdOrderByIdAsc(int eventId)
        {
            var list = GetListWithEventIdOrderByIdAsc(eventId);
            return (list != null && list.Count > 0 ? list : null);
        }

        /// <summary>
        /// Each row becomes an entity, but an id already in the primary cache reuses the cached
        /// instance and new ids are added to it. This keeps list and single lookups on the same
        /// objects.
        /// </summary>
        private System.Collections.Generic.List<Stage.MasterTourLiveItem.TourLiveItem> _ListSelectWithEventIdOrderByIdAsc(int eventId)
        {
            var retList = new System.Collections.Generic.List<Stage.MasterTourLiveItem.TourLiveItem>();
            var query = _db.GetSelectQueryWithIndex_TourLiveItem_EventId();
            if (query == null)
            {
                return null;
            }

            if (!query.BindInt(1, eventId))
            {
                return null;
            }

            while (query.Step())
            {
                var entity = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
                var _dictionaryKey = (int) entity.id;
                if (_lazyPrimaryKeyDictionary.ContainsKey(_dictionaryKey))
                {
                    entity = _lazyPrimaryKeyDictionary[_dictionaryKey];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
                }

                retList.Add(entity);
            }

            query.Reset();
            return retList;
        }

        /// <summary>
        /// The index query returns id in column 0, followed by name, description, needMoney,
        /// effectType and effectValue. eventId is filled from the bound argument instead of a
        /// column.
        /// </summary>
        private Stage.MasterTourLiveItem.TourLiveItem _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
        {
            var id = query.GetInt(0);
            var name = query.GetText(1);
            var description = query.GetText(2);
            var needMoney = query.GetInt(3);
            var effectType = query.GetInt(4);
            var effectValue = query.GetInt(5);
            return new Stage.MasterTourLiveItem.TourLiveItem(id, eventId, name, description, needMoney, effectType, effectValue);
        }

        /// <summary>
        /// Only database mode clears, because list-built data could not be reloaded. Both caches
        /// are emptied and _preloaded falls back to false, so the next dictionary read runs the
        /// full query.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithEventId.Clear();
                _preloaded = false;
            }
        }

        /// <summary>
        /// The select-all query returns all seven columns in order, starting with id. Ids already
        /// cached keep their existing instance, so references handed out before stay current. The
        /// using block disposes the query.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using (var query = _db.GetSelectAllQuery_TourLiveItem())
            {
                while (query.Step())
                {
                    var id = query.GetInt(0);
                    var eventId = query.GetInt(1);
                    var name = query.GetText(2);
                    var description = query.GetText(3);
                    var needMoney = query.GetInt(4);
                    var effectType = query.GetInt(5);
                    var effectValue = query.GetInt(6);


                    // The id alone is the primary key, matching the other lookups.
                    var _dictionaryKey = id;
                    var entity = new Stage.MasterTourLiveItem.TourLiveItem(id, eventId, name, description, needMoney, effectType, effectValue);
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(_dictionaryKey))
                    {
                        _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
                    }
                }
            }

            _preloaded = true;
        }

        /// <summary>
        /// One item row. All values are held as ObscuredInt or ObscuredString and read back only
        /// through getters.
        /// </summary>
        public class TourLiveItem
        {
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _description;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _needMoney;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _effectType;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _effectValue;

            /// <summary>
            /// Fields follow the same column order as the select-all query. The five numeric fields
            /// go through int.Parse, which throws on non-integer text, while name and description
            /// are stored as given.
            /// </summary>
            public TourLiveItem(string[] record)
            {
                _id = int.Parse(record[0]);
                _eventId = int.Parse(record[1]);
                _name = record[2];
                _description = record[3];
                _needMoney = int.Parse(record[4]);
                _effectType = int.Parse(record[5]);
                _effectValue = int.Parse(record[6]);
            }

            /// <summary>
            /// Every parameter defaults to zero or an empty string, so a bare call yields an
            /// all-default item.
            /// </summary>
            public TourLiveItem(int id = 0, int eventId = 0, string name = "", string description = "", int needMoney = 0, int effectType = 0, int effectValue = 0)
            {
                _id = id;
                _eventId = eventId;
                _name = name;
                _description = description;
                _needMoney = needMoney;
                _effectType = effectType;
                _effectValue = effectValue;
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
            {
                get { return _id; }
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
            {
                get { return _eventId; }
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name
            {
                get { return _name; }
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString description
            {
                get { return _description; }
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt needMoney
            {
                get { return _needMoney; }
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt effectType
            {
                get { return _effectType; }
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt effectValue
            {
                get { return _effectValue; }
            }
        } // class
    } // class
}
