using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class LiveResultReward : LiveResultViewBase
    {
        private const float SLIDE_ANIME_DELAY_TIME = 0.3f;
        private const float SLIDE_ANIME_TIME = 0.3f;

        // LIVE RESULT
        private const StaticText.TextId STATIC_TEXT_SCORE_TITLE = StaticText.TextId.LiveResult0003;
        private const StaticText.TextId STATIC_TEXT_COMBO_TITLE = StaticText.TextId.LiveResult0015;
        private const StaticText.TextId STATIC_TEXT_CLEAR_TITLE = StaticText.TextId.LiveResult0007;

        [SerializeField]
        private TweenPosition _slideAnimeTween = null;

        [SerializeField]
        private UILabel _scoreTitle = null;
        [SerializeField]
        private UILabel _comboTitle = null;
        [SerializeField]
        private UILabel _clearTitle = null;
        [SerializeField]
        private LiveResultRewardButton _scoreRewardButton = null;
        [SerializeField]
        private LiveResultRewardButton _comboRewardButton = null;
        [SerializeField]
        private LiveResultRewardButton _clearNumberRewardButton = null;

        [SerializeField]
        private LiveResultNextButton _liveResultNextButton = null;
        [SerializeField]
        private LiveResultRewardPopupManager _popupManager = null;

        [SerializeField]
        private UIAnchor _downAnchor = null;
        [SerializeField]
        private UIAnchor _centerAnchor = null;

        private List<string> _loadItemList;
        private Vector3 _slideAnimeFinishPosition;

        // アニメ状態
        private enum eAnimeState
        {
            Wait = 0,
            SlideIn,
            ScoreAnime,
            ComboAnime,
            ClearNumberAnime,
            PopupAnime,
            ReleasePopupAnime,
            AtaponStoryPopupAnime,
            AddRoomPopupAnime,
            ButtonAnime,
            FinishAnime,
            NextSceneAnime,
        }
        private bool _isLoadFinish = false;
        private eAnimeState _nowStatus = eAnimeState.Wait;

        // アニメの種類
        // ウィンドウアタポンかを判断する
        // それ以外の場合は通常(イベントなど、single、medley、ニュージェネなど)
        private enum eAnimeType
        {
            Normal = 0,
            Atapon,
        };
        private eAnimeType _animeType;

        // スキップ状態
        private enum eSkipState
        {
            ByRewardPopup = 0,
            WaitCloseRewardPopup,
            ByReleasePopup,
            WaitCloseReleasePopup,
            ByAtaponStoryPopup,
            WaitCloseAtaponStoryPopup,
            ByAddRoomStoryPopup,
            WaitCloseAddRoomStoryPopup,
            BySkipFinish,
            SkipFinish,
        }
        private eSkipState _nowSkipStatus = eSkipState.ByRewardPopup;

        protected void Awake()
        {
            _downAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
            _centerAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
        }

        protected void Start()
        {
            _isLoadFinish = false;

            _liveResultNextButton.Init();

            // スライドアニメコールバック登録
            EventDelegate callback = new EventDelegate(this, "FinishSlideInAnimation");
            _slideAnimeTween.SetOnFinished(callback);

            _slideAnimeTween.duration = SLIDE_ANIME_TIME;
            _slideAnimeTween.gameObject.transform.localPosition = _slideAnimeTween.from;
            _slideAnimeFinishPosition = _slideAnimeTween.to;
        }

        // ロードを開始する前に、読み込むものを登録する関数
        public override void AddLoadResource()
        {
            _animeType = eAnimeType.Normal;
            // Only the two window atapon medley result types use the atapon sequence; every other
            // result type is Normal.
            if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType == (int)TempData.LiveResultTempData.eResultType.MEDLEY_1WINDOW_ATAPON
            || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType == (int)TempData.LiveResultTempData.eResultType.MEDLEY_3WINDOW_ATAPON)
            {
                _animeType = eAnimeType.Atapon;
            }

            _loadItemList = new List<string>();
            TempData.LiveResultTempData resultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_lir_rewardbutton_00.unity3d");

            // ライブ報酬詳細
            WorkLiveDetailData.LiveDetailData liveDetail = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];

            List<MasterLiveAchievementReward.RewardInfo[]> scoreRewards = liveDetail.GetMasterRewardList(MasterLiveAchievementReward.CATEGORY_DECLARATION_1);
            List<MasterLiveAchievementReward.RewardInfo[]> comboRewards = liveDetail.GetMasterRewardList(MasterLiveAchievementReward.CATEGORY_DECLARATION_2);
            List<MasterLiveAchievementReward.RewardInfo[]> clearNumberRewards = liveDetail.GetMasterRewardList(MasterLiveAchievementReward.CATEGORY_DECLARATION_3);

            AddLoadItemReward(scoreRewards);
            AddLoadItemReward(comboRewards);
            AddLoadItemReward(clearNumberRewards);

            // リリース報酬
            for (int i = 0; i < resultTemp._openList.Count; ++i)
            {
                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(
                                StageUtil.GetRewardIconAssetBundlePath(
                                    (int)resultTemp._openList[i].category,
                                    (int)resultTemp._openList[i].value));
            }

            // アタポンストーリー
            MasterStoryDetail storyDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
            // Atapon story thumbnails are only loaded for atapon results, matching the only path
            // that shows them.
            if (_animeType == eAnimeType.Atapon)
            {
                for (int i = 0; i < resultTemp._getAtaponPointStepStoryCsvId.Count; ++i)
                {
                    MasterStoryDetail.StoryDetail story = storyDetailData.Get((int)resultTemp._getAtaponPointStepStoryCsvId[i]);

                    // サムネイル
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(
                        string.Format(
                            "story_thumbnail_{0:D7}.unity3d",
                            story.dialogId
                        )
                    );
                }
            }

            // ADD ROOM登場カードストーリー
            for (int i = 0; i < resultTemp._getAddRoomStoryId.Count; ++i)
            {
                MasterStoryDetail.StoryDetail story = storyDetailData.Get((int)resultTemp._getAddRoomStoryId[i]);

                // サムネイル
                SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(
                    string.Format(
                        "story_thumbnail_{0:D7}.unity3d",
                        story.dialogId
                    )
                );
            }

            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadDataList(_loadItemList);

            SingletonMonoBehaviour<LiveResultSceneManager>.instance.LoadData();
        }

        private void AddLoadItemReward(List<MasterLiveAchievementReward.RewardInfo[]> list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                for (int j = 0; j < list[i].Length; ++j)
                {
                    string path =
                    StageUtil.GetRewardIconAssetBundlePath(
                        (int)list[i][j].type,
                        (int)list[i][j].id);

                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(path);
                }
            }
        }

        private void AddTextureItemReward(List<MasterLiveAchievementReward.RewardInfo[]> list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                for (int j = 0; j < list[i].Length; ++j)
                {
                    string textureName = StageUtil.GetRewardIconTexturePath(
                            (int)(list[i][j].type),
                            (int)(list[i][j].id));
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(textureName);
                }
            }
        }

        public override void FinishLoad()
        {
            TempData.LiveResultTempData resultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

            // This view opens only when an achievement reward was earned; the release reward icons
            // loaded for its release popup are bound here.
            if (resultTemp._achievementRewardList.Count > 0)
            {
                // リリース報酬
                for (int i = 0; i < resultTemp._openList.Count; ++i)
                {
                    // アイコン
                    string textureName = StageUtil.GetRewardIconTexturePath(
                            (int)(resultTemp._openList[i].category),
                            (int)(resultTemp._openList[i].value));
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(textureName);
                }
            }


            // ライブ報酬詳細
            WorkLiveDetailData.LiveDetailData liveDetail = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];

            List<MasterLiveAchievementReward.RewardInfo[]> scoreRewards = liveDetail.GetMasterRewardList(MasterLiveAchievementReward.CATEGORY_DECLARATION_1);
            List<MasterLiveAchievementReward.RewardInfo[]> comboRewards = liveDetail.GetMasterRewardList(MasterLiveAchievementReward.CATEGORY_DECLARATION_2);
            List<MasterLiveAchievementReward.RewardInfo[]> clearNumberRewards = liveDetail.GetMasterRewardList(MasterLiveAchievementReward.CATEGORY_DECLARATION_3);

            AddTextureItemReward(scoreRewards);
            AddTextureItemReward(comboRewards);
            AddTextureItemReward(clearNumberRewards);


            // アタポンストーリー
            MasterStoryDetail storyDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
            if (_animeType == eAnimeType.Atapon)
            {
                for (int i = 0; i < resultTemp._getAtaponPointStepStoryCsvId.Count; ++i)
                {
                    MasterStoryDetail.StoryDetail story = storyDetailData.Get((int)resultTemp._getAtaponPointStepStoryCsvId[i]);

                    // サムネイル
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(
                        string.Format(
                            "Story/Thumbnail/thumbnail_{0:0000000}",
                            story.dialogId
                        )
                    );
                }
            }

            // ADD ROOM新登場カードストーリー
            for (int i = 0; i < resultTemp._getAddRoomStoryId.Count; ++i)
            {
                MasterStoryDetail.StoryDetail story = storyDetailData.Get((int)resultTemp._getAddRoomStoryId[i]);

                // サムネイル
                SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(
                    string.Format(
                        "Story/Thumbnail/thumbnail_{0:0000000}",
                        story.dialogId
                    )
                );
            }

            // Init must run before the scene is started so buttons and popups hold their data when
            // the view appears.
            Init();

            // Scene遷移時の暗幕を解除する際、UISpriteがエラーになってしまうため、
            // 少し遅らせている
            NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart);
        }

        public override void StartViewProcess()
        {
            // ※Layer変更とSortingLayer変更のタイミングがわからないので、無理やりInvisible状態に
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);

            // Guards against restarting the sequence if the view is started again after it already
            // began.
            if (_nowStatus == eAnimeState.Wait)
            {
                ChangeState();
            }

            _isLoadFinish = true;
        }

        // 初期化
        private void Init()
        {
            _nowStatus = eAnimeState.Wait;
            _nowSkipStatus = eSkipState.ByRewardPopup;

            _nowAtaponStoryCount = 0;
            _nowAddRoomStoryCount = 0;

            _scoreTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SCORE_TITLE);
            _comboTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_COMBO_TITLE);
            _clearTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CLEAR_TITLE);

            _scoreRewardButton.Init();
            _comboRewardButton.Init();
            _clearNumberRewardButton.Init();

            _popupManager.Init();

            _popupManager._finishClosePopup = () => {
                FinishClosePopup();
            };
            // Achievement ranks are 1-based; the buttons take a 0-based index, so rank 1 flags
            // index 0. Categories other than the three known ones only feed the total popup.
            for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count; ++i)
            {
                int Category = (int)(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList[i].achievementType);
                int Rank = (int)(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList[i].achievementRank);
                if (Category == MasterLiveAchievementReward.CATEGORY_DECLARATION_1)
                {
                    _scoreRewardButton.SetAnimeFlag(Rank - 1);

                }
                else if (Category == MasterLiveAchievementReward.CATEGORY_DECLARATION_2)
                {
                    _comboRewardButton.SetAnimeFlag(Rank - 1);
                }
                else if (Category == MasterLiveAchievementReward.CATEGORY_DECLARATION_3)
                {
                    _clearNumberRewardButton.SetAnimeFlag(Rank - 1);
                }
                _popupManager.AddDataTotalRewardPopup(Category, Rank);
            }
            // Built after all entries are added so the total popup sees the full list.
            _popupManager.SetDataTotalRewardPopup();

            _scoreRewardButton.SetIcon();
            _comboRewardButton.SetIcon();
            _clearNumberRewardButton.SetIcon();

            _scoreRewardButton._onFinishAnimation = () => {
                FinishRewardButtonAnimation();
            };
            _comboRewardButton._onFinishAnimation = () => {
                FinishRewardButtonAnimation();
            };
            _clearNumberRewardButton._onFinishAnimation = () => {
                FinishRewardButtonAnimation();
            };
            _scoreRewardButton._onPushButton = (int index) => {
                PushScoreButton(index);
            };
            _comboRewardButton._onPushButton = (int index) => {
                PushComboButton(index);
            };
            _clearNumberRewardButton._onPushButton = (int index) => {
                PushClearNumberButton(index);
            };

            // Reward buttons stay untappable until the whole sequence ends or is skipped to the
            // end.
            _scoreRewardButton.SetEnabled(false);
            _comboRewardButton.SetEnabled(false);
            _clearNumberRewardButton.SetEnabled(false);

            EventDelegate callBack = new EventDelegate(this, "PushNextButton");
            _liveResultNextButton.SetButtonCallBack(callBack);

            EventDelegate animeCallBack = new EventDelegate(this, "FinishButtonAnimation");
            _liveResultNextButton.SetAnimationCallBack(animeCallBack);
        }

        /// <summary>
        /// Touches are ignored until the view has started and while any popup is open, so a tap
        /// that closes a popup is not also taken as a skip.
        /// </summary>
        protected void Update()
        {
            // Set only in StartViewProcess, after loading and Init.
            if (!_isLoadFinish)
            {
                return;
            }
            if (_popupManager.IsOpen())
            {
                return;
            }

            // タッチでスキップ可能
            if (SingletonMonoBehaviour<TouchManager>.instance.IsUp() && _nowSkipStatus != eSkipState.SkipFinish)
            {
                SkipAnimation();
            }
        }

        // 報酬ボタンが押された
        public void PushScoreButton(int index)
        {
            if (_popupManager.IsOpen())
            {
                return;
            }

            _popupManager.SetDataRewardPopup(MasterLiveAchievementReward.CATEGORY_DECLARATION_1, index);
            _popupManager.OpenRewardPopup();
        }

        // 報酬ボタンが押された
        public void PushComboButton(int index)
        {
            if (_popupManager.IsOpen())
            {
                return;
            }

            _popupManager.SetDataRewardPopup(MasterLiveAchievementReward.CATEGORY_DECLARATION_2, index);
            _popupManager.OpenRewardPopup();
        }

        // 報酬ボタンが押された
        public void PushClearNumberButton(int index)
        {
            if (_popupManager.IsOpen())
            {
                return;
            }

            _popupManager.SetDataRewardPopup(MasterLiveAchievementReward.CATEGORY_DECLARATION_3, index);
            _popupManager.OpenRewardPopup();
        }

        // 状態遷移
        int _nowAtaponStoryCount = 0;
        int _nowAddRoomStoryCount = 0;


        /// <summary>
        /// Drives the linear presentation sequence; each call advances one step. Order is slide-in,
        /// score, combo, clear count, total reward popup, release popup, then atapon stories
        /// (atapon only), add-room stories, next button, finish. Returns early while a popup is
        /// open so a popup-close callback is the only thing that resumes it.
        /// </summary>
        private void ChangeState()
        {
            if (_popupManager.IsOpen())
            {
                return;
            }

            switch (_nowStatus)
            {
                case eAnimeState.Wait:
                    {
                        _nowStatus = eAnimeState.SlideIn;

                        _slideAnimeTween.gameObject.SetActive(true);
                        _slideAnimeTween.PlayForward();

                    }
                    break;
                case eAnimeState.SlideIn:
                    {
                        _nowStatus = eAnimeState.ScoreAnime;

                        _scoreRewardButton.PlayAnimation();
                    }
                    break;
                case eAnimeState.ScoreAnime:
                    {
                        _nowStatus = eAnimeState.ComboAnime;

                        _comboRewardButton.PlayAnimation();
                    }
                    break;
                case eAnimeState.ComboAnime:
                    {
                        _nowStatus = eAnimeState.ClearNumberAnime;

                        _clearNumberRewardButton.PlayAnimation();
                    }
                    break;
                case eAnimeState.ClearNumberAnime:
                    {
                        _nowStatus = eAnimeState.PopupAnime;
                        _nowSkipStatus = eSkipState.WaitCloseRewardPopup;

                        _popupManager.OpenTotalRewardPopup();
                    }
                    break;
                case eAnimeState.PopupAnime:
                    {
                        _nowStatus = eAnimeState.ReleasePopupAnime;

                        // With no unlocked rewards this recurses once to fall through to the story
                        // steps in the same call; empty lists chain like this until a step
                        // actually opens something.
                        if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count == 0)
                        {
                            ChangeState();
                        }
                        else
                        {
                            _popupManager.OpenReleaseRewardPopup();
                        }
                    }
                    break;
                case eAnimeState.ReleasePopupAnime:
                    {
                        // Normal results skip the atapon story step entirely and go straight to
                        // add-room stories.
                        switch (_animeType)
                        {
                            case eAnimeType.Normal:
                                {
                                    _nowStatus = eAnimeState.AddRoomPopupAnime;
                                    _nowSkipStatus = eSkipState.WaitCloseAddRoomStoryPopup;

                                    // ADD ROOM登場カードストーリー
                                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0)
                                    {
                                        ChangeState();
                                    }
                                    else
                                    {
                                        _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                                    }
                                }
                                break;
                            case eAnimeType.Atapon:
                                {
                                    _nowStatus = eAnimeState.AtaponStoryPopupAnime;
                                    _nowSkipStatus = eSkipState.WaitCloseAtaponStoryPopup;

                                    // アタポンストーリー
                                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count == 0)
                                    {
                                        ChangeState();
                                    }
                                    else
                                    {
                                        _popupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case eAnimeState.AtaponStoryPopupAnime:
                    {
                        _nowStatus = eAnimeState.AddRoomPopupAnime;
                        _nowSkipStatus = eSkipState.WaitCloseAddRoomStoryPopup;

                        // ADD ROOM登場カードストーリー
                        if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0)
                        {
                            ChangeState();
                        }
                        else
                        {
                            _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                        }
                    }
                    break;
                case eAnimeState.AddRoomPopupAnime:
                    {
                        _nowStatus = eAnimeState.ButtonAnime;
                        _nowSkipStatus = eSkipState.BySkipFinish;

                        _liveResultNextButton.StartAnimation();
                    }
                    break;
                // Reached from the next button's animation callback; only here, or at the final
                // skip, do the reward buttons become tappable and the next button work.
                case eAnimeState.ButtonAnime:
                    {
                        _scoreRewardButton.SetEnabled(true);
                        _comboRewardButton.SetEnabled(true);
                        _clearNumberRewardButton.SetEnabled(true);

                        _nowStatus = eAnimeState.FinishAnime;
                        _nowSkipStatus = eSkipState.SkipFinish;
                    }
                    break;
                default:
                    break;
            }
        }

        // スライドアニメ終了
        private void FinishSlideInAnimation()
        {
            // Started by name so SkipAnimation can stop it by the same name.
            StartCoroutine("DelaySlideAnimeEnd");
        }

        // スライドアニメ終了後の遅延
        private IEnumerator DelaySlideAnimeEnd()
        {
            yield return new WaitForSeconds(SLIDE_ANIME_DELAY_TIME);

            ChangeState();
        }

        // 報酬ボタンアニメ終了
        private void FinishRewardButtonAnimation()
        {
            // All three reward buttons share this callback; it only advances while the track
            // animations are running, so a late or forced finish after the popups start does not
            // skip a step.
            if (_nowStatus <= eAnimeState.ClearNumberAnime)
            {
                ChangeState();
            }
        }

        // ボタンアニメ終了
        private void FinishButtonAnimation()
        {
            ChangeState();
        }

        // アニメスキップ
        private void SkipAnimation()
        {
            // 最後の遅延をとめる
            StopCoroutine("DelaySlideAnimeEnd");

            // First skip: snaps the panel to its slide-in end position and forces all three reward
            // tracks to their final frame, then opens the total popup. The reward button finish
            // callbacks fired by the forced finish do nothing here because _nowStatus is already
            // past ClearNumberAnime.
            if (_nowSkipStatus == eSkipState.ByRewardPopup)
            {
                _nowStatus = eAnimeState.PopupAnime;
                _nowSkipStatus = eSkipState.WaitCloseRewardPopup;

                _slideAnimeTween.enabled = false;
                _slideAnimeTween.gameObject.transform.localPosition = _slideAnimeFinishPosition;
                // Toggling the object active resets it after the tween is disabled mid-flight.
                _slideAnimeTween.gameObject.SetActive(false);
                _slideAnimeTween.gameObject.SetActive(true);

                _scoreRewardButton.ForceFinishAnimation();
                _comboRewardButton.ForceFinishAnimation();
                _clearNumberRewardButton.ForceFinishAnimation();

                _popupManager.OpenTotalRewardPopup();
            }
            else if (_nowSkipStatus == eSkipState.ByReleasePopup)
            {
                _nowStatus = eAnimeState.ReleasePopupAnime;
                if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count == 0)
                {
                    if (_animeType == eAnimeType.Normal)
                    {
                        _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;
                    }
                    else if (_animeType == eAnimeType.Atapon)
                    {
                        _nowSkipStatus = eSkipState.ByAtaponStoryPopup;
                    }

                    SkipAnimation();
                }
                else
                {
                    _nowSkipStatus = eSkipState.WaitCloseReleasePopup;

                    _popupManager.OpenReleaseRewardPopup();
                }
            }
            else if (_nowSkipStatus == eSkipState.ByAtaponStoryPopup)
            {
                _nowStatus = eAnimeState.AtaponStoryPopupAnime;
                if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count == 0)
                {
                    _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;

                    SkipAnimation();
                }
                else
                {
                    _nowSkipStatus = eSkipState.WaitCloseAtaponStoryPopup;

                    _popupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
                }
            }
            else if (_nowSkipStatus == eSkipState.ByAddRoomStoryPopup)
            {
                _nowStatus = eAnimeState.AddRoomPopupAnime;
                if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0)
                {
                    _nowSkipStatus = eSkipState.BySkipFinish;
                    SkipAnimation();
                }
                else
                {
                    _nowSkipStatus = eSkipState.WaitCloseAddRoomStoryPopup;

                    _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                }
            }
            else if (_nowSkipStatus == eSkipState.BySkipFinish)
            {
                _scoreRewardButton.SetEnabled(true);
                _comboRewardButton.SetEnabled(true);
                _clearNumberRewardButton.SetEnabled(true);

                _nowStatus = eAnimeState.FinishAnime;
                _nowSkipStatus = eSkipState.SkipFinish;

                _liveResultNextButton.ForceFinishAnimation();
            }
        }

        // 次のボタンが押された
        private void PushNextButton()
        {
            // The next button does nothing until the sequence has finished, so an early tap cannot
            // leave mid-animation.
            if (_nowStatus == eAnimeState.FinishAnime)
            {
                // Medley plays return to medley top; every other play mode returns to song select.
                if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley)
                {
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top, false);
                }
                else
                {
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select, false);
                }
            }
        }

        /// <summary>
        /// Popup close callback. Each branch sets the skip state to the next By* step so a later
        /// touch resumes from there, then advances. Story popups are shown one per entry: the index
        /// increments on each close and the next popup opens until the index reaches the list count
        /// (e.g. with 3 stories, closes 1 and 2 reopen, close 3 moves on).
        /// </summary>
        private void FinishClosePopup()
        {
            if (_popupManager.OpenType() == LiveResultRewardPopupManager.ePopupType.TotalReward)
            {
                // The total popup's close resumes one frame later rather than directly inside the
                // close callback.
                StartCoroutine("WaitOneFrameFinishPopup");
            }
            else if (_popupManager.OpenType() == LiveResultRewardPopupManager.ePopupType.Release_Reward)
            {
                if (_animeType == eAnimeType.Normal)
                {
                    _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;
                }
                else if (_animeType == eAnimeType.Atapon)
                {
                    _nowSkipStatus = eSkipState.ByAtaponStoryPopup;
                }
                ChangeState();
            }
            else if (_popupManager.OpenType() == LiveResultRewardPopupManager.ePopupType.AtaponStory)
            {
                _nowAtaponStoryCount++;
                if (_nowAtaponStoryCount >= SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count)
                {
                    _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;
                    ChangeState();
                }
                else
                {
                    //スタックオーバーフロー対策
                    StartCoroutine("WaitOneFrameFinishAtaponStoryPopup");
                }
            }
            else if (_popupManager.OpenType() == LiveResultRewardPopupManager.ePopupType.AddRoom)
            {
                _nowAddRoomStoryCount++;
                if (_nowAddRoomStoryCount >= SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count)
                {
                    _nowSkipStatus = eSkipState.BySkipFinish;
                    ChangeState();
                }
                else
                {
                    //スタックオーバーフロー対策
                    StartCoroutine("WaitOneFrameFinishAddRoomStoryPopup");
                }
            }
        }
        //スタックオーバーフロー対策
        private IEnumerator WaitOneFrameFinishPopup()
        {
            yield return null;
            _nowSkipStatus = eSkipState.ByReleasePopup;
            ChangeState();
        }
        private IEnumerator WaitOneFrameFinishAtaponStoryPopup()
        {
            yield return null;
            _popupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
        }
        private IEnumerator WaitOneFrameFinishAddRoomStoryPopup()
        {
            yield return null;
            _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
        }

        public override void PrepareEndView()
        {
            // Moving out of FinishAnime also stops repeated next-button presses from starting a
            // second transition.
            _nowStatus = eAnimeState.NextSceneAnime;

            // Slides the panel back to its start position over the same duration as the slide-in;
            // the view ends only after this tween finishes.
            TweenPosition tweenPos = TweenPosition.Begin(_slideAnimeTween.gameObject, SLIDE_ANIME_TIME, _slideAnimeTween.from);
            tweenPos.SetOnFinished(FinishSceneOutAnime);
            tweenPos.enabled = true;
            tweenPos.PlayForward();

            // 次へボタンアニメ
            _liveResultNextButton.PlaySceneOutAnimation();
        }

        private void FinishSceneOutAnime()
        {
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
        }

        /// <summary>
        /// Back key only closes an open popup; it never leaves the screen, so leaving always goes
        /// through the next button.
        /// </summary>
        public override void OnPushOsBackKey()
        {
            if (_isLoadFinish == false)
            {
                return;
            }
            if (_popupManager.IsOpen())
            {
                _popupManager.Close(true);
                return;
            }
        }
    }
}
