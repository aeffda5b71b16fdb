/*
 * Anniversary top screen with four buttons, each of which opens its own tutorial texture popup.
 * Start queues the background bundle and builds four TutorialTextureManagers from one prefab. It
 * initialises each one with its tutorial id, starts their loads, and then starts the scene load.
 * FinishLoad loads the Anniversary atlas, and in that callback Init binds the buttons and turns on
 * the back key. The back key depends on _backKeyFlag and _isTutorial together: it either closes an
 * open tutorial or returns Home. The atlas is unloaded again once the fade-in is done.
 */
using UnityEngine;

namespace Stage {
    public class AnniversaryTopView : ViewBase {

        // StageBackgroundの番号
        public const int BG_ID = 5901;

        // シーン内 
        [SerializeField]
        private GameObject _tutorialManagerPrefab;

        // チュートリアルのクラス
        private TutorialTextureManager _skillTutorialManager = null;
        private TutorialTextureManager _rankTutorialManager = null;
        private TutorialTextureManager _costumeTutorialManager = null;
        private TutorialTextureManager _campaignTutorialManager = null;

        [SerializeField]
        private StageButton2D _skillBoardButton = null;
        [SerializeField]
        private UISprite _skillBoardNotOpenIcon;

        [SerializeField]
        private StageButton2D _newRankButton = null;
        [SerializeField]
        private UISprite _newRankNotOpenIcon;

        [SerializeField]
        private StageButton2D _newCostumeButton = null;
        [SerializeField]
        private UISprite _costumeNotOpenIcon;

        [SerializeField]
        private StageButton2D _campaignButton = null;

        /// <summary>
        /// Set when a button opens a tutorial. It is cleared by OnClosedTutorial or by the back
        /// key, and it picks which branch the back key takes.
        /// </summary>
        private bool _isTutorial;


        // -------------------------------

        private void Start() {

            // 背景
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("bg_{0:D4}.unity3d", BG_ID));
            TempData tempData = SingletonMonoBehaviour<TempData>.instance;
            
            // Each manager is a child of this view made from the same prefab. Create and Init run
            // before anything reads the manager's view or starts its load.
            _skillTutorialManager = NGUITools.AddChild( gameObject, _tutorialManagerPrefab ).GetComponent<TutorialTextureManager>();
            // チュートリアルマネージャーの初期化
            _skillTutorialManager.Create();
            _skillTutorialManager.Init( TutorialTextureView.TutorialId.AnniversarySkillBoard );
            // SetPotentialEnable reads the TutorialTextureView from _skillTutorialManager, so it
            // must follow Create and Init and come before StartLoad.
            SetPotentialEnable();
            _skillTutorialManager.StartLoad(null, false);

            _rankTutorialManager = NGUITools.AddChild( gameObject, _tutorialManagerPrefab ).GetComponent<TutorialTextureManager>();
            _rankTutorialManager.Create();
            _rankTutorialManager.Init( TutorialTextureView.TutorialId.AnniversaryNewRank );

            // The check runs before the flag is read. When the flag is false, the new-rank
            // not-open icon is left as it is.
            tempData.producerFanRankingTemp.CheckProducerRankSSSEnabled();
            if (GameDefine.PRODUCER_RANK_SSS_ENABLE) {
                SetNewRankEnable();
            } 
            _rankTutorialManager.StartLoad(null, false);

            _costumeTutorialManager = NGUITools.AddChild( gameObject, _tutorialManagerPrefab ).GetComponent<TutorialTextureManager>();
            _costumeTutorialManager.Create();
            _costumeTutorialManager.Init( TutorialTextureView.TutorialId.AnniversaryCostume );
            SetCostumeEnable();
            _costumeTutorialManager.StartLoad(null, false);

