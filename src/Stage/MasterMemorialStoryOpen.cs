/*
 * Caches rows of the memorial_story_open table, each pairing a chapter with an openFanNum value,
 * keyed by chapter. Rows come either from an ArrayList of string records, which fills the cache at
 * once, or from a MasterStoryDatabase, where Get loads single rows on demand and the dictionary
 * property loads every row the first time it is read. Unload empties a database-backed cache so
 * later reads query again, while a memory-loaded one is kept.
 */
namespace Stage
{
    using System.Collections;
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class MasterMemorialStoryOpen : AbstractMasterData
    {
        public const string TABLE_NAME = "memorial_story_open";

        private MasterStoryDatabase _db;

        private bool _loadFromMemory;

        private bool _preloaded;

        /// <summary>
        /// Chapters that a database lookup has already failed to find, so Get does not query for
        /// them again; Unload leaves this set as it is.
        /// </summary>
        private HashSet<int> _notFounds;

        private Dictionary<int, MemorialStoryOpen> _lazyPrimaryKeyDictionary;

        public MasterMemorialStoryOpen(MasterStoryDatabase db) : base(db) { this._lazyPrimaryKeyDictionary = new Dictionary<int, MasterMemorialStoryOpen.MemorialStoryOpen>(); this._db = db; }

        /// <summary>
        /// Each record's first field is parsed as the chapter and used as the key; a repeated
        /// chapter makes Dictionary.Add throw, and a non-numeric field makes int.Parse throw.
        /// </summary>
        public MasterMemorialStoryOpen(ArrayList list) : base(list) { this._lazyPrimaryKeyDictionary = new Dictionary<int, MasterMemorialStoryOpen.MemorialStoryOpen>(list.Count); for (int listCount = 0, count = list.Count; listCount < count; listCount++) { MasterMemorialStoryOpen.MemorialStoryOpen temp = new MasterMemorialStoryOpen.MemorialStoryOpen((string[])((ArrayList)list[listCount]).ToArray(typeof(string))); int key = (int)temp.chapter; this._lazyPrimaryKeyDictionary.Add(key, temp); } this._loadFromMemory = true; this._preloaded = true; }

        public Dictionary<int, MasterMemorialStoryOpen.MemorialStoryOpen> dictionary { get { if (!this._preloaded) { this._ForcePreloadAllEntries(); } return this._lazyPrimaryKeyDictionary; } }

        /// <summary>
        /// Checks the cache, then the not-found set, then the database; a hit is cached and a miss
        /// is recorded, so each chapter is queried at most once until Unload. Without a database a
        /// chapter missing from the cache gives null.
        /// </summary>
        public MasterMemorialStoryOpen.MemorialStoryOpen Get(int chapter) { int key = chapter; MasterMemorialStoryOpen.MemorialStoryOpen value; if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out value)) { if (null == this._db) { value = null; } else if (null == this._notFounds || !this._notFounds.Contains(key)) { value = this._SelectOne(chapter); if (null == value) { if (null == this._notFounds) { this._notFounds = new HashSet<int>(); } this._notFounds.Add(key); } else { this._lazyPrimaryKeyDictionary.Add(key, value); } } } return value; }

        /// <summary>
        /// The chapter is bound as parameter 1 and is not among the result columns, so only
        /// openFanNum is read, from column 0, and the argument supplies the chapter; a missing
        /// statement or a failed bind gives null.
        /// </summary>
        private MasterMemorialStoryOpen.MemorialStoryOpen _SelectOne(int chapter) { Sqlite3Plugin.PreparedQuery select = this._db.GetSelectQuery_MemorialStoryOpen(); if (null == select) { return null; } if (!select.BindInt(1, chapter)) { return null; } MasterMemorialStoryOpen.MemorialStoryOpen data = null; if (select.Step()) { int param2 = select.GetInt(0); data = new MasterMemorialStoryOpen.MemorialStoryOpen(chapter, param2); } select.Reset(); return data; }

        public override void Unload() { if (!this._loadFromMemory) { this._lazyPrimaryKeyDictionary.Clear(); this._preloaded = false; } }

        /// <summary>
        /// Column 0 is the chapter and column 1 is openFanNum; chapters already cached by Get keep
        /// their existing object.
        /// </summary>
        private void _ForcePreloadAllEntries() { using (Sqlite3Plugin.Query select = this._db.GetSelectAllQuery_MemorialStoryOpen()) { while (select.Step()) { int col0 = select.GetInt(0); int col1 = select.GetInt(1); int key = col0; MasterMemorialStoryOpen.MemorialStoryOpen value = new MasterMemorialStoryOpen.MemorialStoryOpen(col0, col1); if (!this._lazyPrimaryKeyDictionary.ContainsKey(key)) { this._lazyPrimaryKeyDictionary.Add(key, value); } } } this._preloaded = true; }

        public class MemorialStoryOpen
        {
            protected ObscuredInt _chapter;

            protected ObscuredInt _openFanNum;

            public MemorialStoryOpen(string[] @record) { this._chapter = (ObscuredInt)int.Parse(@record[0]); this._openFanNum = (ObscuredInt)int.Parse(@record[1]); }

            public MemorialStoryOpen(int chapter = 0, int openFanNum = 0) { this._chapter = (ObscuredInt)chapter; this._openFanNum = (ObscuredInt)openFanNum; }

            public ObscuredInt chapter { get { return this._chapter; } }

            public ObscuredInt openFanNum { get { return this._openFanNum; } }
        }
    }
}
