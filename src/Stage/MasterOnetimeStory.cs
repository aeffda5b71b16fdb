/*
 * Caches rows of the onetime_story table keyed by id, loading them from an ArrayList of string
 * records or on demand from a MasterStoryDatabase. Get looks up one id, GetWithStoryId finds a row
 * by its storyId column, and reading dictionary loads every row once; all of these add what they
 * find to the same cache, so one id maps to one object. GetNowOnetimeStory and GetPlayOrder scan
 * the full dictionary, so calling them triggers the full load. Unload empties a database-backed
 * cache, while memory-loaded data stays.
 */
namespace Stage
{
    using System.Collections;
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class MasterOnetimeStory : AbstractMasterData
    {
        public const string TABLE_NAME = "onetime_story";

        private MasterStoryDatabase _db;

        private bool _loadFromMemory;

        private bool _preloaded;

        /// <summary>
        /// Ids that a database lookup failed to find; Get skips the query for these, and Unload
        /// leaves the set as it is.
        /// </summary>
        private HashSet<int> _notFounds;

        private Dictionary<int, OnetimeStory> _lazyPrimaryKeyDictionary;

        /// <summary>
        /// Reused result list for GetNowOnetimeStory, so each call overwrites what the previous
        /// call returned.
        /// </summary>
        private List<MasterOnetimeStory.OnetimeStory> _listBanner = new List<MasterOnetimeStory.OnetimeStory>();

        public MasterOnetimeStory(MasterStoryDatabase db) : base(db) { this._lazyPrimaryKeyDictionary = new Dictionary<int, MasterOnetimeStory.OnetimeStory>(); this._db = db; }

        /// <summary>
        /// Record fields follow the OnetimeStory(string[]) order with id first; a duplicate id
        /// makes Dictionary.Add throw.
        /// </summary>
        public MasterOnetimeStory(ArrayList list) : base(list) { this._lazyPrimaryKeyDictionary = new Dictionary<int, MasterOnetimeStory.OnetimeStory>(list.Count); for (int listCount = 0, count = list.Count; listCount < count; listCount++) { MasterOnetimeStory.OnetimeStory temp = new MasterOnetimeStory.OnetimeStory((string[])((ArrayList)list[listCount]).ToArray(typeof(string))); int key = (int)temp.id; this._lazyPrimaryKeyDictionary.Add(key, temp); } this._loadFromMemory = true; this._preloaded = true; }

        public Dictionary<int, MasterOnetimeStory.OnetimeStory> dictionary { get { if (!this._preloaded) { this._ForcePreloadAllEntries(); } return this._lazyPrimaryKeyDictionary; } }

        /// <summary>
        /// Order: cache, then not-found set, then database; a found row is cached and a missing one
        /// is recorded, so each id is queried at most once until Unload. With no database a missing
        /// id returns null.
        /// </summary>
        public MasterOnetimeStory.OnetimeStory Get(int id) { int key = id; MasterOnetimeStory.OnetimeStory value; if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out value)) { if (null == this._db) { value = null; } else if (null == this._notFounds || !this._notFounds.Contains(key)) { value = this._SelectOne(id); if (null == value) { if (null == this._notFounds) { this._notFounds = new HashSet<int>(); } this._notFounds.Add(key); } else { this._lazyPrimaryKeyDictionary.Add(key, value); } } } return value; }

        /// <summary>
        /// The id is bound as parameter 1 and is not among the result columns, so reading starts
        /// with name at column 0 and the argument supplies the id.
        /// </summary>
        private MasterOnetimeStory.OnetimeStory _SelectOne(int id) { Sqlite3Plugin.PreparedQuery select = this._db.GetSelectQuery_OnetimeStory(); if (null == select) { return null; } if (!select.BindInt(1, id)) { return null; } MasterOnetimeStory.OnetimeStory data = null; if (select.Step()) { string param1 = select.GetText(0); int param2 = select.GetInt(1); int param3 = select.GetInt(2); int param4 = select.GetInt(3); string param5 = select.GetText(4); string param6 = select.GetText(5); int param7 = select.GetInt(6); int param8 = select.GetInt(7); data = new MasterOnetimeStory.OnetimeStory(id, param1, param2, param3, param4, param5, param6, param7, param8); } select.Reset(); return data; }

        /// <summary>
        /// Without a database, a memory-loaded cache is scanned and the first row whose storyId
        /// matches wins; otherwise the result is null. With a database the indexed query runs on
        /// every call, and if the found id is already cached, the cached object is returned instead
        /// of the new one.
        /// </summary>
        public MasterOnetimeStory.OnetimeStory GetWithStoryId(int storyId) { if (null == this._db) { MasterOnetimeStory.OnetimeStory data0 = null; if (this._loadFromMemory) { foreach (KeyValuePair<int, MasterOnetimeStory.OnetimeStory> kv in this._lazyPrimaryKeyDictionary) { if ((int)kv.Value.storyId == storyId) { return kv.Value; } } } return data0; } else { MasterOnetimeStory.OnetimeStory data = this._SelectWithStoryId(storyId); if (null != data) { int key = (int)data.id; if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) { data = this._lazyPrimaryKeyDictionary[key]; } else { this._lazyPrimaryKeyDictionary.Add(key, data); } } return data; } }

        private MasterOnetimeStory.OnetimeStory _SelectWithStoryId(int storyId) { Sqlite3Plugin.PreparedQuery select = this._db.GetSelectQueryWithIndex_OnetimeStory_StoryId(); if (null == select) { return null; } if (!select.BindInt(1, storyId)) { return null; } MasterOnetimeStory.OnetimeStory data = null; if (select.Step()) { data = this._CreateOrmByQueryResultWithStoryId(select, storyId); } select.Reset(); return data; }

        /// <summary>
        /// Here storyId is the bound parameter and is absent from the columns, so column 0 is the
        /// id and the remaining values sit one position off from the constructor's parameter order.
        /// </summary>
        private MasterOnetimeStory.OnetimeStory _CreateOrmByQueryResultWithStoryId(Sqlite3Plugin.PreparedQuery query, int storyId) { int param1 = query.GetInt(0); string param2 = query.GetText(1); int param3 = query.GetInt(2); int param4 = query.GetInt(3); string param5 = query.GetText(4); string param6 = query.GetText(5); int param7 = query.GetInt(6); int param8 = query.GetInt(7); return new MasterOnetimeStory.OnetimeStory(param1, param2, storyId, param3, param4, param5, param6, param7, param8); }

        public override void Unload() { if (!this._loadFromMemory) { this._lazyPrimaryKeyDictionary.Clear(); this._preloaded = false; } }

        /// <summary>
        /// The full query returns all nine columns in constructor order; ids already cached keep
        /// their existing object.
        /// </summary>
        private void _ForcePreloadAllEntries() { using (Sqlite3Plugin.Query select = this._db.GetSelectAllQuery_OnetimeStory()) { while (select.Step()) { int col0 = select.GetInt(0); string col1 = select.GetText(1); int col2 = select.GetInt(2); int col3 = select.GetInt(3); int col4 = select.GetInt(4); string col5 = select.GetText(5); string col6 = select.GetText(6); int col7 = select.GetInt(7); int col8 = select.GetInt(8); int key = col0; MasterOnetimeStory.OnetimeStory value = new MasterOnetimeStory.OnetimeStory(col0, col1, col2, col3, col4, col5, col6, col7, col8); if (!this._lazyPrimaryKeyDictionary.ContainsKey(key)) { this._lazyPrimaryKeyDictionary.Add(key, value); } } } this._preloaded = true; }

        /// <summary>
        /// Keeps only rows that have both dates set and whose date pair TimeUtil.IsTermTime accepts
        /// with an offset of 0, then sorts by ascending id: ids 5 and 3 give 5 - 3 = 2, a positive
        /// result, so 3 comes first.
        /// </summary>
        public List<MasterOnetimeStory.OnetimeStory> GetNowOnetimeStory() { if (this._listBanner.Count > 0) { this._listBanner.Clear(); } foreach (KeyValuePair<int, MasterOnetimeStory.OnetimeStory> kv in this.dictionary) { if (kv.Value.startDate != (ObscuredString)string.Empty && kv.Value.endDate != (ObscuredString)string.Empty && TimeUtil.IsTermTime((string)kv.Value.startDate, (string)kv.Value.endDate, 0L)) { this._listBanner.Add(kv.Value); } } this._listBanner.Sort((x, y) => { return (int)x.id - (int)y.id; }); return this._listBanner; }

        /// <summary>
        /// Returns the playOrder of the first row found with the given storyId, in dictionary
        /// enumeration order, or 0 when none matches.
        /// </summary>
        public int GetPlayOrder(int story_id) { foreach (MasterOnetimeStory.OnetimeStory onetimeStory in this.dictionary.Values) { if ((int)onetimeStory.storyId == story_id) { return (int)onetimeStory.playOrder; } } return 0; }

        /// <summary>
        /// One onetime_story row, with its values held in anti-cheat obscured types.
        /// </summary>
        public class OnetimeStory
        {
            protected ObscuredInt _id;

            protected ObscuredString _name;

            protected ObscuredInt _storyId;

            protected ObscuredInt _transition;

            protected ObscuredInt _pageIndex;

            protected ObscuredString _startDate;

            protected ObscuredString _endDate;

            protected ObscuredInt _playOrder;

            protected ObscuredInt _noticeType;

            public OnetimeStory(string[] @record) { this._id = (ObscuredInt)int.Parse(@record[0]); this._name = (ObscuredString)@record[1]; this._storyId = (ObscuredInt)int.Parse(@record[2]); this._transition = (ObscuredInt)int.Parse(@record[3]); this._pageIndex = (ObscuredInt)int.Parse(@record[4]); this._startDate = (ObscuredString)@record[5]; this._endDate = (ObscuredString)@record[6]; this._playOrder = (ObscuredInt)int.Parse(@record[7]); this._noticeType = (ObscuredInt)int.Parse(@record[8]); }

            public OnetimeStory(int id = 0, string name = "", int storyId = 0, int transition = 0, int pageIndex = 0, string startDate = "", string endDate = "", int playOrder = 0, int noticeType = 0) { this._id = (ObscuredInt)id; this._name = (ObscuredString)name; this._storyId = (ObscuredInt)storyId; this._transition = (ObscuredInt)transition; this._pageIndex = (ObscuredInt)pageIndex; this._startDate = (ObscuredString)startDate; this._endDate = (ObscuredString)endDate; this._playOrder = (ObscuredInt)playOrder; this._noticeType = (ObscuredInt)noticeType; }

            public ObscuredInt id { get { return this._id; } }

            public ObscuredString name { get { return this._name; } }

            public ObscuredInt storyId { get { return this._storyId; } }

            public ObscuredInt transition { get { return this._transition; } }

            public ObscuredInt pageIndex { get { return this._pageIndex; } }

            public ObscuredString startDate { get { return this._startDate; } }

            public ObscuredString endDate { get { return this._endDate; } }

            public ObscuredInt playOrder { get { return this._playOrder; } }

            public ObscuredInt noticeType { get { return this._noticeType; } }
        }
    }
}
