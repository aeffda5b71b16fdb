/*
 * Runs a two-page tutorial on the live result screen by moving the objects it explains under this
 * overlay's UIPanel and raising the panel's sortingOrder so they draw above the mask. Init runs
 * first; SetObject then stores the targets and the user info object's current parent, which later
 * serves as the return parent for all three targets. StartTutorial activates the overlay and,
 * after a 0.3 delay, FinishDelayTime brings user info and reward in at order 850 and shows page 1.
 * The first next press swaps them for the friend object at order 1500, and the second puts it
 * back, hides the overlay and opens the heart view.
 */
using UnityEngine;

namespace Stage
{
    public class LiveResultStatusTutorial : MonoBehaviour
    {
        #region 定数
        //レイヤー
        private const int TEXT_1_SORT_ORDER = 850;      //テキスト1(ユーザー情報のレイヤーと同じ炙り出し)     
        /// <summary>
        /// Sort order for page 2, above the 850 used on page 1, applied once the friend object is
        /// under this panel.
        /// </summary>
        private const int TEXT_2_SORT_ORDER = 1500;      //テキスト2


        //ファイルパス
        private const string NEXT_BUTTON_NORMAL_PATH = "button_white_star_02";            //次へボタン 通常時
        private const string NEXT_BUTTON_NORMAL_PUSH_PATH = "button_white_star_02_black";            //次へボタン 通常時
        private const string NEXT_BUTTON_DECIDE_PATH = "button_red_star_03";              //次へボタン 決定
        private const string NEXT_BUTTON_DECIDE_PUSH_PATH = "button_red_star_03_black";              //次へボタン 決定


        //各種値
        private const float TUTORIAL_START_DELAY_TIME = 0.3f;


        //文章
        private const int MAX_TEXT_NUMBER = 2;


        //テキスト
        private const StaticText.TextId STATIC_TEXT_EXPLAIN_1 = StaticText.TextId.LiveResult0027;      //説明1
        private const StaticText.TextId STATIC_TEXT_EXPLAIN_2 = StaticText.TextId.LiveResult0028;      //説明2
        private const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Common0080;     //数字
        private const StaticText.TextId STATIC_TEXT_BUTTON_NEXT = StaticText.TextId.Common0092;     //次へ
        private const StaticText.TextId STATIC_TEXT_ATTENTION_FRIEND = StaticText.TextId.LiveResult0026;      //フレンドは成功回数を重ねると上昇
        #endregion


        #region 変数
        /// <summary>
        /// Page counter: 1 on page 1 and 2 on page 2, formatted against MAX_TEXT_NUMBER 2.
        /// </summary>
        private int _nowTextStep;
        private GameObject _userInfoObject;
        private GameObject _liveRewardObject;
        private GameObject _friendObject;
        /// <summary>
        /// Return parent captured in SetObject; every object moved under this overlay is put back
        /// here, wherever it started.
        /// </summary>
        private GameObject _objectParent;
        private eTutorialStep _nowState;
        #endregion


        /// <summary>
        /// ChangeState moves one step per call, Start to Text_1 to Text_2 to Finish; Wait and
        /// Finish match no branch.
        /// </summary>
        private enum eTutorialStep
        {
            Wait = 0,     // スタートを待ち中
            Start,        // 全体表示
            Text_1,       // テキスト等のみ表示
            Text_2,       // フレンドの強調
            Finish,       // 終了
        }


        #region SerializeField
        [SerializeField] private GameObject _mask;               // マスク
        [SerializeField] private GameObject _tutorialObject;     // チュートリアル表示開始
        [SerializeField] private GameObject _textBox;            // チュートリアルテキストボックス
        /// <summary>
        /// Only its localPosition is read, copied onto the text box on page 2.
        /// </summary>
        [SerializeField] private GameObject _textBoxFriendParent; // 表示位置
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
        public void Init()
        {
            // 初期変数格納
            _nowState = eTutorialStep.Wait;
            _nowTextStep = 0;

            // ボタンシグナル登録と初期設定
            EventDelegate nextButoon_EventDelegate = new EventDelegate(this, "PushNextButton");
            // Added once per Init call; a second Init would make one click advance two pages.
            _nextButton.onClick.Add(nextButoon_EventDelegate);

            // ボタンテキスト設定

            _nextButtonText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0092);
            _nextButtonText.color = Define.black;
           NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
            // テキスト設定
            NGUISurpport.SetTextFormat(_mainText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);

            // 注意文関連の設定
            _attentionText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.LiveResult0026);
            NGUISurpport.SetTextFormat(_attentionText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Orange, TextDefine.eTextType.Normal);
            // The friend attention label is shown only on page 2.
            _attentionObject.SetActive(false);

