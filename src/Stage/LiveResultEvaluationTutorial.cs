/*
 * Runs a three-page tutorial overlay that explains the live result evaluation, advancing one page
 * per call to ChangeState. Init has to run first: it hooks the next button, formats the labels,
 * hides the mask and overlay with the mask alpha at zero, and keeps the animation player.
 * StartTutorial sets the Start state and hands FinishDelayTime to NGUISurpport.Timer with a 0.3
 * delay; that callback reveals the mask and overlay and shows page 1, and each next-button press
 * after that calls ChangeState again. The last press sets Finish, hides this object and switches
 * the result scene to its heart view.
 */
using UnityEngine;

//リザルトの評価チュートリアル
//※セットポジションはLiveResultSceneManaged側の共通チュートリアル用のフォルダ内
namespace Stage
{
    public class LiveResultEvaluationTutorial : MonoBehaviour
    {
        #region 定数
        //アニメデータ名
        private const string ANIME_NAME_TUTORIAL_MASK = "mask";


        //レイヤー
        private const int ANIME_TUTORIAL_SORT_ORDER = 4000;


        //ファイルパス
        private const string NEXT_BUTTON_NORMAL_PATH = "button_white_star_02";            //次へボタン 通常時
        private const string NEXT_BUTTON_NORMAL_PUSH_PATH = "button_white_star_02_black";            //次へボタン 通常時
        /// <summary>
        /// Sprite names put on the next button when the tutorial reaches its third and last page,
        /// replacing the sprites the button started with.
        /// </summary>
        private const string NEXT_BUTTON_DECIDE_PATH = "button_red_star_03";              //次へボタン 決定
        private const string NEXT_BUTTON_DECIDE_PUSH_PATH = "button_red_star_03_black";              //次へボタン 決定


        //各種値
        private const float TUTORIAL_START_DELAY_TIME = 0.3f;


        //文章
        private const int MAX_TEXT_NUMBER = 3;


        //テキスト
        private const StaticText.TextId STATIC_TEXT_EXPLAIN_1 = StaticText.TextId.LiveResult0033;          //説明1
        private const StaticText.TextId STATIC_TEXT_EXPLAIN_2 = StaticText.TextId.LiveResult0034;          //説明2
        private const StaticText.TextId STATIC_TEXT_EXPLAIN_3 = StaticText.TextId.LiveResult0035;          //説明3
        private const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Common0080;             //数字
        private const StaticText.TextId STATIC_TEXT_BUTTON_NEXT = StaticText.TextId.Common0092;           //次へ
        private const StaticText.TextId STATIC_TEXT_ATTENTION_REWARD = StaticText.TextId.LiveResult0025;      //報酬の時間はラブレインとも持ち帰れるよ
        #endregion


        #region 変数
        private GameObject _scoreObject;
        private GameObject _comboObject;
        private UISprite _evaluationFrame;
        /// <summary>
        /// Single progress marker shared by StartTutorial and ChangeState; it stays Wait until
        /// StartTutorial, and each ChangeState call moves it one step.
        /// </summary>
        private eTutorialStep _nowState;
        /// <summary>
        /// Kept by Init; on the first page ChangeState raises its sortOffset to
        /// ANIME_TUTORIAL_SORT_ORDER and plays the mask animation on it.
        /// </summary>
        private MelvefenPlayer _evaluationPlayer;
        #endregion


        /// <summary>
        /// ChangeState matches these values one at a time, so the steps run in declaration order:
        /// Start, Text_1, Text_2, Text_3, Finish.
        /// </summary>
        private enum eTutorialStep
        {
            Wait = 0,     // スタートを待ち中
            Start,        // 全体表示
            Text_1,       // テキスト等のみ表示
            Text_2,       // スコアの強調
            Text_3,       // コンボの強調
            Finish,       // 終了
        }


        #region SerializeField
        [SerializeField] private UISprite _mask;                 //マスクテクスチャ
        [SerializeField] private GameObject _tutorialObject;     // チュートリアル表示開始
        [SerializeField] private StageButton2D _nextButton;      // 次へボタン
        [SerializeField] private UILabel _nextButtonText;        // 次へボタンテキスト
        [SerializeField] private UILabel _mainText;              // メインテキスト
        [SerializeField] private UILabel _numberText;            // ナンバーテキスト
        [SerializeField] private GameObject _attentionObject;    //報酬についての説明等表示オブジェクト
        [SerializeField] private UILabel _attentionText;         //報酬についての説明文
        #endregion


        #region 初期化
        /**
     * @brief 初期化.
     */
        public void Init(MelvefenPlayer evaluationPlayer)
        {
            // 初期変数格納
            _nowState = eTutorialStep.Wait;

            // ボタンシグナル登録と初期設定
            EventDelegate nextButoon_EventDelegate = new EventDelegate(this, "PushNextButton");
            // A new delegate is added on every call, so Init should run once per instance; after a
            // second call one click would run ChangeState twice and skip a page.
            _nextButton.onClick.Add(nextButoon_EventDelegate);

            // ボタンテキスト設定

            _nextButtonText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0092);
            _nextButtonText.color = Define.black;
            NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
            // テキスト設定
            NGUISurpport.SetTextFormat(_mainText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);

