/*
 * Runs the daily login-bonus screen. Start reads the pending login-bonus entries from TempData and
 * sorts them by runtime type into normal, first-time, campaign, cumulative-total and
 * special-reward data, filling counters and lists and queuing every asset bundle they need before
 * starting the load. FinishLoad then builds the sheet animation with reward icons, board and
 * character illustrations, and marks for the days already passed. Taps on NextButton drive
 * _LoginBonusState through zoom in, zoom out and stamping, and motion end callbacks turn the tap
 * collider back on. After the stamp, CheckNextPopup works through the remaining counters in a
 * fixed order, and each popup close calls it again; once nothing is left it plays an out timeline
 * whose finish changes the view.
 */
using System.Collections.Generic;

using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

using UnityEngine;

namespace Stage
{
    public class LoginBonus : ViewBase
    {
        /// <summary>
        /// Text ids for the navigator comment slots: FinishLoad puts TODAY in slot 00, TOMMOROW in
        /// slots 01 and 02, and CAMPAIGN in slots 03 and 04 of TXT_txt_naviComment.
        /// </summary>
        private const StaticText.TextId CHIHIRO_COMMENT_TODAY = StaticText.TextId.LoginBonus0001;
        private const StaticText.TextId CHIHIRO_COMMENT_TOMMOROW = StaticText.TextId.LoginBonus0002;
        private const StaticText.TextId CHIHIRO_COMMENT_CAMPAIGN = StaticText.TextId.LoginBonus0003;

        private const StaticText.TextId LOGINBONUS_TEXT_TOTAL = StaticText.TextId.LoginBonus0004;
        private const StaticText.TextId LOGINBONUS_TEXT_NORMAL = StaticText.TextId.LoginBonus0005;
        /// <summary>
        /// FinishLoad picks the sheet's system message from these ids. SYSTEM is formatted with the
        /// reward name, SYSTEM_MULTI with the name and count when an item reward has a count above
        /// 1, and JEWEL with the count alone for reward type 4.
        /// </summary>
        private const StaticText.TextId LOGINBONUS_TEXT_SYSTEM = StaticText.TextId.LoginBonus0006;
        private const StaticText.TextId LOGINBONUS_TEXT_JEWEL = StaticText.TextId.LoginBonus0007;
        /// <summary>
        /// LoginBonusCampaign builds one line per reward from these formats. CAMPAIGN_TEXT_JEWEL
        /// takes only the value for type 4, CAMPAIGN_GET_TEXT_MULTI takes name and value for items
        /// with a value above 1, and CAMPAIGN_GET_TEXT takes just the name.
        /// </summary>
        private const StaticText.TextId CAMPAIGN_TEXT_JEWEL = StaticText.TextId.LoginBonus0008;
        /// <summary>
        /// Title for the cumulative-total popup: the day count followed by the name of login-bonus
        /// master entry 1. For example, 30 days and the name "X" give "30日X".
        /// </summary>
        private const string TOTAL_BONUS_TEXT = "{0}日{1}";
        /// <summary>
        /// TEXT_MONEY and TEXT_FRIENDPT are formatted with the reward value for reward types 1 and
        /// 2, both on the sheet and in campaign lines.
        /// </summary>
        private const StaticText.TextId TEXT_MONEY = StaticText.TextId.Common0073;
        private const StaticText.TextId TEXT_FRIENDPT = StaticText.TextId.LoginBonus0009;
        private const StaticText.TextId LOGINBONUS_TEXT_SYSTEM_MULTI = StaticText.TextId.LoginBonus0010;
        private const StaticText.TextId CAMPAIGN_GET_TEXT = StaticText.TextId.LoginBonus0011;
        private const StaticText.TextId CAMPAIGN_GET_TEXT_MULTI = StaticText.TextId.LoginBonus0012;
        private const StaticText.TextId TEXT_JEWEL = StaticText.TextId.LoginBonus0013;

        /// <summary>
        /// Resources paths for reward icon textures: Item for types 1, 2, 4 and 5, Card for 6, Room
        /// for 7 and Jacket for 8. The room path pads the id to six digits, so id 42 gives
        /// "Room/Icon/000042/" followed by the image name.
        /// </summary>
        private const string RESOURCE_PATH_ITEM = "Item/{0}";
        private const string RESOURCE_PATH_CARD = "Card/{0}/card/{1}";
        private const string RESOURCE_PATH_ROOMITEM = "Room/Icon/{0:D6}/{1}";
        private const string RESOURCE_PATH_JACKET = "Jacket/{0}/{1}";
        // 任意の文字数。スペースで終わるので、本来よりも1文字少なく設定されている
        private const int VALUE_TEXT_LENGTH = 19;

        /// <summary>
        /// Animation objects that FinishLoad and the Create methods instantiate: the main sheet,
        /// the first-time (start dash) reward board, the campaign board and the flower transition.
        /// </summary>
        private const string LOGIN_BONUS_ANIMATION = "Anime/LoginBonus/pf_fl_lib_main_00";
        private const string STARTDASH_ANIMATION = "Anime/LoginBonus/pf_fl_lib_campaign_00";
        private const string CAMPAIGN_ANIMATION = "Anime/LoginBonus/pf_fl_lib_campaign_01";
        private const string FLOWER_ANIMATION = "Anime/Common/pf_fl_cmn_sceneChange_00";

        /// <summary>
        /// Timeline labels on the main sheet animation. This code plays zoom_in, zoom_out,
        /// board_change, out_1 and out_2, and CheckNextPopup compares the current label with wait_4
        /// to choose between the two out labels.
        /// </summary>
        private const string TIMELINE_START = "start";
        // タグ無し
        private const string TIMELINE_MSG1_ON = "msg_1_on";
        // タグ無し
        private const string TIMELINE_WAIT1 = "wait_1";
        private const string TIMELINE_ZOOM_IN = "zoom_in";
        // タグ無し
        private const string TIMELINE_WAIT2 = "wait_2";
        private const string TIMELINE_ZOOM_OUT = "zoom_out";
        private const string TIMELINE_WAIT3 = "wait_3";
        private const string TIMELINE_OUT1 = "out_1";
        private const string TIMELINE_BOARDCHANGE = "board_change";
        // タグ無し
        private const string TIMELINE_WAIT4 = "wait_4";
        private const string TIMELINE_OUT2 = "out_2";
        // タグ無し
        private const string TIMELINE_CAMPAIGN_1 = "campaign_00";
        // タグ無し
        private const string TIMELINE_CAMPAIGN_2 = "campaign_01";

        /// <summary>
        /// Label prefixes passed to SetSe: the main sheet motion uses SE_TAG, and both reward
        /// boards use SE_TAG_FIRST.
        /// </summary>
        private const string SE_TAG = "se_title_login_";
        private const string SE_TAG_FIRST = "se_room_boxopen_";

        /// <summary>
        /// Label prefix that SetVoice registers on the main sheet motion.
        /// </summary>
        private const string CHIHIRO_VOICE_TAG = "voice_000_3_0";
        /// <summary>
        /// Render order values: 1000 for the sheet, 10000 for the skip button player, 10600 for the
        /// start dash board, 11000 for the campaign board and 12000 for the flower. PopupInit
        /// separately uses 11500 for both sort order and depth.
        /// </summary>
        private const int PLACE_ANIME_SORT_ORDER = 1000;
        private const int SKIP_BUTTON_SORT_ORDER = 10000;
        private const int FLOWER_ANIME_SORT_OFFSET = 12000;
        private const int STARTDASH_ANIME_SORT_OFFSET = 10600;
        private const int CAMPAIGN_ANIME_SORT_OFFSET = 11000;
        private const int ANV_ANIME_SORT_OFFSET = 10800;
        /// <summary>
        /// Asset bundle base names. Start turns them into file names with UNITY3D_STR or
        /// LOGINBONUS_AB_PATH. For example, card id 1001 gives "card_1001_m.unity3d". Board week 1,
        /// number 3 gives "board_01_03", which is queued as "loginbonus_board_01_03.unity3d" and
        /// loaded as "LoginBonus/board_01_03".
        /// </summary>
        private const string CARD = "card_{0}_m";
        private const string ROOM_ITEM_AB = "room_icon_{0:D6}";
        private const string LIVE_DETAIL_AB = "jacket_{0}";
        private const string CAMPAIGN_BG = "bg_{0:D4}";
        private const string BOARD_ILLUST = "board_{0:D2}_{1:D2}";
        /// <summary>
        /// Character illustration names parts_00 to parts_30, built by LoadMikuIllust and indexed
        /// by mikuIllustNum.
        /// </summary>
        private const string ILLUST_MIKU = "parts_{0:D2}";
        private const string LOGINBONUS_AB_PATH = "loginbonus_{0}.unity3d";
        /// <summary>
        /// The front parts plane receives the illustration chosen at load. The back plane receives
        /// the next one when a week completes in OnNextSumiAnimation.
        /// </summary>
        private const string BOARD_ILLUST_PARTS_NAME_FRONT = "PLN_dum_board_illust_parts_00";
        private const string BOARD_ILLUST_PARTS_NAME_BACK = "PLN_dum_board_illust_parts_01";

        /// <summary>
        /// Flow through the states that the code assigns: eStart at construction, then eWait1 from
        /// StartViewProcess, then eWait2 and eZoomOut from taps. OnNextSumiAnimation may switch to
        /// eBoardChange. The exits end in eSpecialRewardPopupWait while that popup is open, or in
        /// eOut2 once an out timeline starts.
        /// </summary>
        private enum eLoginBonusState
        {
            eStart,
            eMsg1_On,
            eWait1,
            eZoomIn,
            eWait2,
            eZoomOut,
            eWait3,
            eOut1,
            eBoardChange,
            eWait4,
            eSpecialRewardPopupWait,
            eOut2,
            eCampaign1,
            eCampaign2,
            eWait5
        }

