/*
 * Runs the post-live result screen that shows the love (heart) and fan gains of the five unit
 * cards, then any reward, story and next-button steps. AddLoadResource queues card atlases and
 * popup textures. FinishLoad binds those textures and wires per-card callbacks in Init.
 * StartViewProcess then either jumps straight to the finished state or starts the staged sequence.
 * The sequence is a state machine: ChangeState advances _nowStatus, each card reports back through
 * callbacks, and _finishAnimeCount tallies those reports until all five arrive. A tap in Update
 * calls SkipAnimation, which follows the parallel _nowSkipStatus ladder to fast-forward the same
 * steps, and open popups hold both until FinishPopupClose resumes them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    public class LiveResultHeart : LiveResultViewBase
    {
        /// <summary>
        /// Steps of the staged sequence held in _nowStatus. ChangeState walks them in its own order
        /// (FanPlateAnime, then FanBonusAnime, then FanTextAnime), which differs from the declared
        /// order. FinishFanBonusAnimation compares these values numerically, so reordering the
        /// members changes its behavior.
        /// </summary>
        private enum eAnimeState
        {
            Wait,
            SlideIn,
            CharaTextAnime,
            FanPlateAnime,
            FanTextAnime,
            FanBonusAnime,
            ReleasePopup,
            AtaponStoryPopupAnime,
            AddRoomStoryPopupAnime,
            ButtonAnime,
            FinishAnime,
            NextSceneAnime,
        }

        /// <summary>
        /// Which result flow to follow, chosen in AddLoadResource from the stored result type.
        /// Medley results share the Atapon flow, and the two tour values never open the
        /// reward-release popup.
        /// </summary>
        private enum eAnimeType
        {
            Normal,
            Atapon,
            TourBreak,
            TourEnd
        }
        /// <summary>
        /// Where the next tap-to-skip jumps. SkipAnimation has cases only for the By... values, so
        /// a tap in a WaitClose... state does nothing. Update stops passing taps on at all once
        /// SkipFinish is reached.
        /// </summary>
        private enum eSkipState
        {
            ByHeartMax,
            ByReleasePopup,
            WaitCloseReleasePopup,
            ByAtaponStoryPopup,
            WaitCloseAtaponStoryPopup,
            ByAddRoomStoryPopup,
            WaitCloseAddRoomStoryPopup,
            ByFinish,
            SkipFinish
        }

        /// <summary>
        /// Duration of the whole-view exit tween and the total-heart tween in PrepareEndView.
        /// </summary>
        private const float MOVE_ANIME_TIME = 0.3f;
        /// <summary>
        /// Pause that DelayAnimation inserts between phases before it calls ChangeState.
        /// </summary>
        private const float DELAY_ANIME_TIME = 0.3f;

        /// <summary>
        /// Fade-out time passed whenever the looping count-up sound effect is started.
        /// </summary>
        private const float SE_FADE_TIME = 0.3f;

        /// <summary>
        /// Card atlas bundle name. The id is zero-padded to six digits, so card id 1234 gives
        /// card_001234_s.unity3d.
        /// </summary>
        private const string ASSET_CARD_ATLAS = "card_{0:000000}_s.unity3d";
        private const string ASSET_CHARA_BASE_ATLAS = "chara_{0:000}_{1:00}_base.unity3d";

        /// <summary>
        /// Length of the list slide-in. Both curves end here, so evaluating them at ANIME_TIME
        /// gives the resting position and full opacity.
        /// </summary>
        private const float ANIME_TIME = 0.25f;
        private const float BOUNCE_TIME = 0.2f;

        private const StaticText.TextId STATIC_TEXT_TOTAL_HEART = StaticText.TextId.LiveResult0019;


        private eAnimeState _nowStatus = eAnimeState.Wait;
        private int _finishAnimeCount = 0;
        /// <summary>
        /// Number of per-card completion callbacks received in the current phase. ChangeState
        /// zeroes it, and a phase ends when it reaches 5, one per card.
        /// </summary>
        private eSkipState _nowSkipStatus = eSkipState.ByHeartMax;
        private bool _isLoadFinish = false;
        /// <summary>
        /// True while one card's heart-max or heart-half animation plays. During that time the
        /// other cards are paused and further requests go into _heartWaitList. Update also skips
        /// all tap and text processing.
        /// </summary>
        private bool _isPlayingHeartMaxAnimation = false;
        /// <summary>
        /// Cards that still owe a heart-max or heart-half animation, sorted in Init. Only
        /// SkipAnimation reads it, to replay those animations in order.
        /// </summary>
        private List<LiveResultHeartChara> _heartAnimeList = null;
        /// <summary>
        /// First-in-first-out queue of card slot indexes whose special heart animation must wait
        /// for the current one to end.
        /// </summary>
        private List<int> _heartWaitList = null;
        private int _nowAnimationIndex;
        /// <summary>
        /// While true, Update advances _listAnimeTimer and repositions the list each frame.
        /// </summary>
        private bool _listAnimeFlag = false;
        private Transform _listTransform;
        private float _listAnimeTimer = 0;
        /// <summary>
        /// Vertical offset of the list over time. It starts 15 units low, overshoots to +5 at 0.2 s
        /// and settles at 0 at 0.25 s, which gives a small bounce.
        /// </summary>
        private AnimationCurve _listAnimeCurve = new AnimationCurve(
            new Keyframe(0,  -15),
            new Keyframe(BOUNCE_TIME, 5),
            new Keyframe(ANIME_TIME, 0)
            );
        /// <summary>
        /// Opacity of the list over the slide-in, rising from half to full.
        /// </summary>
        private AnimationCurve _listAlphaAnimeCurve = new AnimationCurve(
            new Keyframe(0, 0.5f),
            new Keyframe(ANIME_TIME, 1)
            );

        private LiveResultHeartTutorial _tutorialClass = null;
        /// <summary>
        /// Handles of the looping count-up sound, -1 until one is started. They are kept so that
        /// the matching StopSe call can end the loop.
        /// </summary>
        private int _heartPointSeId = -1;
        private int _fanSeId = -1;
        
        private eAnimeType _animeType = eAnimeType.Normal;
        /// <summary>
        /// Checked in the ByHeartMax skip to snap the list into place. Init sets it to true, and
        /// nothing in this class clears it.
        /// </summary>
        private bool _skipFirstFlag = true;

        /// <summary>
        /// Index of the next story popup of each kind. FinishPopupClose advances them and compares
        /// them against the counts of the result lists.
        /// </summary>
        private int _nowAtaponStoryCount = 0;
        private int _nowAddRoomStoryCount = 0;

        [SerializeField]
        private UILabel _totalLoveText = null;
        [SerializeField]
        private GameObject _loveCampaignBonusObject = null;
        [SerializeField]
        private UIWidget _charaListParent = null;
        [SerializeField]
        private List<LiveResultHeartChara> _charaList = null;
        [SerializeField]
        private LiveResultNextButton _liveResultNextButton = null;
        [SerializeField]
        private LiveResultHeartPopupManager _popupManager = null;
        [SerializeField]
        private TweenPosition _ObjectTweenPosition = null;
        [SerializeField]
        private TweenPosition _totalHeartTweenPosition = null;
        [SerializeField]
        private GameObject _tutorialObject = null;
        [SerializeField]
        private GameObject _heartObject = null;
        [SerializeField]
        private GameObject _fanObject = null;
        [SerializeField]
        private UIAnchor _centerAnchor = null;
        [SerializeField]
        private UIAnchor _downAnchor = null;
        [SerializeField]
        private UIAnchor _upAnchor = null;

        private void Awake()
        {
            // Points the three layout anchors at the scene's main camera so they position
            // themselves against it.
            _centerAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
            _downAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
            _upAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
        }

        public override void AddLoadResource()
        {
            TempData.LiveResultTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

            // Resets per-load state. _isLoadFinish stays false until StartViewProcess, which keeps
            // Update and the back key inactive while assets load.
            _animeType = eAnimeType.Normal;
            _isLoadFinish = false;
            _liveResultNextButton.Init();
            
            // Maps the stored result type to a flow; any result type not listed here keeps Normal.
            switch ((TempData.LiveResultTempData.eResultType)(int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType)
            {
                case TempData.LiveResultTempData.eResultType.Atapon:
                case TempData.LiveResultTempData.eResultType.Medley:
                    _animeType = eAnimeType.Atapon;
                    break;
                case TempData.LiveResultTempData.eResultType.TourBreak:
                    _animeType = eAnimeType.TourBreak;
                    break;
                case TempData.LiveResultTempData.eResultType.TourEnd:
                    _animeType = eAnimeType.TourEnd;
                    break;
            }


            //heart
            _totalLoveText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0019),tempData._addLove);
            // Hidden until the Wait to SlideIn transition, or a skip, shows it.
            _totalHeartTweenPosition.gameObject.SetActive(false);

            //キャンペーン
            _loveCampaignBonusObject.SetActive(false);
            // The bonus marker is shown if at least one campaign in the result is of the
            // LiveLoveUp type; other campaign types leave it hidden.
            for (int i = 0; i < tempData._campaignList.Count; i++)
            {
                if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCampaign.Get(tempData._campaignList[i]).type == (int)MasterCampaign.eCampaignType.LiveLoveUp)
                {
                    _loveCampaignBonusObject.SetActive(true);
                }
            }

            // The list starts hidden so that ChangeState can reveal it together with the slide-in.
            _charaListParent.gameObject.SetActive(false);
            _listTransform = _charaListParent.transform;
            // The layout assumes exactly five cards: _charaList and the unit card array must each
            // hold at least five entries.
            for (int i = 0; i < 5; i++)
            {
                _charaList[i].Init();
            }

            TempData.LiveResultTempData resultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            for (int i = 0; i < 5; i++)
            {
                WorkCardData.CardData card_data = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[i];
                // Requests one small card atlas per unit slot.
                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format(ASSET_CARD_ATLAS, card_data.GetCardId()));
            }

            //ポップアップ
            if (resultTempData._achievementRewardList.Count == 0)
            {
                // Reward icon and story thumbnail bundles are needed only when there are no
                // achievement rewards. This matches the conditions under which ChangeState and
                // SkipAnimation open these popups, and FinishLoad repeats the same tests to bind
                // the textures.
                for (int i = 0; i < resultTempData._openList.Count; i++)
                {
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(StageUtil.GetRewardIconAssetBundlePath(resultTempData._openList[i].category, resultTempData._openList[i].value, 0, false));
                }
                MasterStoryDetail masterStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
                if (_animeType == eAnimeType.Atapon)
                {
                    // Atapon story thumbnails. D7 pads the dialog id to seven digits, so dialog 42
                    // gives story_thumbnail_0000042.unity3d.
                    for (int i = 0; i < resultTempData._getAtaponPointStepStoryCsvId.Count; i++)
                    {
                        MasterStoryDetail.StoryDetail data = masterStoryDetail.Get(resultTempData._getAtaponPointStepStoryCsvId[i]);
                        SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("story_thumbnail_{0:D7}.unity3d", data.dialogId));
                    }
                }
                // Room-add story thumbnails load for every flow type, because the ReleasePopup
                // step can open that popup in Normal and tour flows as well.
                for (int i = 0; i < resultTempData._getAddRoomStoryId.Count; i++)
                {
                    MasterStoryDetail.StoryDetail data = masterStoryDetail.Get(resultTempData._getAddRoomStoryId[i]);
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("story_thumbnail_{0:D7}.unity3d", data.dialogId));
                }
            }

            // Queued in every case. LoadData is called last, after all the requests above have
            // been added.
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_lir_poptitleshinaidomax_00.unity3d");
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.LoadData();
        }
        public override void FinishLoad()
        {
            TempData.LiveResultTempData resultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            if (resultTempData._achievementRewardList.Count == 0)
            {
                for (int i = 0; i < resultTempData._openList.Count; i++)
                {
                    // Binds each texture loaded in AddLoadResource by the matching path. These
                    // conditions must stay in step with AddLoadResource, or a popup would look for
                    // a texture that was never loaded.
                    string texture_path = StageUtil.GetRewardIconTexturePath(resultTempData._openList[i].category, resultTempData._openList[i].value, 0, false);
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(texture_path);
                }
                MasterStoryDetail masterStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
                if (_animeType == eAnimeType.Atapon)
                {
                    for (int i = 0; i < resultTempData._getAtaponPointStepStoryCsvId.Count; i++)
                    {
                        MasterStoryDetail.StoryDetail data = masterStoryDetail.Get(resultTempData._getAtaponPointStepStoryCsvId[i]);
                        // The texture name uses the same seven-digit padding as the bundle name,
                        // so dialog 42 maps to Story/Thumbnail/thumbnail_0000042.
                        SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(string.Format("Story/Thumbnail/thumbnail_{0:0000000}", data.dialogId));
                    }
                }
                for (int i = 0; i < resultTempData._getAddRoomStoryId.Count; i++)
                {
                    MasterStoryDetail.StoryDetail data = masterStoryDetail.Get(resultTempData._getAddRoomStoryId[i]);
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(string.Format("Story/Thumbnail/thumbnail_{0:0000000}", data.dialogId));
                }
            }

            // Init runs only after the textures are bound, since it sets up the cards and popups
            // from the loaded result data.
            Init();

            // Gives the view half a second before the scene manager is told it may start.
            NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart);
        }

        public override void StartViewProcess()
        {
            // Deactivating and then reactivating the object restarts its enable cycle before the
            // sequence begins.
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            // When the skip flag is set, the view opens directly in its finished state. Otherwise
            // the sequence starts only from Wait, so a repeated call does not restart it midway.
            if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip)
            {
                ForceSkipAnimation();
            }
            else
            {
                if (_nowStatus == eAnimeState.Wait)
                {
                    ChangeState();
                }
            }
            // Set after the state change, so Update and the back key begin responding only once
            // the view is running.
            _isLoadFinish = true;
        }


        private void Init()
        {
            //チュートリアル
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
               // Tutorial mode 1 highlights the heart area and mode 2 the fan area. In other modes
               // _tutorialClass stays null, and the tutorial branches later run only in the
               // matching mode.
               GameObject tutorialObject =  GameObject.Instantiate(_tutorialObject);
               tutorialObject.transform.parent = gameObject.transform;
               tutorialObject.transform.localScale = Vector3.one;
               _tutorialClass = tutorialObject.GetComponent<LiveResultHeartTutorial>();
               _tutorialClass.Init();
               _tutorialClass.SetStep1Object(_heartObject);
            }
            else if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
            {
                GameObject tutorialObject = GameObject.Instantiate(_tutorialObject);
                tutorialObject.transform.parent = gameObject.transform;
                tutorialObject.transform.localScale = Vector3.one;
                _tutorialClass = tutorialObject.GetComponent<LiveResultHeartTutorial>();
                _tutorialClass.Init();
                _tutorialClass.SetStep2Object(_fanObject);
            }

            // Every counter, flag and queue is reset here, so the sequence always starts from Wait
            // with empty queues.
            _nowStatus = eAnimeState.Wait;
            _nowSkipStatus = eSkipState.ByHeartMax;
            _heartAnimeList = new List<LiveResultHeartChara>();
            _heartWaitList = new List<int>();
            _isPlayingHeartMaxAnimation = false;
            _skipFirstFlag = true;
            _listAnimeFlag = false;
            _listAnimeTimer = 0;
            _finishAnimeCount = 0;
            _nowAnimationIndex = 0;

            _nowAtaponStoryCount = 0;
            _nowAddRoomStoryCount = 0;

            

            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

            // Counts how many of the five cards share each character id. For example, two cards of
            // the same character both receive 2 as the count passed to SetData.
            Dictionary<int, int> charaCount = new Dictionary<int,int>();
            for (int i = 0; i < 5; ++i)
            {
                if (charaCount.ContainsKey((int)tempData._unitCardData[i].GetCharaId()))
                {
                    charaCount[(int)tempData._unitCardData[i].GetCharaId()]++;
                }
                else
                {
                    charaCount.Add((int)tempData._unitCardData[i].GetCharaId(), 1);
                }
            }


            // Each card gets its slot index and callbacks that route back to this class. The index
            // the callbacks forward is whatever the card passes in.
            for (int i = 0; i < 5; i++)
            {
                _charaList[i].index = i;
                _charaList[i].SetData(tempData._unitCardData[i], charaCount[(int)tempData._unitCardData[i].GetCharaId()]);
                _charaList[i]._heartTextAnimeCallBack = (int index)=>
                {
                    FinishHeartTextAnimation(index);
                };
                _charaList[i]._heartMaxAnimeCallBack = (int index) =>
                {
                    OpenPopup(index);
                };
                _charaList[i]._fanPlateAnimeCallBack = () =>
                {
                    FinishFanPlateAnimation();
                };
                _charaList[i]._fanTextAnimeCallBack = () =>
                {
                    FinishFanTextAnimation();
                };
                _charaList[i]._heartHalfAnimeStartCallBack = (int index) =>
                {
                    PlayHeartHalfAnimation(index);
                };
                _charaList[i]._heartHalfAnimeCallBack = (int index) =>
                {
                    FinishHeartHalfAnimation(index);
                };
                _charaList[i]._fanBonusAnimeCallBack = () =>
                {
                    FinishFanBonusAnimation();
                };

                // Only cards reaching heart max for the first time, or whose half-heart animation
                // has not finished, go into _heartAnimeList for SkipAnimation to replay.
                if(_charaList[i].firstHeartMaxFlag || _charaList[i].halfHeartAnimeFinishFlag == false)
                {
                    _heartAnimeList.Add(_charaList[i]);
                }
            }

            // Sorts by ascending love gain (afterLove minus beforeLove), with ties broken by slot
            // index. Gains of 20 and 10 put the 10 first; two gains of 10 at slots 3 and 1 put
            // slot 1 first.
            _heartAnimeList.Sort((LiveResultHeartChara x, LiveResultHeartChara y)=>{
                if (x.loveData.afterLove - x.loveData.beforeLove < y.loveData.afterLove - y.loveData.beforeLove)
                {
                    return -1;
                }
                else if (x.loveData.afterLove - x.loveData.beforeLove == y.loveData.afterLove - y.loveData.beforeLove && x.index < y.index)
                {
                    return -1;
                }
                if (x.index == y.index)
                {
                    return 0;
                }
                return 1;
            });

            // Every popup's OK button goes through FinishPopupClose, which picks the next step
            // from the popup's type.
            _popupManager.Init(true);
            _popupManager._pushOKButton = () =>
            {
                FinishPopupClose();
            };

            //callbackの設定
            EventDelegate buttonEventDelegate = new EventDelegate(this, "PushNextButton");
            // The next button calls these methods by name, so renaming PushNextButton or
            // FinishButtonAnimation breaks the binding without a compile error.
            _liveResultNextButton.SetButtonCallBack(buttonEventDelegate);
            EventDelegate buttonAnimeEventDelegate = new EventDelegate(this, "FinishButtonAnimation");
            _liveResultNextButton.SetAnimationCallBack(buttonAnimeEventDelegate);
        }

        private void Update()
        {
            // Nothing advances while a special heart animation plays, before the view starts, or
            // while a popup is open. Taps during those times are not treated as skips.
            if (_isPlayingHeartMaxAnimation || _isLoadFinish == false || _popupManager.IsOpen()) return;

            // A touch release performs one skip step and ends this frame's work; text and list
            // updates resume on the next frame.
            if (SingletonMonoBehaviour<TouchManager>.instance.IsUp() && _nowSkipStatus != eSkipState.SkipFinish)
            {
                SkipAnimation();
                return;
            }

            for (int i = 0; i < 5; i++)
            {
                _charaList[i].TextUpdate();
            }

            // Timer-driven slide-in. At 60 fps the timer passes 0.25 s on about the 15th frame,
            // which snaps the list to its end pose and schedules the next phase.
            if(_listAnimeFlag)
            {
                _listAnimeTimer += Time.deltaTime;
                if(_listAnimeTimer >= ANIME_TIME)
                {
                    _listAnimeTimer = 0;
                    FinishCharaSlideInAnimation();
                }
                else
                {
                    SetCharaListAnimePosition(_listAnimeTimer);
                }
            }
        }

    

        //状態管理-----------------------------------------------------

        private void ChangeState()
        {
            // Each phase counts its own five completions, so the counter is cleared on every
            // transition, including recursive ones.
            _finishAnimeCount = 0;
            switch (_nowStatus)
            {
            // Starting the slide-in only sets a flag; Update performs the motion and then calls
            // FinishCharaSlideInAnimation.
            case eAnimeState.Wait:
                _nowStatus = eAnimeState.SlideIn;
                _listAnimeFlag = true;
                _charaListParent.gameObject.SetActive(true);
                _totalHeartTweenPosition.gameObject.SetActive(true);
                break;
            case eAnimeState.SlideIn:
                _nowStatus = eAnimeState.CharaTextAnime;
                // The count-up loop runs while the hearts count. The heart-animation handlers stop
                // and restart it around each special animation.
                _heartPointSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
                for (int i = 0; i < 5; i++)
                {
                    _charaList[i].PlayHeartTextAnimation();
                }
                break;
            case eAnimeState.CharaTextAnime:
                _nowStatus = eAnimeState.FanPlateAnime;
                // From here a tap skips to the reward step instead of the heart step.
                _nowSkipStatus = eSkipState.ByReleasePopup;
                for (int i = 0; i < 5; i++)
                {
                    // Resumes any paused cards and writes the final heart values before the fan
                    // plates animate.
                    _charaList[i].Resume();
                    _charaList[i].AddHeartText();
                    _charaList[i].PlayFanPlateAnimation();
                }
                break;
            case eAnimeState.FanPlateAnime:
                _nowStatus = eAnimeState.FanBonusAnime;
                for (int i = 0; i < 5; i++)
                {
                    _charaList[i].PlayFanBonusAnimation();
                }
                break;
            case eAnimeState.FanBonusAnime:
                _nowStatus = eAnimeState.FanTextAnime;
                _fanSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
                for (int i = 0; i < 5; i++)
                {
                    _charaList[i].PlayFanTextAnimation();
                }
                break;
            case eAnimeState.FanTextAnime:
                for (int i = 0; i < 5; i++)
                {
                    _charaList[i].AddFanText();
                }

                // Reward-release step. ByFinish is the default skip target, replaced by the Atapon
                // story step only in the Atapon flow without achievement rewards.
                _nowStatus = eAnimeState.ReleasePopup;
                _nowSkipStatus = eSkipState.ByFinish;
                //報酬開放ポップアップを表示する
                if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count == 0)
                {
                    if (_animeType == eAnimeType.Atapon)
                    {
                        _nowSkipStatus = eSkipState.ByAtaponStoryPopup;
                    }

                    // With nothing to release, or in the tour flows, this recurses straight into
                    // the ReleasePopup case. Otherwise the popup's OK leads back to it through
                    // FinishPopupClose.
                    if (_animeType == eAnimeType.TourBreak || _animeType == eAnimeType.TourEnd || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count == 0)
                    {
                        ChangeState();
                    }
                    else
                    {
                        _popupManager.OpenReleaseRewardPopup();
                    }
                }
                else
                {
                    // With achievement rewards this view opens none of its popups, and
                    // PushNextButton later sends the player to the reward view.
                    ChangeState();
                }


                break;
            case eAnimeState.ReleasePopup:
                _nowStatus = eAnimeState.ButtonAnime;
                // Tutorial mode 2 ends the sequence here and hands over to the tutorial, skipping
                // the button animation and the story popups.
                if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
                {
                    _nowStatus = eAnimeState.FinishAnime;
                    _nowSkipStatus = eSkipState.SkipFinish;
                    _tutorialClass.StartTutorial();
                }
                else
                {
                    switch (_animeType)
                    {
                        default:
                        case eAnimeType.Normal:
                        case eAnimeType.TourBreak:
                        case eAnimeType.TourEnd:
                            // Room-add stories are shown one at a time, starting at
                            // _nowAddRoomStoryCount. Otherwise the next button animates, and its
                            // callback calls ChangeState from ButtonAnime.
                            if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0 || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count > 0)
                            {
                                _liveResultNextButton.StartAnimation();
                            }
                            else
                            {
                                _nowStatus = eAnimeState.AddRoomStoryPopupAnime;
                                _nowSkipStatus = eSkipState.WaitCloseAddRoomStoryPopup;
                                _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                            }
                            break;
                        case eAnimeType.Atapon:
                            _nowStatus = eAnimeState.AtaponStoryPopupAnime;
                            _nowSkipStatus = eSkipState.WaitCloseAtaponStoryPopup;
                            // With no Atapon stories, the recursive call goes straight on to the
                            // room-add story check in the next case.
                            if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count == 0 || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count > 0)
                            {
                                ChangeState();
                            }
                            else
                            {
                                _popupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
                            }
                            break;
                    }
                }
               
                break;
            case eAnimeState.AtaponStoryPopupAnime:
                _nowStatus = eAnimeState.AddRoomStoryPopupAnime;
                _nowSkipStatus = eSkipState.WaitCloseAddRoomStoryPopup;

                if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0 || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count > 0)
                {
                    ChangeState();
                }
                else
                {
                    _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                }
                break;
            case eAnimeState.AddRoomStoryPopupAnime:
                _nowStatus = eAnimeState.ButtonAnime;
                _nowSkipStatus = eSkipState.ByFinish;
                _liveResultNextButton.StartAnimation();
                break;
            case eAnimeState.ButtonAnime:
                // Final state. PushNextButton acts only here, and taps are no longer processed.
                _nowStatus = eAnimeState.FinishAnime;
                _nowSkipStatus = eSkipState.SkipFinish;
                break;
            }
        }

        /// <summary>
        /// Snaps the list to its exact end pose, because the last timer value can pass 0.25 s. It
        /// then waits DELAY_ANIME_TIME before the heart count-up starts.
        /// </summary>
        private void FinishCharaSlideInAnimation()
        {
            _listAnimeFlag = false;
            SetCharaListAnimePosition(ANIME_TIME);
            StartCoroutine("DelayAnimation");
        }

        /// <summary>
        /// Called by each card when its heart count-up ends. Cards reaching heart max for the first
        /// time are not counted here; their count comes later from FinishHeartMaxAnimation after
        /// the popup closes. So the phase cannot end until every max popup has closed.
        /// </summary>
        private void FinishHeartTextAnimation(int index)
        {
            // After a skip the completions are only tallied, and no heart-max animation is started
            // from here.
            if(_nowSkipStatus != eSkipState.ByHeartMax)
            {
                _finishAnimeCount++;
                return;
            }

            if(_charaList[index].firstHeartMaxFlag)
            {
                SingletonMonoBehaviour<AudioManager>.instance.StopSe(_heartPointSeId);
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Loveup);

                // Only one special animation plays at a time; later requests queue in arrival
                // order.
                if(_isPlayingHeartMaxAnimation)
                {
                    _heartWaitList.Add(index);
                }
                else
                {
                    _isPlayingHeartMaxAnimation = true;
                    _charaList[index].PlayHeartMaxAnimation();
                    // Cards after the playing one get a final text update before all five pause,
                    // so their displayed values are current while paused.
                    for (int i = 0; i < 5; i++)
                    {
                        if(i > index)
                        {
                            _charaList[i].TextUpdate();
                        }
                        _charaList[i].Pause();
                    }
                }
            }
            else
            {
                // Example: with four ordinary cards and one first-max card, the count reaches 4
                // here, and the fifth increment comes from FinishHeartMaxAnimation.
                _finishAnimeCount++;
                if (_finishAnimeCount >= 5 && !_isPlayingHeartMaxAnimation)
                {
                    SingletonMonoBehaviour<AudioManager>.instance.StopSe(_heartPointSeId);
                    _nowSkipStatus = eSkipState.ByReleasePopup;
                    StartCoroutine("DelayAnimation");
                }
            }
        }

        /// <summary>
        /// Start of a card's half-heart animation. Like the max animation, it stops the count-up
        /// sound and pauses all cards, but it adds nothing to _finishAnimeCount.
        /// </summary>
        private void PlayHeartHalfAnimation(int index)
        {
            if (_isPlayingHeartMaxAnimation)
            {
                _heartWaitList.Add(index);
            }
            else
            {
                _isPlayingHeartMaxAnimation = true;
                SingletonMonoBehaviour<AudioManager>.instance.StopSe(_heartPointSeId);
                _charaList[index].PlayHeartHalfAnimation();
                for (int i = 0; i < 5; i++)
                {
                    if (i > index)
                    {
                        _charaList[i].TextUpdate();
                    }
                    _charaList[i].Pause();
                }
            }
        }

        /// <summary>
        /// End of a half-heart animation. It starts the next queued special animation, or moves on
        /// if all five counts are in, or otherwise resumes counting up.
        /// </summary>
        private void FinishHeartHalfAnimation(int index)
        {
            _isPlayingHeartMaxAnimation = false;

            if (_heartWaitList.Count > 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    // The loop matches the queued index to a slot. A queued card whose half
                    // animation is already done plays its max animation instead.
                    if (i == _heartWaitList[0])
                    {
                        _isPlayingHeartMaxAnimation = true;
                        if (_charaList[i].halfHeartAnimeFinishFlag == false)
                        {
                            _charaList[i].PlayHeartHalfAnimation();
                        }
                        else
                        {
                            _charaList[i].PlayHeartMaxAnimation();
                        }
                        break;
                    }
                }
                // Removed after it starts, so the head of the queue always names the next card to
                // play.
                _heartWaitList.RemoveAt(0);
            }
            else if (_finishAnimeCount >= 5)
            {
                //ポップアップ表示
                SingletonMonoBehaviour<AudioManager>.instance.StopSe(_heartPointSeId);
                _nowSkipStatus = eSkipState.ByReleasePopup;
                StartCoroutine("DelayAnimation");
            }
            else
            {
                _heartPointSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
                for (int i = 0; i < 5; i++)
                {
                    _charaList[i].Resume();
                }
            }
        }

        /// <summary>
        /// Runs when the heart-max popup closes. It adds that card's count, then plays the next
        /// queued special animation, or ends or resumes the phase as FinishHeartHalfAnimation does.
        /// </summary>
        private void FinishHeartMaxAnimation(int index)
        {
            _finishAnimeCount++;
            _isPlayingHeartMaxAnimation = false;

            if (_heartWaitList.Count > 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    if(i == _heartWaitList[0])
                    {
                        _isPlayingHeartMaxAnimation = true;
                        if (_charaList[i].halfHeartAnimeFinishFlag == false)
                        {
                            _charaList[i].PlayHeartHalfAnimation();
                        }
                        else
                        {
                            _charaList[i].PlayHeartMaxAnimation();
                        }
                        break;
                    }
                    // Pauses cards in slots before the queued one as the loop walks toward it.
                    _charaList[i].Pause();
                }
                _heartWaitList.RemoveAt(0);
            }
            else if (_finishAnimeCount >= 5)
            {
                //ポップアップ表示
                if(!_isPlayingHeartMaxAnimation)
                {
                    // Stops the count-up loop and moves to the fan phase after the usual delay.
                    SingletonMonoBehaviour<AudioManager>.instance.StopSe(_heartPointSeId);
                    _nowSkipStatus = eSkipState.ByReleasePopup;
                    StartCoroutine("DelayAnimation");
                }
            }
            else
            {
                _heartPointSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
                for (int i = 0; i < 5; i++)
                {
                    _charaList[i].Resume();
                }
            }
        }

        /// <summary>
        /// Heart-max callback from a card; it opens the popup. Tutorial mode 1 shows the card's own
        /// data with love forced to its maximum. Other modes show the stored card data looked up by
        /// serial id.
        /// </summary>
        private void OpenPopup(int index)
        {
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                _charaList[index].cardData.love = _charaList[index].cardData.GetLoveMax();
                _popupManager.OpenHeartMaxPopup(_charaList[index].cardData);
            }
            else
            {
                WorkCardData.CardData card_data = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_charaList[index].cardData.serialId);
                _popupManager.OpenHeartMaxPopup(card_data);
            }
        }

        /// <summary>
        /// Single handler for every popup's OK. The popup type decides whether to finish a
        /// heart-max step, advance the state machine, or show the next story.
        /// </summary>
        private void FinishPopupClose()
        {
            if (_popupManager.OpenType() == LiveResultHeartPopupManager.ePopupType.Heart_Max)
            {
                //チュートリアルなら
                if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
                {
                    // In tutorial mode 1, closing the max popup finishes every card's heart step
                    // at once and hands over to the tutorial.
                    for (int i = 0; i < 5; i++)
                    {
                        _charaList[i].ForceFinishHeartAnimation();
                        _charaList[i].AddHeartText();
                    }
                    _nowStatus = eAnimeState.FinishAnime;
                    _nowSkipStatus = eSkipState.SkipFinish;
                    _tutorialClass.StartTutorial();
                }
                else
                {
                    FinishHeartMaxAnimation(_nowAnimationIndex);
                }
            }
            else if (_popupManager.OpenType() == LiveResultHeartPopupManager.ePopupType.Release_Reward)
            {
               ChangeState();
            }
            else if (_popupManager.OpenType() == LiveResultHeartPopupManager.ePopupType.Atapon_Story)
            {
                // Shows the stories one by one. With three Atapon stories the count goes 1, 2, 3,
                // and at 3 the sequence moves on.
                _nowAtaponStoryCount++;
                if (_nowAtaponStoryCount >= SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count)
                {
                    _nowSkipStatus = eSkipState.ByFinish;
                    ChangeState();
                }
                else
                {
                    // The next popup opens one frame later through a coroutine, after the closing
                    // popup's frame has passed.
                    StartCoroutine("WaitOneFrameFinishAtaponStoryPopup");
                }
            }
            else if (_popupManager.OpenType() == LiveResultHeartPopupManager.ePopupType.Add_Room_Story)
            {
                _nowAddRoomStoryCount++;
                if (_nowAddRoomStoryCount >= SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count)
                {
                    _nowSkipStatus = eSkipState.ByFinish;
                    ChangeState();
                }
                else
                {
                    StartCoroutine("WaitOneFrameFinishAddRoomStoryPopup");
                }
            }
        }

        /// <summary>
        /// Opens the next Atapon story popup after waiting one frame.
        /// </summary>
        private IEnumerator WaitOneFrameFinishAtaponStoryPopup()
        {
            yield return null;
            _popupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
        }

        /// <summary>
        /// Opens the next room-add story popup after waiting one frame.
        /// </summary>
        private IEnumerator WaitOneFrameFinishAddRoomStoryPopup()
        {
            yield return null;
            _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
        }

        /// <summary>
        /// Per-card completion of the fan plate. After all five, the bonus phase starts after the
        /// usual delay.
        /// </summary>
        private void FinishFanPlateAnimation()
        {
            _finishAnimeCount++;
            if (_finishAnimeCount >= 5)
            {
                StartCoroutine("DelayAnimation");
            }
        }

        /// <summary>
        /// Each card's completion stops the fan count-up sound. After the fifth, the state advances
        /// at once without the delay.
        /// </summary>
        private void FinishFanTextAnimation()
        {
            _finishAnimeCount++;
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_fanSeId);
            if (_finishAnimeCount >= 5)
            {
                ChangeState();
            }
        }

        /// <summary>
        /// Ignored once _nowStatus reaches ReleasePopup. The comparison uses declared order, in
        /// which FanTextAnime comes before FanBonusAnime, so completions that arrive during
        /// FanTextAnime also count.
        /// </summary>
        private void FinishFanBonusAnimation()
        {
            if (_nowStatus <= eAnimeState.FanBonusAnime)
            {
                _finishAnimeCount++;
                if (_finishAnimeCount >= 5)
                {
                    StartCoroutine("DelayAnimation");
                }
            }
        }

        /// <summary>
        /// Called when the next button's intro animation ends; moves ButtonAnime on to FinishAnime.
        /// </summary>
        private void FinishButtonAnimation()
        {
            ChangeState();
        }


        //アニメスキップ-----------------------------

        private void SkipAnimation()
        {
            // Cancels any pending delayed transition, so a timer cannot advance the state after
            // the skip has already moved it.
            StopCoroutine("DelayAnimation");
            switch (_nowSkipStatus)
            {
                case eSkipState.ByHeartMax:
                    // Shows the list and snaps it into place, in case the tap came before or
                    // during the slide-in.
                    if (_skipFirstFlag)
                    {
                        _charaListParent.gameObject.SetActive(true);
                        _totalHeartTweenPosition.gameObject.SetActive(true);
                        _listAnimeFlag = false;
                        SetCharaListAnimePosition(ANIME_TIME);
                    }
                    _nowStatus = eAnimeState.CharaTextAnime;
                    _nowSkipStatus = eSkipState.ByReleasePopup;
                    SingletonMonoBehaviour<AudioManager>.instance.StopSe(_heartPointSeId);
                    bool skipInMaxAnimeFlag = false;
                    // Starts at 5 and subtracts one for each card still owed a heart-max
                    // animation. Two pending max cards leave 3, and FinishHeartMaxAnimation brings
                    // it back to 5 as each popup closes.
                    _finishAnimeCount = 5;
                    for (int i = 0;i < 5;i++)
                    {
                        _charaList[i].ForceFinishHeartAnimation();
                        _charaList[i].AddHeartText();
                        if (_charaList[i].firstHeartMaxFlag && _charaList[i].heartMaxAnimeFinishFlag == false)
                        {
                            _finishAnimeCount--;
                            skipInMaxAnimeFlag = true;
                        }
                        else if (_charaList[i].halfAnimePlayFlag == false && _charaList[i].halfHeartAnimeFinishFlag == false)
                        {
                            skipInMaxAnimeFlag = true;
                        }
                    }

                    if (skipInMaxAnimeFlag)
                    {
                        // Replays the owed animations in _heartAnimeList order, smallest gain
                        // first: the first one plays and the rest queue.
                        for (int i = 0; i < _heartAnimeList.Count; i++)
                        {
                            if((_heartAnimeList[i].firstHeartMaxFlag && _heartAnimeList[i].heartMaxAnimeFinishFlag == false) || (_heartAnimeList[i].halfAnimePlayFlag == false && _heartAnimeList[i].halfHeartAnimeFinishFlag == false))
                            {
                                if(_isPlayingHeartMaxAnimation)
                                {
                                    _heartWaitList.Add(_heartAnimeList[i].index);
                                }
                                else
                                {
                                    _isPlayingHeartMaxAnimation = true;
                                    if (_heartAnimeList[i].halfHeartAnimeFinishFlag == false)
                                    {
                                        _heartAnimeList[i].PlayHeartHalfAnimation();
                                    }
                                    else
                                    {
                                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Loveup);
                                        _heartAnimeList[i].PlayHeartMaxAnimation();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Nothing is owed, so a recursive call skips straight through to the
                        // reward step.
                        SkipAnimation();
                    }
                    break;
                case eSkipState.ByReleasePopup:
                    _nowStatus = eAnimeState.ReleasePopup;
                    _nowSkipStatus = eSkipState.ByFinish;
                     //報酬開放ポップアップを表示する
                    if (_animeType == eAnimeType.Atapon && SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count == 0)
                    {
                        _nowSkipStatus = eSkipState.ByAtaponStoryPopup;
                    }

                    // Stops the fan loop and writes final heart and fan values for all cards.
                    SingletonMonoBehaviour<AudioManager>.instance.StopSe(_fanSeId);
                    for (int i = 0; i < 5; i++)
                    {
                        _charaList[i].AddHeartText();
                        _charaList[i].ForceFinishFanAnimation();
                        _charaList[i].AddFanText();
                    }
                    // In tutorial mode 2 the skip stops here, with ByFinish as the next skip
                    // target.
                    if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
                    {
                        if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count == 0)
                        {
                            if (_animeType == eAnimeType.TourBreak || _animeType == eAnimeType.TourEnd || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count == 0)
                            {
                                SkipAnimation();
                            }
                            else
                            {
                                // The popup's OK goes through FinishPopupClose, which calls
                                // ChangeState from ReleasePopup.
                                _nowSkipStatus = eSkipState.WaitCloseReleasePopup;
                                _popupManager.OpenReleaseRewardPopup();
                            }
                        }
                        else
                        {
                            SkipAnimation();
                        }
                    }
                    break;
                case eSkipState.ByAtaponStoryPopup:
                    _nowStatus = eAnimeState.AtaponStoryPopupAnime;
                    // With no Atapon stories, or with achievement rewards, this recurses to
                    // ByFinish. Otherwise it shows the current story and waits for
                    // FinishPopupClose.
                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count == 0 || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count > 0)
                    {
                        _nowSkipStatus = eSkipState.ByFinish;
                        SkipAnimation();
                    }
                    else
                    {
                        _nowSkipStatus = eSkipState.WaitCloseAtaponStoryPopup;
                        _popupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
                    }
                    break;
                case eSkipState.ByAddRoomStoryPopup:
                    _nowStatus = eAnimeState.AddRoomStoryPopupAnime;
                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0 || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count > 0)
                    {
                        _nowSkipStatus = eSkipState.ByFinish;
                        SkipAnimation();
                    }
                    else
                    {
                        _nowSkipStatus = eSkipState.WaitCloseAddRoomStoryPopup;
                        _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                    }
                    break;
                case eSkipState.ByFinish:
                    // Ends the sequence and shows the next button in its finished state.
                    _nowStatus = eAnimeState.FinishAnime;
                    _nowSkipStatus = eSkipState.SkipFinish;
                    _liveResultNextButton.ForceFinishAnimation();
                    break;
            }
        }

        /// <summary>
        /// Used when the skip flag is set. It jumps every card to its final values and presets the
        /// heart-max and half flags so nothing special replays, then shows the finished next
        /// button.
        /// </summary>
        private void ForceSkipAnimation()
        {
            StopCoroutine("DelayAnimation");
            _charaListParent.gameObject.SetActive(true);
            _totalHeartTweenPosition.gameObject.SetActive(true);
            _listAnimeFlag = false;
            SetCharaListAnimePosition(ANIME_TIME);

            for (int i = 0; i < 5; i++)
            {
                _charaList[i].halfHeartAnimeFinishFlag = true;
                _charaList[i].heartMaxAnimeFinishFlag = true;
                _charaList[i].ForceFinishHeartAnimation();
                _charaList[i].AddHeartText();
                _charaList[i].ForceFinishFanAnimation();
                _charaList[i].AddFanText();
            }
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_heartPointSeId);
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_fanSeId);
            _nowStatus = eAnimeState.FinishAnime;
            _nowSkipStatus = eSkipState.SkipFinish;
            _liveResultNextButton.ForceFinishAnimation();
        }

        /// <summary>
        /// Acts only after the sequence has finished. Tour flows set the skip flag when the tour
        /// result is not flagged yet and then leave for their tour view. Otherwise achievement
        /// rewards lead to the reward view, and all other results go to the medley top or to live
        /// selection.
        /// </summary>
        private void PushNextButton()
        {
            if (_nowStatus == eAnimeState.FinishAnime)
            {
                TempData.LiveResultTempData resultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
                if (_animeType == eAnimeType.TourBreak)
                {
                    var tourData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
                    if (!tourData.isResultFlag)
                    {
                        // Makes a later StartViewProcess on this result data open in the finished
                        // state.
                        resultTempData._isAnimeSkip = true;
                    }
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Break);
                }
                else if (_animeType == eAnimeType.TourEnd)
                {
                    var tourData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
                    if (!tourData.isResultFlag)
                    {
                        resultTempData._isAnimeSkip = true;
                    }
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTitleOutAnimation();
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Tour_Result);
                }
                else if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count > 0)
                {
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Reward);
                }
                else
                {
                    if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley)
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top);
                    }
                    else
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select);
                    }
                }
            }
        }

        /// <summary>
        /// Applies both curves at time t and changes only y and alpha. For example, t = 0 gives y =
        /// -15 and alpha 0.5, and t = 0.25 gives y = 0 and alpha 1.
        /// </summary>
        private void SetCharaListAnimePosition(float time)
        {
            Vector3 newPos = _listTransform.localPosition;
            newPos.y = _listAnimeCurve.Evaluate(time);
            _listTransform.localPosition = newPos;

            Color color = _charaListParent.color;
            color.a = _listAlphaAnimeCurve.Evaluate(time);
            _charaListParent.color = color;
        }

        //次のシーンに移行する-----------------------------------
        public override void PrepareEndView()
        {
            // Exit animation: moves the view out over MOVE_ANIME_TIME and ends the view when that
            // tween finishes. At the same time the total-heart label tweens back to its from
            // position.
            _nowStatus = eAnimeState.NextSceneAnime;
            _ObjectTweenPosition.duration = MOVE_ANIME_TIME;
            _ObjectTweenPosition.SetOnFinished(new EventDelegate.Callback(FinishSceneOutAnime));
            _ObjectTweenPosition.PlayForward();
            TweenPosition tween = TweenPosition.Begin(_totalHeartTweenPosition.gameObject, MOVE_ANIME_TIME, _totalHeartTweenPosition.from);
            tween.enabled = true;
            tween.PlayForward();
            _liveResultNextButton.PlaySceneOutAnimation();
        }

        public override void OnPushOsBackKey()
        {
            // The back key is ignored until the view starts; after that it only closes an open
            // popup and otherwise does nothing.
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

        private void FinishSceneOutAnime()
        {
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
        }

        /// <summary>
        /// Started and stopped by name, so SkipAnimation and ForceSkipAnimation can cancel it
        /// before it fires.
        /// </summary>
        private IEnumerator DelayAnimation()
        {
            yield return new WaitForSeconds(DELAY_ANIME_TIME);
            ChangeState();
        }
    }

}