            // 注意文関連の設定
            _attentionText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.LiveResult0025);
            NGUISurpport.SetTextFormat(_attentionText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Orange, TextDefine.eTextType.Normal);
            // The attention label stays hidden until page 2, the only page that turns it on.
            _attentionObject.SetActive(false);

            // 非表示に
            _mask.gameObject.SetActive(false);
            // Color is a value type, so the alpha is changed on a local copy and written back; the
            // mask starts fully transparent.
            Color _maskColor = _mask.color;
            _maskColor.a = 0.0f;
            _mask.color = _maskColor;
            _tutorialObject.SetActive(false);

            //フラットアウト格納
            this._evaluationPlayer = evaluationPlayer;
        }

        /// <summary>
        /// Keeps the result screen's frame, combo and score objects that the tutorial shows.
        /// </summary>
        public void SetObject(UISprite evaluationFrame, GameObject comboObject, GameObject scoreObject)
        {
            // The frame goes through SetFrameImage so both entry points store it the same way.
            SetFrameImage(evaluationFrame);
            _comboObject = comboObject;
            _scoreObject = scoreObject;
        }

        /// <summary>
        /// Keeps the result screen's evaluation frame.
        /// </summary>
        public void SetFrameImage(UISprite evaluationFrame)
        {
            _evaluationFrame = evaluationFrame;
        }
        #endregion


        #region チュートリアル進行
        /**
     * @brief チュートリアル開始.
     */
        public void StartTutorial()
        {
            // Start is set before the timer so the delayed ChangeState call takes the first branch
            // and shows page 1.
            _nowState = eTutorialStep.Start;

            NGUISurpport.Timer(this, TUTORIAL_START_DELAY_TIME, FinishDelayTime);
        }


        /**
     * @brief オブジェクトの表示切り替え
     */
        private void ChangeState()
        {
            // If the state is Wait or Finish no branch matches, so a call before StartTutorial or
            // after the last page does nothing.
            if (_nowState == eTutorialStep.Start)
            {
                _nowState = eTutorialStep.Text_1;

                // テキスト設定
                _mainText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_EXPLAIN_1);
                // The page counter format text gets the page number as a literal and
                // MAX_TEXT_NUMBER as the total, here 1 and 3.
                _numberText.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080), 1, MAX_TEXT_NUMBER);

                // ソート順もリセットしとく
                _evaluationPlayer.sortOffset = ANIME_TUTORIAL_SORT_ORDER;

                //フラットアウト再生
                _evaluationPlayer.Play(ANIME_NAME_TUTORIAL_MASK, null);
            }
            else if (_nowState == eTutorialStep.Text_1)
            {
                // Page 2 turns on the reward attention label alongside the second explanation.
                _nowState = eTutorialStep.Text_2;

                _attentionObject.SetActive(true);

                // テキスト設定
                _mainText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_EXPLAIN_2);
                _numberText.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080), 2, MAX_TEXT_NUMBER);
            }
            else if (_nowState == eTutorialStep.Text_2)
            {
                _nowState = eTutorialStep.Text_3;

                // Page 3 hides the attention label again and restyles the next button with the
                // decide sprites and white text in the pink button style, replacing the
                // black-on-white style set in Init.
                _attentionObject.SetActive(false);

                _nextButton.normalSprite = NEXT_BUTTON_DECIDE_PATH;
                _nextButton.pressedSprite = NEXT_BUTTON_DECIDE_PUSH_PATH;
               NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);

                // テキスト設定
                _mainText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_EXPLAIN_3);
                _numberText.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080), 3, MAX_TEXT_NUMBER);
            }
            else if (_nowState == eTutorialStep.Text_3)
            {
                // Finish is set before deactivation so any later ChangeState call falls through
                // every branch.
                _nowState = eTutorialStep.Finish;
                this.gameObject.SetActive(false);
                // Control goes back to the result scene manager, which opens the heart view next.
                LiveResultSceneManager.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Heart);
            }
        }
        #endregion


        #region 秒数処理
        /// <summary>
        /// Callback given to NGUISurpport.Timer by StartTutorial; in this class it is where the
        /// mask is shown, so page 1 appears only after it runs.
        /// </summary>
        private void FinishDelayTime()
        {

            // 動き開始判用
            _mask.gameObject.SetActive(true);

            // The overlay root is shown together with the mask before ChangeState fills in page 1,
            // so the first page appears with its backdrop.
            _tutorialObject.SetActive(true);

            // チュートリアルオブジェクトの表示切り替え
            ChangeState();
        }
        #endregion


        #region ボタン
        //-----チュートリアル関連-----------------------------------
        //次へボタン
        private void PushNextButton()
        {
            // チュートリアルオブジェクトの表示切り替え
            ChangeState();
        }
        #endregion
    }
}
