/*
 * Runs a loading screen that outlives scene loads. It fades in over a background with a chosen tip
 * (character, item, plain text or comic page), loads the resources a scene queued, shows download
 * progress on a gauge and fades back out. Control runs from StartFadeIn to an async load of the
 * tip's asset bundle, then to FinishLoadTipsResource, which arms the frame-counted fade in Update.
 * The end of each fade reaches SceneManager through a short timer. Scenes queue paths with the Add
 * methods and call StartLoad, and SceneManager.FinishLoad tells them when loading is done.
 * CreateObject must run before any fade, since every fade path calls both animation players.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// A single instance keeps state across transitions: fade flags, recently shown tip ids and
    /// queued resource lists.
    /// </summary>
    public class Loading : MonoBehaviour
    {
        /// <summary>
        /// Selects the gauge colour and visibility in InitializeProgressData, and which static text
        /// the total label uses; anything other than Initialize or Download uses the Load text.
        /// </summary>
        public enum eProgressType
        {
            None,
            Initialize,
            Download,
            Load
        }
        
        private const float NUM_FADE_TIME = 0.2f;
        private const string ANIME_PATH = "Anime/NowLoading/pf_fl_ui_nowloading_00";
        private const string ANIME_LOADING_PATH = "Anime/NowLoading/pf_fl_ui_gossipWindow_00";
        private const string ANIME_START_NAME = "in";
        /// <summary>
        /// Sort values for the two animation players and the panel. SetEnableResolutionMask moves
        /// the panel between 28000 and 32500; numerically the default is below both player offsets
        /// and the mask order is above them.
        /// </summary>
        private const int ANIME_SORT_ORDER = 32000;
        private const int ANIME_LOAD_SORT_ORDER = 28500;
        private const int LOADINGPANEL_DEFAULT_ORDER = 28000;
        private const int LOADINGPANEL_MASK_ORDER = 32500;
        /// <summary>
        /// Frames a fade takes. Alpha steps by a quarter per frame, so a fade in shows 0.25, 0.5,
        /// 0.75 and 1.0, and the fifth frame ends it.
        /// </summary>
        private const int FADE_FRAME = 4;
        /// <summary>
        /// Fixed-point scale for the download counters: a whole file counts as 1000 units, so part
        /// of a single file can be added as a fraction of 1000.
        /// </summary>
        public const int DOWNLOAD_GAUGE_RESOLUTION = 1000;
        private Vector3 ANIME_SCALE = Vector3.one;

        //フェード用パネル
        private UIPanel _loadingPanel = null;

        [SerializeField]
        private UIWidget _tipsNode = null;

        //背景
        [SerializeField]
        private UISprite _bg = null;
        /***********************************/
        //キャラ情報表示用
        [SerializeField]
        private GameObject _rootChara = null;
        [SerializeField]
        private UIPanel _rootCharaPanel = null;
        [SerializeField]
        private UITexture _charaIcon = null;
        [SerializeField]
        private UILabel _charaName = null;
        [SerializeField]
        private UILabel _charaComment = null;

        //アイテム情報
        [SerializeField]
        private GameObject _rootItem = null;
        [SerializeField]
        private UITexture _itemIcon = null;
        [SerializeField]
        private UILabel _itemName = null;
        [SerializeField]
        private UILabel _itemComment = null;

        //ノーマルTips
        [SerializeField]
        private GameObject _rootNormal = null;
        [SerializeField]
        private UILabel _normalTitle = null;
        [SerializeField]
        private UILabel _normalComment = null;
        /***********************************/

        /***********************************/
        //マンガTips
        [SerializeField]
        private GameObject _rootCommic = null;
        [SerializeField]
        private UILabel _commicTitle = null;
        [SerializeField]
        private UITexture _commicImage = null;
        /***********************************/

        //プログレス
        [SerializeField]
        private GameObject _baseProgress = null;

        [SerializeField]
        private UISprite _progressGauge = null;
        [SerializeField]
        private UISprite _progressFrame = null;
        [SerializeField]
        private UILabel _progressFileName = null;
        [SerializeField]
        private UILabel _progressTotal = null;
        [SerializeField]
        private UILabel _progressSingle = null;
        [SerializeField]
        private UILabel _progressWarning = null;

        [SerializeField]
        private GameObject _loadingMask = null;

        [SerializeField]
        private GameObject _flashAnimeObject = null;
        /// <summary>
        /// Both players are instantiated once by CreateObject and get the same fade colour in
        /// Update. The first plays its "in" clip whenever a background is shown; the second is
        /// started only for character tips.
        /// </summary>
        private MelvefenPlayer _flashAnime = null;
        [SerializeField]
        private GameObject _flashAnimeLoadingObject = null;
        private MelvefenPlayer _flashLoadAnime;

        // 読み込みリソース
        private List<string> _listResource = new List<string>();
        // ダウンロードだけするリソース （メモリにはロードしない）
        // 特殊領域「Movie」を使ってダウンロードさせる(BackgroundMovie/ComicMovie)
        private List<string> _listDownloadOnlyResource = new List<string>();
        /// <summary>
        /// Holds the caller's own list object from SetCommonResource, so the Clear in FinishLoad
        /// empties that caller's list as well.
        /// </summary>
        private List<string> _listCommonData = new List<string>();
        /// <summary>
        /// Ids of recently shown tips and comics, passed as exclusions to the random pickers.
        /// StartFadeIn trims each list to five entries by dropping the oldest.
        /// </summary>
        private List<int> _exclusiveTipsList = new List<int>();
        private List<int> _exclusiveComicList = new List<int>();

        [SerializeField]
        private GameObject _resolutionMask = null;

        /// <summary>
        /// While either flag is true, Update advances _frameCounter and writes the fade alpha. When
        /// the counter runs out, fade in is checked before fade out.
        /// </summary>
        private bool _fadeIn = false;
        private bool _fadeOut = false;

        int _frameCounter = 0;

        /// <summary>
        /// Records the isDispBg that StartFadeIn finally used. StartFadeOut animates only when it
        /// is true; otherwise it ends the fade at once.
        /// </summary>
        bool _isDispBg = false;

        private eProgressType _progressType = eProgressType.None; 
        /// <summary>
        /// Both counters are in DOWNLOAD_GAUGE_RESOLUTION units, and InitializeProgressData resets
        /// both to zero.
        /// </summary>
        private int _downloadTotalNumAmplified = 0;     //ダウンロード延べファイル数
        private int _downloadNumAmplified = 0;      //ダウンロードカウント

        /// <summary>
        /// CreateObject sets it to true and SetTipsEnable changes it. While it is false,
        /// SetTipsData shows nothing and Update stops counting tip frames.
        /// </summary>
        private bool _isEnable = true;             //最下部ロードが起動したかのフラグ

        private const int _maxTipsChangeCount = 20;        //Tips表示カウントの上限値
        /// <summary>
        /// SetTipsData resets it to 0, and StartFadeOut sets it to -1 so Update stops counting.
        /// </summary>
        private int _tipsChangeCount = 0;                  //Tips表示カウンタ

        /// <summary>
        /// Set by StartFadeIn from the chosen tip. LoadTipsResource, SetTipsData and FihishFadeOut
        /// each look it up in the master tips dictionary, and 0 means no tip has been chosen yet.
        /// </summary>
        private int _targetId = 0;                      //ローディング時に参照するIDデータ内ID
        private int _nextId = 0;                        //次ローディング時に参照するIDデータ内ID

        private const int ETC_CHARA_ID = 999;   //「その他のキャラ」のIDは未定なので条件として使用する仮のID
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Awake()
        {
            // The UIPanel on this same object is the fade target, and its sortingOrder is what
            // SetEnableResolutionMask changes. DontDestroyOnLoad keeps the screen alive through
            // scene loads so it can cover the transition.
            _loadingPanel = GetComponent<UIPanel>();
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// 生成時にインスタンス生成
        /// </summary>
        public void CreateObject()
        {
            string path;
            // Each player is created only when missing, so a repeat call of CreateObject only
            // resets _isEnable. Each prefab is instantiated, parented under its holder object,
            // scaled and hidden until a fade shows it.
            if (_flashAnime == null)
            {
                path = ANIME_PATH;

                //オブジェクトを生成
                _flashAnime = (Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(path, false, false)) as GameObject).GetComponent<MelvefenPlayer>();
                //ソーティングオーダー設定
                _flashAnime.sortOffset = ANIME_SORT_ORDER;
                //親に登録
                _flashAnime.gameObject.SetTransformParent(_flashAnimeObject.transform);
                _flashAnime.SetScale(ANIME_SCALE);
                //非表示にしておく
                _flashAnime.gameObject.SetActive(false);
            }

            if(_flashLoadAnime == null)
            {
                path = ANIME_LOADING_PATH;

                //オブジェクトを生成
                _flashLoadAnime = (Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(path, false, false)) as GameObject).GetComponent<MelvefenPlayer>();
                //ソーティングオーダー設定
                _flashLoadAnime.sortOffset = ANIME_LOAD_SORT_ORDER;
                //親に登録
                _flashLoadAnime.gameObject.SetTransformParent(_flashAnimeLoadingObject.transform);
                _flashLoadAnime.SetScale(ANIME_SCALE);
                //非表示にしておく
                _flashLoadAnime.gameObject.SetActive(false);
            }
            // Turns tips back on in case SetTipsEnable(false) was called for an earlier load.
            _isEnable = true;
        }

        /// <summary>
        /// Update
        /// </summary>
        private void Update()
        {
            // Frames 1 to FADE_FRAME set panel and player alpha to counter/4, reversed for fade
            // out (0.75, 0.5, 0.25, 0). The next frame ends the fade and resets the counter.
            if (_fadeIn || _fadeOut)
            {
                _frameCounter++;

                if (_frameCounter <= FADE_FRAME)
                {
                    float alpha = _frameCounter / (float)FADE_FRAME;
                    if (_fadeOut)
                    {
                        alpha = 1.0f - alpha;
                    }

                    _loadingPanel.alpha = alpha;

                    Color color = Color.white;
                    color.a = alpha;

                    _flashAnime.SetColor(color);
                    _flashLoadAnime.SetColor(color);
                }
                else
                {
                    // Fade in hands over to OnFinishFadeIn and fade out to FihishFadeOut. Each of
                    // these notifies SceneManager after a 0.03 s delay.
                    if (_fadeIn)
                    {
                        OnFinishFadeIn();
                        _fadeIn = false;
                        _frameCounter = 0;
                    }
                    else if (_fadeOut)
                    {
                        FihishFadeOut();
                        _fadeOut = false;
                        _frameCounter = 0;
                    }
                }
            }

            //tipsの表示が終了する時間からカウントを開始。
            if (_isEnable && _isDispBg && _tipsChangeCount >= 0)
            {
                // Counts frames only while tips are enabled, a background is shown and
                // StartFadeOut has not set the counter to -1.
                _tipsChangeCount++;
                if (_tipsChangeCount > _maxTipsChangeCount)
                {
                }
            }
        }

        /// <summary>
        /// フェードイン開始
        /// </summary>
        /// <param name="isDispBg"></param>
        public void StartFadeIn(bool isDispBg = true, bool isDispTips = true)
        {
            // Starts from a transparent panel. The fade itself is armed later, by
            // FinishLoadTipsResource, or directly below when tips are off.
            _frameCounter = 0;
            _loadingPanel.alpha = 0.0f;

            // A tip id given through SetNextTipsId forces both background and tips on for this
            // fade.
            if (_nextId > 0)
            {
                isDispBg = true;
                isDispTips = true;
            }

            if (isDispBg)
            {
                //Tipsのデータを参照してから背景画像を取得する
                if (isDispTips)
                {
                    MasterTips masterTips = SingletonMonoBehaviour<MasterDataManager>.instance.masterTips;
                    MasterTips.Tips tipsData = null;

                    // During the tutorial the tip is the SetNextTipsId entry if the dictionary has
                    // it, otherwise one fixed entry. The tips exclusion list is emptied, so random
                    // picks start fresh once the tutorial is over.
                    LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
                    //チュートリアルを終了していない場合のみidの設定を行う
                    if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
                    {
                        if (_nextId > 0)
                        {
                            //指定のIDが参照できればそれ、無ければ固定のID
                            if (masterTips.dictionary.ContainsKey(_nextId))
                            {
                                tipsData = masterTips.dictionary[_nextId];
                            }

                            //のちの読み込み用に0に。
                            _nextId = 0;
                        }

                        if (tipsData == null)
                        {
                            tipsData = masterTips.dictionary[40057];
                        }

                        //チュートリアル残り中の除外リストをクリア
                        _exclusiveTipsList.Clear();
                    }
                    else
                    {
                        //初回ログイン直後は強制で設定
                        if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Login_Bonus)
                        {
                            // When the next view is the login bonus, a fixed tip is shown and
                            // nothing is added to the exclusion lists.
                            tipsData = masterTips.GetFixedTipsData(MasterTips.eFixedTipsType.TutorialFinish2);
                        }
                        else if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Room_Mine ||
                                SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Room_Other ||
                                SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Gacha_Anim ||
                                SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Member_Top ||
                                SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Album_Top ||
                                SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Uwasa_Top)
                        {
                            //マンガは優先してバリエーション出力
                            tipsData = masterTips.GetComicDataRandom(_exclusiveComicList);
                            // For the room, gacha animation, member, album and Uwasa_Top views, a
                            // random comic not among the last few shown is picked, and its id is
                            // recorded for later exclusion.
                            _exclusiveComicList.Add((int)tipsData.id);
                        }
                        else if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.BootMain ||
                            SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.BootMain ||
                            SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.BootMain)
                        {
                            //Tipsは優先してバリエーション出力
                            tipsData = masterTips.GetTipsDataRandom(_exclusiveTipsList, MasterTips.eTipsType.Normal);
                            // Around BootMain, as current, next or previous view, only Normal tips
                            // are picked, excluding the recently shown ones.
                            _exclusiveTipsList.Add((int)tipsData.id);
                        }
                        else
                        {
                            // Every other transition passes eTipsType.None to the random picker
                            // with the same exclusions.
                            tipsData = masterTips.GetTipsDataRandom(_exclusiveTipsList, MasterTips.eTipsType.None);
                            _exclusiveTipsList.Add((int)tipsData.id);
                        }
                    }

                    // The chosen id drives every later step: the bundle name, the displayed
                    // content and the unload in FihishFadeOut.
                    _targetId = (int)tipsData.id;

                    // Each list gains at most one id per call, so dropping the first entry once
                    // the count passes five keeps the five most recent ids.
                    if(_exclusiveTipsList.Count > 5)
                    {
                        _exclusiveTipsList.RemoveAt(0);
                    }

                    if (_exclusiveComicList.Count > 5)
                    {
                        _exclusiveComicList.RemoveAt(0);
                    }

                    // Starts the async bundle load with FinishLoadTipsResource as the callback.
                    // The roots are hidden after this call, and SetTipsData turns the right one
                    // back on.
                    LoadTipsResource();

                    //全表示を無効に
                    _rootChara.SetActive(false);
                    _rootItem.SetActive(false);
                    _rootNormal.SetActive(false);
                    _rootCommic.SetActive(false);
                    _flashLoadAnime.gameObject.SetActive(false);
                }
                else
                {
                    //全表示を無効に
                    _rootChara.SetActive(false);
                    _rootItem.SetActive(false);
                    _flashLoadAnime.gameObject.SetActive(false);

                    // Without tips no bundle is loaded, so the character panel is made transparent
                    // and the fade starts at once from alpha 0.
                    _rootCharaPanel.alpha = 0.0f;

                    //フェードへ直行
                    _fadeIn = true;

                    Color color = Color.white;
                    color.a = 0.0f;
                    _flashAnime.SetColor(color);
                    _flashLoadAnime.SetColor(color);
                }
                //表示
                SetActiveBg(true);
                //アニメ開始
                _flashAnime.Play(ANIME_START_NAME, FinishAnimation);
            }
            else
            {
                //背景非表示
                SetActiveBg(false);

                //すぐにフェードへ
                OnFinishFadeIn();
            }

            // Without a background there is no fade at all: OnFinishFadeIn has already run, and a
            // false _isDispBg makes StartFadeOut skip its fade too.
            _isDispBg = isDispBg;
            // The SetNextTipsId value is used once and cleared, whichever branch ran.
            _nextId = 0;
        }

        /// <summary>
        /// Tipsリソース読み込み
        /// </summary>
        public void LoadTipsResource()
        {
            // Only character, item and comic tips have a bundle, and its name pads the tip's
            // value. A character value of 7 gives chara_icon_007.unity3d, and comic value 12 with
            // index 3 gives comic_012_03_m.unity3d. A Normal tip leaves the list empty, but it is
            // still passed to the loader. FihishFadeOut rebuilds the same names to unload them, so
            // both places must change together.
            List<string> listTipsLoadRes = new List<string>();

            MasterTips masterTips = SingletonMonoBehaviour<MasterDataManager>.instance.masterTips;
            MasterTips.Tips data = masterTips.dictionary[_targetId];
            //mast_tips_data
            string fileId = null;
            if (data.type == MasterTips.eTipsType.Chara)
            {
                fileId = string.Format("chara_icon_{0:D3}.unity3d", data.value);
            }
            else if (data.type == MasterTips.eTipsType.Item)
            {
                fileId = string.Format("item_{0:D5}_s.unity3d", data.value);
            }
            else if (data.type == MasterTips.eTipsType.Commic)
            {
                fileId = string.Format("comic_{0:D3}_{1:D2}_m.unity3d", data.value,data.index);
            }
            if (fileId != null)
            {
                listTipsLoadRes.Add(fileId);
            }

            //非同期読み込みへ
            StartCoroutine(
                SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetGroupAsync(listTipsLoadRes, FinishLoadTipsResource, false, false)
                );
        }

        /// <summary>
        /// Tipsリソース読み込み完了後の処理
        /// </summary>
        public void FinishLoadTipsResource()
        {
            //読み込んだデータを表示
            _rootCharaPanel.alpha = 1.0f;

            //フェードへ直行
            _fadeIn = true;
            // Arms the fade in from zero, then SetTipsData fills the content, so the content is in
            // place before Update draws the first fade frame.
            _frameCounter = 0;
            _loadingPanel.alpha = 0.0f;

            Color color = Color.white;
            color.a = 0.0f;
            _flashAnime.SetColor(color);
            _flashLoadAnime.SetColor(color);

            //データ設定
            SetTipsData();
        }

        /// <summary>
        /// キャラ情報表示だった場合のフェードイン
        /// </summary>
        public void CharaFadeIn()
        {
            // Arms a fade only when the character tip is showing. In any other state it skips
            // straight to the end-of-fade callback.
            if (_rootChara.activeSelf)
            {
                //フェードへ直行
                _fadeIn = true;
                _frameCounter = 0;
                _loadingPanel.alpha = 0.0f;

                Color color = Color.white;
                color.a = 0.0f;
                _flashAnime.SetColor(color);
                _flashLoadAnime.SetColor(color);
            }
            else
            {
                //キャラ情報以外だったらすぐにフェードへ
                OnFinishFadeIn();
            }
        }

        /// <summary>
        /// フェードイン終了
        /// </summary>
        private void OnFinishFadeIn()
        {
            //フェードが終わる前に見えない背景を消すと>すこし画面がホワイトアウトする。
            //微妙に時間を遅らせることによってフェードがある程度終了してから背景削除するようにして見せる
            NGUISurpport.Timer(this, 0.03f, () =>
            {
                // Runs after the 0.03 s delay. SceneManager continues the transition only from
                // here.
                _fadeIn = false;
                SingletonMonoBehaviour<SceneManager>.instance.FinishLoadFadeIn();
            });
        }

        public void OnClick()
        {
        }


        /// <summary>
        /// データセット
        /// </summary>
        public void SetTipsData()
        {
            // With tips disabled nothing is shown, and the tip frame counter is left as it was.
            if(!_isEnable)
            {
                return;
            }

            // Restarts the frame count for the new tip and makes the tips node fully visible. A
            // missing master table stops here, before any root changes.
            _tipsChangeCount = 0;
            _tipsNode.alpha = 1.0f;
            MasterTips masterTips = SingletonMonoBehaviour<MasterDataManager>.instance.masterTips;
            if (masterTips == null) { return; }
            MasterTips.Tips data = masterTips.dictionary[_targetId];

            // ノーマルの場合はキャラクアイコン、タイトルなし
            if (data.type == MasterTips.eTipsType.Chara)
            {
                //{R000~を取得して表示
                string path = string.Format("Chara/{0:D3}/Icon/chara_icon_{1:D3}", data.value, data.value);
                // A value of 7 gives the path Chara/007/Icon/chara_icon_007. The widget size is
                // derived from the texture size through ResourcesManager.calcTextureSize.
                Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
                _charaIcon.mainTexture = texture;
                _charaIcon.width = ResourcesManager.calcTextureSize(texture.width);
                _charaIcon.height = ResourcesManager.calcTextureSize(texture.height);
                _charaName.text = data.title;
                _charaComment.text = StageUtil.ReplaceNewLine(data.comment);

                // Each tip type makes exactly one root active and hides the other three.
                _rootChara.SetActive(true);
                _rootItem.SetActive(false);
                _rootNormal.SetActive(false);
                _rootCommic.SetActive(false);

                // Character tips are the only ones that start the second animation player. Like
                // comics, their id is added to the viewed-rumour data before the achievement
                // check.
                _flashLoadAnime.Play(ANIME_START_NAME, FinishAnimation);

                //噂閲覧データに追加
                SingletonMonoBehaviour<LocalData>.instance.gossipSaveData.Add((int)data.id);

                //実績解除チェック
                SingletonMonoBehaviour<AchievementImpl>.instance.CheckAndReleaseAchievementRumour();
            }
            else if (data.type == MasterTips.eTipsType.Item)
            {
                //表示用データを作成して表示
                string path = string.Format("Item/item_{0:D5}_s", data.value);
                // The item value is padded to five digits, so 42 gives Item/item_00042_s.
                Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
                _itemIcon.mainTexture = texture;
                _itemIcon.width = ResourcesManager.calcTextureSize(texture.width);
                _itemIcon.height = ResourcesManager.calcTextureSize(texture.height);
                _itemName.text = data.title;
                _itemComment.text = StageUtil.ReplaceNewLine(data.comment);

                _rootChara.SetActive(false);
                _rootItem.SetActive(true);
                _rootNormal.SetActive(false);
                _rootCommic.SetActive(false);
                _flashLoadAnime.gameObject.SetActive(false);
            }
            else if (data.type == MasterTips.eTipsType.Normal)
            {
                //表示用データを作成して表示
                _normalTitle.text = data.title;
                _normalComment.text = StageUtil.ReplaceNewLine(data.comment);

                _normalTitle.UpdateFont();
                _normalComment.UpdateFont();

                _rootChara.SetActive(false);
                _rootItem.SetActive(false);
                _rootNormal.SetActive(true);
                _rootCommic.SetActive(false);
                _flashLoadAnime.gameObject.SetActive(false);
            }
            //マンガ
            else if (data.type == MasterTips.eTipsType.Commic)
            {
                //{R000_XX~を取得して表示
                string path = string.Format("Comic/{0:D3}/comic_{0:D3}_{1:D2}_m", data.value,data.index);
                Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
                _commicImage.mainTexture = texture;

                // At asset quality Level_1, the ETC_CHARA_ID comic with index 1 keeps the
                // texture's own pixel size. Every other comic is sized through calcTextureSize.
                if (Cute.QualityManager.GetAssetQualityLevel() == Cute.QualityManager.AssetQualityLevel.Level_1
                    && data.value == ETC_CHARA_ID
                    && data.index == 1)
                {
                    _commicImage.width = texture.width;
                    _commicImage.height = texture.height;
                }
                else
                {
                    _commicImage.width = ResourcesManager.calcTextureSize(texture.width);
                    _commicImage.height = ResourcesManager.calcTextureSize(texture.height);
                }

                //tipsのマンガは拡大。
                Vector3 scale = _commicImage.transform.localScale;
                // The 1.2 scale is assigned, not multiplied, so it stays the same across repeated
                // comic tips.
                scale.x = 1.2f;
                scale.y = 1.2f;
                _commicImage.transform.localScale = scale;

                _commicTitle.text = data.title;

                _rootChara.SetActive(false);
                _rootItem.SetActive(false);
                _rootNormal.SetActive(false);
                _rootCommic.SetActive(true);
                _flashLoadAnime.gameObject.SetActive(false);

                //噂閲覧データに追加
                SingletonMonoBehaviour<LocalData>.instance.gossipSaveData.Add((int)data.id);
            }
        }

        public void SetTipsEnable(bool enable)
        {
            // Turns all four roots and the loading animation on or off together. A later
            // SetTipsData narrows the display back to one root, and while disabled it returns
            // early.
            _isEnable = enable;

            _rootChara.SetActive(enable);
            _rootItem.SetActive(enable);
            _rootNormal.SetActive(enable);
            _rootCommic.SetActive(enable);
            _flashLoadAnime.gameObject.SetActive(enable);
        }

        /// <summary>
        /// 最後まで読み込み完了
        /// </summary>
        public void FinishLoad()
        {
            // The common atlas is loaded first. Only in its callback are the common bundles
            // handled, so SceneManager.FinishLoad comes last in both branches.
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/CommonNew/CommonAtlas1", ()=>
                {
                    // Common bundles are skipped on the Asset_Download view and when the list is
                    // empty.
                    if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Asset_Download && _listCommonData.Count > 0)
                    {
                        StartCoroutine(
                            SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetGroupAsync(_listCommonData, () =>
                            {
                                // FontManager is notified only when both font bundles were part of
                                // this batch.
                                if (_listCommonData.Contains("font_fot-rodinntlgpro-db.unity3d") && _listCommonData.Contains("font_fot-rodinntlgpro-eb.unity3d"))
                                {
                                    //FontManagerにフォント準備完了を通知する
                                    SingletonMonoBehaviour<FontManager>.instance.LoadAssetBundleFont();
                                }
                                // After clearing, later FinishLoad calls take the else branch
                                // until SetCommonResource supplies a filled list.
                                _listCommonData.Clear();
                                SingletonMonoBehaviour<SceneManager>.instance.FinishLoad();
                            }, true, false)
                            );
                    }
                    else
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.FinishLoad();
                    }

                }, null, true);
        }

        /// <summary>
        /// フェードアウト開始
        /// </summary>
        public void StartFadeOut()
        {
            // Mirrors the fade in: it starts fully opaque and Update lowers the alpha over four
            // frames. Without a background, the fade-out callback runs at once.
            if (_isDispBg)
            {
                _fadeOut = true;
                _frameCounter = 0;
                _loadingPanel.alpha = 1.0f;

                Color color = Color.white;
                color.a = 1.0f;
                _flashAnime.SetColor(color);
                _flashLoadAnime.SetColor(color);
            }
            else
            {
                FihishFadeOut();
            }

            //tipsの表示が終了したらカウントを終了する
            _tipsChangeCount = -1;
        }

        /// <summary>
        /// フェードアウト終了
        /// </summary>
        private void FihishFadeOut()
        {
            //フェードが終わる前に見えない背景を消すと>すこし画面がホワイトアウトする。
            //微妙に時間を遅らせることによってフェードがある程度終了してから背景削除するようにして見せる
            NGUISurpport.Timer(this, 0.03f, () =>
            {
                //背景非表示
                SetActiveBg(false);
                // Runs 0.03 s after the fade ends, so the background is hidden only after it has
                // faded.
                _fadeOut = false;
                
                SingletonMonoBehaviour<SceneManager>.instance.FinishLoadFadeOut();

                // Unloads the current tip's bundle by rebuilding the file name LoadTipsResource
                // used. A Normal tip yields an empty list.
                if (_targetId > 0)
                {
                    List<string> listTipsLoadRes = new List<string>();

                    MasterTips masterTips = SingletonMonoBehaviour<MasterDataManager>.instance.masterTips;
                    MasterTips.Tips data = masterTips.dictionary[_targetId];
                    //mast_tips_data
                    string fileId = null;
                    if (data.type == MasterTips.eTipsType.Chara)
                    {
                        fileId = string.Format("chara_icon_{0:D3}.unity3d", data.value);
                    }
                    else if (data.type == MasterTips.eTipsType.Item)
                    {
                        fileId = string.Format("item_{0:D5}_s.unity3d", data.value);
                    }
                    else if (data.type == MasterTips.eTipsType.Commic)
                    {
                        fileId = string.Format("comic_{0:D3}_{1:D2}_m.unity3d", data.value, data.index);
                    }
                    if (fileId != null)
                    {
                        listTipsLoadRes.Add(fileId);
                    }

                    SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(listTipsLoadRes);
                }
            });
        }

        /// <summary>
        /// 表示終了
        /// </summary>
        void FinishAnimation()
        {
        }

        /// <summary>
        /// 背景表示
        /// </summary>
        /// <param name="active"></param>
        public void SetActiveBg(bool active)
        {
            _bg.gameObject.SetActive(active);
        }

        /// <summary>
        /// リソース開放
        /// </summary>
        public void ReleaseResource()
        {
            // Unloads both queued groups from ResourcesManager and empties both lists, so the next
            // scene queues from scratch.
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_listResource);
            _listResource.Clear();
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_listDownloadOnlyResource);
            _listDownloadOnlyResource.Clear();
        }

        /// <summary>
        /// リソースリストから消す
        /// </summary>
        /// <param name="path"></param>
        public void RemoveResourceList(string path)
        {
            // List.Remove drops only the first matching path, so a path added twice stays listed
            // once.
            _listResource.Remove(path);
        }

        /// <summary>
        /// ロード用リソースを追加
        /// </summary>
        /// <param name="path"></param>
        public void AddLoadResource(string path)
        {
            // Duplicate paths are not checked.
            _listResource.Add(path);
        }

        /// <summary>
        /// ダウンロードのみするリソースを追加
        /// </summary>
        /// <param name="path"></param>
        public void AddDownloadOnlyResource(string path)
        {
            _listDownloadOnlyResource.Add(path);
        }

        /// <summary>
        /// サウンドリソースを追加
        /// </summary>
        /// <param name="path"></param>
        public void AddLoadSound(string path)
        {
            // Sounds share the in-memory resource list, so they are downloaded and loaded like any
            // other queued path.
            _listResource.Add(path);
        }

        /// <summary>
        /// Movieリソースを追加
        /// </summary>
        /// <param name="path"></param>
        public void AddLoadMovie(string path)
        {
            // Movies also go into the in-memory list; paths that should only be downloaded belong
            // in AddDownloadOnlyResource.
            _listResource.Add(path);
        }

        /// <summary>
        /// 基本的に共通で使うリソース
        /// </summary>
        /// <param name="list"></param>
        public void SetCommonResource(List<string> list)
        {
            // The reference is stored, not copied, and FinishLoad clears it after loading.
            _listCommonData = list;
        }

        /// <summary>
        /// 読込開始
        /// </summary>
        public void StartLoad()
        {
            // With download-only paths, everything is downloaded as one group, then only
            // _listResource is loaded into memory. Without them, one call downloads and loads.
            // With nothing queued, FinishLoad runs directly and still loads the common atlas and
            // data.
            if(_listDownloadOnlyResource.Count > 0)
            {
                var _resListReceived = new List<string>();
                // ダウンロードのみのものも含むチェック
                _resListReceived.AddRange(_listResource);                           
                _resListReceived.AddRange(_listDownloadOnlyResource);
                // ダウンロードだけするファイルはメモリにロードしない

                var resManager = SingletonMonoBehaviour<ResourcesManager>.instance;
                // The combined list is a new list, so the download covers both lists while the
                // memory load below sees only _listResource.
                StartCoroutine(resManager.DownloadAssetGroup(_resListReceived, () =>
                    {
                        StartCoroutine(resManager.LoadAssetGroupAsync(_listResource, FinishLoad, true, false));
                    }, true, false));
            }
            else if (_listResource.Count > 0)
            {
                // ダウンロード中にリソースをロードする。最終的にFinishLoadが呼ばれる
                StartCoroutine(
                    SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_listResource, FinishLoad, true, false)
                    );
            }
            else
            {
                FinishLoad();
            }
        }

        /// <summary>
        /// プログレスバーの表示ON/OFF
        /// </summary>
        /// <param name="isActive"></param>
        public void SetProgressActive(bool isActive)
        {
            _baseProgress.SetActive(isActive);
            // Showing the gauge while the panel is more than half transparent forces the panel to
            // full alpha so the gauge can be seen.
            if(isActive && _loadingPanel.alpha < 0.5f)
            {
                _loadingPanel.alpha = 1.0f;
            }
        }

        /// <summary>
        /// ロード用マスク表示のセット
        /// </summary>
        /// <param name="isActive"></param>
        public void SetLoadingMaskActive(bool isActive)
        {
            _loadingMask.SetActive(isActive);
        }

        /// <summary>
        /// プログレスフレームのみのセット
        /// </summary>
        /// <param name="isActive"></param>
        public void SetProgressFrameActive(bool isActive)
        {
            _progressFrame.gameObject.SetActive(isActive);
            if(isActive)
            {
                Color color = new Color(45.0f, 45.0f, 45.0f, 255.0f);
                _progressTotal.color = color;
                _progressSingle.color = color;
                _progressWarning.color = color;
            }
            else
            {
                Color color = new Color(45.0f, 45.0f, 45.0f, 255.0f);
                _progressTotal.color = color;
                _progressSingle.color = color;
                _progressWarning.color = color;
            }
        }

        #region Progress関連

        /// <summary>
        /// プログレスバーの情報をタイプで初期化する
        /// </summary>
        /// <param name="progressType"></param>
        public void InitializeProgressData(eProgressType progressType)
        {
            // Initialize shows a blue gauge and Download a white one. Load sets a green gauge but
            // hides the whole progress base, and None changes neither colour nor visibility. Every
            // type resets both counters and empties the gauge.
            if (progressType == eProgressType.Initialize)
            {
                _progressGauge.color = Color.blue;
                _baseProgress.SetActive(true);
            }
            else if (progressType == eProgressType.Download)
            {
                Color color = _progressGauge.color;
                color.r = 255.0f;
                color.g = 255.0f;
                color.b = 255.0f;
                _progressGauge.color = color;
                _baseProgress.SetActive(true);
            }
            else if (progressType == eProgressType.Load)
            {
                Color color = _progressGauge.color;
                color.r = 0f;
                color.g = 255.0f;
                color.b = 0f;
                _progressGauge.color = color;
                _baseProgress.SetActive(false);
            }
            _progressType = progressType;
            _downloadNumAmplified = 0;
            _downloadTotalNumAmplified = 0;
            _progressGauge.fillAmount = 0.0f;
        }

        /// <summary>
        /// ダウンロードしなければならないファイル数（延べ数）をセット
        /// </summary>
        /// <param name="num"></param>
        public void SetDownloadTotalNum(int num)
        {
            // Stores the total in gauge units, so 12 files become 12000. It also resets the label
            // to 0 with the static text for the current type; Load and None share System0003.
            _downloadTotalNumAmplified = num * DOWNLOAD_GAUGE_RESOLUTION;

            if (_progressType == eProgressType.Initialize)
            {
                _progressTotal.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0002), 0);
            }
            else if (_progressType == eProgressType.Download)
            {
                _progressTotal.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0004), 0);
            }
            else
            {
                _progressTotal.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0003), 0);
            }
        }

        /// <summary>
        /// ダウンロードが完了したファイル数プラス
        /// </summary>
        /// <param name="num"></param>
        public void AddDownloadedNum(int num = 1)
        {
            // A whole file is 1000 units, so AddDownloadedNum(2) adds 2000.
            AddDownloadedProgress(num * DOWNLOAD_GAUGE_RESOLUTION);
        }

        /// <summary>
        /// ダウンロードの進行度を進める
        /// </summary>
        /// <param name="progress"></param>
        public void AddDownloadedProgress(int progress)
        {
            // Zero progress returns at once, without redrawing.
            if (progress == 0)
            {
                return;
            }

            _downloadNumAmplified += progress;

            // The display is redrawn only while the count is below the total. With 3 files (3000
            // units), two files give 2000/3000, shown as 66 with a gauge fill of about 0.67. The
            // third file reaches 3000 and leaves that display unchanged.
            if (_downloadNumAmplified < _downloadTotalNumAmplified)
            {
                _UpdateDownloadProgress();
            }
        }

        /// <summary>
        /// ダウンロードの進行度を進めた後のゲージの描画更新処理
        /// </summary>
        void _UpdateDownloadProgress()
        {
            // Min caps the ratio at 1, and the label value truncates, so 0.666 becomes 66.
            float percentage = Math.Min(1, (float)_downloadNumAmplified / (float)_downloadTotalNumAmplified);
            int progress = (int)(percentage * 100);
            if (_progressType == eProgressType.Initialize)
            {
                _progressTotal.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0002), progress);
                _progressGauge.fillAmount = percentage;
            }
            else if (_progressType == eProgressType.Download)
            {
                _progressTotal.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0004), progress);
                _progressGauge.fillAmount = percentage;
            }
            else
            {
                _progressTotal.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0003), progress);
                _progressGauge.fillAmount = percentage;
            }
        }

        /// <summary>
        /// ダウンロード済みファイルの数を取得する
        /// </summary>
        /// <returns></returns>
        public int GetDownloadFileNum()
        {
            // Integer division drops a partly downloaded file, so 2500 units count as 2.
            return _downloadNumAmplified / DOWNLOAD_GAUGE_RESOLUTION;
        }

        /// <summary>
        /// ダウンロードすべきファイル総数を取得する
        /// </summary>
        /// <returns></returns>
        public int GetTotalDownloadFileNum()
        {
            return _downloadTotalNumAmplified / DOWNLOAD_GAUGE_RESOLUTION;
        }

        public void SetNextTipsId(int nextId)
        {
            // Read by the next StartFadeIn, which then forces tips on. The id selects the tip only
            // while the tutorial is unfinished, and it is cleared after that call either way.
            _nextId = nextId;
        }

        /// <summary>
        /// プログレスバーのファイル名を設定する
        /// </summary>
        /// <param name="fileName"></param>
        public void SetProgressFileName(string fileName)
        {
            _progressFileName.text = fileName;
        }

        /// <summary>
        /// プログレスバーの個別の進捗度を設定する
        /// </summary>
        /// <param name="progress"></param>
        public void SetFileProgress(int progress)
        {
            _progressSingle.text = string.Empty;
        }
        #endregion

        /// <summary>
        /// ロード画面をマスクを無視して前に出す場合
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnableResolutionMask(bool enable)
        {
            // With the mask on, the panel's sorting order rises from 28000 to 32500 and the
            // resolution mask object is shown; turning it off restores the default order.
            if (enable)
            {
                _loadingPanel.sortingOrder = LOADINGPANEL_MASK_ORDER;
            }
            else
            {
                _loadingPanel.sortingOrder = LOADINGPANEL_DEFAULT_ORDER;
            }

            _resolutionMask.gameObject.SetActive(enable);
        }
    }
}
