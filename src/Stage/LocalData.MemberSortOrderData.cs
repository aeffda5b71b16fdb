/*
 * Holds integer sort and filter settings for several lists as ObscuredInt values, which the
 * Anti-Cheat Toolkit keeps encoded in memory, and restores them from SavedataManager. Most lists
 * get a group of three values: an order, an attribute sort and a parameter sort. The potential
 * group also carries nine filter values. Every field starts at a constant declared at the end of
 * the class, and Load and EventLoad overwrite fields by parsing the stored text for each key,
 * passing that same constant's text with the key. Load restores every group except the event-edit
 * trio, which only EventLoad touches, so a caller needs both for a full restore.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;

    namespace Stage
    {
        using static Cute.Toolbox;
        public partial class LocalData : SingletonMonoBehaviour<LocalData>
        {
            public partial class MemberSortOrderData
            {
                /// <summary>
                /// The trainer trio defaults to order 2 with parameter STATE_DEFAULTCHOICE. Any
                /// change to one of these initializers must also be made to the matching fallback
                /// in Load, or a fresh instance and a freshly loaded one will start in different
                /// states.
                /// </summary>
                ObscuredInt _trainerOrder  = ORDER_PARAMETER;
                ObscuredInt _trainingBaseOrder  = ORDER_ATTRIBUTE;
                ObscuredInt _sortTrainerAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortTrainerParameter  = STATE_DEFAULTCHOICE;

                /// <summary>
                /// Training-base and limit-base share one default pattern: order 1, attribute 3,
                /// parameter STATE_DEFAULTCHOICE (1). The training-base order field sits above,
                /// next to the trainer order.
                /// </summary>
                ObscuredInt _sortTrainingBaseAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortTrainingBaseParameter  = STATE_DEFAULTCHOICE;

                ObscuredInt _limitBaseOrder = ORDER_ATTRIBUTE;
                ObscuredInt _sortLimitBaseAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortLimitBaseParameter  = STATE_DEFAULTCHOICE;

                /// <summary>
                /// The sell trio uses the same defaults as the trainer trio: order 2, attribute 3,
                /// parameter 1.
                /// </summary>
                ObscuredInt _sellOrder  = ORDER_PARAMETER;
                ObscuredInt _sortSellAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortSellParameter  = STATE_DEFAULTCHOICE;

                /// <summary>
                /// The member-list trio defaults to order 2 and parameter STATE_COST (2), unlike
                /// the trainer and sell trios. The three card-storage trios below repeat these
                /// exact values.
                /// </summary>
                ObscuredInt _memberListOrder  = ORDER_PARAMETER;
                ObscuredInt _sortMemberListAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortMemberListParameter  = STATE_COST;

                /// <summary>
                /// The potential trio is the only group whose order starts at ORDER_DEFAULT (0) and
                /// whose parameter starts at STATE_DEFAULT (0).
                /// </summary>
                ObscuredInt _memberPotentialOrder  = ORDER_DEFAULT;
                ObscuredInt _sortMemberPotentialAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortMemberPotentialParameter  = STATE_DEFAULT;

                /// <summary>
                /// Nine filter values for the potential list, each starting at PRM_DONT_FIX (0).
                /// Load restores each one under its own key, so a saved filter is restored
                /// independently of the others.
                /// </summary>
                ObscuredInt _sortMemberPotentialReleaseAvailable  = PRM_DONT_FIX;
                ObscuredInt _sortMemberPotentialVoice  = PRM_DONT_FIX;
                ObscuredInt _sortMemberPotentialBirth  = PRM_DONT_FIX;
                ObscuredInt _sortMemberPotentialAge  = PRM_DONT_FIX;
                ObscuredInt _sortMemberPotentialHeight  = PRM_DONT_FIX;
                ObscuredInt _sortMemberPotentialBlood  = PRM_DONT_FIX;
                ObscuredInt _sortMemberPotentialB  = PRM_DONT_FIX;
                ObscuredInt _sortMemberPotentialH  = PRM_DONT_FIX;
                ObscuredInt _sortMemberPotentialW  = PRM_DONT_FIX;

                /// <summary>
                /// The member-edit, event-edit and profile-guest-edit trios share the defaults
                /// order 1, attribute 3, parameter 0. Of these, only the event-edit trio is left
                /// out of Load.
                /// </summary>
                ObscuredInt _memberEditOrder  = ORDER_ATTRIBUTE;
                ObscuredInt _sortMemberEditAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortMemberEditParameter  = STATE_DEFAULT;

                /// <summary>
                /// Until EventLoad runs, these three keep their initializer values or whatever a
                /// setter last stored. Load does not refresh them.
                /// </summary>
                ObscuredInt _eventEditOrder  = ORDER_ATTRIBUTE;
                ObscuredInt _sortEventEditAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortEventEditParameter  = STATE_DEFAULT;

                /// <summary>
                /// Three card-storage trios (list, enter list, exit list) each have their own keys,
                /// so each can hold a different sort even though all three start at order 2,
                /// attribute 3, parameter 2.
                /// </summary>
                ObscuredInt _memberCardStorageListOrder  = ORDER_PARAMETER;
                ObscuredInt _sortMemberCardStorageListAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortMemberCardStorageListParameter  = STATE_COST;

                ObscuredInt _memberCardStorageEnterListOrder = ORDER_PARAMETER;
                ObscuredInt _sortMemberCardStorageEnterListAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortMemberCardStorageEnterListParameter  = STATE_COST;

                ObscuredInt _memberCardStorageExitListOrder  = ORDER_PARAMETER;
                ObscuredInt _sortMemberCardStorageExitListAttribute  = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortMemberCardStorageExitListParameter  = STATE_COST;

                /// <summary>
                /// The guest-edit trio is restored at the end of Load, after the card-storage
                /// trios.
                /// </summary>
                ObscuredInt _profileGuestEditOrder  = ORDER_ATTRIBUTE;
                ObscuredInt _sortProfileGuestEditAttribute = ATTRIBUTE_DEFAULT;
                ObscuredInt _sortProfileGuestEditParameter  = STATE_DEFAULT;

                #region プロパティ
                /// <summary>
                /// Every property below passes the ObscuredInt through unchanged. The getter hands
                /// back the encoded struct, and a setter given a plain int converts it implicitly.
                /// No range check exists, so any int, including values outside the constants
                /// declared at the bottom, is accepted.
                /// </summary>
                public ObscuredInt trainerOrder
                {
                    get { return _trainerOrder; }
                    // Assigning here changes only the in-memory field. Load and EventLoad read
                    // from SavedataManager but never write to it, so this value survives only as
                    // long as this instance does.
                    set { _trainerOrder  = value; }
                }

                public ObscuredInt trainingBaseOrder
                {
                    get { return _trainingBaseOrder; }
                    set { _trainingBaseOrder  = value; }
                }

                // プロパティ
                public ObscuredInt sortTrainerAttribute
                {
                    get { return _sortTrainerAttribute; }
                    set { _sortTrainerAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortTrainerParameter
                {
                    get { return _sortTrainerParameter; }
                    set { _sortTrainerParameter = value; }
                }

                // プロパティ
                public ObscuredInt sortTrainingBaseAttribute
                {
                    get { return _sortTrainingBaseAttribute; }
                    set { _sortTrainingBaseAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortTrainingBaseParameter
                {
                    get { return _sortTrainingBaseParameter; }
                    set { _sortTrainingBaseParameter = value; }
                }

                public ObscuredInt limitBaseOrder
                {
                    get { return _limitBaseOrder; }
                    set { _limitBaseOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortLimitBaseAttribute
                {
                    get { return _sortLimitBaseAttribute; }
                    set { _sortLimitBaseAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortLimitBaseParameter
                {
                    get { return _sortLimitBaseParameter; }
                    set { _sortLimitBaseParameter = value; }
                }

                public ObscuredInt sellOrder
                {
                    get { return _sellOrder; }
                    set { _sellOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortSellAttribute
                {
                    get { return _sortSellAttribute; }
                    set { _sortSellAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortSellParameter
                {
                    get { return _sortSellParameter; }
                    set { _sortSellParameter = value; }
                }



                /// <summary>
                /// The member-list order works with sortMemberListAttribute and
                /// sortMemberListParameter. Each list screen reads its own trio, so changing one
                /// list's order leaves the other lists alone.
                /// </summary>
                public ObscuredInt memberListOrder
                {
                    get { return _memberListOrder; }
                    set { _memberListOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberListAttribute
                {
                    get { return _sortMemberListAttribute; }
                    set { _sortMemberListAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberListParameter
                {
                    get { return _sortMemberListParameter; }
                    set { _sortMemberListParameter = value; }
                }

                /// <summary>
                /// This getter returns the only order in the class whose default is 0. A caller
                /// treating 0 as one of the SortOrder values would find no match, because SortOrder
                /// defines only 1 and 2.
                /// </summary>
                public ObscuredInt memberPotentialOrder
                {
                    get { return _memberPotentialOrder; }
                    set { _memberPotentialOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberPotentialAttribute
                {
                    get { return _sortMemberPotentialAttribute; }
                    set { _sortMemberPotentialAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberPotentialParameter
                {
                    get { return _sortMemberPotentialParameter; }
                    set { _sortMemberPotentialParameter = value; }
                }

                #region  詳細検索
                /// <summary>
                /// 発売可否検索
                /// </summary>
                public ObscuredInt sortMemberPotentialReleaseAvailable
                {
                    // The nine filter properties share PRM_DONT_FIX as their unset value. A caller
                    // clearing a filter must assign 0 for it to match the initial and fallback
                    // state.
                    get { return _sortMemberPotentialReleaseAvailable; }
                    set { _sortMemberPotentialReleaseAvailable = value; }
                }

                /// <summary>
                ///声検索
                /// </summary>
                public ObscuredInt sortMemberPotentialVoice
                {
                    get { return _sortMemberPotentialVoice; }
                    set { _sortMemberPotentialVoice = value; }
                }

                /// <summary>
                /// 誕生年検索
                /// </summary>
                public ObscuredInt sortMemberPotentialBirth
                {
                    get { return _sortMemberPotentialBirth; }
                    set { _sortMemberPotentialBirth = value; }
                }

                /// <summary>
                /// 年齢検索
                /// </summary>
                public ObscuredInt sortMemberPotentialAge
                {
                    get { return _sortMemberPotentialAge; }
                    set { _sortMemberPotentialAge = value; }
                }

                /// <summary>
                /// 身長検索
                /// </summary>
                public ObscuredInt sortMemberPotentialHeight
                {
                    get { return _sortMemberPotentialHeight; }
                    set { _sortMemberPotentialHeight = value; }
                }

                /// <summary>
                /// 血液型検索
                /// </summary>
                public ObscuredInt sortMemberPotentialBlood
                {
                    get { return _sortMemberPotentialBlood; }
                    set { _sortMemberPotentialBlood = value; }
                }

                /// <summary>
                /// B検索
                /// </summary>
                public ObscuredInt sortMemberPotentialB
                {
                    get { return _sortMemberPotentialB; }
                    set { _sortMemberPotentialB = value; }
                }

                /// <summary>
                /// H検索
                /// </summary>
                public ObscuredInt sortMemberPotentialH
                {
                    get { return _sortMemberPotentialH; }
                    set { _sortMemberPotentialH = value; }
                }

                /// <summary>
                /// W検索
                /// </summary>
                public ObscuredInt sortMemberPotentialW
                {
                    get { return _sortMemberPotentialW; }
                    set { _sortMemberPotentialW = value; }
                }
                #endregion

                public ObscuredInt memberEditOrder
                {
                    get { return _memberEditOrder; }
                    set { _memberEditOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberEditAttribute
                {
                    get { return _sortMemberEditAttribute; }
                    set { _sortMemberEditAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberEditParameter
                {
                    get { return _sortMemberEditParameter; }
                    set { _sortMemberEditParameter = value; }
                }



                public ObscuredInt eventEditOrder
                {
                    get { return _eventEditOrder; }
                    set { _eventEditOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortEventEditAttribute
                {
                    get { return _sortEventEditAttribute; }
                    set { _sortEventEditAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortEventEditParameter
                {
                    get { return _sortEventEditParameter; }
                    set { _sortEventEditParameter = value; }
                }

                public ObscuredInt memberCardStorageListOrder
                {
                    get { return _memberCardStorageListOrder; }
                    set { _memberCardStorageListOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberCardStorageListAttribute
                {
                    get { return _sortMemberCardStorageListAttribute; }
                    set { _sortMemberCardStorageListAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberCardStorageListParameter
                {
                    get { return _sortMemberCardStorageListParameter; }
                    set { _sortMemberCardStorageListParameter = value; }
                }

                public ObscuredInt memberCardStorageEnterListOrder
                {
                    get { return _memberCardStorageEnterListOrder; }
                    set { _memberCardStorageEnterListOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberCardStorageEnterListAttribute
                {
                    get { return _sortMemberCardStorageEnterListAttribute; }
                    set { _sortMemberCardStorageEnterListAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberCardStorageEnterListParameter
                {
                    get { return _sortMemberCardStorageEnterListParameter; }
                    set { _sortMemberCardStorageEnterListParameter = value; }
                }

                public ObscuredInt memberCardStorageExitListOrder
                {
                    get { return _memberCardStorageExitListOrder; }
                    set { _memberCardStorageExitListOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberCardStorageExitListAttribute
                {
                    get { return _sortMemberCardStorageExitListAttribute; }
                    set { _sortMemberCardStorageExitListAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortMemberCardStorageExitListParameter
                {
                    get { return _sortMemberCardStorageExitListParameter; }
                    set { _sortMemberCardStorageExitListParameter = value; }
                }

                public ObscuredInt profileGuestEditOrder
                {
                    get { return _profileGuestEditOrder; }
                    set { _profileGuestEditOrder = value; }
                }

                // プロパティ
                public ObscuredInt sortProfileGuestEditAttribute
                {
                    get { return _sortProfileGuestEditAttribute; }
                    set { _sortProfileGuestEditAttribute = value; }
                }

                // プロパティ
                public ObscuredInt sortProfileGuestEditParameter
                {
                    get { return _sortProfileGuestEditParameter; }
                    set { _sortProfileGuestEditParameter = value; }
                }
                #endregion

                /// <summary>
                /// Restores every group except event-edit, one field per statement in a fixed
                /// order. Each fallback is the field's own default constant turned into text, so
                /// each statement parses either stored text or that fallback. int.Parse throws
                /// FormatException on non-numeric text and OverflowException outside int range. A
                /// throw stops the method midway: fields assigned earlier keep their new values,
                /// and later fields keep whatever they held before.
                /// </summary>
                public void Load()
                {
                    // Worked case: the fallback is ORDER_ATTRIBUTE.ToString(), "1", and
                    // int.Parse("1") gives 1. That int converts implicitly to ObscuredInt when
                    // assigned. Stored text "2" would set the field to 2 instead.
                    _trainingBaseOrder = int.Parse(SavedataManager.GetString(MEMBER_TRAINING_BASE_ORDER_KEY, ORDER_ATTRIBUTE.ToString()));
                    // The trainer order is read after the training-base order, the reverse of
                    // their field order. Each statement touches only its own field, so the
                    // sequence has no effect on the results.
                    _trainerOrder = int.Parse(SavedataManager.GetString(MEMBER_TRAINER_ORDER_KEY, ORDER_PARAMETER.ToString()));
                    _sortTrainerAttribute = int.Parse(SavedataManager.GetString(MEMBER_TRAINER_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortTrainerParameter = int.Parse(SavedataManager.GetString(MEMBER_TRAINER_PARAMETER_SORT_KEY, STATE_DEFAULTCHOICE.ToString()));
                    _sortTrainingBaseAttribute = int.Parse(SavedataManager.GetString(MEMBER_TRAINING_BASE_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortTrainingBaseParameter = int.Parse(SavedataManager.GetString(MEMBER_TRAINING_BASE_PARAMETER_SORT_KEY, STATE_DEFAULTCHOICE.ToString()));
                    _limitBaseOrder = int.Parse(SavedataManager.GetString(MEMBER_LIMIT_BASE_ORDER_KEY, ORDER_ATTRIBUTE.ToString()));
                    _sortLimitBaseAttribute = int.Parse(SavedataManager.GetString(MEMBER_LIMIT_BASE_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortLimitBaseParameter = int.Parse(SavedataManager.GetString(MEMBER_LIMIT_BASE_PARAMETER_SORT_KEY, STATE_DEFAULTCHOICE.ToString()));
                    _sellOrder = int.Parse(SavedataManager.GetString(MEMBER_SELL_ORDER_KEY, ORDER_PARAMETER.ToString()));
                    _sortSellAttribute = int.Parse(SavedataManager.GetString(MEMBER_SELL_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortSellParameter = int.Parse(SavedataManager.GetString(MEMBER_SELL_PARAMETER_SORT_KEY, STATE_DEFAULTCHOICE.ToString()));
                    _memberListOrder = int.Parse(SavedataManager.GetString(MEMBER_LIST_ORDER_KEY, ORDER_PARAMETER.ToString()));
                    _sortMemberListAttribute = int.Parse(SavedataManager.GetString(MEMBER_LIST_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    // This fallback is STATE_COST.ToString(), "2". The member-list parameter
                    // therefore comes back as 2 when the fallback text is the one parsed, matching
                    // the initializer.
                    _sortMemberListParameter = int.Parse(SavedataManager.GetString(MEMBER_LIST_PARAMETER_SORT_KEY, STATE_COST.ToString()));
                    _memberPotentialOrder = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_ORDER_KEY, ORDER_DEFAULT.ToString()));
                    _sortMemberPotentialAttribute = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortMemberPotentialParameter = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_PARAMETER_SORT_KEY, STATE_DEFAULT.ToString()));
                    // The nine filter reads share PRM_DONT_FIX.ToString(), "0", as their fallback
                    // text, so each filter parses to 0, its unset value, whenever that fallback is
                    // used.
                    _sortMemberPotentialReleaseAvailable = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_RELEASE_AVAILABLE_KEY, PRM_DONT_FIX.ToString()));
                    _sortMemberPotentialVoice = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_VOICE_KEY, PRM_DONT_FIX.ToString()));
                    _sortMemberPotentialBirth = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_SELECT_BIRTH_KEY, PRM_DONT_FIX.ToString()));
                    _sortMemberPotentialAge = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_SELECT_AGE_KEY, PRM_DONT_FIX.ToString()));
                    _sortMemberPotentialHeight = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_SELECT_HEIGHT_KEY, PRM_DONT_FIX.ToString()));
                    _sortMemberPotentialBlood = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_SELECT_BLOOD_KEY, PRM_DONT_FIX.ToString()));
                    _sortMemberPotentialB = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_SELECT_B_KEY, PRM_DONT_FIX.ToString()));
                    _sortMemberPotentialH = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_SELECT_H_KEY, PRM_DONT_FIX.ToString()));
                    _sortMemberPotentialW = int.Parse(SavedataManager.GetString(MEMBER_POTENTIAL_SELECT_W_KEY, PRM_DONT_FIX.ToString()));
                    _memberEditOrder = int.Parse(SavedataManager.GetString(MEMBER_EDIT_ORDER_KEY, ORDER_ATTRIBUTE.ToString()));
                    _sortMemberEditAttribute = int.Parse(SavedataManager.GetString(MEMBER_EDIT_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortMemberEditParameter = int.Parse(SavedataManager.GetString(MEMBER_EDIT_PARAMETER_SORT_KEY, STATE_DEFAULT.ToString()));
                    _memberCardStorageListOrder = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_LIST_ORDER_KEY, ORDER_PARAMETER.ToString()));
                    _sortMemberCardStorageListAttribute = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_LIST_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortMemberCardStorageListParameter = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_LIST_PARAMETER_SORT_KEY, STATE_COST.ToString()));
                    _memberCardStorageEnterListOrder = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_ENTER_LIST_ORDER_KEY, ORDER_PARAMETER.ToString()));
                    _sortMemberCardStorageEnterListAttribute = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_ENTER_LIST_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortMemberCardStorageEnterListParameter = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_ENTER_LIST_PARAMETER_SORT_KEY, STATE_COST.ToString()));
                    _memberCardStorageExitListOrder = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_EXIT_LIST_ORDER_KEY, ORDER_PARAMETER.ToString()));
                    _sortMemberCardStorageExitListAttribute = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_EXIT_LIST_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortMemberCardStorageExitListParameter = int.Parse(SavedataManager.GetString(MEMBER_CARD_STORAGE_EXIT_LIST_PARAMETER_SORT_KEY, STATE_COST.ToString()));
                    // The guest-edit trio's keys begin with PROFILE rather than MEMBER, but it is
                    // restored in the same pass as the member groups.
                    _profileGuestEditOrder = int.Parse(SavedataManager.GetString(PROFILE_GUEST_EDIT_ORDER_KEY, ORDER_ATTRIBUTE.ToString()));
                    _sortProfileGuestEditAttribute = int.Parse(SavedataManager.GetString(PROFILE_GUEST_EDIT_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortProfileGuestEditParameter = int.Parse(SavedataManager.GetString(PROFILE_GUEST_EDIT_PARAMETER_SORT_KEY, STATE_DEFAULT.ToString()));
                }

                /// <summary>
                /// Restores only the event-edit trio, with fallbacks ORDER_ATTRIBUTE,
                /// ATTRIBUTE_DEFAULT and STATE_DEFAULT, which match those fields' initializers. It
                /// is independent of Load, so the two can be called in either order without
                /// overwriting each other's fields.
                /// </summary>
                public void EventLoad()
                {
                    // As in Load, text that int.Parse rejects throws here and stops before the
                    // attribute and parameter fields are read.
                    _eventEditOrder = int.Parse(SavedataManager.GetString(EVENT_EDIT_ORDER_KEY, ORDER_ATTRIBUTE.ToString()));
                    _sortEventEditAttribute = int.Parse(SavedataManager.GetString(EVENT_EDIT_ATTRIBUTE_SORT_KEY, ATTRIBUTE_DEFAULT.ToString()));
                    _sortEventEditParameter = int.Parse(SavedataManager.GetString(EVENT_EDIT_PARAMETER_SORT_KEY, STATE_DEFAULT.ToString()));
                }

                // 並び順の初期値 (MemberListManager.eOrderType: 0 none, 1 ascending, 2 descending)
                public const int ORDER_DEFAULT = 0;
                /// <summary>
                /// ORDER_ATTRIBUTE and ORDER_PARAMETER hold 1 and 2, the same numbers as
                /// SortOrder.Up and SortOrder.Down below. For example, casting SortOrder.Down to
                /// int gives 2, which equals the default of _trainerOrder.
                /// </summary>
                public const int ORDER_ATTRIBUTE = 1;
                public const int ORDER_PARAMETER = 2;
                // 属性ソートの初期値 (MemberPopupSort.eAttributeSort.None)
                public const int ATTRIBUTE_DEFAULT = 3;
                // パラメーターソートの初期値 (values not shown by the code)
                public const int STATE_DEFAULT = 0;
                /// <summary>
                /// The three parameter-sort constants are 0, 1 and 2. The meaning of each number is
                /// decided by the code that reads these fields, not by this class.
                /// </summary>
                public const int STATE_DEFAULTCHOICE = 1;
                public const int STATE_COST = 2;
                // 詳細検索の条件なし
                public const int PRM_DONT_FIX = 0;

                /// <summary>
                /// 並び順
                /// </summary>
                public enum SortOrder
                {
                    /// <summary>
                    /// Casting Up to int gives 1 and Down gives 2. An order field holding
                    /// ORDER_DEFAULT (0) has no matching member here.
                    /// </summary>
                    Up = 1,	// MemberListManager.eOrderType.Asc
                    Down = 2,	// Desc
                }
            }
        }
    }
