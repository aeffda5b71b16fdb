/*
 * Plays the rank-up animation, then shows a reward information popup whose buttons either return
 * to the home view or switch to the producer rank view. Start queues the animation bundle, and
 * once loading ends FinishLoad runs Init a single time and starts the load fade. Init records the
 * current year and month as the last viewing, clears the temp play flag, builds the paused and
 * hidden animation, sets the navigator comment and builds the popup. StartViewProcess begins the
 * first motion, and Update then follows the animation's current label each frame to allow a tap
 * skip, play sound effects and schedule the popup. Closing the popup sets the Finish state and
 * plays the fade-out motion, which returns to the home view when it ends.
 */
using System.Collections;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;
using UnityEngine;

namespace Stage
{
	/*
	 *	@brief	Sランク以上にランクアップした時のアニメ再生クラス
	 */
	public class ProducerRankSSSAnime : ViewBase
	{
        /// <summary>
        /// Wait covers everything up to the popup closing; Finish, set once the popup has closed,
        /// stops Update from reacting to labels.
        /// </summary>
        public enum eState
        {
            Wait,
            Finish
        }

        /// <summary>
        /// Reward_Info is used as the child slot index when the reward panel is added to the base
        /// popup.
        /// </summary>
        public enum ePopupType
        {
            Reward_Info,          // 報酬情報
        }

        // アニメの描画層
        private const int ANIME_SORT_ORDER	 = 2000;

        // ポップアップの高さ(報酬の個数分)
        private const int REWARD_POPUP_HEIGHT = 330;

        // ポップアップが表示されるまで、追加で待機する時間
        private const float POPUP_WAIT_TIME = 0.6f;

        #region アニメーションラベル
        // アニメ再生開始時のモーション名
        private const string ANIME_START_NAME    = "in";

        // ロゴ表示終了時のモーション名
        private const string ANIME_END_NAME	     = "in_end";

        // コメントアニメのモーション名
        private const string ANIME_COMMENT_NAME			= "comment";

        // アニメ再生終了時の称号アイコン表示中のモーション名
        private const string ANIME_COMMENT_END_NAME    = "comment_end";

        // アニメフェードアウト開始時のモーション名
        private const string ANIME_FADE_OUT_NAME        = "out";

        // アニメのパス
        private const string ANIME_PATH = "Anime/producerRankUp/pf_fl_producerRankUp_main_00";
        #endregion

        #region フラットアウトオブジェクト名
        // テキスト用のフラットアウトオブジェクト名
        private const string TEXT_OBJECT_NAME = "TXT_txt_naviComment_00";
        #endregion

        #region SEアニメラベル
        // トロフィーSEのルートのフラットアウトオブジェクト名
        private const string TROPHY_ROOT_NAME = "MOT_typ_rank";

        // ランクタイプアイコンSEのルートのフラットアウトオブジェクト名
        private const string TYPE_ROOT_NAME = "MOT_typ_trophy";

        // 星SEのルートのフラットアウトオブジェクト名
        private const string STAR_ROOT_NAME = "MOT_typ_star";

        // 指数で鳴らすSE識別文字列の前に付く文字列
        private const string SE_BASE_NAME = "se_";
        /// <summary>
        /// Number of trailing characters cut from an se_ label to get the cue name passed to
        /// PlaySeFromName.
        /// </summary>
        private const int SE_DIGIT = 3;

        // SEのキューシート名
        private const string SE_CUESHEET_NAME = "se_common_dl";
        #endregion

        #region 音声定義
        // ナビコメント・ボイスのトリガー種別
        private const byte COMMENT_TRIGGER_RANK_UP = 7;

        // ボイス用のインデックス
        private const int VOICE_INDEX = 1;
        #endregion

        #region メンバ変数定義
        // アニメの親オブジェクト
        [SerializeField]
        private GameObject _parentObject;
        
        // ランク報酬のポップアップ用オブジェクト
        [SerializeField]
        private GameObject _popup;

