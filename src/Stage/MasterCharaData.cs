using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// Idol master (chara_data), keyed by chara id. Built on the card database it reads rows on
    /// request; built from preloaded rows it holds the whole table.
    /// </summary>
    public class MasterCharaData : AbstractMasterData
    {
        public const string TABLE_NAME = "chara_data";

        /// <summary>
        /// Idol types of the story lists: 0 for all (StoryIdolOrderSyllabary), then the single
        /// types 1 to 4 of StoryDefine.CHARA_TYPE (4, OTHER, in StorySelectFixButtons).
        /// WorkStoryData's loops run from SMILE to COOL over every single type, so SMILE is the
        /// first of them and COOL the last.
        /// </summary>
        public enum CharaType
        {
            ALL = (int)StoryDefine.CHARA_TYPE.NONE,
            SMILE = (int)StoryDefine.CHARA_TYPE.CUTE,
            COOL = (int)StoryDefine.CHARA_TYPE.OTHER,
        }

        private MasterCardDatabase _db;
        private bool _loadFromMemory;
        private bool _preloaded;
        private HashSet<int> _notFounds;
        private Dictionary<int, CharaData> _lazyPrimaryKeyDictionary;

        public MasterCharaData(MasterCardDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CharaData>();
            _db = db;
        }

        /// <summary>
        /// Preload: each element is an ArrayList of strings in the column order of the table
        /// (chara_id first). A repeated chara_id makes Dictionary.Add throw.
        /// </summary>
        public MasterCharaData(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CharaData>(list.Count);

            for (int i = 0, max = list.Count; i < max; ++i)
            {
                CharaData record = new CharaData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                _lazyPrimaryKeyDictionary.Add((int)record.charaId, record);
            }

            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>
        /// The whole table. From the database it is read once on first use; rows already handed out
        /// by Get keep their instance.
        /// </summary>
        public Dictionary<int, CharaData> dictionary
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
        public CharaData Get(int charaId)
        {
            CharaData record;
            if (!_lazyPrimaryKeyDictionary.TryGetValue(charaId, out record))
            {
                record = null;
                if (_db != null && (_notFounds == null || !_notFounds.Contains(charaId)))
                {
                    record = _SelectOne(charaId);
                    if (record == null)
                    {
                        if (_notFounds == null)
                        {
                            _notFounds = new HashSet<int>();
                        }
                        _notFounds.Add(charaId);
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(charaId, record);
                    }
                }
            }
            return record;
        }

        private CharaData _SelectOne(int charaId)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_CharaData();
            if (query == null)
            {
                return null;
            }
            if (!query.BindInt(1, charaId))
            {
                return null;
            }

            CharaData record = null;
            // The id is the bound parameter, so the columns start after it.
            if (query.Step())
            {
                string column_name = query.GetText(0);
                string column_name_kana = query.GetText(1);
                int column_age = query.GetInt(2);
                int column_home_town = query.GetInt(3);
                int column_height = query.GetInt(4);
                int column_weight = query.GetInt(5);
                int column_body_size_1 = query.GetInt(6);
                int column_body_size_2 = query.GetInt(7);
                int column_body_size_3 = query.GetInt(8);
                int column_birth_month = query.GetInt(9);
                int column_birth_day = query.GetInt(10);
                int column_constellation = query.GetInt(11);
                int column_blood_type = query.GetInt(12);
                int column_hand = query.GetInt(13);
                string column_favorite = query.GetText(14);
                string column_voice = query.GetText(15);
                int column_model_height_id = query.GetInt(16);
                int column_model_weight_id = query.GetInt(17);
                int column_model_bust_id = query.GetInt(18);
                int column_model_skin_id = query.GetInt(19);
                int column_spine_size = query.GetInt(20);
                int column_personality = query.GetInt(21);
                int column_type = query.GetInt(22);
                record = new CharaData(charaId, column_name, column_name_kana, column_age, column_home_town, column_height, column_weight, column_body_size_1, column_body_size_2, column_body_size_3, column_birth_month, column_birth_day, column_constellation, column_blood_type, column_hand, column_favorite, column_voice, column_model_height_id, column_model_weight_id, column_model_bust_id, column_model_skin_id, column_spine_size, column_personality, column_type);
            }
            query.Reset();
            return record;
        }

        private void _ForcePreloadAllEntries()
        {
            using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_CharaData())
            {
                while (query.Step())
                {
                    int column_chara_id = query.GetInt(0);
                    string column_name = query.GetText(1);
                    string column_name_kana = query.GetText(2);
                    int column_age = query.GetInt(3);
                    int column_home_town = query.GetInt(4);
                    int column_height = query.GetInt(5);
                    int column_weight = query.GetInt(6);
                    int column_body_size_1 = query.GetInt(7);
                    int column_body_size_2 = query.GetInt(8);
                    int column_body_size_3 = query.GetInt(9);
                    int column_birth_month = query.GetInt(10);
                    int column_birth_day = query.GetInt(11);
                    int column_constellation = query.GetInt(12);
                    int column_blood_type = query.GetInt(13);
                    int column_hand = query.GetInt(14);
                    string column_favorite = query.GetText(15);
                    string column_voice = query.GetText(16);
                    int column_model_height_id = query.GetInt(17);
                    int column_model_weight_id = query.GetInt(18);
                    int column_model_bust_id = query.GetInt(19);
                    int column_model_skin_id = query.GetInt(20);
                    int column_spine_size = query.GetInt(21);
                    int column_personality = query.GetInt(22);
                    int column_type = query.GetInt(23);
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(column_chara_id))
                    {
                        _lazyPrimaryKeyDictionary.Add(column_chara_id, new CharaData(column_chara_id, column_name, column_name_kana, column_age, column_home_town, column_height, column_weight, column_body_size_1, column_body_size_2, column_body_size_3, column_birth_month, column_birth_day, column_constellation, column_blood_type, column_hand, column_favorite, column_voice, column_model_height_id, column_model_weight_id, column_model_bust_id, column_model_skin_id, column_spine_size, column_personality, column_type));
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

        public class CharaData
        {
            protected ObscuredInt _charaId;
            protected ObscuredString _name;
            protected ObscuredString _nameKana;
            protected ObscuredInt _age;
            protected ObscuredInt _homeTown;
            protected ObscuredInt _height;
            protected ObscuredInt _weight;
            protected ObscuredInt _bodySize1;
            protected ObscuredInt _bodySize2;
            protected ObscuredInt _bodySize3;
            protected ObscuredInt _birthMonth;
            protected ObscuredInt _birthDay;
            protected ObscuredInt _constellation;
            protected ObscuredInt _bloodType;
            protected ObscuredInt _hand;
            protected ObscuredString _favorite;
            protected ObscuredString _voice;
            protected ObscuredInt _modelHeightId;
            protected ObscuredInt _modelWeightId;
            protected ObscuredInt _modelBustId;
            protected ObscuredInt _modelSkinId;
            protected ObscuredInt _spineSize;
            protected ObscuredInt _personality;
            protected ObscuredInt _attribute;

            public CharaData(string[] record)
            {
                _charaId = int.Parse(record[0]);
                _name = record[1];
                _nameKana = record[2];
                _age = int.Parse(record[3]);
                _homeTown = int.Parse(record[4]);
                _height = int.Parse(record[5]);
                _weight = int.Parse(record[6]);
                _bodySize1 = int.Parse(record[7]);
                _bodySize2 = int.Parse(record[8]);
                _bodySize3 = int.Parse(record[9]);
                _birthMonth = int.Parse(record[10]);
                _birthDay = int.Parse(record[11]);
                _constellation = int.Parse(record[12]);
                _bloodType = int.Parse(record[13]);
                _hand = int.Parse(record[14]);
                _favorite = record[15];
                _voice = record[16];
                _modelHeightId = int.Parse(record[17]);
                _modelWeightId = int.Parse(record[18]);
                _modelBustId = int.Parse(record[19]);
                _modelSkinId = int.Parse(record[20]);
                _spineSize = int.Parse(record[21]);
                _personality = int.Parse(record[22]);
                _attribute = int.Parse(record[23]);
            }

            public CharaData(int charaId = 0, string name = "", string nameKana = "", int age = 0, int homeTown = 0, int height = 0, int weight = 0, int bodySize1 = 0, int bodySize2 = 0, int bodySize3 = 0, int birthMonth = 0, int birthDay = 0, int constellation = 0, int bloodType = 0, int hand = 0, string favorite = "", string voice = "", int modelHeightId = 0, int modelWeightId = 0, int modelBustId = 0, int modelSkinId = 0, int spineSize = 0, int personality = 0, int attribute = 0)
            {
                _charaId = charaId;
                _name = name;
                _nameKana = nameKana;
                _age = age;
                _homeTown = homeTown;
                _height = height;
                _weight = weight;
                _bodySize1 = bodySize1;
                _bodySize2 = bodySize2;
                _bodySize3 = bodySize3;
                _birthMonth = birthMonth;
                _birthDay = birthDay;
                _constellation = constellation;
                _bloodType = bloodType;
                _hand = hand;
                _favorite = favorite;
                _voice = voice;
                _modelHeightId = modelHeightId;
                _modelWeightId = modelWeightId;
                _modelBustId = modelBustId;
                _modelSkinId = modelSkinId;
                _spineSize = spineSize;
                _personality = personality;
                _attribute = attribute;
            }

            public ObscuredInt charaId { get { return _charaId; } }
            public ObscuredString name { get { return _name; } }
            public ObscuredString nameKana { get { return _nameKana; } }
            public ObscuredInt age { get { return _age; } }
            public ObscuredInt homeTown { get { return _homeTown; } }
            public ObscuredInt height { get { return _height; } }
            public ObscuredInt weight { get { return _weight; } }
            public ObscuredInt bodySize1 { get { return _bodySize1; } }
            public ObscuredInt bodySize2 { get { return _bodySize2; } }
            public ObscuredInt bodySize3 { get { return _bodySize3; } }
            public ObscuredInt birthMonth { get { return _birthMonth; } }
            public ObscuredInt birthDay { get { return _birthDay; } }
            public ObscuredInt constellation { get { return _constellation; } }
            public ObscuredInt bloodType { get { return _bloodType; } }
            public ObscuredInt hand { get { return _hand; } }
            public ObscuredString favorite { get { return _favorite; } }
            public ObscuredString voice { get { return _voice; } }
            public ObscuredInt modelHeightId { get { return _modelHeightId; } }
            public ObscuredInt modelWeightId { get { return _modelWeightId; } }
            public ObscuredInt modelBustId { get { return _modelBustId; } }
            public ObscuredInt modelSkinId { get { return _modelSkinId; } }
            public ObscuredInt spineSize { get { return _spineSize; } }
            public ObscuredInt personality { get { return _personality; } }
            public ObscuredInt attribute { get { return _attribute; } }

            // Profile values from 5000 up are ProfileSpecial master string ids offset by 5000
            // (as the gacha profile shows them); smaller values are shown as the number.
            private static string _ProfileValueText(int value, string unit)
            {
                if (5000 <= value)
                {
                    return MasterDataManager.instance.masterString.GetText(MasterString.eCategory.ProfileSpecial, value - 5000);
                }
                return value.ToString() + unit;
            }

            private static string _ProfileText(MasterString.eCategory category, int value)
            {
                return MasterDataManager.instance.masterString.GetText(category, value);
            }

            public string age_text { get { return _ProfileValueText(_age, "才"); } }
            public string age_text_direct { get { return _ProfileValueText(_age, string.Empty); } }
            public string height_text { get { return _ProfileValueText(_height, "cm"); } }
            public string height_text_direct { get { return _ProfileValueText(_height, string.Empty); } }
            public string weight_text { get { return _ProfileValueText(_weight, "kg"); } }
            public string weight_text_direct { get { return _ProfileValueText(_weight, string.Empty); } }
            public string body_size_1_text { get { return _ProfileValueText(_bodySize1, string.Empty); } }
            public string body_size_2_text { get { return _ProfileValueText(_bodySize2, string.Empty); } }
            public string body_size_3_text { get { return _ProfileValueText(_bodySize3, string.Empty); } }
            public string birth_month_text { get { return _ProfileValueText(_birthMonth, "月"); } }
            public string birth_day_text { get { return _ProfileValueText(_birthDay, "日"); } }
            public string home_town_text { get { return _ProfileText(MasterString.eCategory.ProfileHomeTown, _homeTown); } }
            public string constellation_text { get { return _ProfileText(MasterString.eCategory.ProfileConstellation, _constellation); } }
            public string blood_type_text { get { return _ProfileText(MasterString.eCategory.ProfileBloodType, _bloodType); } }
            public string hand_text { get { return _ProfileText(MasterString.eCategory.ProfileHand, _hand); } }

            /// <summary>
            /// chara_data has no bone type column, so there is no value to give.
            /// </summary>
            public string boneType { get { return string.Empty; } }

            /// <summary>
            /// True on the idol's birthday, by the server's clock in Japan time.
            /// </summary>
            public bool IsBirthDay()
            {
                System.DateTime today = TimeUtil.ToUserDateTimeJapan(TimeUtil.GetServerTimeStamp());
                return today.Month == (int)_birthMonth && today.Day == (int)_birthDay;
            }
        }
    }
}