            // 非表示に
            _mask.SetActive(false);
            _tutorialObject.SetActive(false);
        }


        public void SetObject(GameObject userInfoObject, GameObject liveRewardObject, GameObject friendObject)
        {
            // Must be called while the user info object still has its layout parent, before
            // FinishDelayTime reparents it; a root object has a null transform.parent, so reading
            // gameObject from it would throw.
            _objectParent = userInfoObject.transform.parent.gameObject;
            _userInfoObject = userInfoObject;
            _liveRewardObject = liveRewardObject;
            _friendObject = friendObject;
        }
        #endregion


        #region チュートリアル進行
        /**
     * @brief チュートリアル開始.
     */
        public void StartTutorial()
        {
            // The overlay is activated before the timer is set, and ChangeState activates it again
            // on page 1.
            gameObject.SetActive(true);

            _nowState = eTutorialStep.Start;

            // FinishDelayTime is handed to NGUISurpport.Timer with the 0.3 delay; page 1 appears
            // only after it runs.
            NGUISurpport.Timer(this, TUTORIAL_START_DELAY_TIME, FinishDelayTime);
        }


        /**
     * @brief オブジェクトの表示切り替え
     */
        private void ChangeState()
        {
            // Wait or Finish matches no branch, so stray calls do nothing.
            if (_nowState == eTutorialStep.Start)
            {
                gameObject.SetActive(true);

                _nowTextStep++;
                _nowState = eTutorialStep.Text_1;

                // テキスト設定
                _mainText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_EXPLAIN_1);
                _numberText.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080),_nowTextStep, MAX_TEXT_NUMBER);
                
            }
            else if (_nowState == eTutorialStep.Text_1)
            {
                // 親を変更(設定を上げすぎると下のレイヤーの方に例が出てしまう
                _userInfoObject.transform.parent = _objectParent.transform;
                // Page 1 targets go back to the return parent before the friend object is taken,
                // so only the friend sits above the mask on page 2.
                _liveRewardObject.transform.parent = _objectParent.transform;

                _friendObject.transform.parent = gameObject.transform;

                // もう一度描かないとマスクがかからない
                _userInfoObject.SetActive(false);
                _userInfoObject.SetActive(true);

                _liveRewardObject.SetActive(false);
                _liveRewardObject.SetActive(true);

                // 生成順を上げる
                gameObject.GetComponent<UIPanel>().sortingOrder = TEXT_2_SORT_ORDER;

                // もう一度描かないとマスクがかからない
                gameObject.SetActive(false);
                // The whole overlay is toggled after the new sortingOrder is set, matching the
                // page 1 sequence in FinishDelayTime.
                gameObject.SetActive(true);
               
                 // 表示位置
                _textBox.transform.localPosition = _textBoxFriendParent.transform.localPosition;


                _nowTextStep++;
                // The counter goes from 1 to 2, giving 2 and 2 to the format text.
                _nowState = eTutorialStep.Text_2;
                
                _mainText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_EXPLAIN_2);
                _numberText.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080), _nowTextStep, MAX_TEXT_NUMBER);

                // The final page restyles the next button with the decide sprites and white text
                // in the pink style, replacing the black-on-white look from Init.
                _nextButton.normalSprite = NEXT_BUTTON_DECIDE_PATH;
                _nextButton.pressedSprite = NEXT_BUTTON_DECIDE_PUSH_PATH;
                NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);

                _attentionObject.SetActive(true);
            }
            else if (_nowState == eTutorialStep.Text_2)
            {
                // The friend object goes back to the return parent and is toggled as the other
                // targets were.
                _friendObject.transform.parent = _objectParent.transform;

                _friendObject.gameObject.SetActive(false);
                _friendObject.gameObject.SetActive(true);

                // Finish is set before the overlay hides, so further ChangeState calls match no
                // branch; the scene manager then opens the heart view.
                _nowState = eTutorialStep.Finish;
                gameObject.SetActive(false);
                LiveResultSceneManager.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Heart);
            }
        }
        #endregion


        #region 秒数処理
        /// <summary>
        /// Timer callback from StartTutorial: it shows the mask and overlay and moves the page 1
        /// targets in before ChangeState fills in the first page.
        /// </summary>
        private void FinishDelayTime()
        {
            // 動き開始判用
            _mask.SetActive(true);

            _tutorialObject.SetActive(true);

            //Text1のYObjectを選出
            _userInfoObject.transform.parent = gameObject.transform;
            // User info and reward are both moved under this panel so the 850 order applies to
            // them.
            _liveRewardObject.transform.parent = gameObject.transform;

            // 生成順を上げる
            gameObject.GetComponent<UIPanel>().sortingOrder = TEXT_1_SORT_ORDER;


            // もう一度描かないとマスクがかからない
            gameObject.SetActive(false);
            gameObject.SetActive(true);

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
