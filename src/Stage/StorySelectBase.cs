/*
 * Base screen for the story selection views. It creates the guide character, registers asset
 * bundles to load, loads the story UI atlas, plays the slide-in and slide-out animations, and
 * shows a popup of rewards unlocked by a story just cleared. Start calls Init, which ends in
 * CreateNaviChara; that reaches StartView either at once or through the character's initCallback.
 * StartView, StartViewProcess and FinishLoad run the asset load and LoadStoryAtlas in opposite
 * orders, depending on whether the previous view id lies strictly between 300 and 400. Leaving
 * goes through PrepareEndView and StartSceneOut, but the real end waits until
 * OnCompleteInOutAnimation sees a non-None _nextViewId. State shared between views lives in
 * TempData.storyTemp, whose prevViewId this class both reads and overwrites.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class StorySelectBase : ViewBase
    {
        /// <summary>
        /// Flag values for the difficulties unlocked by a reward entry of type 10; its Value can
        /// combine them, e.g. 6 = Regular | Pro, which adds two live entries to the popup.
        /// </summary>
        public enum difficultyBit
        {
            Debut = 1,
            Regular = 2,
            Pro = 4,
            Master = 8,
        }

        /// <summary>
        /// Passed as the first argument of NaviChara.SetVoice, paired with one of the index
        /// constants below.
        /// </summary>
        private const int _naviCharaVoiceType = 4;
        private const int CHIHIRO_STORY_VOICE_INDEX = 1;
        private const int CHIHIRO_ATTRIBUTE_VOICE_INDEX = 4;
        private const int CHIHIRO_IDOL_VOICE_INDEX = 5;
        private const int CHIHIRO_EVENT_VOICE_INDEX = 6;
        private const int CHIHIRO_EXTRA_VOICE_INDEX = 7;

        /// <summary>
        /// The popup height is this base plus REWARD_ITEM_HEIGHT per visible item, e.g. 3 items
        /// give 200 + 3 * 93 = 479.
        /// </summary>
        private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;    //リリース報酬ポップアップの枠部分の高さ
        /// <summary>
        /// Per visible item, the reward content is shifted up by this many units (3 items give +150
        /// on y). The same value is also passed to SetBaseHeight.
        /// </summary>
        private const int REWARD_ITEM_POS_HEIGHT = 50;
        private const int REWARD_ITEM_HEIGHT = 93;    //リリース報酬ポップアップの報酬1アイテムあたりの高さ

        private const StaticText.TextId STATIC_TITLE_TEXT = StaticText.TextId.Story0054;    //ストーリー解放

        private const int VIEW_CATEGORY_BAND = 100;

        [SerializeField]
        protected StageSceneDefine.eViewId _thisViewId;                                       // 現在のシーンID
        protected NaviChara _naviChara;                                                       // ナビキャラ
        [SerializeField]
        protected GameObject _naviCharaParent;                                                // ナビキャラ親オブジェクト
        [SerializeField]
        private GameObject _naviCharaPrefab;                                                  // ナビキャラプレハブ
        protected Dictionary<StageSceneDefine.eViewId, string> _naviInitialText;              // ナビ初期テキスト
        protected List<string> _assetsList;                                                   // ロードするリスト
        protected List<string> _downloadOnlyAssetList;                                        //ダウンロードだけするAssetBundleのリスト
        protected List<string> _idolThumbnailList;                                            // アイドルサムネイルのリスト
        [SerializeField]
        protected ViewInOutAnime _inOutLeftAnimation;                                         // 左側草？
        [SerializeField]
        protected ViewInOutAnime _inOutRightAnimation;                                        // 右側草？

        protected EventDelegate _delegate;                                                    // コールバック関数
        protected StageSceneDefine.eViewId _nextViewId;                                         // 次のシーンID
        protected WorkStoryData _storyWork;

        [SerializeField]
        private GameObject _popup;
        private Popup _popupClass;

        [SerializeField]
        private GameObject _releaseRewardPopup;
        private LiveResultReleasePopup _releaseRewardPopupClass;
        private int _rewardLiveDetailID = 0;


        /// <summary>
        /// Evaluated once, when the component is constructed, from the screen width at that moment.
        /// The reward popup is parked here until FinishLoadReleaseRewardPopup moves it to
        /// _popupPos.
        /// </summary>
        protected Vector3 POPUP_SCREEN_OUT_POS = new Vector3(Screen.width * 2, 0, 0);    //ポップアップの画面外座標
        private Vector3 _popupPos = Vector3.zero;                                          //ポップアップの初期座標
        private Vector3 _releaseRewardPopupPosition = Vector3.zero;

        protected TutorialTextureManager _tutorialManager = null;
        [SerializeField]
        private GameObject _tutorialManagerPrefab = null;
        [SerializeField]
        protected TutorialTextureView.TutorialId _tutorialId;

        protected bool _isSlideInOutAnimationPlaying = true;    //スライドのアニメーション中か
        /// <summary>
        /// Cleared only for Story_Select_MainCommu in CreateNaviChara; it stops the entrance voice
        /// in OnCompleteInOutAnimation.
        /// </summary>
        protected bool _isNaviVoicePlaying = true;              //ナビキャラの登場ボイスを再生してもいいか
        /// <summary>
        /// Set from CheckStoryClearReward in the atlas callback. While true, the atlas callback
        /// does not start the slide-in and no entrance voice is played, because the popup path
        /// starts the animation itself.
        /// </summary>
        private bool isStoryClearReward = false;                //ストーリー解放中か
        /// <summary>
        /// True while a tutorial opened by OpenTutorial is showing; OnPushOsBackKey ignores the OS
        /// back key until FinishTutorial clears it.
        /// </summary>
        private bool _isTutorial;
        private bool _isAtlasLoadOk;

        //参照
        public bool isAtlasLoadOk { get { return _isAtlasLoadOk; } }

        /// <summary>
        /// Views not handled in CreateNaviChara's switch (for example Story_Select_Idol_Chara) keep
        /// this default story index.
        /// </summary>
        private int _naviCharaVoiceIndex = CHIHIRO_STORY_VOICE_INDEX;


        private void Start()
        {
            // Init is virtual, so a subclass's override runs here; it must reach CreateNaviChara
            // (for example through base.Init) or StartView is never called.
            Init();
        }

        //初期化
        protected virtual void Init()
        {
            // タイトルセットアップ
            SetupTitle();

            // イベントデリゲート生成
            _delegate = new EventDelegate(this, "OnCompleteInOutAnimation");

            // Cached story work data for subclasses; this class itself reads story details through
            // WorkDataManager directly.
            _storyWork = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

            // Both slide animations are set up before the first StartView, which calls
            // SetStartPosition on them.
            if (_inOutLeftAnimation != null) { _inOutLeftAnimation.Init(false, true); }
            if (_inOutRightAnimation != null) { _inOutRightAnimation.Init(false, true); }

            InitTutorialManager();
            // Every view id a subclass uses as _thisViewId must have an entry here, because
            // CreateNaviChara and the atlas callback index this dictionary directly and a missing
            // key throws.
            _naviInitialText = new Dictionary<StageSceneDefine.eViewId, string>();
            _naviInitialText.Add(StageSceneDefine.eViewId.Story_Select, StoryStaticText.GetStaticString(StaticText.TextId.Story0017));
            _naviInitialText.Add(StageSceneDefine.eViewId.Story_Select_MainCommu, StoryStaticText.GetStaticString(StaticText.TextId.Story0017));
            _naviInitialText.Add(StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary, StoryStaticText.GetStaticString(StaticText.TextId.Story0005));
            _naviInitialText.Add(StageSceneDefine.eViewId.Story_Select_Idol_Chara, string.Empty);
            _naviInitialText.Add(StageSceneDefine.eViewId.Story_Select_Idol_Order, string.Empty);
            _naviInitialText.Add(StageSceneDefine.eViewId.Story_Select_Special, StoryStaticText.GetStaticString(StaticText.TextId.Story0032));
            _naviInitialText.Add(StageSceneDefine.eViewId.Story_Select_Extra, StoryStaticText.GetStaticString(StaticText.TextId.Story0077));
            // Runs last in Init because it may call StartView synchronously, and StartView needs
            // the delegate, animations and tutorial manager prepared above.
            CreateNaviChara();

            // Cleared after CreateNaviChara; it becomes true only at the end of the LoadStoryAtlas
            // callback.
            _isAtlasLoadOk = false;
        }

        protected void InitTutorialManager()
        {
            // A manager that exists but is still loading is left alone, so a second call never
            // creates a duplicate child.
            if(_tutorialManager != null && !_tutorialManager.IsLoadEnd()) {
                return;
            }
            
            // Only views whose tutorial maps to a known help id that is not yet finished create
            // the manager; otherwise _tutorialManager stays null and the later null checks skip
            // all tutorial work.
            if(IsTutorialView() == true) {
                if(_tutorialManagerPrefab != null) {
                    _tutorialManager = NGUITools.AddChild(this.gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
                    _tutorialManager.Create();
                }
                _tutorialManager.Init(_tutorialId);
            }
        }

        /// <summary>
        /// Returns true when the first bundle in NaviChara.assetBundleList is not yet held by
        /// StoryResourceController. It assumes that list has at least one entry.
        /// </summary>
        private bool CheckNaviCharaDownload()
        {
            List<string> naviList = NaviChara.assetBundleList;
            return (!StoryResourceController.Instance.ContainsLoadedAssetBundle(naviList[0]));
        }

        //ナビキャラを作成
        public void CreateNaviChara()
        {
            if (_naviCharaPrefab != null)
            {
                // Instantiates the guide prefab and reparents it under _naviCharaParent, keeping
                // its world transform.
                GameObject obj = GameObject.Instantiate(_naviCharaPrefab);
                _naviChara = obj.GetComponent<NaviChara>();
                _naviChara.transform.SetParent(_naviCharaParent.transform);

                // Picks the voice index for this view; MainCommu keeps the previous index but
                // disables the entrance voice instead.
                switch (_thisViewId)
                {
                    case StageSceneDefine.eViewId.Story_Select: _naviCharaVoiceIndex = CHIHIRO_STORY_VOICE_INDEX; break;
                    case StageSceneDefine.eViewId.Story_Select_MainCommu: _isNaviVoicePlaying = false; break;
                    case StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary: _naviCharaVoiceIndex = CHIHIRO_IDOL_VOICE_INDEX; break;
                    case StageSceneDefine.eViewId.Story_Select_Special: _naviCharaVoiceIndex = CHIHIRO_EVENT_VOICE_INDEX; break;
                    case StageSceneDefine.eViewId.Story_Select_Extra: _naviCharaVoiceIndex = CHIHIRO_EXTRA_VOICE_INDEX; break;
                }
                _naviChara.SetVoice(_naviCharaVoiceType, _naviCharaVoiceIndex);

                bool addDownload = CheckNaviCharaDownload();

                // Already-loaded branch: the character initialises right away, and StartView runs
                // from its initCallback rather than being called here.
                if (!addDownload)
                {
                    //まだナビキャラのAssetBundleを読んでいなければ(=初回表示なら)_naviCharaの実体を初期化＆生成
                    //initCallbackにコルーチンの終了時に呼ばれる関数を登録
                    _naviChara.initCallback = StartView;
                    _naviChara.Init();

                    // Throws if _thisViewId was not registered in _naviInitialText during Init.
                    string naviSt = _naviInitialText[_thisViewId];
                    SetNaviText(ref naviSt);
                }
                else
                {
                    //すでに_naviCharaのAssetBundleを読み終わっている場合は実体を初期化するフラグは不要
                    List<string> naviList = NaviChara.assetBundleList;
                    // Not-loaded branch: each guide bundle is queued with the scene loader and
                    // registered with the resource controller. initCallback stays null, which the
                    // LoadStoryAtlas callback uses as its signal to run Init once the load is
                    // done.
                    int count = naviList.Count;
                    StoryResourceController ctrl = StoryResourceController.Instance;
                    for (int i = 0; i < count; i++)
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(naviList[i]);
                        ctrl.AddAssetBundle(naviList[i], 1);
                    }

                    StartView();
                }
            }
            else
            {
                // No guide prefab assigned: the view starts without a guide, and all later guide
                // calls are skipped by _naviChara null checks.
                StartView();
            }
        }

        //ナビテキストを変更
        public void SetNaviText(ref string text)
        {
            _naviChara.SetText(text, 0, 0);
        }


        /// <summary>
        /// Treats the previous view as a story scene only when its id is strictly between 300 and
        /// 400, so 300 and 400 themselves count as outside.
        /// </summary>
        bool CheckStoryScene()
        {
            StageSceneDefine.eViewId prevId = SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId();
            return ((int)prevId > 300 && (int)prevId < 400);
        }

        // シーン開始
        protected virtual void StartView()
        {
            // 移動
            _inOutRightAnimation.SetStartPosition();
            // When the left animation will not slide, it is placed at the world origin instead of
            // its start position, so it appears already in place.
            if (CheckCharaInOut(true)) {
                _inOutLeftAnimation.SetStartPosition();
            } else {
                _inOutLeftAnimation.gameObject.transform.position = Vector3.zero;
            }

            // Coming from another story view skips building a load list here; StartViewProcess
            // then builds it, so the atlas comes first and the load afterwards.
            if (CheckStoryScene()) {
                //ストーリーシーン間の遷移はロードパートのフェードインから再開
                SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
            } else {
                CreateLoadList();
                SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
            }
        }

        /// <summary>
        /// All three lists are recreated on each call so SetupAssetBundleList overrides append to
        /// empty lists. FinishLoad reads _idolThumbnailList and needs this method to have run
        /// first.
        /// </summary>
        private void CreateLoadList()
        {
            _assetsList = new List<string>();
            _downloadOnlyAssetList = new List<string>();
            _idolThumbnailList = new List<string>();

            SetupAssetBundleList();

            //ロードするリソースをマネージャに登録
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResources(_assetsList);
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadDownloadOnryResources(_downloadOnlyAssetList);

            //チュートリアルテクスチャのロード
            if (_tutorialManager != null) { _tutorialManager.StartLoad(); }
        }

        /// <summary>
        /// Second half of the two-way order chosen in StartView: after a story view the load starts
        /// now, otherwise the load has already run and the atlas is loaded next.
        /// </summary>
        public override void StartViewProcess()
        {
            base.StartViewProcess();
            // The footer stays disabled until the slide-in finishes (OnCompleteInOutAnimation) or
            // a tutorial closes (FinishTutorial).
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);

            if (CheckStoryScene())
            {
                CreateLoadList();
                SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
            }
            else
            {
                LoadStoryAtlas();
            }
        }

        /// <summary>
        /// Virtual hook that subclasses extend to add their own bundles to _assetsList,
        /// _downloadOnlyAssetList and _idolThumbnailList.
        /// </summary>
        protected virtual void SetupAssetBundleList()
        {
            StoryResourceController ctrl = StoryResourceController.Instance;
            // The bundle is registered with StoryResourceController only once, but it is added to
            // the scene load list on every call.
            if (!ctrl.ContainsLoadedAssetBundle("atlas_story.unity3d"))
            {
                ctrl.AddAssetBundle("atlas_story.unity3d", 3);
            }
            _assetsList.Add("atlas_story.unity3d");
        }

        /// <summary>
        /// ロードに使用したStoryCommonResourcesを解放
        /// </summary>
        private void ReleaseStoryCommonResources()
        {
            // Reads the destination view; each later check overrides the earlier one, so an id
            // outside 300–399 always ends as type 3 even if it matched a named case.
            StageSceneDefine.eViewId nextScene = SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId();

            //ReleaseStoryCommonResourcesを解放するタイプを選択
            int releaseType = 0;
            //IdolOrderはユニットポップアップを使用するので温存
            if (nextScene == StageSceneDefine.eViewId.Story_Select_Idol_Order)
            {
                releaseType = 1;
            }
            //最初のストーリーで解放開始ならメッセージウィンドウ関連を解放しない
            if (nextScene == StageSceneDefine.eViewId.Story_Anim)
            {
                releaseType = 2;
            }
            //ストーリー関係じゃないならすべてのストーリー共通リソースを解放
            if ((int)nextScene >= 400 || (int)nextScene < 300)
            {
                releaseType = 3;
            }

            // Called from FinishLoadFadeIn, before base.FinishLoadFadeIn runs.
            StoryResourceController.Instance.RemoveAssetBundleList(releaseType);
        }

        //ストーリーアトラスをロード
        private void LoadStoryAtlas()
        {
            string atlasPath = "Atlas/Story/Story";
            // The callback does the work that needs the atlas, in this order: refresh the object,
            // initialise the guide if it is still pending, open any tutorial, check for a story
            // reward, then start the slide-in and flag the atlas as loaded.
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas(
                atlasPath,
                () =>
                {
                    //Footerボタンを更新する為、いったん無効化してから開始する
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);

                    // A null initCallback means CreateNaviChara took its not-yet-loaded branch, so
                    // the guide is initialised here now that its bundles have loaded.
                    if (_naviChara != null && (_naviChara.initCallback == null))
                    {
                        _naviChara.Init();
                        string naviSt = _naviInitialText[_thisViewId];
                        SetNaviText(ref naviSt);
                    }

                    if (_tutorialManager != null)
                    {
                        _tutorialManager.FinishLoad();
                        // The tutorial opens together with the slide-in, which starts unless the
                        // reward popup takes over.
                        OpenTutorial();
                    }

                    // CheckStoryClearReward may already open the reward popup; in that case the
                    // slide-in is started later from the popup flow.
                    isStoryClearReward = CheckStoryClearReward();
                    if (!isStoryClearReward) { StartInOutAnimation(true); }

                    _isAtlasLoadOk = true;
                },
                null, true
            );
        }

        //ロード処理が終わった時
        public override void FinishLoad()
        {
            // Idol thumbnails collected by SetupAssetBundleList are downloaded first, and the same
            // branch as in the empty case runs when the download completes.
            if (_idolThumbnailList.Count > 0)
            {
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroup(
                    _idolThumbnailList,
                    delegate ()
                    {
                        // Mirrors StartViewProcess: after a story view the atlas is loaded only
                        // now, otherwise the load fade-out continues the transition.
                        if (CheckStoryScene())
                        {
                            LoadStoryAtlas();
                        }
                        else
                        {
                            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
                        }
                    }
                    , true, false
                ));
            }
            else
            {
                if (CheckStoryScene())
                {
                    LoadStoryAtlas();
                }
                else
                {
                    SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
                }
            }
        }

        protected virtual void StartInOutAnimation(bool isIn)
        {
            // Stays true until OnCompleteInOutAnimation handles an in-animation; while true, the
            // OS back key is ignored.
            _isSlideInOutAnimationPlaying = true;

            // The work runs after a 0.01 s timer instead of right away.
            NGUISurpport.Timer(this, 0.010f, delegate ()
            {
                // ヘッダータイトルのアニメーション
                SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleInOutAnimation(isIn);

                // The right animation always gets the completion delegate when it exists. The left
                // one gets it only when the right one is missing, so OnCompleteInOutAnimation
                // fires once per animation.
                bool isPlay = StartInOutAnimationRightObjects(isIn);

                bool isPlayLeft = false;

                if (CheckCharaInOut(isIn)) {
                    isPlayLeft = StartInOutAnimationLeftObjects(isIn, !isPlay);
                }

                // If neither side animates, completion is called directly so the view does not
                // stall.
                if (!isPlay && !isPlayLeft)
                {
                    OnCompleteInOutAnimation();
                }

            });
        }

        public override void PrepareEndView()
        {
            // A stored return to IdolGalleryDetail is dropped when leaving for any other view, so
            // a later back press from Story_Select_Idol_Order goes to the syllabary view instead.
            if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.IdolGalleryDetail
                && SingletonMonoBehaviour<TempData>.instance.galleryTempData.returnViewId == StageSceneDefine.eViewId.IdolGalleryDetail)
            {
                SingletonMonoBehaviour<TempData>.instance.galleryTempData.returnViewId = StageSceneDefine.eViewId.None;
            }

            // Only plays the slide-out here; base.PrepareEndView is called from
            // OnCompleteInOutAnimation once the animation ends.
            StartSceneOut(SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId());
        }

        protected override void EndView()
        {
            // Footerのワイド化解除
            if (_thisViewId == StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary)
            {
                // Restores the Normal title bar length that SetupTitle switched to Short for this
                // view.
                SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Normal);
            }

            base.EndView();
        }

        public override void FinishLoadFadeIn()
        {
            ReleaseStoryCommonResources();
            base.FinishLoadFadeIn();
        }

        protected virtual void OnCompleteInOutAnimation()
        {
            // 完了処理
            if ((int)_nextViewId != (int)StageSceneDefine.eViewId.None)
            {
                // Out-animation finished: the base implementation is called directly, because this
                // class's override would start the slide-out again.
                base.PrepareEndView();
            }
            else
            {
                _isSlideInOutAnimationPlaying = false;

                if (_naviChara != null)
                {
                    // The entrance voice is skipped when a reward popup was shown or the view
                    // disabled it.
                    if (!isStoryClearReward && _isNaviVoicePlaying)
                    {
                        _naviChara.PlaySound(NaviChara.eNaviChara.CHIHIRO);
                    }
                }
                SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
            }
        }

        //左側の草アニメーションの有無
        private bool CheckCharaInOut(bool isIn)
        {
            //禁則処理：IdolOrderでは無し
            if (_nextViewId == StageSceneDefine.eViewId.Story_Select_Idol_Order || _thisViewId == StageSceneDefine.eViewId.Story_Select_Idol_Order) {
                // Any move into or out of Story_Select_Idol_Order, or an arrival recorded in
                // storyTemp as coming from it, returns true before the id ranges are looked at.
                return true;
            }

            //禁則処理：IdolOrder経由できた場合、表示しない
            if (SingletonMonoBehaviour<TempData>.instance.storyTemp.prevViewId == StageSceneDefine.eViewId.Story_Select_Idol_Order) {
                return true;
            }

            StageSceneDefine.eViewId prevViewId = SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId();
            StageSceneDefine.eViewId curViewId = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();
            // Checks against the 300–400 story range, with bounds that differ slightly between the
            // cases below.
            if (_nextViewId == StageSceneDefine.eViewId.Story_Select)
            {
                if ((int)prevViewId >= 400 || (int)prevViewId < 300)
                {
                    if ((int)curViewId <= 300 || (int)curViewId > 400)
                    {
                        return true;
                    }
                }
            }

            if ((int)_nextViewId == (int)StageSceneDefine.eViewId.None)
            {
                if ((int)prevViewId >= 400 || (int)prevViewId < 300)
                {
                    return true;
                }
            }

            if (isIn == false)
            {
                if ((int)_nextViewId >= 400 || (int)_nextViewId <= 300)
                {
                    return true;
                }
            }

            if (isIn == true)
            {
                if ((int)prevViewId <= 300 || (int)prevViewId >= 400)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Plays the left animation and, only when isCallback is true, attaches the shared
        /// completion delegate; returns false when no left animation is assigned.
        /// </summary>
        protected bool StartInOutAnimationLeftObjects(bool isIn, bool isCallback = false)
        {
            if (_inOutLeftAnimation != null)
            {
                if (isIn)
                {
                    _inOutLeftAnimation.PlayInAnimation();
                }
                else
                {
                    _inOutLeftAnimation.PlayOutAnimation();
                }

                if (isCallback)
                {
                    if (isIn)
                    {
                        _inOutLeftAnimation.SetInCallBack(_delegate);
                    }
                    else
                    {
                        _inOutLeftAnimation.SetOutCallBack(_delegate);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The right animation always receives the completion delegate; returns false when none is
        /// assigned.
        /// </summary>
        protected bool StartInOutAnimationRightObjects(bool isIn)
        {
            if (_inOutRightAnimation != null)
            {
                if (isIn)
                {
                    _inOutRightAnimation.PlayInAnimation();
                    _inOutRightAnimation.SetInCallBack(_delegate);
                }
                else
                {
                    _inOutRightAnimation.PlayOutAnimation();
                    _inOutRightAnimation.SetOutCallBack(_delegate);
                }
                return true;
            }
            return false;
        }

        protected virtual void StartSceneOut(StageSceneDefine.eViewId nextScene)
        {
            // Must be set before the animation starts, so OnCompleteInOutAnimation and
            // CheckCharaInOut see the outgoing state.
            _nextViewId = nextScene;
            // The next story view reads this through CheckCharaInOut and CheckStoryClearReward.
            SingletonMonoBehaviour<TempData>.instance.storyTemp.prevViewId = _thisViewId;
            StartInOutAnimation(false);

            //ストーリー関係の終了ならストーリーの一時データをリセットする
            if((int)_nextViewId > 400
                || (int)_nextViewId < 300)
            {
                SingletonMonoBehaviour<TempData>.instance.storyTemp.Reset();
            }
        }

        /// <summary>
        /// ストーリー解放したかどうか
        /// </summary>
        private bool CheckStoryClearReward()
        {
            // A reward shows only right after Story_Anim, with a non-zero present count and detail
            // id.
            bool isClearStory = false;

            TempData.StoryTempData data = SingletonMonoBehaviour<TempData>.instance.storyTemp;
            if (data.prevViewId == StageSceneDefine.eViewId.Story_Anim)
            {
                if (data.presentCount != 0 && data.storyDetailId != 0)
                {
                    //ストーリー解放
                    OpenReleaseRewardPopup();
                    isClearStory = true;
                }
                //一度判定したらリセットする
                data.prevViewId = _thisViewId;
            }

            return isClearStory;
        }

        //ーーーーーーーーーーーーーー　リリース報酬ポップアップ　ーーーーーーーーーーーーーー
        private void OnPushCloseButton()
        {
            // Mission rewards are queued before the popup closes; the flag is cleared so they are
            // queued only once.
            CheckMissionReward();
            _popupClass.Close();
        }

        //バナーチェック
        private void CheckMissionReward()
        {
            //ミッションクリア報酬をぶち込む
            if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear == (ObscuredBool)true)
            {
                SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
                SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = (ObscuredBool)false;
            }
        }

        //リリース報酬ポップアップの表示をセットする
        public void CreateReleaseRewardPopup()
        {
            // The popup is parented to this view with unit scale. Its prefab position is saved so
            // FinishLoadReleaseRewardPopup can move it back from the off-screen parking spot.
            GameObject popupObj = GameObject.Instantiate(_popup);
            popupObj.transform.SetParent(this.gameObject.transform);
            popupObj.transform.localScale = Vector3.one;
            _popupClass = popupObj.GetComponent<Popup>();
            _popupPos = popupObj.transform.localPosition;

            _popupClass.SetMaskActive(false);
            _popupClass.SetPosition(POPUP_SCREEN_OUT_POS);    //表示されると見た目が気持ち悪いので画面外に移動しておく

            _popupClass.gameObject.SetActive(true);

            EventDelegate callBackOK = new EventDelegate(this, "OnPushCloseButton");
            _popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callBackOK);
            // OnFinishClose destroys the popup component after closing;
            // OnClickLiveButtonInRewardPopup later replaces this callback.
            _popupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

            GameObject rewardObj = GameObject.Instantiate(_releaseRewardPopup);
            _releaseRewardPopupClass = rewardObj.GetComponent<LiveResultReleasePopup>();

            _releaseRewardPopupClass.Init();

            // REWARD_ITEM_POS_HEIGHT is also the per-item offset applied to the content position
            // in FinishLoadReleaseRewardPopup.
            _releaseRewardPopupClass.SetBaseHeight(REWARD_ITEM_POS_HEIGHT);

            _releaseRewardPopupPosition = rewardObj.transform.localPosition;

            _releaseRewardPopupClass.SetTitleText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TITLE_TEXT));

            // Throws if storyDetailId is not a key of dictionaryDetail; CheckStoryClearReward only
            // comes here with a non-zero id.
            WorkStoryData.StoryDetailData storyDate = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[(int)SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDetailId];
            int num = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount;
            // A present count of zero adds no items, and OpenReleaseRewardPopup then skips showing
            // the popup.
            if (num != 0)
            {
                MasterStoryDetail.StoryRewardData[] rewardData = storyDate.data.rewardData;
                int rewardNum = rewardData.Length;
                for (int i = 0; i < rewardNum; i++)
                {
                    switch ((int)rewardData[i].Type)
                    {
                        case 0: break;
                        // Each difficulty flag in Value adds one live entry. _rewardLiveDetailID
                        // keeps the first one found in order Debut, Regular, Pro, Master, e.g.
                        // Value 12 keeps the Pro detail id.
                        case 10:
                            int bit = (int)rewardData[i].Value;
                            // Reset for each type-10 entry, so when several entries exist the id
                            // comes from the last one.
                            _rewardLiveDetailID = 0;
                            if ((bit & (int)difficultyBit.Debut) == (int)difficultyBit.Debut)
                            {
                                int cutomNum = (int)WorkDataUtil.GetWorkLiveDetailDataFromLiveId((int)rewardData[i].Id, LiveDefine.eLiveDifficulty.Debut).GetId();
                                _releaseRewardPopupClass.AddData(8,
                                    0,
                                    cutomNum, null);
                                _rewardLiveDetailID = cutomNum;
                            }
                            if ((bit & (int)difficultyBit.Regular) == (int)difficultyBit.Regular)
                            {
                                int cutomNum = (int)WorkDataUtil.GetWorkLiveDetailDataFromLiveId((int)rewardData[i].Id, LiveDefine.eLiveDifficulty.Regular).GetId();
                                _releaseRewardPopupClass.AddData(8,
                                    0,
                                    cutomNum, null);
                                if (_rewardLiveDetailID == 0)
                                {
                                    _rewardLiveDetailID = cutomNum;
                                }
                            }
                            if ((bit & (int)difficultyBit.Pro) == (int)difficultyBit.Pro)
                            {
                                int cutomNum = (int)WorkDataUtil.GetWorkLiveDetailDataFromLiveId((int)rewardData[i].Id, LiveDefine.eLiveDifficulty.Pro).GetId();
                                _releaseRewardPopupClass.AddData(8,
                                    0,
                                    cutomNum, null);
                                if (_rewardLiveDetailID == 0)
                                {
                                    _rewardLiveDetailID = cutomNum;
                                }
                            }
                            if ((bit & (int)difficultyBit.Master) == (int)difficultyBit.Master)
                            {
                                int cutomNum = (int)WorkDataUtil.GetWorkLiveDetailDataFromLiveId((int)rewardData[i].Id, LiveDefine.eLiveDifficulty.Master).GetId();
                                _releaseRewardPopupClass.AddData(8,
                                    0,
                                    cutomNum, null);
                                if (_rewardLiveDetailID == 0)
                                {
                                    _rewardLiveDetailID = cutomNum;
                                }
                            }
                            break;
                        // Every other non-zero type is passed through with its own type, value and
                        // id.
                        default: _releaseRewardPopupClass.AddData((int)rewardData[i].Type, (int)rewardData[i].Value, (int)rewardData[i].Id, null); break;
                    }
                }
            }

            // LoadData in OpenReleaseRewardPopup starts the load, and this callback then shows the
            // filled popup.
            _releaseRewardPopupClass._finishLoad = delegate()
            {
                FinishLoadReleaseRewardPopup();
            };

            _popupClass.AddChild(2, rewardObj);

        }

        //ライブ画面に遷移する
        protected void ChangeLiveViewWithDetailId(int liveDetailId)
        {
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // The detail id is always stored. In MV mode the live id is also filled in, and the
            // play mode falls back to normal when MV cannot be played for that live.
            liveTemp._liveDetailId = (ObscuredInt)liveDetailId;
            if (liveTemp.isMV == true)
            {
                MasterLiveDetail.LiveDetail detail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.Get(liveDetailId);
                if (detail != null)
                {
                    liveTemp._liveId = detail.liveDataId;
                    if (SingletonMonoBehaviour<WorkDataManager>.instance.liveData.IsPlayableMVMode((int)detail.liveDataId) == false)
                    {
                        liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
                    }
                }
            }
            // The song filter and sort are reset so the target live is not hidden by earlier
            // settings.
            liveTemp._songFilterType = LiveDefine.eLiveSelectFliterType.All;
            liveTemp._songSortType = LiveDefine.eLiveSelectSortType.Default;
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select);
        }

        //リリース報酬ポップアップからライブ詳細を開く
        private void OnClickLiveButtonInRewardPopup()
        {
            // Replaces the after-closing callback set in CreateReleaseRewardPopup, so closing
            // through this button switches to the live view.
            _popupClass.SetCallbackFuncAfterClosingPopup(() => ChangeLiveViewWithDetailId(_rewardLiveDetailID));
            _popupClass.Close();
        }

        //リリース報酬ポップアップの報酬を表示する
        private void FinishLoadReleaseRewardPopup()
        {
            // A second Live button appears only when a type-10 reward set a detail id; otherwise
            // the popup has just a Close button.
            if (_rewardLiveDetailID != 0)
            {
                _popupClass.buttonType = Popup.eButtonType.LIVE_CLOSE;
                EventDelegate callBackOK = new EventDelegate(this, "OnClickLiveButtonInRewardPopup");
                _popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callBackOK);
            }
            else
            {
                _popupClass.buttonType = Popup.eButtonType.CLOSE;
            }

            //ポップアップ高さ調整
            _popupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + (_releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT);

            //ポップアップ座標調整
            Vector3 pos = _releaseRewardPopupPosition;
            // Moves the content up in proportion to the item count, e.g. 2 items raise it by 100
            // units from its prefab position.
            float wariai = _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
            pos.y += wariai;
            _releaseRewardPopupClass.transform.localPosition = pos;

            // Turning the content off and on again makes it refresh after the size and position
            // changes.
            _releaseRewardPopupClass.gameObject.SetActive(false);
            _releaseRewardPopupClass.gameObject.SetActive(true);

            // The slide-in that the atlas callback skipped starts only after the popup has
            // finished opening.
            _popupClass.SetCallbackFuncAfterOpningPopup(() =>
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up);

                StartInOutAnimation(true);
            }
            );

            // The present count is cleared so the same rewards are not shown again.
            SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount = (ObscuredInt)0;

            _popupClass.SetMaskActive(true);
            // The popup comes back from the off-screen spot to its saved position only now, after
            // its content has loaded and been laid out.
            _popupClass.SetPosition(_popupPos);
            _popupClass.Open();
        }

        public void OpenReleaseRewardPopup()
        {
            CreateReleaseRewardPopup();
            // Only child slot 2, which holds the reward content added in CreateReleaseRewardPopup,
            // is left active.
            _popupClass.SetActiveALLChildren(false);
            _popupClass.SetActiveChild(2, true);

            //報酬を何も受け取らなかった場合はポップアップを表示しない
            if (_releaseRewardPopupClass.GetVisibleItemNum() == 0)
            {
                // With nothing to show, the popup is disposed of unseen and the slide-in starts at
                // once, so the view does not wait for a popup that never opens.
                OnFinishClose();
                StartInOutAnimation(true);
            }
            else
            {
                _releaseRewardPopupClass.LoadData();
            }
        }
        //バナーチェックのコールバックから受け取る
        public void OnFinishClose()
        {
            // Destruction waits 0.1 s. Clearing _popupClass makes OnPushOsBackKey go back to
            // normal back navigation.
            NGUISurpport.Timer(this, 0.1f, delegate ()
            {
                Destroy(_popupClass);
                _popupClass = null;
            });
        }

        // 戻るボタンを押したときの処理
        public override void OnClickBackButton()
        {
            // Each story view goes back to its parent view. Story_Select_Idol_Order returns to the
            // gallery detail if that was recorded as the return view, otherwise to the syllabary
            // list; view ids not listed do nothing.
            switch (_thisViewId)
            {
                case StageSceneDefine.eViewId.Story_Select:
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
                    break;
                case StageSceneDefine.eViewId.Story_Select_MainCommu:
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select);
                    break;
                case StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary:
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select);
                    break;
                case StageSceneDefine.eViewId.Story_Select_Idol_Order:
                    if(SingletonMonoBehaviour<TempData>.instance.galleryTempData.returnViewId == StageSceneDefine.eViewId.IdolGalleryDetail)
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.IdolGalleryDetail);
                    }
                    else
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary);
                    }
                    break;
                case StageSceneDefine.eViewId.Story_Select_Special:
                case StageSceneDefine.eViewId.Story_Select_Extra:
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select);
                    break;
            }
        }

        //タイトルバーのタイトル、説明文を設定
        protected virtual void SetupTitle()
        {
            string title = string.Empty;
            string explain = string.Empty;

            // Story_Select keeps an empty title and explanation. Story_Select_Idol_Order_Syllabary
            // also shortens the title bar, and EndView restores it.
            switch (_thisViewId)
            {
                case StageSceneDefine.eViewId.Story_Select:
                    break;
                case StageSceneDefine.eViewId.Story_Select_MainCommu:
                    title = StoryStaticText.GetStaticString(StaticText.TextId.Story0018);
                    explain = StoryStaticText.GetStaticString(StaticText.TextId.Story0019);
                    break;
                case StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary:
                    title = StoryStaticText.GetStaticString(StaticText.TextId.Story0020);
                    explain = StoryStaticText.GetStaticString(StaticText.TextId.Story0019);
                    SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Short);
                    break;
                case StageSceneDefine.eViewId.Story_Select_Idol_Order:
                    title = StoryStaticText.GetStaticString(StaticText.TextId.Story0020);
                    explain = StoryStaticText.GetStaticString(StaticText.TextId.Story0019);
                    break;
                case StageSceneDefine.eViewId.Story_Select_Special:
                    title = StoryStaticText.GetStaticString(StaticText.TextId.Story0031);
                    explain = StoryStaticText.GetStaticString(StaticText.TextId.Story0019);
                    break;
                case StageSceneDefine.eViewId.Story_Select_Extra:
                    title = StoryStaticText.GetStaticString(StaticText.TextId.Story0067);
                    explain = StoryStaticText.GetStaticString(StaticText.TextId.Story0019);
                    break;
            }
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(title);
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(explain);
        }

        public override void OnPushOsBackKey()
        {
            // The OS back key is ignored while a tutorial is open or an animation is sliding.
            if (_isTutorial)
            {
                return;
            }
            if (_isSlideInOutAnimationPlaying) { return; }
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
            // An open popup is closed first, and leaving the view needs a second press.
            if (_popupClass != null)
            {
                _popupClass.Close();
            }
            else
            {
                OnClickBackButton();
            }
        }

        protected TutorialDefine.eTutorialHelp ConvertTutorialIdToDefine(TutorialTextureView.TutorialId tutorialId)
        {
            // Only the three story tutorial ids map to a help id; any other gives None, so
            // IsTutorialView returns false.
            TutorialDefine.eTutorialHelp returnId = TutorialDefine.eTutorialHelp.None;
            switch(tutorialId) {
                case TutorialTextureView.TutorialId.CommuStoryTop:
                    returnId = TutorialDefine.eTutorialHelp.StoryMain;
                    break;
                case TutorialTextureView.TutorialId.CommuIdolEpisode:
                    returnId = TutorialDefine.eTutorialHelp.StoryIdolEpisode;
                    break;
                case TutorialTextureView.TutorialId.CommuIdolMemorial:
                    returnId = TutorialDefine.eTutorialHelp.StoryIdolMemorial;
                    break;
            }
            return returnId;
        }

        protected bool IsTutorialView()
        {
            TutorialDefine.eTutorialHelp tutorialId = ConvertTutorialIdToDefine(_tutorialId);   //_tutorialIdを型変換する
            if(tutorialId == TutorialDefine.eTutorialHelp.None) { return false; }   //一致するものがなければ処理破棄
            // Returns true only when the mapped help has not been recorded as finished in the
            // local tutorial data.
            return ((bool)SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(tutorialId) == false);  //未読ならtrue
        }

        protected void OpenTutorial(System.Action callBack = null)
        {
            // The help is marked finished and saved as soon as it opens, so it will not show again
            // even if it is not closed normally.
            if(IsTutorialView()) {
                _tutorialManager.Open(FinishTutorial, null);
                SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(ConvertTutorialIdToDefine(_tutorialId), true);
                SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
                _isTutorial = true;
            }
        }

        protected void FinishTutorial()
        {
            // Clears the back-key block and enables the footer when the tutorial closes.
            _isTutorial = false;
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
        }
    }
}