        /// <summary>
        /// The shared popup is loaded from POPUP_PATH in PopupInit. Its height is 350 for one
        /// reward line and 404 when the campaign popup shows two lines.
        /// </summary>
        private const string POPUP_PATH = "Prefabs/Parts/PopupNoTitleS";
        private const string POPUP_LABEL_PATH = "Prefabs/Parts/PopupLabelOnly";
        private const int POPUP_HEIGHT = 350;
        private const int POPUP_HEIGHT_MULTI = 404;
        private const int POPUP_SORT_ORDER = 11500;
        private const int POPUP_SORT_DEPTH = 11500;
        /// <summary>
        /// WEEK_COUNT is the number of stamp slots (01 to 07) on a sheet, and stamping slot 7
        /// triggers the board change. ILLUST_BOARD_COUNT is the number of boards per set, and
        /// SetMikuIllustNum also uses it for its modulus of 8. MIKU_ILLUST_COUNT is the wrap size
        /// for the character illustration index.
        /// </summary>
        private const int WEEK_COUNT = 7;
        private const int ILLUST_BOARD_COUNT = 4;
        private const string UNITY3D_STR = "{0}.unity3d";
        private const int MIKU_ILLUST_COUNT = 31;

        /// <summary>
        /// Inspector-assigned prefabs. PopupInit and SpecialPopupInit instantiate them and read
        /// LoginBonusPopup and LoginBonusSpecialRewardPopup from them, then add them as children of
        /// the shared popup.
        /// </summary>
        [SerializeField]
        private GameObject _popupCampaignObj = null;
        [SerializeField]
        private GameObject _specialRewardPopupObj = null;

        /// <summary>
        /// Starts at 7, and Start subtracts each normal entry's count_num. FinishLoad treats
        /// WEEK_COUNT - dayCount as today's slot: count_num 3 leaves dayCount at 4, so today is
        /// slot 3.
        /// </summary>
        private int dayCount = WEEK_COUNT;
        private System.DateTime _dateTime;
        private MelvefenPlayer _loginBonusAnimation = null;
        private MelvefenPlayer _skipButton = null;
        private MelvefenPlayer _flowerAnimationFl = null;
        private MelvefenPlayer _startDashAnimeFl = null;
        private MelvefenPlayer _campaignAnimeFl = null;
        /// <summary>
        /// Both dictionaries are keyed by campaign id. _dicCampaign holds the detail rows for
        /// today's day of that campaign. _dicCampaignNameList holds one icon path per day of the
        /// campaign, where index = day - 1.
        /// </summary>
        private Dictionary<int, List<MasterLoginBonusDetail.LoginBonusDetail>> _dicCampaign = new Dictionary<int, List<MasterLoginBonusDetail.LoginBonusDetail>>();
        private Dictionary<int, List<string>> _dicCampaignNameList = new Dictionary<int, List<string>>();
        /// <summary>
        /// _listloginBonusNormalName gets one icon path per normal day whose reward type the switch
        /// handles. Entry i goes to plane PLN_dum_item_{i+1}, so a day with an unhandled type moves
        /// every later icon down one plane.
        /// </summary>
        private List<MasterLoginBonusDetail.LoginBonusDetail> _listloginBonusNormal = new List<MasterLoginBonusDetail.LoginBonusDetail>();
        private List<MasterLoginBonusDetail.LoginBonusDetail> _listLoginBonusFirst = new List<MasterLoginBonusDetail.LoginBonusDetail>();
        private List<MasterLoginBonusDetail.LoginBonusDetail> _listLoginBonusCampaign = new List<MasterLoginBonusDetail.LoginBonusDetail>();
        private List<MasterLoginBonusTotal.LoginBonusTotal> _listLoginBonusTotal = new List<MasterLoginBonusTotal.LoginBonusTotal>();
        private List<string> _listloginBonusNormalName = new List<string>();
        private List<string> _listCampaignName = new List<string>();
        /// <summary>
        /// Index 0 is a null placeholder, so indexes 1 to 4 match board numbers 01 to 04.
        /// </summary>
        private List<string> _listBoardIllustNum = new List<string>();
        private List<string> _listMikuIllustNum = new List<string>();
        /// <summary>
        /// Slot components of the start dash board (five slots) and of the campaign board. The
        /// Reset methods fill them, and they are indexed by a day count minus 1.
        /// </summary>
        private List<FlPlane> _plListGet = new List<FlPlane>();
        private List<FlPlane> _plListWhite = new List<FlPlane>();
        private List<FlObject> _objListParticle = new List<FlObject>();
        private List<FlMotion> _motListGetAnim = new List<FlMotion>();
        private List<FlPlane> _plListGetCam = new List<FlPlane>();
        private List<FlObject> _objListParticleCam = new List<FlObject>();
        private List<FlMotion> _motListGetAnimCam = new List<FlMotion>();
        /// <summary>
        /// Campaign ids in the order they first appear in Start. campaignNum is the cursor that
        /// CampaignAnimationReset advances, one campaign per call.
        /// </summary>
        private List<int> _campaignIdList = new List<int>();
        /// <summary>
        /// Goes false on the first skip or on the tap after zoom out, and nothing sets it back to
        /// true. This makes SkipButtonAction effective only once.
        /// </summary>
        private bool _isEnableSkip = true;
        private string illustNum;
        /// <summary>
        /// boardillustWeekNum is 1 in odd months and 2 in even months. boardIllustNum indexes
        /// _listBoardIllustNum and is capped at 4 when a week completes.
        /// </summary>
        private int boardillustWeekNum;
        private int boardIllustNum;
        /// <summary>
        /// Index into _listMikuIllustNum, kept within 0 to 30 by wrapping at MIKU_ILLUST_COUNT.
        /// </summary>
        private int mikuIllustNum;
        private string mikuIllustName;
        private GameObject _popUp;
        private GameObject _popupStartDash;
        /// <summary>
        /// StartViewProcess moves this to eWait1, the first state that OnClickButton reacts to.
        /// </summary>
        private eLoginBonusState _LoginBonusState = eLoginBonusState.eStart;
        /// <summary>
        /// _popupCampaign is the one Popup shared by every reward popup. loginBonusPopup is its
        /// start dash child, reused for first-time, campaign and total content.
        /// </summary>
        private Popup _popupCampaign = null;
        private LoginBonusPopup loginBonusPopup;
        /// <summary>
        /// Pending popup counts by kind. Start increments them, and LoginBonusTotal,
        /// LoginBonusFirst and LoginBonusCampaign decrement them as each popup is filled.
        /// CheckNextPopup moves on to the exit once they reach zero. totalJewelCount is the index
        /// of the next entry in _listLoginBonusTotal.
        /// </summary>
        private int totalLoginCount;
        private int totalJewelCount;
        private int firstLoginCount;
        private int campaignLoginCount;
        private int campaignNum;
        private int userId;
        /// <summary>
        /// The NextButton child. Its BoxCollider is disabled while stamp and transition motions run
        /// and re-enabled by their end callbacks.
        /// </summary>
        private GameObject _placeAnime;
        private GameObject _touchFlag;
        private GameObject _flowerAnimeObj;
        private GameObject _startDashAnimeObj;
        private GameObject _campaignAnimeObj;
        private Texture2D boardIllustTex;
        private Texture2D mikuIllustTex;
        private Texture2D campaignTex;
        private FlMotion motionAll;
        private FlPlane planeItemSumi;
        private FlPlane planeItemScale;
        private FlPlane planeItemStamp;
        private FlPlane planeItemMagnet;
        private FlPlane planeItemNext;
        private FlPlane planeBoardIllust;
        private FlPlane planeBoardIllustParts;
        private FlObject flObjLightF;
        private FlObject flObjLightB;
        private FlObject flObjPaperAll;
        private FlObject flObjCircleAll;
        private FlMotion motionPaperAll;
        private FlMotion motionNext;
        private FlButton skipButton;
        private FlPlane planeGet;
        private FlPlane planeWhite;
        private FlObject objParticle;
        private FlMotion motGetAnime;
        private FlMotion motFirstCampaignAll;
        private FlPlane planeGetCam;
        private FlObject objParticleCam;
        private FlMotion motGetAnimeCam;
        private FlMotion motCampaignAll;
        /// <summary>
        /// Stays true unless SpecialPopupInit finds a special reward. OnFinishClosePopup sets it
        /// back to true after that popup closes, so the special reward popup opens once.
        /// </summary>
        private bool _isDoneSpecialRewardPopup = true;
        private LoginBonusSpecialRewardPopup _specialRewardPopup;
        private LoginBonusObjSpecialReward _loginBonusSpecialReward;

        private enum ePopupType
        {
            None,
            eStartDashCampaign,
            eSpecialReward,
        }

        /// <summary>
        /// Records which child was last opened so that OnFinishClosePopup knows whether to mark the
        /// special reward as done.
        /// </summary>
        private ePopupType _openPopupType = ePopupType.None;

        private FlMotion flowerMot;
        /// <summary>
        /// Many methods overwrite _loginBonus with the master row of whichever campaign they are
        /// handling. _loginBonusDetailNow is today's normal detail row, and _loginBonusDetailFirst
        /// is the first-time detail row.
        /// </summary>
        private MasterLoginBonus loginBonusMaster;
        private MasterLoginBonus.LoginBonus _loginBonus;
        private MasterLoginBonusTotal.LoginBonusTotal _loginBonusTotal;
        private MasterLoginBonusDetail.LoginBonusDetail _loginBonusDetailNow;
        private MasterLoginBonusDetail.LoginBonusDetail _loginBonusDetailFirst;

        // 重複ロードを防ぐ
        private void AddNonDuplicatedLoadResource(HashSet<string> checkSet, string assetName)
        {
            // The set is local to one Start call and only tracks names passed through here. The
            // fixed bundles in Start and the illustrations in LoadMikuIllust are queued directly.
            if (checkSet.Contains(assetName))
            {
                return;
            }

            checkSet.Add(assetName);
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(assetName);
        }

        private void Awake()
        {
        }