            // Unlike the other three, the campaign tutorial has no not-open icon to hide.
            _campaignTutorialManager = NGUITools.AddChild(gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
            _campaignTutorialManager.Create();
            _campaignTutorialManager.Init(TutorialTextureView.TutorialId.AnniversaryCampaign);
            _campaignTutorialManager.StartLoad(null, false);



            // The scene load starts after all four tutorial loads have been started.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        /// <summary>
        /// The atlas loads asynchronously, and Init runs only in its callback, so the buttons are
        /// not bound before the atlas is ready.
        /// </summary>
        public override void FinishLoad() {
            // Atlas       
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas( "Atlas/Anniversary/Anniversary",
                                                                         delegate() {
                                                                             // The object is deactivated and then reactivated
                                                                             // before Init runs, after the atlas has arrived.
                                                                             gameObject.SetActive(false);
                                                                             gameObject.SetActive(true);
                                                                             Init();
                                                                         }, null, true );
        }

        private void Init() {

            // 背景
            SingletonMonoBehaviour<SceneManager>.instance.SetBgId(StageSceneDefine.eBgId.Anniversary);

            // NGUI EventDelegate finds the handler by its method name string, so renaming any Push
            // method breaks its button binding without a compile error.
            EventDelegate skillBoardEvent = new EventDelegate(this, "PushSkillBoardButton");
            _skillBoardButton.onClick.Add(skillBoardEvent);

            EventDelegate fanRankingEvent = new EventDelegate(this, "PushNewRankButton");
            _newRankButton.onClick.Add(fanRankingEvent);

            EventDelegate costumeEvent = new EventDelegate(this, "PushNewCostumeButton");
            _newCostumeButton.onClick.Add(costumeEvent);

            EventDelegate campaignEvent = new EventDelegate(this, "PushCampaignButton");
            _campaignButton.onClick.Add(campaignEvent);

            // The back key is turned on only after every button is bound, just before the
            // fade-out.
            _backKeyFlag = true;
            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
        }

        /// <summary>
        /// The back key stays off from the press until FinishOpen runs. If the tutorial has not
        /// finished loading, FinishLoad is called first so that Open works on a loaded manager.
        /// </summary>
        private void PushSkillBoardButton() {
            _backKeyFlag = false;
            if (_skillTutorialManager.IsLoadEnd() == false) {
                _skillTutorialManager.FinishLoad();
            }
            _isTutorial = true;
            _skillTutorialManager.Open(OnClosedTutorial, FinishOpen, null);
        }

        /// <summary>
        /// Same sequence as the skill board button, using the rank tutorial manager.
        /// </summary>
        private void PushNewRankButton() {
            _backKeyFlag = false;
            if (_rankTutorialManager.IsLoadEnd() == false) {
                _rankTutorialManager.FinishLoad();
            }
            _isTutorial = true;
            _rankTutorialManager.Open(OnClosedTutorial, FinishOpen, null);
        }

        /// <summary>
        /// Same sequence as the skill board button, using the costume tutorial manager.
        /// </summary>
        private void PushNewCostumeButton() {
            _backKeyFlag = false;
            if (_costumeTutorialManager.IsLoadEnd() == false) {
                _costumeTutorialManager.FinishLoad();
            }
            _isTutorial = true;
            _costumeTutorialManager.Open(OnClosedTutorial, FinishOpen, null);
        }

        /// <summary>
        /// Same sequence as the skill board button, using the campaign tutorial manager.
        /// </summary>
        private void PushCampaignButton() {
            _backKeyFlag = false;
            if (_campaignTutorialManager.IsLoadEnd() == false) {
                _campaignTutorialManager.FinishLoad();
            }
            _isTutorial = true;
            _campaignTutorialManager.Open(OnClosedTutorial, FinishOpen, null);
        }

        /// <summary>
        /// Hides the skill board not-open icon, styles the tutorial's scene button label, and binds
        /// that button by name to PushGoMemberTopButton. Start calls it without any condition.
        /// </summary>
        private void SetPotentialEnable() {
            _skillBoardNotOpenIcon.gameObject.SetActive(false);
            TutorialTextureView tutorialTextureView = _skillTutorialManager.GetTutorialTextureView();
            NGUISurpport.SetTextFormat( tutorialTextureView.buttonSceneLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button );
            EventDelegate goMemberTopEvent = new EventDelegate(this, "PushGoMemberTopButton");
            tutorialTextureView.SetSceneButton(goMemberTopEvent);
        }

        /// <summary>
        /// Only hides the icon; it adds no scene button, unlike SetPotentialEnable.
        /// </summary>
        private void SetNewRankEnable() {
            _newRankNotOpenIcon.gameObject.SetActive(false);

        }

        private void SetCostumeEnable() {
            _costumeNotOpenIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs from the skill tutorial's scene button and goes straight to the member top view.
        /// </summary>
        private void PushGoMemberTopButton() {
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Top);
        }

        /// <summary>
        /// Back presses are ignored while _backKeyFlag is false, which is from a button press until
        /// FinishOpen. With a tutorial open, the back key closes whichever manager reports IsOpen
        /// and stays on this view. Otherwise it plays Cancel_1 and goes Home.
        /// </summary>
        public override void OnPushOsBackKey() {

            if( _backKeyFlag ) {

                if( _isTutorial ) {

                    if (_skillTutorialManager.IsOpen()) {
                        _skillTutorialManager.Close();
                    }
                    if (_rankTutorialManager.IsOpen()) {
                        _rankTutorialManager.Close();
                    }
                    if (_costumeTutorialManager.IsOpen()) {
                        _costumeTutorialManager.Close();
                    }
                    if (_campaignTutorialManager.IsOpen()) {
                        _campaignTutorialManager.Close();
                    }

                    // Cleared here as well as in OnClosedTutorial, so the next back press goes
                    // Home.
                    _isTutorial = false;

                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter );
                    
                } else {
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1 );
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
                }
            }
        }

        /// <summary>
        /// Passed to Open as the callback that turns the back key on again once the popup is open.
        /// </summary>
        private void FinishOpen() {
            _backKeyFlag = true;
        }

        /// <summary>
        /// Passed to Open as the close callback, so closing a tutorial without the back key also
        /// resets the state.
        /// </summary>
        private void OnClosedTutorial() {
            _isTutorial = false;
        }

        /// <summary>
        /// The Anniversary atlas loaded in FinishLoad is released here.
        /// </summary>
        public override void FinishLoadFadeIn() {            
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Anniversary/Anniversary");
        }
    }
}
