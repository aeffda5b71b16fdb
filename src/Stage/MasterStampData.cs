/*
 * Caches rows of the stamp_data table keyed by stamp id. They are filled from an ArrayList of
 * string records, or loaded from a MasterStampDatabase by single-row Get calls or by a full load
 * the first time dictionary is read. On top of the cache it builds lists of ids whose settingType
 * marks them as default start or end stamps, and turns stamp ids into download bundle names and
 * texture paths. Every helper except Get reads dictionary, so calling any of them loads the whole
 * table.
 */
namespace Stage
{
    using System.Collections;
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class MasterStampData : AbstractMasterData
    {
        public const string TABLE_NAME = "stamp_data";

        /// <summary>
        /// The format argument is the id padded to six digits and used twice: id 42 gives
        /// Stamp/000042/stamp_000042.
        /// </summary>
        private const string RESOURCE_PATH = "Stamp/{0:D6}/stamp_{0:D6}";

        private MasterStampDatabase _db;

        private bool _loadFromMemory;

        private bool _preloaded;

        /// <summary>
        /// Ids that a database lookup failed to find, so Get does not query them again; Unload
        /// leaves the set as it is.
        /// </summary>
        private HashSet<int> _notFounds;

        private Dictionary<int, StampData> _lazyPrimaryKeyDictionary;

        /// <summary>
        /// Filled lazily by GetDefaultStartData; the matching property returns it without filling
        /// it.
        /// </summary>
        private List<int> _defaultStartList = new List<int>();

        private List<int> _defaultEndList = new List<int>();

        public MasterStampData(MasterStampDatabase db) : base(db) { this._lazyPrimaryKeyDictionary = new Dictionary<int, MasterStampData.StampData>(); this._db = db; }

        /// <summary>
        /// Fields are parsed in StampData(string[]) order with id first; a duplicate id makes
        /// Dictionary.Add throw.
        /// </summary>
        public MasterStampData(ArrayList list) : base(list) { this._lazyPrimaryKeyDictionary = new Dictionary<int, MasterStampData.StampData>(list.Count); for (int listCount = 0, count = list.Count; listCount < count; listCount++) { MasterStampData.StampData temp = new MasterStampData.StampData((string[])((ArrayList)list[listCount]).ToArray(typeof(string))); int key = (int)temp.id; this._lazyPrimaryKeyDictionary.Add(key, temp); } this._loadFromMemory = true; this._preloaded = true; }

        public Dictionary<int, MasterStampData.StampData> dictionary { get { if (!this._preloaded) { this._ForcePreloadAllEntries(); } return this._lazyPrimaryKeyDictionary; } }

        /// <summary>
        /// Checks the cache, then the not-found set, then the database, caching a hit and recording
        /// a miss; without a database a missing id gives null.
        /// </summary>
        public MasterStampData.StampData Get(int id) { int key = id; MasterStampData.StampData value; if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out value)) { if (null == this._db) { value = null; } else if (null == this._notFounds || !this._notFounds.Contains(key)) { value = this._SelectOne(id); if (null == value) { if (null == this._notFounds) { this._notFounds = new HashSet<int>(); } this._notFounds.Add(key); } else { this._lazyPrimaryKeyDictionary.Add(key, value); } } } return value; }

        /// <summary>
        /// The id is bound as parameter 1 and is not a result column, so column 0 is the
        /// description and the argument supplies the id.
        /// </summary>
        private MasterStampData.StampData _SelectOne(int id) { Sqlite3Plugin.PreparedQuery select = this._db.GetSelectQuery_StampData(); if (null == select) { return null; } if (!select.BindInt(1, id)) { return null; } MasterStampData.StampData data = null; if (select.Step()) { string param1 = select.GetText(0); int param2 = select.GetInt(1); int param3 = select.GetInt(2); int param4 = select.GetInt(3); string param5 = select.GetText(4); string param6 = select.GetText(5); data = new MasterStampData.StampData(id, param1, param2, param3, param4, param5, param6); } select.Reset(); return data; }

        /// <summary>
        /// Only a database-backed cache is emptied, since a memory-loaded one has no database to
        /// reload from; the default id lists are not cleared.
        /// </summary>
        public override void Unload() { if (!this._loadFromMemory) { this._lazyPrimaryKeyDictionary.Clear(); this._preloaded = false; } }

        private void _ForcePreloadAllEntries() { using (Sqlite3Plugin.Query select = this._db.GetSelectAllQuery_StampData()) { while (select.Step()) { int col0 = select.GetInt(0); string col1 = select.GetText(1); int col2 = select.GetInt(2); int col3 = select.GetInt(3); int col4 = select.GetInt(4); string col5 = select.GetText(5); string col6 = select.GetText(6); int key = col0; MasterStampData.StampData value = new MasterStampData.StampData(col0, col1, col2, col3, col4, col5, col6); if (!this._lazyPrimaryKeyDictionary.ContainsKey(key)) { this._lazyPrimaryKeyDictionary.Add(key, value); } } } this._preloaded = true; }

        public List<int> defaultStartList { get { return this._defaultStartList; } }

        public List<int> defaultEndList { get { return this._defaultEndList; } }

        /// <summary>
        /// The list is built only while it is empty, so after one scan that finds matches, later
        /// calls return it unchanged; if no row has a settingType equal to StampCategory.Start, the
        /// scan repeats on each call.
        /// </summary>
        public List<int> GetDefaultStartData() { if (this._defaultStartList.Count == 0) { foreach (KeyValuePair<int, MasterStampData.StampData> kv in this.dictionary) { if ((int)kv.Value.settingType == (int)MasterStampData.StampCategory.Start) { this._defaultStartList.Add((int)kv.Value.id); } } } return this._defaultStartList; }

        /// <summary>
        /// Works like GetDefaultStartData but matches StampCategory.End.
        /// </summary>
        public List<int> GetDefaultEndData() { if (this._defaultEndList.Count == 0) { foreach (KeyValuePair<int, MasterStampData.StampData> kv in this.dictionary) { if ((int)kv.Value.settingType == (int)MasterStampData.StampCategory.End) { this._defaultEndList.Add((int)kv.Value.id); } } } return this._defaultEndList; }

        /// <summary>
        /// Keys of 0 or below are skipped; key 7 adds stamp_000007.unity3d to the caller's list.
        /// </summary>
        public void AddDownloadData(ref List<string> downloadList) { foreach (KeyValuePair<int, MasterStampData.StampData> pair in this.dictionary) { if (pair.Key > 0) { downloadList.Add(string.Format("stamp_{0:D6}.unity3d", pair.Key)); } } }

        /// <summary>
        /// Registers the same bundle names as the other overload, through
        /// SceneManager.instance.AddLoadResource instead of a list.
        /// </summary>
        public void AddDownloadData() { foreach (KeyValuePair<int, MasterStampData.StampData> pair in this.dictionary) { if (pair.Key > 0) { SceneManager.instance.AddLoadResource(string.Format("stamp_{0:D6}.unity3d", pair.Key)); } } }

        /// <summary>
        /// Returns an empty string for ids not in the table.
        /// </summary>
        public string GetTexturePath(int id) { if (this.dictionary.ContainsKey(id)) { return string.Format(MasterStampData.RESOURCE_PATH, id); } return string.Empty; }

        private enum MasterStampDataColumns { id = 0, discription, useType, category, startDate, endDate }

        private enum StampCategory { None = 0, Start = 1, End = 2 }

        public class StampData
        {
            protected ObscuredInt _id;

            protected ObscuredString _discription;

            protected ObscuredInt _useType;

            protected ObscuredInt _category;

            protected ObscuredInt _settingType;

            protected ObscuredString _startDate;

            protected ObscuredString _endDate;

            public StampData(string[] @record) { this._id = (ObscuredInt)int.Parse(@record[0]); this._discription = (ObscuredString)@record[1]; this._useType = (ObscuredInt)int.Parse(@record[2]); this._category = (ObscuredInt)int.Parse(@record[3]); this._settingType = (ObscuredInt)int.Parse(@record[4]); this._startDate = (ObscuredString)@record[5]; this._endDate = (ObscuredString)@record[6]; }

            public StampData(int id = 0, string discription = "", int useType = 0, int category = 0, int settingType = 0, string startDate = "", string endDate = "") { this._id = (ObscuredInt)id; this._discription = (ObscuredString)discription; this._useType = (ObscuredInt)useType; this._category = (ObscuredInt)category; this._settingType = (ObscuredInt)settingType; this._startDate = (ObscuredString)startDate; this._endDate = (ObscuredString)endDate; }

            public ObscuredInt id { get { return this._id; } }

            public ObscuredString discription { get { return this._discription; } }

            public ObscuredInt useType { get { return this._useType; } }

            public ObscuredInt category { get { return this._category; } }

            public ObscuredInt settingType { get { return this._settingType; } }

            public ObscuredString startDate { get { return this._startDate; } }

            public ObscuredString endDate { get { return this._endDate; } }
        }
    }
}
