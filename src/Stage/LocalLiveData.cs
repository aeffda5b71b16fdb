/*
 * Holds the state of one live play in obscured fields and converts it to and from per-key text for
 * the table named by TABLE_NAME, through the LocalDataBase overrides GetValueString and LoadValue.
 * Property setters and the Set/Reset helpers report each changed key through CheckUpdateList. The
 * key constants are also the case labels on both the write and read side, so a value round-trips
 * only if both switches handle its key. Scalar ints, enums and flags are stored XOR-masked by
 * GetAddCarryValue; floats, strings, arrays and lists are stored as plain text. Up to five party
 * members are kept in parallel slot-indexed arrays, filled from TempData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sqlite3Plugin;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
  //-----------------------------------------------------------------------------------
  /// <summary>
  /// ローカルライブ情報
  /// </summary>
  public class LocalLiveData : LocalDataBase
  {
    //-----------------------------------------------------------------------------------
    // 定数
    public const string TABLE_NAME = "live_local_data";
    /// <summary>
    /// Each key string below names one stored value. The same constant is the case label in
    /// GetValueString and in LoadValue, and LoadValue only recognises these exact strings. If a
    /// string's text is changed, anything saved under the old text falls into LoadValue's default
    /// branch and is silently dropped.
    /// </summary>
    private const string LIVEPLAY_STEP = "LIVEPLAY_STEP";
    private const string LIVEPLAY_LIVE_START_TOKEN = "LIVEPLAY_LIVE_START_TOKEN";
    private const string LIVEPLAY_LIVE_PLAY_MODE = "LIVEPLAY_LIVE_PLAY_MODE";
    private const string LIVEPLAY_LIVEID = "LIVEPLAY_LIVEID";
    private const string LIVEPLAY_LIVEDETAILID = "LIVEPLAY_LIVEDETAILID";
    /// <summary>
    /// The selected medley unit id is the only scalar given a field initializer. It is still reset
    /// to 0 by InitValue, and Reset leaves it untouched.
    /// </summary>
    private const string LIVEPLAY_MEDLEY_SELECTED_UNIT_ID = "LIVEPLAY_MEDLEY_SELECTED_UNIT_ID";
    private const string LIVEPLAY_EVENT_ID = "LIVEPLAY_EVENT_ID";
    private const string LIVEPLAY_EVENT_TYPE = "LIVEPLAY_EVENT_TYPE";
    private const string LIVEPLAY_SELECT_EVENT_ITEM_RATIO = "LIVEPLAY_SELECT_EVENT_ITEM_RATIO";
    private const string LIVEPLAY_SELECT_STAMINARATIO = "LIVEPLAY_SELECT_STAMINARATIO";
    private const string LIVEPLAY_SELECT_UNIT_ID = "LIVEPLAY_SELECT_UNIT_ID";
    private const string LIVEPLAY_SELECT_GUEST_ID = "LIVEPLAY_SELECT_GUEST_ID";
    private const string LIVEPLAY_SELECT_GUEST_NAME = "LIVEPLAY_SELECT_GUEST_NAME";
    private const string LIVEPLAY_SELECT_GUEST_RANK = "LIVEPLAY_SELECT_GUEST_RANK";
    private const string LIVEPLAY_SELECT_GUEST_EMBLEM_ID = "LIVEPLAY_SELECT_GUEST_EMBLEM_ID";
    private const string LIVEPLAY_SELECT_GUEST_LEVEL = "LIVEPLAY_SELECT_GUEST_LEVEL";
    private const string LIVEPLAY_SELECT_GUEST_FRIEND_FLAG = "LIVEPLAY_SELECT_GUEST_FRIEND_FLAG";
    private const string LIVEPLAY_SELECT_GUEST_SERIAL_ID = "LIVEPLAY_SELECT_GUEST_SERIAL_ID";
    private const string LIVEPLAY_SELECT_GUEST_CARD_ID = "LIVEPLAY_SELECT_GUEST_CARD_ID";
    private const string LIVEPLAY_SELECT_GUEST_CARD_EXP = "LIVEPLAY_SELECT_GUEST_CARD_EXP";
    private const string LIVEPLAY_SELECT_GUEST_CARD_STEP = "LIVEPLAY_SELECT_GUEST_CARD_STEP";
    private const string LIVEPLAY_SELECT_GUEST_CARD_LOVE = "LIVEPLAY_SELECT_GUEST_CARD_LOVE";
    private const string LIVEPLAY_SELECT_GUEST_CARD_SKILL_LEVEL = "LIVEPLAY_SELECT_GUEST_CARD_SKILL_LEVEL";
    /// <summary>
    /// The four guest potential keys hold vocal, dance, visual and life in that order. This matches
    /// the order SavePartyPlayData uses for party members, where they are read from potential[0] to
    /// potential[3].
    /// </summary>
    private const string LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VOCAL = "LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VOCAL";
    private const string LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_DANCE = "LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_DANCE";
    private const string LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VISUAL = "LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VISUAL";
    private const string LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_LIFE = "LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_LIFE";
    /// <summary>
    /// The five judgement counters are plain ints saved through the masked path. They are zeroed
    /// together by ResetScore and by Reset.
    /// </summary>
    private const string LIVEPLAY_MISS = "LIVEPLAY_MISS";
    private const string LIVEPLAY_BAD = "LIVEPLAY_BAD";
    private const string LIVEPLAY_NICE = "LIVEPLAY_NICE";
    private const string LIVEPLAY_GREAT = "LIVEPLAY_GREAT";
    private const string LIVEPLAY_PERFECT = "LIVEPLAY_PERFECT";
    /// <summary>
    /// Music time and invincible time are the only float values. They are written with
    /// StringBuilder.Append(float) and read back with float.Parse, without masking.
    /// </summary>
    private const string LIVEPLAY_MUSIC_TIME = "LIVEPLAY_MUSIC_TIME";
    private const string LIVEPLAY_INVINCIBLE_TIME = "LIVEPLAY_INVINCIBLE_TIME";
    private const string LIVEPLAY_COMBO = "LIVEPLAY_COMBO";
    private const string LIVEPLAY_NOW_COMBO = "LIVEPLAY_NOW_COMBO";
    /// <summary>
    /// The continue hash is stored as the raw string. Unlike the numeric values, it is never passed
    /// through GetAddCarryValue.
    /// </summary>
    private const string LIVEPLAY_CONTINUE_HASH = "LIVEPLAY_CONTINUE_HASH";
    private const string LIVEPLAY_SUCCESS_CONTINUE = "LIVEPLAY_SUCCESS_CONTINUE";
    private const string LIVEPLAY_SCORE = "LIVEPLAY_SCORE";
    /// <summary>
    /// This key stores the whole SAVE_TAP_ID_NUM-slot tap history as one comma-separated value. It
    /// is not one entry per note.
    /// </summary>
    private const string LIVEPLAY_TAP_NOTE_ID = "LIVEPLAY_TAP_NOTE_ID";
    private const string LIVEPLAY_HAKOYURE = "LIVEPLAY_HAKOYURE";
    private const string LIVEPLAY_HAKOYURE_VALUE = "LIVEPLAY_HAKOYURE_VALUE";
    private const string LIVEPLAY_MEDLEY_MAX_COMBO = "LIVEPLAY_MEDLEY_MAX_COMBO";
    private const string LIVEPLAY_MEDLEY_LOT_NUM = "LIVEPLAY_MEDLEY_LOT_NUM";
    private const string LIVEPLAY_LIFE = "LIVEPLAY_LIFE";
    private const string LIVEPLAY_LIFE_MAX = "LIVEPLAY_LIFE_MAX";
    private const string LIVEPLAY_NOTES_NUMBER = "LIVEPLAY_NOTES_NUMBER";
    private const string LIVEPLAY_MEDLEY_RETIRE_FLAG = "LIVEPLAY_MEDLEY_RETIRE_FLAG";
    private const string LIVEPLAY_TENTION = "LIVEPLAY_TENTION";
    private const string LIVEPLAY_MEDLEY_STEP = "LIVEPLAY_MEDLEY_STEP";
    private const string LIVEPLAY_MEDLEY_IS_SELECTED_GROOVE = "LIVEPLAY_MEDLEY_IS_SELECTED_GROOVE";
    private const string LIVEPLAY_SELECT_DIFFICULTY = "LIVEPLAY_SELECT_DIFFICULTY";
    private const string LIVEPLAY_MEDLEY_TOTAL_NOTES = "LIVEPLAY_MEDLEY_TOTAL_NOTES";
    private const string LIVEPLAY_MEDLEY_SRANK_SCORE = "LIVEPLAY_MEDLEY_SRANK_SCORE";
    private const string LIVEPLAY_MEDLEY_MAX_HAKOYURE = "LIVEPLAY_MEDLEY_MAX_HAKOYURE";
    private const string LIVEPLAY_MEDLEY_TYPE = "LIVEPLAY_MEDLEY_TYPE";
    /// <summary>
    /// The three medley/supporter list keys store variable-length lists as comma-separated text. On
    /// load, an empty or unparsable value becomes an empty list, except for the supporter list,
    /// which LoadValue fills with SAVE_TAP_ID_NUM zeros instead.
    /// </summary>
    private const string LIVEPLAY_MEDLEY_UNIT_MEMBER_SERIAL_ID = "LIVEPLAY_MEDLEY_UNIT_MEMBER_SERIAL_ID";
    private const string LIVEPLAY_MEDLEY_UNIT_MEMBER_CARD_ID = "LIVEPLAY_MEDLEY_UNIT_MEMBER_CARD_ID";
    private const string LIVEPLAY_SUPPORTER_MEMBER_SERIAL_ID = "LIVEPLAY_SUPPORTER_MEMBER_SERIAL_ID";
    private const string LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_1 = "LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_1";
    private const string LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_2 = "LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_2";
    private const string LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_3 = "LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_3";
    private const string LIVEPLAY_MEDLEY_VOCAL_BONUS_PERCENT = "LIVEPLAY_MEDLEY_VOCAL_BONUS_PERCENT";
    private const string LIVEPLAY_MEDLEY_DANCE_BONUS_PERCENT = "LIVEPLAY_MEDLEY_DANCE_BONUS_PERCENT";
    private const string LIVEPLAY_MEDLEY_VISUAL_BONUS_PERCENT = "LIVEPLAY_MEDLEY_VISUAL_BONUS_PERCENT";
    private const string LIVEPLAY_NODE_STEP = "LIVEPLAY_NODE_STEP";
    private const string LIVEPLAY_SINGLE_PLAYED_FLAG = "LIVEPLAY_SINGLE_PLAYED_FLAG";
    private const string LIVEPLAY_IS_SAVE_ERROR = "LIVEPLAY_IS_SAVE_ERROR";
    /// <summary>
    /// Every PARTY_PLAY_ key except the last stores a five-entry comma-separated array, one entry
    /// per party slot. Slot index i in every array refers to the same member.
    /// </summary>
    private const string PARTY_PLAY_VIEWER_ID = "PARTY_PLAY_VIEWER_ID";
    private const string PARTY_PLAY_USER_NAME = "PARTY_PLAY_USER_NAME";
    private const string PARTY_PLAY_USER_LEVEL = "PARTY_PLAY_USER_LEVEL";
    private const string PARTY_PLAY_USER_RANK = "PARTY_PLAY_USER_RANK";
    private const string PARTY_PLAY_CARD_SERIAL_ID = "PARTY_PLAY_CARD_SERIAL_ID";
    private const string PARTY_PLAY_SCORE = "PARTY_PLAY_SCORE";
    private const string PARTY_PLAY_COMBO = "PARTY_PLAY_COMBO";
    private const string PARTY_PLAY_MAX_COMBO = "PARTY_PLAY_MAX_COMBO";
    private const string PARTY_PLAY_EVENT_POINT = "PARTY_PLAY_EVENT_POINT";
    private const string PARTY_PLAY_EMBLEM_ID = "PARTY_PLAY_EMBLEM_ID";
    private const string PARTY_PLAY_COSTUME_ID = "PARTY_PLAY_COSTUME_ID";
    private const string PARTY_PLAY_IS_FRIEND = "PARTY_PLAY_IS_FRIEND";
    private const string PARTY_PLAY_USER_STATUS = "PARTY_PLAY_USER_STATUS";
    private const string PARTY_PLAY_IS_HOST = "PARTY_PLAY_IS_HOST";
    private const string PARTY_PLAY_ROOM_VOCAL = "PARTY_PLAY_ROOM_VOCAL";
    private const string PARTY_PLAY_ROOM_DANCE = "PARTY_PLAY_ROOM_DANCE";
    private const string PARTY_PLAY_ROOM_VISUAL = "PARTY_PLAY_ROOM_VISUAL";
    private const string PARTY_PLAY_CARD_ID = "PARTY_PLAY_CARD_ID";
    private const string PARTY_PLAY_CARD_EXP = "PARTY_PLAY_CARD_EXP";
    private const string PARTY_PLAY_CARD_STEP = "PARTY_PLAY_CARD_STEP";
    private const string PARTY_PLAY_CARD_LOVE = "PARTY_PLAY_CARD_LOVE";
    private const string PARTY_PLAY_CARD_SKILL_LEVEL = "PARTY_PLAY_CARD_SKILL_LEVEL";
    private const string PARTY_PLAY_CARD_POTENTIAL_VOCAL = "PARTY_PLAY_CARD_POTENTIAL_VOCAL";
    private const string PARTY_PLAY_CARD_POTENTIAL_DANCE = "PARTY_PLAY_CARD_POTENTIAL_DANCE";
    private const string PARTY_PLAY_CARD_POTENTIAL_VISUAL = "PARTY_PLAY_CARD_POTENTIAL_VISUAL";
    private const string PARTY_PLAY_CARD_POTENTIAL_LIFE = "PARTY_PLAY_CARD_POTENTIAL_LIFE";
    /// <summary>
    /// This party key stores a variable-length list, unlike the fixed five-slot arrays above it. It
    /// is filled only by SetPartyUnitMemberCardId.
    /// </summary>
    private const string PARTY_PLAY_UNIT_CARD_ID = "PARTY_PLAY_UNIT_CARD_ID";
    /// <summary>
    /// Length of the tap-note history ring used by SetLastTapNoteId and IsContainsTapNoteId.
    /// LoadValue and SetSupporterMemberSerialId also use it as the zero-fill length for the
    /// supporter serial list, so changing it alters both behaviours.
    /// </summary>
    private const int SAVE_TAP_ID_NUM = 10;

    //-----------------------------------------------------------------------------------
    // private変数
    private LocalData.LivePlayData.eStep _step;
    /// <summary>
    /// The scalar fields use the Anti-Cheat Toolkit obscured types, which keep values encoded in
    /// memory. Code that needs the raw value, for formatting or comparison, casts to int, float,
    /// bool or string first.
    /// </summary>
    private ObscuredInt _liveStartToken;
    private ObscuredInt _livePlayMode;
    private ObscuredInt _liveId;
    private ObscuredInt _liveDetailId;
    private ObscuredInt _eventId;
    private ObscuredInt _eventType;
    private ObscuredInt _selectEventItemRatio;
    private ObscuredInt _selectStaminaRatio;
    private ObscuredInt _selectUnitId;
    private ObscuredInt _selectGuestId;
    /// <summary>
    /// The guest name is kept as an ObscuredString and saved verbatim. Only the numeric guest
    /// fields go through the XOR mask.
    /// </summary>
    private ObscuredString _selectGuestName;
    private ObscuredInt _selectGuestRank;
    private ObscuredInt _selectGuestEmblemId;
    private ObscuredInt _selectGuestLevel;
    private ObscuredInt _selectGuestFriendFlag;
    private ObscuredInt _selectGuestSerialId;
    private ObscuredInt _selectGuestCardId;
    private ObscuredInt _selectGuestCardExp;
    private ObscuredInt _selectGuestCardStep;
    private ObscuredInt _selectGuestCardLove;
    private ObscuredInt _selectGuestCardSkilLevel;
    private ObscuredInt _selectGuestCardPotentialVocal;
    private ObscuredInt _selectGuestCardPotentialDance;
    private ObscuredInt _selectGuestCardPotentialVisual;
    private ObscuredInt _selectGuestCardPotentialLife;
    private ObscuredInt _miss;
    private ObscuredInt _bad;
    private ObscuredInt _nice;
    private ObscuredInt _great;
    private ObscuredInt _perfect;
    private ObscuredFloat _playMusicTime;
    private ObscuredFloat _invincibleMusicTime;
    private ObscuredInt _combo;
    private ObscuredInt _nowCombo;
    private ObscuredString _continueHash;
    private ObscuredBool _isSuccessContinue;
    private ObscuredInt _score;
    private ObscuredInt _hakoyure;
    private ObscuredInt _hakoyureValue;
    private ObscuredInt _medleyMaxCombo;
    private ObscuredInt _medleyLotNum;
    private ObscuredInt _life;
    private ObscuredInt _lifeMax;
    private ObscuredInt _notesNumber;
    private ObscuredInt _medleyRetireFlag;
    private ObscuredInt _tention;
    private ObscuredInt _medleyStep;
    /// <summary>
    /// This field is an int used as a flag, not a bool, so it is saved and loaded exactly like any
    /// other masked int. Its value is not constrained to 0 or 1 by this class.
    /// </summary>
    private ObscuredInt _isMedleySelectedGroove;
    private ObscuredInt _selectDifficulty;
    private ObscuredInt _medleyTotalNotes;
    private ObscuredInt _medleySRankScore;
    private ObscuredInt _medleyMaxHakoyure;
    private ObscuredInt _medleyType;
    private ObscuredInt _medleyLiveDetailId1;
    private ObscuredInt _medleyLiveDetailId2;
    private ObscuredInt _medleyLiveDetailId3;
    private ObscuredInt _medleyVocalBonusPercent;
    private ObscuredInt _medleyDanceBonusPercent;
    private ObscuredInt _medleyVisualBonusPercent;
    /// <summary>
    /// Both enum fields, _step and _nodeStep, are saved by casting to int and masking. They are
    /// loaded by unmasking and casting back, so the enum's numeric values are what persist.
    /// </summary>
    private LocalData.LivePlayData.eNodeStep _nodeStep;
    private ObscuredBool _isPartySinglePlayed;
    private ObscuredInt _selectedMedleyUnitId = 0;
    /// <summary>
    /// Tap history with the newest note id at index 0. InitValue replaces this array with a new
    /// one, so a reference obtained earlier through tapNoteIdArray stops tracking the field after
    /// InitValue runs.
    /// </summary>
    private ObscuredInt[] _tapNoteIdArray = new ObscuredInt[ SAVE_TAP_ID_NUM ];
    /// <summary>
    /// These lists have no setter and are replaced by InitValue but cleared in place by Reset.
    /// Changing them through their getters does not report the key; the Set...MemberSerialId/CardId
    /// methods do.
    /// </summary>
    private List<ObscuredInt> _medleyUnitMemberSerialIdList = new List<ObscuredInt>();
    private List<ObscuredInt> _medleyUnitMemberCardIdList = new List<ObscuredInt>();
    private List<ObscuredInt> _supporterMemberSerialIdList = new List<ObscuredInt>();
    /// <summary>
    /// The party arrays are all sized 5. InitPartyValue, GetLoadPartyUserStatus and
    /// SavePartyUserStatus all loop to a hard-coded 5, and SavePartyPlayData indexes by member
    /// position, so a position outside 0 to 4 throws IndexOutOfRangeException.
    /// </summary>
    private ObscuredInt[] _partyViewerIdArray = new ObscuredInt[ 5 ];
    private ObscuredString[] _partyUserNameArray = new ObscuredString[ 5 ];
    private ObscuredInt[] _partyUserLevelArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyUserRankArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyUserCardSerialIdArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyScoreArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyComboArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyMaxComboArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyEventPointArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyEmblemIdArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCostumeIdArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyIsFriendArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyUserStatusArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyIsHostArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyRoomVocalArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyRoomDanceArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyRoomVisualArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardIdArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardExpArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardStepArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardLoveArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardSkillLevelArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardPotentialVocalArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardPotentialDanceArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardPotentialVisualArray = new ObscuredInt[ 5 ];
    private ObscuredInt[] _partyCardPotentialLifeArray = new ObscuredInt[ 5 ];
    /// <summary>
    /// Party unit card ids have no fixed length, unlike the slot arrays. InitPartyValue replaces
    /// this list with a new empty one each time it runs.
    /// </summary>
    private List<ObscuredInt> _partyMemberLiveUnitIdList = new List<ObscuredInt>();
    /// <summary>
    /// Maps true to 1 and false to 0. Bool values are saved through the same masked int path, and
    /// party friend/host flags are stored in int arrays.
    /// </summary>
    private Func<bool, int> fnBToI = ( bool bValue ) => { return bValue ? 1 : 0; };

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public LocalLiveData( DBProxy db ) : base( db, TABLE_NAME )
    {
      // The base constructor already receives db along with TABLE_NAME. This line assigns the same
      // proxy to the dbProxy member a second time.
      this.dbProxy = db;
    }

    //-----------------------------------------------------------------------------------
    // public変数
    private StringBuilder _updateTextBuilder;
    /// <summary>
    /// A single builder shared by GetValueString and the SetIntArray, SetStringArray and SetIntList
    /// helpers. The helpers append to whatever GetValueString has started, which is why they return
    /// nothing.
    /// </summary>
    public StringBuilder updateTextBuilder
    {
      get
      {
        // The builder is created on first use, so merely constructing this object allocates no
        // buffer.
        if ( this._updateTextBuilder == null ) {
          this._updateTextBuilder = new StringBuilder();
        }
        return this._updateTextBuilder;
      }
    }

    //-----------------------------------------------------------------------------------
    public LocalData.LivePlayData.eStep step {
      // All scalar properties follow one pattern: the getter returns the field as is, and the
      // setter reports its key through CheckUpdateList before storing. The key is reported even
      // when the new value equals the old one.
      get { return this._step; }
      set { this.CheckUpdateList( LIVEPLAY_STEP ); this._step = value; }
    }

    public ObscuredInt liveStartToken {
      get { return this._liveStartToken; }
      set { this.CheckUpdateList( LIVEPLAY_LIVE_START_TOKEN ); this._liveStartToken = value; }
    }
    public ObscuredInt livePlayMode {
      get { return this._livePlayMode; }
      set { this.CheckUpdateList( LIVEPLAY_LIVE_PLAY_MODE ); this._livePlayMode = value; }
    }
    public ObscuredInt liveId {
      get { return this._liveId; }
      set { this.CheckUpdateList( LIVEPLAY_LIVEID ); this._liveId = value; }
    }
    public ObscuredInt liveDetailId {
      get { return this._liveDetailId; }
      set { this.CheckUpdateList( LIVEPLAY_LIVEDETAILID ); this._liveDetailId = value; }
    }
    public ObscuredInt selectedMedleyUnitId {
      get { return this._selectedMedleyUnitId; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_SELECTED_UNIT_ID ); this._selectedMedleyUnitId = value; }
    }
    public ObscuredInt eventId {
      get { return this._eventId; }
      set { this.CheckUpdateList( LIVEPLAY_EVENT_ID ); this._eventId = value; }
    }
    public ObscuredInt eventType {
      get { return this._eventType; }
      set { this.CheckUpdateList( LIVEPLAY_EVENT_TYPE ); this._eventType = value; }
    }
    public ObscuredInt selectEventItemRatio {
      get { return this._selectEventItemRatio; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_EVENT_ITEM_RATIO ); this._selectEventItemRatio = value; }
    }
    public ObscuredInt selectStaminaRatio {
      get { return this._selectStaminaRatio; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_STAMINARATIO ); this._selectStaminaRatio = value; }
    }
    public ObscuredInt selectUnitId {
      get { return this._selectUnitId; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_UNIT_ID ); this._selectUnitId = value; }
    }
    public ObscuredInt selectGuestId {
      get { return this._selectGuestId; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_ID ); this._selectGuestId = value; }
    }
    public ObscuredString selectGuestName {
      get { return this._selectGuestName; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_NAME ); this._selectGuestName = value; }
    }
    public ObscuredInt selectGuestRank {
      get { return this._selectGuestRank; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_RANK ); this._selectGuestRank = value; }
    }
    //--
    public ObscuredInt selectGuestEmblemId {
      get { return this._selectGuestEmblemId; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_EMBLEM_ID ); this._selectGuestEmblemId = value; }
    }
    public ObscuredInt selectGuestLevel {
      get { return this._selectGuestLevel; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_LEVEL ); this._selectGuestLevel = value; }
    }
    public ObscuredInt selectGuestFriendFlag {
      get { return this._selectGuestFriendFlag; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_FRIEND_FLAG ); this._selectGuestFriendFlag = value; }
    }
    public ObscuredInt selectGuestSerialId {
      get { return this._selectGuestSerialId; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_SERIAL_ID ); this._selectGuestSerialId = value; }
    }
    public ObscuredInt selectGuestCardId {
      get { return this._selectGuestCardId; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_ID ); this._selectGuestCardId = value; }
    }
    public ObscuredInt selectGuestCardExp {
      get { return this._selectGuestCardExp; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_EXP ); this._selectGuestCardExp = value; }
    }
    public ObscuredInt selectGuestCardStep {
      get { return this._selectGuestCardStep; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_STEP ); this._selectGuestCardStep = value; }
    }
    public ObscuredInt selectGuestCardLove {
      get { return this._selectGuestCardLove; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_LOVE ); this._selectGuestCardLove = value; }
    }
    public ObscuredInt selectGuestCardSkilLevel {
      get { return this._selectGuestCardSkilLevel; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_SKILL_LEVEL ); this._selectGuestCardSkilLevel = value; }
    }
    public ObscuredInt selectGuestCardPotentialVocal {
      get { return this._selectGuestCardPotentialVocal; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VOCAL ); this._selectGuestCardPotentialVocal = value; }
    }
    public ObscuredInt selectGuestCardPotentialDance {
      get { return this._selectGuestCardPotentialDance; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_DANCE ); this._selectGuestCardPotentialDance = value; }
    }
    public ObscuredInt selectGuestCardPotentialVisual {
      get { return this._selectGuestCardPotentialVisual; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VISUAL ); this._selectGuestCardPotentialVisual = value; }
    }
    public ObscuredInt selectGuestCardPotentialLife {
      get { return this._selectGuestCardPotentialLife; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_LIFE ); this._selectGuestCardPotentialLife = value; }
    }
    //--
    public ObscuredInt miss {
      get { return this._miss; }
      set { this.CheckUpdateList( LIVEPLAY_MISS ); this._miss = value; }
    }
    public ObscuredInt bad {
      get { return this._bad; }
      set { this.CheckUpdateList( LIVEPLAY_BAD ); this._bad = value; }
    }
    public ObscuredInt nice {
      get { return this._nice; }
      set { this.CheckUpdateList( LIVEPLAY_NICE ); this._nice = value; }
    }
    public ObscuredInt great {
      get { return this._great; }
      set { this.CheckUpdateList( LIVEPLAY_GREAT ); this._great = value; }
    }
    public ObscuredInt perfect {
      get { return this._perfect; }
      set { this.CheckUpdateList( LIVEPLAY_PERFECT ); this._perfect = value; }
    }
    public ObscuredFloat playMusicTime {
      get { return this._playMusicTime; }
      set { this.CheckUpdateList( LIVEPLAY_MUSIC_TIME ); this._playMusicTime = value; }
    }
    public ObscuredFloat invincibleMusicTime {
      get { return this._invincibleMusicTime; }
      set { this.CheckUpdateList( LIVEPLAY_INVINCIBLE_TIME ); this._invincibleMusicTime = value; }
    }
    public ObscuredInt combo {
      get { return this._combo; }
      set { this.CheckUpdateList( LIVEPLAY_COMBO ); this._combo = value; }
    }
    public ObscuredInt nowCombo {
      get { return this._nowCombo; }
      set { this.CheckUpdateList( LIVEPLAY_NOW_COMBO ); this._nowCombo = value; }
    }
    public ObscuredString continueHash {
      get { return this._continueHash; }
      set { this.CheckUpdateList( LIVEPLAY_CONTINUE_HASH ); this._continueHash = value; }
    }
    public ObscuredBool isSuccessContinue {
      get { return this._isSuccessContinue; }
      set { this.CheckUpdateList( LIVEPLAY_SUCCESS_CONTINUE ); this._isSuccessContinue = value; }
    }
    public ObscuredInt score {
      get { return this._score; }
      set { this.CheckUpdateList( LIVEPLAY_SCORE ); this._score = value; }
    }
    /// <summary>
    /// Returns the live array itself, with no setter. Writing an element through it does not report
    /// LIVEPLAY_TAP_NOTE_ID; SetLastTapNoteId, ResetScore and Reset report the key themselves after
    /// changing the array.
    /// </summary>
    public ObscuredInt[] tapNoteIdArray { get { return this._tapNoteIdArray; } }
    public ObscuredInt hakoyure {
      get { return this._hakoyure; }
      set { this.CheckUpdateList( LIVEPLAY_HAKOYURE ); this._hakoyure = value; }
    }
    public ObscuredInt hakoyureValue {
      get { return this._hakoyureValue; }
      set { this.CheckUpdateList( LIVEPLAY_HAKOYURE_VALUE ); this._hakoyureValue = value; }
    }
    public ObscuredInt medleyMaxCombo {
      get { return this._medleyMaxCombo; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_MAX_COMBO ); this._medleyMaxCombo = value; }
    }
    public ObscuredInt medleyLotNum {
      get { return this._medleyLotNum; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_LOT_NUM ); this._medleyLotNum = value; }
    }
    public ObscuredInt life {
      get { return this._life; }
      set { this.CheckUpdateList( LIVEPLAY_LIFE ); this._life = value; }
    }
    public ObscuredInt lifeMax {
      get { return this._lifeMax; }
      set { this.CheckUpdateList( LIVEPLAY_LIFE_MAX ); this._lifeMax = value; }
    }
    public ObscuredInt notesNumber {
      get { return this._notesNumber; }
      set { this.CheckUpdateList( LIVEPLAY_NOTES_NUMBER ); this._notesNumber = value; }
    }
    public ObscuredInt medleyRetireFlag {
      get { return this._medleyRetireFlag; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_RETIRE_FLAG ); this._medleyRetireFlag = value; }
    }
    public ObscuredInt tention {
      get { return this._tention; }
      set { this.CheckUpdateList( LIVEPLAY_TENTION ); this._tention = value; }
    }
    public ObscuredInt medleyStep {
      get { return this._medleyStep; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_STEP ); this._medleyStep = value; }
    }
    public ObscuredInt isMedleySelectedGroove {
      get { return this._isMedleySelectedGroove; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_IS_SELECTED_GROOVE ); this._isMedleySelectedGroove = value; }
    }
    public ObscuredInt selectDifficulty {
      get { return this._selectDifficulty; }
      set { this.CheckUpdateList( LIVEPLAY_SELECT_DIFFICULTY ); this._selectDifficulty = value; }
    }
    public ObscuredInt medleyTotalNotes {
      get { return this._medleyTotalNotes; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_TOTAL_NOTES ); this._medleyTotalNotes = value; }
    }
    public ObscuredInt medleySRankScore {
      get { return this._medleySRankScore; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_SRANK_SCORE ); this._medleySRankScore = value; }
    }
    public ObscuredInt medleyMaxHakoyure {
      get { return this._medleyMaxHakoyure; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_MAX_HAKOYURE ); this._medleyMaxHakoyure = value; }
    }
    public ObscuredInt medleyType {
      get { return this._medleyType; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_TYPE ); this._medleyType = value; }
    }
    /// <summary>
    /// These three getters hand out the owned lists. Changes made through them are not reported, so
    /// callers that need them saved use SetMedleyUnitMemberSerialId, SetMedleyUnitMemberCardId or
    /// SetSupporterMemberSerialId.
    /// </summary>
    public List<ObscuredInt> medleyUnitMemberSerialIdList { get { return this._medleyUnitMemberSerialIdList; } }
    public List<ObscuredInt> medleyUnitMemberCardIdList { get { return this._medleyUnitMemberCardIdList; } }
    public List<ObscuredInt> supporterMemberSerialIdList { get { return this._supporterMemberSerialIdList; } }
    public ObscuredInt medleyLiveDetailId1 {
      get { return this._medleyLiveDetailId1; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_1 ); this._medleyLiveDetailId1 = value; }
    }
    public ObscuredInt medleyLiveDetailId2 {
      get { return this._medleyLiveDetailId2; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_2 ); this._medleyLiveDetailId2 = value; }
    }
    public ObscuredInt medleyLiveDetailId3 {
      get { return this._medleyLiveDetailId3; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_3 ); this._medleyLiveDetailId3 = value; }
    }
    public ObscuredInt medleyVocalBonusPercent {
      get { return this._medleyVocalBonusPercent; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_VOCAL_BONUS_PERCENT ); this._medleyVocalBonusPercent = value; }
    }
    public ObscuredInt medleyDanceBonusPercent {
      get { return this._medleyDanceBonusPercent; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_DANCE_BONUS_PERCENT ); this._medleyDanceBonusPercent = value; }
    }
    public ObscuredInt medleyVisualBonusPercent {
      get { return this._medleyVisualBonusPercent; }
      set { this.CheckUpdateList( LIVEPLAY_MEDLEY_VISUAL_BONUS_PERCENT ); this._medleyVisualBonusPercent = value; }
    }
    public LocalData.LivePlayData.eNodeStep nodeStep {
      get { return this._nodeStep; }
      set { this.CheckUpdateList( LIVEPLAY_NODE_STEP ); this._nodeStep = value; }
    }
    public ObscuredBool isPartySinglePlayed {
      get { return this._isPartySinglePlayed; }
      set { this.CheckUpdateList( LIVEPLAY_SINGLE_PLAYED_FLAG ); this._isPartySinglePlayed = value; }
    }
    /// <summary>
    /// The party arrays are exposed directly for reading and writing by slot. Only
    /// SavePartyPlayData, SavePartyScoreResultData, SavePartyUserStatus and ResetPartyPlayData
    /// report the party keys.
    /// </summary>
    public ObscuredInt[] partyViewerIdArray { get { return this._partyViewerIdArray; } }
    public ObscuredString[] partyUserNameArray { get { return this._partyUserNameArray; } }
    public ObscuredInt[] partyUserLevelArray { get { return this._partyUserLevelArray; } }
    public ObscuredInt[] partyUserRankArray { get { return this._partyUserRankArray; } }
    public ObscuredInt[] partyUserCardSerialIdArray { get { return this._partyUserCardSerialIdArray; } }
    public ObscuredInt[] partyScoreArray { get { return this._partyScoreArray; } }
    public ObscuredInt[] partyComboArray { get { return this._partyComboArray; } }
    public ObscuredInt[] partyMaxComboArray { get { return this._partyMaxComboArray; } }
    public ObscuredInt[] partyEventPointArray { get { return this._partyEventPointArray; } }
    public ObscuredInt[] partyEmblemIdArray { get { return this._partyEmblemIdArray; } }
    public ObscuredInt[] partyCostumeIdArray { get { return this._partyCostumeIdArray; } }
    public ObscuredInt[] partyIsFriendArray { get { return this._partyIsFriendArray; } }
    public ObscuredInt[] partyUserStatusArray { get { return this._partyUserStatusArray; } }
    public ObscuredInt[] partyIsHostArray { get { return this._partyIsHostArray; } }
    public ObscuredInt[] partyRoomVocalArray { get { return this._partyRoomVocalArray; } }
    public ObscuredInt[] partyRoomDanceArray { get { return this._partyRoomDanceArray; } }
    public ObscuredInt[] partyRoomVisualArray { get { return this._partyRoomVisualArray; } }
    public ObscuredInt[] partyCardIdArray { get { return this._partyCardIdArray; } }
    public ObscuredInt[] partyCardExpArray { get { return this._partyCardExpArray; } }
    public ObscuredInt[] partyCardStepArray { get { return this._partyCardStepArray; } }
    public ObscuredInt[] partyCardLoveArray { get { return this._partyCardLoveArray; } }
    public ObscuredInt[] partyCardSkillLevelArray { get { return this._partyCardSkillLevelArray; } }
    public ObscuredInt[] partyCardPotentialVocalArray { get { return this._partyCardPotentialVocalArray; } }
    public ObscuredInt[] partyCardPotentialDanceArray { get { return this._partyCardPotentialDanceArray; } }
    public ObscuredInt[] partyCardPotentialVisualArray { get { return this._partyCardPotentialVisualArray; } }
    public ObscuredInt[] partyCardPotentialLifeArray { get { return this._partyCardPotentialLifeArray; } }
    public List<ObscuredInt> partyMemberLiveUnitIdList { get { return this._partyMemberLiveUnitIdList; } }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// ライブ初期化.
    /// </summary>
    public override void InitValue()
    {
      // InitValue writes the backing fields directly, so unlike Reset it reports no key through
      // CheckUpdateList and does not call Save. It only sets the in-memory starting state.
      this._step = LocalData.LivePlayData.eStep.None;
      this._liveStartToken = 0;
      this._livePlayMode = 0;
      this._liveId = 0;
      this._liveDetailId = 0;
      this._selectedMedleyUnitId = 0;
      this._eventId = 0;
      this._eventType = 0;
      this._selectEventItemRatio = 0;
      this._selectStaminaRatio = 0;
      this._selectUnitId = 0;
      this._selectGuestId = 0;
      this._selectGuestName = string.Empty;
      this._selectGuestRank = 0;
      // The guest emblem starts at this fixed non-zero id rather than 0. Reset does not touch the
      // emblem, so whatever InitValue or LoadValue set stays until a setter changes it.
      this._selectGuestEmblemId = 1000001;
      this._selectGuestLevel = 0;
      this._selectGuestFriendFlag = 0;
      this._selectGuestSerialId = 0;
      this._selectGuestCardId = 0;
      this._selectGuestCardExp = 0;
      this._selectGuestCardStep = 0;
      this._selectGuestCardLove = 0;
      this._selectGuestCardSkilLevel = 0;
      this._selectGuestCardPotentialVocal = 0;
      this._selectGuestCardPotentialDance = 0;
      this._selectGuestCardPotentialVisual = 0;
      this._selectGuestCardPotentialLife = 0;
      this._miss = 0;
      this._bad = 0;
      this._nice = 0;
      this._great = 0;
      this._perfect = 0;
      this._playMusicTime = 0.0f;
      this._invincibleMusicTime = 0.0f;
      this._combo = 0;
      this._nowCombo = 0;
      this._continueHash = string.Empty;
      this._isSuccessContinue = false;
      this._score = 0;
      // The tap array is allocated anew and then zeroed element by element. ObscuredInt is a
      // struct, so the new array's elements start at its default value before the loop writes 0.
      this._tapNoteIdArray = new ObscuredInt[SAVE_TAP_ID_NUM];
      for ( int i = 0; i < this._tapNoteIdArray.Length; i++ ) {
        this._tapNoteIdArray[ i ] = 0;
      }
      this._hakoyure = 0;
      this._hakoyureValue = 0;
      this._medleyMaxCombo = 0;
      this._medleyLotNum = 0;
      this._life = 0;
      this._lifeMax = 0;
      this._notesNumber = 0;
      this._medleyRetireFlag = 0;
      this._tention = 0;
      this._medleyStep = 0;
      this._isMedleySelectedGroove = 0;
      this._selectDifficulty = 0;
      this._medleyTotalNotes = 0;
      this._medleySRankScore = 0;
      this._medleyMaxHakoyure = 0;
      this._medleyType = 0;
      // The three lists are replaced rather than cleared. References obtained earlier through the
      // list getters keep pointing at the old lists.
      this._medleyUnitMemberSerialIdList = new List<ObscuredInt>();
      this._medleyUnitMemberCardIdList = new List<ObscuredInt>();
      this._supporterMemberSerialIdList = new List<ObscuredInt>();
      this._medleyLiveDetailId1 = 0;
      this._medleyLiveDetailId2 = 0;
      this._medleyLiveDetailId3 = 0;
      this._medleyVocalBonusPercent = 0;
      this._medleyDanceBonusPercent = 0;
      this._medleyVisualBonusPercent = 0;
      this._nodeStep = LocalData.LivePlayData.eNodeStep.None;
      this._isPartySinglePlayed = false;
      // Party state is reset by the shared helper, so InitValue and ResetPartyPlayData start the
      // party slots from identical values.
      this.InitPartyValue();
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// マルチライブ初期化.
    /// </summary>
    private void InitPartyValue()
    {
      // Party arrays are zeroed in place, so the array objects, and any references handed out by
      // the party getters, survive. Names become string.Empty, not null, so SetStringArray never
      // appends a null entry after initialisation.
      for ( int i = 0; i < 5; i++ ) {
        this._partyViewerIdArray[ i ] = 0;
        this._partyUserNameArray[ i ] = string.Empty;
        this._partyUserLevelArray[ i ] = 0;
        this._partyUserRankArray[ i ] = 0;
        this._partyUserCardSerialIdArray[ i ] = 0;
        this._partyScoreArray[ i ] = 0;
        this._partyComboArray[ i ] = 0;
        this._partyMaxComboArray[ i ] = 0;
        this._partyEventPointArray[ i ] = 0;
        this._partyEmblemIdArray[ i ] = 0;
        this._partyCostumeIdArray[ i ] = 0;
        this._partyIsFriendArray[ i ] = 0;
        this._partyUserStatusArray[ i ] = 0;
        this._partyIsHostArray[ i ] = 0;
        this._partyRoomVocalArray[ i ] = 0;
        this._partyRoomDanceArray[ i ] = 0;
        this._partyRoomVisualArray[ i ] = 0;
        this._partyCardIdArray[ i ] = 0;
        this._partyCardExpArray[ i ] = 0;
        this._partyCardStepArray[ i ] = 0;
        this._partyCardLoveArray[ i ] = 0;
        this._partyCardSkillLevelArray[ i ] = 0;
        this._partyCardPotentialVocalArray[ i ] = 0;
        this._partyCardPotentialDanceArray[ i ] = 0;
        this._partyCardPotentialVisualArray[ i ] = 0;
        this._partyCardPotentialLifeArray[ i ] = 0;
      }
      // The unit card id list, by contrast, is replaced with a new empty list. Earlier references
      // from partyMemberLiveUnitIdList are detached.
      this._partyMemberLiveUnitIdList = new List<ObscuredInt>();
    }

    #region ローカルStatus保存
    //-----------------------------------------------------------------------------------
    /// <summary>
    /// 保存に失敗しているか.
    /// </summary>
    public override bool CheckErrorSave()
    {
      // When IsInstanceEmpty reports no LocalData instance, the method returns true without
      // reading or changing any flag.
      if ( SingletonMonoBehaviour<LocalData>.IsInstanceEmpty() ) {
        return true;
      }
      LocalData.LivePlayData LiveData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
      // The save-error flag lives on LocalData.LivePlayData, not on this object. It is cleared and
      // saved before returning true, so a recorded failure is reported by one call and the next
      // call returns false unless OnSaveError runs again.
      if ( LiveData.isSaveError ) {
        LiveData.isSaveError = false;
        LiveData.Save();
        return true;
      }
      return false;
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// 保存エラー処理.
    /// </summary>
    public override void OnSaveError()
    {
      // Records a failed save by setting the flag on LocalData.LivePlayData and saving that object
      // straight away, so CheckErrorSave can see the flag later. The method reads
      // LocalData.instance without the IsInstanceEmpty check that CheckErrorSave makes.
      LocalData.LivePlayData LiveData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
      LiveData.isSaveError = true;
      LiveData.Save();
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// 文字の取得.
    /// </summary>
    /// <returns>The value string.</returns>
    /// <param name="key">Key.</param>
    public override ObscuredString GetValueString( string key )
    {
      // Resetting Length to 0 empties the shared builder, so each call starts from nothing. The
      // result is copied out by ToString at the end before any later call reuses the buffer.
      this.updateTextBuilder.Length = 0;
      switch ( key ) {
        case LIVEPLAY_STEP:
          // Ints and enums pass through GetAddCarryValue before formatting, so the stored text is
          // the decimal form of the masked value. For example, a step of 0 is written as the mask
          // constant itself.
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._step ) );
          break;
        case LIVEPLAY_LIVE_START_TOKEN:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._liveStartToken ) );
          break;
        case LIVEPLAY_LIVE_PLAY_MODE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._livePlayMode ) );
          break;
        case LIVEPLAY_LIVEID:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._liveId ) );
          break;
        case LIVEPLAY_LIVEDETAILID:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._liveDetailId ) );
          break;
        case LIVEPLAY_MEDLEY_SELECTED_UNIT_ID:
          this.updateTextBuilder.Append( this.GetAddCarryValue((int)this._selectedMedleyUnitId) );
          break;
        case LIVEPLAY_EVENT_ID:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._eventId ) );
          break;
        case LIVEPLAY_EVENT_TYPE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._eventType ) );
          break;
        case LIVEPLAY_SELECT_EVENT_ITEM_RATIO:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectEventItemRatio ) );
          break;
        case LIVEPLAY_SELECT_STAMINARATIO:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectStaminaRatio ) );
          break;
        case LIVEPLAY_SELECT_UNIT_ID:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectUnitId ) );
          break;
        case LIVEPLAY_SELECT_GUEST_ID:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestId ) );
          break;
        case LIVEPLAY_SELECT_GUEST_NAME:
          // Strings are appended unmasked. LoadValue assigns the text straight back for this key
          // and for LIVEPLAY_CONTINUE_HASH.
          this.updateTextBuilder.Append( (string)this._selectGuestName );
          break;
        case LIVEPLAY_SELECT_GUEST_RANK:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestRank ) );
          break;
        //--
        case LIVEPLAY_SELECT_GUEST_EMBLEM_ID:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestEmblemId ) );
          break;
        case LIVEPLAY_SELECT_GUEST_LEVEL:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestLevel ) );
          break;
        case LIVEPLAY_SELECT_GUEST_FRIEND_FLAG:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestFriendFlag ) );
          break;
        case LIVEPLAY_SELECT_GUEST_SERIAL_ID:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestSerialId ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_ID:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardId ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_EXP:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardExp ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_STEP:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardStep ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_LOVE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardLove ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_SKILL_LEVEL:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardSkilLevel ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VOCAL:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardPotentialVocal ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_DANCE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardPotentialDance ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VISUAL:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardPotentialVisual ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_LIFE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectGuestCardPotentialLife ) );
          break;
        //--
        case LIVEPLAY_MISS:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._miss ) );
          break;
        case LIVEPLAY_BAD:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._bad ) );
          break;
        case LIVEPLAY_NICE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._nice ) );
          break;
        case LIVEPLAY_GREAT:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._great ) );
          break;
        case LIVEPLAY_PERFECT:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._perfect ) );
          break;
        case LIVEPLAY_MUSIC_TIME:
          // Float values skip the mask and are appended with StringBuilder.Append(float).
          // LoadValue parses them back with float.Parse.
          this.updateTextBuilder.Append( ( float )this._playMusicTime );
          break;
        case LIVEPLAY_INVINCIBLE_TIME:
          this.updateTextBuilder.Append( ( float )this._invincibleMusicTime );
          break;
        case LIVEPLAY_COMBO:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._combo ) );
          break;
        case LIVEPLAY_NOW_COMBO:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._nowCombo ) );
          break;
        case LIVEPLAY_CONTINUE_HASH:
          this.updateTextBuilder.Append( (string)this._continueHash );
          break;
        case LIVEPLAY_SUCCESS_CONTINUE:
          // The bool is first turned into 1 or 0 by fnBToI and then masked. LoadValue unmasks it
          // and treats only 1 as true.
          this.updateTextBuilder.Append( this.GetAddCarryValue( this.fnBToI((bool)this._isSuccessContinue) ) );
          break;
        case LIVEPLAY_SCORE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._score ) );
          break;
        case LIVEPLAY_TAP_NOTE_ID:
          // Array and list keys delegate to the helpers, which append comma-joined plain decimals.
          // Unlike the scalar ints, these values are not masked.
          this.SetIntArray( this._tapNoteIdArray );
          break;
        case LIVEPLAY_HAKOYURE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._hakoyure ) );
          break;
        case LIVEPLAY_HAKOYURE_VALUE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._hakoyureValue ) );
          break;
        case LIVEPLAY_MEDLEY_MAX_COMBO:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyMaxCombo ) );
          break;
        case LIVEPLAY_MEDLEY_LOT_NUM:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyLotNum ) );
          break;
        case LIVEPLAY_LIFE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._life ) );
          break;
        case LIVEPLAY_LIFE_MAX:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._lifeMax ) );
          break;
        case LIVEPLAY_NOTES_NUMBER:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._notesNumber ) );
          break;
        case LIVEPLAY_MEDLEY_RETIRE_FLAG:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyRetireFlag ) );
          break;
        case LIVEPLAY_TENTION:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._tention ) );
          break;
        case LIVEPLAY_MEDLEY_STEP:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyStep ) );
          break;
        case LIVEPLAY_MEDLEY_IS_SELECTED_GROOVE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._isMedleySelectedGroove ) );
          break;
        case LIVEPLAY_SELECT_DIFFICULTY:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._selectDifficulty ) );
          break;
        case LIVEPLAY_MEDLEY_TOTAL_NOTES:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyTotalNotes ) );
          break;
        case LIVEPLAY_MEDLEY_SRANK_SCORE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleySRankScore ) );
          break;
        case LIVEPLAY_MEDLEY_MAX_HAKOYURE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyMaxHakoyure ) );
          break;
        case LIVEPLAY_MEDLEY_TYPE:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyType ) );
          break;
        case LIVEPLAY_MEDLEY_UNIT_MEMBER_SERIAL_ID:
          // The three medley/supporter lists are written with however many entries they currently
          // hold. An empty list produces an empty string.
          this.SetIntList( this._medleyUnitMemberSerialIdList );
          break;
        case LIVEPLAY_MEDLEY_UNIT_MEMBER_CARD_ID:
          this.SetIntList( this._medleyUnitMemberCardIdList );
          break;
        case LIVEPLAY_SUPPORTER_MEMBER_SERIAL_ID:
          this.SetIntList( this._supporterMemberSerialIdList );
          break;
        case LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_1:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyLiveDetailId1 ) );
          break;
        case LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_2:
          this.updateTextBuilder.Append( this.GetAddCarryValue( (int)this._medleyLiveDetailId2 ) );
          break;
        case LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_3:
          this.updateTextBuilder.Append( this.GetAddCarryValue( ( int )this._medleyLiveDetailId3 ) );
          break;
        case LIVEPLAY_MEDLEY_VOCAL_BONUS_PERCENT:
          this.updateTextBuilder.Append( this.GetAddCarryValue( ( int )this._medleyVocalBonusPercent ) );
          break;
        case LIVEPLAY_MEDLEY_DANCE_BONUS_PERCENT:
          this.updateTextBuilder.Append( this.GetAddCarryValue( ( int )this._medleyDanceBonusPercent ) );
          break;
        case LIVEPLAY_MEDLEY_VISUAL_BONUS_PERCENT:
          this.updateTextBuilder.Append( this.GetAddCarryValue( ( int )this._medleyVisualBonusPercent ) );
          break;
        case LIVEPLAY_NODE_STEP:
          this.updateTextBuilder.Append( this.GetAddCarryValue( ( int )this._nodeStep ) );
          break;
        case LIVEPLAY_SINGLE_PLAYED_FLAG:
          this.updateTextBuilder.Append( this.GetAddCarryValue( this.fnBToI( ( bool )this._isPartySinglePlayed ) ) );
          break;
        // Each party array is written as five comma-separated entries in slot order, for example
        // "0,0,0,0,0" after InitPartyValue.
        case PARTY_PLAY_VIEWER_ID:
          this.SetIntArray( this._partyViewerIdArray );
          break;
        case PARTY_PLAY_USER_NAME:
          // Party names use the string helper. Each entry is written verbatim, with a comma after
          // it, before the trailing comma is removed.
          this.SetStringArray( this._partyUserNameArray );
          break;
        case PARTY_PLAY_USER_LEVEL:
          this.SetIntArray( this._partyUserLevelArray );
          break;
        case PARTY_PLAY_USER_RANK:
          this.SetIntArray( this._partyUserRankArray );
          break;
        case PARTY_PLAY_CARD_SERIAL_ID:
          this.SetIntArray( this._partyUserCardSerialIdArray );
          break;
        case PARTY_PLAY_SCORE:
          this.SetIntArray( this._partyScoreArray );
          break;
        case PARTY_PLAY_COMBO:
          this.SetIntArray( this._partyComboArray );
          break;
        case PARTY_PLAY_MAX_COMBO:
          this.SetIntArray( this._partyMaxComboArray );
          break;
        case PARTY_PLAY_EVENT_POINT:
          this.SetIntArray( this._partyEventPointArray );
          break;
        case PARTY_PLAY_EMBLEM_ID:
          this.SetIntArray( this._partyEmblemIdArray );
          break;
        case PARTY_PLAY_COSTUME_ID:
          this.SetIntArray( this._partyCostumeIdArray );
          break;
        case PARTY_PLAY_IS_FRIEND:
          this.SetIntArray( this._partyIsFriendArray );
          break;
        case PARTY_PLAY_USER_STATUS:
          this.SetIntArray( this._partyUserStatusArray );
          break;
        case PARTY_PLAY_IS_HOST:
          this.SetIntArray( this._partyIsHostArray );
          break;
        case PARTY_PLAY_ROOM_VOCAL:
          this.SetIntArray( this._partyRoomVocalArray );
          break;
        case PARTY_PLAY_ROOM_DANCE:
          this.SetIntArray( this._partyRoomDanceArray );
          break;
        case PARTY_PLAY_ROOM_VISUAL:
          this.SetIntArray( this._partyRoomVisualArray );
          break;
        case PARTY_PLAY_CARD_ID:
          this.SetIntArray( this._partyCardIdArray );
          break;
        case PARTY_PLAY_CARD_EXP:
          this.SetIntArray( this._partyCardExpArray );
          break;
        case PARTY_PLAY_CARD_STEP:
          this.SetIntArray( this._partyCardStepArray );
          break;
        case PARTY_PLAY_CARD_LOVE:
          this.SetIntArray( this._partyCardLoveArray );
          break;
        case PARTY_PLAY_CARD_SKILL_LEVEL:
          this.SetIntArray( this._partyCardSkillLevelArray );
          break;
        case PARTY_PLAY_CARD_POTENTIAL_VOCAL:
          this.SetIntArray( this._partyCardPotentialVocalArray );
          break;
        case PARTY_PLAY_CARD_POTENTIAL_DANCE:
          this.SetIntArray( this._partyCardPotentialDanceArray );
          break;
        case PARTY_PLAY_CARD_POTENTIAL_VISUAL:
          this.SetIntArray( this._partyCardPotentialVisualArray );
          break;
        case PARTY_PLAY_CARD_POTENTIAL_LIFE:
          this.SetIntArray( this._partyCardPotentialLifeArray );
          break;
        case PARTY_PLAY_UNIT_CARD_ID:
          this.SetIntList( this._partyMemberLiveUnitIdList );
          break;
        // An unrecognised key appends nothing, so the method returns an empty string for it.
        default:
          break;
      }
      // The builder's text is copied into a new ObscuredString. Later calls that reset or append
      // to the builder do not change this returned value.
      return (ObscuredString)this.updateTextBuilder.ToString();
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// オブジェクト型int配列を文字列化する.
    /// </summary>
    /// <param name="intArray">Int array.</param>
    private void SetIntArray( ObscuredInt[] intArray )
    {
      // Each element is formatted with ObscuredInt.ToString and followed by a comma. For example,
      // [1, 2, 3] becomes "1,2,3," before the trailing-comma step.
      for ( int i = 0; i < intArray.Length; i++ ) {
        this.updateTextBuilder.Append( intArray[ i ].ToString() );
        this.updateTextBuilder.Append( "," );
      }
      // Only a non-empty array has a trailing comma to remove. For length 0 the builder is left
      // untouched, so removing here unconditionally would cut a character that is not there.
      if ( intArray.Length > 0 ) {
        this.updateTextBuilder.Remove( this.updateTextBuilder.Length - 1, 1 );     //最後の「，」（カンマ）を消す.
      }
    }

    /// <summary>
    /// Works like SetIntArray for names, casting each ObscuredString to string. Two names "A" and
    /// "B" with three empty slots produce "A,B,,,".
    /// </summary>
    private void SetStringArray( ObscuredString[] stringArray )
    {
      for ( int i = 0; i < stringArray.Length; i++ ) {
        this.updateTextBuilder.Append( (string)stringArray[ i ] );
        this.updateTextBuilder.Append( "," );
      }
      if ( stringArray.Length > 0 ) {
        this.updateTextBuilder.Remove( this.updateTextBuilder.Length - 1, 1 );     //最後の「，」（カンマ）を消す.
      }
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// オブジェクト型intリストを文字列化する.
    /// </summary>
    /// <param name="intList">Int list.</param>
    private void SetIntList( List<ObscuredInt> intList )
    {
      // Works like SetIntArray but bounded by the list's Count. With no entries, the key's text is
      // empty.
      for ( int i = 0; i < intList.Count; i++ ) {
        this.updateTextBuilder.Append( intList[ i ].ToString() );
        this.updateTextBuilder.Append( "," );
      }
      if ( intList.Count > 0 ) {
        this.updateTextBuilder.Remove( this.updateTextBuilder.Length - 1, 1 );     //最後の「，」（カンマ）を消す.
      }
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// Load value.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="key">Key.</param>
    public override void LoadValue( string key, string value )
    {
      // Each case reverses the matching GetValueString branch. Scalar int cases call int.Parse
      // directly, so a non-numeric or empty value throws here; only the array and list helpers
      // catch parse failures.
      switch ( key ) {
        case LIVEPLAY_STEP:
          // The parsed number is XORed again with the same mask, which restores the original value
          // because XOR with a fixed value is its own inverse. It is then cast back to the enum.
          this._step = (LocalData.LivePlayData.eStep)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_LIVE_START_TOKEN:
          this._liveStartToken = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_LIVE_PLAY_MODE:
          this._livePlayMode = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_LIVEID:
          this._liveId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_LIVEDETAILID:
          this._liveDetailId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_SELECTED_UNIT_ID:
          this._selectedMedleyUnitId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_EVENT_ID:
          this._eventId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_EVENT_TYPE:
          this._eventType = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_EVENT_ITEM_RATIO:
          this._selectEventItemRatio = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_STAMINARATIO:
          this._selectStaminaRatio = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_UNIT_ID:
          this._selectUnitId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_ID:
          this._selectGuestId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_NAME:
          // String values are assigned directly, so an empty stored value yields string.Empty
          // rather than an error.
          this._selectGuestName = (ObscuredString)value;
          break;
        case LIVEPLAY_SELECT_GUEST_RANK:
          this._selectGuestRank = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        //--
        case LIVEPLAY_SELECT_GUEST_EMBLEM_ID:
          this._selectGuestEmblemId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_LEVEL:
          this._selectGuestLevel = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_FRIEND_FLAG:
          this._selectGuestFriendFlag = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_SERIAL_ID:
          this._selectGuestSerialId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_ID:
          this._selectGuestCardId = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_EXP:
          this._selectGuestCardExp = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_STEP:
          this._selectGuestCardStep = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_LOVE:
          this._selectGuestCardLove = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_SKILL_LEVEL:
          this._selectGuestCardSkilLevel = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VOCAL:
          this._selectGuestCardPotentialVocal = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_DANCE:
          this._selectGuestCardPotentialDance = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_VISUAL:
          this._selectGuestCardPotentialVisual = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_GUEST_CARD_POTENTIAL_LIFE:
          this._selectGuestCardPotentialLife = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        //--
        case LIVEPLAY_MISS:
          this._miss = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_BAD:
          this._bad = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_NICE:
          this._nice = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_GREAT:
          this._great = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_PERFECT:
          this._perfect = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MUSIC_TIME:
          // No masking on this path, matching the float branch of GetValueString.
          this._playMusicTime = (ObscuredFloat)float.Parse( value );
          break;
        case LIVEPLAY_INVINCIBLE_TIME:
          this._invincibleMusicTime = (ObscuredFloat)float.Parse( value );
          break;
        case LIVEPLAY_COMBO:
          this._combo = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_NOW_COMBO:
          this._nowCombo = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_CONTINUE_HASH:
          this._continueHash = (ObscuredString)value;
          break;
        case LIVEPLAY_SUCCESS_CONTINUE:
          // The value is unmasked and compared with 1. Any other number, including a corrupted
          // one, loads as false.
          this._isSuccessContinue = (ObscuredBool)( this.GetAddCarryValue( int.Parse( value ) ) == 1 );
          break;
        case LIVEPLAY_SCORE:
          this._score = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_TAP_NOTE_ID:
          // The tap history is filled in place into its fixed ten slots. Missing entries become 0,
          // and extra entries beyond ten are ignored.
          this.SetLoadStringToIntArray( value, ref this._tapNoteIdArray );
          break;
        case LIVEPLAY_HAKOYURE:
          this._hakoyure = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_HAKOYURE_VALUE:
          this._hakoyureValue = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_MAX_COMBO:
          this._medleyMaxCombo = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_LOT_NUM:
          this._medleyLotNum = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_LIFE:
          this._life = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_LIFE_MAX:
          this._lifeMax = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_NOTES_NUMBER:
          this._notesNumber = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_RETIRE_FLAG:
          this._medleyRetireFlag = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_TENTION:
          this._tention = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_STEP:
          this._medleyStep = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_IS_SELECTED_GROOVE:
          this._isMedleySelectedGroove = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SELECT_DIFFICULTY:
          this._selectDifficulty = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_TOTAL_NOTES:
          this._medleyTotalNotes = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_SRANK_SCORE:
          this._medleySRankScore = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_MAX_HAKOYURE:
          this._medleyMaxHakoyure = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_TYPE:
          this._medleyType = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_UNIT_MEMBER_SERIAL_ID:
          // The medley lists get no maxLength, so an empty or unparsable value leaves them empty.
          this.SetLoadStringToIntList( value, ref this._medleyUnitMemberSerialIdList );
          break;
        case LIVEPLAY_MEDLEY_UNIT_MEMBER_CARD_ID:
          this.SetLoadStringToIntList( value, ref this._medleyUnitMemberCardIdList );
          break;
        case LIVEPLAY_SUPPORTER_MEMBER_SERIAL_ID:
          // The supporter list passes SAVE_TAP_ID_NUM as maxLength, so if parsing fails it is
          // rebuilt as that many zeros rather than left empty.
          this.SetLoadStringToIntList( value, ref this._supporterMemberSerialIdList, SAVE_TAP_ID_NUM );
          break;
        case LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_1:
          this._medleyLiveDetailId1 = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_2:
          this._medleyLiveDetailId2 = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_LIVE_DETAIL_ID_3:
          this._medleyLiveDetailId3 = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_VOCAL_BONUS_PERCENT:
          this._medleyVocalBonusPercent = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_DANCE_BONUS_PERCENT:
          this._medleyDanceBonusPercent = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_MEDLEY_VISUAL_BONUS_PERCENT:
          this._medleyVisualBonusPercent = (ObscuredInt)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_NODE_STEP:
          this._nodeStep = (LocalData.LivePlayData.eNodeStep)this.GetAddCarryValue( int.Parse( value ) );
          break;
        case LIVEPLAY_SINGLE_PLAYED_FLAG:
          // A save that holds an empty value for this key reads as false.
          this._isPartySinglePlayed = (ObscuredBool)( value != string.Empty && this.GetAddCarryValue( int.Parse( value ) ) == 1 );
          break;
        case PARTY_PLAY_VIEWER_ID:
          // Party arrays are filled in place through the array helper. Each of the five slots
          // takes the token at its position or 0.
          this.SetLoadStringToIntArray( value, ref this._partyViewerIdArray );
          break;
        case PARTY_PLAY_USER_NAME:
          // Names are split on commas into the five slots; slots with no token get string.Empty.
          this.SetLoadStringToStringArray( value, ref this._partyUserNameArray );
          break;
        case PARTY_PLAY_USER_LEVEL:
          this.SetLoadStringToIntArray( value, ref this._partyUserLevelArray );
          break;
        case PARTY_PLAY_USER_RANK:
          this.SetLoadStringToIntArray( value, ref this._partyUserRankArray );
          break;
        case PARTY_PLAY_CARD_SERIAL_ID:
          this.SetLoadStringToIntArray( value, ref this._partyUserCardSerialIdArray );
          break;
        case PARTY_PLAY_SCORE:
          this.SetLoadStringToIntArray( value, ref this._partyScoreArray );
          break;
        case PARTY_PLAY_COMBO:
          this.SetLoadStringToIntArray( value, ref this._partyComboArray );
          break;
        case PARTY_PLAY_MAX_COMBO:
          this.SetLoadStringToIntArray( value, ref this._partyMaxComboArray );
          break;
        case PARTY_PLAY_EVENT_POINT:
          this.SetLoadStringToIntArray( value, ref this._partyEventPointArray );
          break;
        case PARTY_PLAY_EMBLEM_ID:
          this.SetLoadStringToIntArray( value, ref this._partyEmblemIdArray );
          break;
        case PARTY_PLAY_COSTUME_ID:
          this.SetLoadStringToIntArray( value, ref this._partyCostumeIdArray );
          break;
        case PARTY_PLAY_IS_FRIEND:
          this.SetLoadStringToIntArray( value, ref this._partyIsFriendArray );
          break;
        case PARTY_PLAY_USER_STATUS:
          this.SetLoadStringToIntArray( value, ref this._partyUserStatusArray );
          break;
        case PARTY_PLAY_IS_HOST:
          this.SetLoadStringToIntArray( value, ref this._partyIsHostArray );
          break;
        case PARTY_PLAY_ROOM_VOCAL:
          this.SetLoadStringToIntArray( value, ref this._partyRoomVocalArray );
          break;
        case PARTY_PLAY_ROOM_DANCE:
          this.SetLoadStringToIntArray( value, ref this._partyRoomDanceArray );
          break;
        case PARTY_PLAY_ROOM_VISUAL:
          this.SetLoadStringToIntArray( value, ref this._partyRoomVisualArray );
          break;
        case PARTY_PLAY_CARD_ID:
          this.SetLoadStringToIntArray( value, ref this._partyCardIdArray );
          break;
        case PARTY_PLAY_CARD_EXP:
          this.SetLoadStringToIntArray( value, ref this._partyCardExpArray );
          break;
        case PARTY_PLAY_CARD_STEP:
          this.SetLoadStringToIntArray( value, ref this._partyCardStepArray );
          break;
        case PARTY_PLAY_CARD_LOVE:
          this.SetLoadStringToIntArray( value, ref this._partyCardLoveArray );
          break;
        case PARTY_PLAY_CARD_SKILL_LEVEL:
          this.SetLoadStringToIntArray( value, ref this._partyCardSkillLevelArray );
          break;
        case PARTY_PLAY_CARD_POTENTIAL_VOCAL:
          this.SetLoadStringToIntArray( value, ref this._partyCardPotentialVocalArray );
          break;
        case PARTY_PLAY_CARD_POTENTIAL_DANCE:
          this.SetLoadStringToIntArray( value, ref this._partyCardPotentialDanceArray );
          break;
        case PARTY_PLAY_CARD_POTENTIAL_VISUAL:
          this.SetLoadStringToIntArray( value, ref this._partyCardPotentialVisualArray );
          break;
        case PARTY_PLAY_CARD_POTENTIAL_LIFE:
          this.SetLoadStringToIntArray( value, ref this._partyCardPotentialLifeArray );
          break;
        case PARTY_PLAY_UNIT_CARD_ID:
          this.SetLoadStringToIntList( value, ref this._partyMemberLiveUnitIdList );
          break;
        default:
          break;
      }
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// マルチプレイゲストの装備を反映させる.
    /// </summary>
    public void LoadPartyPlayData()
    {
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// マルチユーザーの状態取得
    /// </summary>
    /// <returns>The load party user status.</returns>
    public Dictionary<int, int> GetLoadPartyUserStatus()
    {
      // The first pass maps each non-zero viewer id to the slot index where it first appears. A 0
      // marks an empty slot and is skipped. If the same id occupies two slots, ContainsKey keeps
      // the lower index.
      Dictionary<int, int> viewerStatusDic = new Dictionary<int, int>();
      for ( int i = 0; i < 5; i++ ) {
        int viewerId = ( int )this._partyViewerIdArray[ i ];
        if ( viewerId == 0 ) {
          continue;
        }
        int index = i;
        if ( viewerStatusDic.ContainsKey( viewerId ) == false ) {
          viewerStatusDic.Add( viewerId, index );
        }
      }
      // The second pass reads the status stored at each mapped slot. For example, with viewer 42
      // in slot 2 and _partyUserStatusArray[2] == 3, the result holds 42 → 3. Empty slots
      // contribute nothing, so the map may have fewer than five entries.
      Dictionary<int, int> result = new Dictionary<int, int>();
      foreach ( KeyValuePair<int, int> obj in viewerStatusDic ) {
        int viewerId = obj.Key;
        int index = viewerStatusDic[viewerId];
        int status = ( int )this._partyUserStatusArray[ index ];
        if ( result.ContainsKey( viewerId ) == false ) {
          result.Add( viewerId, status );
        }
      }
      return result;
    }
    #endregion

    #region 読み込みヘルパ
    //-----------------------------------------------------------------------------------
    /// <summary>
    /// 文字配列化されたものをオブジェクト型intリストに変換する.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="setList">Set list.</param>
    private void SetLoadStringToIntList( string value, ref List<ObscuredInt> setList, int maxLength = 0 )
    {
      // The list is cleared before parsing, so a load never appends to old contents. On exception,
      // whatever was partly added is discarded by the catch block.
      string[] splitValue = value.Split( ',' );
      int splitLength = splitValue.Length;
      setList.Clear();
      // int.Parse throws on any empty or non-numeric token, including the single "" token produced
      // by splitting an empty string. That case lands in the catch below.
      try {
        for ( int i = 0; i < splitLength; i++ ) {
          setList.Add( ( ObscuredInt )( int.Parse( splitValue[ i ] ) ) );
        }
        int currentAddNum = setList.Count;
        if ( maxLength > 0 ) {
          for ( int i = 0; i < maxLength; i++ ) {
            if ( i > currentAddNum ) {
              setList.Add( ( ObscuredInt )0 );
            }
          }
        }
      } catch ( Exception ) {
        // On failure the list ends up empty when maxLength is 0, or holds exactly maxLength zeros
        // otherwise.
        setList.Clear();
        if ( maxLength > 0 ) {
          for ( int i = 0; i < maxLength; i++ ) {
            setList.Add( ( ObscuredInt )0 );
          }
        }
      }
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// 文字配列化されたものをオブジェクト型int配列に変換する.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="setArray">Set array.</param>
    private void SetLoadStringToIntArray( string value, ref ObscuredInt[] setArray )
    {
      // The array keeps its length regardless of the input, and its elements are overwritten in
      // place. The ref modifier is not needed for that, since the array reference is never
      // replaced.
      string[] splitValue = value.Split( ',' );
      int splitLength = splitValue.Length;
      try {
        // Tokens map to slots by position. For example, "7,8" loaded into a five-slot array gives
        // [7, 8, 0, 0, 0], and a sixth token would be ignored.
        for ( int i = 0; i < setArray.Length; i++ ) {
          if ( i < splitLength ) {
            setArray[ i ] = (ObscuredInt)( int.Parse( splitValue[ i ] ) );
          } else {
            setArray[ i ] = ( ObscuredInt )0;
          }
        }
      } catch ( Exception ) {
        // A single bad token zeroes the whole array, including slots already parsed. For example,
        // "7,x,9" loads as all zeros, and so does an empty string.
        for ( int i = 0; i < setArray.Length; i++ ) {
          setArray[ i ] = ( ObscuredInt )0;
        }
      }
    }

    private void SetLoadStringToStringArray( string value, ref ObscuredString[] setArray )
    {
      // Same slot rules as the int version, but without parsing. An empty input gives an empty
      // first slot and string.Empty in the rest.
      string[] splitValue = value.Split( ',' );
      int splitLength = splitValue.Length;
      try {
        for ( int i = 0; i < setArray.Length; i++ ) {
          if ( i < splitLength ) {
            setArray[ i ] = ( ObscuredString )splitValue[ i ];
          } else {
            setArray[ i ] = ( ObscuredString )string.Empty;
          }
        }
      } catch ( Exception ) {
        for ( int i = 0; i < setArray.Length; i++ ) {
          setArray[ i ] = ( ObscuredString )string.Empty;
        }
      }
    }
    //-----------------------------------------------------------------------------------
    /// <summary>
    /// 文字列からの数値化が可能なデータに変換する.
    /// </summary>
    /// <param name="value">現在のセーブ値.</param>
    /// <returns>調整された値.</returns>
    private int GetAddCarryValue( int value )
    {
      // Masks a value by XOR with a fixed constant. The same call both encodes and decodes, since
      // applying it twice returns the input: for any x, GetAddCarryValue(GetAddCarryValue(x)) ==
      // x. GetValueString and LoadValue must both use it for the same keys.
      return value ^ 306545268;
    }
    #endregion

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// マルチプレイ仲間のデータを保存する.
    /// </summary>
    public void SavePartyPlayData( bool isSave = true )
    {
      // The party members come from TempData.liveTemp._partyUserList, keyed by viewer id. Each
      // member's position picks the slot written in every party array, so all arrays stay aligned
      // by member.
      TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
      // Only slots named by a member's position are written. Slots not covered by the dictionary
      // keep their previous contents, so ResetPartyPlayData is what clears them.
      foreach ( KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> objMemberInfo in liveTemp._partyUserList ) {
        int viewerId = objMemberInfo.Key;
        TempData.LiveTempData.PartyUserInfo memberInfoData = objMemberInfo.Value;
        //ローカルステータス保存用.
        int intCPosition = ( int )memberInfoData.position;
        this._partyViewerIdArray[ intCPosition ] = viewerId;
        this._partyUserNameArray[ intCPosition ] = memberInfoData.userName;
        this._partyUserLevelArray[ intCPosition ] = memberInfoData.userLevel;
        this._partyUserRankArray[ intCPosition ] = memberInfoData.userRank;
        this._partyUserCardSerialIdArray[ intCPosition ] = memberInfoData.cardSerialId;
        // For the local player, identified by viewer id, score and max combo come from liveTemp's
        // own _score and _combo. Other members use the values on their PartyUserInfo.
        if ( viewerId == Cute.Certification.ViewerId ) {
          this._partyScoreArray[ intCPosition ] = liveTemp._score;
          this._partyMaxComboArray[ intCPosition ] = liveTemp._combo;
        } else {
          this._partyScoreArray[ intCPosition ] = memberInfoData.score;
          this._partyMaxComboArray[ intCPosition ] = memberInfoData.maxCombo;
        }
        // The combo column always comes from the member info, even for the local player, while max
        // combo above may come from liveTemp.
        this._partyComboArray[ intCPosition ] = memberInfoData.combo;
        this._partyEventPointArray[ intCPosition ] = memberInfoData.eventPoint;
        this._partyEmblemIdArray[ intCPosition ] = memberInfoData.emblemId;
        this._partyCostumeIdArray[ intCPosition ] = memberInfoData.costumeId;
        // Friend and host flags are stored as 1 or 0 via fnBToI, so the int arrays can be saved
        // with SetIntArray.
        this._partyIsFriendArray[ intCPosition ] = this.fnBToI( ( bool )memberInfoData.isFriend );
        this._partyIsHostArray[ intCPosition ] = this.fnBToI( ( bool )memberInfoData.isHost );
        this._partyRoomVocalArray[ intCPosition ] = memberInfoData.roomEffectVocal;
        this._partyRoomDanceArray[ intCPosition ] = memberInfoData.roomEffectDance;
        this._partyRoomVisualArray[ intCPosition ] = memberInfoData.roomEffectVisual;
        this._partyCardIdArray[ intCPosition ] = memberInfoData.cardData.GetCardId();
        this._partyCardExpArray[ intCPosition ] = memberInfoData.cardData.exp;
        this._partyCardStepArray[ intCPosition ] = memberInfoData.cardData.step;
        this._partyCardLoveArray[ intCPosition ] = memberInfoData.cardData.love;
        this._partyCardSkillLevelArray[ intCPosition ] = memberInfoData.cardData.GetLiveSkillLevel();
        // Potential values are read by fixed index: 0 for vocal, 1 for dance, 2 for visual and 3
        // for life. The card's potential collection needs at least four entries.
        this._partyCardPotentialVocalArray[ intCPosition ] = memberInfoData.cardData.potential[ 0 ];
        this._partyCardPotentialDanceArray[ intCPosition ] = memberInfoData.cardData.potential[ 1 ];
        this._partyCardPotentialVisualArray[ intCPosition ] = memberInfoData.cardData.potential[ 2 ];
        this._partyCardPotentialLifeArray[ intCPosition ] = memberInfoData.cardData.potential[ 3 ];
      }      
      // Every party key is reported after the loop, including the user status and unit card id
      // columns that this method does not write. Those are filled by SavePartyScoreResultData,
      // SavePartyUserStatus and SetPartyUnitMemberCardId.
      this.CheckUpdateList( PARTY_PLAY_VIEWER_ID );
      this.CheckUpdateList( PARTY_PLAY_USER_NAME );
      this.CheckUpdateList( PARTY_PLAY_USER_LEVEL );
      this.CheckUpdateList( PARTY_PLAY_USER_RANK );
      this.CheckUpdateList( PARTY_PLAY_CARD_SERIAL_ID );
      this.CheckUpdateList( PARTY_PLAY_SCORE );
      this.CheckUpdateList( PARTY_PLAY_COMBO );
      this.CheckUpdateList( PARTY_PLAY_MAX_COMBO );
      this.CheckUpdateList( PARTY_PLAY_EVENT_POINT );
      this.CheckUpdateList( PARTY_PLAY_EMBLEM_ID );
      this.CheckUpdateList( PARTY_PLAY_COSTUME_ID );
      this.CheckUpdateList( PARTY_PLAY_IS_FRIEND );
      this.CheckUpdateList( PARTY_PLAY_USER_STATUS );
      this.CheckUpdateList( PARTY_PLAY_IS_HOST );
      this.CheckUpdateList( PARTY_PLAY_ROOM_VOCAL );
      this.CheckUpdateList( PARTY_PLAY_ROOM_DANCE );
      this.CheckUpdateList( PARTY_PLAY_ROOM_VISUAL );
      this.CheckUpdateList( PARTY_PLAY_CARD_ID );
      this.CheckUpdateList( PARTY_PLAY_CARD_EXP );
      this.CheckUpdateList( PARTY_PLAY_CARD_STEP );
      this.CheckUpdateList( PARTY_PLAY_CARD_LOVE );
      this.CheckUpdateList( PARTY_PLAY_CARD_SKILL_LEVEL );
      this.CheckUpdateList( PARTY_PLAY_CARD_POTENTIAL_VOCAL );
      this.CheckUpdateList( PARTY_PLAY_CARD_POTENTIAL_DANCE );
      this.CheckUpdateList( PARTY_PLAY_CARD_POTENTIAL_VISUAL );
      this.CheckUpdateList( PARTY_PLAY_CARD_POTENTIAL_LIFE );
      this.CheckUpdateList( PARTY_PLAY_UNIT_CARD_ID );

      // Passing isSave false only reports the keys and leaves saving to a later Save call. This
      // lets callers batch several updates into one save.
      if ( isSave ) {
        this.Save();
      }
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// スコアリザルトの情報保存.
    /// </summary>
    /// <param name="partyUserList">Party user list.</param>
    public void SavePartyScoreResultData( List<TempData.LiveTempData.PartyUserInfo> partyUserList, bool isSave = true )
    {
      // Each entry writes score, max combo and status into the slot given by its position. Slots
      // without an entry keep their old values.
      for ( int i = 0; i < partyUserList.Count; i++ ) {
        this._partyScoreArray[ ( int )partyUserList[ i ].position ] = partyUserList[ i ].score;
        this._partyMaxComboArray[ ( int )partyUserList[ i ].position ] = partyUserList[ i ].maxCombo;
        // The status enum is cast to int before wrapping in ObscuredInt. Its numeric value is what
        // gets saved and what GetLoadPartyUserStatus returns.
        this._partyUserStatusArray[ ( int )partyUserList[ i ].position ] = ( ObscuredInt )( int )partyUserList[ i ].userStatus;
      }
      this.CheckUpdateList( PARTY_PLAY_SCORE );
      this.CheckUpdateList( PARTY_PLAY_MAX_COMBO );
      this.CheckUpdateList( PARTY_PLAY_USER_STATUS );
      if ( isSave ) {
        this.Save();
      }
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// マルチユーザーの状態保存.
    /// </summary>
    /// <param name="partyUserStatusDic">Party user status list.</param>
    public void SavePartyUserStatus( Dictionary<int, TempData.LiveTempData.ePartyUserStep> partyUserStatusDic, bool isSave = true )
    {
      // Builds the same viewer-id-to-first-slot map as GetLoadPartyUserStatus. Statuses can only
      // land on slots that already hold a non-zero viewer id, so SavePartyPlayData has to run
      // first for the ids to be present.
      Dictionary<int, int> viewerStatusDic = new Dictionary<int, int>();
      for ( int i = 0; i < 5; i++ ) {
        int viewerId = ( int )this._partyViewerIdArray[ i ];
        if ( viewerId == 0 ) {
          continue;
        }
        int index = i;
        if ( viewerStatusDic.ContainsKey( viewerId ) == false ) {
          viewerStatusDic.Add( viewerId, index );
        }
      }

      // Input entries whose viewer id is in no slot are skipped without error. For example, if
      // viewer 42 sits in slot 1, a status for 42 is stored at index 1 and a status for 99 is
      // ignored.
      foreach ( KeyValuePair<int, TempData.LiveTempData.ePartyUserStep> obj in partyUserStatusDic ) {
        int viewerId = obj.Key;
        if ( viewerStatusDic.ContainsKey( viewerId ) == false ) {
          continue;
        }
        int index = viewerStatusDic[viewerId];
        this._partyUserStatusArray[ index ] = ( ObscuredInt )( int )obj.Value;
      }
      this.CheckUpdateList( PARTY_PLAY_USER_STATUS );
      if ( isSave ) {
        this.Save();
      }
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// スコア結果のクリア
    /// </summary>
    public void ResetScore()
    {
      // These assignments go through the property setters, so each key is reported. Play time,
      // life, medley setup and selection fields are left as they are.
      this.miss = 0;
      this.bad = 0;
      this.nice = 0;
      this.great = 0;
      this.perfect = 0;
      this.combo = 0;
      this.nowCombo = 0;
      this.score = 0;
      this.tention = 0;
      this.hakoyure = 0;
      this.hakoyureValue = 0;
      this.medleyMaxCombo = 0;
      this.notesNumber = 0;
      // The tap history is zeroed in place, which bypasses any setter. The key therefore has to be
      // reported explicitly on the next line.
      for ( int i = 0; i < SAVE_TAP_ID_NUM; i++ ) {
        this._tapNoteIdArray[ i ] = 0;
      }
      this.CheckUpdateList( LIVEPLAY_TAP_NOTE_ID );
      this.continueHash = string.Empty;
      this.isSuccessContinue = false;
    }
    //-----------------------------------------------------------------------------------
    /// <summary>
    /// ファイルのリセット.
    /// </summary>
    public override void Reset()
    {
      // Reset uses the property setters, so every key it touches is reported, then calls Save once
      // at the end. Fields it does not assign, such as eventId, selectUnitId, selectedMedleyUnitId
      // and selectGuestEmblemId, keep their current values.
      this.step = LocalData.LivePlayData.eStep.None;
      this.nodeStep = LocalData.LivePlayData.eNodeStep.None;
      this.liveStartToken = 0;
      this.livePlayMode = 0;
      this.liveId = 0;
      this.liveDetailId = 0;
      this.eventType = 0;
      // Both ratios reset to 100, whereas InitValue starts them at 0.
      this.selectEventItemRatio = 100;
      this.selectStaminaRatio = 100;
      this.selectGuestId = 0;
      this.selectGuestName = string.Empty;
      this.selectGuestRank = 0;
      this.selectGuestLevel = 0;
      this.selectGuestFriendFlag = 0;
      this.selectGuestSerialId = 0;
      this.selectGuestCardId = 0;
      this.selectGuestCardExp = 0;
      this.selectGuestCardLove = 0;
      this.selectGuestCardStep = 0;
      this.selectGuestCardSkilLevel = 0;
      this.selectGuestCardPotentialVocal = 0;
      this.selectGuestCardPotentialDance = 0;
      this.selectGuestCardPotentialVisual = 0;
      this.selectGuestCardPotentialLife = 0;
      for ( int i = 0; i < SAVE_TAP_ID_NUM; i++ ) {
        this._tapNoteIdArray[ i ] = 0;
      }
      this.CheckUpdateList( LIVEPLAY_TAP_NOTE_ID );
      this.miss = 0;
      this.bad = 0;
      this.nice = 0;
      this.great = 0;
      this.perfect = 0;
      this.playMusicTime = 0.0f;
      this.invincibleMusicTime = 0.0f;
      this.combo = 0;
      this.nowCombo = 0;
      this.continueHash = string.Empty;
      this.isSuccessContinue = false;
      this.score = 0;
      this.hakoyure = 0;
      this.hakoyureValue = 0;
      this.medleyMaxCombo = 0;
      this.life = 0;
      this.lifeMax = 0;
      this.notesNumber = 0;
      this.medleyRetireFlag = 0;
      this.tention = 0;
      this.medleyStep = 0;
      this.isMedleySelectedGroove = 0;
      this.selectDifficulty = 0;
      this.medleyTotalNotes = 0;
      this.medleySRankScore = 0;
      this.medleyMaxHakoyure = 0;
      this.medleyType = 0;
      // The lists are cleared in place, so references from the list getters still point at the
      // emptied lists.
      this._medleyUnitMemberSerialIdList.Clear();
      this._medleyUnitMemberCardIdList.Clear();
      this._supporterMemberSerialIdList.Clear();
      this.medleyLiveDetailId1 = 0;
      this.medleyLiveDetailId2 = 0;
      this.medleyLiveDetailId3 = 0;
      this.medleyVocalBonusPercent = 0;
      this.medleyDanceBonusPercent = 0;
      this.medleyVisualBonusPercent = 0;
      this.medleyLotNum = 0;
      this.isPartySinglePlayed = false;
      // Unlike the party helpers, Reset always saves; there is no isSave switch here.
      this.Save();
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    /// マルチライブ保存ファイルのリセット.
    /// </summary>
    public void ResetPartyPlayData( bool isSave = true )
    {
      // The in-memory party state is cleared by InitPartyValue. Each party key is then reported so
      // the cleared values are written by the optional Save below.
      this.InitPartyValue();
      this.CheckUpdateList( PARTY_PLAY_VIEWER_ID );
      this.CheckUpdateList( PARTY_PLAY_USER_NAME );
      this.CheckUpdateList( PARTY_PLAY_USER_LEVEL );
      this.CheckUpdateList( PARTY_PLAY_USER_RANK );
      this.CheckUpdateList( PARTY_PLAY_CARD_SERIAL_ID );
      this.CheckUpdateList( PARTY_PLAY_SCORE );
      this.CheckUpdateList( PARTY_PLAY_COMBO );
      this.CheckUpdateList( PARTY_PLAY_MAX_COMBO );
      this.CheckUpdateList( PARTY_PLAY_USER_STATUS );
      this.CheckUpdateList( PARTY_PLAY_EVENT_POINT );
      this.CheckUpdateList( PARTY_PLAY_EMBLEM_ID );
      this.CheckUpdateList( PARTY_PLAY_IS_FRIEND );
      this.CheckUpdateList( PARTY_PLAY_USER_STATUS );
      this.CheckUpdateList( PARTY_PLAY_IS_HOST );
      this.CheckUpdateList( PARTY_PLAY_ROOM_VOCAL );
      this.CheckUpdateList( PARTY_PLAY_ROOM_DANCE );
      this.CheckUpdateList( PARTY_PLAY_ROOM_VISUAL );
      this.CheckUpdateList( PARTY_PLAY_CARD_ID );
      this.CheckUpdateList( PARTY_PLAY_CARD_EXP );
      this.CheckUpdateList( PARTY_PLAY_CARD_STEP );
      this.CheckUpdateList( PARTY_PLAY_CARD_LOVE );
      this.CheckUpdateList( PARTY_PLAY_CARD_SKILL_LEVEL );
      this.CheckUpdateList( PARTY_PLAY_CARD_POTENTIAL_VOCAL );
      this.CheckUpdateList( PARTY_PLAY_CARD_POTENTIAL_DANCE );
      this.CheckUpdateList( PARTY_PLAY_CARD_POTENTIAL_VISUAL );
      this.CheckUpdateList( PARTY_PLAY_CARD_POTENTIAL_LIFE );
      this.CheckUpdateList( PARTY_PLAY_UNIT_CARD_ID );
      if ( isSave ) {
        this.Save();
      }
    }

    /// <summary>
    /// 叩いたノートIdの情報一件を保存.
    /// </summary>
    /// <param name="noteId">Note identifier.</param>
    public void SetLastTapNoteId( int noteId )
    {
      //格納している値を後ろにずらし、最初のインデックスに最後の入力を入れる.
      for ( int i = SAVE_TAP_ID_NUM - 1; i > 0; i-- ) {
        // For example, a history of [5, 4, 3, …] becomes [6, 5, 4, …] after tapping note 6. The
        // value in slot 9 is lost, so only the last SAVE_TAP_ID_NUM ids are kept. The loop runs
        // from the back so no slot is overwritten before it is copied.
        this._tapNoteIdArray[ i ] = this._tapNoteIdArray[ i - 1 ];
      }
      this._tapNoteIdArray[ 0 ] = ( ObscuredInt )noteId;
      this.CheckUpdateList( LIVEPLAY_TAP_NOTE_ID );
    }

    /// <summary>
    /// 指定ノートを叩いているか.
    /// </summary>
    /// <param name="noteId">Note identifier.</param>
    public bool IsContainsTapNoteId( int noteId )
    {
      // A linear scan over all ten slots, returning on the first match.
      for ( int i = 0; i < SAVE_TAP_ID_NUM; i++ ) {
        if ( ( int )this._tapNoteIdArray[ i ] == noteId ) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// メドレーユニットのセットを保持.
    /// </summary>
    /// <param name="memberList">Member list.</param>
    public void SetMedleyUnitMemberSerialId( List<ObscuredInt> memberList )
    {
      // The null check recreates the list if it is missing, then Clear and re-adding replace the
      // contents in place. The key is reported only after the copy is complete.
      if ( this._medleyUnitMemberSerialIdList == null) {
        this._medleyUnitMemberSerialIdList = new List<ObscuredInt>();
      }
      this._medleyUnitMemberSerialIdList.Clear();
      // Elements are copied into the owned list, so later changes to the caller's list do not
      // affect what is saved.
      for ( int i = 0; i < memberList.Count; i++ ) {
        this._medleyUnitMemberSerialIdList.Add( memberList[ i ] );
      }
      this.CheckUpdateList( LIVEPLAY_MEDLEY_UNIT_MEMBER_SERIAL_ID );
    }

    /// <summary>
    /// メドレーユニットのメンバーカードをセット.
    /// </summary>
    /// <param name="unitCardIdList">Member list.</param>
    public void SetMedleyUnitMemberCardId( List<ObscuredInt> unitCardIdList )
    {
      // Same replace-in-place pattern as SetMedleyUnitMemberSerialId, reporting the card id key
      // instead.
      if ( this._medleyUnitMemberCardIdList == null) {
        this._medleyUnitMemberCardIdList = new List<ObscuredInt>();
      }
      this._medleyUnitMemberCardIdList.Clear();
      for ( int i = 0; i < unitCardIdList.Count; i++ ) {
        this._medleyUnitMemberCardIdList.Add( unitCardIdList[ i ] );
      }
      this.CheckUpdateList( LIVEPLAY_MEDLEY_UNIT_MEMBER_CARD_ID );
    }

    /// <summary>
    /// サポーター用メンバーシリアルをセット.
    /// </summary>
    /// <param name="supporterSerialIdList">Supporter serial identifier list.</param>
    public void SetSupporterMemberSerialId( List<ObscuredInt> supporterSerialIdList )
    {
      if ( this._supporterMemberSerialIdList == null) {
        this._supporterMemberSerialIdList = new List<ObscuredInt>();
      }
      this._supporterMemberSerialIdList.Clear();
      // The caller's entries are copied first. The loop after them appends zeros only for indexes
      // greater than the copied count.
      for ( int i = 0; i < supporterSerialIdList.Count; i++ ) {
        this._supporterMemberSerialIdList.Add( supporterSerialIdList[ i ] );
      }
      int currentAddNum = this._supporterMemberSerialIdList.Count;
      for ( int i = 0; i < SAVE_TAP_ID_NUM; i++ ) {
        if ( i > currentAddNum ) {
          this._supporterMemberSerialIdList.Add( ( ObscuredInt )0 );
        }
      }
      this.CheckUpdateList( LIVEPLAY_SUPPORTER_MEMBER_SERIAL_ID );
    }

    /// <summary>
    /// マルチユニットのセットを保持.
    /// </summary>
    /// <param name="cardList">Card list.</param>
    public void SetPartyUnitMemberCardId( List<ObscuredInt> cardList )
    {
      // The party unit card ids are copied in order into the owned list. The key is reported, but
      // nothing is saved until a later Save call.
      if ( this._partyMemberLiveUnitIdList == null ) {
        this._partyMemberLiveUnitIdList = new List<ObscuredInt>();
      }
      this._partyMemberLiveUnitIdList.Clear();
      for ( int i = 0; i < cardList.Count; i++ ) {
        this._partyMemberLiveUnitIdList.Add( cardList[ i ] );
      }
      this.CheckUpdateList( PARTY_PLAY_UNIT_CARD_ID );
    }
  }
}