        // Use this for initialization
        private void Start()
        {
            // Registers everything to load: fixed atlases and animations first, then per-entry
            // bundles. Resolving master rows here fills the fields that FinishLoad and the tap
            // handlers read later.
            loginBonusMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterLoginBonus;
            _dateTime = TimeUtil.GetDateTime();

            var sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
            sceneManager.AddLoadResource("atlas_commonnew.unity3d");
            // ログインボーナス
            sceneManager.AddLoadResource("anime_fl_lib_main_00.unity3d");
            // 花
            sceneManager.AddLoadResource("anime_fl_cmn_scenechange_00.unity3d");
            // スタートダッシュ
            sceneManager.AddLoadResource("anime_fl_lib_campaign_00.unity3d");
            // 開催中キャンペーン
            sceneManager.AddLoadResource("anime_fl_lib_campaign_01.unity3d");

            // Each entry's runtime type selects one branch, and every branch ends in continue, so
            // an entry counts as at most one kind. Entries of other types are skipped.
            var dataList = SingletonMonoBehaviour<TempData>.instance.loginBonusData.listLoginBonus;
            // NextButton's BoxCollider is the tap area that TouchEnable and TouchDisable toggle.
            _touchFlag = transform.FindChild("NextButton").gameObject;
            var checkSet = new HashSet<string>();
            for (var count = 0 ; count < dataList.Count ; count++)
            {
                var data = dataList[count];
                if (data is LoginBonusObjTotal)
                {
                    var dataTotal = data as LoginBonusObjTotal;
                    var masterLoginBonusTotal = SingletonMonoBehaviour<MasterDataManager>.instance.masterLoginBonusTotal;
                    // The total row is looked up by its day count. Total rows are collected in
                    // list order, which is the order LoginBonusTotal shows them.
                    var bonusData = masterLoginBonusTotal.Get(dataTotal.days);
                    _loginBonusTotal = bonusData;
                    _listLoginBonusTotal.Add(_loginBonusTotal);
                    AddNonDuplicatedLoadResource(checkSet, string.Format(UNITY3D_STR, _loginBonusTotal.image));
                    totalLoginCount++;
                    continue;
                }
                if (data is LoginBonusObjFirst)
                {
                    var dataFirst = data as LoginBonusObjFirst;
                    var masterLoginBonusDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLoginBonusDetail;
                    // Only the first row matching campaign, lap and today's count is used. With
                    // several first-time entries, _loginBonusDetailFirst keeps the last one.
                    var bonusData = masterLoginBonusDetail.GetListWithCampaignIdAndRapAndCount(dataFirst.campaign_id, (ushort)dataFirst.rap , (ushort)dataFirst.count_num)[0];
                    _listLoginBonusFirst.Add(bonusData);
                    _loginBonusDetailFirst = bonusData;
                    AddNonDuplicatedLoadResource(checkSet, string.Format(UNITY3D_STR, _loginBonusDetailFirst.image));
                    firstLoginCount++;
                    continue;
                }
                if (data is LoginBonusObjNormal)
                {
                    var dataNormal = data as LoginBonusObjNormal;
                    var masterLoginBonusDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLoginBonusDetail;
                    // Each normal entry moves today's slot forward by its count_num.
                    dayCount -= dataNormal.count_num;
                    var listLoginBonus = masterLoginBonusDetail.GetListWithCampaignIdAndRapAndCount(dataNormal.campaign_id, (ushort)dataNormal.rap, (ushort)dataNormal.count_num);
                    var bonusData = listLoginBonus[0];
                    // The campaign's master row gives countNum, the number of days on the sheet,
                    // which the loop below walks.
                    _loginBonus = loginBonusMaster.Get(bonusData.campaignId);
                    // 通常ログインボーナス演出
                    for (int i = 0 ; i < _loginBonus.countNum ; i++)
                    {
                        // Fetches row i + 1 so that the icon list covers every day of the sheet,
                        // not just today.
                        bonusData = masterLoginBonusDetail.GetListWithCampaignIdAndRapAndCount(dataNormal.campaign_id, (ushort)dataNormal.rap, (ushort)(i + 1))[0];
                        var str = "";
                        var iconPath = "";
                        switch (bonusData.rewardType)
                        {
                        case 1:
                            str = (string)bonusData.image;
                            iconPath = string.Format(RESOURCE_PATH_ITEM, bonusData.image);
                            _listloginBonusNormalName.Add(iconPath);
                            break;
                        case 2:
                            str = (string)bonusData.image;
                            iconPath = string.Format(RESOURCE_PATH_ITEM, bonusData.image);
                            _listloginBonusNormalName.Add(iconPath);
                            break;
                        case 4:
                            str = (string)bonusData.image;
                            iconPath = string.Format(RESOURCE_PATH_ITEM, bonusData.image);
                            _listloginBonusNormalName.Add(iconPath);
                            break;
                        case 5:
                            str = (string)bonusData.image;
                            iconPath = string.Format(RESOURCE_PATH_ITEM, bonusData.image);
                            _listloginBonusNormalName.Add(iconPath);
                            break;
                        case 6:
                            str = string.Format(CARD, bonusData.rewardId);
                            iconPath = string.Format(RESOURCE_PATH_CARD, bonusData.rewardId, bonusData.image);
                            _listloginBonusNormalName.Add(iconPath);
                            break;
                        case 7:
                            str = string.Format(ROOM_ITEM_AB, bonusData.rewardId);
                            iconPath = string.Format(RESOURCE_PATH_ROOMITEM, bonusData.rewardId, bonusData.image);
                            _listloginBonusNormalName.Add(iconPath);
                            break;
                        case 8:
                            str = string.Format(LIVE_DETAIL_AB, bonusData.rewardId);
                            iconPath = string.Format(RESOURCE_PATH_JACKET, bonusData.rewardId, bonusData.image);
                            _listloginBonusNormalName.Add(iconPath);
                            break;
                        default:
                            break;
                        }
                        _listloginBonusNormal.Add(bonusData);
                        // Today's row is the one whose day number equals count_num, for example
                        // day 3 when count_num is 3.
                        if (i + 1 == dataNormal.count_num)
                        {
                            _loginBonusDetailNow = bonusData;
                        }
                        // For image-based types, str is the image name itself, so shared icons
                        // across days are queued once through the set.
                        AddNonDuplicatedLoadResource(checkSet, string.Format(UNITY3D_STR, str));
                    }
                    // ボードイラストのロード
                    boardIllustNum = dataNormal.bg_rap;
                    // Month parity selects the board set, for example March gives set 01 and April
                    // gives set 02.
                    if (_dateTime.Month % 2 == 0)
                    {
                        boardillustWeekNum = 2;
                    }
                    else
                    {
                        boardillustWeekNum = 1;
                    }

                    // Queues all four boards of the set, for example board_01_01 to board_01_04,
                    // because a completed week can switch to the next board without loading.
                    _listBoardIllustNum.Add(null);
                    for(var i = 0; i < ILLUST_BOARD_COUNT; ++i)
                    {
                        var j = i + 1;
                        illustNum = string.Format(BOARD_ILLUST, boardillustWeekNum, j);
                        _listBoardIllustNum.Add("LoginBonus/" + illustNum);
                        AddNonDuplicatedLoadResource(checkSet, string.Format(LOGINBONUS_AB_PATH, illustNum));
                    }
                    continue;
                }
                if (data is LoginBonusObjCampaign)
                {
                    var dataCampaign = data as LoginBonusObjCampaign;
                    var masterLoginBonusDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLoginBonusDetail;
                    // Unlike the normal branch, the whole row list for today is kept, because
                    // LoginBonusCampaign writes one popup line per row.
                    _listLoginBonusCampaign = masterLoginBonusDetail.GetListWithCampaignIdAndRapAndCount(dataCampaign.campaign_id, (ushort)dataCampaign.rap, (ushort)dataCampaign.count_num);
                    MasterLoginBonusDetail.LoginBonusDetail bonusData = _listLoginBonusCampaign[0];
                    _loginBonus = loginBonusMaster.Get(_listLoginBonusCampaign[0].campaignId);
                    // A campaign id repeated in the data is added once, which keeps campaignNum
                    // and campaignLoginCount in step.
                    if (!_campaignIdList.Contains(dataCampaign.campaign_id))
                    {
                        _campaignIdList.Add(dataCampaign.campaign_id);
                    }
                    if (!_dicCampaign.ContainsKey(dataCampaign.campaign_id))
                    {
                        _dicCampaign.Add(dataCampaign.campaign_id, _listLoginBonusCampaign);
                        // A fresh list is required because the dictionary stores this reference,
                        // and reusing it would mix icon paths from different campaigns.
                        _listCampaignName = new List<string>();
                        // 開催中キャンペーン演出
                        for (int i = 0 ; i < _loginBonus.countNum; i++)
                        {
                            // 順番情報重複設定
                            bonusData = masterLoginBonusDetail.GetListWithCampaignIdAndRapAndCount(dataCampaign.campaign_id, (ushort)dataCampaign.rap, (ushort)(i + 1))[0];
                            var str = "";
                            var iconPath = "";
                            switch (bonusData.rewardType)
                            {
                            case 1:
                                str = (string)bonusData.image;
                                iconPath = string.Format(RESOURCE_PATH_ITEM, bonusData.image);
                                _listCampaignName.Add(iconPath);
                                break;
                            case 2:
                                str = (string)bonusData.image;
                                iconPath = string.Format(RESOURCE_PATH_ITEM, bonusData.image);
                                _listCampaignName.Add(iconPath);
                                break;
                            case 4:
                                str = (string)bonusData.image;
                                iconPath = string.Format(RESOURCE_PATH_ITEM, bonusData.image);
                                _listCampaignName.Add(iconPath);
                                break;
                            case 5:
                                str = (string)bonusData.image;
                                iconPath = string.Format(RESOURCE_PATH_ITEM, bonusData.image);
                                _listCampaignName.Add(iconPath);
                                break;
                            case 6:
                                str = (string)bonusData.image;
                                iconPath = string.Format(RESOURCE_PATH_CARD, bonusData.rewardId, bonusData.image);
                                _listCampaignName.Add(iconPath);
                                break;
                            case 7:
                                str = string.Format(ROOM_ITEM_AB, bonusData.rewardId);
                                iconPath = string.Format(RESOURCE_PATH_ROOMITEM, bonusData.rewardId, bonusData.image);
                                _listCampaignName.Add(iconPath);
                                break;
                            case 8:
                                str = string.Format(LIVE_DETAIL_AB, bonusData.rewardId);
                                iconPath = string.Format(RESOURCE_PATH_JACKET, bonusData.rewardId, bonusData.image);
                                _listCampaignName.Add(iconPath);
                                break;
                            default:
                                break;
                            }
                            AddNonDuplicatedLoadResource(checkSet, string.Format(UNITY3D_STR, str));
                        }
                    }
                    // campaignLoginCount counts distinct campaign ids, and each one later gets its
                    // own board animation and popup.
                    if (!_dicCampaignNameList.ContainsKey(dataCampaign.campaign_id))
                    {
                        _dicCampaignNameList.Add(dataCampaign.campaign_id, this._listCampaignName);
                        campaignLoginCount++;
                    }
                    // Each campaign background bundle is queued by id, for example campaign 12
                    // gives loginbonus_bg_0012.unity3d, which CampaignAnimationPlay loads as
                    // LoginBonus/bg_0012.
                    var campaignBgName = string.Format(CAMPAIGN_BG
                                             , bonusData.campaignId);
                    AddNonDuplicatedLoadResource(checkSet, string.Format(LOGINBONUS_AB_PATH, campaignBgName));
                    continue;
                }
                if (data is LoginBonusObjSpecialReward)
                {
                    var castedData = data as LoginBonusObjSpecialReward;
                    // Only the icon bundle is queued here. The popup is built in FinishLoad
                    // through SpecialPopupInit, and a later special entry replaces an earlier one.
                    var assetBundlePath = StageUtil.GetRewardIconAssetBundlePath(castedData.reward_type, castedData.reward_id, castedData.reward_value, false);
                    AddNonDuplicatedLoadResource(checkSet, assetBundlePath);
                    _loginBonusSpecialReward = castedData;
                    continue;
                }
            }

            // The illustrations and the popup are set up before StartLoad, so everything is queued
            // before loading begins. SpecialPopupInit depends on the popup that PopupInit creates
            // here.
            LoadMikuIllust();
            PopupInit();

            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        private void LoadMikuIllust()
        {
            // Queues all 31 character illustrations, because the index is only known after
            // SetMikuIllustNum runs and can move by 8 on a board change.
            for(var i = 0; i < MIKU_ILLUST_COUNT; ++i)
            {
                mikuIllustName = string.Format(ILLUST_MIKU, i);
                _listMikuIllustNum.Add("LoginBonus/" + mikuIllustName);
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format(LOGINBONUS_AB_PATH, mikuIllustName));
            }
        }

