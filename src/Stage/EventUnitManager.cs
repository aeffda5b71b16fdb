/*
 * Picks the strongest cards for an event's party deck and writes their serial ids into an event
 * unit. A lazily created singleton holds the working state: the candidate list, card id and serial
 * id lists that are reused between builds, and the position and center attribute used while
 * scoring. SetEventDeckUnit reads the event from the temporary deck data. For Party events it
 * walks five positions in a fixed order, sorts the candidates by CompareGetValue for each one, and
 * takes the best card not yet chosen. CompareGetValue ranks cards by GetBonusInclude, which is
 * also public. That method scales a card's base parameters by whole-point percentages from the
 * center attribute, room data, leader skill and position bonuses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{

    //--------------------------------------------------------------------
    // クラス
    //--------------------------------------------------------------------

    /// <summary>
    /// イベントのユニット管理
    /// </summary>
    //====================================================================

    public class EventUnitManager
    {
        #region 定数定義
        /// <summary>
        /// Number of cards taken per position in a Party event; SetMemberOneToList stops after this
        /// many picks for one position.
        /// </summary>
        const int PARTY_EACH_MEMBER_NUM = 1;
        #endregion


        #region 列挙型

        /// <summary>
        /// Values stored in the attribute property. Cute, Cool and Passion are 1 to 3 and None is
        /// 4; GetBonusInclude treats any value outside 1 to 3 as no center attribute.
        /// </summary>
        public enum eAttributeSort
        {
            Cute = 1,
            Cool,
            Passion,
            None
        }

        /// <summary>
        /// Selects what GetBonusInclude returns: Total sums vocal, dance and visual, while each
        /// other value returns one parameter scaled by its own percentage.
        /// </summary>
        public enum eParameterSort
        {
            Total = 0,
            Vocal,
            Dance,
            Visual,
            Hp
        }

        public enum eSortType
        {
            Default = 0,
            Edit,
            Base_Training,
            Training,
            Limit,
            Sell,
            List,
        }

        #endregion

        #region 入力
        /// <summary>
        /// Same list object the caller passed in, so the sorts done once per position reorder the
        /// caller's list too.
        /// </summary>
        private List<KeyValuePair<int, WorkCardData.CardData>> _sortList;	// カード情報

        #endregion

        #region 出力

        /// <summary>
        /// Card ids picked in the current build. SetEventDeckUnit zeroes this list in place rather
        /// than clearing it, so its length stays equal to _charaCount.
        /// </summary>
        private List<int> _cardList = null;
        /// <summary>
        /// Serial ids paired index by index with _cardList; both lists are checked before a card is
        /// picked.
        /// </summary>
        private List<int> _serialIdList = null;

        /// <summary>
        /// Serial ids picked in the current build, in position order. Only the first _memberCount
        /// entries are written to the unit; later entries keep older values.
        /// </summary>
        private int[] _memberList = new int[5];
        /// <summary>
        /// How many slots _cardList and _serialIdList have grown to. SetEventDeckUnit does not
        /// reset it, so later builds overwrite existing slots instead of appending.
        /// </summary>
        private int _charaCount = 0;    // キャラクター数
        /// <summary>
        /// Picks made in the current build; it is reset at the start of SetEventDeckUnit and serves
        /// as the next slot index.
        /// </summary>
        private int _memberCount = 0;   // メンバーの数

        #endregion

        #region 内部変数
        /// <summary>
        /// Chooses the leader boost tiers used in GetBonusInclude. It is set by SetEventData or
        /// SetEventDeckUnit and stays 0 until one of them runs.
        /// </summary>
        private int _eventId = 0;
        private int _eachMemberNum = 0;
        private WorkEventData.EventType _eventType = WorkEventData.EventType.None;
        private bool _isInit = false;
        private bool _isChange = false;

        /// <summary>
        /// Position being scored. It is set before each sort because the comparison reads this
        /// field instead of taking the position as an argument.
        /// </summary>
        private EventDefine.ePartyPositionType _position;
        private int _prameter = 0;
        /// <summary>
        /// Center attribute for the +30 point bonus; the default None gives that bonus to every
        /// card.
        /// </summary>
        private int _attribute = (int)EventUnitManager.eAttributeSort.None;
        private StageSceneDefine.eViewId _returnViewId;


        #endregion

        #region プロパティ

        public int attribute
        {
            get { return _attribute; }
            set { _attribute = value; }
        }

        public int parameter
        {
            get { return _prameter; }
            set { _prameter = value; }
        }

        public StageSceneDefine.eViewId returnViewId
        {
            get { return _returnViewId; }
            set { _returnViewId = value; }
        }
        #endregion

        #region シングルトン
        private static EventUnitManager _instance = null;

        /// <summary>
        /// Created on first access with Init run once; after DestroyInstance the next access builds
        /// a fresh manager with new lists.
        /// </summary>
        public static EventUnitManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EventUnitManager();
                    _instance.Init();
                }
                return _instance;
            }
        }

        /// <summary>
        /// インスタンスを破棄する
        /// </summary>
        public static void DestroyInstance()
        {

            _instance = null;
        }
        #endregion

        #region コンストラクタ
        private EventUnitManager()
        {
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// Guarded by _isInit, so it runs only once per instance; a second call keeps the current
        /// lists and counters.
        /// </summary>
        public void Init()
        {
            //---------------------------------
            // 初期化済みの場合抜けます
            //---------------------------------
            if (_isInit)
            {
                return ;
            }
            _isInit = true;

            //---------------------------------
            // 初期化
            //---------------------------------
            _cardList = new List<int>();
            _serialIdList = new List<int>();
            _charaCount = 0;
            _memberCount = 0;
            _eventId = 0;
            _eachMemberNum = 0;
            _eventType = WorkEventData.EventType.None;
        }

        /// <summary>
        /// Sets the event id and type from the work event data. SetEventDeckUnit overwrites both
        /// from the temporary deck data, so this call does not change the outcome of a later deck
        /// build.
        /// </summary>
        public void SetEventData(int eventId)
        {

            WorkDataManager dataMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
            WorkEventData eventData = dataMgr.eventData;
            
            _eventId = eventId;
            WorkEventData.OpenEventInfo eventInfo = eventData.GetEventInfo(_eventId);
            _eventType = (WorkEventData.EventType)eventInfo.eventType;

        }

        public bool isChange()
        {

            return _isChange;
        }

        /// <summary>
        /// For a Party event, chooses one card per position and writes the serial ids into the unit
        /// with id unitId. For any other event type nothing is picked and nothing is written, since
        /// _memberCount stays 0.
        /// </summary>
        public void SetEventDeckUnit(List<KeyValuePair<int, WorkCardData.CardData>> sortList, int unitId)
        {
            _sortList = sortList;
            _memberCount = 0;

            //---------------------------------
            // 参照するデータ群
            //---------------------------------
            WorkDataManager dataMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
            WorkEventData eventData = dataMgr.eventData;
            TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;
            
            // The event id is taken from the temporary deck data, replacing any value set earlier
            // through SetEventData.
            _eventId = eventDeckData.eventId;
            WorkEventData.OpenEventInfo eventInfo = eventData.GetEventInfo(_eventId);
            _eventType = (WorkEventData.EventType)eventInfo.eventType;
            
            WorkEventUnitData.EventUnitData unitData = dataMgr.eventUnitData.dictionary[unitId];

            // Zeroes the previous picks in place so they no longer block cards in the duplicate
            // checks, while the slots stay available to overwrite.
            for (int i = 0; i < _cardList.Count; i++)
            {
                _cardList[i] = 0;
                _serialIdList[i] = 0;
            }

            switch (_eventType)
            {
                // Party is the only handled type; other types leave the picks empty.
                case WorkEventData.EventType.Party:
                    {
                        _eachMemberNum = PARTY_EACH_MEMBER_NUM;
                        
                        // parameter receives the position's index alongside _position; the
                        // comparison itself reads only _position.
                        parameter = 0;
                        _position = EventDefine.ePartyPositionType.Center;
                        // List.Sort orders ascending by CompareGetValue, so the best card for this
                        // position ends up last, which is where SetMemberOneToList starts.
                        _sortList.Sort(
                            (a, b) => (CompareGetValue(
                                a,
                                b)
                        ));
                        // The block order sets priority and slot order: Center claims a card first
                        // and Leader last. If a position finds no free card, the picks for later
                        // positions move down one slot.
                        SetMemberOneToList();

                        parameter = 1;
                        _position = EventDefine.ePartyPositionType.Vocalist;
                        _sortList.Sort(
                            (a, b) => (CompareGetValue(
                                a,
                                b)
                        ));
                        SetMemberOneToList();

                        parameter = 2;
                        _position = EventDefine.ePartyPositionType.Dancer;
                        _sortList.Sort(
                            (a, b) => (CompareGetValue(
                                a,
                                b)
                        ));
                        SetMemberOneToList();

                        parameter = 3;
                        _position = EventDefine.ePartyPositionType.Performer;
                        _sortList.Sort(
                            (a, b) => (CompareGetValue(
                                a,
                                b)
                        ));
                        SetMemberOneToList();

                        parameter = 4;
                        _position = EventDefine.ePartyPositionType.Leader;
                        _sortList.Sort(
                            (a, b) => (CompareGetValue(
                                a,
                                b)
                        ));
                        SetMemberOneToList();
                    }
                    break;
            }
            // Writes slots 0 to _memberCount-1; when fewer than five cards were picked, the unit
            // slots past that are not touched here.
            for (int i = 0; i < _memberCount; i++)
            {
                unitData.SetUnitSerial(i, _memberList[i]);
            }
            
        }

        /// <summary>
        /// Walks the sorted list from the end and takes cards whose card id and serial id are both
        /// absent from the current picks, up to _eachMemberNum. Example: sorted A(4000), B(5000),
        /// C(6000) with C already taken for Center; C is skipped and B is taken.
        /// </summary>
        private void SetMemberOneToList()
        {
            int max = _sortList.Count;
            int j = 0;
            for (int i = (max - 1); i >= 0; --i)
            {
                if (_cardList.Contains(_sortList[i].Value.GetCardId()))
                    continue;
                if (_serialIdList.Contains(_sortList[i].Value.serialId))
                    continue;

                // During the first build the lists grow by appending. Once an earlier build has
                // grown them, the pick overwrites the slot _memberCount that the caller zeroed.
                if (_charaCount >= _memberCount)
                {
                    _cardList.Add(_sortList[i].Value.GetCardId());
                    _serialIdList.Add(_sortList[i].Value.serialId);
                    _charaCount++;
                }
                else
                {
                    _cardList[_memberCount] = _sortList[i].Value.GetCardId();
                    _serialIdList[_memberCount] = _sortList[i].Value.serialId;
                }

                _memberList[_memberCount] = _sortList[i].Value.serialId;
                _memberCount++;
                // j counts picks for this position only, while _memberCount counts across the
                // whole build.
                j++;
                if (j >= _eachMemberNum)
                    break;
            }

        }

        /// <summary>
        /// Comparison for List.Sort that returns a negative value when x ranks below y. The first
        /// key is the card's total with bonuses for _position. Ties fall through to the leader
        /// total, live skill level, step and serial id, in that order.
        /// </summary>
        private int CompareGetValue(KeyValuePair<int, WorkCardData.CardData> x, KeyValuePair<int, WorkCardData.CardData> y)
        {
            int a = 0;
            int b = 0;
            int xAttribute = (int)x.Value.GetAttribute();
            int yAttribute = (int)y.Value.GetAttribute();
            int aLeader = 0;
            int bLeader = 0;


            a = GetBonusInclude(xAttribute, x.Value, _position, eParameterSort.Total);
            b = GetBonusInclude(yAttribute, y.Value, _position, eParameterSort.Total);

            // A card whose live skill type is EventMember gets a first key of 1, so it sorts below
            // any ordinary card scoring more than 1. Its real total moves to the second key, where
            // it competes only with other such cards.
            if (x.Value.liveSkillData != null && x.Value.liveSkillData.GetSkillType() == GameDefine.eSkillType.EventMember)
            {
                aLeader = a;
                a = 1;
            }
            if (y.Value.liveSkillData != null && y.Value.liveSkillData.GetSkillType() == GameDefine.eSkillType.EventMember)
            {
                bLeader = b;
                b = 1;
            }

            int Ans = a - b;
            if (Ans == 0)
            {
                // Example: two EventMember cards with totals 5000 and 4000 both have a first key
                // of 1. The second key gives 1000, so the 5000 card sorts later and is picked
                // first. For ordinary cards both second keys are 0.
                Ans = aLeader - bLeader;

                if (Ans == 0)
                {
                    // For any further tie, a higher live skill level, then a higher step, then a
                    // higher serial id sorts later and is picked first.
                    a = (int)x.Value.GetLiveSkillLevel();
                    b = (int)y.Value.GetLiveSkillLevel();


                    Ans = a - b;

                    if (Ans == 0)
                    {

                        a = (int)x.Value.step;
                        b = (int)y.Value.step;

                        Ans = a - b;

                        if (Ans == 0)
                        {
                            a = (int)x.Value.serialId;
                            b = (int)y.Value.serialId;


                            Ans = a - b;
                        }
                    }
                }
            }

            return Ans;
        }

        /// <summary>
        /// セット効果込みのカードの能力値を計算し返す
        /// </summary>
        /// <param name="cardAttribute">カードの属性</param>
        /// <param name="cardData">カードのデータ</param>
        /// <param name="memberType">パーティ内のポジション</param>
        /// <param name="returnParameter">合計値か要素指定値で返すか</param>
        /// <returns>計算された値</returns>
        public int GetBonusInclude(int cardAttribute, WorkCardData.CardData cardData,
                                EventDefine.ePartyPositionType memberType = EventDefine.ePartyPositionType.None, 
                                EventUnitManager.eParameterSort returnParameter = EventUnitManager.eParameterSort.Total)
        {

            // The deck data supplies the center, singer, dancer and performer bonuses applied in
            // the position step below.
            TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;

            //---------------------------------
            // セット効果の計算
            //---------------------------------
            TempData.RoomTempData roomData = SingletonMonoBehaviour<TempData>.instance.roomTemp;
            // Leader boost tiers for the current _eventId; each tier is matched against the card's
            // life when scoring the Leader position.
            List<MasterLeaderBoostRate.LeaderBoostRate> leaderBoostRateList = SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderBoostRate.GetLeaderBoostList(_eventId);
            // Each percentage starts at 100 and bonuses add whole points; they become multipliers
            // only at the end, as per * 0.01.
            float vocalParameterPer = 100f;
            float danceParameterPer = 100f;
            float visualParameterPer = 100f;
            float lifeParameterPer = 100f;
            // Parameter 0 is life and feeds the leader tier match. Parameters 1 to 3 are vocal,
            // dance and visual, as used in the final switch.
            int life = cardData.GetParam(0);

            int returnVal = 0;
            // Any attribute value other than Cute, Cool or Passion leaves centerAttribute at None.
            int centerAttribute = (int)eAttributeSort.None;
            switch (attribute)
            {
                case (int)eAttributeSort.Cute:
                    {
                        centerAttribute = (int)eAttributeSort.Cute;
                    }
                    break;
                case (int)eAttributeSort.Cool:
                    {
                        centerAttribute = (int)eAttributeSort.Cool;
                    }
                    break;
                case (int)eAttributeSort.Passion:
                    {
                        centerAttribute = (int)eAttributeSort.Passion;
                    }
                    break;
            }

            // Example: with attribute Cool, a Cool card gets +30 on all three parameters and a
            // Cute card does not; with None, every card gets the bonus.
            if (centerAttribute == cardAttribute ||
                centerAttribute == (int)eAttributeSort.None)
            {
                vocalParameterPer += 30f;
                danceParameterPer += 30f;
                visualParameterPer += 30f;
            }

            // Room bonuses for the card's attribute, indexed directly by the attribute number.
            vocalParameterPer += roomData.liveParameterArray[cardAttribute].percentVocal;
            danceParameterPer += roomData.liveParameterArray[cardAttribute].percentDance;
            visualParameterPer += roomData.liveParameterArray[cardAttribute].percentVisual;
            
            //リーダースキル込みの能力値算出
            if(cardData.leaderSkillData != null)
            {
                // 1000 stands for no boost; the scaling below turns it into a factor of 1.0.
                float leaderSkillBoostRate = 1000f;
                if (cardData.leaderSkillData != null)
                {
                    MasterLeaderSkillBoostRate masterLeaderSkill = SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderSkillBoostRate;
                    // Master rows are keyed by the position's enum value plus one.
                    int Position = (int)memberType + 1;
                    int noPlusRarity = StageUtil.GetNoPlusRarity((int)cardData.GetRarity());
                    // The first row whose leader skill id and rarity without plus both match sets
                    // the rate; with no match, the default of 1000 stays.
                    List<MasterLeaderSkillBoostRate.LeaderSkillBoostRate> listRate = masterLeaderSkill.GetListWithPositionOrderByPositionAsc(Position);
                    MasterLeaderSkillBoostRate.LeaderSkillBoostRate boostRate = null;

                    for (int i = 0; i < listRate.Count; i++)
                    {
                        if (listRate[i].leaderSkillId == cardData.leaderSkillData.GetId() &&
                            listRate[i].rarity == noPlusRarity)
                        {
                            boostRate = listRate[i];
                            break;
                        }
                    }

                    if (boostRate != null)
                    {
                        leaderSkillBoostRate = (float)boostRate.boostRate;
                    }
                }
                // Example: a boostRate of 1500 gives a factor of 1.5, so a skill up value of 30
                // adds RoundToInt(45) = 45 points.
                leaderSkillBoostRate *= 0.001f;

            //特別スキル発動時はそちらのスキルを適応
            if (cardData.leaderSkillData.GetSpecialId() > 0)
                {
                    // When the leader skill's special id is above 0, the target and up value come
                    // from specialLeaderSkillData instead of leaderSkillData.
                    switch ((GameDefine.eLeaderSkillTargetParam)(int)cardData.specialLeaderSkillData.GetTargetParam())
                    {
                        case GameDefine.eLeaderSkillTargetParam.Vocal:
                            vocalParameterPer += Mathf.RoundToInt(cardData.specialLeaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            break;
                        case GameDefine.eLeaderSkillTargetParam.Dance:
                            danceParameterPer += Mathf.RoundToInt(cardData.specialLeaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            break;
                        case GameDefine.eLeaderSkillTargetParam.Visual:
                            visualParameterPer += Mathf.RoundToInt(cardData.specialLeaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            break;
                        case GameDefine.eLeaderSkillTargetParam.AllParam:
                            vocalParameterPer += Mathf.RoundToInt(cardData.specialLeaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            danceParameterPer += Mathf.RoundToInt(cardData.specialLeaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            visualParameterPer += Mathf.RoundToInt(cardData.specialLeaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            break;
                        case GameDefine.eLeaderSkillTargetParam.Hp:
                            lifeParameterPer += Mathf.RoundToInt(cardData.specialLeaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            // The Hp case also raises life itself, and that raised value decides
                            // the Leader tier below. Example: life 200 with lifeParameterPer 120
                            // (base 100 included) becomes ceil(240) = 240.
                            life = Mathf.CeilToInt(life * (lifeParameterPer * 0.01f));
                            break;
                    }
                }
                else
                {
                    // Regular leader skill: the same targets as the special branch, using
                    // leaderSkillData's own up value.
                    switch ((GameDefine.eLeaderSkillTargetParam)(int)cardData.leaderSkillData.GetTargetParam())
                    {
                        case GameDefine.eLeaderSkillTargetParam.Vocal:
                            vocalParameterPer += Mathf.RoundToInt(cardData.leaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            break;
                        case GameDefine.eLeaderSkillTargetParam.Dance:
                            danceParameterPer += Mathf.RoundToInt(cardData.leaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            break;
                        case GameDefine.eLeaderSkillTargetParam.Visual:
                            visualParameterPer += Mathf.RoundToInt(cardData.leaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            break;
                        case GameDefine.eLeaderSkillTargetParam.AllParam:
                            vocalParameterPer += Mathf.RoundToInt(cardData.leaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            danceParameterPer += Mathf.RoundToInt(cardData.leaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            visualParameterPer += Mathf.RoundToInt(cardData.leaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            break;
                        case GameDefine.eLeaderSkillTargetParam.Hp:
                            lifeParameterPer += Mathf.RoundToInt(cardData.leaderSkillData.GetUpValue() * leaderSkillBoostRate);
                            life = Mathf.CeilToInt(life * (lifeParameterPer * 0.01f));
                            break;
                    }
                }
            }

            // Position bonus; None and any position not listed here add nothing.
            switch (memberType)
            {
                case EventDefine.ePartyPositionType.Center:
                    vocalParameterPer += eventDeckData.centerBonus;
                    danceParameterPer += eventDeckData.centerBonus;
                    visualParameterPer += eventDeckData.centerBonus;
                    break;
                case EventDefine.ePartyPositionType.Vocalist:
                    vocalParameterPer += eventDeckData.singerBonus;
                    break;
                case EventDefine.ePartyPositionType.Dancer:
                    danceParameterPer += eventDeckData.dancerBonus;
                    break;
                case EventDefine.ePartyPositionType.Performer:
                    visualParameterPer += eventDeckData.performerBonus;
                    break;
                case EventDefine.ePartyPositionType.Leader:
                    int leaderBonus = 0;
                    for (int i = 0; i < leaderBoostRateList.Count; i++)
                    {
                        if (leaderBoostRateList[i].lifeMax >= life && leaderBoostRateList[i].lifeMin <= life)
                        {
                            // In a tier rate, 1000 means no boost and each 10 above it adds one
                            // point; integer division truncates, so 1250 gives 25 and 1005 gives
                            // 0. Only the first tier whose lifeMin to lifeMax range contains life
                            // counts; with no match the bonus is 0.
                            leaderBonus = (leaderBoostRateList[i].boostRate - 1000) / 10;
                            break;
                        }
                    }
                    vocalParameterPer += leaderBonus;
                    danceParameterPer += leaderBonus;
                    visualParameterPer += leaderBonus;

                    break;
            }

            //計算値
            switch (returnParameter)
            {
                case EventUnitManager.eParameterSort.Total:
                    // Each parameter is rounded up on its own before summing. Example: vocal 5001
                    // at 130 percent gives ceil(6501.3) = 6502.
                    returnVal =
                        Mathf.CeilToInt(cardData.GetParam(1) * (vocalParameterPer * 0.01f)) +
                        Mathf.CeilToInt(cardData.GetParam(2) * (danceParameterPer * 0.01f)) +
                        Mathf.CeilToInt(cardData.GetParam(3) * (visualParameterPer * 0.01f));
                    break;
                case EventUnitManager.eParameterSort.Vocal:
                    returnVal = Mathf.CeilToInt(cardData.GetParam(1) * (vocalParameterPer * 0.01f));
                    break;
                case EventUnitManager.eParameterSort.Dance:
                    returnVal = Mathf.CeilToInt(cardData.GetParam(2) * (danceParameterPer * 0.01f));
                    break;
                case EventUnitManager.eParameterSort.Visual:
                    returnVal = Mathf.CeilToInt(cardData.GetParam(3) * (visualParameterPer * 0.01f));
                    break;
                case EventUnitManager.eParameterSort.Hp:
                    // Hp scales the base parameter 0 by lifeParameterPer, not the life value
                    // changed in the Hp case above.
                    returnVal = Mathf.CeilToInt(cardData.GetParam(0) * (lifeParameterPer * 0.01f));
                    break;
            }
            return returnVal;
        }
        #endregion
    }

}
