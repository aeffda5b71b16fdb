using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// Card master (card_data), keyed by card id. Built on the card database it reads rows on request;
    /// built from preloaded rows it holds the whole table.
    /// </summary>
    public class MasterCardData : AbstractMasterData
    {
        public const string TABLE_NAME = "card_data";

        /// <summary>
        /// Rare type of a dropped card (the rareType of a live drop). LIMITED_01 to LIMITED_03 are
        /// the request drops, 6 to 8 (LiveUtils.IsPinyaDropReward); the code shows no number for
        /// the others, so they are numbered in order from 0.
        /// </summary>
        public static class ERARE_TYPE
        {
            public const int DEFAULT = 0;
            public const int NORMAL = 1;
            public const int RARE = 2;
            public const int MAIN = 3;
            public const int LIMITED_01 = 6;
            public const int LIMITED_03 = 8;
        }

        /// <summary>
        /// Card rarity bounds compared with CardData.rarity. The code shows no number for LEGEND;
        /// it is put above every rarity GameDefine.eCardRarity defines.
        /// </summary>
        public static class RARITY
        {
            public const int LEGEND = (int)GameDefine.eCardRarity.Max;
        }

        private MasterCardDatabase _db;
        private bool _loadFromMemory;
        private bool _preloaded;
        private HashSet<int> _notFounds;
        private Dictionary<int, CardData> _lazyPrimaryKeyDictionary;
        private Dictionary<int, List<CardData>> _dictionaryWithSoloLive;
        private Dictionary<int, List<CardData>> _dictionaryWithCharaId;

        public MasterCardData(MasterCardDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardData>();
            _dictionaryWithSoloLive = new Dictionary<int, List<CardData>>();
            _dictionaryWithCharaId = new Dictionary<int, List<CardData>>();
            _db = db;
        }

        /// <summary>
        /// Preload: each element is an ArrayList of strings in the column order of the table
        /// (id first). A repeated id makes Dictionary.Add throw.
        /// </summary>
        public MasterCardData(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardData>(list.Count);
            _dictionaryWithSoloLive = new Dictionary<int, List<CardData>>();
            _dictionaryWithCharaId = new Dictionary<int, List<CardData>>();

            for (int i = 0, max = list.Count; i < max; ++i)
            {
                CardData record = new CardData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                _lazyPrimaryKeyDictionary.Add((int)record.id, record);
            }

            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>
        /// The whole table. From the database it is read once on first use; rows already handed out
        /// by Get keep their instance.
        /// </summary>
        public Dictionary<int, CardData> dictionary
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
        public CardData Get(int id)
        {
            CardData record;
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

        private CardData _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_CardData();
            if (query == null)
            {
                return null;
            }
            if (!query.BindInt(1, id))
            {
                return null;
            }

            CardData record = null;
            // The id is the bound parameter, so the columns start after it.
            if (query.Step())
            {
                string column_name = query.GetText(0);
                int column_chara_id = query.GetInt(1);
                int column_rarity = query.GetInt(2);
                int column_attribute = query.GetInt(3);
                bool column_title_flag = query.GetInt(4) == 1;
                int column_evolution_id = query.GetInt(5);
                int column_series_id = query.GetInt(6);
                int column_pose = query.GetInt(7);
                int column_place = query.GetInt(8);
                int column_evolution_type = query.GetInt(9);
                int column_album_id = query.GetInt(10);
                int column_open_story_id = query.GetInt(11);
                int column_open_dress_id = query.GetInt(12);
                int column_skill_id = query.GetInt(13);
                int column_leader_skill_id = query.GetInt(14);
                int column_hp_min = query.GetInt(15);
                int column_vocal_min = query.GetInt(16);
                int column_dance_min = query.GetInt(17);
                int column_visual_min = query.GetInt(18);
                int column_hp_max = query.GetInt(19);
                int column_vocal_max = query.GetInt(20);
                int column_dance_max = query.GetInt(21);
                int column_visual_max = query.GetInt(22);
                int column_bonus_hp = query.GetInt(23);
                int column_bonus_vocal = query.GetInt(24);
                int column_bonus_dance = query.GetInt(25);
                int column_bonus_visual = query.GetInt(26);
                int column_solo_live = query.GetInt(27);
                int column_star_lesson_type = query.GetInt(28);
                record = new CardData(id, column_name, column_chara_id, column_rarity, column_attribute, column_title_flag, column_evolution_id, column_series_id, column_pose, column_place, column_evolution_type, column_album_id, column_open_story_id, column_open_dress_id, column_skill_id, column_leader_skill_id, column_hp_min, column_vocal_min, column_dance_min, column_visual_min, column_hp_max, column_vocal_max, column_dance_max, column_visual_max, column_bonus_hp, column_bonus_vocal, column_bonus_dance, column_bonus_visual, column_solo_live, column_star_lesson_type);
            }
            query.Reset();
            return record;
        }

        private void _ForcePreloadAllEntries()
        {
            using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_CardData())
            {
                while (query.Step())
                {
                    int column_id = query.GetInt(0);
                    string column_name = query.GetText(1);
                    int column_chara_id = query.GetInt(2);
                    int column_rarity = query.GetInt(3);
                    int column_attribute = query.GetInt(4);
                    bool column_title_flag = query.GetInt(5) == 1;
                    int column_evolution_id = query.GetInt(6);
                    int column_series_id = query.GetInt(7);
                    int column_pose = query.GetInt(8);
                    int column_place = query.GetInt(9);
                    int column_evolution_type = query.GetInt(10);
                    int column_album_id = query.GetInt(11);
                    int column_open_story_id = query.GetInt(12);
                    int column_open_dress_id = query.GetInt(13);
                    int column_skill_id = query.GetInt(14);
                    int column_leader_skill_id = query.GetInt(15);
                    int column_hp_min = query.GetInt(16);
                    int column_vocal_min = query.GetInt(17);
                    int column_dance_min = query.GetInt(18);
                    int column_visual_min = query.GetInt(19);
                    int column_hp_max = query.GetInt(20);
                    int column_vocal_max = query.GetInt(21);
                    int column_dance_max = query.GetInt(22);
                    int column_visual_max = query.GetInt(23);
                    int column_bonus_hp = query.GetInt(24);
                    int column_bonus_vocal = query.GetInt(25);
                    int column_bonus_dance = query.GetInt(26);
                    int column_bonus_visual = query.GetInt(27);
                    int column_solo_live = query.GetInt(28);
                    int column_star_lesson_type = query.GetInt(29);
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(column_id))
                    {
                        _lazyPrimaryKeyDictionary.Add(column_id, new CardData(column_id, column_name, column_chara_id, column_rarity, column_attribute, column_title_flag, column_evolution_id, column_series_id, column_pose, column_place, column_evolution_type, column_album_id, column_open_story_id, column_open_dress_id, column_skill_id, column_leader_skill_id, column_hp_min, column_vocal_min, column_dance_min, column_visual_min, column_hp_max, column_vocal_max, column_dance_max, column_visual_max, column_bonus_hp, column_bonus_vocal, column_bonus_dance, column_bonus_visual, column_solo_live, column_star_lesson_type));
                    }
                }
            }
            _preloaded = true;
        }

        public CardData GetData(int id)
        {
            return Get(id);
        }

        /// <summary>
        /// Rows whose solo_live is the given value, cached per value (the same list is returned each
        /// time). Rows go through the id cache, so they are the instances Get returns.
        /// </summary>
        public List<CardData> GetListWithSoloLive(int soloLive)
        {
            List<CardData> list;
            if (!_dictionaryWithSoloLive.TryGetValue(soloLive, out list))
            {
                list = new List<CardData>();
                if (_db == null)
                {
                    foreach (CardData record in _lazyPrimaryKeyDictionary.Values)
                    {
                        if ((int)record.soloValue == soloLive)
                        {
                            list.Add(record);
                        }
                    }
                }
                else
                {
                    list = _ListSelectWithSoloValue(soloLive);
                }
                _dictionaryWithSoloLive.Add(soloLive, list);
            }
            return list;
        }

        private List<CardData> _ListSelectWithSoloValue(int soloLive)
        {
            List<CardData> list = new List<CardData>();
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_CardData_SoloLive();
            if (query == null || !query.BindInt(1, soloLive))
            {
                return list;
            }
            // The bound column is left out of the result, so the columns after it come one place earlier.
            while (query.Step())
            {
                int column_id = query.GetInt(0);
                string column_name = query.GetText(1);
                int column_chara_id = query.GetInt(2);
                int column_rarity = query.GetInt(3);
                int column_attribute = query.GetInt(4);
                bool column_title_flag = query.GetInt(5) == 1;
                int column_evolution_id = query.GetInt(6);
                int column_series_id = query.GetInt(7);
                int column_pose = query.GetInt(8);
                int column_place = query.GetInt(9);
                int column_evolution_type = query.GetInt(10);
                int column_album_id = query.GetInt(11);
                int column_open_story_id = query.GetInt(12);
                int column_open_dress_id = query.GetInt(13);
                int column_skill_id = query.GetInt(14);
                int column_leader_skill_id = query.GetInt(15);
                int column_hp_min = query.GetInt(16);
                int column_vocal_min = query.GetInt(17);
                int column_dance_min = query.GetInt(18);
                int column_visual_min = query.GetInt(19);
                int column_hp_max = query.GetInt(20);
                int column_vocal_max = query.GetInt(21);
                int column_dance_max = query.GetInt(22);
                int column_visual_max = query.GetInt(23);
                int column_bonus_hp = query.GetInt(24);
                int column_bonus_vocal = query.GetInt(25);
                int column_bonus_dance = query.GetInt(26);
                int column_bonus_visual = query.GetInt(27);
                int column_star_lesson_type = query.GetInt(28);
                CardData record;
                if (!_lazyPrimaryKeyDictionary.TryGetValue(column_id, out record))
                {
                    record = new CardData(column_id, column_name, column_chara_id, column_rarity, column_attribute, column_title_flag, column_evolution_id, column_series_id, column_pose, column_place, column_evolution_type, column_album_id, column_open_story_id, column_open_dress_id, column_skill_id, column_leader_skill_id, column_hp_min, column_vocal_min, column_dance_min, column_visual_min, column_hp_max, column_vocal_max, column_dance_max, column_visual_max, column_bonus_hp, column_bonus_vocal, column_bonus_dance, column_bonus_visual, soloLive, column_star_lesson_type);
                    _lazyPrimaryKeyDictionary.Add(column_id, record);
                }
                list.Add(record);
            }
            query.Reset();
            return list;
        }

        /// <summary>
        /// Rows whose chara_id is the given value, cached per value (the same list is returned each
        /// time). Rows go through the id cache, so they are the instances Get returns.
        /// </summary>
        public List<CardData> GetListWithCharaIdOrderByIdAsc(int charaId)
        {
            List<CardData> list;
            if (!_dictionaryWithCharaId.TryGetValue(charaId, out list))
            {
                list = new List<CardData>();
                if (_db == null)
                {
                    foreach (CardData record in _lazyPrimaryKeyDictionary.Values)
                    {
                        if ((int)record.charaId == charaId)
                        {
                            list.Add(record);
                        }
                    }
                    list.Sort((a, b) => ((int)a.id).CompareTo((int)b.id));
                }
                else
                {
                    list = _ListSelectWithCharaId(charaId);
                }
                _dictionaryWithCharaId.Add(charaId, list);
            }
            return list;
        }

        private List<CardData> _ListSelectWithCharaId(int charaId)
        {
            List<CardData> list = new List<CardData>();
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_CardData_CharaId();
            if (query == null || !query.BindInt(1, charaId))
            {
                return list;
            }
            // The bound column is left out of the result, so the columns after it come one place earlier.
            while (query.Step())
            {
                int column_id = query.GetInt(0);
                string column_name = query.GetText(1);
                int column_rarity = query.GetInt(2);
                int column_attribute = query.GetInt(3);
                bool column_title_flag = query.GetInt(4) == 1;
                int column_evolution_id = query.GetInt(5);
                int column_series_id = query.GetInt(6);
                int column_pose = query.GetInt(7);
                int column_place = query.GetInt(8);
                int column_evolution_type = query.GetInt(9);
                int column_album_id = query.GetInt(10);
                int column_open_story_id = query.GetInt(11);
                int column_open_dress_id = query.GetInt(12);
                int column_skill_id = query.GetInt(13);
                int column_leader_skill_id = query.GetInt(14);
                int column_hp_min = query.GetInt(15);
                int column_vocal_min = query.GetInt(16);
                int column_dance_min = query.GetInt(17);
                int column_visual_min = query.GetInt(18);
                int column_hp_max = query.GetInt(19);
                int column_vocal_max = query.GetInt(20);
                int column_dance_max = query.GetInt(21);
                int column_visual_max = query.GetInt(22);
                int column_bonus_hp = query.GetInt(23);
                int column_bonus_vocal = query.GetInt(24);
                int column_bonus_dance = query.GetInt(25);
                int column_bonus_visual = query.GetInt(26);
                int column_solo_live = query.GetInt(27);
                int column_star_lesson_type = query.GetInt(28);
                CardData record;
                if (!_lazyPrimaryKeyDictionary.TryGetValue(column_id, out record))
                {
                    record = new CardData(column_id, column_name, charaId, column_rarity, column_attribute, column_title_flag, column_evolution_id, column_series_id, column_pose, column_place, column_evolution_type, column_album_id, column_open_story_id, column_open_dress_id, column_skill_id, column_leader_skill_id, column_hp_min, column_vocal_min, column_dance_min, column_visual_min, column_hp_max, column_vocal_max, column_dance_max, column_visual_max, column_bonus_hp, column_bonus_vocal, column_bonus_dance, column_bonus_visual, column_solo_live, column_star_lesson_type);
                    _lazyPrimaryKeyDictionary.Add(column_id, record);
                }
                list.Add(record);
            }
            query.Reset();
            return list;
        }

        /// <summary>
        /// Rows read from the database are dropped and read again on request; preloaded rows stay.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithSoloLive.Clear();
                _dictionaryWithCharaId.Clear();
                _preloaded = false;
            }
        }

        public class CardData
        {
            protected ObscuredInt _id;
            protected ObscuredString _name;
            protected ObscuredInt _charaId;
            protected ObscuredInt _rarity;
            protected ObscuredInt _attribute;
            protected ObscuredBool _titleFlag;
            protected ObscuredInt _evolutionId;
            protected ObscuredInt _seriesId;
            protected ObscuredInt _pose;
            protected ObscuredInt _place;
            protected ObscuredInt _evolutionType;
            protected ObscuredInt _albumId;
            protected ObscuredInt _openStoryId;
            protected ObscuredInt _openDressId;
            protected ObscuredInt _liveSkillId;
            protected ObscuredInt _leaderSkillId;
            protected ObscuredInt _hpMin;
            protected ObscuredInt _vocalMin;
            protected ObscuredInt _danceMin;
            protected ObscuredInt _visualMin;
            protected ObscuredInt _hpMax;
            protected ObscuredInt _vocalMax;
            protected ObscuredInt _danceMax;
            protected ObscuredInt _visualMax;
            protected ObscuredInt _bonusHp;
            protected ObscuredInt _bonusVocal;
            protected ObscuredInt _bonusDance;
            protected ObscuredInt _bonusVisual;
            protected ObscuredInt _soloValue;
            protected ObscuredInt _starLessonType;

            public CardData(string[] record)
            {
                _id = int.Parse(record[0]);
                _name = record[1];
                _charaId = int.Parse(record[2]);
                _rarity = int.Parse(record[3]);
                _attribute = int.Parse(record[4]);
                _titleFlag = int.Parse(record[5]) == 1;
                _evolutionId = int.Parse(record[6]);
                _seriesId = int.Parse(record[7]);
                _pose = int.Parse(record[8]);
                _place = int.Parse(record[9]);
                _evolutionType = int.Parse(record[10]);
                _albumId = int.Parse(record[11]);
                _openStoryId = int.Parse(record[12]);
                _openDressId = int.Parse(record[13]);
                _liveSkillId = int.Parse(record[14]);
                _leaderSkillId = int.Parse(record[15]);
                _hpMin = int.Parse(record[16]);
                _vocalMin = int.Parse(record[17]);
                _danceMin = int.Parse(record[18]);
                _visualMin = int.Parse(record[19]);
                _hpMax = int.Parse(record[20]);
                _vocalMax = int.Parse(record[21]);
                _danceMax = int.Parse(record[22]);
                _visualMax = int.Parse(record[23]);
                _bonusHp = int.Parse(record[24]);
                _bonusVocal = int.Parse(record[25]);
                _bonusDance = int.Parse(record[26]);
                _bonusVisual = int.Parse(record[27]);
                _soloValue = int.Parse(record[28]);
                _starLessonType = int.Parse(record[29]);
            }

            public CardData(int id = 0, string name = "", int charaId = 0, int rarity = 0, int attribute = 0, bool titleFlag = false, int evolutionId = 0, int seriesId = 0, int pose = 0, int place = 0, int evolutionType = 0, int albumId = 0, int openStoryId = 0, int openDressId = 0, int liveSkillId = 0, int leaderSkillId = 0, int hpMin = 0, int vocalMin = 0, int danceMin = 0, int visualMin = 0, int hpMax = 0, int vocalMax = 0, int danceMax = 0, int visualMax = 0, int bonusHp = 0, int bonusVocal = 0, int bonusDance = 0, int bonusVisual = 0, int soloValue = 0, int starLessonType = 0)
            {
                _id = id;
                _name = name;
                _charaId = charaId;
                _rarity = rarity;
                _attribute = attribute;
                _titleFlag = titleFlag;
                _evolutionId = evolutionId;
                _seriesId = seriesId;
                _pose = pose;
                _place = place;
                _evolutionType = evolutionType;
                _albumId = albumId;
                _openStoryId = openStoryId;
                _openDressId = openDressId;
                _liveSkillId = liveSkillId;
                _leaderSkillId = leaderSkillId;
                _hpMin = hpMin;
                _vocalMin = vocalMin;
                _danceMin = danceMin;
                _visualMin = visualMin;
                _hpMax = hpMax;
                _vocalMax = vocalMax;
                _danceMax = danceMax;
                _visualMax = visualMax;
                _bonusHp = bonusHp;
                _bonusVocal = bonusVocal;
                _bonusDance = bonusDance;
                _bonusVisual = bonusVisual;
                _soloValue = soloValue;
                _starLessonType = starLessonType;
            }

            public ObscuredInt id { get { return _id; } }
            public ObscuredString name { get { return _name; } }
            public ObscuredInt charaId { get { return _charaId; } }
            public ObscuredInt rarity { get { return _rarity; } }
            public ObscuredInt attribute { get { return _attribute; } }
            public ObscuredBool titleFlag { get { return _titleFlag; } }
            public ObscuredInt evolutionId { get { return _evolutionId; } }
            public ObscuredInt seriesId { get { return _seriesId; } }
            public ObscuredInt pose { get { return _pose; } }
            public ObscuredInt place { get { return _place; } }
            public ObscuredInt evolutionType { get { return _evolutionType; } }
            public ObscuredInt albumId { get { return _albumId; } }
            public ObscuredInt openStoryId { get { return _openStoryId; } }
            public ObscuredInt openDressId { get { return _openDressId; } }
            public ObscuredInt liveSkillId { get { return _liveSkillId; } }
            public ObscuredInt leaderSkillId { get { return _leaderSkillId; } }
            public ObscuredInt hpMin { get { return _hpMin; } }
            public ObscuredInt vocalMin { get { return _vocalMin; } }
            public ObscuredInt danceMin { get { return _danceMin; } }
            public ObscuredInt visualMin { get { return _visualMin; } }
            public ObscuredInt hpMax { get { return _hpMax; } }
            public ObscuredInt vocalMax { get { return _vocalMax; } }
            public ObscuredInt danceMax { get { return _danceMax; } }
            public ObscuredInt visualMax { get { return _visualMax; } }
            public ObscuredInt bonusHp { get { return _bonusHp; } }
            public ObscuredInt bonusVocal { get { return _bonusVocal; } }
            public ObscuredInt bonusDance { get { return _bonusDance; } }
            public ObscuredInt bonusVisual { get { return _bonusVisual; } }
            public ObscuredInt soloValue { get { return _soloValue; } }
            public ObscuredInt starLessonType { get { return _starLessonType; } }

            /// <summary>
            /// The card name with its title part (up to the closing full-width bracket of a name
            /// such as "［Title］Name") set apart from the idol's name by a space.
            /// </summary>
            public string GetNameWithTitleSeparate()
            {
                string cardName = _name;
                int end = cardName.IndexOf("］");
                if (cardName.StartsWith("［") && end > 0 && end + 1 < cardName.Length)
                {
                    return cardName.Substring(0, end + 1) + " " + cardName.Substring(end + 1);
                }
                return cardName;
            }
        }
    }
}
