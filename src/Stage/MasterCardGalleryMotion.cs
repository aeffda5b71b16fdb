using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// Gallery motion names of a card (card_gallery_motion), keyed by card id.
    /// </summary>
    public class MasterCardGalleryMotion : AbstractMasterData
    {
        public const string TABLE_NAME = "card_gallery_motion";

        private MasterCardDatabase _db;
        private bool _loadFromMemory;
        private bool _preloaded;
        private HashSet<int> _notFounds;
        private Dictionary<int, CardGalleryMotion> _lazyPrimaryKeyDictionary;

        public MasterCardGalleryMotion(MasterCardDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardGalleryMotion>();
            _db = db;
        }

        /// <summary>
        /// Preload: each element is an ArrayList of strings in the column order of the table
        /// (id first). A repeated id makes Dictionary.Add throw.
        /// </summary>
        public MasterCardGalleryMotion(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardGalleryMotion>(list.Count);

            for (int i = 0, max = list.Count; i < max; ++i)
            {
                CardGalleryMotion record = new CardGalleryMotion((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                _lazyPrimaryKeyDictionary.Add((int)record.id, record);
            }

            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>
        /// The whole table. From the database it is read once on first use; rows already handed out
        /// by Get keep their instance.
        /// </summary>
        public Dictionary<int, CardGalleryMotion> dictionary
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
        /// Looks in memory first. Without a database a miss is null; with one, each id is queried
        /// once and a miss is remembered, so it is not queried again.
        /// </summary>
        public CardGalleryMotion Get(int id)
        {
            CardGalleryMotion record;
            if (!_lazyPrimaryKeyDictionary.TryGetValue(id, out record))
            {
                record = null;
                if (_db != null && (_notFounds == null || !_notFounds.Contains(id)))
                {
                    record = _SelectOne(id);
                    if (record == null)
                    {
                        if (_notFounds == null)
                        {
                            _notFounds = new HashSet<int>();
                        }
                        _notFounds.Add(id);
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(id, record);
                    }
                }
            }
            return record;
        }

        private CardGalleryMotion _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_CardGalleryMotion();
            if (query == null)
            {
                return null;
            }
            if (!query.BindInt(1, id))
            {
                return null;
            }

            CardGalleryMotion record = null;
            // The id is the bound parameter, so the columns start after it.
            if (query.Step())
            {
                string column_motion_1 = query.GetText(0);
                string column_motion_2 = query.GetText(1);
                string column_motion_3 = query.GetText(2);
                string column_motion_4 = query.GetText(3);
                string column_motion_5 = query.GetText(4);
                string column_motion_6 = query.GetText(5);
                string column_motion_7 = query.GetText(6);
                string column_motion_8 = query.GetText(7);
                string column_motion_9 = query.GetText(8);
                string column_motion_10 = query.GetText(9);
                record = new CardGalleryMotion(id, column_motion_1, column_motion_2, column_motion_3, column_motion_4, column_motion_5, column_motion_6, column_motion_7, column_motion_8, column_motion_9, column_motion_10);
            }
            query.Reset();
            return record;
        }

        private void _ForcePreloadAllEntries()
        {
            using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_CardGalleryMotion())
            {
                while (query.Step())
                {
                    int column_id = query.GetInt(0);
                    string column_motion_1 = query.GetText(1);
                    string column_motion_2 = query.GetText(2);
                    string column_motion_3 = query.GetText(3);
                    string column_motion_4 = query.GetText(4);
                    string column_motion_5 = query.GetText(5);
                    string column_motion_6 = query.GetText(6);
                    string column_motion_7 = query.GetText(7);
                    string column_motion_8 = query.GetText(8);
                    string column_motion_9 = query.GetText(9);
                    string column_motion_10 = query.GetText(10);
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(column_id))
                    {
                        _lazyPrimaryKeyDictionary.Add(column_id, new CardGalleryMotion(column_id, column_motion_1, column_motion_2, column_motion_3, column_motion_4, column_motion_5, column_motion_6, column_motion_7, column_motion_8, column_motion_9, column_motion_10));
                    }
                }
            }
            _preloaded = true;
        }


        /// <summary>
        /// Rows read from the database are dropped and read again on request; preloaded rows stay.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _preloaded = false;
            }
        }

        public class CardGalleryMotion
        {
            protected ObscuredInt _id;
            protected ObscuredString _motion1;
            protected ObscuredString _motion2;
            protected ObscuredString _motion3;
            protected ObscuredString _motion4;
            protected ObscuredString _motion5;
            protected ObscuredString _motion6;
            protected ObscuredString _motion7;
            protected ObscuredString _motion8;
            protected ObscuredString _motion9;
            protected ObscuredString _motion10;

            public CardGalleryMotion(string[] record)
            {
                _id = int.Parse(record[0]);
                _motion1 = record[1];
                _motion2 = record[2];
                _motion3 = record[3];
                _motion4 = record[4];
                _motion5 = record[5];
                _motion6 = record[6];
                _motion7 = record[7];
                _motion8 = record[8];
                _motion9 = record[9];
                _motion10 = record[10];
            }

            public CardGalleryMotion(int id = 0, string motion1 = "", string motion2 = "", string motion3 = "", string motion4 = "", string motion5 = "", string motion6 = "", string motion7 = "", string motion8 = "", string motion9 = "", string motion10 = "")
            {
                _id = id;
                _motion1 = motion1;
                _motion2 = motion2;
                _motion3 = motion3;
                _motion4 = motion4;
                _motion5 = motion5;
                _motion6 = motion6;
                _motion7 = motion7;
                _motion8 = motion8;
                _motion9 = motion9;
                _motion10 = motion10;
            }

            public ObscuredInt id { get { return _id; } }
            public ObscuredString motion1 { get { return _motion1; } }
            public ObscuredString motion2 { get { return _motion2; } }
            public ObscuredString motion3 { get { return _motion3; } }
            public ObscuredString motion4 { get { return _motion4; } }
            public ObscuredString motion5 { get { return _motion5; } }
            public ObscuredString motion6 { get { return _motion6; } }
            public ObscuredString motion7 { get { return _motion7; } }
            public ObscuredString motion8 { get { return _motion8; } }
            public ObscuredString motion9 { get { return _motion9; } }
            public ObscuredString motion10 { get { return _motion10; } }

        }
    }
}