        // ランク報酬情報用ポップアップ
        [SerializeField]
        private GameObject _producerRankSSSRewardPopup;

        // アニメ再生中か
        private bool m_isAnime = false;

        // ポップアップオープンフラグ
        private bool m_popupFlag = false;

        // 処理状態
        private eState m_nowState = eState.Wait;

        // アニメーションの状態
        private MelvefenPlayer m_rankUpAnime = null;

        // テキスト
        private FlText m_textPlate = null;

        /// <summary>
        /// Guards Init so the animation and popup are built only once, even if FinishLoad runs
        /// again.
        /// </summary>
        private bool m_isInit = false;
        /// <summary>
        /// Latch for the SE label watch: it is false after a sound has fired and stays false until
        /// the label changes away from the one stored in m_seName.
        /// </summary>
        private bool m_seOnFlag = true;
        private string m_seName = string.Empty;
        #endregion
        
        #region 内部クラス
        Popup m_popupClass = null;

        ProducerRankSSSRewardPopup m_rankSSSRewardPopupClass = null;
        #endregion

        #region MonoBehaviour関数
        /*
         * @brief	初期化
         */
        void Start()
        {
            // アセットバンドルの読み込み
            SceneManager SceneManager = SingletonMonoBehaviour<SceneManager>.instance;
            // FinishLoad is the override that continues the setup once the queued load has
            // finished.
            SceneManager.AddLoadResource("anime_fl_producerrankup_main_00.unity3d");
            SceneManager.StartLoad();
        }

        /*
         * @brief	全ての読み込みが終わったときのコールバック
         */
        public override void FinishLoad()
        {
            // 初期化
            Init();

            // フェードインの開始
            SceneManager Scene = SingletonMonoBehaviour<SceneManager>.instance;
            Scene.StartLoadFadeOut();

            return;
        }

        public override void StartViewProcess()
        {
            PlayAnimation();
        }

        /*
	     *  @brief  初期化
	     */
        private void Init()
		{
			if (m_isInit) {
				return;
			}

            m_nowState = eState.Wait;
            m_seOnFlag = true;
            m_seName = string.Empty;

            // アニメ再生フラグを下ろす
            SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp.isPlayRankSSSAnime = false;

            // The viewing month is saved as year × 100 + month, so the month fills the last two
            // digits and larger values are later months; it is saved before the animation or popup
            // is built.
            LocalData.ProducerRankLocalData localData = SingletonMonoBehaviour<LocalData>.instance.producerRankLocalData;
            System.DateTime serverTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
            int year = serverTime.Year;
            int month = serverTime.Month;
            int nowYearMonth = (year * 100) + month;

            localData.lastAnimeWatchTime = nowYearMonth;
            localData.Save();

			// アニメ設定
			var animeObject = UnityEngine.Object.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_PATH)) as GameObject;
            animeObject.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();

			// A prefab without a MelvefenPlayer gets one added with isOneShot switched off; a
			// prefab that already has one keeps its own setting.
			m_rankUpAnime = animeObject.GetComponent<MelvefenPlayer>();
			if (m_rankUpAnime == null)
			{
				m_rankUpAnime = animeObject.AddComponent<MelvefenPlayer>();
				m_rankUpAnime.isOneShot = false;
			}

            // アニメ初期化
			m_rankUpAnime.Init("MOT_root");
			m_rankUpAnime.sortOffset = ANIME_SORT_ORDER;
            // The comment text object is looked up by name inside the animation's root, so the
            // prefab must contain TEXT_OBJECT_NAME for SetData to work.
            m_textPlate = FlUtility.FindUI<FlText>(m_rankUpAnime.root, m_rankUpAnime.gameObject, TEXT_OBJECT_NAME);
            GameObjectUtility.SetTransformParent(m_rankUpAnime.gameObject, _parentObject.transform);
            // The player is stopped and its object deactivated right after setup; PlayAnimation
            // later starts the first motion.
            m_rankUpAnime.Stop();
            m_rankUpAnime.gameObject.SetActive(false);

