/*
 * Serves rows of the item_data table as ItemData objects keyed by item id, either from a
 * SQLite-backed MasterItemDatabase or from an in-memory list of string rows. With a database, Get
 * fetches single rows on demand through _SelectOne, caching hits in _lazyPrimaryKeyDictionary and
 * misses in _notFounds, while the dictionary property loads every row once through
 * _ForcePreloadAllEntries and merges them into the same cache. The list constructor fills the
 * cache up front and marks it preloaded, so no database call is made. Unload empties a
 * database-backed cache so later reads load it again, and GetAddTextData picks a static text by
 * the item's category.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class MasterItemData : AbstractMasterData
    {
        public const string TABLE_NAME = "item_data";

        /// <summary>
        /// Item categories (item_data.category). Category 3 items carry a use limit and category 8
        /// items a scout use limit (GachaSelectConfirmPopup); category 7 is what the exchange
        /// screen's gift filter shows (ExchangePanel).
        /// </summary>
        public enum Category
        {
            GACHA_TICKET = 3,
            PURE_VALUABLE = 7,
            SCOUT_TICKET = 8,
        }

        /// <summary>
        /// Null when the instance is built from a list, which is how Get knows it cannot query for
        /// a missing id.
        /// </summary>
        private MasterItemDatabase _db;
        private bool _loadFromMemory;
        /// <summary>
        /// True once the cache holds every row, either from the list constructor or after
        /// _ForcePreloadAllEntries; the dictionary property checks it so the full load runs at most
        /// once between Unload calls.
        /// </summary>
        private bool _preloaded;
        /// <summary>
        /// Ids whose single-row query returned nothing, created on the first miss so Get does not
        /// query them again; Unload does not clear it, so a miss stays remembered across unloads.
        /// </summary>
        private HashSet<int> _notFounds;
        /// <summary>
        /// Shared cache for Get, the dictionary property and the preload; each id maps to the first
        /// ItemData stored for it.
        /// </summary>
        private Dictionary<int, ItemData> _lazyPrimaryKeyDictionary;

        public MasterItemData(MasterItemDatabase db) : base(db)
        {
            this._lazyPrimaryKeyDictionary = new Dictionary<int, ItemData>();
            this._db = db;
        }

        public MasterItemData(System.Collections.ArrayList list) : base(list)
        {
            // Every row is parsed up front, and Dictionary.Add throws ArgumentException if two
            // rows share an id.
            this._lazyPrimaryKeyDictionary = new Dictionary<int, ItemData>(list.Count);
            int length = list.Count;
            for (int i = 0;i < length; ++i)
            {
                // Each list element is itself an ArrayList of strings, copied to a string[] for
                // the record constructor.
                ItemData item = new ItemData((string[])((System.Collections.ArrayList)(list[i])).ToArray(typeof(string)));
                int key = (int)item.id;
                this._lazyPrimaryKeyDictionary.Add(key, item);
            }
            this._loadFromMemory = true;
            this._preloaded = true;
        }

        public Dictionary<int, ItemData> dictionary
        {
            get
            {
                // On a database-backed instance the first read loads all rows; later reads return
                // the cache as it stands, including entries Get added before.
                if (!this._preloaded)
                {
                    this._ForcePreloadAllEntries();
                }
                return this._lazyPrimaryKeyDictionary;
            }
        }

        /// <summary>
        /// Looks in the cache first; on a miss with a database it runs _SelectOne unless the id is
        /// already in _notFounds, then caches the row or records the miss. Without a database,
        /// every miss returns null.
        /// </summary>
        public ItemData Get(int id)
        {
            int key = id;

            ItemData data;
            if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out data))
            {
                if (this._db == null)
                {
                    data = null;
                    if (this._loadFromMemory)
                        return data;
                }
                else if (this._notFounds == null || !this._notFounds.Contains(key))
                {
                    data = this._SelectOne(id);
                    if (data == null)
                    {
                        if (this._notFounds == null)
                        {
                            this._notFounds = new HashSet<int>();
                        }
                        this._notFounds.Add(key);
                    }
                    else
                    {
                        this._lazyPrimaryKeyDictionary.Add(key, data);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Runs the prepared single-row query with id bound to parameter 1; its result columns
        /// start at category, so column 0 is category and column 10 is dispOrder. Only the first
        /// returned row is read.
        /// </summary>
        private ItemData _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_ItemData();
            if (query == null)
            {
                return null;
            }
            if (!query.BindInt(1, id))
            {
                return null;
            }

            ItemData item = null;
            if (query.Step())
            {
                int category = query.GetInt(0);
                string name = query.GetText(1);
                string comment = query.GetText(2);
                string comment2 = query.GetText(3);
                int effectType1 = query.GetInt(4);
                int effectValue1 = query.GetInt(5);
                int effectType2 = query.GetInt(6);
                int effectValue2 = query.GetInt(7);
                int limitNum = query.GetInt(8);
                string endDate = query.GetText(9);
                int dispOrder = query.GetInt(10);

                item = new ItemData(id, category, name, comment, comment2, effectType1, effectValue1, effectType2, effectValue2, limitNum, endDate, dispOrder);
            }
            // Resets the prepared statement after reading so the next call can bind a new id to
            // it.
            query.Reset();

            return item;
        }


        /// <summary>
        /// List-built data has no database to reload from, so only a database-backed cache is
        /// cleared; clearing _preloaded makes the next dictionary read run the full load again.
        /// </summary>
        public override void Unload()
        {
            if (!this._loadFromMemory)
            {
                this._lazyPrimaryKeyDictionary.Clear();
                this._preloaded = false;
            }
        }

        private void _ForcePreloadAllEntries()
        {
            // The select-all query returns id as column 0, so every other column sits one index
            // higher than in _SelectOne; the using block disposes the query once the loop ends.
            using (var query = this._db.GetSelectAllQuery_ItemData())
            {
                while (query.Step())
                {
                    int id = query.GetInt(0);
                    int category = query.GetInt(1);
                    string name = query.GetText(2);
                    string comment = query.GetText(3);
                    string comment2 = query.GetText(4);
                    int effectType1 = query.GetInt(5);
                    int effectValue1 = query.GetInt(6);
                    int effectType2 = query.GetInt(7);
                    int effectValue2 = query.GetInt(8);
                    int limitNum = query.GetInt(9);
                    string endDate = query.GetText(10);
                    int dispOrder = query.GetInt(11);

                    int key = id;
                    ItemData item = new ItemData(id, category, name, comment, comment2, effectType1, effectValue1, effectType2, effectValue2, limitNum, endDate, dispOrder);

                    // Rows already cached by Get are kept, so ItemData objects handed out earlier
                    // remain the ones in the dictionary.
                    if (!this._lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        this._lazyPrimaryKeyDictionary.Add(key, item);
                    }
                }
            }
            this._preloaded = true;
        }

        /// <summary>
        /// Reads through the dictionary property, so the first call on a database-backed instance
        /// loads all items. Returns an empty string for an unknown id, Common0136 for the five
        /// listed present categories and Common0135 for any other category.
        /// </summary>
        public string GetAddTextData(int id)
        {
            if (!this.dictionary.ContainsKey(id))
            {
                return string.Empty;
            }

            ItemData item = this.dictionary[id];

            if (item.category == (int)ePresentCategory.MEMORY_PHOTO ||
                item.category == (int)ePresentCategory.EXPLORE_ITEM ||
                item.category == (int)ePresentCategory.GIFT ||
                item.category == (int)ePresentCategory.CHARA_SEED ||
                item.category == (int)ePresentCategory.COIN)
            {
                return MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0136);
            }

            return MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0135);
        }

        /// <summary>
        /// category: the photo items, counted in sheets as GetAddTextData counts them
        /// </summary>
        public enum eCategoryType
        {
            PHOTO_SHOOTINGS = (int)ePresentCategory.MEMORY_PHOTO,
        }

        public class ItemData
        {
            protected ObscuredInt _id;
            public ObscuredInt id { get { return this._id; } }

            protected ObscuredInt _category;
            public ObscuredInt category { get { return this._category; } }

            protected ObscuredString _name;
            public ObscuredString name { get { return this._name; } }

            protected ObscuredString _comment;
            public ObscuredString comment { get { return this._comment; } }

            protected ObscuredString _comment2;
            public ObscuredString comment2 { get { return this._comment2; } }

            protected ObscuredInt _effectType1;
            public ObscuredInt effectType1 { get { return this._effectType1; } }

            protected ObscuredInt _effectValue1;
            public ObscuredInt effectValue1 { get { return this._effectValue1; } }

            protected ObscuredInt _effectType2;
            public ObscuredInt effectType2 { get { return this._effectType2; } }

            protected ObscuredInt _effectValue2;
            public ObscuredInt effectValue2 { get { return this._effectValue2; } }

            protected ObscuredInt _limitNum;
            public ObscuredInt limitNum { get { return this._limitNum; } }

            protected ObscuredString _endDate;
            public ObscuredString endDate { get { return this._endDate; } }

            protected ObscuredInt _dispOrder;
            public ObscuredInt dispOrder { get { return this._dispOrder; } }


            /// <summary>
            /// Builds an item from a text row of at least 14 fields; numeric fields go through
            /// int.Parse, which throws FormatException on non-numeric text. Fields 10 and 11 are
            /// not read: endDate comes from field 12 and dispOrder from field 13.
            /// </summary>
            public ItemData(string[] record)
            {
                this._id = int.Parse(record[0]);
                this._category = int.Parse(record[1]);
                this._name = record[2];
                this._comment = record[3];
                this._comment2 = record[4];
                this._effectType1 = int.Parse(record[5]);
                this._effectValue1 = int.Parse(record[6]);
                this._effectType2 = int.Parse(record[7]);
                this._effectValue2 = int.Parse(record[8]);
                this._limitNum = int.Parse(record[9]);
                this._endDate = record[12];
                this._dispOrder = int.Parse(record[13]);
            }

            /// <summary>
            /// Used by both database readers with every column passed; the defaults alone give an
            /// item with id 0 and empty strings.
            /// </summary>
            public ItemData(int id = 0,
                            int category = 0,
                            string name = "",
                            string comment = "",
                            string comment2 = "",
                            int effectType1 = 0,
                            int effectValue1 = 0,
                            int effectType2 = 0,
                            int effectValue2 = 0,
                            int limitNum = 0,
                            string endDate = "",
                            int dispOrder = 0)
            {
                this._id = id;
                this._category = category;
                this._name = name;
                this._comment = comment;
                this._comment2 = comment2;
                this._effectType1 = effectType1;
                this._effectValue1 = effectValue1;
                this._effectType2 = effectType2;
                this._effectValue2 = effectValue2;
                this._limitNum = limitNum;
                this._endDate = endDate;
                this._dispOrder = dispOrder;
            }
        }
    }
}
