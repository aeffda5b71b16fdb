/*
 * Runs a one-page tutorial on the live result screen in one of two variants, picked in Init from
 * the play mode stored in TempData. In tutorial_type_1 the heart object is moved under this
 * overlay with the heart frame attached, and the next press after the page opens a yes/no popup;
 * either answer sends the Live_1_Result tutorial task, and the callbacks open the sound gap view
 * or the tutorial view depending on _isToSoundGapScene. In any other mode the fan object is moved
 * in, the text box is repositioned, and the next press sends the Live_2_Result task, after which
 * the tutorial view opens. Init runs first, and the matching SetStep1Object or SetStep2Object call
 * must come before the delayed FinishDelayTime.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
    public class LiveResultHeartTutorial : MonoBehaviour
    {
        #region 定数
        //各種値
        private const float TUTORIAL_START_DELAY_TIME = 0.3f;


        //文章
        private const int MAX_TEXT_NUMBER = 1;


        //テキスト
        private const StaticText.TextId STATIC_TEXT_EXPLAIN_HEART_1 = StaticText.TextId.LiveResult0029;      //ハート説明
        private const StaticText.TextId STATIC_TEXT_EXPLAIN_FAN_1 = StaticText.TextId.LiveResult0030;      //ファン説明
        private const StaticText.TextId STATIC_TEXT_POPUP_TITLE = StaticText.TextId.LiveResult0031;      //直接プレイポップアップのタイトル
        private const StaticText.TextId STATIC_TEXT_POPUP_EXPLAIIN = StaticText.TextId.LiveResult0032;      //直接プレイポップアップの説明
        private const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Common0080;      //数字  
        private const StaticText.TextId STATIC_TEXT_BUTTON_NEXT = StaticText.TextId.Common0092;      //次へ  
        /// <summary>
        /// Next-button label used only in tutorial_type_1; every other mode gets
        /// STATIC_TEXT_BUTTON_NEXT.
        /// </summary>
        private const StaticText.TextId STATIC_TEXT_BUTTON_TIMING_SETTING = StaticText.TextId.LiveResult0061;      //タイミング調整 
        #endregion


        #region 変数
        /// <summary>
        /// Page counter for the number label; it goes from 0 to 1 on the only page, so with
        /// MAX_TEXT_NUMBER at 1 the label is formatted with 1 and 1.
        /// </summary>
        private int _nowTextStep;
        private GameObject _heartObject;
        private GameObject _fanObject;
        /// <summary>
        /// Set by whichever popup button was pressed right before StartConnect, and read by both
        /// connect callbacks to choose the next view.
        /// </summary>
        private bool _isToSoundGapScene;
        private eTutorialStep _nowState;
        /// <summary>
        /// Copy of the play mode taken in Init; FinishDelayTime and PushNextButton branch on this
        /// copy, so later changes to TempData do not switch the variant mid-tutorial.
        /// </summary>
        private TempData.LiveTempData.eLivePlayMode _tutorialType;
        #endregion


        /// <summary>
        /// Each ChangeType1State or ChangeType2State call moves one step, Start to Text_1 to
        /// Finish; Wait and Finish match no branch.
        /// </summary>
        private enum eTutorialStep
        {
            Wait = 0,     // スタートを待ち中
            Start,        // 全体表示
            Text_1,       // テキスト等のみ表示
            Finish,       // 終了
        }


        #region SerializeField
        [SerializeField] private GameObject _mask;          // マスク
        [SerializeField] private GameObject _tutorialObject;         // チュートリアル表示開始 
        [SerializeField] private GameObject _heartFrame;             // ハートフレーム 
        [SerializeField] private GameObject _textBox;              // チュートリアルテキストボックス 
        /// <summary>
        /// Only its localPosition is read: the fan variant copies it onto the text box.
        /// </summary>
        [SerializeField] private GameObject _textBoxFan;    // 表示位置 
        [SerializeField] private StageButton2D _nextButton;          // 次へボタン 
        [SerializeField] private UILabel _nextButtonText;            // 次へボタンテキスト 
        [SerializeField] private UILabel _mainText;                  // メインテキスト 
        [SerializeField] private UILabel _numberText;                // ナンバーテキスト 
        #endregion


        #region 初期化
        /**
     * @brief 初期化.
     */
        public void Init()
        {
            // 初期変数格納
            _nowState = eTutorialStep.Wait;
            // Reset to 0 so the first page increments it to 1.
            _nowTextStep = 0;

            // ボタンシグナル登録と初期設定
            EventDelegate nextButoon_EventDelegate = new EventDelegate(this, "PushNextButton");
            // Init adds a fresh delegate per call, so it should run once per instance or a single
            // click would advance two steps.
            _nextButton.onClick.Add(nextButoon_EventDelegate);

            // テキスト設定
            NGUISurpport.SetTextFormat(_mainText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);

            // ボタンテキスト設定

            //タイプごとにボタンテキストを分ける
            _tutorialType = TempData.instance.liveTemp._playMode;
            // Only tutorial_type_1 gets the timing-setting label; any other mode, including
            // normal, falls to the Next label.
            if (_tutorialType == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                _nextButtonText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_BUTTON_TIMING_SETTING);
            }
            else
            {
                _nextButtonText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_BUTTON_NEXT);
            }
            
          // One style is applied whichever label text was chosen, so the button looks the same in
          // either variant.
          NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);

            // 通信先フラグ初期化
            _isToSoundGapScene = false;

            // 非表示に
            _mask.SetActive(false);
            // Mask and overlay stay hidden until the delayed FinishDelayTime call.
            _tutorialObject.SetActive(false);
        }


        public void SetStep1Object(GameObject heartObject)
        {
            // Must be set before FinishDelayTime runs in tutorial_type_1, because that branch
            // moves and toggles this object.
            _heartObject = heartObject;
        }

        public void SetStep2Object(GameObject fanObject)
        {
            // Must be set before FinishDelayTime runs in any other mode, because that branch moves
            // and toggles this object.
            _fanObject = fanObject;
        }
        #endregion


        #region チュートリアル進行
        /**
     * @brief チュートリアル開始.
     */
        public void StartTutorial()
        {
            // Start must be set before the delay ends, since both state methods act only from
            // Start on their first call.
            _nowState = eTutorialStep.Start;
            // FinishDelayTime is handed to NGUISurpport.Timer with the 0.3 delay; the overlay
            // stays hidden until it runs.
            NGUISurpport.Timer(this, TUTORIAL_START_DELAY_TIME, FinishDelayTime);
        }


        /**
     * @brief オブジェクトの表示切り替え(タイプ1)
     */
        private void ChangeType1State()
        {
            if (_nowState == eTutorialStep.Start)
            {
                _nowTextStep++;
                _nowState = eTutorialStep.Text_1;

                // テキスト設定
                _mainText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_EXPLAIN_HEART_1);
                // Formatted with _nowTextStep and MAX_TEXT_NUMBER, here 1 and 1.
                _numberText.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080), _nowTextStep, MAX_TEXT_NUMBER);
            }
            else if (_nowState == eTutorialStep.Text_1)
            {
                // Finish is set before the popup opens, so further next presses match no branch
                // while it is up. The right-button handler routes to the sound gap view and the
                // left one to the tutorial view; both send the same Live_1_Result task.
                _nowState = eTutorialStep.Finish;

                // サウンドギャップ画面へ飛ぶか確認
                SceneManager.instance.OpenSimplePopup
                    (
                      MasterDataManager.instance.GetStaticText(STATIC_TEXT_POPUP_TITLE),
                      MasterDataManager.instance.GetStaticText(STATIC_TEXT_POPUP_EXPLAIIN),
                      Popup.eButtonType.YES_NO,
                      PushPopupRightButton, PushPopupLeftButton, false, false);
            }
        }
        #endregion


        #region オブジェクトの表示切り替え(タイプ2)
        /**
     * @brief オブジェクトの表示切り替え
     */
        private void ChangeType2State()
        {
            if (_nowState == eTutorialStep.Start)
            {
                _nowTextStep++;
                _nowState = eTutorialStep.Text_1;

                // テキスト設定
                _mainText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.LiveResult0030);
                // Same 1 and 1 counter as the type 1 page; the main text uses LiveResult0030
                // directly, the id STATIC_TEXT_EXPLAIN_FAN_1 holds.
                _numberText.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080), _nowTextStep, MAX_TEXT_NUMBER);
            }
            else if (_nowState == eTutorialStep.Text_1)
            {
                // Finish is set first so a repeated press finds no branch and cannot start the
                // connection twice.
                _nowState = eTutorialStep.Finish;

                // StartCoroutine with a string finds the method by name, so StartType2Connect must
                // keep this exact name; a rename would fail only at run time.
                StartCoroutine("StartType2Connect");
            }
        }
        #endregion


        #region 秒数処理
        /// <summary>
        /// Callback from the timer set in StartTutorial: shows the mask and overlay, brings the
        /// variant's target object under this overlay, then shows the first page through the
        /// matching state method.
        /// </summary>
        private void FinishDelayTime()
        {
            // 動き開始
            _mask.SetActive(true);

            _tutorialObject.SetActive(true);

            // タイプ分け
            if (_tutorialType == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                // ハート
                _heartObject.transform.parent = gameObject.transform;

                // もう一度描かないとマスクがかからない
                _heartObject.SetActive(false);
                // The heart is moved and toggled first because the frame is attached to it next,
                // so the heart must already sit under this overlay.
                _heartObject.SetActive(true);


                _heartFrame.transform.parent = _heartObject.transform;
                // The frame becomes a child of the heart at local zero, so it sits on the heart's
                // origin and moves with it.
                _heartFrame.transform.localPosition = Vector3.zero;

                // もう一度描かないとマスクがかからない
                _heartFrame.SetActive(false);
                // The frame gets the same off-on toggle after its parent change as the heart did.
                _heartFrame.SetActive(true);

                // オブジェクトの表示切り替え
                ChangeType1State();
            }
            else
            {
                // 表示場所設定
                _textBox.transform.localPosition = _textBoxFan.transform.localPosition;

                // ファン
                _fanObject.transform.parent = gameObject.transform;

                // もう一度描かないとマスクがかからない
                _fanObject.SetActive(false);

                // フレーム
                _heartFrame.SetActive(false);

                // もう一度描かないとマスクがかからない
                _fanObject.SetActive(true);

                // オブジェクトの表示切り替え
                ChangeType2State();
            }
        }
        #endregion


        #region ボタン
        //-----チュートリアル関連-----------------------------------
        //次へボタン
        private void PushNextButton()
        {
            // タイプ分け
            if (_tutorialType == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                // オブジェクトの表示切り替え
                ChangeType1State();
            }
            else
            {
                // オブジェクトの表示切り替え
                ChangeType2State();
            }
        }


        //ポップアップ左ボタン
        private void PushPopupLeftButton()
        {
            // 通信先フラグオフ
            _isToSoundGapScene = false;
            // サーバー通信
            StartCoroutine("StartConnect");
        }


        //ポップアップ右ボタン
        private void PushPopupRightButton()
        {
            // 通信先フラグオン
            _isToSoundGapScene = true;
            // サーバー通信
            StartCoroutine("StartConnect");
        }


        //-----通信関連----------------------------------------------
        //開始
        IEnumerator StartConnect()
        {
            // チュートリアルステージ終了タスク作成
            TutorialTask task = new TutorialTask();
            // The flag for Live_1_Result is passed false. On success the callback stores
            // StoryEvolution as the local tutorial step and saves it; success and error both hide
            // this overlay and open SoundGapTest when _isToSoundGapScene is set, otherwise the
            // tutorial view.
            task.SetParameter(TutorialDefine.eTutorialServerStep.Live_1_Result, false);

            // 通信開始
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndConnectSuccess, OnEndConnectError, null));
        }


        //終了(成功)
        public void OnEndConnectSuccess(Cute.NetworkTask.ResultCode error)
        {
            // チュートリアルデータ格納
            LocalData.TutorialData _tutoData = LocalData.instance.tutorialData;
            // ステップを格納
            _tutoData.step = TutorialDefine.eTutorialStep.StoryEvolution;
            // セーブプレイヤー情報
            _tutoData.Save();

            // 表示切り替え
            if (_isToSoundGapScene)
            {
                // 非表示に
                this.gameObject.SetActive(false);

                // サウンドギャップ画面へ飛ぶ
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.SoundGapTest, false);
            }
            else
            {
                // 非表示に
                this.gameObject.SetActive(false);

                // チュートリアル画面へ飛ぶ
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tutorial, false);
            }
        }


        //終了(失敗)
        public void OnEndConnectError(Cute.NetworkTask.ResultCode error)
        {
            // 表示切り替え
            if (_isToSoundGapScene)
            {
                // 非表示に(失敗はする筈ない)
                this.gameObject.SetActive(false);

                // サウンドギャップ画面へ飛ぶ
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.SoundGapTest, false);
            }
            else
            {
                // 非表示に(失敗はする筈ない)
                this.gameObject.SetActive(false);

                // チュートリアル画面へ飛ぶ
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tutorial, false);
            }
        }


        //-----通信関連(2曲目)----------------------------------------------
        //開始
        IEnumerator StartType2Connect()
        {
            // チュートリアルステージ終了タスク作成
            TutorialTask task = new TutorialTask();
            // On success the play mode in TempData is set back to normal; success and error both
            // store StoryRoom as the local tutorial step, save it, hide this overlay and open the
            // tutorial view.
            task.SetParameter(TutorialDefine.eTutorialServerStep.Live_2_Result, false);

            // 通信開始
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndConnectType2Success, OnEndConnectType2Error, null));
        }


        //終了(成功)
        public void OnEndConnectType2Success(Cute.NetworkTask.ResultCode error)
        {
            // Normal(ストーリーモード)へ
            TempData.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;

            // チュートリアルデータ格納
            LocalData.TutorialData _tutoData = LocalData.instance.tutorialData;
            // ステップを格納
            _tutoData.step = TutorialDefine.eTutorialStep.StoryRoom;
            // セーブプレイヤー情報
            _tutoData.Save();

            // 非表示に
            this.gameObject.SetActive(false);

            // チュートリアル画面へ飛ぶ
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tutorial, false);
        }


        //終了(失敗)
        public void OnEndConnectType2Error(Cute.NetworkTask.ResultCode error)
        {
            // チュートリアルデータ格納
            LocalData.TutorialData _tutoData = LocalData.instance.tutorialData;
            // ステップを格納
            _tutoData.step = TutorialDefine.eTutorialStep.StoryRoom;
            // セーブプレイヤー情報
            _tutoData.Save();

            // 非表示に
            this.gameObject.SetActive(false);

            // チュートリアル画面へ飛ぶ
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tutorial, false);
        }
        #endregion
    }
}