            // アニメの表示設定
            SetData();

            // ポップアップ生成
            CreatePopup();

            m_isInit = true;
        }

		/*
		 *  @brief  アニメ再生開始
		 */
		public void PlayAnimation()
		{
            m_isAnime = true;
            m_rankUpAnime.Play(ANIME_START_NAME);
		}

        /*
         *	@brief	アニメーションの表示設定
         */
        private void SetData()
        {
            int layerNo = 0;

            // SEのモーションを一時停止
            m_rankUpAnime.SetMotionPause(layerNo, TROPHY_ROOT_NAME);
            m_rankUpAnime.SetMotionPause(layerNo, TYPE_ROOT_NAME);
            m_rankUpAnime.SetMotionPause(layerNo, STAR_ROOT_NAME);

            // サブSランク到達時のナビコメントを取得し表示
            MasterCardComments.CardComments comment = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get(0, COMMENT_TRIGGER_RANK_UP, 1);

            // ナビコメントをセット
            m_textPlate.SetText(StageUtil.ReplaceNewLine(comment.comment));
        }

        /*
         *  @brief	ポップアップ生成
         */
        private void CreatePopup()
		{
            // ポップアップのベース部分を生成
            var basePopupObject = GameObject.Instantiate(_popup) as GameObject;
            // Parented under this view with scale reset to one, the same way the reward popup
            // manager sets up its base popup.
            basePopupObject.transform.SetParent(this.gameObject.transform);
            basePopupObject.transform.localScale = Vector3.one;

            // ポップアップのベースクラスを取得
            m_popupClass = basePopupObject.GetComponent<Popup>();

			// ポップアップの開け閉め完了時のコールバックを登録
            m_popupClass.SetCallbackFuncAfterClosingPopup(FinishClosePopup);

            // 閉じるボタンコールバックを登録
            EventDelegate e_delegate = new EventDelegate(this, "PushCloseButton");
            // Both button delegates resolve their methods by name string, so PushCloseButton and
            // PushViewChengeButton must keep these exact names; the first button closes the popup
            // and the second switches view.
            m_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, e_delegate);

            // アニメ画面に遷移するボタンコールバックを登録
            EventDelegate ChangeViewButtonDelegate = new EventDelegate(this, "PushViewChengeButton");
            m_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, ChangeViewButtonDelegate);

            // ポップアップのボタン設定
            m_popupClass.buttonType = Popup.eButtonType.PRANKPAGE_CLOSE;
            // Height is fixed at REWARD_POPUP_HEIGHT rather than computed from the reward count.
            m_popupClass.height = REWARD_POPUP_HEIGHT;

            // 子ポップアップ生成
            var rewardInfoObject = GameObject.Instantiate(_producerRankSSSRewardPopup) as GameObject;
            m_rankSSSRewardPopupClass = rewardInfoObject.GetComponent<ProducerRankSSSRewardPopup>();
            // Init fills the child's labels from master strings before the child is attached.
            m_rankSSSRewardPopupClass.Init();

            // ポップアップに子ポップアップをセット
            m_popupClass.AddChild((int)ePopupType.Reward_Info, rewardInfoObject);
        }

		/*
		*	@brief	フレーム更新
		*/
		void Update()
		{
			// アニメ再生中かつ終了フラグが立ってなければ動かす(終了フラグ立った後のアニメ再生は処理外)
			if ( m_isAnime && m_nowState != eState.Finish )
			{
                // アニメタッチ可能な状態ならアニメスキップ処理
                if ( SingletonMonoBehaviour<TouchManager>.instance.IsUp() && m_rankUpAnime.GetCurrentLabel() == ANIME_END_NAME )
                {
                    // The tap skip fires only while the in_end label is current, so taps during
                    // the opening motion are ignored; the navigator voice starts together with the
                    // comment motion.
                    m_rankUpAnime.Stop();
                    m_rankUpAnime.Play(ANIME_COMMENT_NAME);
                    
                    // ナビボイス再生
                    SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceNavi(COMMENT_TRIGGER_RANK_UP, VOICE_INDEX);
                }

                // SEラベルの監視
                if (m_seOnFlag && m_rankUpAnime.GetCurrentLabel().StartsWith(SE_BASE_NAME))
                {
                    // The latch is cleared before playing, so the sound fires once even though the
                    // same se_ label stays current over several frames.
                    m_seOnFlag = false;
                    m_seName = m_rankUpAnime.GetCurrentLabel();
                    // The last SE_DIGIT characters are dropped to form the cue name, so a
                    // 9-character label gives its first 6 characters.
                    string beforeSeName = m_rankUpAnime.GetCurrentLabel().Substring(0, m_seName.Length - SE_DIGIT);
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(SE_CUESHEET_NAME, beforeSeName);
                }
                else if (!m_seOnFlag && m_rankUpAnime.GetCurrentLabel() != m_seName)
                {
                    // Once the label moves off the stored one, the latch re-arms, so the next se_
                    // label is picked up on a following frame.
                    m_seOnFlag = true;
                }
                
                // フラグがたったらポップアップを開く
                if ( m_rankUpAnime.GetCurrentLabel() == ANIME_COMMENT_END_NAME && !m_popupFlag )
                {
                    // m_popupFlag is never cleared, so the popup is scheduled once even though
                    // comment_end stays current; OpenPopup runs POPUP_WAIT_TIME, 0.6 seconds,
                    // later.
                    m_popupFlag = true;
                    NGUISurpport.Timer(this, POPUP_WAIT_TIME, OpenPopup);
                }
            }
		}

        /*
         *	@brief	アニメ終了時のコールバック
         */
        private void FinishAnimation()
        {
            // Passed as the completion callback of the fade-out motion started in
            // FinishClosePopup; clearing m_isAnime stops Update before the switch to the home
            // view.
            m_isAnime = false;
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
        }

        /*
         *	@brief	ポップアップを開く
         */
        private void OpenPopup()
        {
            // ポップアップが開く音を再生
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup);
            m_popupClass.Open();

            // Started by name string, so WaitOneFrame must keep that name.
            StartCoroutine("WaitOneFrame");
        }

        /*
         *	@brief	ポップアップが開いた後のアイコン位置調整
         */
        private IEnumerator WaitOneFrame()
        {
            yield return null;

            // One frame after opening, the label width is used to move the attention icon; the
            // null check skips this when the reward panel was never built.
            if (m_rankSSSRewardPopupClass != null) {
                m_rankSSSRewardPopupClass.SetIconPos();
            }
        }

        /*
         *	@brief	閉じるボタンが押された時のコールバック
         */
        public void PushCloseButton()
        {
            m_popupClass.Close();
        }

        /*
         *	@brief	ファン率画面に遷移するボタンが押された時のコールバック
         */
        public void PushViewChengeButton()
        {
            // This path does not call Close, so FinishClosePopup and the fade-out motion are not
            // started here; clearing m_isAnime stops Update first.
            m_isAnime = false;
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Producer_Rank);
        }

        /*
         *	@brief	ポップアップを閉じ終わった時のコールバック
         */
        private void FinishClosePopup()
        {
            // 行動可能に
            m_nowState = eState.Finish;

            // アニメーションフェードアウト開始
            m_rankUpAnime.Play(ANIME_FADE_OUT_NAME, FinishAnimation);
        }

        /*
         *  @brief  表示前の破棄直前に呼ばれる
         */
        public override void PrepareEndView()
        {
            SingletonMonoBehaviour<SceneManager>.instance.EndView();
        }

        /*
         *  @brief  フェードイン終了時に呼ばれる
         */
        public override void FinishLoadFadeIn() { }

        /*
         *  @brief  端末の戻るキーが押された
         */
        public override void OnPushOsBackKey() { }
        #endregion
    }
}
