/*
 * Reads and writes local player settings for two event modes and a stamp selection as integers in
 * SavedataManager, under fixed or per-index string keys. PartyLocalUserData builds per-event
 * tutorial and opening flags from the master event and beta event lists. PartyLocalStampData keeps
 * committed start and end stamp lists beside working copies, which callers edit and then commit
 * with StartSave or EndSave. TourLocalUserData caches tour settings, three unit slots and the
 * opening and tutorial flags of one cached event id. True and false are stored as 1 and 0, and
 * only a stored 1 reads back as true.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using static Cute.Toolbox;

namespace Stage
{
    public partial class LocalData : SingletonMonoBehaviour<LocalData>
    {
        public partial class PartyLocalUserData
        {
            /// <summary>
            /// Rebuilds the tutorial and opening flags for every COTTON_PARTY event, then reads the
            /// result-play flag. Each flag is true only when its stored integer equals ALREADY (1);
            /// a missing key yields 0 (NONE) and so false.
            /// </summary>
            public void Load()
            {
                List<MasterEventData.EventData> eventList = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventData.GetListWithType((int)MasterEventData.EventType.COTTON_PARTY);
                // Only _partyTutorial is cleared. Ids already in _partyOpening keep their earlier
                // value, because the ContainsKey checks below skip them.
                _partyTutorial.Clear();
                int key = 0;
                string keyName;

                for (int i = 0; i < eventList.Count; i++)
                {
                    key = eventList[i].id;

                    // The event id is put into the key template, so each event keeps its own
                    // stored flag.
                    keyName = string.Format(KEY_PARTY_TUTORIAL, key);
                    // The ContainsKey guard stops Dictionary.Add from throwing when the master
                    // list repeats an id.
                    if (!_partyTutorial.ContainsKey(key))
                    {
                        if (SavedataManager.GetInt(keyName, 0) == (int)ePartyTutorialStatus.ALREADY)
                        { 
                            _partyTutorial.Add(key, true);
                        }
                        else
                        {
                            _partyTutorial.Add(key, false);
                        }
                    }

                    keyName = string.Format(KEY_PARTY_OPENING, key);
                    if (!_partyOpening.ContainsKey(key))
                    {
                        if (SavedataManager.GetInt(keyName, 0) == (int)ePartyTutorialStatus.ALREADY)
                        { 
                            _partyOpening.Add(key, true);
                        }
                        else
                        {
                            _partyOpening.Add(key, false);
                        }
                    }
                }

                // Beta events are added after the regular ones, so an id found in both lists keeps
                // the flag read in the first loop. Both loops read from the same storage key for
                // that id.
                List<MasterEventBetaData.EventBetaData> eventBetaList = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventBetaData.GetListWithType((int)MasterEventData.EventType.COTTON_PARTY);
                for (int i = 0; i < eventBetaList.Count; i++)
                {
                    key = eventBetaList[i].id;

                    keyName = string.Format(KEY_PARTY_TUTORIAL, key);
                    if (!_partyTutorial.ContainsKey(key))
                    {
                        if (SavedataManager.GetInt(keyName, 0) == (int)ePartyTutorialStatus.ALREADY)
                        { 
                            _partyTutorial.Add(key, true);
                        }
                        else
                        {
                            _partyTutorial.Add(key, false);
                        }
                    }

                    keyName = string.Format(KEY_PARTY_OPENING, key);
                    if (!_partyOpening.ContainsKey(key))
                    {
                        if (SavedataManager.GetInt(keyName, 0) == (int)ePartyTutorialStatus.ALREADY)
                        { 
                            _partyOpening.Add(key, true);
                        }
                        else
                        {
                            _partyOpening.Add(key, false);
                        }
                    }
                }

                // The result-play flag is a single global key, not a per-event key.
                if (SavedataManager.GetInt(PARTY_RESULT_PLAY_FLAG, 0) == (int)ePartyTutorialStatus.ALREADY)
                {
                    _isResultPlayFlag = true;
                }
                else
                {
                    _isResultPlayFlag = false;
                }
            }

            /// <summary>
            /// The stored integer values are NONE = 0 and ALREADY = 1, which match the default of 0
            /// that GetInt is given above.
            /// </summary>
            private enum ePartyTutorialStatus
            {
                NONE,
                ALREADY,
            }
        }

        /// <summary>
        /// Holds two kinds of list for each of the start and end stamps: a committed list that was
        /// loaded or saved, and a working copy that the setters edit. Nothing is written to storage
        /// until StartSave, EndSave or Save is called.
        /// </summary>
        public class PartyLocalStampData {
            private const string KEY_PARTY_STAMP_START = "KEY_PARTY_STAMP_START_{0}";
            private const string KEY_PARTY_STAMP_END = "KEY_PARTY_STAMP_END_{0}";

            List<int> _partyStampStartList = new List<int>();
            List<int> _partyStampEndList = new List<int>();
            List<int> _partyTempStartList = new List<int>();
            List<int> _partyTempEndList = new List<int>();


            public PartyLocalStampData() { }

            /// <summary>
            /// Writes into the working start list only. A position at or past its count is ignored,
            /// so before Load or ResetTempData fills the list, every call does nothing.
            /// </summary>
            public void SetEventStartStamp(int position, int stampId) {
                if (_partyTempStartList.Count > position) {
                    _partyTempStartList[position] = stampId;
                }
            }

            public void SetEventEndStamp(int position, int stampId) {
                if (_partyTempEndList.Count > position) {
                    _partyTempEndList[position] = stampId;
                }
            }

            /// <summary>
            /// Returns the committed list object itself, not a copy. A caller that changes it
            /// changes the committed state that Save writes.
            /// </summary>
            public List<int> GetStampStartList() {
                return _partyStampStartList;
            }

            public List<int> GetStampEndList() {
                return _partyStampEndList;
            }

            /// <summary>
            /// Throws away unsaved edits by replacing both working lists with fresh copies of the
            /// committed lists.
            /// </summary>
            public void ResetTempData() {
                _partyTempStartList = new List<int>(_partyStampStartList);
                _partyTempEndList = new List<int>(_partyStampEndList);
            }

            /// <summary>
            /// Writes each working start slot i to its own indexed key, then commits a copy. Edits
            /// made to the working list later stay uncommitted until the next StartSave.
            /// </summary>
            public void StartSave() {
                for (int i = 0; i < _partyTempStartList.Count; i++) {
                    string keyName = string.Format(KEY_PARTY_STAMP_START, i);
                    SavedataManager.SetInt(keyName, _partyTempStartList[i]);
                }
                // A copy is taken so that committed and working lists never share one instance.
                _partyStampStartList = new List<int>(_partyTempStartList);
            }

            public void EndSave() {
                for (int i = 0; i < _partyTempEndList.Count; i++) {
                    string keyName = string.Format(KEY_PARTY_STAMP_END, i);
                    SavedataManager.SetInt(keyName, _partyTempEndList[i]);
                }
                _partyStampEndList = new List<int>(_partyTempEndList);
            }

            /// <summary>
            /// Writes the committed lists, not the working ones, so pending edits in the working
            /// lists are not stored.
            /// </summary>
            public void Save() {
                for (int i = 0; i < _partyStampStartList.Count; i++) { 
                    string keyName = string.Format(KEY_PARTY_STAMP_START, i);
                    SavedataManager.SetInt(keyName, _partyStampStartList[i]);
                }
                
                for (int i = 0; i < _partyStampEndList.Count; i++) { 
                    string keyName = string.Format(KEY_PARTY_STAMP_END, i);
                    SavedataManager.SetInt(keyName, _partyStampEndList[i]);
                }
            }

            /// <summary>
            /// Rebuilds both committed lists from storage, using master defaults for empty slots,
            /// and then resets the working copies to match.
            /// </summary>
            public void Load() {
                Reset();

                List<int> dataList = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData.GetDefaultStartData();
                // At most 20 slots are read, and fewer when the default list is shorter, so
                // dataList[i] never runs past the defaults.
                int DATA_COUNT = 20;
                if (dataList.Count < DATA_COUNT) {
                    DATA_COUNT = dataList.Count;
                }
                bool bool_reset = false;
                for (int i = 0; i < DATA_COUNT; i++) {
                    string keyName = string.Format(KEY_PARTY_STAMP_START, i);
                    // A stored value of 0 or less counts as "unset", and that slot takes the
                    // default at the same index.
                    if (SavedataManager.GetInt(keyName, 0) > 0) {
                        int stampId = SavedataManager.GetInt(keyName, 0);
                        // A stamp id that appears twice marks the whole list for reset. Example:
                        // defaults [3,5,7], stored slot 0 = 5 and slot 1 unset. Slot 1 then takes
                        // default 5, which repeats, so the list becomes [3,5,7].
                        if (_partyStampStartList.Contains(stampId)) {
                            bool_reset = true;
                        }
                        _partyStampStartList.Add(stampId);
                    } else {
                        int stampId = dataList[i];
                        if (_partyStampStartList.Contains(stampId)) {
                            bool_reset = true;
                        }
                        _partyStampStartList.Add(stampId);
                    }
                }
                // On a duplicate, every stored value is discarded and the list becomes the first
                // DATA_COUNT defaults.
                if (bool_reset) {
                    _partyStampStartList.Clear();
                    for (int i = 0; i < DATA_COUNT; i++) {
                        _partyStampStartList.Add(dataList[i]);
                    }
                }
                // The working list is set to a separate copy of the committed one.
                _partyTempStartList = new List<int>(_partyStampStartList);

                // The end list follows the same steps as the start list, with its own default data
                // and keys.
                dataList = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData.GetDefaultEndData();
                bool_reset = false;
                // DATA_COUNT is reset to 20, because the start pass may have lowered it to the
                // start defaults' count.
                DATA_COUNT = 20;
                if (dataList.Count < DATA_COUNT) {
                    DATA_COUNT = dataList.Count;
                }
                for (int i = 0; i < DATA_COUNT; i++) {
                    string keyName = string.Format(KEY_PARTY_STAMP_END, i);
                    if (SavedataManager.GetInt(keyName, 0) > 0) {
                        int stampId = SavedataManager.GetInt(keyName, 0);
                        if (_partyStampEndList.Contains(stampId)) {
                            bool_reset = true;
                        }
                        _partyStampEndList.Add(stampId);
                    } else {
                        int stampId = dataList[i];
                        if (_partyStampEndList.Contains(stampId)) {
                            bool_reset = true;
                        }
                        _partyStampEndList.Add(dataList[i]);
                    }
                }

                if (bool_reset) {
                    _partyStampEndList.Clear();
                    for (int i = 0; i < DATA_COUNT; i++) {
                        _partyStampEndList.Add(dataList[i]);
                    }
                }
                // As with the start list, the working end list becomes its own copy of the
                // committed list.
                _partyTempEndList = new List<int>(_partyStampEndList);
            }

            /// <summary>
            /// Clears only the committed lists. The working lists keep their contents until Load or
            /// ResetTempData replaces them.
            /// </summary>
            public void Reset() {
                _partyStampStartList.Clear();
                _partyStampEndList.Clear();
            }
        }

        /// <summary>
        /// Caches tour settings in Anti-Cheat Toolkit obscured types and writes them to
        /// SavedataManager. The opening and tutorial flags are held for one event id at a time.
        /// </summary>
        public class TourLocalUserData
        {
            private const string KEY_TOUR_MUSIC_LEVEL_MIN = "TOUR_MUSIC_LEVEL_MIN";
            private const string KEY_TOUR_MUSIC_LEVEL_MAX = "TOUR_MUSIC_LEVEL_MAX";
            private const string KEY_TOUR_TUTORIAL = "TOUR_TUTORIAL_ID_{0}";
            private const string KEY_TOUR_OPENING = "TOUR_OPENING_ID_{0}";
            private const string TOUR_RESULT_PLAY_FLAG = "TOUR_RESULT_PLAY_FLAG";
            private const string KEY_TOUR_MV_NOTICE = "KEY_TOUR_MV_NOTICE";
            private const string KEY_RECOMMEND_TYPE = "KEY_RECOMMEND_TYPE";
            private const string KEY_MUSIC_FLAG = "KEY_MUSIC_FLAG";
            private const string KEY_UNIT_FLAG = "KEY_UNIT_FLAG";
            private const string KEY_SAVE_UNIT = "KEY_SAVE_UNIT_{0}";
            private const string KEY_RESULT_FLAG = "KEY_RESULT_FLAG";
            /// <summary>
            /// The event id whose opening and tutorial flags are in memory. A value of 0 or less
            /// means none is loaded, and Save then skips the per-event keys.
            /// </summary>
            private int _eventId = 0;

            private ObscuredInt _muscisLevelMin = 0;
            private ObscuredInt _muscisLevelMax = 0;
            /// <summary>
            /// Advances NONE → RECIEVE → NOTICE through SetTourMVReceive and SetTourMVNotice, and
            /// is stored as 0, 1 and 2.
            /// </summary>
            private ObscuredInt _mvNoticeState = (int)eTourMVNoticeStatus.NONE;

            private ObscuredBool _isResultPlayFlag = false;
            private ObscuredBool _isOpeningPlayFlag = false;
            private ObscuredBool _isTutorialPlayFlag = false;

            private ObscuredInt _recommendType = 0;

            private ObscuredBool _isMusicFlag = false;
            private ObscuredBool _isUnitFlag = false;
            private ObscuredBool _isResultFlag = false;
            /// <summary>
            /// Normally holds the three unit slots that Load fills. It is empty until Load runs, so
            /// the unit getters and setters do nothing before then.
            /// </summary>
            private List<ObscuredInt> _saveUnitList = new List<ObscuredInt>();
            public ObscuredInt muscisLevelMin { 
                get { return _muscisLevelMin; } 
                set { _muscisLevelMin = value; } 
            }
            public ObscuredInt muscisLevelMax { 
                get { return _muscisLevelMax; } 
                set { _muscisLevelMax = value; } 
            }
            public ObscuredBool isResultPlayFlag { 
                get { return _isResultPlayFlag; } 
                set { _isResultPlayFlag = value; } 
            }
            public ObscuredInt recommentType { 
                get { return _recommendType; } 
                set { _recommendType = value; } 
            }
            public ObscuredBool isMusicFlag { 
                get { return _isMusicFlag; } 
                set { _isMusicFlag = value; } 
            }
            public ObscuredBool isUnitFlag { 
                get { return _isUnitFlag; } 
                set { _isUnitFlag = value; } 
            }
            public ObscuredBool isResultFlag { 
                get { return _isResultFlag; } 
                set { _isResultFlag = value; } 
            }

            /// <summary>
            /// Writes reset values straight to storage and reloads them into memory. The music and
            /// unit flags become true and the unit slots become 98. KEY_RESULT_FLAG and the
            /// per-event opening and tutorial keys are left as they were.
            /// </summary>
            public void ResultReset()
            {
                SavedataManager.SetInt(TOUR_RESULT_PLAY_FLAG, 0);
                SavedataManager.SetInt(KEY_TOUR_MV_NOTICE, 0);
                SavedataManager.SetInt(KEY_TOUR_MUSIC_LEVEL_MIN, 0);
                SavedataManager.SetInt(KEY_TOUR_MUSIC_LEVEL_MAX, 0);
                SavedataManager.SetInt(KEY_RECOMMEND_TYPE, 0);

                SavedataManager.SetInt(KEY_MUSIC_FLAG, (int)eTourFlagType.TRUE);
                SavedataManager.SetInt(KEY_UNIT_FLAG, (int)eTourFlagType.TRUE);

                // Three slots are written, the same count that Load reads and Save writes.
                for (int i = 0; i < 3; i++) {
                    SavedataManager.SetInt(string.Format(KEY_SAVE_UNIT, i), 98);
                }

                // Load pulls the reset values back in, so the cached fields match storage.
                Load();
            }

            /// <summary>
            /// Returns the cached flag when eventId matches _eventId. Otherwise it switches to
            /// eventId and reloads both flags for it from storage. Unsaved flags for the previous
            /// id are dropped when it switches. For an eventId of 0 or less, LoadOpeningTutorial
            /// does nothing and the old flags are returned.
            /// </summary>
            public bool IsTourOpening(int eventId)
            {
                if (_eventId == eventId)
                {
                    return _isOpeningPlayFlag;
                }

                _eventId = eventId;
                LoadOpeningTutorial();
                return _isOpeningPlayFlag;
            }

            /// <summary>
            /// Sets the flag in memory only; Save writes it under KEY_TOUR_OPENING for this event.
            /// The tutorial flag is not reloaded, so after a change of event it keeps the value it
            /// held before.
            /// </summary>
            public void SetTourOpening(int eventId)
            {
                _isOpeningPlayFlag = true;
                _eventId = eventId;
            }

            /// <summary>
            /// Uses the same caching and switching rules as IsTourOpening and shares _eventId with
            /// it. Asking either question for a new id reloads both flags.
            /// </summary>
            public bool IsTourTutorial(int eventId)
            {
                if (_eventId == eventId)
                {
                    return _isTutorialPlayFlag;
                }

                _eventId = eventId;
                LoadOpeningTutorial();
                return _isTutorialPlayFlag;
            }

            /// <summary>
            /// Sets the flag in memory only, and Save writes it. The opening flag is not reloaded,
            /// so after a change of event it keeps the value it held before.
            /// </summary>
            public void SetTourTutorial(int eventId)
            {
                _isTutorialPlayFlag = true;
                _eventId = eventId;
            }

            /// <summary>
            /// Moves forward only from NONE and saves at once. Calls in any other state do nothing.
            /// </summary>
            public void SetTourMVReceive() {
                if (_mvNoticeState == (int)eTourMVNoticeStatus.NONE) {
                    _mvNoticeState = (int)eTourMVNoticeStatus.RECIEVE;
                    Save();
                }
            }

            /// <summary>
            /// Moves from RECIEVE to NOTICE and saves at once. A notice cannot be reached without a
            /// receive first.
            /// </summary>
            public void SetTourMVNotice() {
                if (_mvNoticeState == (int)eTourMVNoticeStatus.RECIEVE) {
                    _mvNoticeState = (int)eTourMVNoticeStatus.NOTICE;
                    Save();
                }
            }

            /// <summary>
            /// True only while the state is RECIEVE, that is, after SetTourMVReceive and before
            /// SetTourMVNotice.
            /// </summary>
            public bool IsCanMVReceive() {
                bool bool_receive = false;
                if (_mvNoticeState == (int)eTourMVNoticeStatus.RECIEVE) {
                    bool_receive = true;
                }
                return bool_receive;
            }

            /// <summary>
            /// Returns 0 for an index at or past the list count, which includes every index before
            /// Load has filled the list.
            /// </summary>
            public int GetSaveUnit(int index)
            {
                int result = 0;
                if(_saveUnitList.Count > index)
                {
                    result = _saveUnitList[index];
                }
                return result;
            }

            /// <summary>
            /// Changes the in-memory slot only, and an index at or past the count is ignored. Save
            /// writes the slot to KEY_SAVE_UNIT_{index}.
            /// </summary>
            public void SetSaveUnit(int index, int unitInt)
            {
                if(_saveUnitList.Count > index)
                {
                    _saveUnitList[index] = unitInt;
                }
            }

            /// <summary>
            /// Writes every cached setting, turning each bool into 0 or 1.
            /// </summary>
            public void Save()
            {
                SavedataManager.SetInt(KEY_TOUR_MUSIC_LEVEL_MIN, _muscisLevelMin);
                SavedataManager.SetInt(KEY_TOUR_MUSIC_LEVEL_MAX, _muscisLevelMax);
                SavedataManager.SetInt(KEY_TOUR_MV_NOTICE, _mvNoticeState);
                SavedataManager.SetInt(KEY_RECOMMEND_TYPE, _recommendType);

                if (_isResultPlayFlag)
                {
                    SavedataManager.SetInt(TOUR_RESULT_PLAY_FLAG, (int)eTourFlagType.TRUE);
                }
                else
                {
                    SavedataManager.SetInt(TOUR_RESULT_PLAY_FLAG, (int)eTourFlagType.FALSE);
                }

                if (_isMusicFlag) {
                    SavedataManager.SetInt(KEY_MUSIC_FLAG, (int)eTourFlagType.TRUE);
                } else {
                    SavedataManager.SetInt(KEY_MUSIC_FLAG, (int)eTourFlagType.FALSE);
                }

                if (_isUnitFlag) {
                    SavedataManager.SetInt(KEY_UNIT_FLAG, (int)eTourFlagType.TRUE);
                } else {
                    SavedataManager.SetInt(KEY_UNIT_FLAG, (int)eTourFlagType.FALSE);
                }

                if (_isResultFlag) {
                    SavedataManager.SetInt(KEY_RESULT_FLAG, (int)eTourFlagType.TRUE);
                } else {
                    SavedataManager.SetInt(KEY_RESULT_FLAG, (int)eTourFlagType.FALSE);
                }

                // Writes at most three slots, and only those the list actually holds.
                for (int i = 0; i < 3; i++) {
                    if (_saveUnitList.Count > i) {
                        SavedataManager.SetInt(string.Format(KEY_SAVE_UNIT, i), _saveUnitList[i]);
                    }
                }

                // The per-event keys include the id. For example, _eventId 12 writes
                // "TOUR_OPENING_ID_12" and "TOUR_TUTORIAL_ID_12". With no event loaded, nothing is
                // written for these flags.
                if (_eventId > 0)
                {
                    if (_isOpeningPlayFlag)
                    {
                        SavedataManager.SetInt(string.Format(KEY_TOUR_OPENING, _eventId), (int)eTourFlagType.TRUE);
                    }
                    else
                    {
                        SavedataManager.SetInt(string.Format(KEY_TOUR_OPENING, _eventId), (int)eTourFlagType.FALSE);
                    }

                    if (_isTutorialPlayFlag)
                    {
                        SavedataManager.SetInt(string.Format(KEY_TOUR_TUTORIAL, _eventId), (int)eTourFlagType.TRUE);
                    }
                    else
                    {
                        SavedataManager.SetInt(string.Format(KEY_TOUR_TUTORIAL, _eventId), (int)eTourFlagType.FALSE);
                    }
                }
            }

            /// <summary>
            /// Reads every setting back, using these defaults for missing keys: levels 0, MV state
            /// NONE, recommend type ALL, music and unit flags false, result flag true, unit slots
            /// 98.
            /// </summary>
            public void Load()
            {
                _muscisLevelMin = (ObscuredInt)SavedataManager.GetInt(KEY_TOUR_MUSIC_LEVEL_MIN, 0);
                _muscisLevelMax = (ObscuredInt)SavedataManager.GetInt(KEY_TOUR_MUSIC_LEVEL_MAX, 0);
                _mvNoticeState = SavedataManager.GetInt(KEY_TOUR_MV_NOTICE, 0);
                _recommendType = SavedataManager.GetInt(KEY_RECOMMEND_TYPE, (int)eTourRecommendType.ALL);

                int resultPlayFlag = SavedataManager.GetInt(TOUR_RESULT_PLAY_FLAG, 0);
                if (resultPlayFlag == (int)eTourFlagType.TRUE)
                {
                    _isResultPlayFlag = true;
                }
                else
                {
                    _isResultPlayFlag = false;
                }

                // Missing keys default to FALSE here, while ResultReset writes TRUE for the same
                // keys. Which value applies therefore depends on whether ResultReset has ever run.
                int musicFlag = SavedataManager.GetInt(KEY_MUSIC_FLAG, (int)eTourFlagType.FALSE);
                if(musicFlag == (int)eTourFlagType.TRUE)
                {
                    _isMusicFlag = true;
                }
                else
                {
                    _isMusicFlag = false;
                }

                int unitFlg = SavedataManager.GetInt(KEY_UNIT_FLAG, (int)eTourFlagType.FALSE);
                if(unitFlg == (int)eTourFlagType.TRUE)
                {
                    _isUnitFlag = true;
                }
                else
                {
                    _isUnitFlag = false;
                }

                // Unlike the other flags, this one defaults to TRUE when nothing is stored.
                int resultFlg = SavedataManager.GetInt(KEY_RESULT_FLAG, (int)eTourFlagType.TRUE);
                if (resultFlg == (int)eTourFlagType.TRUE)
                {
                    _isResultFlag = true;
                }
                else
                {
                    _isResultFlag = false;
                }

                // The list is cleared before refilling, so repeated loads keep exactly three
                // slots.
                _saveUnitList.Clear();
                for(int i = 0; i < 3; i++)
                {
                    int unit = SavedataManager.GetInt(string.Format(KEY_SAVE_UNIT, i), 98);
                    _saveUnitList.Add(unit);
                }

                // Reloads the opening and tutorial flags for the event id already cached, if there
                // is one.
                LoadOpeningTutorial();
            }

            /// <summary>
            /// Reads both per-event flags for _eventId. When the id is 0 or less, the in-memory
            /// flags are left unchanged.
            /// </summary>
            public void LoadOpeningTutorial(){
                if (_eventId > 0)
                {
                    int openingPlayFlag = SavedataManager.GetInt(string.Format(KEY_TOUR_OPENING, _eventId), 0);
                    if (openingPlayFlag == (int)eTourFlagType.TRUE)
                    {
                        _isOpeningPlayFlag = true;
                    }
                    else
                    {
                        _isOpeningPlayFlag = false;
                    }

                    int tutorialPlayFlag = SavedataManager.GetInt(string.Format(KEY_TOUR_TUTORIAL, _eventId), 0);
                    if (tutorialPlayFlag == (int)eTourFlagType.TRUE)
                    {
                        _isTutorialPlayFlag = true;
                    }
                    else
                    {
                        _isTutorialPlayFlag = false;
                    }
                }
            }

            /// <summary>
            /// The stored integers are FALSE = 0 and TRUE = 1. Any other stored number reads back
            /// as false.
            /// </summary>
            private enum eTourFlagType
            {
                FALSE,
                TRUE,
            }

            private enum eTourMVNoticeStatus
            {
                NONE,
                RECIEVE,
                NOTICE,
            }

            /// <summary>
            /// ALL = 0, which is also the default Load uses for the recommend type.
            /// </summary>
            private enum eTourRecommendType
            {
                ALL,
                MUSIC,
                UNIT,
            }

            private enum eTourStatus
            {
                NONE,
                ALREADY,
            }
        }

        public partial class MemberSortOrderData
        {
            /// <summary>
            /// Each string below is a storage key. Some values differ from their constant names,
            /// such as the "_KEY" suffix on several order keys and "LIST_ENTER" placed inside the
            /// enter keys. Data already saved is found only under these exact strings.
            /// </summary>
            private const string MEMBER_TRAINER_ORDER_KEY = "MEMBER_TRAINER_ORDER";
            private const string MEMBER_TRAINING_BASE_ORDER_KEY = "MEMBER_TRAINING_BASE_ORDER";
            private const string MEMBER_TRAINER_ATTRIBUTE_SORT_KEY = "MEMBER_TRAINER_ATTRIBUTE_SORT";
            private const string MEMBER_TRAINER_PARAMETER_SORT_KEY = "MEMBER_TRAINER_PARAMETER_SORT";
            private const string MEMBER_TRAINING_BASE_ATTRIBUTE_SORT_KEY = "MEMBER_TRAINING_BASE_ATTRIBUTE_SORT";
            private const string MEMBER_TRAINING_BASE_PARAMETER_SORT_KEY = "MEMBER_TRAINING_BASE_PARAMETER_SORT";

            private const string MEMBER_LIMIT_BASE_ORDER_KEY = "MEMBER_LIMIT_BASE_ORDER";
            private const string MEMBER_LIMIT_BASE_ATTRIBUTE_SORT_KEY = "MEMBER_LIMIT_BASE_ATTRIBUTE_SORT";
            private const string MEMBER_LIMIT_BASE_PARAMETER_SORT_KEY = "MEMBER_LIMIT_BASE_PARAMETER_SORT";

            private const string MEMBER_SELL_ORDER_KEY = "MEMBER_SELL_ORDER";
            private const string MEMBER_SELL_ATTRIBUTE_SORT_KEY = "MEMBER_SELL_ATTRIBUTE_SORT";
            private const string MEMBER_SELL_PARAMETER_SORT_KEY = "MEMBER_SELL_PARAMETER_SORT";

            private const string MEMBER_LIST_ORDER_KEY = "MEMBER_LIST_ORDER";
            private const string MEMBER_LIST_ATTRIBUTE_SORT_KEY = "MEMBER_LIST_ATTRIBUTE_SORT";
            private const string MEMBER_LIST_PARAMETER_SORT_KEY = "MEMBER_LIST_PARAMETER_SORT";

            private const string MEMBER_EDIT_ORDER_KEY = "MEMBER_EDIT_ORDER_KEY";
            private const string MEMBER_EDIT_ATTRIBUTE_SORT_KEY = "MEMBER_EDIT_ATTRIBUTE_SORT";
            private const string MEMBER_EDIT_PARAMETER_SORT_KEY = "MEMBER_EDIT_PARAMETER_SORT";

            private const string EVENT_EDIT_ORDER_KEY = "EVENT_EDIT_ORDER_KEY";
            private const string EVENT_EDIT_ATTRIBUTE_SORT_KEY = "EVENT_EDIT_ATTRIBUTE_SORT";
            private const string EVENT_EDIT_PARAMETER_SORT_KEY = "EVENT_EDIT_PARAMETER_SORT";

            private const string MEMBER_POTENTIAL_ORDER_KEY = "MEMBER_POTENTIAL_ORDER_KEY";
            private const string MEMBER_POTENTIAL_ATTRIBUTE_SORT_KEY = "MEMBER_POTENTIAL_ATTRIBUTE_SORT";
            private const string MEMBER_POTENTIAL_PARAMETER_SORT_KEY = "MEMBER_POTENTIAL_PARAMETER_SORT";
            private const string MEMBER_POTENTIAL_RELEASE_AVAILABLE_KEY = "MEMBER_POTENTIAL_RELEASE_AVAILABLE";

            private const string MEMBER_POTENTIAL_VOICE_KEY = "MEMBER_POTENTIAL_VOICE_KEY";
            private const string MEMBER_POTENTIAL_SELECT_BIRTH_KEY = "MEMBER_POTENTIAL_SELECT_BIRTH_KEY";
            private const string MEMBER_POTENTIAL_SELECT_AGE_KEY = "MEMBER_POTENTIAL_SELECT_AGE_KEY";
            private const string MEMBER_POTENTIAL_SELECT_HEIGHT_KEY = "MEMBER_POTENTIAL_SELECT_HEIGHT_KEY";
            private const string MEMBER_POTENTIAL_SELECT_BLOOD_KEY = "MEMBER_POTENTIAL_SELECT_BLOOD_KEY";
            private const string MEMBER_POTENTIAL_SELECT_B_KEY = "MEMBER_POTENTIAL_SELECT_B_KEY";
            private const string MEMBER_POTENTIAL_SELECT_W_KEY = "MEMBER_POTENTIAL_SELECT_W_KEY";
            private const string MEMBER_POTENTIAL_SELECT_H_KEY = "MEMBER_POTENTIAL_SELECT_H_KEY";

            private const string MEMBER_CARD_STORAGE_LIST_ORDER_KEY = "MEMBER_CARD_STORAGE_LIST_ORDER";
            private const string MEMBER_CARD_STORAGE_LIST_ATTRIBUTE_SORT_KEY = "MEMBER_CARD_STORAGE_LIST_ATTRIBUTE_SORT";
            private const string MEMBER_CARD_STORAGE_LIST_PARAMETER_SORT_KEY = "MEMBER_CARD_STORAGE_LIST_PARAMETER_SORT";

            private const string MEMBER_CARD_STORAGE_ENTER_LIST_ORDER_KEY = "MEMBER_CARD_STORAGE_ENTER_LIST_ORDER";
            private const string MEMBER_CARD_STORAGE_ENTER_LIST_ATTRIBUTE_SORT_KEY = "MEMBER_CARD_STORAGE_LIST_ENTER_ATTRIBUTE_SORT";
            private const string MEMBER_CARD_STORAGE_ENTER_LIST_PARAMETER_SORT_KEY = "MEMBER_CARD_STORAGE_LIST_ENTER_PARAMETER_SORT";

            private const string MEMBER_CARD_STORAGE_EXIT_LIST_ORDER_KEY = "MEMBER_CARD_STORAGE_EXIT_LIST_ORDER";
            private const string MEMBER_CARD_STORAGE_EXIT_LIST_ATTRIBUTE_SORT_KEY = "MEMBER_CARD_STORAGE_LIST_EXIT_ATTRIBUTE_SORT";
            private const string MEMBER_CARD_STORAGE_EXIT_LIST_PARAMETER_SORT_KEY = "MEMBER_CARD_STORAGE_LIST_EXIT_PARAMETER_SORT";

            private const string PROFILE_GUEST_EDIT_ORDER_KEY = "PROFILE_GUEST_EDIT_ORDER_KEY";
            private const string PROFILE_GUEST_EDIT_ATTRIBUTE_SORT_KEY = "PROFILE_GUEST_EDIT_ATTRIBUTE_SORT";
            private const string PROFILE_GUEST_EDIT_PARAMETER_SORT_KEY = "PROFILE_GUEST_EDIT_PARAMETER_SORT";

        }
    }
}
