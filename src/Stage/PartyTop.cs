/*
 * Runs the top screen of a party-type event. Start builds five reusable popups and fetches the
 * user's event data. If any event unit has an empty slot, the unit is filled and the change is
 * uploaded; then reward icons, backgrounds, sounds and login-bonus assets are queued and the scene
 * load starts. FinishLoad loads the UI atlases, and LoadAsync fills labels, frames and popup
 * contents according to the event period. Button handlers share _popupState and the _popup array,
 * whose indexes match ePopupType. IsNotOpenPopup and the view, tutorial and stamina flags stop
 * popups or view changes from stacking, and _backKeyFlag gates the OS back key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using Cute;

namespace Stage
{
    public class PartyTop : ViewBase
    {
        /// <summary>
        /// Height and margins of the web view that OnClickHelpButton opens for the event help page.
        /// </summary>
        private const float INFO_HEIGHT = 550f;

        private const float INFO_MARGIN_TOP = 80f;

        private const float INFO_MARGIN_BOTTOM = 130f;

        private const float INFO_MARGIN_LEFT = 20f;

        private const float INFO_MARGIN_RIGHT = 20f;

        /// <summary>
        /// Resource paths that LoadRewardTexture loads from the bundles queued in
        /// CallbackSuccessLoadPartyUnit, so each path and its bundle name must stay in step. For
        /// example, item 123 gives the path "Item/item_00123_s" inside the bundle
        /// "item_00123_s.unity3d".
        /// </summary>
        private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";

        /// <summary>
        /// The same argument fills both placeholders, so room item 42 gives
        /// "Room/Icon/000042/room_item_000042_s".
        /// </summary>
        private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";

        private const string MONEY_ICON_S_PATH = "Item/item_90001_s";

        private const string JEWEL_ICON_S_PATH = "Item/item_90021_s";

        private const string FRIEND_POINT_S_ICON_PATH = "Item/item_90011_s";

        /// <summary>
        /// Card 100001 gives "Card/100001/card/card_100001_s", which pairs with the bundle
        /// "card_100001_s.unity3d".
        /// </summary>
        private const string CARD_S_SIZE_PATH = ("Card/{0:000000}/card/card_{0:000000}_s");

        /// <summary>
        /// Used twice: once to queue the sound bank "b/bgm_event_party.acb" before loading, and
        /// once as the name passed to PlayBgmFromName in FinishLoad. Renaming only one side leaves
        /// the other pointing at nothing.
        /// </summary>
        private const string EVENT_BGM_NAME = "bgm_event_party";

        private const string FRIEND_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_new_00";

        private const string PRESENT_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_fukidashi_00";

        /// <summary>
        /// sortOffset given to the mission badge animation in SetMissionDataStatus.
        /// </summary>
        private const int ANIMATION_SORT_ORDER = 1100;

        /// <summary>
        /// Seconds the back key stays disabled after the rule button or FinishDownload opens the
        /// tutorial, before FinishOpen turns it back on.
        /// </summary>
        private const float WAIT_POPUP_BACK_KEY_TIME = 0.3f;

        /// <summary>
        /// Delay before the first SetTabBefore call on the reward idol popup.
        /// </summary>
        private const float WAIT_TIME = 0.05f;

        private const int USE_STAMINA_POPUP_HEIGHT = 476;

        /// <summary>
        /// Evaluates to 512 + 4 = 516 and is handed to the stamina heal sequence as
        /// buyJewelPopupHeight, next to USE_STAMINA_POPUP_HEIGHT as useJewelPopupHeight.
        /// </summary>
        private const int BUY_STAMINA_POPUP_HEIGHT = (1 << 9) + 4;

        /// <summary>
        /// Indexes into the EventMulti category of MasterString. The texts at EVENT_POINT and
        /// PERIOD_TIME are used as format templates: the first takes a point count, the second a
        /// start and an end time.
        /// </summary>
        private const int MASTER_STRING_INDEX_LIVE_BUTTON = 11;

        private const int MASTER_STRING_INDEX_EVENT_OPEN = 12;

        private const int MASTER_STRING_INDEX_EVENT_POINT = 13;

        private const int MASTER_STRING_INDEX_EVENT_DETAIL = 14;

        private const int MASTER_STRING_INDEX_COUNTING_TIME = 15;

        private const int MASTER_STRING_INDEX_OUT_OF_RANK = 16;

        private const int MASTER_STRING_IDENX_HYPHEN = 17;

        private const int MASTER_STRING_PERIOD_TIME = 18;

        private const int MASTER_STRING_INDEX_EVENT_RESULT = 19;

        private const int MASTER_STRING_INDEX_STAMINA_NOT_ENOUGH_TITLE = 20;

        private const int MASTER_STRING_INDEX_STAMINA_NOT_ENOUGH = 21;

        /// <summary>
        /// Fixed sub-background number for LIVE backgrounds. Both the preloaded bundle
        /// "live_bg2d_bg_live_cl_04.unity3d" and the path "Live/Bg2D/bg_live_cl_04" in
        /// SetPartyBgData come from it, so the preload and the load match.
        /// </summary>
        private const int LIVE_BG_SUB_ID = 4;
        private const int MISSION_BATCH_ANIME_X = 26;

        private const int MISSION_BATCH_ANIME_Y = 40;

        private const int MISSION_CLEAR_NUM_MAX = 99;

        private const string MISSION_NUM_TEXT_ANIME = "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00";

        /// <summary>
        /// POPUP_BASE_TYPE_NUM equals the count of ePopupBaseType values from TitleL to NoTitleS.
        /// POPUP_NUM equals the count of ePopupType values before Max and the length of _popupData.
        /// </summary>
        private const int POPUP_BASE_TYPE_NUM = 4; // ポップアップベースのタイプの数
        private const int POPUP_NUM = 5; // ポップアップを開く数
        private const int POPUP_SORT_ORDER = 11100; // ポップアップのSortOrder
        private const int POPUP_DEPTH = 1120; // ポップアップのDepth

        // PartyStartPopup
        [SerializeField]
        private GameObject _difficultySelectPopup;

        [SerializeField]
        private GameObject _startConfirmPopup;

        // EventRewardIdolPopup
        [SerializeField]
        private GameObject _rewardIdolPopup;

        /// <summary>
        /// Scripts on the popup contents. LoadAsync creates them and places them inside _popup[1],
        /// _popup[2], _popup[0] and _popup[3] in that order.
        /// </summary>
        private PartyDifficultySelectPopup _difficultyPopupClass;

        private PartyStartConfirmPopup _startConfirmPopupClass;

        private PartyTopRewardPopup _partyRewardPopupScript;

        private EventRewardIdolPopup _rewardIdolPopupScript;

        /// <summary>
        /// Set true when a popup's OK should lead to the next step. OnCallbackPopupClose reads it
        /// after the close animation finishes; the cancel paths and OnClickLiveButton clear it.
        /// </summary>
        private bool _isNextPopup;

        [SerializeField]
        private GameObject _periodFrame;

        [SerializeField]
        private GameObject _scoreFrame;

        [SerializeField]
        private StageButton2D _rewardButton;

        [SerializeField]
        private StageButton2D _helpButton;

        [SerializeField]
        private StageButton2D _liveButton;

        [SerializeField]
        private StageButton2D _missionButton;

        [SerializeField]
        private UILabel _totalPointLabel;

        [SerializeField]
        private UILabel _nextRewardLabel;

        // 開催期間（テキスト情報）

        [SerializeField]
        private UILabel _periodLabel;

        [SerializeField]
        private StageButton2D _nextDetailButton;

        [SerializeField]

        private GameObject _tutorialManagerPrefab;

        [SerializeField]

        // ポップアップベースのプレハブ。ポップアップごとではタイプ別になる。
        private GameObject[] _prefabPopup = new GameObject[POPUP_BASE_TYPE_NUM];

        // GameObjectと同じ順番でタイプ別のプレハブを用意した配列
        // Startで作成したPopupをインスタンス化して内容のみを変更していく
        private Popup[] _popup = new Popup[POPUP_NUM];

        [SerializeField]
        private GameObject _rewardPopup;

        /// <summary>
        /// Bundle queued for the next-reward icon. FinishLoadFadeIn removes it only when
        /// _nextRewardTexture was actually loaded from it.
        /// </summary>
        private string _assetRewardName = string.Empty;

        [SerializeField]
        private ShopHealStaminaSequence _staminaHealClass;

        [SerializeField]
        private ShopBuyJewelSeqence _jewelBuyClass;

        [SerializeField]
        private GameObject _prefabEventLoginBonusPopup;

        [SerializeField]
        private UILabel _periodTitleLabel;

        [SerializeField]
        private UILabel _liveLabel;

        [SerializeField]
        private UILabel _detailLabel;
        
        /// <summary>
        /// Snapshot of the user's party data taken from WorkDataManager after each load step. It
        /// supplies the event id, the user's points and the period type.
        /// </summary>
        private WorkPartyUserData.PartyUserData _partyUserData;

        /// <summary>
        /// Next point reward the user has not reached, or null when none is left. Null makes the
        /// next-reward label show the hyphen text and skips the texture load.
        /// </summary>
        private MasterPartyPointReward.PartyPointReward _partyPointReward;

        /// <summary>
        /// Point-count format template and hyphen text, both read from MasterString in LoadAsync.
        /// </summary>
        private string _pointString = string.Empty;

        private string _nonString = string.Empty;

        private int _rewardType;

        private int _rewardId;

        private Texture2D _nextRewardTexture;

        private TutorialTextureManager _tutorialManager;
        
        /// <summary>
        /// Member card list, built at most once and only when some unit has an empty slot, then
        /// reused for every unit that needs filling.
        /// </summary>
        private List<KeyValuePair<int, WorkCardData.CardData>> _sortList;

        /// <summary>
        /// Atlas names loaded in FinishLoad and unloaded as a list in FinishLoadFadeIn.
        /// </summary>
        private List<string> _atlasList = new List<string>();

        /// <summary>
        /// Bundle names last downloaded for the idol reward popup. The whole group is removed
        /// before each rebuild.
        /// </summary>
        private List<string> _idolLoadList = new List<string>();

        /// <summary>
        /// Only the first opening of the idol reward popup schedules the delayed SetTabBefore.
        /// </summary>
        private bool _isFirst = true;

        /// <summary>
        /// True while the stamina heal sequence is open. It makes IsNotOpenPopup block other
        /// buttons and is cleared in CloseStaminaPopup.
        /// </summary>
        private bool _isActiveStaminaPopup;

        /// <summary>
        /// Tells the shared close, OK and back-key handlers which popup they act on. It is set when
        /// a popup opens and reset to None by OnCallbackPopupClose once nothing follows.
        /// </summary>
        public enum ePopupState
        {
            None = 0,
            RewardPopup, // 報酬リスト
            DifficultySelect, // 難易度選択
            StartConfirm, // 開始確認
            RewardIdolPopup, // 報酬アイドルリスト
            EventLoginBonus, // イベントログインボーナス
        };

        private ePopupState _popupState = ePopupState.None;

        /// <summary>
        /// Values index _prefabPopup; None and Max are not valid indexes.
        /// </summary>
        public enum ePopupBaseType
        {
            None = -1,
            TitleL, // タイトル付きLサイズ（大会の能力確認など）
            TitleS, // タイトル付きSサイズ（有効アイテムありの購入確認、あとは大会の難易度/開始）
            NoTitleL, // タイトルなしLサイズ（よくある画面下に「OK」だけのバナー？）
            NoTitleS, // タイトルなしSサイズ（アピールの確認画面、スキルの確認画面など）
            Max,
        }

        /// <summary>
        /// Values equal the indexes into _popup and _popupData and also become the GameObject names
        /// of the popups.
        /// </summary>
        public enum ePopupType
        {
            None = -1,
            RewardPopup,
            DifficultySelect,
            StartConfirm,
            RewardIdolPopup,
            EventLoginBonus,
            Max
        }

        /// <summary>
        /// Per-popup settings read by Start, one entry per ePopupType in the same order. The
        /// callback strings are method names of this class that EventDelegate resolves by name, so
        /// renaming a handler means changing the string too. For example, entry 1 builds a TitleL
        /// popup 395 high whose decide and cancel buttons call OnPushPopupOkButton and
        /// OnPopupClose.
        /// </summary>
        private struct PopupData
        {
            public ePopupBaseType _baseType; // ベースになるプレハブのタイプ

            public Popup.eButtonType _buttonType; // ボタンのタイプ

            public int _height; // 高さ

            public string _callbackFuncNameForButton1; // 閉じるなどの処理

            public string _callbackFuncNameForButton2; // OKなどの処理

            public string _callbackFuncNameForButton3; // 購入画面から開いたポップアップの購入処理

            public PopupData(ePopupBaseType baseType, Popup.eButtonType buttonType, int height, string callbackFuncNameForButton1, string callbackFuncNameForButton2, string callbackFuncNameForButton3)
            {
                _baseType = baseType;
                _buttonType = buttonType;
                _height = height;
                _callbackFuncNameForButton1 = callbackFuncNameForButton1;
                _callbackFuncNameForButton2 = callbackFuncNameForButton2;
                _callbackFuncNameForButton3 = callbackFuncNameForButton3;
            }
        }

        // 各生成するポップアップの情報
        private readonly PopupData[] _popupData = new PopupData[POPUP_NUM]
        {
            new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 340, "OnPopupClose", null, null), // ポイント表示用
            new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.DECIDE_CANCEL, 395, "OnPopupClose", "OnPushPopupOkButton", null), // 難易度選択用
            new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.DECIDE_CANCEL, 380, "OnPopupClose", "OnPushPopupOkButton", null), // 開始確認用
            new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.OK, 600, "OnPopupClose", null, null), // 報酬アイドル用
            new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 390, "OnEventLoginPopupClose", null, null), // イベントログインボーナス
        };

        /// <summary>
        /// SetTutorialFinish treats First, Second and All alike; None has no effect there.
        /// </summary>
        public enum eTutorialState
        {
            None = 0,
            First,
            Second,
            All,
        };

        /// <summary>
        /// Passed to SetTutorialFinish by CheckOpenTutorial; FinishDownload sets it to All.
        /// </summary>
        private eTutorialState _tutorialState = eTutorialState.First;

        /// <summary>
        /// True while the tutorial is open, which makes IsNotOpenPopup block buttons.
        /// OnClosedTutorial or the back key clears it.
        /// </summary>
        private bool _isTutorial;

        /// <summary>
        /// Set once a view change has been requested or the view is ending; nothing here sets it
        /// back to false. It blocks buttons and stops a second start of the matching transition.
        /// </summary>
        private bool _isChangingView;

        /// <summary>
        /// Set only when leaving for the matching view.
        /// </summary>
        private bool _isChangingLiveView;

        /// <summary>
        /// Badge animation on the mission button. It is created only when the event has limited
        /// missions, so it can stay null.
        /// </summary>
        private MelvefenPlayer _missionNewBatchAnim;

        // イベントログインボーナス用情報管理クラス
        private EventLoginBonusPopup _eventLoginBonusPopupClass;

        // 予約があったかどうか
        private bool _isReservedEventLoginBonus = false;

        // イベントログインボーナスポップアップ位置調整量
        private Vector3 EVENT_LOGIN_BONUM_POPUP_POS = new Vector3(0f, 8f, 0f);
        #region Unity標準API

        /// サーバーアクセスして成功したら画面表示処理
        IEnumerator Start()
        {
            // 各ポップアップを生成
            for (int i = 0; i < POPUP_NUM; i++)
            {
                GameObject baseObj = null;
                // Picks the prefab by the entry's base type, so i = 1 (DifficultySelect)
                // instantiates the TitleL prefab. All five popups get the same sort order and
                // depth.
                baseObj = GameObject.Instantiate(_prefabPopup[(int)_popupData[i]._baseType]);
                Popup popup = baseObj.GetComponent<Popup>();
                popup.transform.SetParent(gameObject.transform);
                popup.transform.localScale = Vector3.one;
                popup.height = _popupData[i]._height;
                popup.buttonType = _popupData[i]._buttonType;
                popup.SetSortOrder(POPUP_SORT_ORDER);
                popup.SetDepth(POPUP_DEPTH);
                // Storing at index i keeps _popup in step with ePopupType. The object name becomes
                // the enum name, for example "StartConfirm".
                _popup[i] = popup;
                _popup[i].name = ((ePopupType)i).ToString();
                // A null name leaves that button without a handler. Otherwise EventDelegate binds
                // the named method on this object.
                if (_popupData[i]._callbackFuncNameForButton1 != null)
                {
                    EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
                    _popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
                }
                if (_popupData[i]._callbackFuncNameForButton2 != null)
                {
                    EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
                    _popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback);
                }
                // Every popup reports its close to OnCallbackPopupClose, which drives the popup
                // chain. CreateEventLoginBonusPopup later gives _popup[4] its own after-close
                // callback.
                _popup[i].SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(OnCallbackPopupClose)); // 閉じた後にズレ直す処理を実施
            }
            // The back key stays off during loading until StartViewProcess turns it on.
            _backKeyFlag = false;
            yield return StartCoroutine(LoadParty());
        }

        /// <summary>
        /// Stageサーバーアクセス関数
        /// </summary>
        /// <returns>The party.</returns>
        IEnumerator LoadParty()
        {
            // Requests the party top data and routes the result to the success, fail or error
            // callback.
            PartyTopLoadTask task = new PartyTopLoadTask();
            task.SetParameter(false);
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                            task,
                            new Action<NetworkTask.ResultCode>(this.CallbackSuccessLoadParty),
                            new Action<NetworkTask.ResultCode>(this.CallbackFail),
                            new Action<int>(this.CallbackError)
            ));
        }

        private void CallbackSuccessLoadParty(NetworkTask.ResultCode result)
        {
            WorkDataManager workMgr = SingletonMonoBehaviour<WorkDataManager>.instance;

            // Reads the party data the load task stored in WorkDataManager. EventUnitManager is
            // pointed at this event and told to return to Party_Top.
            _partyUserData = workMgr.partyUserData.partyUserData;

            EventUnitManager.Instance.SetEventData((int)_partyUserData.eventId);
            EventUnitManager.Instance.returnViewId = StageSceneDefine.eViewId.Party_Top;

            // ロード前に設定しておくやつ
            TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;
            // Previously recorded unit changes are cleared so that the list only holds units
            // filled in this pass.
            eventDeckData.eventId = (int)_partyUserData.eventId;
            if (eventDeckData._unitChangeList.Count > 0)
            {
                eventDeckData.unitClear();
            }
            // Units are keyed 1 to 4 in eventUnitData, each with five slots read by GetUnitSerial.
            int eventUnitTypeNum = 0;
            eventUnitTypeNum = 4;
            for (int i = 0; i < eventUnitTypeNum; i++)
            {
                bool setUnit = false;
                int unitIndex = i + 1;
                WorkEventUnitData.EventUnitData data = workMgr.eventUnitData.dictionary[unitIndex];
                for (int j = 0; j < 5; j++)
                {
                    // A serial of 0 marks an empty slot, and a single empty slot is enough to
                    // refill the whole unit.
                    if (data.GetUnitSerial(j) == 0)
                    {
                        // 誰かが入ってないユニットがあればカードをガシャガシャ
                        setUnit = true;
                        break;
                    }
                }
                if (setUnit)
                {
                    if (_sortList == null)
                    {
                        WorkCardData cardMgr = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                        _sortList = cardMgr.GetMemberKeyValuePairList();
                    }
                    
                    // The attribute must be set before SetEventDeckUnit: All gives 4, Cute 1, Cool
                    // 2, Passion 3. A unit index outside these cases keeps the previous attribute.
                    switch ((EventDefine.ePartyUnitType)unitIndex)
                    {
                        case EventDefine.ePartyUnitType.All:
                            EventUnitManager.Instance.attribute = 4;
                            break;
                        case EventDefine.ePartyUnitType.Cute:
                            EventUnitManager.Instance.attribute = 1;
                            break;
                        case EventDefine.ePartyUnitType.Cool:
                            EventUnitManager.Instance.attribute = 2;
                            break;
                        case EventDefine.ePartyUnitType.Passion:
                            EventUnitManager.Instance.attribute = 3;
                            break;
                    }
                    EventUnitManager.Instance.SetEventDeckUnit(_sortList, unitIndex);

                    // 更新された情報を取得
                    data = workMgr.eventUnitData.dictionary[unitIndex];
                    for (int j = 0; j < 5; j++)
                    {
                        if (data.GetUnitSerial(j) > 0)
                        {
                            WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)data.GetUnitSerial(j));
                            CostumeSelectManager.ChangeCard((int)data.unitId, j, (int)cardData.serialId, true);
                        }
                    }

                    // Records the unit index under the next sequential key, and ContainsValue
                    // prevents duplicates. For example, refilling units 2 and 4 gives {0: 2, 1:
                    // 4}, which LoadPartyUnit sends to the server.
                    if (!eventDeckData._unitChangeList.ContainsValue(unitIndex))
                    {
                        int listIndex = eventDeckData._unitChangeList.Count;
                        eventDeckData._unitChangeList.Add(listIndex, unitIndex);
                    }
                }
            }
            // With changes, the unit upload runs first and its success continues loading. Without
            // changes, the same continuation is called directly with Success, so both paths reach
            // the same loading step.
            if (eventDeckData._unitChangeList.Count > 0)
            {
                StartCoroutine(LoadPartyUnit());
            }
            else
            {
                CallbackSuccessLoadPartyUnit(NetworkTask.ResultCode.Success);
            }

        }

        /// <summary>
        /// ユニット設定用サーバーアクセス関数
        /// </summary>
        /// <returns></returns>
        IEnumerator LoadPartyUnit()
        {
            // Sends the recorded unit changes, and on success continues with
            // CallbackSuccessLoadPartyUnit.
            EventUnitLoadTask task = new EventUnitLoadTask();
            task.SetParameter(SingletonMonoBehaviour<TempData>.instance.eventDeckData._unitChangeList);
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                            task,
                            new Action<NetworkTask.ResultCode>(this.CallbackSuccessLoadPartyUnit),
                            new Action<NetworkTask.ResultCode>(this.CallbackFail),
                            new Action<int>(this.CallbackError)
            ));
        }

        private void CallbackSuccessLoadPartyUnit(NetworkTask.ResultCode result)
        {
            SceneManager sceneMgr = SingletonMonoBehaviour<SceneManager>.instance;
            WorkDataManager workMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
            MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;

            // Party data is read again so that both paths into this method use the data current at
            // this point.
            _partyUserData = workMgr.partyUserData.partyUserData;

            // Looks up the next reward above the user's current points; null means no further
            // reward.
            _partyPointReward = master.masterPartyPointReward.GetNextPointReward((int)_partyUserData.userEventPoint, true, 0);
            if (_partyPointReward != null)
            {
                _rewardType = (int)_partyPointReward.rewardType;
                _rewardId = (int)_partyPointReward.rewardId;
                // Picks the bundle name for the reward type; each case pairs with a path in
                // LoadRewardTexture. For example, an Item reward with id 123 queues
                // "item_00123_s.unity3d", and a RoomItem with id 42 queues
                // "room_icon_000042.unity3d".
                switch ((GameDefine.eRewardType)_rewardType)
                {
                    case GameDefine.eRewardType.Money:
                        _assetRewardName = "item_90001_s.unity3d";
                        break;
                    case GameDefine.eRewardType.FriendPoint:
                        _assetRewardName = "item_90011_s.unity3d";
                        break;
                    case GameDefine.eRewardType.ChargeJewel:
                    case GameDefine.eRewardType.FreeJewel:
                        _assetRewardName = "item_90021_s.unity3d";
                        break;
                    case GameDefine.eRewardType.Item:
                        _assetRewardName = string.Format("item_{0:D5}_s.unity3d", _rewardId);
                        break;
                    case GameDefine.eRewardType.Card:
                        _assetRewardName = string.Format("card_{0:000000}_s.unity3d", _rewardId);
                        break;
                    case GameDefine.eRewardType.RoomItem:
                        _assetRewardName = string.Format("room_icon_{0:D6}.unity3d", _rewardId);
                        break;
                    case GameDefine.eRewardType.LiveData:
                        // ごほうびがライブ楽曲の場合の特例
                        _assetRewardName = StageUtil.GetRewardIconAssetBundlePath(10, _rewardId, 0, false);
                        break;
                }

                sceneMgr.AddLoadResource(_assetRewardName);
            }

            // Queues background bundles from the event master, or else from the beta master, using
            // the same BGType values. A CARD background with id 12 queues
            // "card_bg_000012.unity3d". A LIVE background with id 5 queues
            // "live_bg2d_bg_live_0005.unity3d" plus the fixed sub-background. If neither master
            // has the event, nothing is queued.
            if (master.masterEventData.dictionary.ContainsKey((int)_partyUserData.eventId))
            {
                MasterEventData.EventData eventData = master.masterEventData.dictionary[(int)_partyUserData.eventId];
                int type = (int)eventData.bgType;
                switch (type)
                {
                    case (int)MasterEventData.BGType.CARD:
                        sceneMgr.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", eventData.bgId));
                        break;
                    case (int)MasterEventData.BGType.LIVE:
                        sceneMgr.AddLoadResource(string.Format("live_bg2d_bg_live_{0:D4}.unity3d", eventData.bgId));
                        sceneMgr.AddLoadResource(string.Format("live_bg2d_bg_live_cl_{0:D2}.unity3d", LIVE_BG_SUB_ID));
                        break;
                }
            }
            else if (master.masterEventBetaData.dictionary.ContainsKey((int)_partyUserData.eventId))
            {
                MasterEventBetaData.EventBetaData eventData = master.masterEventBetaData.dictionary[(int)_partyUserData.eventId];
                int type = (int)eventData.bgType;
                switch (type)
                {
                    case (int)MasterEventData.BGType.CARD:
                        sceneMgr.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", eventData.bgId));
                        break;
                    case (int)MasterEventData.BGType.LIVE:
                        sceneMgr.AddLoadResource(string.Format("live_bg2d_bg_live_{0:D4}.unity3d", eventData.bgId));
                        sceneMgr.AddLoadResource(string.Format("live_bg2d_bg_live_cl_{0:D2}.unity3d", LIVE_BG_SUB_ID));
                        break;
                }
            }
            // The tutorial manager is created and starts loading now, so that OpenTutorial and the
            // rule button can open it later.
            _tutorialManager = NGUITools.AddChild(this.gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
            _tutorialManager.Create();
            _tutorialManager.Init(TutorialTextureView.TutorialId.EventPartyTop);
            _tutorialManager.StartLoad(null, true);
            // ログインボーナスの情報追加
            InitLoginBonusPopup();

            // Login bonus assets were queued just above. BGM, stamp data and the party sound bank
            // are queued next, and StartLoad comes last so that it includes every resource
            // registered here.
            sceneMgr.AddLoadResource(string.Format("b/{0}.acb", EVENT_BGM_NAME));
            master.masterStampData.AddDownloadData();
            sceneMgr.AddLoadResource("s/se_party.acb");

            sceneMgr.StartLoad();
        }

        private void CallbackError(int errorCode)
        {
        }

        private void CallbackFail(NetworkTask.ResultCode error)
        {
            // Only a day change while the next view is still Party_Top is handled: the fade
            // finishes and this view is deactivated. Other failures do nothing here.
            if (error == NetworkTask.ResultCode.DayChanged && SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Party_Top)
            {
                SingletonMonoBehaviour<SceneManager>.instance.FinishLoadFadeOut();
                gameObject.SetActive(false);
            }
        }

        public override void FinishLoad()
        {
            // Names are appended to _atlasList for the later unload. LoadAsync runs only after the
            // atlases finish loading, while the BGM switches right away.
            _atlasList.Add("Atlas/Caravan/CaravanCommon");
            _atlasList.Add("Atlas/EventCommon/EventCommon");
            _atlasList.Add("Atlas/Medley/MedleyCommon");
            _atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
            _atlasList.Add("Atlas/Party/PartyCommon");
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, () =>
            {
                gameObject.SetActive(false);
                gameObject.SetActive(true);
                LoadAsync();
            });
            SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
            SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(EVENT_BGM_NAME, false);
        }

        public void LoadAsync()
        {
            // Switching the object off and on again re-runs OnDisable and OnEnable on its
            // components before the UI is filled.
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            // スコア部分のデータ取ってくる
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

            MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
            // Sets the background from the event master, or else from the beta master; if neither
            // has the event, no background is set.
            if (masterData.masterEventData.dictionary.ContainsKey((int)_partyUserData.eventId))
            {
                MasterEventData.EventData eventData = masterData.masterEventData.dictionary[(int)_partyUserData.eventId];
                SetPartyBgData((int)eventData.bgId, (int)eventData.bgType);
            }
            else if (masterData.masterEventBetaData.dictionary.ContainsKey((int)_partyUserData.eventId))
            {
                MasterEventBetaData.EventBetaData eventData = masterData.masterEventBetaData.dictionary[(int)_partyUserData.eventId];
                SetPartyBgData((int)eventData.bgId, (int)eventData.bgType);
            }
            // Default texts. _periodTitleLabel may be replaced below with the result title.
            _periodTitleLabel.text = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_EVENT_OPEN);
            _liveLabel.text = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_LIVE_BUTTON);
            _detailLabel.text = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_EVENT_DETAIL);
            NGUISurpport.SetTextFormat(_liveLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
            _pointString = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_EVENT_POINT);
            _nonString = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_IDENX_HYPHEN);
            // Before_Start hides the frames and buttons. First_Half and Second_Half show them and
            // fill the next reward. Counting_Time and Result disable the live button, show the
            // hyphen text and mark the tutorial finished; Result also disables the detail button.
            // SetRewardInfo here is the only load of _nextRewardTexture, and it must run before
            // the reward popup's Init reads that texture below.
            int state = (int)_partyUserData.eventPeriodType;
            switch ((EventDefine.eEventPeriodState)state)
            {
                // イベント開始待ち
                case EventDefine.eEventPeriodState.Before_Start:
                    _periodFrame.SetActive(false);
                    _scoreFrame.SetActive(false);
                    _rewardButton.gameObject.SetActive(false);
                    _helpButton.gameObject.SetActive(false);
                    _liveButton.gameObject.SetActive(false);
                    break;
                // 集計前常時加算中
                // 集計前特別報酬イベント中
                case EventDefine.eEventPeriodState.First_Half:
                case EventDefine.eEventPeriodState.Second_Half:
                    SetFrameActive();
                    _rewardButton.isEnabled = true;
                    _helpButton.isEnabled = true;
                    _totalPointLabel.text = string.Format(_pointString, _partyUserData.userEventPoint);
                    SetRewardInfo();
                    break;
                // 集計結果待ち
                case EventDefine.eEventPeriodState.Counting_Time:
                    SetFrameActive();
                    _liveButton.isEnabled = false;
                    _totalPointLabel.text = string.Format(_pointString, _partyUserData.userEventPoint);
                    _nextRewardLabel.text = _nonString;
                    SetTutorialFinish(eTutorialState.All, true);
                    break;
                // 集計期間中 or 結果
                case EventDefine.eEventPeriodState.Result:
                    SetFrameActive();

                    _liveButton.isEnabled = false;
                    _totalPointLabel.text = string.Format(_pointString, _partyUserData.userEventPoint);
                    _nextRewardLabel.text = _nonString;

                    _nextDetailButton.isEnabled = false;
                    SetTutorialFinish(eTutorialState.All, true);

                    break;
            }

            MasterEventData events = masterData.masterEventData;
            MasterEventBetaData eventsbeta = masterData.masterEventBetaData;
            // eventInfo can be null, in which case the regular event dates are shown.
            WorkEventData.OpenEventInfo eventInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo((int)_partyUserData.eventId);
            if (events.dictionary.ContainsKey((int)_partyUserData.eventId))
            {
                MasterEventData.EventData eventData = events.dictionary[(int)_partyUserData.eventId];

                if (eventInfo != null)
                {
                    // During Tally or Result the title switches to the result text and the result
                    // dates are shown instead of the event dates.
                    if (eventInfo.period == WorkEventData.EventPeriod.Tally || eventInfo.period == WorkEventData.EventPeriod.Result)
                    {
                        _periodTitleLabel.text = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_EVENT_RESULT);
                        SetDatePeriod(eventData.resultStart, eventData.resultEnd);
                    }
                    else
                    {
                        SetDatePeriod(eventData.eventStart, eventData.eventEnd);
                    }
                }
                else
                {
                    SetDatePeriod(eventData.eventStart, eventData.eventEnd);
                }
            }
            else if (eventsbeta.dictionary.ContainsKey((int)_partyUserData.eventId))
            {
                MasterEventBetaData.EventBetaData eventData = eventsbeta.dictionary[(int)_partyUserData.eventId];

                if (eventInfo != null)
                {
                    if (eventInfo.period == WorkEventData.EventPeriod.Tally || eventInfo.period == WorkEventData.EventPeriod.Result)
                    {
                        _periodTitleLabel.text = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_EVENT_RESULT);
                        SetDatePeriod(eventData.resultStart, eventData.resultEnd);
                    }
                    else
                    {
                        SetDatePeriod(eventData.eventStart, eventData.eventEnd);
                    }
                }
                else
                {
                    SetDatePeriod(eventData.eventStart, eventData.eventEnd);
                }
            }
            else
            {
                _periodLabel.gameObject.SetActive(false);
            }
            // Stamina state is reset on every load; the heal sequence is initialised and kept
            // hidden until OnPushPopupOkButton needs it.
            SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina = false;
            _isActiveStaminaPopup = false;
            _staminaHealClass.Init();
            _staminaHealClass.gameObject.SetActive(false);
            // Each content is instantiated and parented into its reusable popup: difficulty into
            // _popup[1], start confirm into _popup[2], and the reward list into _popup[0]. These
            // indexes must match ePopupType.
            GameObject difficultyPopup = GameObject.Instantiate(_difficultySelectPopup);
            _difficultyPopupClass = difficultyPopup.GetComponent<PartyDifficultySelectPopup>();
            _difficultyPopupClass.Init();
            _popup[1].AddChild(1, difficultyPopup, 0f, 0f);
            GameObject startConfirmPopup = GameObject.Instantiate(_startConfirmPopup);
            _startConfirmPopupClass = startConfirmPopup.GetComponent<PartyStartConfirmPopup>();
            _startConfirmPopupClass.Init();
            _popup[2].AddChild(2, startConfirmPopup, 0f, 0f);
            GameObject rewardPopup = GameObject.Instantiate(_rewardPopup);
            _popup[0].AddChild(rewardPopup, 0f, 0f);
            _partyRewardPopupScript = rewardPopup.GetComponent<PartyTopRewardPopup>();
            // Receives the texture SetRewardInfo loaded. It is null outside the two halves or when
            // no reward is left.
            _partyRewardPopupScript.Init(_nextRewardTexture);
            // イベントログインボーナステクスチャの準備
            LoadEventLoginBonusTexture();
            // The idol reward content is placed in _popup[3]; OnClickIdolRewardListButton fills
            // its data later. LoadEventLoginBonusTexture above returns early when no bonus popup
            // was created.
            GameObject idolRewardPopup = GameObject.Instantiate(_rewardIdolPopup);
            _popup[3].AddChild(idolRewardPopup, 0f, 0f);
            _rewardIdolPopupScript = idolRewardPopup.GetComponent<EventRewardIdolPopup>();
            // ミッションの情報
            if (masterData.masterLimitedMission.CheckExistLimitMission((int)_partyUserData.eventId))
                SetMissionDataStatus();

            // ログインボーナス情報があるなら調べる
            if (SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
            {
                // With a pending bonus, the tutorial check waits for the bonus popup's close.
                // Otherwise it runs now. The mission badge above is built only when the event has
                // limited missions.
                _isReservedEventLoginBonus = true;
            }
            else
            {
                // チュートリアル（告知の後でチュートリアル開始）
                CheckOpenTutorial();
            }
            // Starts the fade-out only after all labels and popups have been set up.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
        }

        /// <summary>
        /// ミッションの状態
        /// </summary>
        private void SetMissionDataStatus()
        {
            LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
            WorkDataManager work = SingletonMonoBehaviour<WorkDataManager>.instance;

            // Loads and instantiates the badge animation prefab, adds a MelvefenPlayer and places
            // it on the mission button at offset (22, 32) with sortOffset 1100.
            GameObject prefabObj = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(FRIEND_BATCH_ANIM_FILE, true, false)) as GameObject;
            _missionNewBatchAnim = prefabObj.AddComponent<MelvefenPlayer>();
            _missionNewBatchAnim.sortOffset = ANIMATION_SORT_ORDER;
            _missionNewBatchAnim.transform.SetParent(_missionButton.gameObject.transform);
            _missionNewBatchAnim.transform.localScale = Vector3.one;
            _missionNewBatchAnim.transform.localPosition = Vector3.zero + new Vector3(22f, 32f, 0f);


            bool daily = localData.missionLocalUserData.isNewDailyFlag();
            bool weekly = localData.missionLocalUserData.isNewWeeklyFlag();
            bool normal = work.missionData.IsNewNormalMission();
            bool limit = work.missionData.IsNewLimitedMission();
            // The badge shows when any of the daily or weekly flags (local data) or the normal or
            // limited flags (work data) is new.
            if (daily || weekly || normal || limit)
            {
                _missionNewBatchAnim.gameObject.SetActive(true);
            }
            else
            {
                _missionNewBatchAnim.gameObject.SetActive(false);
            }
        }

        private void SetTutorialFinish(eTutorialState tutorialState, bool flag)
        {
            // First, Second and All each mark this event's tutorial finished and save local data
            // immediately; None leaves it unchanged.
            switch (tutorialState)
            {
                case eTutorialState.First:
                case eTutorialState.Second:
                case eTutorialState.All:
                    SingletonMonoBehaviour<LocalData>.instance.partyLocalUserData.SetEventTutorialFinish((int)_partyUserData.eventId);
                    SingletonMonoBehaviour<LocalData>.instance.partyLocalUserData.Save();
                    break;
            }
        }

        /// <summary>
        /// チュートリアルを開くかどうか調べる
        /// </summary>
        private void CheckOpenTutorial()
        {
            // Opens the tutorial once per event. It is marked finished as soon as it opens, not
            // when it closes, so the next visit skips it even if the user leaves mid-way.
            if (!SingletonMonoBehaviour<LocalData>.instance.partyLocalUserData.IsPartyTutorial((int)_partyUserData.eventId))
            {
                OpenTutorial();
                SetTutorialFinish(_tutorialState, true);
            }
        }

        /// <summary>
        /// テクスチャのロード処理
        /// </summary>
        private void LoadRewardTexture()
        {
            string textureName = string.Empty;
            // Nothing loads when there is no next reward. For example, a Card reward with id
            // 100001 loads "Card/100001/card/card_100001_s" from the bundle queued earlier.
            if (_partyPointReward != null)
            {
                switch ((GameDefine.eRewardType)_rewardType)
                {
                    case GameDefine.eRewardType.Money:
                        textureName = MONEY_ICON_S_PATH;
                        break;
                    case GameDefine.eRewardType.FriendPoint:
                        textureName = FRIEND_POINT_S_ICON_PATH;
                        break;
                    case GameDefine.eRewardType.ChargeJewel:
                    case GameDefine.eRewardType.FreeJewel:
                        textureName = JEWEL_ICON_S_PATH;
                        break;
                    case GameDefine.eRewardType.Item:
                        textureName = string.Format(ITEM_ASSET_PATH, _rewardId);
                        break;
                    case GameDefine.eRewardType.Card:
                        textureName = string.Format(CARD_S_SIZE_PATH, _rewardId);
                        break;
                    case GameDefine.eRewardType.RoomItem:
                        textureName = string.Format(ROOMITEM_ASSET_PATH, _rewardId);
                        break;
                    case GameDefine.eRewardType.LiveData:
                        // ごほうびがライブ楽曲の場合の特例
                        textureName = StageUtil.GetRewardIconTexturePath(_rewardType, _rewardId, 0, false);
                        break;
                }

                _nextRewardTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(textureName, true, false);
            }
        }



        public override void StartViewProcess()
        {
            // Turns on the back key that Start turned off.
            _backKeyFlag = true;

            SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
            // With a reserved bonus, the bonus popup opens and its close runs the tutorial and
            // mission checks. Otherwise the mission reward check runs now and OnCloseMissionPopup
            // follows it.
            if (_isReservedEventLoginBonus)
            {
                // ログインボーナスからチュートリアルチェック
                OpenEventLoginPopup();
            }
            else
            {
                CheckMissionReward(() =>
                {
                    OnCloseMissionPopup();
                });
            }
        }

        public void OnCloseMissionPopup()
        {
            // Runs the rank info check with no callback, after the mission flow has finished.
            SingletonMonoBehaviour<SceneManager>.instance.CheckRankSSSInfoOpen(null);
        }

        public override void PrepareEndView()
        {
            // Blocks buttons while leaving. EventUnitManager is kept when the next view is
            // Party_Reward or Event_Unit and destroyed for any other view.
            _isChangingView = true;
            StageSceneDefine.eViewId nextViewId = SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId();
            if (nextViewId != StageSceneDefine.eViewId.Party_Reward && nextViewId != StageSceneDefine.eViewId.Event_Unit)
            {
                EventUnitManager.DestroyInstance();
            }
            SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
            base.PrepareEndView();
        }

        public override void FinishLoadFadeIn()
        {
            // Releases the atlases, and releases the reward bundle only when its texture was
            // loaded.
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
            if (_nextRewardTexture != null)
            {
                SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(_assetRewardName);
            }
            base.FinishLoadFadeIn();
        }

        private void CallBackAfterClosingInfoPopup()
        {
        }
        #endregion

        #region ViewElements
        /// <summary>
        /// 報酬情報の表示
        /// </summary>
        private void SetRewardInfo()
        {

            if (_partyPointReward != null)
            {
                // Points still needed. For example, needPoint 5000 with 3200 points gives 1800,
                // shown through the point format.
                int needPt = (int)_partyPointReward.needPoint - (int)_partyUserData.userEventPoint;
                _nextRewardLabel.text = string.Format(_pointString, needPt);
                LoadRewardTexture();
            }
            else
            {
                _nextRewardLabel.text = _nonString;
            }
        }

        /// <summary>
        /// チュートリアルを開く
        /// </summary>
        private void OpenTutorial()
        {
            // FinishLoad on the tutorial manager runs before Open. _isTutorial blocks other
            // buttons until OnClosedTutorial clears it.
            _tutorialManager.FinishLoad();
            _tutorialManager.Open(OnClosedTutorial, null, null);
            _isTutorial = true;
        }

        private void OnClosedTutorial()
        {
            _isTutorial = false;
        }
        /// <summary>
        /// ライブ開始ボタン押下
        /// </summary>
        public void OnClickLiveButton()
        {
            // Like the other button handlers, this returns when IsNotOpenPopup reports something
            // already active. Opening the difficulty popup starts the chain that continues in
            // OnPushPopupOkButton and OnCallbackPopupClose.
            if (IsNotOpenPopup())
            {
                return;
            }
            _isNextPopup = false;
            _popupState = ePopupState.DifficultySelect;
            _difficultyPopupClass.ResetDifficulty(); // 難易度の状態を毎回リセット
            _popup[1].Open();
        }

        /// <summary>
        /// デッキ編成画面へ
        /// </summary>
        public void OnClickDeckButton()
        {
            if (IsNotOpenPopup())
            {
                return;
            }
            // _isChangingView is set after ChangeView so that later taps are ignored.
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Event_Unit, false);
            _isChangingView = true;
        }
        /// <summary>
        /// チャット画面へ
        /// </summary>
        public void OnClickChatButton()
        {
            if (IsNotOpenPopup())
            {
                return;
            }
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Party_Stamp, false);
            _isChangingView = true;
        }

        /// <summary>
        /// 規約ボタン押下
        /// </summary>
        public void OnClickRuleButton()
        {
            // Unlike the other buttons, this one skips IsNotOpenPopup. The back key is off until
            // the 0.3 s timer calls FinishOpen, and the tutorial's load is finished first if it is
            // still pending.
            _backKeyFlag = false;
            if (!_tutorialManager.IsLoadEnd())
            {
                // プレハブのロードが終わっているかチェック
                _tutorialManager.FinishLoad();
            }

            _tutorialManager.Open(OnClosedTutorial, null, null);
            _isTutorial = true;

            NGUISurpport.Timer(this, WAIT_POPUP_BACK_KEY_TIME, () =>
            {
                FinishOpen();
            });
        }

        /// <summary>
        /// チュートリアルが開き切ったの確認
        /// </summary>
        private void FinishOpen()
        {
            _backKeyFlag = true;
        }

        /// <summary>
        /// チュートリアルが開き切ったの確認
        /// </summary>
        private void FinishDownload()
        {
            // Opens the tutorial the same way the rule button does, but also sets _tutorialState
            // to All.
            _tutorialManager.FinishLoad();
            _tutorialManager.Open(OnClosedTutorial, null, null);
            _isTutorial = true;
            _tutorialState = eTutorialState.All;
            NGUISurpport.Timer(this, WAIT_POPUP_BACK_KEY_TIME, () =>
            {
                FinishOpen();
            });
        }

        /// <summary>
        /// Help押した時の処理
        /// </summary>
        public void OnClickHelpButton()
        {
            // Checks only _isChangingView. The URL template from StageWebViewURl is filled with
            // the event id.
            if (!_isChangingView)
            {
                string url = String.Format(
                    StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT_HELP), _partyUserData.eventId
                );
                SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(
                    url,
                    SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Help0001),
                    INFO_HEIGHT,
                    INFO_MARGIN_TOP,
                    INFO_MARGIN_BOTTOM,
                    INFO_MARGIN_LEFT,
                    INFO_MARGIN_RIGHT,
                    null,
                    0f,
                    0f);
            }
        }

        /// <summary>
        /// 大会報酬一覧へ
        /// </summary>
        public void OnClickRewardListButton()
        {
            if (IsNotOpenPopup())
            {
                return;
            }
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Party_Reward, false);
            _isChangingView = true;
        }

        public void OnClickRewardButton()
        {
            if (IsNotOpenPopup())
            {
                return;
            }
            // The back key stays off until _popup[0] finishes opening and calls FinishOpen. The
            // content gets its data after Open, using the points currently held in
            // WorkDataManager.
            _backKeyFlag = false;
            WorkPartyUserData.PartyUserData newPartyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData; // 自分の所属ポイントを取る
            _popup[0].SetCallbackFuncAfterOpningPopup(new Popup.CallbackFuncWithoutParams(FinishOpen));
            _popup[0].Open();
            _partyRewardPopupScript.SetDataPointReward(_partyPointReward, (int)newPartyUserData.userEventPoint);
            _popupState = ePopupState.RewardPopup; // 中身判定用
        }

        public void OnClickIdolRewardListButton()
        {
            MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
            // The previous bundles are released and the list cleared before the eventList and
            // popup checks, so this happens even when the method then returns.
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_idolLoadList);
            _idolLoadList.Clear();
            MasterCardData masterCardData = masterData.masterCardData;
            List<MasterEventAvailable.EventAvailable> eventList = masterData.masterEventAvailable.MaybeListWithEventId((int)_partyUserData.eventId);
            if (eventList != null)
            {
                // The popup check runs only when the event has an available-reward list.
                if (IsNotOpenPopup())
                {
                    return;
                }
                _backKeyFlag = false;
                _rewardIdolPopupScript.ResetRecommendCardId();
                // Recommend slots are numbered from 1, and only rewards found in the card master
                // take a slot. For example, with three entries where the second is missing, slots
                // 1 and 2 get the first and third ids. Each card queues its large and petit
                // bundles, plus those of its evolution when evolutionId > 0.
                int ssrCardCount = 1;
                for (int i = 0; i < eventList.Count; i++)
                {
                    // マスターにSSR情報がある == SSR出現可能 ってことで
                    MasterCardData.CardData cardData = masterCardData.GetData((int)eventList[i].rewardId);
                    if (cardData != null)
                    {
                        _idolLoadList.Add(string.Format("card_{0:D6}_l.unity3d", eventList[i].rewardId));
                        _idolLoadList.Add(string.Format("card_petit_{0:D6}.unity3d", eventList[i].rewardId));
                        if (cardData.evolutionId > 0)
                        {
                            _idolLoadList.Add(string.Format("card_{0:D6}_l.unity3d", cardData.evolutionId));
                            _idolLoadList.Add(string.Format("card_petit_{0:D6}.unity3d", cardData.evolutionId));
                        }
                        _rewardIdolPopupScript.SetRecommendCardId(ssrCardCount, (int)eventList[i].rewardId);
                        ssrCardCount += 1;
                    }
                }
                // The mask stays on during the download. The callback fills the popup, sets
                // SetTabBefore as the after-open callback, opens it, removes the mask and records
                // the state.
                SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
                this.StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_idolLoadList, () =>
                {
                    _rewardIdolPopupScript.SetIdolInfo(EventDefine.eEventType.Party);
                    _popup[3].SetCallbackFuncAfterOpningPopup(new Popup.CallbackFuncWithoutParams(SetTabBefore));
                    _popup[3].Open();
                    SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
                    _popupState = ePopupState.RewardIdolPopup;
                }, true, false));
            }
        }
        /// <summary>
        /// スクロールビューの設定 Tabの向き変更
        /// </summary>
		public void SetTabBefore()
        {
            // The first opening waits WAIT_TIME (0.05 s) before calling the content's
            // SetTabBefore; later openings skip that. The back key is turned back on every time.
            if (_isFirst)
            {
                NGUISurpport.Timer(this, WAIT_TIME, () =>
                {
                    // 少し待ってからアクセスする
                    _rewardIdolPopupScript.SetTabBefore();
                });
                _isFirst = false;
            }
            _backKeyFlag = true;
        }

        // ミッションボタン
        public void OnclickMissionButton()
        {
            if (IsNotOpenPopup())
            {
                return;
            }
            // The mission screen's tab is preset to LIMITED before the view change.
            _backKeyFlag = false;
            _isChangingView = true;
            SingletonMonoBehaviour<TempData>.instance.missionTempData.tab = MissionDefine.eMissionTabType.LIMITED;
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Mission, false);
        }

        private void OnPopupClose()
        {
            // Button 1 handler for popups 0 to 3. Clearing _isNextPopup makes OnCallbackPopupClose
            // reset the state instead of advancing. The login bonus popup closes through
            // OnEventLoginPopupClose, and None does nothing.
            switch (_popupState)
            {
                case ePopupState.RewardPopup:
                    _popup[0].Close();
                    break;
                case ePopupState.DifficultySelect:
                    _isNextPopup = false;
                    _popup[1].Close();
                    break;
                case ePopupState.StartConfirm:
                    _isNextPopup = false;
                    _popup[2].Close();
                    break;
                case ePopupState.RewardIdolPopup:
                    _popup[3].Close();
                    break;
            }
        }

        private void OnPushPopupOkButton()
        {
            switch (_popupState)
            {
                case ePopupState.DifficultySelect:
                    // When play is possible, the chosen difficulty is stored and _isNextPopup
                    // makes the close open the start confirmation.
                    if (_difficultyPopupClass.isEnablePlay)
                    {
                        _isNextPopup = true;
                        _difficultyPopupClass.SetDifficulty();
                    }
                    else
                    {
                        int currentStamina = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina();

                        // When play is not possible, stamina at or above the maximum gets only a
                        // message from strings 20 and 21. Below the maximum, the stamina heal
                        // sequence opens with popup heights 516 and 476. In both cases
                        // _isNextPopup stays false, so the close below just resets the state.
                        if (currentStamina >= (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.staminaMax)
                        {
                            string title = string.Empty;
                            string text = string.Empty;
                            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
                            title = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_STAMINA_NOT_ENOUGH_TITLE);
                            text = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_INDEX_STAMINA_NOT_ENOUGH);

                            SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(title, text, Popup.eButtonType.OK, null, null, true, false);
                        }
                        else
                        {
                            _isNextPopup = false;
                            _staminaHealClass.gameObject.SetActive(true);
                            _staminaHealClass.buyJewelPopupHeight = BUY_STAMINA_POPUP_HEIGHT;
                            _staminaHealClass.useJewelPopupHeight = USE_STAMINA_POPUP_HEIGHT;
                            _jewelBuyClass.gameObject.SetActive(true);
                            _isActiveStaminaPopup = true;
                            OpenStaminaPopup();
                        }
                    }
                    _popup[1].Close();
                    break;
                case ePopupState.StartConfirm:
                    // The back key is turned off before the close, whose callback starts the move
                    // to the matching view.
                    _backKeyFlag = false;
                    _isNextPopup = true;
                    _popup[2].Close();
                    break;
            }
        }

        // 強制回復ライブ挑戦して理由が不足だった場合購入スタミナ購入が開く処理
        private void OpenStaminaPopup()
        {
            // Opens the heal sequence in FINISH_DIRECT_USE_ITEM mode, with CloseStaminaPopup as
            // its finish callback.
            _staminaHealClass.Open(ShopHealStaminaSequence.eMode.FINISH_DIRECT_USE_ITEM, CloseStaminaPopup);
        }

        // KPIはボタンになっていないので勝手に購入画面が閉じないのでこっちで閉じます
        // 外の関数から閉じる or Shopに備え付けの画面から閉じる共通
        private void CloseStaminaPopup()
        {
            // The flag must be cleared first, because OnClickLiveButton checks IsNotOpenPopup,
            // which refuses while it is set. _checkHealStamina is reset before the call so the
            // retry happens once.
            _isActiveStaminaPopup = false;
            // FinishDirectUseSequence __IsPushLiveChallengeButtonから呼び出される本関数を、
            // ShopHealStaminaSequence.onFinish 経由で呼び出していて、
            // その時点では _isActiveStaminaPopup = false になっていなくて、
            // ライブ開始ボタンを押せない状態のまま処理が終了してしまうことがあるので、再度呼び出す
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina)
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina = false;
                OnClickLiveButton();
            }
        }

        public void CloseErrorPopup()
        {
            // Recovers from an error popup by resetting the software.
            Cute.ISoftwareReset.SoftwareReset();
        }

        private void OnCallbackPopupClose()
        {
            // Runs after any popup closes. Trace: OK on difficulty sets _isNextPopup, so this
            // opens start confirm with fresh data. OK there closes it, and the next call enters
            // the matching branch. A cancel or any other close resets the state to None.
            if (_popupState == ePopupState.DifficultySelect && _isNextPopup)
            {
                _popupState = ePopupState.StartConfirm;
                _startConfirmPopupClass.SetData();
                _popup[2].Open();
            }
            else if (_popupState == ePopupState.StartConfirm && _isNextPopup && !_isChangingView)
            {
                // 次のシーンに移動してfalseになるまでここを通るので
                _backKeyFlag = false;
                _isChangingView = true;
                _isChangingLiveView = true;

                // Party live data in TempData and LocalData is cleared before matching.
                // LocalDataManager is reset only when its instance exists.
                var liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                liveTemp.PartyDataClear();


                var livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                livePlay.ResetPartyPlayData(false);
                livePlay.Reset();

                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                {
                    var localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                    localLiveData.ResetPartyPlayData(false);
                    localLiveData.Reset();
                }

                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Party_Matching, false);
            }
            else if (_popupState != ePopupState.None)
            {
                _popupState = ePopupState.None;
            }
        }

        private bool IsNotOpenPopup()
        {
            // Returns true to block: first for a view change or the tutorial, then for the stamina
            // sequence, then if any of the five popups is active.
            if (_isChangingView || _isChangingLiveView || _isTutorial)
            {
                return true;
            }
            if (_isActiveStaminaPopup)
            {
                return true;
            }
            for (int i = 0; i < POPUP_NUM; i++)
            {
                if (_popup[i].IsActive())
                {
                    return true;
                }
            }
            return false;
        }

        private void SetFrameActive()
        {
            _periodFrame.SetActive(true);
            _scoreFrame.SetActive(true);
            _rewardButton.gameObject.SetActive(true);
            _helpButton.gameObject.SetActive(true);
            _liveButton.gameObject.SetActive(true);
        }

        public override void OnPushOsBackKey()
        {
            // Does nothing while _backKeyFlag is off. An open popup is closed with a sound effect.
            // An open tutorial is closed only when _isTutorial is set, and the method returns
            // either way. Otherwise the back key goes Home.
            if (_backKeyFlag)
            {
                base.OnPushOsBackKey();
                switch (_popupState)
                {
                    case ePopupState.RewardPopup:
                        _popup[0].Close();
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                        return;
                    case ePopupState.DifficultySelect:
                        _isNextPopup = false;
                        _popup[1].Close();
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
                        return;
                    case ePopupState.StartConfirm:
                        _isNextPopup = false;
                        _popup[2].Close();
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
                        return;
                    case ePopupState.RewardIdolPopup:
                        _popup[3].Close();
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
                        return;
                    case ePopupState.EventLoginBonus:
                        _popup[4].Close();
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                        return;
                }
                if (_tutorialManager.IsOpen())
                {
                    // 今いいタイミングでチュートリアル開いてないから一応
                    if (_isTutorial)
                    {
                        _tutorialManager.Close();
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                        _isTutorial = false;
                    }
                    return;
                }
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
                _isChangingView = true;
            }
        }

        /// <summary>
        /// 背景のデータをセットする
        /// </summary>
        /// <param name="bgId"></param>
        /// <param name="bgType"></param>
        private void SetPartyBgData(int bgId, int bgType)
        {
            // A CARD background with id 12 gives "Card/000012/bg/bg_000012". A LIVE background
            // with id 5 gives "Live/Bg2D/bg_live_0005" plus the fixed sub-background. Any other
            // type leaves both paths empty and nothing changes, and the sub-background is applied
            // only if its texture loads.
            string bgPath = string.Empty;
            string subBgPath = string.Empty;
            switch ((MasterEventData.BGType)bgType)
            {
                case MasterEventData.BGType.CARD:
                    bgPath = string.Format("Card/{0:D6}/bg/bg_{0:D6}", bgId);
                    break;
                case MasterEventData.BGType.LIVE:
                    bgPath = string.Format("Live/Bg2D/bg_live_{0:D4}", bgId);
                    subBgPath = string.Format("Live/Bg2D/bg_live_cl_{0:D2}", LIVE_BG_SUB_ID);
                    break;
            }

            // 背景が変更されたら変える
            if (bgPath != string.Empty)
            {
                SingletonMonoBehaviour<SceneManager>.instance.SetBg(bgPath);
            }
            if (subBgPath != string.Empty)
            {
                Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(subBgPath, true, false);
                if (texture != null)
                {
                    SingletonMonoBehaviour<SceneManager>.instance.SetSubBg(texture, true);
                }
            }
        }

        /// <summary>
        /// 開催期間をセットする
        /// </summary>
        private void SetDatePeriod(string displayStart, string displayEnd)
        {
            // Converts both master times with ToUserTime and fills the template as arguments 0 and
            // 1, then shows the label that LoadAsync may have hidden.
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            string text = masterString.GetText(MasterString.eCategory.EventMulti, MASTER_STRING_PERIOD_TIME);
            string start = TimeUtil.ToUserTime(displayStart);
            string end = TimeUtil.ToUserTime(displayEnd);
            _periodLabel.text = string.Format(text, start, end);
            _periodLabel.gameObject.SetActive(true);
        }

        // ミッション報酬チェック
        private void CheckMissionReward(System.Action pushCloseButtonCallback = null)
        {
            // A cleared mission hands the callback to MissionReward and resets the flag so the
            // reward shows once. Otherwise the callback runs at once, so the caller's follow-up
            // runs on either path.
            if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear)
            {
                SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
                SingletonMonoBehaviour<MissionReward>.instance.SetOnCloseButtonCallback(pushCloseButtonCallback);
                SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
            }
            else
            {
                if (pushCloseButtonCallback != null)
                {
                    pushCloseButtonCallback();
                }
            }
        }

        #endregion

        #region EventLoginBonusPopup

        /// <summary>
        /// 情報があるかどうか調べる
        /// </summary>
        private void InitLoginBonusPopup()
        {
            // Does nothing without bonus data. Otherwise the popup is created early so that its
            // asset paths join the scene load queued in CallbackSuccessLoadPartyUnit.
            if (!SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
            {
                return;
            }
            CreateEventLoginBonusPopup();
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResources(_eventLoginBonusPopupClass.bonusAssetPathList);
        }

        /// <summary>
        /// ログインポップアップを作成
        /// </summary>
        private void CreateEventLoginBonusPopup()
        {
            // The content goes into _popup[4]. After opening, the state is set and a sound plays.
            // After closing, OnCallbackPopupClose resets the state and then the tutorial and
            // mission checks run, the same follow-up StartViewProcess runs when there is no bonus.
            GameObject obj = GameObject.Instantiate(_prefabEventLoginBonusPopup);
            _eventLoginBonusPopupClass = obj.GetComponent<EventLoginBonusPopup>();
            Popup popup = _popup[4];
            popup.SetPosition(EVENT_LOGIN_BONUM_POPUP_POS);
            popup.AddChild(4, obj, 0f, 0f);
            popup.SetCallbackFuncAfterOpningPopup(new Popup.CallbackFuncWithoutParams(() =>
            {
                _popupState = ePopupState.EventLoginBonus;
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up, false);
            }));
            popup.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(() =>
            {
                OnCallbackPopupClose();
                // チュートリアルチェック
                CheckOpenTutorial();
                CheckMissionReward(() =>
                {
                    OnCloseMissionPopup();
                });
            }));
            _eventLoginBonusPopupClass.Init();
        }

        /// <summary>
        /// ログインボーナスのテクスチャを取得する
        /// </summary>
        private void LoadEventLoginBonusTexture()
        {
            // Null when InitLoginBonusPopup found no bonus.
            if (_eventLoginBonusPopupClass == null)
            {
                return;
            }
            _eventLoginBonusPopupClass.LoadTexture();
        }

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        private void OpenEventLoginPopup()
        {
            // Without bonus data only the tutorial check runs. Otherwise the popup opens and the
            // data is cleared so the bonus is not shown again.
            if (!SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
            {
                CheckOpenTutorial();
                return;
            }
            _popup[4].Open();
            SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Clear();
        }

        private void OnEventLoginPopupClose()
        {
            // Button 1 handler of _popup[4], as set in _popupData.
            _popup[4].Close();
        }
        #endregion
    }
}
