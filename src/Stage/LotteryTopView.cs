/*
 * Drives the lottery top screen. Start runs a network task, and on success it creates the rule
 * tutorial, fills the period labels and records the campaign period. FinishLoad loads the UI
 * atlas, and its callback runs Initialize. Initialize places the background animation, the header
 * texts, the button handlers and the ticket count, then branches on the period. The Campaign
 * period offers missions, Calc disables the mission button, Reward sets up the reward popup, and
 * any other period shows an error that resets the software. The flags _isPopup, _isChangingView
 * and _isTutorial block buttons, and _backKeyFlag gates the back key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// ロ:　ビュー定義
    /// </summary>
    public class LotteryTopView : ViewBaseWithInOut
    {
        /// <summary>
        /// The ticket count is looked up under this item ID in the player's item data.
        /// </summary>
        private const Int32 LOTTERY_ITEM_ID = 5001;

        // テクストID
        private const int TEXT_LOTTERY_PERIOD = 1;
        private const int TEXT_REWARD_PERIOD = 2;
        private const int TEXT_MISSION_BUTTON = 3;
        private const int TEXT_REWARD_BUTTON = 4;
        private const int TEXT_LOTTERY_COUNT = 5;
        private const int TEXT_WARNING_TITLE = 23;
        private const int TEXT_WARNING_EXPLAIN = 24;
        private const int TEXT_HEADER_TITLE = 33;
        private const int TEXT_HEADER_EXPLAIN = 34;

        // ポップアップ
        private const float WEB_HEIGHT = 550f;
        private const float WEB_MARGIN_TOP = 80f;
        private const float WEB_MARGIN_BOTTOM = 130f;
        private const float WEB_MARGIN_LEFT = 20f;
        private const float WEB_MARGIN_RIGHT = 20f;

        // 背景アニメのパス
        private const string BG_ANIME_PATH = "Anime/Campaign/Lottery/pf_fl_cmp_lotteryTop_00";
        /// <summary>
        /// This is assigned as the background animation's sortOffset.
        /// </summary>
        private const int BG_ANIME_SORT_ORDER = 10;

        // 報酬ポップアップの縦幅
        private const int REWARD_POPUP_HEIGHT = 580;

        // ポップアップを最前面に表示するための調整値
        private const int POPUP_SORT_ORDER = 11000;
        /// <summary>
        /// The popup's depth and sort order are set high so that it draws above the rest of the
        /// screen.
        /// </summary>
        private const int POPUP_DEPTH = 1100;

        /// <summary>
        /// ポップアップの種類
        /// </summary>
        public enum ePopupType
        {
            /// <summary>
            /// None marks that no popup is open; Reward follows at 0.
            /// </summary>
            None = -1,
            Reward,
        }

        /// <summary>
        /// キャンペーンの開催期間を取得
        /// </summary>
        private WorkLotteryData.eCampaignPeriod _lotteryTerm = WorkLotteryData.eCampaignPeriod.NotOpen;

        // ポップアップを画面外に吹っ飛ばしておく用の座標
        private Vector3 POPUP_SCREEN_OUT_POS = new Vector3(Screen.width * 2, 0f, 0f);
        
        [SerializeField]
        private UIAnchor _anchor = null;

        [SerializeField]
        private UILabel _giftPeriodLabel;

        [SerializeField]
        private UILabel _rewardPeriodLabel;

        [SerializeField]
        private UILabel _lotteryNumLabel;

        [SerializeField]
        private UILabel _missionLabel;

        [SerializeField]
        private StageButton2D _missionButton;

        [SerializeField]
        private StageButton2D _ruleButton;

        [SerializeField]
        private StageButton2D _rewardButton;

        [SerializeField]
        private StageButton2D _helpButton;

        // 経過報酬
        private Popup _popupNoTitleLClass;
        [SerializeField] private GameObject _popupNoTitleL;
        private LotteryRewardPopup _rewardPopupScript;
        [SerializeField] private GameObject _lotteryRewardPopupObj;
        /// <summary>
        /// This holds the popup's local position right after it is created; FinishLoadRewardData
        /// moves the popup back here when opening it.
        /// </summary>
        private Vector3 _popupPos = Vector3.zero;


        /// <summary>
        /// This records which popup is open, so the back key and OnClosedPopup know to treat it as
        /// the reward popup.
        /// </summary>
        private ePopupType _openPopupType = ePopupType.None;

        // チュートリアル関連
        [SerializeField] private GameObject _tutorialManagerPrefab;
        private TutorialTextureManager _ruleTutorialManager;

        // チュートリアル及びポップアップ制御
        private bool _isTutorial = false;
        private bool _isPopup = false;

        // 画面遷移中かどうか
        private bool _isChangingView = true;

        #region MonoBehaviour methods
        /// <summary>
        /// 初期化処理.
        /// </summary>
        void Awake()
        {
            // カメラの初期化
            _anchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
        }

        /// <summary>
        /// 通信開始
        /// </summary>
        void Start()
        {
            // The back key stays disabled until Initialize finishes building the screen.
            _backKeyFlag = false;

            Cute.NetworkTask task = new LotteryTopLoadTask();
            // Only success continues setup; the failure and error callbacks do nothing, so the
            // screen stays as it is.
            base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessLoad, CallbackFail, CallbackError));
        }

        // 失敗
        private void CallbackFail(Cute.NetworkTask.ResultCode error)
        {
            // リトライ処理は作らないことが決まっている
        }

        // エラー
        private void CallbackError(Int32 errorCode)
        {
        }

        private void CallbackSuccessLoad(Cute.NetworkTask.ResultCode result)
        {
            // Registers this bundle name with the SceneManager's load resources.
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("anime_fl_cmp_lotterytop_00.unity3d");
            // The rule tutorial is created and starts loading here, so PushRuleButton usually
            // finds it loaded; if not, it completes the load before opening.
            _ruleTutorialManager = NGUITools.AddChild(gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
            _ruleTutorialManager.Create();
            _ruleTutorialManager.Init(TutorialTextureView.TutorialId.LotteryRule);
            _ruleTutorialManager.StartLoad();
            
            // 開催期間
            {
                MasterString masterString = MasterDataManager.instance.masterString;
                WorkLotteryData.LotteryData lotteryData = WorkDataManager.instance.lotteryData.lotteryData;

                // Each period is shown as start "～" end, in user time, after its label text.
                string periodText = TimeUtil.ToUserTime(lotteryData.campaignStartDate) + " ～ "
                                  + TimeUtil.ToUserTime(lotteryData.campaignEndDate);
                string resultPeriodText = TimeUtil.ToUserTime(lotteryData.resultStartDate) + " ～ "
                                        + TimeUtil.ToUserTime(lotteryData.resultEndDate);
                _giftPeriodLabel.text   = masterString.GetText(MasterString.eCategory.Lottery, TEXT_LOTTERY_PERIOD) + " " + periodText;
                _rewardPeriodLabel.text = masterString.GetText(MasterString.eCategory.Lottery, TEXT_REWARD_PERIOD) + " " + resultPeriodText;
            }
            // カウント、ボタン情報(開始日～終了日)
            {
                WorkLotteryData lotteryData = WorkDataManager.instance.lotteryData;
                // 期間種別取得
                _lotteryTerm = lotteryData.GetPeriod();
            }

            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        public override void FinishLoad()
        {
            // Initialize runs only from this atlas callback, so buttons and labels are set up
            // after the atlas is ready.
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas(
                "Atlas/Campaign/Lottery/Lottery",
                () =>
                {
                    // 再度アクティブにする
                    // アトラスが一度アクティブになっている状態でロードすると、スプリット済みのスプライトは動的な更新をやめてしまうため
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);

                    Initialize();
                }, 
                null, true);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // MelveFen取得し配置
            GameObject MelvefenGo = Instantiate(ResourcesManager.instance.LoadObject(BG_ANIME_PATH, true, false)) as GameObject;
            // isOneShot is set to false only when the component had to be added here; a prefab
            // that already has the component keeps its own setting.
            MelvefenPlayer MelvefenCs = MelvefenGo.GetComponent<MelvefenPlayer>();
            if (MelvefenCs == null) {
                MelvefenCs = MelvefenGo.AddComponent<MelvefenPlayer>();
                MelvefenCs.isOneShot = false;
            }
            MelvefenCs.Init ("MOT_root");
            MelvefenCs.sortOffset = BG_ANIME_SORT_ORDER;
            MelvefenCs.transform.parent = this.transform;
            MelvefenCs.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
            // The animation is placed at local position (1, 1, 1).
            MelvefenGo.transform.localPosition = Vector3.one;
            MelvefenCs.gameObject.SetActive (true);

            // ヘッダー　タイトル＆丸枠は SceneBase. の TitleBarObject で管理
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_HEADER_TITLE));
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_HEADER_EXPLAIN));

            // ルール説明ボタン
            EventDelegate openRuleButton = new EventDelegate(this, "PushRuleButton");
            // The clicked button passes isForce false, so the usual IsNotEnableButton check
            // applies.
            openRuleButton.parameters[0].value = false;
            _ruleButton.onClick.Add(openRuleButton);

            // 報酬一覧ボタン
            EventDelegate openRewardButton = new EventDelegate(this, "PushRewardButton");
            _rewardButton.onClick.Add(openRewardButton);
            
            // Webボタン
            EventDelegate openWebButton = new EventDelegate(this, "PushHelpButton");
            _helpButton.onClick.Add(openWebButton);

            // 抽選券枚数
            var itemDataManager = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;

            WorkItemData.ItemData item;
            // If the player has none of the ticket items, the label shows 0.
            if (itemDataManager.dictionary.TryGetValue(LOTTERY_ITEM_ID, out item))
            {
                _lotteryNumLabel.text = item.num + SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_LOTTERY_COUNT);
            }
            else
            {
                _lotteryNumLabel.text = 0 + SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_LOTTERY_COUNT);
            }

            // Buttons stay blocked until _isChangingView is cleared after the switch, but the back
            // key works from here on.
            _backKeyFlag = true;

            // Only the Campaign and Reward periods give the mission button a handler. Calc
            // disables the button, and any other value shows the error popup.
            switch (_lotteryTerm)
            {
                case WorkLotteryData.eCampaignPeriod.Campaign:
                    _missionLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_MISSION_BUTTON);
                    
                    EventDelegate openMissionButton = new EventDelegate(this, "PushMissionButton");
                    _missionButton.onClick.Add(openMissionButton);
                    
                    // The rule tutorial opens automatically only during the campaign period.
                    CheckOpenTutorial();
                    break;
                case WorkLotteryData.eCampaignPeriod.Calc:
                    _missionButton.isEnabled = false;
                    break;
                case WorkLotteryData.eCampaignPeriod.Reward:
                    _missionLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_REWARD_BUTTON);
                    
                    EventDelegate openRewardReceiveButton = new EventDelegate(this, "PushGetRewardButton");
                    // The click passes isForce false, so the button respects the blocking flags.
                    openRewardReceiveButton.parameters[0].value = false;
                    _missionButton.onClick.Add(openRewardReceiveButton);

                    // ポップアップ
                    {
                        // The popup is built once. It is kept active but off-screen with its mask
                        // off, and opening it only moves it back and shows it.
                        GameObject rewardInfoPopup = Instantiate(_popupNoTitleL);
                        rewardInfoPopup.transform.SetParent(gameObject.transform);
                        rewardInfoPopup.transform.localScale = Vector3.one;
                        _popupNoTitleLClass = rewardInfoPopup.GetComponent<Popup>();

                        // 座標のセット
                        _popupPos = rewardInfoPopup.transform.localPosition;
                        _popupNoTitleLClass.SetMaskActive(false);
                        _popupNoTitleLClass.SetPosition(POPUP_SCREEN_OUT_POS);
                        _popupNoTitleLClass.gameObject.SetActive(true);
                        _popupNoTitleLClass.buttonType = Popup.eButtonType.CLOSE;
                        _popupNoTitleLClass.SetDepth(POPUP_DEPTH);
                        _popupNoTitleLClass.SetSortOrder(POPUP_SORT_ORDER);
                        // OnClosedPopup runs after the popup finishes closing, which hides it
                        // again off-screen.
                        _popupNoTitleLClass.SetCallbackFuncAfterClosingPopup(OnClosedPopup);

                        EventDelegate closePopupEvent = new EventDelegate(this, "OnPushPopupCancelButton");
                        _popupNoTitleLClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closePopupEvent);
                    }

                    // 抽選券所持数
                    {
                        WorkLotteryData.LotteryData lotteryData = WorkDataManager.instance.lotteryData.lotteryData;

                        // ゲットしたチェストの数を合計する
                        int getChestNum = 0;
                        // This replaces the ticket count shown above with the total won across all
                        // ranks. For example, counts {rank 1: 2, rank 3: 1} show 3.
                        foreach (int key in lotteryData.getRewardsDic.Keys)
                        {
                            getChestNum += (int)lotteryData.getRewardsDic[key];
                        }

                        _lotteryNumLabel.text = getChestNum + SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_LOTTERY_COUNT);

                        // With no chests the button is disabled. CheckOpenRewardPopup passes
                        // isForce, so a pending request can still open the popup.
                        if (getChestNum == 0)
                        {
                            _missionButton.isEnabled = false;
                        }

                        CheckOpenRewardPopup();
                    }
                    break;
                default:
                    string title = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_WARNING_TITLE);
                    string explain = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, TEXT_WARNING_EXPLAIN);
                    // The popup's action resets the software and returns the player to the title.
                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, explain, Popup.eButtonType.TITLE, null, () => Cute.ISoftwareReset.SoftwareReset(), true);
                    break;
            }

            // This runs for every period, including the error case, so the buttons are unblocked
            // and the fade-out starts either way.
            _isChangingView = false;
            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
        }

        /// <summary>
        /// 遷移時にネットワークのロード中に動かす処理
        /// </summary>
        public override void StartViewProcess()
        {
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
            // This clears the base class flag as the header in-animation starts.
            _isViewChange = false;
        }

        /// <summary>
        /// チュートリアルのオープン確認
        /// </summary>
        private void CheckOpenTutorial()
        {
            // The tutorial opens by force, skipping the button gate. It is marked finished and
            // saved right away, so it shows at most once even if it is never closed.
            if (!SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.Lottery))
            {
                PushRuleButton(true);

                // セーブ
                var savingData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
                savingData.SetTutorialFinish(TutorialDefine.eTutorialHelp.Lottery, true);
                savingData.Save();
            }
        }

        /// <summary>
        /// 報酬ポップアップを開くかの確認
        /// </summary>
        private void CheckOpenRewardPopup()
        {
            TempData.LotteryTempData tempData = SingletonMonoBehaviour<TempData>.instance.lotteryTempData;
            // This one-shot flag is kept in TempData. Clearing it after opening means returning to
            // this view does not open the popup again.
            if (tempData.openRewardPopupFlag)
            {
                PushGetRewardButton(true);

                // 処理を一度だけ行うためにfalseにしておく
                tempData.openRewardPopupFlag = false;
            }
        }

        /// <summary>
        /// チュートリアル終了検知
        /// </summary>
        private void OnClosedTutorial()
        {
            _isTutorial = false;
        }
        #endregion

        #region ボタンイベント
        /// <summary>
        /// ミッションを開く
        /// </summary>
        private void PushMissionButton()
        {
            if (IsNotEnableButton())
            {
                return;
            }

            // ガチャミッション(キャンペーン)入手方法へ画面遷移
            SingletonMonoBehaviour<TempData>.instance.missionTempData.tab = MissionDefine.eMissionTabType.LIMITED;
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Mission);
        }

        /// <summary>
        /// 報酬を受け取る
        /// </summary>
        /// <param name="isForce"></param>
        private void PushGetRewardButton(bool isForce = false)
        {
            // A forced call skips the blocking flags, so Initialize can open the popup while
            // _isChangingView is still true.
            if (!isForce && IsNotEnableButton())
            {
                return;
            }

            _isPopup = true;
            _openPopupType = ePopupType.Reward;

            // The reward content is created only on the first call. After that, LoadData just
            // fires _finishLoad without rebuilding the rows.
            CreateRewardPopup();
            // The reward content was added as child 0, so this hides every other child and shows
            // only the reward list.
            _popupNoTitleLClass.SetActiveALLChildren(false);
            _popupNoTitleLClass.SetActiveChild(0, true);
            _popupNoTitleLClass.SetMaskActive(true);
            _rewardPopupScript.LoadData();
        }

        /// <summary>
        /// 経過報酬のクリエイト
        /// </summary>
        private void CreateRewardPopup()
        {
            // 既にポップアップ内に報酬ポップアップがあったら何もしない
            if (_rewardPopupScript != null)
            {
                return;
            }

            GameObject rewardObj = GameObject.Instantiate(_lotteryRewardPopupObj);
            _rewardPopupScript = rewardObj.GetComponent<LotteryRewardPopup>();
            _rewardPopupScript.Init();
            _rewardPopupScript.SetRewardData();
            _rewardPopupScript._finishLoad = () =>
            {
                FinishLoadRewardData();
            };
            // Index 0 matches the SetActiveChild(0, true) call in PushGetRewardButton.
            _popupNoTitleLClass.AddChild(0, rewardObj);
        }

        /// <summary>
        /// ロード終了
        /// </summary>
        private void FinishLoadRewardData()
        {
            // 高さをセットして表示
            _popupNoTitleLClass.height = REWARD_POPUP_HEIGHT;
            _popupNoTitleLClass.SetPosition(_popupPos);
            // Turning the content off and on runs Unity's OnDisable and OnEnable on it.
            _rewardPopupScript.gameObject.SetActive(false);
            _rewardPopupScript.gameObject.SetActive(true);
            
            _popupNoTitleLClass.Open();
            // The coroutine is started by name; the one-frame wait is done inside ResetScrollView.
            StartCoroutine("ResetScrollView");
        }

        /// <summary>
        /// スクロールビューを再描画する
        /// </summary>
        private IEnumerator ResetScrollView()
        {
            // １フレーム開けないとうまく再描画できないため
            yield return null;

            _rewardPopupScript.ResetScrollPosition();
            // The icon shift happens only once, because of SetInfoIconPos's own guard.
            _rewardPopupScript.SetInfoIconPos();
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        private void OnPushPopupCancelButton()
        {
            // Closing goes through the popup, and it calls OnClosedPopup when done.
            _popupNoTitleLClass.Close();
        }

        /// <summary>
        /// ポップアップが閉じ終わった時に処理されるコールバックメソッド
        /// </summary>
        private void OnClosedPopup()
        {
            // The reward popup is not deactivated. It is moved off-screen with its mask off, ready
            // to be reopened by PushGetRewardButton.
            _isPopup = false;
            if (_openPopupType == ePopupType.Reward)
            {
                _popupNoTitleLClass.SetMaskActive(false);
                _popupNoTitleLClass.SetPosition(POPUP_SCREEN_OUT_POS);
                _popupNoTitleLClass.gameObject.SetActive(true);
            }
            _openPopupType = ePopupType.None;
        }

        /// <summary>
        /// ルール一覧
        /// </summary>
        private void PushRuleButton(bool isForce = false)
        {
            // CheckOpenTutorial passes true, so the tutorial can open during setup while
            // _isChangingView is still set.
            if (!isForce && IsNotEnableButton())
            {
                return;
            }

            // The back key stays disabled until FinishOpenTutorial runs when the opening
            // completes.
            _backKeyFlag = false;
            if (!_ruleTutorialManager.IsLoadEnd())
            {
                _ruleTutorialManager.FinishLoad();
            }
            // OnClosedTutorial clears _isTutorial on close, and FinishOpenTutorial re-enables the
            // back key once the tutorial is open.
            _ruleTutorialManager.Open(OnClosedTutorial, FinishOpenTutorial);
            _isTutorial = true;
        }

        /// <summary>
        /// 報酬一覧へ画面遷移
        /// </summary>
        private void PushRewardButton()
        {
            if (IsNotEnableButton())
            {
                return;
            }

            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Lottery_All_Reward);
            // The flag is set after ChangeView, and it blocks further button presses while
            // leaving.
            _isChangingView = true;
        }

        /// <summary>
        /// 説明ページ開く
        /// </summary>
        private void PushHelpButton()
        {
            if (IsNotEnableButton() == true)
            {
                return;
            }

            // Without a network connection, an error popup is shown instead of the web view.
            if (Cute.Toolbox.NetworkManager.IsReachability())
            {
                WorkLotteryData.LotteryData lotteryData = WorkDataManager.instance.lotteryData.lotteryData;
                string linkUrl = string.Format(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.LOTTERY, lotteryData.campaignId));
                string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Help0001);
                SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(linkUrl, title, WEB_HEIGHT, WEB_MARGIN_TOP, WEB_MARGIN_BOTTOM, WEB_MARGIN_LEFT, WEB_MARGIN_RIGHT);
            }
            else
            {
                // ネットワークが無接続の時のエラー文
                string text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0098);
                string explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0099);
                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(text, explain, Popup.eButtonType.CLOSE);
            }
        }
        #endregion

        private void FinishOpenTutorial()
        {
            _backKeyFlag = true;
        }

        private void FinishOpenPopup()
        {
            _backKeyFlag = true;
        }

        /// <summary>
        /// 現在ボタンを二度押し出来ない状態
        /// </summary>
        private bool IsNotEnableButton()
        {
            // If any one of the three flags is true, buttons are blocked.
            return _isPopup || _isChangingView || _isTutorial;
        }

        #region 端末のバックキー処理
        public override void OnPushOsBackKey()
        {
            // The checks run in order: back key gate, view change, open reward popup, open
            // tutorial, and otherwise return to Home.
            if (_backKeyFlag == false)
            {
                return;
            }
        
            // 背景から出て行くときのバックキーは無効化
            if (_isChangingView == true)
            {
                return;
            }
            else if (_isPopup && _openPopupType == ePopupType.Reward)
            {
                // While the reward popup is open, the back key closes only the popup;
                // OnClosedPopup then clears _isPopup.
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
                _popupNoTitleLClass.Close();
                return;
            }
            else if (_isTutorial)
            {
                // チュートリアルが開いてる塩梅
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
                // The tutorial closes with the enter sound rather than the cancel sound.
                _ruleTutorialManager.Close();
                return;
            }

            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
            // ホームへ戻る
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
        }
        #endregion

        /// <summary>
        /// ヘッダーアニメー敷く
        /// </summary>
        public override void PrepareEndView()
        {
            // ヘッダーアニメ
            base.PrepareEndView();
            // The title bar out-animation starts after the base preparation.
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
        }

        /// <summary>
        /// ホームへ戻る
        /// </summary>
        public override void OnClickBackButton()
        {
            // Only _backKeyFlag is checked here; the popup, tutorial and view-change flags are not
            // consulted.
            if (_backKeyFlag == false)
                return;

            ChangeView(StageSceneDefine.eViewId.Home);
        }

        private void GoTitleButton()
        {
            _isChangingView = true;
            Cute.ISoftwareReset.SoftwareReset();
        }
    }
}
