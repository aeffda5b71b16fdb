/*
 * Sets up the story select top screen on top of StorySelectBase. Init may first drop story asset
 * bundles depending on the previous view id, then runs the base setup. FinishLoad configures each
 * fixed button by its GameObject name. It enables the button or, for event and extra stories with
 * nothing released, hides it, and shows the new icon when any released story in that group has
 * OPEN status. In the syllabary idol order view with no album data yet, FinishLoad first fetches
 * album data over the network and runs the base FinishLoad only when that call returns OK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// ストーリー選択画面.
    /// </summary>
    public class StorySelectFixButtons : StorySelectBase
    {
        // 固定ボタン
        public const string STORY_SELECT_MAIN_BUTTON_NAME = "MainCommuButton";
        /// <summary>
        /// These strings must equal the button GameObject names exactly for InitSelectTopButton to
        /// match them.
        /// </summary>
        public const string STORY_SELECT_IDOL_BUTTON_NAME = "IdleCommuButton";
        public const string STORY_SELECT_EVENT_BUTTON_NAME = "EventCommuButton";
        public const string STORY_SELECT_EXTRA_BUTTON_NAME = "ExtraCommuButton";

        //キャラクター別ストーリー
        public const string STORY_SELECT_CUTE_IDOL_BUTTON_NAME = "CuteButton";
        /// <summary>
        /// InitSelectTopButton has no case for the cute, cool and passion names, so buttons with
        /// those names are left untouched there.
        /// </summary>
        public const string STORY_SELECT_COOL_IDOL_BUTTON_NAME = "CoolButton";
        public const string STORY_SELECT_PASSION_IDOL_BUTTON_NAME = "PassionButton";
        public const string STORY_SELECT_OTHOR_CHARA_BUTTON_NAME = "OtherButton";

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            Init();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        protected override void Init()
        {
            //親シーンを破棄するかどうかの判定.
            if (this._thisViewId == StageSceneDefine.eViewId.Story_Select) {
                StageSceneDefine.eViewId prevViewId = SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId();
                // Bundles are removed with -1 only when the previous view id is below 300 or at
                // 400 and above; ids from 300 to 399 keep them. This runs before base.Init.
                if ((int)prevViewId < 300 ||
                    (int)prevViewId >= 400) {
                    StoryResourceController.Instance.RemoveAssetBundleList(-1);
                }
            }

            base.Init();
        }

        /// <summary>
        /// 読み込むアセットバンドルリストの生成.
        /// </summary>
        protected override void SetupAssetBundleList()
        {
            base.SetupAssetBundleList();
        }

        /// <summary>
        /// ロード終了.
        /// </summary>
        override public void FinishLoad()
        {
            // Buttons are configured before any album fetch, so they are set up even while the
            // base FinishLoad waits.
            this.InitSelectTopButton();

            if (this._thisViewId == StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary) {
                WorkAlbumData albumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;
                int albumMaxCount = albumData.dictionary.Count;
                if (albumMaxCount == 0) {
                    // Returning here skips base.FinishLoad; CallbackApi runs it once the album
                    // call reports OK.
                    StartCoroutine(StartAlbumLoadApi());
                    return;
                }
            }

            base.FinishLoad();
        }

        /// <summary>
        /// ビュー開始処理.
        /// </summary>
        public override void StartViewProcess()
        {
            base.StartViewProcess();
        }

        /// <summary>
        /// In/Out アニメーション終了コールバック.
        /// </summary>
        protected override void OnCompleteInOutAnimation()
        {
            base.OnCompleteInOutAnimation();

        }

        /// <summary>
        /// トップ画面ボタンの初期化.
        /// </summary>
        private void InitSelectTopButton()
        {
            // Each fixed button must carry a StorySelectButtonSupport for the handled names; names
            // with no case are skipped.
            foreach (StageButton2D button in _fixButtons) {
                switch (button.name) {
                    case STORY_SELECT_MAIN_BUTTON_NAME:
                        StorySelectButtonSupport par = button.GetComponent<StorySelectButtonSupport>();
                        // When the support has its button assigned, enabling also sets its
                        // isEnabled, which ChangeView needs before it reacts.
                        par.SetButtonEnabled(true);
                        //ワークから小ネタの新着情報取得
                        _tempWorkStoryData = this._storyWork.GetReleasedMainStoryDataList();
                        int mainMaxCount = _tempWorkStoryData.Count;
                        bool isNew = false;
                        // The new icon shows when at least one released story is still OPEN; the
                        // scan stops at the first one.
                        for (int i = 0; i < mainMaxCount; i++) {
                            if (_tempWorkStoryData[i].status == StoryDefine.STATUS.OPEN) {
                                isNew = true;
                                break;
                            }
                        }
                        par.SetNewIconVisible(isNew);
                        break;
                    case STORY_SELECT_IDOL_BUTTON_NAME:
                        par = button.GetComponent<StorySelectButtonSupport>();
                        par.SetButtonEnabled(true);
                        //ワークから小ネタの新着情報取得
                        _tempWorkStoryData = this._storyWork.GetReleasedIdolStoryDataList();
                        int idleMaxCount = _tempWorkStoryData.Count;
                        isNew = false;
                        for (int i = 0; i < idleMaxCount; i++) {
                            if (_tempWorkStoryData[i].status == StoryDefine.STATUS.OPEN) {
                                isNew = true;
                                break;
                            }
                        }
                        par.SetNewIconVisible(isNew);
                        break;
                    case STORY_SELECT_EVENT_BUTTON_NAME:
                        par = button.GetComponent<StorySelectButtonSupport>();
                        _tempWorkStoryData = this._storyWork.GetReleasedEventStoryDataList();
                        // Event and extra buttons are hidden outright when no story of that kind
                        // is released, rather than greyed out.
                        bool isEnabled = !(_tempWorkStoryData.Count == 0);

                        if (isEnabled) {
                            par.SetButtonEnabled(isEnabled);
                            //ワークから小ネタの新着情報取得
                            int totalMaxCount = _tempWorkStoryData.Count;
                            isNew = false;
                            for (int i = 0; i < totalMaxCount; i++) {
                                if (_tempWorkStoryData[i].status == StoryDefine.STATUS.OPEN) {
                                    isNew = true;
                                    break;
                                }
                            }
                            par.SetNewIconVisible(isNew);
                        } else {
                            button.gameObject.SetActive(false);
                        }
                        break;
                    case STORY_SELECT_EXTRA_BUTTON_NAME:
                        par = button.GetComponent<StorySelectButtonSupport>();
                        _tempWorkStoryData = this._storyWork.GetReleasedExtraStoryDataList();
                        isEnabled = !(_tempWorkStoryData.Count == 0);

                        if (isEnabled) {
                            par.SetButtonEnabled(isEnabled);
                            //ワークから小ネタの新着情報取得
                            int extraMaxCount = _tempWorkStoryData.Count;
                            isNew = false;
                            for (int i = 0; i < extraMaxCount; i++) {
                                if (_tempWorkStoryData[i].status == StoryDefine.STATUS.OPEN) {
                                    isNew = true;
                                    break;
                                }
                            }
                            par.SetNewIconVisible(isNew);
                        } else {
                            button.gameObject.SetActive(false);
                        }
                        break;
                    case STORY_SELECT_OTHOR_CHARA_BUTTON_NAME:
                        par = button.GetComponent<StorySelectButtonSupport>();
                        par.SetButtonEnabled(true);
                        //ワークから小ネタの新着情報取得
                        _tempWorkStoryData = this._storyWork.GetReleasedIdolTypeStoryDataList(4);
                        int otherMaxCount = _tempWorkStoryData.Count;
                        isNew = false;
                        for (int i = 0; i < otherMaxCount; i++) {
                            if (_tempWorkStoryData[i].status == StoryDefine.STATUS.OPEN) {
                                isNew = true;
                                break;
                            }
                        }
                        par.SetNewIconVisible(isNew);
                        // The button must have a BoxCollider; it is switched on here.
                        button.GetComponent<BoxCollider>().enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// 過去シーンへ戻る際の前処理.
        /// </summary>
        override public void PrepareEndView()
        {
            base.PrepareEndView();
        }


        /// <summary>
        /// 戻るボタンが押された時のコールバック関数.
        /// </summary>
        public override void OnClickBackButton()
        {
            base.OnClickBackButton();
        }


        /// <summary>
        /// Albumデータロード用コルーチン(タスク登録).
        /// </summary>
        private IEnumerator StartAlbumLoadApi()
        {
            // CallbackApi is passed as both the first and second callback, so whichever of them
            // runs, the load finishes only on ResultCode.OK.
            AlbumLoadTask startApi = new AlbumLoadTask();

            // アルバムロードのAPI.
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(startApi,
                CallbackApi,
                CallbackApi,
                CallbackOnResultCodeError
                ));
        }


        /// <summary>
        /// ResultCode関連のエラーコールバック.
        /// </summary>
        public void CallbackOnResultCodeError(int resultCode)
        {
        }


        /// <summary>
        /// 正常レスポンスのコールバック.
        /// </summary>
        public void CallbackApi(Cute.NetworkTask.ResultCode resultCode)
        {
            //正常系
            if (resultCode == Cute.NetworkTask.ResultCode.OK) {
                // Runs the base FinishLoad that FinishLoad deferred in its album branch.
                base.FinishLoad();
            }
        }


        #region memver variables
        private List<WorkStoryData.StoryDetailData> _tempWorkStoryData;

        /// <summary>
        /// Must be set in the inspector; InitSelectTopButton loops over this array.
        /// </summary>
        [SerializeField]
        private StageButton2D[] _fixButtons = null;

        #endregion


    }   // class StorySelectFixButtons
}   // Stage
