/*
 * Runs a story-selection screen built on a wrapping scroll list. It keeps the list and its scroll
 * bar in step, loads story thumbnails into a texture cache, and manages one shared release-info
 * popup whose content switches between unlock requirements, rewards and the exchange-story
 * confirmation. Init clones the popup prefab, plus a second copy for the voice-download choice,
 * and the Create methods later attach content panels into child slots 0, 1 and 2 of the first
 * clone. Thumbnails arrive either in bulk through PreLoadThumbnailTexture or one at a time from a
 * queue that Update drains. When the chosen story is open or finished, leaving toward the story
 * animation view first sends a story-start request, and the back key is ignored while such a
 * request is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// <see cref="StorySelectScrollViewBase"/> の派生クラスが使う
    /// ポップアップのパスは仮です
    /// </summary>
    public class StorySelectScrollViewBase : StorySelectBase
    {
        /// <summary>
        /// Amount passed to the scroll view's Scroll in Update when the bar jumps; its sign follows
        /// the direction of the jump.
        /// </summary>
        protected const float      FORCE_SCROLL_DELTA          = 0.2f;
        /// <summary>
        /// Smallest change of the scroll bar value between two monitored frames that triggers a
        /// forced scroll; a change of exactly 0.1 does not trigger one.
        /// </summary>
        protected const float      CHECK_SCROLL_BAR_DISTANCE   = 0.1f;

        /// <summary>
        /// Fixed height for the voice download popup clone, which has no content panel to take a
        /// height from.
        /// </summary>
        private const float        VOICE_DOWNLOAD_POPUP_HEIGHT = 410.0f;
        /// <summary>
        /// Result code that CallbackOnResultCodeError answers with the not-enough-items popup;
        /// other codes only reset the back key flag.
        /// </summary>
        private const int          ITEM_NOT_ENOUGH_ERROR_CODE  = 1252;
        /// <summary>
        /// Number of dequeue attempts per frame. _isRunning stays true until the current load's
        /// completion callback runs, so at most one thumbnail load runs at a time.
        /// </summary>
        private const int          CONCURRENCY_COUNT           = 1;

        /// <summary>
        /// Builds the list in CreateScrollView and supplies the scroll view that Update watches.
        /// </summary>
        [SerializeField] protected WrapScrollManager _scrollManager                 = null; // スクロールViewを制御するクラス
        [SerializeField] protected GameObject        _releaseInfoPopup              = null; // 開放情報ポップアップ
        /// <summary>
        /// Popup component of the clone made in Init. It hosts the requirement, reward and exchange
        /// panels one at a time.
        /// </summary>
        protected                  Popup             _releaseInfoPopupClass         = null; // 開放情報ポップアップクラス
        /// <summary>
        /// Frame sprite of the shared popup. Each Create method shrinks it to zero scale, and
        /// ChangeReleaseInfoPopupType sets it back to one.
        /// </summary>
        protected                  UISprite          _popupFrame                    = null; // 開放情報ポップアップフレーム
        /// <summary>
        /// Second clone of the same popup prefab. It is created only when voice download content is
        /// assigned and stays null otherwise.
        /// </summary>
        private                    Popup             _voiceDownloadPopupClass       = null; // ボイスダウンロード選択ポップアップクラス
        [SerializeField] protected GameObject        _storyReleaseRequirPopup       = null; // 開放条件表示ポップアップ
        /// <summary>
        /// Built on first open and set back to null after the popup finishes closing, so it is
        /// rebuilt on the next open.
        /// </summary>
        protected                  StoryReleaseRequirPopup     _storyReleaseRequirPopupClass       = null; // 開放条件表示ポップアップクラス
        [SerializeField] protected GameObject        _storyReleaseRewardPopup       = null; // 開放報酬表示ポップアップ
        /// <summary>
        /// Built on first open of the reward tab and set back to null after the popup finishes
        /// closing, like the requirement panel.
        /// </summary>
        protected                  StoryReleaseRewardPopup     _storyReleaseRewardPopupClass       = null; // 開放報酬表示ポップアップクラス
        [SerializeField] protected GameObject        _storyReleaseEventStoryPopup   = null; // 開放交換ポイント確認ポップアップ
        /// <summary>
        /// Built once and kept. CloseReleaseInfoPopup does not reset this reference.
        /// </summary>
        protected                  StoryReleaseEventStoryPopup _storyReleaseEventStoryPopupClass = null; // 開放交換ポイント確認ポップアップクラス
        [SerializeField] private   GameObject        _voiceDownloadPopupContent     = null; // ボイスダウンロード選択ポップアップのコンテンツ
        protected List<WorkStoryData.StoryDetailData> _tempWorkStoryData                              = null;
        /// <summary>
        /// Set by the first CreateScrollView call. It decides between CreateList and
        /// RecreateScrollView, and it gates the scroll bar check in Update.
        /// </summary>
        protected bool                                _initScrollView               = false;  // ScrollViewの初期化済みフラグ
        /// <summary>
        /// True between OpenReleaseInfoPopup and a close. The back key closes this popup before
        /// anything else.
        /// </summary>
        protected bool                                _isReleaseInfoPopupOpen       = false;  // 開放情報ポップアップが開いているかどうかのフラグ
        /// <summary>
        /// True while the voice choice popup is open. The back key closes it when the release popup
        /// is not open.
        /// </summary>
        private   bool                                _isVoiceDownloadPoupOpen      = false;  // ボイスダウンロード選択ポップアップが開いているかどうかのフラグ
        protected bool                                _isIdolSortPopupOpen          = false;  // キャラクター選択ソートポップアップが開いているかどうかのフラグ
        /// <summary>
        /// True from the start of a story-start or exchange request until its callback calls
        /// ResetBackKeyFlag. While true, OnPushOsBackKey ignores the back key.
        /// </summary>
        private bool _isVoiceDownloading = false;  // ボイスダウンロード開始フラグ
        /// <summary>
        /// Read from the requirement panel's defaultHeight in SetupPopupButton and applied to both
        /// the requirement and reward content. It stays 0 until SetupPopupButton has run once.
        /// </summary>
        protected float       _popupHeight = 0;
        /// <summary>
        /// -1 means no story is chosen, which makes PrepareEndView skip the start request. It is
        /// also the key for the voice and exchange lookups.
        /// </summary>
        protected int         _storyDetailId                 = -1;
        /// <summary>
        /// Ids mapped to resource paths waiting for PreLoadThumbnailTexture, which empties it after
        /// loading. It starts null and must be assigned before loading.
        /// </summary>
        protected Dictionary<int, string>    _loadThumbnailIconPathDictionary  = null;
        /// <summary>
        /// Texture cache keyed by the same ids. Both loaders add to it and GetThumbnailTexture
        /// reads it. It starts null and must be assigned before use.
        /// </summary>
        protected Dictionary<int, Texture2D> _loadedThumbnailIconDictionary    = null;
        /// <summary>
        /// Chooses which content panel OpenReleaseInfoPopup shows. Closing resets it to Requir.
        /// </summary>
        protected ReleaseInfoPopupType _currentType;
        /// <summary>
        /// Live detail id that ChangeLiveView writes into the live temp data. It is 0 when the
        /// story needs no live or no matching live was found.
        /// </summary>
        protected int _requirLiveDetailId = 0;
        /// <summary>
        /// Detail id saved when the requirement popup opens, so CallBackConfirmReleaseStory can
        /// reopen the same story as an exchange popup. It is cleared to 0 afterwards.
        /// </summary>
        protected int _releaseStoryDetailId = 0;

        [SerializeField] protected UIScrollBar _scrollBar = null;
        /// <summary>
        /// Enabled by CreateScrollView only when the list has more items than the scroll manager's
        /// no-scroll count.
        /// </summary>
        protected bool  _isCheckScrollDelta = false;
        /// <summary>
        /// Bar value from the last frame on which Update checked it.
        /// </summary>
        protected float _prevScrollValue    = 0.0f;


        /// <summary>
        /// Held only while the voice choice popup is open. The yes and no buttons invoke it, and
        /// closing the popup clears it.
        /// </summary>
        private System.Action _voiceDownloadSelectCallbak = null;  // ボイスダウンロード選択時コールバック
        /// <summary>
        /// Set to ReleaseEventStory when the exchange panel is first built. It runs after a
        /// successful unlock response to replay the list out and in.
        /// </summary>
        private System.Action _releaseEventStoryCallBack = null; // 交換ストーリー開放時のコールバック
        /// <summary>
        /// Invoked by the back key while the sort popup flag is set. The cancel sound plays only if
        /// the call leaves _isIdolSortPopupOpen false.
        /// </summary>
        protected System.Action _closeIdolSortPopup = null;

        /// <summary>
        /// Set to Medley or Tour while the requirement buttons are chosen. ChangeMedleyTopView
        /// reads it to pick the target view.
        /// </summary>
        private EventDefine.eEventType _eventType;

        /// <summary>
        /// First-in first-out queue of pending single-thumbnail loads, drained by
        /// LoadThumbnailTexture.
        /// </summary>
        private Queue<ThumbnailLoadTask> _queueTask = new Queue<ThumbnailLoadTask>();
        private bool                     _isRunning = false;

        /// <summary>
        /// Unity calls Start once before the first Update, so the popup clones exist from then on.
        /// </summary>
        private void Start()
        {
            Init();
        }

        private void Update()
        {
            // Monitoring needs a built list that has more items than fit, plus an assigned scroll
            // bar.
            if (_initScrollView && _isCheckScrollDelta && _scrollBar != null)
            {
                var scrollView = _scrollManager.GetScrollView();

                // ScrollViewが動かせる間、スクロールバーを監視する
                if (scrollView.enabled)
                {
                    var scrollValue = _scrollBar.value;
                    var delta       = _prevScrollValue - scrollValue;
                    // A jump larger than the threshold nudges the scroll view in the matching
                    // direction. For example, previous 0.50 and current 0.35 give delta 0.15,
                    // which exceeds 0.1, so Scroll(+0.2) is called; current 0.65 would give delta
                    // -0.15 and Scroll(-0.2).
                    if (Mathf.Abs(delta) > CHECK_SCROLL_BAR_DISTANCE)
                    {
                        var sign = Mathf.Sign(delta);
                        scrollView.Scroll(sign * FORCE_SCROLL_DELTA);
                    }

                    // Updated on every enabled frame, so jumps are measured frame to frame. While
                    // the view is disabled, the last value is kept.
                    _prevScrollValue = scrollValue;
                }
            }

            // Runs every frame, whatever the scroll state, so queued thumbnail loads start as soon
            // as the previous one finishes.
            LoadThumbnailTexture();
        }

        /// <summary>
        /// Clones the popup prefab under this object at unit scale with its mask off until opened.
        /// The voice clone is made from the same prefab and is skipped when no content is assigned.
        /// base.Init runs only after both clones exist.
        /// </summary>
        protected override void Init()
        {
            // 開放条件ポップアップ
            // クローンして中身を作る
            GameObject clone = GameObject.Instantiate(_releaseInfoPopup);
            clone.transform.SetParent(this.gameObject.transform);
            clone.transform.localScale = Vector3.one;
            _releaseInfoPopupClass = clone.GetComponent<Popup>();
            _releaseInfoPopupClass.SetMaskActive(false);
            // The frame sprite is taken from the popup's popupObject, so the Create methods can
            // hide it while content is built.
            _popupFrame = _releaseInfoPopupClass.popupObject.GetComponent<UISprite>();

            // ボイスダウンロードポップアップ
            // クローンして中身を作る
            if (_voiceDownloadPopupContent != null)
            {
                clone = GameObject.Instantiate(_releaseInfoPopup);
                clone.transform.SetParent(this.gameObject.transform);
                clone.transform.localScale = Vector3.one;
                _voiceDownloadPopupClass = clone.GetComponent<Popup>();
                _voiceDownloadPopupClass.SetMaskActive(false);
                _voiceDownloadPopupClass.height = VOICE_DOWNLOAD_POPUP_HEIGHT;
                var voiceDownloadPopupContent = GameObject.Instantiate(_voiceDownloadPopupContent) as GameObject;
                _voiceDownloadPopupClass.AddChild(voiceDownloadPopupContent, 0, 0);
                // The three buttons map to close, decline voice and download voice. Bindings use
                // method names as strings, so renaming those methods silently breaks them.
                _voiceDownloadPopupClass.buttonType = Popup.eButtonType.CLOSE_VCOFF_VCON;

                var closeCallback      = new EventDelegate(this, "CloseVoiceDownloadPopup");
                var noVoiceCllback     = new EventDelegate(this, "OnClickNoVoiceButton");
                var downloadVoiceCllback = new EventDelegate(this, "OnClickDownloadVoiceButton");

                _voiceDownloadPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closeCallback);
                _voiceDownloadPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, noVoiceCllback);
                _voiceDownloadPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.THIRD, downloadVoiceCllback);
            }
            base.Init();
        }

        /// <summary>
        /// ボタンの種類をポップアップにセットします。
        /// </summary>
        /// <param name="buttonType">Button type.</param>
        private void SetupPopupButton( Popup.eButtonType buttonType )
        {
            // Needs the requirement panel to exist already, because its defaultHeight becomes the
            // popup height. Each call rebinds both buttons, so a later call replaces the bindings
            // of an earlier one.
            _popupHeight = _storyReleaseRequirPopupClass.defaultHeight;
            _releaseInfoPopupClass.buttonType = buttonType;
            // The method name is filled in by the switch. Any other button type, CLOSE included,
            // routes the second button to ChangeEvolutionView.
            var delegate2 = new EventDelegate(this, string.Empty);
            switch (buttonType) {
            case Popup.eButtonType.LIVE_CLOSE:
                delegate2.methodName = "ChangeLiveView";
                break;
            case Popup.eButtonType.EVENTTOP_CLOSE:
                delegate2.methodName = "ChangeMedleyTopView";
                break;
            case Popup.eButtonType.EVENTLIVE_CLOSE:
                delegate2.methodName = "ChangeAtaponLiveView";
                break;
            case Popup.eButtonType.CONFIRMRELEASESTORY_CLOSE:
                delegate2.methodName = "CallBackConfirmReleaseStory";
                break;
            default:
                delegate2.methodName = "ChangeEvolutionView";
                break;
            }

            // The second button performs the action chosen above, and the first button always
            // closes the popup.
            _releaseInfoPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, delegate2);

            var close = new EventDelegate(this, "CloseReleaseInfoPopup");
            _releaseInfoPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, close);
        }

        /// <summary>
        /// Activates the shared popup and hides its frame, then on first build attaches the
        /// requirement panel to slot 0 and picks the buttons and height. On every call it refreshes
        /// the panel for detailId and saves the live detail id that ChangeLiveView later uses.
        /// </summary>
        private void CreateReleaseRequirPopup(int detailId, System.Action setupCallback)
        {
            _releaseInfoPopupClass.gameObject.SetActive(true);
            _popupFrame.transform.localScale = Vector3.zero;

            // 実体化も開く時に
            var workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[detailId];
            int liveId = (int)workStoryData.data.openLiveId;
            int liveDifficulty = (int)workStoryData.data.openLiveDifficulty;
            int openCardId = (int)workStoryData.data.openCardId;

            if (_storyReleaseRequirPopupClass == null)
            {
                var obj = GameObject.Instantiate(_storyReleaseRequirPopup) as GameObject;
                // Slot 0 holds requirement content; the reward and exchange panels use slots 1 and
                // 2.
                _releaseInfoPopupClass.AddChild(0, obj, 0, 0);
                _storyReleaseRequirPopupClass = obj.GetComponent<StoryReleaseRequirPopup>();


                // 各リストの条件で緑色のボタンを生成する場合
                if (liveId > 0)
                {
                    // ライブをプレイするか閉じるボタンを表示
                    SetupPopupButton(Popup.eButtonType.LIVE_CLOSE);
                }
                else if (openCardId > 0)
                {
                    // カードの詳細とその他は、閉じるだけ
                    SetupPopupButton(Popup.eButtonType.CLOSE);
                }
                else
                {
                    // どれにも合致しないが、おそらく表示しないはず
                    SetupPopupButton(Popup.eButtonType.LIVE_CLOSE);
                }

                // メドレー/ツアー表示の場合
                if( SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.IsExchangableStory((int)workStoryData.data.id) )
                {
                    SetupPopupButton(Popup.eButtonType.CONFIRMRELEASESTORY_CLOSE);
                }
                else if ((int)workStoryData.data.storyDetailType == (int)MasterStoryDetail.STORY_TYPE.MEDLEY_TOP)
                {
                    _eventType = EventDefine.eEventType.Medley;
                    SetupPopupButton(Popup.eButtonType.EVENTTOP_CLOSE);
                }
                else if ((int)workStoryData.data.storyDetailType == (int)MasterStoryDetail.STORY_TYPE.AP_EVENT)
                {
                    SetupPopupButton(Popup.eButtonType.EVENTLIVE_CLOSE);
                }
                else if ((int)workStoryData.data.storyDetailType == (int)MasterStoryDetail.STORY_TYPE.TOUR_TOP)
                {
                    _eventType = EventDefine.eEventType.Tour;
                    SetupPopupButton(Popup.eButtonType.EVENTTOP_CLOSE);
                }

                // The height is applied after the last SetupPopupButton call has set _popupHeight.
                _storyReleaseRequirPopupClass.SetupContentHeight(_popupHeight);
                _releaseInfoPopupClass.height = _popupHeight;
            }

            {
                _storyReleaseRequirPopupClass.gameObject.SetActive(true);
                _storyReleaseRequirPopupClass.transform.localScale = Vector3.one;

                _storyReleaseRequirPopupClass.SetButtonType(ReleaseInfoPopupType.Requir);
                // Lets the panel's tab buttons switch to the reward view through
                // ChangeReleaseInfoPopupType.
                _storyReleaseRequirPopupClass.callbackSwithButtonSelect = new System.Action<ReleaseInfoPopupType>( ChangeReleaseInfoPopupType );

                // When this is reached through OpenReleaseRequirPopup, setupCallback is
                // OpenReleaseInfoPopup.
                _storyReleaseRequirPopupClass.SetupReleaseInfo( detailId, setupCallback );

                // MV再生の場合
                if (liveId > 0)
                {
                    //プレイリストやライブ楽曲開放で条件を満たすライブ詳細データIDを取得
                    WorkLiveDetailData.LiveDetailData liveDetailData = WorkDataUtil.GetWorkLiveDetailDataFromLiveId( liveId, (LiveDefine.eLiveDifficulty)liveDifficulty );
                    // ライブ開放で条件達成フラグが立っているはず
                    if (liveDetailData != null)
                    {
                        _requirLiveDetailId = (int)liveDetailData.GetId();
                    }
                    else
                    {
                        _requirLiveDetailId = 0;
                    }
                }
                else
                {
                    _requirLiveDetailId = 0;
                }
            }

            // The panel is hidden again after setup. OpenReleaseInfoPopup restores its scale when
            // _currentType is Requir.
            _storyReleaseRequirPopupClass.transform.localScale = Vector3.zero;
            // Started by name, so StopCoroutine by the same name could cancel it.
            StartCoroutine("ResetRequireIconPos");
        }

        IEnumerator ResetRequireIconPos()
        {
            // Waits one frame so SetInfoIconPos runs on the frame after the content was built.
            yield return null;
           
            _storyReleaseRequirPopupClass.SetInfoIconPos();
        }

        protected void OpenReleaseRequirPopup(int detailId)
        {
            // While the popup cannot be closed yet, this marks the slide animation as playing and
            // clears the mark after the popup finishes opening. That mark blocks the popup
            // branches of OnPushOsBackKey meanwhile.
            if (!_releaseInfoPopupClass.IsCanClose())
            {
                _releaseInfoPopupClass.SetCallbackFuncAfterOpningPopup(
                    () => _isSlideInOutAnimationPlaying = false
                );
                _isSlideInOutAnimationPlaying = true;
            }
            _releaseInfoPopupClass.SetMaskActive(true);
            // Saved so the confirm button can reopen this story as an exchange popup.
            _releaseStoryDetailId = detailId;
            CreateReleaseRequirPopup(detailId, OpenReleaseInfoPopup);
        }

        /// <summary>
        /// Does nothing, including never calling setupCallback, when no exchange prefab is
        /// assigned. Otherwise it attaches the panel to slot 2 on first build and sets the buttons
        /// from the player's stock of the cost item.
        /// </summary>
        private void CreateReleaseEventStoryPopup(int detailId, System.Action setupCallback)
        {
            if (_storyReleaseEventStoryPopup != null)
            {
                _releaseInfoPopupClass.gameObject.SetActive(true);
                _popupFrame.transform.localScale = Vector3.zero;

                if (_storyReleaseEventStoryPopupClass == null)
                {
                    var obj = GameObject.Instantiate(_storyReleaseEventStoryPopup) as GameObject;
                    _releaseInfoPopupClass.AddChild(2, obj, 0, 0);
                    _storyReleaseEventStoryPopupClass = obj.GetComponent<StoryReleaseEventStoryPopup>();
                    _storyReleaseEventStoryPopupClass.Init();

                    if (_releaseEventStoryCallBack == null)
                    {
                        _releaseEventStoryCallBack = ReleaseEventStory;
                    }
                }

                {
                    _storyReleaseEventStoryPopupClass.gameObject.SetActive(true);
                    _storyReleaseEventStoryPopupClass.transform.localScale = Vector3.one;
                }

                _releaseInfoPopupClass.height = _storyReleaseEventStoryPopupClass.releaseEventStoryHeight;

                // SetupReleaseInfo前にボタンを表示させると
                // PopupEventStoryDetailView._exchangableStrExclusively
                // と"イベントストーリーの開放"テキストがアクティブになってしまうので先に表示させています。
                int itemNum = 0;
                WorkItemData.ItemData itemData = null;
                // The exchange entry is used without a null check, so detailId must have exchange
                // data.
                MasterStoryExchangeData.StoryExchangeData exchangeData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.Get(detailId);
                // A missing or null item entry counts as zero held.
                if (SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey((int)exchangeData.costId))
                {
                    itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[(int)exchangeData.costId];
                    if (itemData != null)
                        itemNum = (int)itemData.num;
                }

                // For example, with costValue 100, holding 100 shows OK and cancel, while holding
                // 99 shows cancel only.
                if (itemNum >= (int)exchangeData.costValue)
                {
                    _releaseInfoPopupClass.buttonType = Popup.eButtonType.OK_CANCEL;
                }else{
                    _releaseInfoPopupClass.buttonType = Popup.eButtonType.CANCEL;
                }

                var ok = new EventDelegate(this, "CallBackReleaseEventStoryDecide");
                _releaseInfoPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, ok);

                var cancel = new EventDelegate(this, "CloseReleaseInfoPopup");
                _releaseInfoPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancel);

                // Makes OpenReleaseInfoPopup show the exchange panel and hide the other two.
                _currentType = ReleaseInfoPopupType.ReleaseEventStory;
                _storyReleaseEventStoryPopupClass.SetupReleaseInfo(detailId, setupCallback);
            }
        }

        private void CallBackReleaseEventStoryDecide()
        {
            // Started by name. The coroutine runs to its first yield right away, so a not-enough
            // popup opens before this popup closes.
            StartCoroutine("StartReleaseEventStoryApi");

            CloseReleaseInfoPopup();
        }

        protected void OpenReleaseEventStoryPopup(int detailId)
        {
            // Unlike the requirement path, this does not set the animation flag itself. When it is
            // reached from CallBackConfirmReleaseStory, that method has already set the flag.
            if (!_releaseInfoPopupClass.IsCanClose())
            {
                _releaseInfoPopupClass.SetCallbackFuncAfterOpningPopup(
                    () => _isSlideInOutAnimationPlaying = false
                );
            }
            _releaseInfoPopupClass.SetMaskActive(true);
            CreateReleaseEventStoryPopup(detailId, OpenReleaseInfoPopup);
        }

        /// <summary>
        /// ポップアップを生成します。
        /// </summary>
        private void CreateReleaseRewardPopup(int detailId, System.Action callback)
        {
            _releaseInfoPopupClass.gameObject.SetActive(true);
            _popupFrame.transform.localScale = Vector3.zero;

            if (_storyReleaseRewardPopupClass == null)
            {
                var obj = GameObject.Instantiate(_storyReleaseRewardPopup) as GameObject;
                _releaseInfoPopupClass.AddChild(1, obj, 0, 0);
                _storyReleaseRewardPopupClass = obj.GetComponent<StoryReleaseRewardPopup>();

                _storyReleaseRewardPopupClass.SetupContentHeight(_popupHeight);
            }

            {
                _storyReleaseRewardPopupClass.gameObject.SetActive(true);
                _storyReleaseRewardPopupClass.transform.localScale = Vector3.one;

                _storyReleaseRewardPopupClass.SetButtonType(ReleaseInfoPopupType.Reward);
                _storyReleaseRewardPopupClass.callbackSwithButtonSelect = new System.Action<ReleaseInfoPopupType>( ChangeReleaseInfoPopupType );

                _storyReleaseRewardPopupClass.SetupReleaseInfo( detailId, callback );
            }

            _storyReleaseRewardPopupClass.transform.localScale = Vector3.zero;
        }

        protected void OpenReleaseRewardPopup( int detailId )
        {
            // No close-readiness check happens here. The reward view is reached only through the
            // tab switch.
            _releaseInfoPopupClass.SetMaskActive(true);
            CreateReleaseRewardPopup( detailId, OpenReleaseInfoPopup );
        }

        /// <summary>
        /// 報酬表示ポップアップ上のボタンのコールバックに登録される事
        /// </summary>
        /// <param name="type">showPopupType.</param>
        public void ChangeReleaseInfoPopupType(ReleaseInfoPopupType type)
        {
            switch (type)
            {
                case ReleaseInfoPopupType.Requir:
                    _currentType = ReleaseInfoPopupType.Requir;
                    _storyReleaseRewardPopupClass.callbackSwithButtonSelect = null;
                    OpenReleaseRequirPopup(_storyReleaseRewardPopupClass.detailId);
                    _popupFrame.transform.localScale = Vector3.one;
                    break;
                case ReleaseInfoPopupType.Reward:
                    _currentType = ReleaseInfoPopupType.Reward;
                    _storyReleaseRequirPopupClass.callbackSwithButtonSelect = null;
                    OpenReleaseRewardPopup(_storyReleaseRequirPopupClass.detailId);
                    _popupFrame.transform.localScale = Vector3.one;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passed as the setup callback. It opens the shared popup and shows only the panel named
        /// by _currentType, hiding the others both by zero scale and by deactivation.
        /// </summary>
        private void OpenReleaseInfoPopup()
        {
            _releaseInfoPopupClass.Open();
           _isReleaseInfoPopupOpen = true;

            switch (_currentType)
            {
                case ReleaseInfoPopupType.Requir:
                    if (_storyReleaseRewardPopupClass != null)
                    {
                        _storyReleaseRewardPopupClass.transform.localScale = Vector3.zero;
                        _storyReleaseRewardPopupClass.gameObject.SetActive(false);
                    }
                    if (_storyReleaseEventStoryPopupClass != null)
                    {
                        _storyReleaseEventStoryPopupClass.transform.localScale = Vector3.zero;
                        _storyReleaseEventStoryPopupClass.gameObject.SetActive(false);
                    }
                    _storyReleaseRequirPopupClass.transform.localScale = Vector3.one;
                    break;

                case ReleaseInfoPopupType.Reward:
                    if (_storyReleaseRequirPopupClass != null)
                    {
                        _storyReleaseRequirPopupClass.transform.localScale = Vector3.zero;
                        _storyReleaseRequirPopupClass.gameObject.SetActive(false);
                    }
                    if (_storyReleaseEventStoryPopupClass != null)
                    {
                        _storyReleaseEventStoryPopupClass.transform.localScale = Vector3.zero;
                        _storyReleaseEventStoryPopupClass.gameObject.SetActive(false);
                    }
                    _storyReleaseRewardPopupClass.transform.localScale = Vector3.one;

                    // The reward list scrolls back to the start each time it is shown.
                    _storyReleaseRewardPopupClass.ResetScrollPosition();
                    break;
                case ReleaseInfoPopupType.ReleaseEventStory:
                    if (_storyReleaseRequirPopupClass != null)
                    {
                        _storyReleaseRequirPopupClass.transform.localScale = Vector3.zero;
                        _storyReleaseRequirPopupClass.gameObject.SetActive(false);
                    }
                    if (_storyReleaseRewardPopupClass != null)
                    {
                        _storyReleaseRewardPopupClass.transform.localScale = Vector3.zero;
                        _storyReleaseRewardPopupClass.gameObject.SetActive(false);
                    }
                    _storyReleaseEventStoryPopupClass.transform.localScale = Vector3.one;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// References to the requirement and reward panels are dropped only after the close
        /// animation, when the children are removed. The open flag, however, clears at once, so the
        /// back key stops targeting this popup immediately.
        /// </summary>
        protected void CloseReleaseInfoPopup()
        {   
            _releaseInfoPopupClass.SetCallbackFuncAfterClosingPopup(
                () => {
                    _releaseInfoPopupClass.RemoveChild();
                    if (_storyReleaseRequirPopupClass != null)
                    {
                        _storyReleaseRequirPopupClass = null;
                    }
                    if (_storyReleaseRewardPopupClass != null)
                    {
                        _storyReleaseRewardPopupClass = null;
                    }
                    // Resets the tab so the next open starts on requirements.
                    _currentType = ReleaseInfoPopupType.Requir;
                });

            _releaseInfoPopupClass.SetMaskActive(false);
            _releaseInfoPopupClass.Close();
            _isReleaseInfoPopupOpen = false;
        }

        /// <summary>
        /// ポップアップのボタンのコールバック
        /// </summary>
        protected void ChangeLiveView()
        {
            // Prepares the live temp data so the live list opens on the required live with all
            // songs shown in default order. MV mode falls back to normal when the live is not
            // playable as MV.
            TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            _liveTemp._liveDetailId = _requirLiveDetailId;
            if (_liveTemp.isMV)
            {
                MasterLiveDetail.LiveDetail masterLiveDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.Get( _requirLiveDetailId );
                if ( masterLiveDetailData != null )
                {
                    _liveTemp._liveId = masterLiveDetailData.liveDataId;
                    // playModeが初期化しているのでここで一度チェック ライブを終えるとmv固定になる
                    if ( !SingletonMonoBehaviour<WorkDataManager>.instance.liveData.IsPlayableMVMode( (int)masterLiveDetailData.liveDataId ) )
                    {
                        _liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
                    }
                }
            }
            _liveTemp._songFilterType = LiveDefine.eLiveSelectFliterType.All;
            _liveTemp._songSortType = LiveDefine.eLiveSelectSortType.Default;

            CloseReleaseInfoPopup();
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select, false);
        }

        protected void ChangeMedleyTopView()
        {
            CloseReleaseInfoPopup();
            // Any event type other than medley or tour only closes the popup without changing
            // view.
            if ( _eventType == EventDefine.eEventType.Medley ) {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Medley_Top, false );
            } else if ( _eventType == EventDefine.eEventType.Tour ) {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Tour_Top, false );
            }
        }

        /// <summary>
        /// ストーリー確定を確認するポップアップを表示します。
        /// </summary>
        protected void CallBackConfirmReleaseStory()
        {
            // Chains the exchange popup after the close animation, using the saved detail id
            // before it is cleared. The animation flag set here is cleared by the exchange popup's
            // after-opening callback when one is registered.
            _releaseInfoPopupClass.SetCallbackFuncAfterClosingPopup(
                () => {
                    _currentType = ReleaseInfoPopupType.Requir;
                    OpenReleaseEventStoryPopup(_releaseStoryDetailId);
                    _releaseStoryDetailId = 0;
                });

            _releaseInfoPopupClass.SetMaskActive(false);
            _releaseInfoPopupClass.Close();
            _isReleaseInfoPopupOpen = false;
            _isSlideInOutAnimationPlaying = true;
        }

        protected void ChangeAtaponLiveView()
        {
            // Without AP user data, this skips the temp data setup and still closes the popup and
            // moves to the live list.
            WorkAtaponUserData.AtaponUserData workAtaponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
            if (workAtaponUserData != null)
            {
                // The first detail entry for the user's event supplies the live; it is used
                // without a null check.
                MasterAtaponDetail.AtaponDetail masterAtaponDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponDetail.GetAtaponDetailFirstOne((int)workAtaponUserData.eventId);
                TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                _liveTemp._liveDetailId = masterAtaponDetail.liveDetailId;

                if (_liveTemp.isMV)
                {
                    int eId = masterAtaponDetail.eventId;
                    WorkEventData.OpenEventInfo eventInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eId);
                    // An unknown or unplayable event forces normal play mode before the per-live
                    // MV check.
                    if (eventInfo == null || !eventInfo.GetIsPlayable())
                    {
                        _liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
                    }
                    else
                    {
                        MasterLiveDetail.LiveDetail masterLiveDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.Get(masterAtaponDetail.liveDetailId);
                        if ( masterLiveDetailData != null )
                        {
                            _liveTemp._liveId = masterLiveDetailData.liveDataId;
                            // playModeが初期化しているのでここで一度チェック ライブを終えるとmv固定になる
                            if ( !SingletonMonoBehaviour<WorkDataManager>.instance.liveData.IsPlayableMVMode( (int)masterLiveDetailData.liveDataId ) )
                            {
                                _liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
                            }
                        }
                    }
                }
                 
                _liveTemp._songFilterType = LiveDefine.eLiveSelectFliterType.All;
                _liveTemp._songSortType = LiveDefine.eLiveSelectSortType.Default;
            }
            
            CloseReleaseInfoPopup();
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select, false);
        }

        protected void ChangeEvolutionView()
        {
            CloseReleaseInfoPopup();
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Evolution, false);
        }

        protected override void SetupAssetBundleList()
        {
            base.SetupAssetBundleList();
        }

        /// <summary>
        /// Builds the list before the base class finishes loading.
        /// </summary>
        public override void FinishLoad()
        {
            InitScrollView();

            base.FinishLoad();
        }

        /// <summary>
        /// タブとリストのサムネイル画像をダウンロードする
        /// </summary>
        protected void LoadIconTexture(System.Action callback = null)
        {
            // The preload runs synchronously up to its first yield, so this method does not wait
            // for it. InitScrollView and base.FinishLoad run right after, and the callback fires
            // when the rest of the preload finishes.
            StartCoroutine(PreLoadThumbnailTexture(callback));

            InitScrollView();

            base.FinishLoad();
        }

        private IEnumerator PreLoadThumbnailTexture(System.Action callback = null)
        {
            // Keys are copied into an array, so the loop walks a fixed snapshot across its yields.
            int   iconCount = _loadThumbnailIconPathDictionary.Keys.Count;
            int[] keys      = new int[iconCount];
            _loadThumbnailIconPathDictionary.Keys.CopyTo(keys, 0);

            for (int i = 0; i < iconCount; i++)
            {
                // Cached ids are skipped, but they still count toward the every-third-item yield.
                if (!_loadedThumbnailIconDictionary.ContainsKey(keys[i]))
                {
                    string    path    = _loadThumbnailIconPathDictionary[keys[i]];
                    Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path);

                    _loadedThumbnailIconDictionary.Add(keys[i], texture);
                }

                // Yields after every third item. For example, with 7 icons the first three load at
                // once, the next three one frame later, and the last one plus the callback one
                // frame after that.
                if (i % 3 == 2)
                {
                    yield return null;
                }
            }
            // Cleared so a later preload only loads newly added paths.
            _loadThumbnailIconPathDictionary.Clear();

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// サムネイル画像をスクロールの都度予約分を一つずつ読み込みます。
        /// </summary>
        private void LoadThumbnailTexture()
        {
            // The only state shared with ReservedLoadThumbnailQue is the queue and the running
            // flag.
            for (int i = 0; i < CONCURRENCY_COUNT; i++)
            {
                if (!_isRunning && _queueTask.Count != 0)
                {
                    ThumbnailLoadTask task = _queueTask.Dequeue();
                    _isRunning = true;
                    // Loads the asset bundle asynchronously by name, then reads the texture by
                    // path inside the completion callback. The texture is cached unless the id is
                    // already present, and the running flag clears before the task callback runs.
                    StartCoroutine(
                        SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(
                            task.assetName,
                            () =>
                            {
                                Texture2D    thumbnailTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(task.assetPath);
                                if (!_loadedThumbnailIconDictionary.ContainsKey(task.id))
                                {
                                    _loadedThumbnailIconDictionary.Add(task.id, thumbnailTexture);
                                }
                                _isRunning = false;
                                if (task.callback != null)
                                {
                                    task.callback();
                                }
                            }
                        )
                    );
                }
            }
        }

        /// <summary>
        /// サムネイル画像を読み込む予約にセットします。
        /// </summary>
        protected void ReservedLoadThumbnailQue(int id, string assetName, string assetPath, System.Action callback = null)
        {
            // A cached id calls back at once, synchronously. Otherwise the task is queued; if the
            // same id is queued twice, the second completion skips the cache add but still runs
            // its callback.
            if (!_loadedThumbnailIconDictionary.ContainsKey(id))
            {
                ThumbnailLoadTask task = new ThumbnailLoadTask();
                task.assetName = assetName;
                task.assetPath = assetPath;
                task.id = id;
                task.callback = callback;
                _queueTask.Enqueue(task);
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }

        public override void StartViewProcess()
        {
            base.StartViewProcess();
        }

        protected virtual void InitScrollView()
        {
        }

        protected virtual void CallbackPlateSelect(StoryListPlateBase plate)
        {
        }

        public override void PrepareEndView()
        {
            // 親クラスのRunStepを通らない場合はAPI通信しない
            if (_storyDetailId == -1 || SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Story_Anim)
            {
                base.PrepareEndView();
                return;
            }

            WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
            if (workStoryData.dictionaryDetail.ContainsKey(_storyDetailId))
            {
                WorkStoryData.StoryDetailData storyDetailData = workStoryData.dictionaryDetail[_storyDetailId];

                // Stories in any status other than open or finished leave without a request.
                if (storyDetailData.status != StoryDefine.STATUS.OPEN && storyDetailData.status != StoryDefine.STATUS.FINISH)
                {
                    base.PrepareEndView();
                    return;
                }
            }
            else
            {
                // おそらく通らない
                base.PrepareEndView();
                return;
            }

            // In this path base.PrepareEndView waits for CallbackApi to receive an OK result.
            StartCoroutine(StartApi());
        }

        /// <summary>
        /// ボイスダウンロードポップアップを開くか判断する
        /// </summary>
        public void CheckOpenVoiceDownloadPopup(System.Action callback)
        {
            // The popup opens only when the voice option is on, the bundle is listed in the
            // manifest, and it is not already stored locally. Otherwise the callback runs
            // immediately.
            bool                     isVoiceDownload = SingletonMonoBehaviour<LocalData>.instance.option.downloadVoice;
            WorkStoryData            workStoryData   = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
            // This indexer throws if _storyDetailId is -1 or has no entry.
            WorkStoryData.StoryDetailData storyDetailData = workStoryData.dictionaryDetail[_storyDetailId];

            // ストーリーIDからサウンドボード用dialogIdを作成しパスを作る
            string downloadPath  = string.Format("c/story_{0:D7}.acb", storyDetailData.data.dialogId);
            bool isDownload = false;

            if (isVoiceDownload)
            {
                isDownload = SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundleManifest(downloadPath);

                if (isDownload)
                {
                    if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle(downloadPath))
                    {
                        isDownload = false;
                    }
                }
            }

            if (isDownload)
            {
                OpenVoiceDownloadPopup();
                _voiceDownloadSelectCallbak = callback;
            }
            else
            {
                callback();
            }
        }

        private void OpenVoiceDownloadPopup()
        {
            _voiceDownloadPopupClass.SetMaskActive(true);
            _isVoiceDownloadPoupOpen = true;
            _voiceDownloadPopupClass.Open();
        }

        /// <summary>
        /// Clears the stored callback, so a later yes or no cannot run it again.
        /// </summary>
        public virtual void CloseVoiceDownloadPopup()
        {
            _voiceDownloadPopupClass.SetMaskActive(false);
            _isVoiceDownloadPoupOpen = false;
            _voiceDownloadPopupClass.Close();
            _voiceDownloadSelectCallbak = null;
        }

        public void OnClickNoVoiceButton()
        {
            //いいえ
            SingletonMonoBehaviour<TempData>.instance.storyTemp.voiceDownload = false;

            // Invoked before closing, because closing clears the callback.
            if (_voiceDownloadSelectCallbak != null)
            {
                _voiceDownloadSelectCallbak.Invoke();
            }

            CloseVoiceDownloadPopup();
        }

        public void OnClickDownloadVoiceButton()
        {
            //はい
            SingletonMonoBehaviour<TempData>.instance.storyTemp.voiceDownload = true;

            // Same order as the no button: run the stored callback first, then close.
            if (_voiceDownloadSelectCallbak != null)
            {
                _voiceDownloadSelectCallbak.Invoke();
            }

            CloseVoiceDownloadPopup();
        }

        public void ResetBackKeyFlag()
        {
            // Ends the back key block set while a story or exchange request was pending.
            _isVoiceDownloading = false;
        }

        /// <summary>
        /// Releases downloaded jacket assets only for panels that still exist; panels cleared by a
        /// finished close are skipped.
        /// </summary>
        protected override void EndView()
        {
            // ダウンロードしたアセットストレージを解放
            if (_storyReleaseRequirPopupClass != null)
            {
                SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_storyReleaseRequirPopupClass.downloadJaket);
            }
            if (_storyReleaseRewardPopupClass != null)
            {
                SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_storyReleaseRewardPopupClass.downloadJaket);
            }

            base.EndView();
        }

        private IEnumerator StartApi()
        {
            // Blocks the back key until CallbackApi or the error callback runs.
            _isVoiceDownloading = true;
            StoryStartTask startApi = new StoryStartTask();
            startApi.SetParameter(_storyDetailId);

            // The same CallbackApi handles both the success and the failure result; codes reach
            // CallbackOnResultCodeError.
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(startApi, CallbackApi, CallbackApi, CallbackOnResultCodeError));
        }

        /// <summary>
        /// 交換ストーリーを開放APIを叩きます。
        /// </summary>
        /// <returns></returns>
        private IEnumerator StartReleaseEventStoryApi()
        {
            // API処理中はボイスダウンロードポップアップを開かない
            _isVoiceDownloading = true;

            // Exchange data and the item count are looked up by _storyDetailId, not by the saved
            // release id.
            StoryReleaseEventStoryTask startApi = new StoryReleaseEventStoryTask();

            // API調整中：APIを叩く前にポイント足りなかったらエラーポップアップを表示する
            MasterStoryExchangeData.StoryExchangeData exchangeData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.Get(_storyDetailId);
            int itemNum = 0;
            if (SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey((int)exchangeData.costId))
            {
                WorkItemData.ItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[(int)exchangeData.costId];
                itemNum = (int)itemData.num;
            }

            // With too few items the request is not sent and only the error popup opens.
            if (itemNum < (int)exchangeData.costValue)
            {
                OpenItemNotEnoughPopup();
            }
            else
            {
                // Sends the exchange id, the cost item id and the count currently held.
                startApi.SetParameter( (int)exchangeData.id, (int)exchangeData.costId, itemNum );
                yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(startApi, CallBackSuccessReleaseEventStory, null, CallbackOnResultCodeError));
            }
        }

        /// <summary>
        /// 交換ストーリー UnlockStory APIの正常終了時に呼び出されるコールバック
        /// </summary>
        /// <param name="resultCode"></param>
        public void CallBackSuccessReleaseEventStory(Cute.NetworkTask.ResultCode resultCode)
        {
            // Both outcomes end the back key block. Only OK runs the release callback that replays
            // the list.
            if (resultCode == Cute.NetworkTask.ResultCode.OK)
            {
                ResetBackKeyFlag();
                if (_releaseEventStoryCallBack != null)
                {
                    _releaseEventStoryCallBack.Invoke();
                }
            }
            else
            {
                ResetBackKeyFlag();
            }
        }

        /// <summary>
        /// Every error code ends the back key block, but only ITEM_NOT_ENOUGH_ERROR_CODE shows a
        /// popup here.
        /// </summary>
        public void CallbackOnResultCodeError(int resultCode)
        {
            ResetBackKeyFlag();

            if (resultCode == ITEM_NOT_ENOUGH_ERROR_CODE)
            {
                OpenItemNotEnoughPopup();
            }
        }

        /// <summary>
        /// 必要ポイントが足りないエラーポップアップを表示
        /// </summary>
        private void OpenItemNotEnoughPopup()
        {
            MasterStoryExchangeData.StoryExchangeData exchangeData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.Get(_storyDetailId);

            // Stays null when either master lookup fails; string.Format then inserts empty text.
            string itemName = null;
            if (exchangeData != null)
            {
                MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.Get((int)exchangeData.costId);
                if (itemData != null)
                {
                    itemName = itemData.name;
                }
            }

            string title = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0112), itemName);
            string text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0113), itemName);

            // Shows an error popup with a single close button.
            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, text, Popup.eButtonType.CLOSE, null, null, true);
        }

        /// <summary>
        /// OK calls base.PrepareEndView directly, because this class's override would send the
        /// start request again.
        /// </summary>
        public void CallbackApi(Cute.NetworkTask.ResultCode resultCode)
        {
            if (resultCode == Cute.NetworkTask.ResultCode.OK)
            {
                ResetBackKeyFlag();
                // 親クラスのRunStepを通らないとエラーが出続けるので
                base.PrepareEndView();
            }
            else
            {
                ResetBackKeyFlag();
            }
        }

        /// <summary>
        /// アセットバンドルのキャラクターモデルデータアセット名を取得します。
        /// </summary>
        protected string GetCharaBaseAssetBundleName(int charaId, int type)
        {
            // For example, charaId 7 and type 2 give "chara_007_02_base.unity3d". Numbers wider
            // than the padding are not cut off.
            return string.Format("chara_{0:D3}_{1:D2}_base.unity3d", charaId, type);
        }

        protected string GetCardIconAssetBundleName(int cardId)
        {
            // For example, cardId 100123 gives "card_100123_m.unity3d".
            return string.Format("card_{0:D6}_m.unity3d", cardId);
        }

        protected string GetCharaIconAssetBundleName(int charaId)
        {
            // For example, charaId 7 gives "chara_icon_007.unity3d".
            return string.Format("chara_icon_{0:D3}.unity3d", charaId);
        }

        protected string GetCharaIconPath(int charaId)
        {
            // Both placeholders are the same id; for example, 7 gives
            // "Chara/007/icon/chara_icon_007".
            return string.Format("Chara/{0:000}/icon/chara_icon_{0:000}", charaId);
        }

        protected string GetCardIconPath(int cardId)
        {
            // For example, cardId 100123 gives "Card/100123/card/card_100123_m".
            return string.Format("Card/{0:000000}/card/card_{0:000000}_m", cardId);
        }

        protected string GetThumbnailPath(int storyId)
        {
            // For example, storyId 1234 gives "Story/Thumbnail/thumbnail_0001234".
            return string.Format("Story/Thumbnail/thumbnail_{0:0000000}", storyId);
        }

        protected string GetThumbnailAssetName(int storyId)
        {
            // For example, storyId 1234 gives "story_thumbnail_0001234.unity3d".
            return string.Format("story_thumbnail_{0:D7}.unity3d", storyId);
        }

        public override void OnClickBackButton()
        {
            // Clears the choice, so PrepareEndView leaves without sending the start request.
            _storyDetailId = -1;

            base.OnClickBackButton();
        }

        /// <summary>
        /// シーンアウトしリストシーンをアウトしてリストが生成されシーンを入れ替え終わったら呼ばれる
        /// </summary>
        protected virtual void OnScrollViewSceneOut()
        {
            // Pending thumbnails finish loading before the list is rebuilt, so the new plates find
            // their textures in the cache.
            StartCoroutine(PreLoadThumbnailTexture(() => {
                InitScrollView();

                // リストを生成したのでリストシーンインするアニメーションを再生
                _inOutRightAnimation.PlayInAnimation(true);
                // The in callback is set after the in animation starts, and OnScrollViewSceneIn
                // later ends the tap guard.
                _inOutRightAnimation.SetInCallBack(new EventDelegate(this, "OnScrollViewSceneIn"));

                // シーンのアニメーション再生
                SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleInAnimation();
            }));
        }

        /// <summary>
        /// リストシーンインしてきて再生終了時に呼ばれる
        /// </summary>
        protected virtual void OnScrollViewSceneIn()
        {
            // Ends the guard set in PlayScrollViewSceneOut and turns the footer back on.
            _isSlideInOutAnimationPlaying = false;
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
        }

        /// <summary>
        /// リストをアウトさせて新たにリストを生成させる
        /// </summary>
        protected virtual void PlayScrollViewSceneOut()
        {
            // 連打抑止
            _isSlideInOutAnimationPlaying = true;

            // アウトして終わったらリストを生成しなおしてシーンインさせる
            _inOutRightAnimation.SetOutCallBack(new EventDelegate(this, "OnScrollViewSceneOut"));
            // The out callback is registered before the animation starts, so its end reaches
            // OnScrollViewSceneOut.
            _inOutRightAnimation.PlayOutAnimation(true);

            // シーンのアニメーション再生
            SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleOutAnimation();
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);
        }

        protected virtual void InitPlate(GameObject clone)
        {
        }

        protected virtual void PlateSetData(GameObject plateObj, int dataIndex)
        {
        }

        /// <summary>
        /// The first call creates the list with the plate callbacks; later calls recreate it with
        /// the new count.
        /// </summary>
        protected void CreateScrollView(int count)
        {
            if (!_initScrollView)
            {
                _scrollManager.CreateList(count, InitPlate, PlateSetData);
                _initScrollView = true;
            }
            else
            {
                _scrollManager.RecreateScrollView(count, true, null, true);
            }

            // For example, with a no-scroll count of 5, a count of 6 turns scroll checking on and
            // a count of 5 turns it off.
            _isCheckScrollDelta = count > _scrollManager._noScrollNumber;
        }

        // OSに対する戻るキー押下時の動作
        public override void OnPushOsBackKey()
        {
            // 開放条件ポップアップが開いているなら閉じる
            if (_isReleaseInfoPopupOpen && _isSlideInOutAnimationPlaying == false)
            {
                // A popup that cannot close yet swallows the key.
                if (!_releaseInfoPopupClass.IsCanClose())
                {
                    return;
                }
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
                CloseReleaseInfoPopup();
                return;
            }

            // ボイスダウンロードポップアップが開いているなら閉じる
            if (_isVoiceDownloadPoupOpen && _isSlideInOutAnimationPlaying == false)
            {
                if (!_voiceDownloadPopupClass.IsCanClose())
                {
                    return;
                }

                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
                CloseVoiceDownloadPopup();
                return;
            }

            // Idolソートポップアップが開いていたら閉じるだけ
            if (_isIdolSortPopupOpen && _isSlideInOutAnimationPlaying == false)
            {
                // Without a close delegate, this falls through to the pending-request check and
                // the base handling.
                if (_closeIdolSortPopup != null)
                {
                    _closeIdolSortPopup();

                    if (!_isIdolSortPopupOpen)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
                    }
                    return;
                }
            }

            // A pending story or exchange request swallows the key.
            if (_isVoiceDownloading)
            {
                return;
            }
           
            base.OnPushOsBackKey();
        }

        private void CheckMissionReward()
        {
            // Prepares the reward popup once and clears the flag, so it is not prepared again.
            if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear)
            {
                SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
                SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
            }
        }

        /// <summary>
        /// リストをアウトインさせる
        /// </summary>
        private void ReleaseEventStory()
        {
            PlayScrollViewSceneOut();
        }

        public Texture2D GetThumbnailTexture(int id)
        {
            // Returns null for ids that are not loaded yet, including ids still waiting in the
            // queue.
            if (_loadedThumbnailIconDictionary.ContainsKey(id))
            {
                return _loadedThumbnailIconDictionary[id];
            }
            return null;
        }

        // サムネイル画像読込タスク
        public struct ThumbnailLoadTask
        {
            public int    id;
            public string assetName;
            public string assetPath;
            public System.Action callback;
        }
    }
}
