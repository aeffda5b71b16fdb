/*
 * Serves rows of the exchange_shop_item master table as ExchangeShopItem objects, either from a
 * pre-parsed ArrayList held entirely in memory or from a database that is read on demand. In
 * database mode, Get fetches single rows by id and caches both hits and misses, while the
 * dictionary property loads every row the first time it is read. The shared
 * _lazyPrimaryKeyDictionary is the one cache behind all lookups, so rows fetched by Get and by the
 * full load are the same instances. GetActiveDic and GetDressDic build new filtered dictionaries
 * from the full set, keeping only rows whose start and end dates include the current server time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class MasterExchangeShopItem : AbstractMasterData
    {
        /// <summary>
        /// One immutable shop row; every value is held in an obscured type from the anti-cheat
        /// library and exposed only through read-only properties.
        /// </summary>
        public class ExchangeShopItem
        {
            protected ObscuredInt _id;
            protected ObscuredInt _viewType;
            protected ObscuredInt _tabId;
            protected ObscuredInt _dispOrder;
            protected ObscuredInt _limitType;
            protected ObscuredInt _limitNum;
            protected ObscuredInt _costType;
            protected ObscuredInt _costId;
            protected ObscuredInt _costValue;
            protected ObscuredInt _discountCount;
            protected ObscuredInt _discountCostValue;
            protected ObscuredInt _getType;
            protected ObscuredInt _getId;
            protected ObscuredInt _getValue;
            protected ObscuredString _startDate;
            protected ObscuredString _endDate;

            /// <summary>
            /// Builds a row from a 16-element string record in table column order, with id first
            /// and startDate and endDate last; int.Parse throws on any non-numeric field, and a
            /// shorter array throws IndexOutOfRangeException.
            /// </summary>
            public ExchangeShopItem(string[] @record)
            {
                _id = int.Parse(@record[0]);
                _viewType = int.Parse(@record[1]);
                _tabId = int.Parse(@record[2]);
                _dispOrder = int.Parse(@record[3]);
                _limitType = int.Parse(@record[4]);
                _limitNum = int.Parse(@record[5]);
                _costType = int.Parse(@record[6]);
                _costId = int.Parse(@record[7]);
                _costValue = int.Parse(@record[8]);
                _discountCount = int.Parse(@record[9]);
                _discountCostValue = int.Parse(@record[10]);
                _getType = int.Parse(@record[11]);
                _getId = int.Parse(@record[12]);
                _getValue = int.Parse(@record[13]);
                _startDate = @record[14];
                _endDate = @record[15];
            }

            /// <summary>
            /// Every parameter defaults to zero or an empty string, so callers can pass only the
            /// columns they have.
            /// </summary>
            public ExchangeShopItem(int id = 0, int viewType = 0, int tabId = 0, int dispOrder = 0, int limitType = 0, int limitNum = 0, int costType = 0, int costId = 0, int costValue = 0, int discountCount = 0, int discountCostValue = 0, int getType = 0, int getId = 0, int getValue = 0, string startDate = "", string endDate = "")
            {
                _id = id;
                _viewType = viewType;
                _tabId = tabId;
                _dispOrder = dispOrder;
                _limitType = limitType;
                _limitNum = limitNum;
                _costType = costType;
                _costId = costId;
                _costValue = costValue;
                _discountCount = discountCount;
                _discountCostValue = discountCostValue;
                _getType = getType;
                _getId = getId;
                _getValue = getValue;
                _startDate = startDate;
                _endDate = endDate;
            }

            public ObscuredInt id { get { return _id; } }
            public ObscuredInt viewType { get { return _viewType; } }
            public ObscuredInt tabId { get { return _tabId; } }
            public ObscuredInt dispOrder { get { return _dispOrder; } }
            public ObscuredInt limitType { get { return _limitType; } }
            public ObscuredInt limitNum { get { return _limitNum; } }
            public ObscuredInt costType { get { return _costType; } }
            public ObscuredInt costId { get { return _costId; } }
            public ObscuredInt costValue { get { return _costValue; } }
            public ObscuredInt discountCount { get { return _discountCount; } }
            public ObscuredInt discountCostValue { get { return _discountCostValue; } }
            public ObscuredInt getType { get { return _getType; } }
            public ObscuredInt getId { get { return _getId; } }
            public ObscuredInt getValue { get { return _getValue; } }
            public ObscuredString startDate { get { return _startDate; } }
            public ObscuredString endDate { get { return _endDate; } }
        }

        public const string TABLE_NAME = "exchange_shop_item";
        private MasterExchangeDatabase _db;
        /// <summary>
        /// True only for the ArrayList constructor; it stops Unload from clearing data that has no
        /// database to reload from.
        /// </summary>
        private bool _loadFromMemory = false;
        /// <summary>
        /// Set once all rows are in the cache, either from the ArrayList or after
        /// _ForcePreloadAllEntries, so the dictionary property loads at most once per Unload.
        /// </summary>
        private bool _preloaded = false;

        /// <summary>
        /// Ids already looked up and not found in the database; created on the first miss so that
        /// repeated misses do not query again.
        /// </summary>
        private HashSet<int> _notFounds;
        /// <summary>
        /// Cache keyed by id that both Get and the full load fill.
        /// </summary>
        private Dictionary<int, ExchangeShopItem> _lazyPrimaryKeyDictionary;

        /// <summary>
        /// Database mode: the cache starts empty and rows are read only when first requested.
        /// </summary>
        public MasterExchangeShopItem(MasterExchangeDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, ExchangeShopItem>();
            _db = db;
        }

        /// <summary>
        /// In-memory mode: each element of list must itself be an ArrayList of strings for one row.
        /// Dictionary.Add throws if two rows share an id. _db stays null, so Get never queries for
        /// missing ids.
        /// </summary>
        public MasterExchangeShopItem(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, ExchangeShopItem>(list.Count);
            for (int i = 0, count = list.Count; i < count; ++i)
            {
                ExchangeShopItem orm = new ExchangeShopItem((list[i] as ArrayList).ToArray(typeof(string)) as string[]);
                int key = (int)orm.id;
                _lazyPrimaryKeyDictionary.Add(key, orm);
            }
            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>
        /// Reading this triggers a one-time full table load in database mode; the returned
        /// dictionary is the live cache, not a copy.
        /// </summary>
        public Dictionary<int, ExchangeShopItem> dictionary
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
        /// Checks the cache first, then the negative cache, and only then the database. For
        /// example, a second Get(42) after a miss returns null without a query because 42 is in
        /// _notFounds.
        /// </summary>
        public ExchangeShopItem Get(int id)
        {
            int key = id;
            ExchangeShopItem result;
            if (!(_lazyPrimaryKeyDictionary.TryGetValue(key, out result)))
            {
                // In-memory mode has no database, so an id absent from the list simply yields
                // null.
                if (_db == null)
                {
                    result = null;
                }
                else if (_notFounds == null || !_notFounds.Contains(key))
                {
                    result = _SelectOne(id);
                    if (result == null)
                    {
                        if (_notFounds == null)
                            _notFounds = new HashSet<int>();
                        _notFounds.Add(key); // Put negative cache
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(key, result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when the prepared query is unavailable, when binding the id fails, or when
        /// no row matches.
        /// </summary>
        private ExchangeShopItem _SelectOne(int id)
        {
            PreparedQuery query = _db.GetSelectQuery_ExchangeShopItem();
            if (query == null) return null;
            if (!query.BindInt(1, id)) return null;
            ExchangeShopItem result = null;
            if (query.Step())
            {
                // Result columns start with viewType at index 0 because id is the bound parameter
                // and is taken from the argument.
                int viewType = query.GetInt(0);
                int tabId = query.GetInt(1);
                int dispOrder = query.GetInt(2);
                int limitType = query.GetInt(3);
                int limitNum = query.GetInt(4);
                int costType = query.GetInt(5);
                int costId = query.GetInt(6);
                int costValue = query.GetInt(7);
                int discountCount = query.GetInt(8);
                int discountCostValue = query.GetInt(9);
                int getType = query.GetInt(10);
                int getId = query.GetInt(11);
                int getValue = query.GetInt(12);
                string startDate = query.GetText(13);
                string endDate = query.GetText(14);
                result = new ExchangeShopItem(id, viewType, tabId, dispOrder, limitType, limitNum, costType, costId, costValue, discountCount, discountCostValue, getType, getId, getValue, startDate, endDate);
            }
            // Resets the prepared statement so the next Get can bind and step it again.
            query.Reset();
            return result;
        }

        /// <summary>
        /// Only database mode is cleared; in-memory data is kept because it could not be reloaded.
        /// Resetting _preloaded makes the next dictionary read reload everything.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _preloaded = false;
            }
        }

        /// <summary>
        /// Reads every row with a disposable query; here the id is column 0, so every later column
        /// sits one index higher than in _SelectOne.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using (Query query = _db.GetSelectAllQuery_ExchangeShopItem())
            {
                while (query.Step())
                {
                    int id = query.GetInt(0);
                    int viewType = query.GetInt(1);
                    int tabId = query.GetInt(2);
                    int dispOrder = query.GetInt(3);
                    int limitType = query.GetInt(4);
                    int limitNum = query.GetInt(5);
                    int costType = query.GetInt(6);
                    int costId = query.GetInt(7);
                    int costValue = query.GetInt(8);
                    int discountCount = query.GetInt(9);
                    int discountCostValue = query.GetInt(10);
                    int getType = query.GetInt(11);
                    int getId = query.GetInt(12);
                    int getValue = query.GetInt(13);
                    string startDate = query.GetText(14);
                    string endDate = query.GetText(15);
                    int key = id;
                    var orm = new ExchangeShopItem(id, viewType, tabId, dispOrder, limitType, limitNum, costType, costId, costValue, discountCount, discountCostValue, getType, getId, getValue, startDate, endDate);
                    // Rows already cached by Get are kept, so references handed out earlier stay
                    // the same objects as those in the dictionary.
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        _lazyPrimaryKeyDictionary.Add(key, orm);
                    }
                }
            }
            _preloaded = true;
        }


        // 指定された種別+タブのリストを取得
        public Dictionary<int,ExchangeShopItem> GetActiveDic(ExchangeDefine.eViewType filterType = ExchangeDefine.eViewType.None, ExchangeDefine.eTabId filterTab = ExchangeDefine.eTabId.None)
        {
            // Goes through the full dictionary, which forces a load if needed. It keeps rows that
            // are within their date term and whose viewType equals filterType, and it adds a tabId
            // match only when filterTab is not None. Because filterType is compared directly, the
            // default None returns only rows whose viewType equals None's value.
            Dictionary<int,ExchangeShopItem> dicWork = new Dictionary<int, ExchangeShopItem>();
            foreach (KeyValuePair<int, ExchangeShopItem> model in dictionary)
            {
                // Rows outside their start/end term, judged against the server timestamp, are
                // skipped; the timestamp is fetched again for each row.
                if( TimeUtil.IsTermTimeConvertDataJapan( model.Value.startDate, model.Value.endDate, TimeUtil.GetServerTimeStamp() ) == false )
                {
                    continue;
                }

                int modelViewType = model.Value.viewType;
                int modelTabId = model.Value.tabId;
                if ((int)filterType == modelViewType)
                {
                    // Passing None for the tab means every tab of the matching view type is
                    // included.
                    if (filterTab == ExchangeDefine.eTabId.None)
                    {
                        dicWork.Add((int)model.Value.id, model.Value);
                    }
                    else if ((int)filterTab == modelTabId)
                    {
                        dicWork.Add((int)model.Value.id, model.Value);
                    }
                }
            }
            return dicWork;
        }

        // 見た目交換所のディクショナリ
        public Dictionary<int, ExchangeShopItem> GetDressDic()
        {
            // Same term check as GetActiveDic, but fixed to the ViewDress view type with no tab
            // filter; ids are unique keys of the source dictionary, so Add cannot collide.
            Dictionary<int, ExchangeShopItem> dicWork = new Dictionary<int, ExchangeShopItem>();
            foreach (KeyValuePair<int, ExchangeShopItem> model in dictionary)
            {
                if( TimeUtil.IsTermTimeConvertDataJapan( model.Value.startDate, model.Value.endDate, TimeUtil.GetServerTimeStamp() ) == false )
                {
                    continue;
                }

                int modelViewType = model.Value.viewType;
                if ((int)ExchangeDefine.eViewType.ViewDress == modelViewType)
                {
                    dicWork.Add((int)model.Value.id, model.Value);
                }
            }
            return dicWork;
        }

    }
}
