/*
 * Holds several small local save-data holders nested in LocalData, each keeping player-side state
 * in memory and moving it to and from SavedataManager under fixed or id-formatted keys. Load fills
 * the in-memory fields from storage, setters and Set methods change them, and Save writes them
 * back. For most classes Load must run before the other methods; the mission data instead loads
 * lazily the first time a getter sees a -1 sentinel. The per-event flag classes key their
 * dictionaries by event id, and their Load methods take the set of ids from the master event data
 * filtered by event type. Booleans are stored as integer 0/1 or enum values, and mission limit
 * times are stored as decimal strings.
 */
using System;
using System.Text;
using System.Security;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Cute;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    using static Cute.Toolbox;
    public partial class LocalData : SingletonMonoBehaviour<LocalData>
    {
        public partial class CustomTitleCallSaveData
        {
            public partial class CustomTitleCallInfo
            {
                /// <summary>
                /// Copies every argument into its matching field and only then sets _initialized,
                /// so IsInitialized becomes true only after a full Init call; no method shown here
                /// sets it back to false.
                /// </summary>
                public void Init(int groupId, int rate, int bgId, string bgmName, string voiceFile, int voiceIndex, string startDate, string endDate)
                {
                    _groupId = groupId;
                    _rate = rate;
                    _bgId = bgId;
                    _bgmName = bgmName;
                    _voiceFile = voiceFile;
                    _voiceIndex = voiceIndex;
                    _startDate = startDate;
                    _endDate = endDate;

                    _initialized = true;
                }

                public bool IsInitialized()
                {
                    return _initialized;
                }
            }
        }

        /// <summary>
        /// Keeps a duplicate-free list of character ids as three-digit strings and persists the
        /// whole list as one comma-joined string under a single key.
        /// </summary>
        public class TitleCallCharacterSaveData
        {
            private const string TITLE_CALL_CHARA_KEY = "TITLE_CALL_CHARA";
            /// <summary>
            /// Stays null until Load runs. Save tolerates that, but AddTitleCallChara and
            /// GetRandomTitleCallCharaId read the list without a null check, so Load must be called
            /// before either of them.
            /// </summary>
            private List<ObscuredString> _titleCallCharaList;


            /// <summary>
            /// コンストラクタ
            /// </summary>
            public TitleCallCharacterSaveData()
            {

            }

            /// <summary>
            /// セーブ
            /// </summary>
            public void Save()
            {
                // Returning when Load has never run keeps an empty string from overwriting
                // whatever is already stored under the key.
                if (_titleCallCharaList == null)
                {
                    return;
                }

                ObscuredString saveStr = string.Empty;
                ObscuredInt count = _titleCallCharaList.Count;
                // Commas go only between items: for ["007","120"] the loop appends "007", then
                // ",", then "120", giving "007,120". An empty list stores an empty string.
                for (ObscuredInt i = 0; i < count; i++)
                {
                    saveStr += _titleCallCharaList[i];
                    if (i + 1 < count)
                    {
                        // 最終項目でなければ区切り文字を付加
                        saveStr += ",";
                    }
                }

                // Writes through SavedataManager.SetString only; this method makes no
                // SavedataManager.Save call.
                SavedataManager.SetString(TITLE_CALL_CHARA_KEY, saveStr);
            }

            /// <summary>
            /// ロード
            /// </summary>
            public void Load()
            {
                // Replaces the list on every call, so any ids added since the last Save are
                // discarded.
                _titleCallCharaList = new List<ObscuredString>();
                ObscuredString saveStr = SavedataManager.GetString(TITLE_CALL_CHARA_KEY, string.Empty);

                // The stored string is not split on commas. Instead, every run of three digits is
                // collected in order, so "007,120" yields "007" and "120". A missing key returns
                // the empty default and leaves the list empty.
                Regex regex = new Regex("[0-9]{3}");
                for (Match m = regex.Match(saveStr); m.Success; m = m.NextMatch())
                {
                    _titleCallCharaList.Add(m.Value);
                }
            }


            public void AddTitleCallChara(ObscuredInt charaId)
            {
                // D3 pads the id to at least three digits, e.g. 7 becomes "007", which is the form
                // Load's pattern picks up.
                ObscuredString addChara = string.Format("{0:D3}",charaId);
                ObscuredInt getCount = _titleCallCharaList.Count;
                // Linear duplicate check: an id that is already present leaves the list unchanged.
                for (int i = 0; i < getCount; i++)
                {
                    if (_titleCallCharaList[i] == addChara)
                    {
                        return;
                    }
                }
                
                // The id is added in memory only; Save must run for it to reach storage.
                _titleCallCharaList.Add(addChara);
            }

            public ObscuredInt GetRandomTitleCallCharaId()
            {
                ObscuredInt getCount = _titleCallCharaList.Count;
                if (getCount == 0)
                {
                    // -1 tells the caller that no character id is available.
                    return -1;
                }
                // The int overload of UnityEngine.Random.Range excludes its upper bound, so rnd is
                // always a valid index from 0 to count-1.
                ObscuredInt rnd = UnityEngine.Random.Range(0, getCount);

                ObscuredString randomCharaStr = _titleCallCharaList[rnd];
                // Parsing drops the padding, e.g. "007" returns 7.
                ObscuredInt result = int.Parse(randomCharaStr);
                return result;
            }

        }


        // アタポン用ローカルユーザデータ.
        public class AtaponLocalUserData
        {
            /// <summary>
            /// The flag is stored as 1 for true and 0 for false.
            /// </summary>
            private const string RESULT_PLAY_FLAG = "ATAPON_RESULT_PLAY_FLAG";      // 結果再生フラグセーブキー.

            private ObscuredBool _isResultPlayFlag = false;                         // 結果再生フラグ.


            // 結果再生フラグ.
            public ObscuredBool isResultPlayFlag {
                get
                {
                    return _isResultPlayFlag;
                }
                set
                {
                    _isResultPlayFlag = value;
                }
            }

            // データをリセットする.
            public void Reset()
            {
                // Writing 0 and then reloading clears both the stored value and the in-memory flag
                // in a single call.
                SavedataManager.SetInt( RESULT_PLAY_FLAG, 0 );

                Load();
            }

            // セーブ.
            public void Save()
            {
                if( _isResultPlayFlag ) {
                    SavedataManager.SetInt( RESULT_PLAY_FLAG, 1 );
                } else {
                    SavedataManager.SetInt( RESULT_PLAY_FLAG, 0 );
                }
            }

            // ロード.
            public void Load()
            {
                // Only a stored 1 reads as true. A missing key (default 0) or any other stored
                // value gives false.
                if( SavedataManager.GetInt( RESULT_PLAY_FLAG, 0 ) == 1 ) {
                    _isResultPlayFlag = true;
                } else {
                    _isResultPlayFlag = false;
                }
            }
        }


        /// <summary>
        /// Tracks, per caravan event id, whether that event's caravan tutorial has been completed.
        /// </summary>
        public class CaravanLocalUserData
        {
            /// <summary>
            /// Formatted with the event id, e.g. event 12 uses the key "CARAVAN_ID_12".
            /// </summary>
            private const string KEY_CARAVAN = "CARAVAN_ID_{0}";

            /// <summary>
            /// キャラバンの開始状態.
            /// </summary>
            private enum eCaravanTutorialStatus
            {
                /// <summary>
                /// Declared without explicit values, so NONE is 0 and ALREADY is 1; these ints are
                /// what Save writes and Load compares against.
                /// </summary>
                NONE,     // 未対応.
                ALREADY,  // 対応済み.
            }
            /// <summary>
            /// Load rebuilds this from master data, but SetEventTutorialFinish can also add ids
            /// outside that set.
            /// </summary>
            private Dictionary<int, ObscuredBool> _caravanTutorial = new Dictionary<int, ObscuredBool>();

            /// <summary>
            /// イベントのキャラバン画面開始状態を更新.
            /// </summary>
            public void SetEventTutorialFinish(int eventId)
            {
                // Entries only ever move to true; no method in this class sets an entry back to
                // false.
                if (_caravanTutorial.ContainsKey(eventId))
                {
                    if (_caravanTutorial[eventId] == false)
                        _caravanTutorial[eventId] = true;
                }
                else
                {
                    _caravanTutorial.Add(eventId, true);
                }
            }

            /// <summary>
            /// イベントのキャラバン状態を取得.
            /// </summary>
            public ObscuredBool IsCaravanTutorial(int eventId)
            {
                // An id with no entry reads as not completed.
                if (!_caravanTutorial.ContainsKey(eventId))
                {
                    return false;
                }

                return _caravanTutorial[eventId];
            }

            /// <summary>
            /// セーブ
            /// </summary>
            public void Save()
            {
                // Writes one key per entry, including false entries as NONE, so every loaded id
                // has a stored value after a Save.
                foreach (KeyValuePair<int, ObscuredBool> caravanTutorial in _caravanTutorial)
                {
                    // フラグが有効だったらセーブ
                    if (caravanTutorial.Value)
                    {
                        SavedataManager.SetInt(string.Format(KEY_CARAVAN, caravanTutorial.Key), (int)eCaravanTutorialStatus.ALREADY);
                    }
                    else
                    {
                        SavedataManager.SetInt(string.Format(KEY_CARAVAN, caravanTutorial.Key), (int)eCaravanTutorialStatus.NONE);
                    }
                }
            }

            /// <summary>
            /// ロード
            /// </summary>
            public void Load()
            {
                // 全てのキャラバンの個数を取ってくる
                List<MasterEventData.EventData> list = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventData.GetListWithType((int)MasterEventData.EventType.CARAVAN);

                // Clearing first means that ids added by SetEventTutorialFinish but absent from
                // the master caravan list are dropped on reload.
                _caravanTutorial.Clear();
                int getCaravanIndex = 0;
                // Each master id must be unique here, because Dictionary.Add throws on a duplicate
                // key.
                for (int i = 0; i < list.Count; i++)
                {
                    getCaravanIndex = list[i].id;
                    string key = string.Format(KEY_CARAVAN, getCaravanIndex);
                    // A missing key defaults to NONE, so an event that was never saved loads as
                    // false.
                    if (SavedataManager.GetInt(key, (int)eCaravanTutorialStatus.NONE) == (int)eCaravanTutorialStatus.ALREADY)
                    {
                        // 対応済みで保存されていたら
                        _caravanTutorial.Add(getCaravanIndex, true);
                    }
                    else
                    {
                        _caravanTutorial.Add(getCaravanIndex, false);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps two per-event flag sets for medley events, one for the opening and one for the
        /// tutorial, plus a result-play flag. All three are written in a single Save call.
        /// </summary>
        public class MedleyLocalUserData
        {
            /// <summary>
            /// Formatted with the event id, e.g. event 5 uses the key "MEDLEY_TUTORIAL_ID_5"; the
            /// opening key below follows the same pattern.
            /// </summary>
            private const string KEY_MEDLEY_TUTORIAL = "MEDLEY_TUTORIAL_ID_{0}";
            private const string KEY_MEDLEY_OPENING = "MEDLEY_OPENING_ID_{0}";
            private const string MEDLEY_RESULT_PLAY_FLAG = "MEDLEY_RESULT_PLAY_FLAG";      // 結果再生フラグセーブキー.

            /// <summary>
            /// メドレーの開始状態.
            /// </summary>
            private enum eMedleyTutorialStatus
            {
                NONE,     // 未対応.
                ALREADY,  // 対応済み.
            }
            /// <summary>
            /// Unlike _medleyTutorial, this dictionary is not cleared by Load. Entries already
            /// present keep their in-memory value, and only ids not yet in it are read from
            /// storage.
            /// </summary>
            private Dictionary<int, ObscuredBool> _medleyOpening = new Dictionary<int, ObscuredBool>();
            private Dictionary<int, ObscuredBool> _medleyTutorial = new Dictionary<int, ObscuredBool>();

            // 結果再生フラグ.
            private ObscuredBool _isResultPlayFlag = false;

            public ObscuredBool isResultPlayFlag
            {
                get
                {
                    return _isResultPlayFlag;
                }
                set
                {
                    _isResultPlayFlag = value;
                }
            }


            /// <summary>
            /// 所持の表示データをリセット.
            /// </summary>
            public void ResultReset()
            {
                // Like the other reset methods in this file, but Load here also rebuilds the
                // tutorial dictionary and fills in missing opening entries, not just the result
                // flag.
                SavedataManager.SetInt( MEDLEY_RESULT_PLAY_FLAG, 0 );
                Load();
            }

            /// <summary>
            /// イベントのメドレー画面開始状態を更新.
            /// </summary>
            public void SetEventOpeningFinish(int eventId)
            {
                // Same one-way rule as the tutorial flags: the value only ever becomes true.
                if (_medleyOpening.ContainsKey(eventId))
                {
                    if (_medleyOpening[eventId] == false)
                        _medleyOpening[eventId] = true;
                }
                else
                {
                    _medleyOpening.Add(eventId, true);
                }
            }

            /// <summary>
            /// イベントのメドレー画面開始状態を更新.
            /// </summary>
            public void SetEventTutorialFinish(int eventId)
            {
                if (_medleyTutorial.ContainsKey(eventId))
                {
                    if (_medleyTutorial[eventId] == false)
                        _medleyTutorial[eventId] = true;
                }
                else
                {
                    _medleyTutorial.Add(eventId, true);
                }
            }

            /// <summary>
            /// イベントのメドレー状態を取得.
            /// </summary>
            public ObscuredBool IsMedleyOpening(int eventId)
            {
                // An id with no entry reads as false.
                if (!_medleyOpening.ContainsKey(eventId))
                {
                    return false;
                }

                return _medleyOpening[eventId];
            }

            /// <summary>
            /// イベントのメドレー状態を取得.
            /// </summary>
            public ObscuredBool IsMedleyTutorial(int eventId)
            {
                if ( ! _medleyTutorial.ContainsKey( eventId ) ) {
                    return false;
                }

                return _medleyTutorial[eventId];
            }

            /// <summary>
            /// セーブ
            /// </summary>
            public void Save()
            {

                // Tutorial entries are written first, then opening entries, each under its own key
                // prefix.
                foreach (KeyValuePair<int, ObscuredBool> medleyTutorial in _medleyTutorial)
                {
                    // フラグが有効だったらセーブ
                    if (medleyTutorial.Value)
                    {
                        SavedataManager.SetInt(string.Format(KEY_MEDLEY_TUTORIAL, medleyTutorial.Key), (int)eMedleyTutorialStatus.ALREADY);
                    }
                    else
                    {
                        SavedataManager.SetInt(string.Format(KEY_MEDLEY_TUTORIAL, medleyTutorial.Key), (int)eMedleyTutorialStatus.NONE);
                    }
                }
                foreach (KeyValuePair<int, ObscuredBool> medleyOpening in _medleyOpening)
                {
                    // フラグが有効だったらセーブ
                    if (medleyOpening.Value)
                    {
                        // Opening flags reuse the eMedleyTutorialStatus values, so both key
                        // families share the same 0/1 encoding.
                        SavedataManager.SetInt(string.Format(KEY_MEDLEY_OPENING, medleyOpening.Key), (int)eMedleyTutorialStatus.ALREADY);
                    }
                    else
                    {
                        SavedataManager.SetInt(string.Format(KEY_MEDLEY_OPENING, medleyOpening.Key), (int)eMedleyTutorialStatus.NONE);
                    }
                }

                // 結果再生フラグをセーブ.
                if( _isResultPlayFlag ) {
                    // Stored as 1 or 0; Load treats only 1 as true.
                    SavedataManager.SetInt( MEDLEY_RESULT_PLAY_FLAG, 1 );
                } else {
                    SavedataManager.SetInt( MEDLEY_RESULT_PLAY_FLAG, 0 );
                }
            }

            /// <summary>
            /// ロード
            /// </summary>
            public void Load()
            {
                // 全てのメドレーの個数を取ってくる
                List<MasterEventData.EventData> list = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventData.GetListWithType((int)MasterEventData.EventType.MEDLEY);

                // Only the tutorial dictionary is cleared; see the note on _medleyOpening.
                _medleyTutorial.Clear();

                int getMedleyIndex = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    getMedleyIndex = list[i].id;
                    string key = string.Format(KEY_MEDLEY_TUTORIAL, getMedleyIndex);
                    // The ContainsKey guard makes a duplicate master id harmless, since the second
                    // occurrence is skipped instead of passed to Add.
                    if (!_medleyTutorial.ContainsKey(getMedleyIndex))
                    {
                        if (SavedataManager.GetInt(key, (int)eMedleyTutorialStatus.NONE) == (int)eMedleyTutorialStatus.ALREADY)
                        {
                            // 対応済みで保存されていたら
                            _medleyTutorial.Add(getMedleyIndex, true);
                        }
                        else
                        {
                            _medleyTutorial.Add(getMedleyIndex, false);
                        }
                    }

                    // The same event id is reused to build the opening key.
                    key = string.Format(KEY_MEDLEY_OPENING, getMedleyIndex);
                    if (!_medleyOpening.ContainsKey(getMedleyIndex))
                    {
                        if (SavedataManager.GetInt(key, (int)eMedleyTutorialStatus.NONE) == (int)eMedleyTutorialStatus.ALREADY)
                        {
                            // 対応済みで保存されていたら
                            _medleyOpening.Add(getMedleyIndex, true);
                        }
                        else
                        {
                            _medleyOpening.Add(getMedleyIndex, false);
                        }
                    }
                }

                // 結果再生フラグ.
                if( SavedataManager.GetInt( MEDLEY_RESULT_PLAY_FLAG, 0 ) == 1 ) {
                    // Only a stored 1 sets the flag; a missing key or any other value clears it.
                    _isResultPlayFlag = true;
                } else {
                    _isResultPlayFlag = false;
                }
            }
        }

        /// <summary>
        /// Holds the daily and weekly mission limit times, two mission id lists with their stored
        /// counts, and two new-flags. Most values start at -1, and several getters call Load when
        /// they still see that value.
        /// </summary>
        public class MissionData
        {
            /// <summary>
            /// Load parses this default when a key is missing, so an unsaved time loads as -1.
            /// </summary>
            public readonly string DEFAULT_TIME = "-1";
            private readonly string DAILY_SAVE_KEY = "DAILY_SAVE";
            private readonly string WEEKLY_SAVE_KEY = "WEEKLY_SAVE";
            private readonly string NORMAL_SAVE_KEY = "NORMAL_SAVE";
            /// <summary>
            /// The placeholder is a list position, not a mission id: the keys run NORMAL_SAVE_0,
            /// NORMAL_SAVE_1, and so on.
            /// </summary>
            private readonly string NORMAL_SAVE_ID_LIST_KEY = "NORMAL_SAVE_{0}";
            private readonly string LIMITED_SAVE_KEY = "LIMITED_SAVE";
            private readonly string LIMITED_SAVE_ID_LIST_KEY = "LIMITED_SAVE_{0}";
            private readonly string NORMAL_STACK_NEW_FLAG_KEY = "NORMAL_STACK_NEW_FLAG_SAVE";
            private readonly string NORMAL_PLATE_MEW_FLAG_KEY = "NORMAL_PLATE_NEW_FLAG_SAVE";

            /// <summary>
            /// Keeps ids in the order they were first inserted. Both Set methods and Load skip
            /// duplicates.
            /// </summary>
            private List<ObscuredInt> _normalMissionIdList = new List<ObscuredInt>();
            private List<ObscuredInt> _limitedMissionIdList = new List<ObscuredInt>();

            /// <summary>
            /// -1 marks a value that has not been loaded or was never saved; the getters below
            /// reload when they see it.
            /// </summary>
            private ObscuredLong _dailyLimitTime = -1;
            private ObscuredLong _weeklyLimitTime = -1;
            /// <summary>
            /// These counts bound how many indexed keys Load reads. They change only through their
            /// setters or Load, never from the lists' lengths.
            /// </summary>
            private ObscuredInt _normalDicCount = -1;
            private ObscuredInt _limitedDicCont = -1;
            private ObscuredInt _normalStackNewFlag = -1;
            private ObscuredInt _normalPlateNewFlag = -1;

            public List<ObscuredInt> normalMissionIdList
            {
                get { return this._normalMissionIdList; }
            }
            public List<ObscuredInt> limitedMissionIdList
            {
                get { return this._limitedMissionIdList; }
            }
            public ObscuredLong dailyLimitTime
            {
                get
                {
                    // Reading while the field is -1 runs the full Load, which also replaces both
                    // id lists and both counts. If storage holds no value, the field stays -1 and
                    // every read triggers Load again.
                    if (this._dailyLimitTime == -1)
                    {
                        this.Load();
                    }
                    return this._dailyLimitTime;
                }
                // The setter only changes the in-memory value; Save must run to persist it.
                set { this._dailyLimitTime = value; }
            }
            public ObscuredLong weeklyLimitTime
            {
                get
                {
                    if (this._weeklyLimitTime == -1)
                    {
                        this.Load();
                    }
                    return this._weeklyLimitTime;
                }
                set { this._weeklyLimitTime = value; }
            }
            public ObscuredInt normalDicCount
            {
                get
                {
                    if (this._normalDicCount == -1)
                    {
                        this.Load();
                    }
                    return _normalDicCount;
                }
                set { this._normalDicCount = value; }
            }
            public ObscuredInt limitedDicCount
            {
                get
                {
                    if (this._limitedDicCont == -1)
                    {
                        this.Load();
                    }
                    return _limitedDicCont;
                }
                set { this._limitedDicCont = value; }
            }

            public ObscuredBool isNewDailyFlag()
            {
                // The limit is compared against the server timestamp, so the saved limit must use
                // the same units.
                ObscuredLong nowTime = TimeUtil.GetServerTimeStamp();
                // Reads the field directly with no lazy Load, so if nothing has loaded yet this
                // returns true.
                if (this._dailyLimitTime == -1)
                {
                    return true;
                }
                else if (this._dailyLimitTime < nowTime)
                {
                    // Reached when the limit is earlier than now, e.g. limit 1000 with now 1001.
                    // When now is exactly 1000 the method returns false.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            public ObscuredBool isNewWeeklyFlag()
            {
                ObscuredLong nowTime = TimeUtil.GetServerTimeStamp();
                // Same rule as the daily check, applied to the weekly limit.
                if (this._weeklyLimitTime == -1)
                {
                    return true;
                }
                else if (this._weeklyLimitTime < nowTime)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Merges into the existing list rather than replacing it. Existing [3,5] with input
            /// [5,8] becomes [3,5,8]. A null argument throws on list.Count.
            /// </summary>
            public void SetNormalMissionIdList(List<ObscuredInt> list)
            {
                for (ObscuredInt i = 0; i < list.Count; i++)
                {
                    if (!this._normalMissionIdList.Contains(list[i]))
                    {
                        this._normalMissionIdList.Add(list[i]);
                    }
                }
            }

            /// <summary>
            /// Same merge rule as SetNormalMissionIdList, applied to the limited list.
            /// </summary>
            public void SetLimitedMissionIdList(List<ObscuredInt> list)
            {
                for (ObscuredInt i = 0; i < list.Count; i++)
                {
                    if (!this._limitedMissionIdList.Contains(list[i]))
                    {
                        this._limitedMissionIdList.Add(list[i]);
                    }
                }
            }

            public ObscuredInt normalStackNewFlag
            {
                get
                {
                    // Loading defaults to 0 when the key is missing, so this normally loads once.
                    // Only a stored -1 causes a reload on every read.
                    if (_normalStackNewFlag == -1)
                    {
                        NormalStackNewFlagLoad();
                    }
                    return _normalStackNewFlag;
                }
                set { this._normalStackNewFlag = value; }
            }

            public ObscuredInt normalPlateNewFlag
            {
                get
                {
                    if (_normalPlateNewFlag == -1)
                    {
                        NormalPlateNewFlagLoad();
                    }

                    return _normalPlateNewFlag;
                }
                set { this._normalPlateNewFlag = value;}
            }
            
            /// <summary>
            /// Overwrites every field except the two new-flags. The times come back through
            /// long.Parse, which throws FormatException if the stored string is not numeric.
            /// </summary>
            public void Load()
            {
                this._dailyLimitTime = long.Parse(SavedataManager.GetString(DAILY_SAVE_KEY, DEFAULT_TIME));
                this._weeklyLimitTime = long.Parse(SavedataManager.GetString(WEEKLY_SAVE_KEY, DEFAULT_TIME));
                // With no saved count this returns -1, so the id loop below is skipped and the
                // list stays empty.
                this._normalDicCount = SavedataManager.GetInt(NORMAL_SAVE_KEY, -1);
                this._limitedDicCont = SavedataManager.GetInt(LIMITED_SAVE_KEY, -1);
                this._normalMissionIdList.Clear();
                // Reads indices 0 through count-1. A missing key reads as -1 and is still added
                // once. Duplicates are skipped: count 2 with both keys holding 10 loads [10].
                for (ObscuredInt i = 0; i < this._normalDicCount; i++)
                {
                    if (!this._normalMissionIdList.Contains(SavedataManager.GetInt(string.Format(NORMAL_SAVE_ID_LIST_KEY, i), -1)))
                    {
                        this._normalMissionIdList.Add(SavedataManager.GetInt(string.Format(NORMAL_SAVE_ID_LIST_KEY, i), -1));
                    }
                }
                this._limitedMissionIdList.Clear();
                for (ObscuredInt i = 0; i < this._limitedDicCont; i++)
                {
                    if (!this._limitedMissionIdList.Contains(SavedataManager.GetInt(string.Format(LIMITED_SAVE_ID_LIST_KEY, i), -1)))
                    {
                        this._limitedMissionIdList.Add(SavedataManager.GetInt(string.Format(LIMITED_SAVE_ID_LIST_KEY, i), -1));
                    }
                }
            }
            public void Save()
            {
                // Times are written as decimal strings so that Load can read them back with
                // long.Parse.
                SavedataManager.SetString(DAILY_SAVE_KEY, this._dailyLimitTime.ToString());
                SavedataManager.SetString(WEEKLY_SAVE_KEY, this._weeklyLimitTime.ToString());
                // Saves the count fields, not the list lengths. Load reads back only that many
                // indices, and index keys from an earlier, longer save are left in storage.
                SavedataManager.SetInt(NORMAL_SAVE_KEY, this._normalDicCount);
                SavedataManager.SetInt(LIMITED_SAVE_KEY, this._limitedDicCont);
                for (ObscuredInt i = 0; i < this._normalMissionIdList.Count; i++)
                {
                    SavedataManager.SetInt(string.Format(NORMAL_SAVE_ID_LIST_KEY, i), this._normalMissionIdList[i]);
                }
                for (ObscuredInt i = 0; i < this._limitedMissionIdList.Count; i++)
                {
                    SavedataManager.SetInt(string.Format(LIMITED_SAVE_ID_LIST_KEY, i), this._limitedMissionIdList[i]);
                }
                // This is the only Save in this file that calls SavedataManager.Save. The two
                // new-flags are not written here; they have their own save methods.
                SavedataManager.Save();
            }

            public void NormalStackNewFlagLoad()
            {
                // A missing key loads as 0, which also ends the getter's -1 lazy-load state.
                this._normalStackNewFlag = SavedataManager.GetInt(NORMAL_STACK_NEW_FLAG_KEY, 0);
            }
            public void NormalStackNewFlagSave()
            {
                // Writes the value only, with no SavedataManager.Save call; the plate-flag pair
                // below follows the same pattern.
                SavedataManager.SetInt(NORMAL_STACK_NEW_FLAG_KEY, this._normalStackNewFlag);
            }

            public void NormalPlateNewFlagLoad()
            {
                this._normalPlateNewFlag = SavedataManager.GetInt(NORMAL_PLATE_MEW_FLAG_KEY, 0);
            }
            public void NormalPlateNewFlagSave()
            {
                SavedataManager.SetInt(NORMAL_PLATE_MEW_FLAG_KEY, this._normalPlateNewFlag);
            }
        }

        public partial class PartyLocalUserData
        {
            private const string KEY_PARTY_TUTORIAL = "PARTY_TUTORIAL_ID_{0}";
            private const string KEY_PARTY_OPENING = "PARTY_OPENING_ID_{0}";
            /// <summary>
            /// The flag is stored as 1 for true and 0 for false.
            /// </summary>
            private const string PARTY_RESULT_PLAY_FLAG = "PARTY_RESULT_PLAY_FLAG";     // 結果再生フラグ.

            // 結果再生フラグ.
            private ObscuredBool _isResultPlayFlag = false;

            public ObscuredBool isResultPlayFlag
            {
                get
                {
                    return _isResultPlayFlag;
                }
                set
                {
                    _isResultPlayFlag = value;
                }
            }

            /// <summary>
            /// Per-event flags keyed by event id, one dictionary for the opening and one for the
            /// tutorial, following the same one-way rules as the medley data.
            /// </summary>
            private Dictionary<int, ObscuredBool> _partyOpening = new Dictionary<int, ObscuredBool>();
            private Dictionary<int, ObscuredBool> _partyTutorial = new Dictionary<int, ObscuredBool>();

            /// <summary>
            /// 所持の表示データをリセット.
            /// </summary>
            public void ResultReset()
            {
                // Writes 0 and then calls Load, which reloads the in-memory state from storage.
                SavedataManager.SetInt( PARTY_RESULT_PLAY_FLAG, 0 );
                Load();
            }

            /// <summary>
            /// イベントのパーティ画面開始状態を更新.
            /// </summary>
            public void SetEventOpeningFinish(int eventId)
            {
                // Entries only ever move to true; nothing here sets them back to false.
                if (_partyOpening.ContainsKey(eventId))
                {
                    if (_partyOpening[eventId] == false)
                        _partyOpening[eventId] = true;
                }
                else
                {
                    _partyOpening.Add(eventId, true);
                }
            }

            /// <summary>
            /// イベントのパーティ画面開始状態を更新.
            /// </summary>
            public void SetEventTutorialFinish(int eventId)
            {
                if (_partyTutorial.ContainsKey(eventId))
                {
                    if (_partyTutorial[eventId] == false)
                        _partyTutorial[eventId] = true;
                }
                else
                {
                    _partyTutorial.Add(eventId, true);
                }
            }

            /// <summary>
            /// イベントのパーティ状態を取得.
            /// </summary>
            public ObscuredBool IsPartyOpening(int eventId)
            {
                // An id with no entry reads as false.
                if (!_partyOpening.ContainsKey(eventId))
                {
                    return false;
                }

                return _partyOpening[eventId];
            }

            /// <summary>
            /// イベントのパーティ状態を取得.
            /// </summary>
            public ObscuredBool IsPartyTutorial(int eventId)
            {
                if (!_partyTutorial.ContainsKey(eventId))
                {
                    return false;
                }

                return _partyTutorial[eventId];
            }

            /// <summary>
            /// セーブ
            /// </summary>
            public void Save()
            {
                // Writes one key per party tutorial entry, e.g. event 5 uses
                // "PARTY_TUTORIAL_ID_5", with the ALREADY or NONE value of ePartyTutorialStatus.
                foreach (KeyValuePair<int, ObscuredBool> medleyTutorial in _partyTutorial)
                {
                    // フラグが有効だったらセーブ
                    if (medleyTutorial.Value)
                    {
                        SavedataManager.SetInt(string.Format(KEY_PARTY_TUTORIAL, medleyTutorial.Key), (int)ePartyTutorialStatus.ALREADY);
                    }
                    else
                    {
                        SavedataManager.SetInt(string.Format(KEY_PARTY_TUTORIAL, medleyTutorial.Key), (int)ePartyTutorialStatus.NONE);
                    }
                }
                // Opening entries are written the same way under the PARTY_OPENING_ID_ prefix,
                // sharing the ePartyTutorialStatus encoding.
                foreach (KeyValuePair<int, ObscuredBool> medleyOpening in _partyOpening)
                {
                    // フラグが有効だったらセーブ
                    if (medleyOpening.Value)
                    {
                        SavedataManager.SetInt(string.Format(KEY_PARTY_OPENING, medleyOpening.Key), (int)ePartyTutorialStatus.ALREADY);
                    }
                    else
                    {
                        SavedataManager.SetInt(string.Format(KEY_PARTY_OPENING, medleyOpening.Key), (int)ePartyTutorialStatus.NONE);
                    }
                }

                // 結果再生フラグをセーブ.
                if( _isResultPlayFlag ) {
                    // Stored as 1 or 0, matching the encoding used for the other result-play flags
                    // in this file.
                    SavedataManager.SetInt( PARTY_RESULT_PLAY_FLAG, 1 );
                } else {
                    SavedataManager.SetInt( PARTY_RESULT_PLAY_FLAG, 0 );
                }
            }
        }

    }
}