        private void CreateFlowerAnimation()
        {
            // FinishLoad can call this from both the first-time and campaign branches, and the
            // null check keeps one flower instance. The flower stays inactive until
            // PlayFlowerAnimation.
            if (_flowerAnimeObj == null)
            {
                _flowerAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(FLOWER_ANIMATION, true, false)) as GameObject;
                _flowerAnimationFl = _flowerAnimeObj.AddComponent<MelvefenPlayer>();
                _flowerAnimationFl.Init("MOT_root");
                _flowerAnimationFl.sortOffset = FLOWER_ANIME_SORT_OFFSET;
                _flowerAnimationFl.transform.SetParent(gameObject.transform);
                _flowerAnimationFl.transform.localScale = Vector3.one;
                _flowerAnimationFl.isOneShot = false;
                _flowerAnimeObj.SetActive(false);
            }
        }

        private void PlayFlowerAnimation(System.Action setAction)
        {
            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
            // Callers pass StartDashAnimationPlay or CampaignAnimationReset as the action, and it
            // runs when the flower's "in" motion ends. This chains flower, then board, then popup.
            flowerMot = FlUtility.FindUI<FlMotion>(_flowerAnimationFl.root, _flowerAnimeObj, "MOT_root");
            flowerMot.SetResetModeType(FlMotion.ResetModeTypes.None);
            flowerMot.SetAction("in", setAction, FlMotionActionTypes.End);
            flowerMot.SetMotionPlay("in");
            _flowerAnimeObj.SetActive(true);
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lovemax_Flower, false);
        }

        private void StartDashAnimationCreate()
        {
            // Builds the first-time board once, hidden, with sound labels registered, then lays
            // out its slots through StartDashAnimationReset.
            _startDashAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(STARTDASH_ANIMATION, true, false)) as GameObject;
            _startDashAnimeFl = _startDashAnimeObj.AddComponent<MelvefenPlayer>();
            _startDashAnimeFl.Init("MOT_root");
            _startDashAnimeFl.sortOffset = STARTDASH_ANIME_SORT_OFFSET;
            _startDashAnimeFl.transform.SetParent(gameObject.transform);
            _startDashAnimeFl.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
            _startDashAnimeFl.isOneShot = false;
            motFirstCampaignAll = FlUtility.FindUI<FlMotion>(_startDashAnimeFl.root, _startDashAnimeObj, "OBJ_object0/MOT_all");
            SetSe(motFirstCampaignAll, SE_TAG_FIRST);
            _startDashAnimeObj.SetActive(false);
            StartDashAnimationReset();
        }

        private void StartDashAnimationReset()
        {
            // Five fixed slots. Each slot's "in" motion is given CheckNextPopup as its end action
            // and started, but every slot part is then deactivated. StartDashAnimationPlay
            // reactivates today's slot.
            for (var i = 0 ; i < 5 ; i++)
            {
                var planeGetPath = string.Format("PLN_get_{0:00}", i);
                var planeWhitePath = string.Format("PLN_white_{0:00}", i);
                var objParticlePath = string.Format("OBJ_particle_{0:00}", i);
                var motGetAnimePath = string.Format("OBJ_get_anim_{0:00}/offset/MOT_get_anim", i);
                planeGet = FlUtility.FindUI<FlPlane>(_startDashAnimeFl.root, _startDashAnimeObj, planeGetPath);
                planeWhite = FlUtility.FindUI<FlPlane>(_startDashAnimeFl.root, _startDashAnimeObj, planeWhitePath);
                objParticle = FlUtility.FindUI<FlObject>(_startDashAnimeFl.root, _startDashAnimeObj, objParticlePath);
                motGetAnime = FlUtility.FindUI<FlMotion>(_startDashAnimeFl.root, _startDashAnimeObj, motGetAnimePath);
                motGetAnime.SetResetModeType(FlMotion.ResetModeTypes.None);
                motGetAnime.SetAction("in", CheckNextPopup, FlMotionActionTypes.End);
                motGetAnime.SetMotionPlay("in");
                _plListGet.Add(planeGet);
                _plListWhite.Add(planeWhite);
                _objListParticle.Add(objParticle);
                _motListGetAnim.Add(motGetAnime);
                _plListGet[i].GameObject.SetActive(false);
                _plListWhite[i].GameObject.SetActive(false);
                _objListParticle[i].GameObject.SetActive(false);
                _motListGetAnim[i].GameObject.SetActive(false);
            }
            // Earlier days show as already collected. For example, count 3 activates the get
            // planes of slots 00 and 01.
            if ((ushort)_loginBonusDetailFirst.count > 1)
            {
                for (int i = 0 ; i < (ushort)_loginBonusDetailFirst.count - 1 ; i++)
                {
                    _plListGet[i].GameObject.SetActive(true);
                }
            }
        }

        private void StartDashAnimationPlay()
        {

            // Today's slot index is count - 1 and must be between 0 and 4 to fit the five-slot
            // lists. The board is only shown after the flower transition has finished.
            var getCount = (ushort)_loginBonusDetailFirst.count - 1;
            _plListWhite[getCount].GameObject.SetActive(true);
            _objListParticle[getCount].GameObject.SetActive(true);
            _motListGetAnim[getCount].GameObject.SetActive(true);
            motGetAnime.SetMotionPlay();
            _startDashAnimeObj.SetActive(true);
        }

        private void CampaignAnimationCreate()
        {
            // Same construction as the start dash board. The slots are laid out per campaign in
            // CampaignAnimationReset, because campaigns can have different day counts.
            _campaignAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CAMPAIGN_ANIMATION, true, false)) as GameObject;
            _campaignAnimeFl = _campaignAnimeObj.AddComponent<MelvefenPlayer>();
            _campaignAnimeFl.Init("MOT_root");
            _campaignAnimeFl.sortOffset = CAMPAIGN_ANIME_SORT_OFFSET;
            _campaignAnimeFl.transform.SetParent(gameObject.transform);
            _campaignAnimeFl.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
            _campaignAnimeFl.isOneShot = false;
            motCampaignAll = FlUtility.FindUI<FlMotion>(_campaignAnimeFl.root, _campaignAnimeObj, "OBJ_object0/MOT_all");
            SetSe(motCampaignAll, SE_TAG_FIRST);
            _campaignAnimeObj.SetActive(false);
        }

        private void CampaignAnimationReset()
        {
            // Takes the next campaign by cursor and advances it. With two campaigns, the first
            // flower shows campaign A, and the call after A's popup closes shows campaign B.
            _listLoginBonusCampaign = _dicCampaign[_campaignIdList[campaignNum]];
            _loginBonus = loginBonusMaster.Get(_listLoginBonusCampaign[0].campaignId);
            campaignNum++;
            // One slot per campaign day, each ending its "in" motion with CampaignPopupOpen. The
            // slot lists are appended to on every call.
            for (var i = 0 ; i < (int)_loginBonus.countNum ; i++)
            {
                var planeGetPath = string.Format("PLN_get_{0:00}", i);
                var objParticlePath = string.Format("OBJ_particle_{0:00}", i);
                var motGetAnimePath = string.Format("OBJ_get_anim_{0:00}/offset/MOT_get_anim", i);
                planeGetCam = FlUtility.FindUI<FlPlane>(_campaignAnimeFl.root, _campaignAnimeObj, planeGetPath);
                objParticleCam = FlUtility.FindUI<FlObject>(_campaignAnimeFl.root, _campaignAnimeObj, objParticlePath);
                motGetAnimeCam = FlUtility.FindUI<FlMotion>(_campaignAnimeFl.root, _campaignAnimeObj, motGetAnimePath);
                motGetAnimeCam.SetResetModeType(FlMotion.ResetModeTypes.None);
                motGetAnimeCam.SetAction("in", CampaignPopupOpen, FlMotionActionTypes.End);
                motGetAnimeCam.SetMotionPlay("in");
                _plListGetCam.Add(planeGetCam);
                _objListParticleCam.Add(objParticleCam);
                _motListGetAnimCam.Add(motGetAnimeCam);
                _plListGetCam[i].GameObject.SetActive(false);
                _objListParticleCam[i].GameObject.SetActive(false);
                _motListGetAnimCam[i].GameObject.SetActive(false);
            }
            // Marks the campaign's earlier days as collected, for example count 3 activates slots
            // 00 and 01.
            if ((ushort)_listLoginBonusCampaign[0].count > 1)
            {
                for (int i = 0 ; i < (ushort)_listLoginBonusCampaign[0].count - 1 ; i++)
                {
                    _plListGetCam[i].GameObject.SetActive(true);
                }
            }
            CampaignAnimationImageSet();
        }

        private void CampaignAnimationImageSet()
        {
            // The popup thumbnail is today's icon, at index count - 1, for example count 2 uses
            // entry 1. The board item planes are numbered from 00 here, unlike the sheet, which
            // starts at 01.
            var campaign = _dicCampaignNameList[_listLoginBonusCampaign[0].campaignId];
            var thumbnailPath = campaign[(ushort)_listLoginBonusCampaign[0].count - 1];
            loginBonusPopup.SetCampaignItemThumbnail(thumbnailPath);
            for (int i = 0 ; i < campaign.Count ; i++)
            {
                var rewardIcon = campaign[i];
                var itemPlanePath = "";
                itemPlanePath = string.Format("PLN_dum_item_{0:D2}", i);
                var tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(rewardIcon);
                var plane = FlUtility.FindUI<FlPlane>(_campaignAnimeFl.root, _campaignAnimeObj, itemPlanePath);
                plane.SetOuterResizeTexture(tex);
            }
            CampaignAnimationPlay();
        }

        private void CampaignAnimationPlay()
        {
            // The background comes from the bundle queued in Start. The timeline label is chosen
            // by day count, for example countNum 7 plays "start_06".
            var plane = FlUtility.FindUI<FlPlane>(_campaignAnimeFl.root, _campaignAnimeObj, "PLN_dum_bg_00");
            campaignTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format("LoginBonus/{0}",string.Format(CAMPAIGN_BG, _loginBonus.id)));
            plane.SetOuterResizeTexture(campaignTex);
            motCampaignAll.SetMotionPlay(string.Format("start_{0:D2}", _loginBonus.countNum - 1));
            var getNum = ((ushort)_listLoginBonusCampaign[0].count - 1);
            _objListParticleCam[getNum].GameObject.SetActive(true);
            _motListGetAnimCam[getNum].GameObject.SetActive(true);
            motGetAnimeCam.SetMotionPlay();
            _campaignAnimeObj.SetActive(true);
        }

        /// <summary>
        /// End action of a campaign slot motion. It fills the popup and decrements
        /// campaignLoginCount before opening, so CheckNextPopup sees the updated count when the
        /// popup closes.
        /// </summary>
        private void CampaignPopupOpen()
        {
            LoginBonusCampaign();
            OpenPopup();
        }

        private void CreateSkipButton()
        {
            // A second MelvefenPlayer on the same _placeAnime object, driving the MOT_btn motion
            // that SkipButton hooks into.
            _skipButton = _placeAnime.AddComponent<MelvefenPlayer>();
            _skipButton.Init("MOT_btn");
            _skipButton.sortOffset = SKIP_BUTTON_SORT_ORDER;
            _skipButton.transform.SetParent(gameObject.transform);
            _skipButton.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
            _skipButton.isOneShot = false;
        }

        /// <summary>
        /// Builds the screen from the data gathered in Start. The order matters: the players exist
        /// before SpecialPopupInit and the board builders, and textures and texts are set before
        /// the objects are shown.
        /// </summary>
        public override void FinishLoad()
        {
            string text = null;
            string path = null;
            int count = 0;
            bool isMoreOneItem = false;
            _placeAnime = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(LOGIN_BONUS_ANIMATION, true, false)) as GameObject;
            _loginBonusAnimation = _placeAnime.AddComponent<MelvefenPlayer>();
            _loginBonusAnimation.Init("MOT_all");
            _loginBonusAnimation.sortOffset = PLACE_ANIME_SORT_ORDER;
            _loginBonusAnimation.transform.SetParent(gameObject.transform);
            _loginBonusAnimation.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
            _loginBonusAnimation.isOneShot = false;
            CreateSkipButton();
            SpecialPopupInit();
            // The flags are read before any popup has decremented the counters, so they reflect
            // every entry found in Start.
            if (IsFirstLoginBonusFlag())
            {
                CreateFlowerAnimation();
                StartDashAnimationCreate();
            }
            if (IsCampaignLoginBonusFlag())
            {
                CreateFlowerAnimation();
                CampaignAnimationCreate();
            }
            if (IsFirstLoginBonusFlag())
            {
                SetSe(motFirstCampaignAll, SE_TAG_FIRST);
            }
            if (IsCampaignLoginBonusFlag())
            {
                SetSe(motCampaignAll, SE_TAG_FIRST);
            }
            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();

            // _loginBonus is reset to today's normal campaign, because Start's loop may have left
            // it on another campaign.
            _loginBonus = loginBonusMaster.Get(_loginBonusDetailNow.campaignId);

            // シートのボードイラストを変更
            planeBoardIllust = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, "PLN_dum_board_illust_00");
            // For example, a bg_rap of 2 in an odd month loads LoginBonus/board_01_02.
            boardIllustTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(_listBoardIllustNum[boardIllustNum]);
            planeBoardIllust.SetOuterResizeTexture(boardIllustTex);
            // 3Dミクを月日から決める

            SetMikuIllustNum();

            // Uses the index from SetMikuIllustNum, called just above.
            planeBoardIllustParts = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, BOARD_ILLUST_PARTS_NAME_FRONT);
            mikuIllustTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(_listMikuIllustNum[mikuIllustNum]);
            planeBoardIllustParts.SetOuterResizeTexture(mikuIllustTex);
            // シートの物品
            switch (_loginBonusDetailNow.rewardType)
            {
            // Type 4 only sets the count, which the jewel text below uses. Type 5 sets the multi
            // flag when its count is above 1. Other types fill only the name.
            case 1:
                text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_MONEY);
                text = string.Format(text, _loginBonusDetailNow.rewardValue);
                break;
            case 2:
                text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_FRIENDPT);
                text = string.Format(text, _loginBonusDetailNow.rewardValue);
                break;
            case 4:
                count = (int)_loginBonusDetailNow.rewardValue;
                break;
            case 5:
                var masterItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
                var itemData = masterItemData.dictionary[_loginBonusDetailNow.rewardId];
                text = itemData.name;
                count = (int)_loginBonusDetailNow.rewardValue;
                if (count > 1)
                    isMoreOneItem = true;
                break;
            case 6:
                var masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
                var cardData = masterCardData.GetData(_loginBonusDetailNow.rewardId);
                text = cardData.name;
                break;
            case 7:
                var masterRoomItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem;
                var roomItem = masterRoomItem.GetDataFromId(_loginBonusDetailNow.rewardId);
                text = roomItem.name;
                count = (int)_loginBonusDetailNow.rewardValue;
                break;
            case 8:
                var masterMusicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData;
                var musicData = masterMusicData.dictionary[_loginBonusDetailNow.rewardId];
                text = musicData.name;
                break;
            default:
                break;
            }
            // Later checks override earlier ones. For example, an item with a value of 3 ends with
            // SYSTEM_MULTI formatted as name and 3, and type 4 always ends with the jewel text.
            path = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LOGINBONUS_TEXT_SYSTEM);
            path = string.Format(path, text);
            if (isMoreOneItem)
            {
                path = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LOGINBONUS_TEXT_SYSTEM_MULTI);
                path = string.Format(path, text, count);
            }
            if (_loginBonusDetailNow.rewardType == 4)
            {
                path = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LOGINBONUS_TEXT_JEWEL);
                path = string.Format(path, count);
            }
            SetCommentGetItem(path);
            // Entry i goes to PLN_dum_item_{i+1}, for example entry 0 goes to PLN_dum_item_01. The
            // same texture is also put on the matching scale plane used by the zoom.
            for (int i = 0 ; i < _listloginBonusNormalName.Count ; i++)
            {
                var pathRewardItem = _listloginBonusNormalName[i];
                var itemPlanePath = "";
                var itemScalePlanePath = "";
                itemPlanePath = "PLN_dum_item_" + (i + 1).ToString().PadLeft(2, '0');
                itemScalePlanePath = "PLN_dum_item_scale_" + (i + 1).ToString().PadLeft(2, '0');
                FlPlane plane = null;
                var tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(pathRewardItem);
                plane = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, itemPlanePath);
                plane.SetOuterResizeTexture(tex);
                plane = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, itemScalePlanePath);
                plane.SetOuterResizeTexture(tex);
            }
            // Every overlay of all seven slots starts hidden. The marks for earlier days are
            // turned back on below, and today's are turned on by the tap handlers.
            for (int i = 0 ; i < WEEK_COUNT ; i++)
            {
                path = "OBJ_object1/PLN_dum_sumi_all_" + (i + 1).ToString().PadLeft(2, '0');
                var planeItemScalePath = "OBJ_object1/PLN_dum_item_scale_" + (i + 1).ToString().PadLeft(2, '0');
                var planeItemStampPath = "OBJ_object1/PLN_dum_stamp_" + (i + 1).ToString().PadLeft(2, '0');
                var planeItemMagnetPath = "OBJ_object1/PLN_dum_magnet_" + (i + 1).ToString().PadLeft(2, '0');
                var planeItemNextPath = "OBJ_object1/PLN_dum_next_" + (i + 1).ToString().PadLeft(2, '0');
                var flObjLightFPath = "OBJ_object1/OBJ_dum_light_f_" + (i + 1).ToString().PadLeft(2, '0');
                var flObjLightBPath = "OBJ_object1/OBJ_dum_light_b_" + (i + 1).ToString().PadLeft(2, '0');
                var flObjPaperAllPath = "OBJ_object1/OBJ_dum_paper_all_" + (i + 1).ToString().PadLeft(2, '0');
                var flObjCircleAllPath = "OBJ_object1/OBJ_dum_circle_all_" + (i + 1).ToString().PadLeft(2, '0');
                planeItemSumi = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, path, false);
                planeItemSumi.GameObject.SetActive(false);
                planeItemScale = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, planeItemScalePath, false);
                planeItemScale.GameObject.SetActive(false);
                planeItemStamp = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, planeItemStampPath, false);
                planeItemStamp.GameObject.SetActive(false);
                planeItemMagnet = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, planeItemMagnetPath, false);
                planeItemMagnet.GameObject.SetActive(false);
                planeItemNext = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, planeItemNextPath, false);
                planeItemNext.GameObject.SetActive(false);
                flObjLightF = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, flObjLightFPath, false);
                flObjLightF.GameObject.SetActive(false);
                flObjLightB = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, flObjLightBPath, false);
                flObjLightB.GameObject.SetActive(false);
                flObjPaperAll = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, flObjPaperAllPath, false);
                flObjPaperAll.GameObject.SetActive(false);
                flObjCircleAll = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, flObjCircleAllPath, false);
                flObjCircleAll.GameObject.SetActive(false);
            }
            // Today's slot is WEEK_COUNT - dayCount, and only the slots before it are marked. For
            // example, slot 3 marks sumi_all_01 and 02, and slot 1 marks none.
            if (WEEK_COUNT - dayCount > 1)
            {
                for (int i = WEEK_COUNT - dayCount, j = 1 ; j < i ; j++)
                {
                    path = "OBJ_object1/PLN_dum_sumi_all_" + (j).ToString().PadLeft(2, '0');
                    planeItemSumi = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, path);
                    planeItemSumi.GameObject.SetActive(true);
                }
            }
            // Sets the navigator texts shown at each comment slot of the sheet timeline.
            SkipButton();
            SetCommentChihiro(0, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CHIHIRO_COMMENT_TODAY));
            SetCommentChihiro(1, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CHIHIRO_COMMENT_TOMMOROW));
            SetCommentChihiro(2, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CHIHIRO_COMMENT_TOMMOROW));
            SetCommentChihiro(3, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CHIHIRO_COMMENT_CAMPAIGN));
            SetCommentChihiro(4, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CHIHIRO_COMMENT_CAMPAIGN));
            // Sound and voice labels on the sheet motion fire through the SetSe and SetVoice
            // callbacks.
            motionAll = FlUtility.FindUI<FlMotion>(_loginBonusAnimation.root, _placeAnime, "OBJ_object1/MOT_all");
            SetSe(motionAll, SE_TAG);
            SetVoice(motionAll, CHIHIRO_VOICE_TAG);
            // Deactivating and reactivating the view's GameObject makes Unity run OnDisable and
            // OnEnable on it and its children.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        private void SetMikuIllustNum()
        {
            // The user id modulo 8 (0 to 7) plus the day of month (1 to 31) gives 1 to 38, which
            // wraps once at 31. For example, id 13 gives 5, and on day 30 the sum is 35, which
            // wraps to 4.
            userId = Cute.Certification.UserId % (ILLUST_BOARD_COUNT * 2);
            var day = _dateTime.Day;
            
            mikuIllustNum = (userId + day);

            if(mikuIllustNum >= MIKU_ILLUST_COUNT)
            {
                mikuIllustNum = mikuIllustNum - MIKU_ILLUST_COUNT;
            }
        }

        private bool IsCampaignFlag()
        {
            // True while any total, first-time or campaign popup is still pending. The value drops
            // as those counters are decremented.
            if (totalLoginCount > 0 || firstLoginCount > 0 || campaignLoginCount > 0)
                return true;
            else
                return false;
        }

        private bool IsFirstLoginBonusFlag()
        {
            if (firstLoginCount > 0)
                return true;
            else
                return false;
        }

        private bool IsCampaignLoginBonusFlag()
        {
            if (campaignLoginCount > 0)
                return true;
            else
                return false;
        }

        private void SkipButton()
        {
            // The skip button's hit area belongs to the place animation; it is built on the
            // MelvefenPlayer added to _placeAnime.
            skipButton = new FlButton(_skipButton.root, _placeAnime, SingletonMonoBehaviour<SceneManager>.instance.mainCamera, "MOT_btn_toAllskip", "MOT_btn_toAllskip/OBJ_hit_area00", FlButton.ButtonTypes.OutOn);
            // Pressing the button's hit area calls SkipButtonAction.
            skipButton.ActionDownInStart = SkipButtonAction;
        }

        private void SkipButtonAction()
        {
            // Ignores presses while a popup is open and after the first effective skip.
            if (_popupCampaign != null && _popupCampaign.IsActive())
            {
                return;
            }
            if (!_isEnableSkip)
            {
                return;
            }
            _isEnableSkip = false;
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);

            // With pending popups, the skip only sets the state to eZoomOut, so the next
            // NextButton tap takes the eZoomOut branch into the popup chain. Without them, it
            // opens the special reward popup or leaves directly.
            if (IsCampaignFlag())
            {
                _LoginBonusState = eLoginBonusState.eZoomOut;
            }
            else
            {
                if (_specialRewardPopup != null && !_isDoneSpecialRewardPopup)
                {
                    OpenSpecialRewardPopup();
                    return;
                }

                _loginBonusAnimation.Play(TIMELINE_OUT1, onFinishAnimation);
                _LoginBonusState = eLoginBonusState.eOut2;
            }
        }

        // 開始時にどのラベルから始まるか決める
        public override void StartViewProcess()
        {
            // Taps are ignored by OnClickButton until this sets eWait1.
            _LoginBonusState = eLoginBonusState.eWait1;
        }

        // シーンの切り替わるときのラベル
        public override void PrepareEndView()
        {
            // Clears the consumed login-bonus data before the base class ends the view.
            TempData.LoginBonusData tem = SingletonMonoBehaviour<TempData>.instance.loginBonusData;
            tem.Clear();
            base.PrepareEndView();
        }

        // 演出終わり時の処理　ここでシーンが切り替わるはず
        public void onFinishAnimation()
        {
            // Used as the end callback for every sheet timeline. It only acts in eOut1 or eOut2,
            // so the ends of zoom_in and zoom_out do nothing.
            switch (_LoginBonusState)
            {
            case eLoginBonusState.eOut1:
            case eLoginBonusState.eOut2:
                // loginBonusData is cleared here before the view changes, and again in
                // PrepareEndView.
                SingletonMonoBehaviour<TempData>.instance.loginBonusData.Clear();
                if (SingletonMonoBehaviour<TempData>.instance.loginBonusSpTempData.id > 0)
                {
                    // スペシャルログインボーナス発生時は演出のBGを表示します
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.LoginBonusSpAnim, false);
                }
                else
                {
                    ChangeViewHome();
                }
                break;
            }
        }

        // タップで次のラベルへ
        public void OnClickButton()
        {
            // Taps are ignored while a popup is open. The voice is stopped on every other tap,
            // including taps in states that the switch skips.
            if (_popupCampaign != null && _popupCampaign.IsActive())
            {
                return;
            }
            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
            switch (_LoginBonusState)
            {
            // The first tap zooms in and lights today's slot, for example slot 03 when count is 3.
            case eLoginBonusState.eWait1:
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                _loginBonusAnimation.Play(TIMELINE_ZOOM_IN, onFinishAnimation);
                _LoginBonusState = eLoginBonusState.eWait2;
                SetScaleTexture((ushort)_loginBonusDetailNow.count);
                break;
            // The second tap zooms out and stamps today's slot. SetStampTexture disables the tap
            // collider until the next-day motion ends.
            case eLoginBonusState.eWait2:
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                _loginBonusAnimation.Play(TIMELINE_ZOOM_OUT, onFinishAnimation);
                _LoginBonusState = eLoginBonusState.eZoomOut;
                SetStampTexture((ushort)_loginBonusDetailNow.count);
                break;
            // Tap after stamping. It leaves through the flower and start dash board when a
            // first-time bonus exists, or goes straight into CheckNextPopup. Without pending
            // popups, it opens the special reward popup or plays out_1.
            case eLoginBonusState.eZoomOut:
                _isEnableSkip = false;
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                if (IsCampaignFlag())
                {
                    TouchDisable();
                    if (IsFirstLoginBonusFlag())
                    {
                        PlayFlowerAnimation(StartDashAnimationPlay);
                    }
                    else
                    {
                        CheckNextPopup();
                    }
                }
                else
                {
                    if (_specialRewardPopup != null && !_isDoneSpecialRewardPopup)
                    {
                        OpenSpecialRewardPopup();
                        break;
                    }

                    _loginBonusAnimation.Play(TIMELINE_OUT1, onFinishAnimation);
                    _LoginBonusState = eLoginBonusState.eOut2;
                    break;
                }
                break;
            // Same as eZoomOut, except that the direct exit plays out_2 after a completed week.
            case eLoginBonusState.eBoardChange:
                _isEnableSkip = false;
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                if (IsCampaignFlag())
                {
                    TouchDisable();
                    if (IsFirstLoginBonusFlag())
                    {
                        PlayFlowerAnimation(StartDashAnimationPlay);
                    }
                    else
                    {
                        CheckNextPopup();
                    }
                }
                else
                {
                    if (_specialRewardPopup != null && !_isDoneSpecialRewardPopup)
                    {
                        OpenSpecialRewardPopup();
                        break;
                    }

                    _loginBonusAnimation.Play(TIMELINE_OUT2, onFinishAnimation);
                    _LoginBonusState = eLoginBonusState.eOut2;
                    break;
                }
                break;
            }
        }

        /// <summary>
        /// Shows the next total entry at totalJewelCount. Entries appear in the order Start
        /// collected them, one per popup.
        /// </summary>
        private void LoginBonusTotal()
        {
            string text = null;
            _loginBonus = loginBonusMaster.Get(1);
            text = string.Format(TOTAL_BONUS_TEXT, _listLoginBonusTotal[totalJewelCount].days, _loginBonus.name);
            _popupCampaign.height = POPUP_HEIGHT;
            loginBonusPopup.SetTitleText(text);
            loginBonusPopup.SetGetJewelNumText((int)_listLoginBonusTotal[totalJewelCount].rewardValue);
            loginBonusPopup.SetCampaignItemThumbnail(string.Format(RESOURCE_PATH_ITEM, _listLoginBonusTotal[totalJewelCount].image));
            totalLoginCount--;
            totalJewelCount++;
        }

        /// <summary>
        /// Only fills the popup for jewel rewards (type 4). For other types the popup's content is
        /// not changed here, but the counter still drops.
        /// </summary>
        private void LoginBonusFirst()
        {
            _loginBonus = loginBonusMaster.Get(_loginBonusDetailFirst.campaignId);
            if (_loginBonusDetailFirst.rewardType == 4)
            {
                _popupCampaign.height = POPUP_HEIGHT;
                loginBonusPopup.SetTitleText(_loginBonus.name);
                loginBonusPopup.SetGetJewelNumText((int)_loginBonusDetailFirst.rewardValue);
                loginBonusPopup.SetCampaignItemThumbnail(string.Format(RESOURCE_PATH_ITEM, _loginBonusDetailFirst.image));
            }
            firstLoginCount--;
        }

        /// <summary>
        /// Writes one text line per detail row of the current campaign. The popup shows at most the
        /// first two lines, and the title uses the last row's campaign name.
        /// </summary>
        private void LoginBonusCampaign()
        {
            var viewTextList = new List<string>();
            string path = null;
            for (int j = 0 ; j < _listLoginBonusCampaign.Count ; j++)
            {
                _loginBonus = loginBonusMaster.Get(_listLoginBonusCampaign[j].campaignId);
                string rewardName = null;
                int rewardValue = 0;
                var isMoreOneItem = false;
                switch (_listLoginBonusCampaign[j].rewardType)
                {
                case 1:
                    string moneyFormat = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_MONEY);
                    rewardValue = (int)_listLoginBonusCampaign[j].rewardValue;
                    rewardName = string.Format(moneyFormat, rewardValue);
                    break;
                case 2:
                    string friendPointFormat = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_FRIENDPT);
                    rewardValue = (int)_listLoginBonusCampaign[j].rewardValue;
                    rewardName = string.Format(friendPointFormat, rewardValue);
                    break;
                case 4:
                    rewardValue = (int)_listLoginBonusCampaign[j].rewardValue;
                    rewardName = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_JEWEL);
                    break;
                case 5:
                    var masterItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
                    var itemData = masterItemData.dictionary[_listLoginBonusCampaign[j].rewardId];
                    rewardName = itemData.name;
                    rewardValue = (int)_listLoginBonusCampaign[j].rewardValue;
                    if (rewardValue > 1)
                        isMoreOneItem = true;
                    break;
                case 6:
                    var masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
                    var cardData = masterCardData.GetData(_listLoginBonusCampaign[j].rewardId);
                    rewardName = cardData.name;
                    break;
                case 7:
                    var masterRoomItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem;
                    var roomItem = masterRoomItem.GetDataFromId(_listLoginBonusCampaign[j].rewardId);
                    rewardName = roomItem.name;
                    break;
                case 8:
                    var masterMusicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData;
                    var musicData = masterMusicData.dictionary[_listLoginBonusCampaign[j].rewardId];
                    rewardName = musicData.name;
                    break;
                default:
                    break;
                }
                if (_listLoginBonusCampaign[j].rewardType == 4)
                {
                    path = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CAMPAIGN_TEXT_JEWEL);
                    path = string.Format(path, rewardValue);
                }
                else
                {
                    if (isMoreOneItem)
                    {
                        path = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CAMPAIGN_GET_TEXT_MULTI);
                        path = string.Format(path, rewardName, rewardValue);
                    }
                    else
                    {
                        path = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(CAMPAIGN_GET_TEXT);
                        path = string.Format(path, rewardName);
                    }

                }
                // VALUE_TEXT_LENGTH is one less than the label width because the name is followed
                // by a space. Inserting at rewardName.Length + 1 assumes the name starts the formatted
                // text and puts the break just after that space.
                if (rewardName.Length >= VALUE_TEXT_LENGTH)
                {
                    // キャンペーン開催中ポップアップでのアイテム名がラベルの横幅に収まる文字数より多い場合改行して表示させる
                    path = path.Insert(rewardName.Length + 1, "\n");
                }
                viewTextList.Add(path);
            }
            // Two or more lines use the taller 404 height, and one line uses 350.
            if (viewTextList.Count > 1)
            {
                _popupCampaign.height = POPUP_HEIGHT_MULTI;
                loginBonusPopup.SetCampaignGetItemText(viewTextList[0], viewTextList[1]);
            }
            else
            {
                _popupCampaign.height = POPUP_HEIGHT;
                loginBonusPopup.SetCampaignGetItemText(viewTextList[0], null);
            }
            loginBonusPopup.SetTitleText(_loginBonus.name);
            campaignLoginCount--;
        }

        /// <summary>
        /// Runs in Start. It builds the shared popup with the start dash content as child 1. Its
        /// close button and its after-close callback feed OnFinishClosePopup.
        /// </summary>
        private void PopupInit()
        {
            _popUp = Instantiate(Resources.Load(POPUP_PATH, typeof(GameObject))) as GameObject;
            _popUp.transform.SetParent(gameObject.transform);
            _popUp.transform.localScale = Vector3.one;
            _popupStartDash = UnityEngine.Object.Instantiate(_popupCampaignObj);
            loginBonusPopup = _popupStartDash.GetComponent<LoginBonusPopup>();
            _popupCampaign = _popUp.GetComponent<Popup>();
            _popupCampaign.height = POPUP_HEIGHT;
            _popupCampaign.buttonType = Popup.eButtonType.CLOSE;
            _popupCampaign.SetDepth(POPUP_SORT_DEPTH);
            _popupCampaign.SetSortOrder(POPUP_SORT_ORDER);
            _popupCampaign.AddChild((int)ePopupType.eStartDashCampaign, _popupStartDash);
            // The button callback is bound by the method name "ClosePopup", so renaming that
            // method breaks the close button.
            _popupCampaign.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, new EventDelegate(this, "ClosePopup"));
            _popupCampaign.SetCallbackFuncAfterClosingPopup(OnFinishClosePopup);
        }

        /// <summary>
        /// Runs in FinishLoad after PopupInit, because it adds child 2 to the shared popup. Without
        /// a special reward, _isDoneSpecialRewardPopup stays true.
        /// </summary>
        private void SpecialPopupInit()
        {
            if (_loginBonusSpecialReward != null)
            {
                _isDoneSpecialRewardPopup = false;
                var popupObj = UnityEngine.Object.Instantiate(_specialRewardPopupObj);
                _specialRewardPopup = popupObj.GetComponent<LoginBonusSpecialRewardPopup>();
                _specialRewardPopup.Init();
                _specialRewardPopup.SetData(_loginBonusSpecialReward.reward_type, _loginBonusSpecialReward.reward_id, _loginBonusSpecialReward.reward_value);
                _popupCampaign.AddChild((int)ePopupType.eSpecialReward, popupObj);
            }
        }

        /// <summary>
        /// Hides every child and shows only child 1, so the same popup frame is reused for
        /// first-time, campaign and total content.
        /// </summary>
        private void OpenPopup()
        {
            _openPopupType = ePopupType.eStartDashCampaign;
            _popupCampaign.SetActiveALLChildren(false);
            _popupCampaign.SetActiveChild((int)ePopupType.eStartDashCampaign, true);
            _popupCampaign.Open();
        }

        /// <summary>
        /// The state change makes OnClickButton ignore taps until CheckNextPopup starts an out
        /// timeline after the close.
        /// </summary>
        private void OpenSpecialRewardPopup()
        {
            _LoginBonusState = eLoginBonusState.eSpecialRewardPopupWait;
            _openPopupType = ePopupType.eSpecialReward;
            _popupCampaign.SetActiveALLChildren(false);
            _popupCampaign.SetActiveChild((int)ePopupType.eSpecialReward, true);
            _popupCampaign.Open();
        }

        private void ClosePopup()
        {
            _popupCampaign.Close();
        }

        /// <summary>
        /// Every close continues the popup chain. Only a special reward close also marks that popup
        /// as done, so it is not opened again.
        /// </summary>
        private void OnFinishClosePopup()
        {
            switch (_openPopupType)
            {
            case ePopupType.eSpecialReward:
                _isDoneSpecialRewardPopup = true;
                CheckNextPopup();
                break;
            case ePopupType.eStartDashCampaign:
            default:
                CheckNextPopup();
                break;
            }
        }

        /// <summary>
        /// The out label depends on whether the sheet is resting at wait_4. The checks go
        /// first-time, campaign, total, then special reward, each returning after starting its
        /// popup or animation, so each close calls this again until every step is done.
        /// </summary>
        private void CheckNextPopup()
        {
            string lastLabel = null;
            string label = null;
            // The label is read before any popup or animation starts, so it reflects where the
            // sheet timeline currently sits.
            lastLabel = _loginBonusAnimation.GetCurrentLabel();
            if (lastLabel == TIMELINE_WAIT4)
            {
                label = TIMELINE_OUT2;
            }
            else
            {
                label = TIMELINE_OUT1;
            }
            // Campaign popups open only after their board animation, which is started here through
            // the flower.
            if (firstLoginCount > 0)
            {
                LoginBonusFirst();
                OpenPopup();
                return;
            }
            if (campaignLoginCount > 0)
            {
                PlayFlowerAnimation(CampaignAnimationReset);
                return;
            }
            if (totalLoginCount > 0)
            {
                LoginBonusTotal();
                OpenPopup();
                return;
            }

            if (_specialRewardPopup != null && !_isDoneSpecialRewardPopup)
            {
                OpenSpecialRewardPopup();
                return;
            }

            _loginBonusAnimation.Play(label, onFinishAnimation);
            _LoginBonusState = eLoginBonusState.eOut2;
        }

        /// <summary>
        /// The timing index selects the text slot, for example 2 gives TXT_txt_naviComment_02.
        /// </summary>
        private void SetCommentChihiro(int timing, string text)
        {
            var path = "OBJ_object1/TXT_txt_naviComment_" + timing.ToString().PadLeft(2, '0');
            FlText flText = FlUtility.FindUI<FlText>(_loginBonusAnimation.root, _placeAnime, path);
            flText.SetTextFontSize(24);
            flText.SetText(text);
        }

        private void SetCommentGetItem(string text)
        {
            string path = "OBJ_object1/TXT_txt_systemMessage_00";
            FlText flText = FlUtility.FindUI<FlText>(_loginBonusAnimation.root, _placeAnime, path);
            flText.SetTextFontSize(24);
            flText.SetText(text);
        }

        /// <summary>
        /// Shows the zoomed icon and both lights for one slot, for example count 3 uses the parts
        /// ending in _03.
        /// </summary>
        private void SetScaleTexture(int loginBonusDetailNowCount)
        {
            var path = "OBJ_object1/PLN_dum_item_scale_" + loginBonusDetailNowCount.ToString().PadLeft(2, '0');
            var flObjLightFPath = "OBJ_object1/OBJ_dum_light_f_" + loginBonusDetailNowCount.ToString().PadLeft(2, '0');
            var flObjLightBPath = "OBJ_object1/OBJ_dum_light_b_" + loginBonusDetailNowCount.ToString().PadLeft(2, '0');
            planeItemScale = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, path, false);
            planeItemScale.GameObject.SetActive(true);
            flObjLightF = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, flObjLightFPath, false);
            flObjLightF.GameObject.SetActive(true);
            flObjLightB = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, flObjLightBPath, false);
            flObjLightB.GameObject.SetActive(true);
        }

        /// <summary>
        /// Shows today's paper, magnet and stamp, then plays the paper motion. OnNextSumiAnimation
        /// runs when it ends, and the tap collider stays off until the next motion re-enables it.
        /// </summary>
        private void SetStampTexture(int loginBonusDetailNowCount)
        {
            string str = "in";
            var flObjPaperAllPath = "OBJ_object1/OBJ_dum_paper_all_" + loginBonusDetailNowCount.ToString().PadLeft(2, '0');
            var planeItemMagnetPath = "OBJ_object1/PLN_dum_magnet_" + loginBonusDetailNowCount.ToString().PadLeft(2, '0');
            var planeItemStampPath = "OBJ_object1/PLN_dum_stamp_" + loginBonusDetailNowCount.ToString().PadLeft(2, '0');
            var motionPaperAllPath = "OBJ_object1/OBJ_dum_paper_all_" + loginBonusDetailNowCount.ToString().PadLeft(2, '0') + "/MOT_paper_all";
            flObjPaperAll = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, flObjPaperAllPath, false);
            flObjPaperAll.GameObject.SetActive(true);
            planeItemMagnet = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, planeItemMagnetPath, false);
            planeItemMagnet.GameObject.SetActive(true);
            planeItemStamp = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, planeItemStampPath, false);
            planeItemStamp.GameObject.SetActive(true);
            motionPaperAll = FlUtility.FindUI<FlMotion>(_loginBonusAnimation.root, _placeAnime, motionPaperAllPath, false);
            motionPaperAll.SetResetModeType(FlMotion.ResetModeTypes.None);
            motionPaperAll.SetAction(str, OnNextSumiAnimation, FlMotionActionTypes.End);
            motionPaperAll.SetMotionPlay(str);
            _touchFlag.GetComponent<BoxCollider>().enabled = false;
        }

        /// <summary>
        /// Marks today's slot and then either flips to a new board when the week is complete or
        /// highlights tomorrow's slot. For example, count 3 marks sumi_all_03 and shows next_04.
        /// </summary>
        private void OnNextSumiAnimation()
        {
            string str = "in";
            var path = "OBJ_object1/PLN_dum_sumi_all_" + _loginBonusDetailNow.count.ToString().PadLeft(2, '0');
            var planeItemNextPath = "OBJ_object1/PLN_dum_next_" + ((ushort)_loginBonusDetailNow.count + 1).ToString().PadLeft(2, '0');
            var flObjCircleAllPath = "OBJ_object1/OBJ_dum_circle_all_" + ((ushort)_loginBonusDetailNow.count + 1).ToString().PadLeft(2, '0');
            var motionNextPath = "OBJ_object1/OBJ_dum_circle_all_" + ((ushort)_loginBonusDetailNow.count + 1).ToString().PadLeft(2, '0') + "/MOT_circle_all";
            planeItemSumi = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, path, false);
            planeItemSumi.GameObject.SetActive(true);
            // Slot 7 has no following slot on the sheet, so the week ends with a board change
            // instead.
            if ((ushort)_loginBonusDetailNow.count == WEEK_COUNT)
            {
                // シートのボードイラストを変更
                planeBoardIllust = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, "PLN_dum_board_illust_01");
                // Moves to the next board of the set, capped at 4, so a fourth board stays on 4.
                boardIllustNum++;
                if(boardIllustNum > ILLUST_BOARD_COUNT){
                    boardIllustNum = ILLUST_BOARD_COUNT;
                }
                boardIllustTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(_listBoardIllustNum[boardIllustNum]);
                planeBoardIllust.SetOuterResizeTexture(boardIllustTex);

                // 3Dミクイラストを変更
                var image = 8;
                mikuIllustNum = mikuIllustNum + image;
                if(mikuIllustNum >= MIKU_ILLUST_COUNT)
                {
                    mikuIllustNum = mikuIllustNum - MIKU_ILLUST_COUNT;
                }
                planeBoardIllustParts = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, BOARD_ILLUST_PARTS_NAME_BACK);
                mikuIllustTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(_listMikuIllustNum[mikuIllustNum]);
                planeBoardIllustParts.SetOuterResizeTexture(mikuIllustTex);

                _loginBonusAnimation.Play(TIMELINE_BOARDCHANGE, ChangeBoardAnimation);
                _LoginBonusState = eLoginBonusState.eBoardChange;
            }
            else
            {
                // Touch comes back when tomorrow's circle motion ends.
                flObjCircleAll = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, flObjCircleAllPath, false);
                flObjCircleAll.GameObject.SetActive(true);
                planeItemNext = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, planeItemNextPath, false);
                planeItemNext.GameObject.SetActive(true);
                motionNext = FlUtility.FindUI<FlMotion>(_loginBonusAnimation.root, _placeAnime, motionNextPath, false);
                motionNext.SetResetModeType(FlMotion.ResetModeTypes.None);
                motionNext.SetAction(str, TouchEnable, FlMotionActionTypes.End);
                motionNext.SetMotionPlay(str);
            }
        }

        /// <summary>
        /// Restores NextButton taps, called as the end action of the next-day motions.
        /// </summary>
        private void TouchEnable()
        {
            _touchFlag.GetComponent<BoxCollider>().enabled = true;
        }

        /// <summary>
        /// Blocks NextButton taps while the flower, board and popup chain runs.
        /// </summary>
        private void TouchDisable()
        {
            _touchFlag.GetComponent<BoxCollider>().enabled = false;
        }

        /// <summary>
        /// End callback of board_change. It highlights slot 01 of the new sheet and re-enables
        /// touch when that motion ends.
        /// </summary>
        private void ChangeBoardAnimation()
        {
            string str = "in";
            var path = "OBJ_object1/OBJ_dum_circle_all_01";
            var planeItemNextPath = "OBJ_object1/PLN_dum_next_01";
            var motionNextPath = "OBJ_object1/OBJ_dum_circle_all_01/MOT_circle_all";
            flObjCircleAll = FlUtility.FindUI<FlObject>(_loginBonusAnimation.root, _placeAnime, path, false);
            flObjCircleAll.GameObject.SetActive(true);
            planeItemNext = FlUtility.FindUI<FlPlane>(_loginBonusAnimation.root, _placeAnime, planeItemNextPath, false);
            planeItemNext.GameObject.SetActive(true);
            motionNext = FlUtility.FindUI<FlMotion>(_loginBonusAnimation.root, _placeAnime, motionNextPath, false);
            motionNext.SetResetModeType(FlMotion.ResetModeTypes.None);
            motionNext.SetAction(str, TouchEnable, FlMotionActionTypes.End);
            motionNext.SetMotionPlay(str);
        }

        /// <summary>
        /// Registers a start callback on the motion for labels with the given prefix. Each callback
        /// passes its string to PlaySe.
        /// </summary>
        private void SetSe(FlMotion motion, string label_prefix)
        {
            FlashOperate.SetLabelCallBackAllStr(motion, seName => {
                PlaySe(seName);
            }, FlMotionActionTypes.Start, label_prefix, 3);
        }

        /// <summary>
        /// Plays the named effect from the se_common_dl group.
        /// </summary>
        private void PlaySe(string seName)
        {
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_common_dl", seName, false);
        }

        /// <summary>
        /// Same registration as SetSe, but the callback routes to PlayVoice.
        /// </summary>
        private void SetVoice(FlMotion motion, string voiceLabel)
        {
            FlashOperate.SetLabelCallBackAllStr(motion, voiceName => {
                PlayVoice(voiceName);
            }, FlMotionActionTypes.Start, voiceLabel, 3);
        }

        /// <summary>
        /// Plays the named cue on voice index 3, the one StopVoice cuts when taps or the flower
        /// start.
        /// </summary>
        private void PlayVoice(string voiceName)
        {
            const int voiceIndex = 3;
            SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceNaviCueName(voiceIndex, voiceName, false);
        }

        /// <summary>
        /// Exit used when no special login bonus is pending. It switches to the home view and its
        /// music together.
        /// </summary>
        private void ChangeViewHome()
        {
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
            SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromId(SoundDefine.eBgmId.Home, false);
        }
    }
}
