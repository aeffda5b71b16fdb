/*
 * Drives the emblem selection screen. Awake clones the equipped and selected detail views. Start
 * builds the filter switch and notification popup, prepares the list and its download set, queues
 * the resources and starts loading. FinishLoad then loads the UI atlas, whose callback fills both
 * detail views and the list. The equip button stops list scrolling and sends an edit request from
 * a coroutine: success updates the equipped view and opens the popup, while errors or the popup's
 * OK resume scrolling. _changeEmblemId carries the requested id to the success callback, and
 * _isTutorial blocks the OS back key while the first-visit tutorial runs.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 駅員画面Panel
    /// </summary>
    public class EmblemPanel : ViewBaseWithInOut
    {
        // ==============================================
        // 定数

        // 通知ポップアップの高さ
        const float NOTIFICATION_POPUP_HEIGHT = 280.0f;

        // ==============================================
        // インスペクタ参照のメンバ変数

        /// <summary>選択中の駅員選択切替ボタンPrefab</summary>
        [SerializeField] private GameObject _prefabSwitchButton = null;

        /// <summary>駅員選択切替ボタンの親オブジェクト</summary>
        [SerializeField] private GameObject _filterSwitchButtonParent = null;

        /// <summary>駅員選択切替ボタン</summary>
        private SwitchButton _filterSwitchButton;

        /// <summary>現在装備されている駅員のPrefab</summary>
        [SerializeField] private GameObject _prefabCurrentEmblemDetail = null;

        /// <summary>選択中の駅員のPrefab</summary>
        [SerializeField] private GameObject _prefabSelectEmblemDetail = null;

        /// <summary>現在装備されている駅員の親オブジェクト</summary>
        [SerializeField] private GameObject _parentCurrentEmblemDetail = null;

        /// <summary>選択中の駅員の親オブジェクト</summary>
        [SerializeField] private GameObject _parentSelectEmblemDetail = null;

        /// <summary>通知ポップアップのPrefab</summary>
        [SerializeField] private GameObject _prefabNotificationPopup = null;

        /// <summary>通知ポップアップの説明テキストPrefab</summary>
        [SerializeField] private GameObject _prefabLabelPopup = null;

        /// <summary>装備ボタン</summary>
        [SerializeField] private StageButton2D _changeEmblemButton = null;

        /// <summary>駅員一覧</summary>
        [SerializeField] private EmblemList _emblemList = null;

        /// <summary>チュートリアル用テクスチャ管理クラスのPrefab</summary>
        [SerializeField] private GameObject _prefabTutorialTextureManager = null;

        // ==============================================
        // プライベートのメンバ変数

        /// <summary>装備中の駅員詳細</summary>
        private EmblemDetail _equipEmblemDetail = null;

        /// <summary>選択中の駅員詳細</summary>
        private EmblemDetail _selectEmblemDetail = null;

        /// <summary>チュートリアル用テクスチャ管理クラス</summary>
        private TutorialTextureManager _tutorialTextureManager = null;

        /// <summary>通知ポップアップ</summary>
        private Popup _notificationPopup = null;

        /// <summary>駅員変更リクエスト時の駅員ID</summary>
        private int _changeEmblemId = 0;

        /// <summary>チュートリアル中かどうか</summary>
        private bool _isTutorial = false;

#region Unity標準メソッド
		//------------------------------------------------------------
        /// <summary>
        /// 初期化
        /// 親から順番に実行されるもの
        /// </summary>
        private void Awake()
        {
            // 現在装備中の駅員情報
            if (_prefabCurrentEmblemDetail != null)
            {
                // 生成
                GameObject parent = GameObject.Instantiate(_prefabCurrentEmblemDetail);
                // Stays null when no prefab is assigned, and ChangeEquipEmblem then returns
                // without touching the detail view or the list.
                _equipEmblemDetail = parent.GetComponent<EmblemDetail>();
                // SetParent keeps world values by default, so the local position and scale are
                // reset after it to place the clone at the parent's origin at unit scale.
                parent.transform.SetParent(_parentCurrentEmblemDetail.transform);
                parent.transform.localPosition = Vector3.zero;
                parent.transform.localScale = Vector3.one;
            }

            // 選択中の駅員情報
            if (_prefabSelectEmblemDetail != null)
            {
                // 生成
                GameObject parent = GameObject.Instantiate(_prefabSelectEmblemDetail);
                // While this is null, ChangeSelectEmblem returns early, and OnPushOsBackKey skips
                // the detail-popup check.
                _selectEmblemDetail = parent.GetComponent<EmblemDetail>();
                parent.transform.SetParent(_parentSelectEmblemDetail.transform);
                parent.transform.localPosition = Vector3.one;
                parent.transform.localScale = Vector3.one;
            }
        }

		//------------------------------------------------------------
        /// <summary>
        /// Unity標準メソッド
        /// </summary>
        private void Start()
        {
            // View初期化
            Init();

            // ビューのタイトルをセット
            SetTitleBar();

            // 駅員選択切替ボタン作成
            CreateFilterSwitchButton();

            // 通知ポップアップ生成
            CreateNotificationPopup();

            // 駅員リスト初期化
            if (_emblemList != null)
            {
                // Assigned before Init runs, so the list already has its owning panel during
                // initialization.
                _emblemList.parentPanel = this;
                _emblemList.Init();
                // The list starts unfiltered, so the index search below runs over every emblem.
                _emblemList.ChangeVisibleEmblemList(EmblemList.Filter.All, false);

                // 先にダウンロードする駅員を決める
                var user_emblem_id = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.emblemId;
                // Finds the user's equipped emblem among the visible entries and takes the load
                // block around that position, so that block is queued for download.
                var selected_visible_index = _emblemList.SearchVisibleEmblemIndex(user_emblem_id);
                var first_load = _emblemList.CalcLoadBlockAround(selected_visible_index);

                // ダウンロードする駅員をリストにセット
                _emblemList.CreateDownloadEmblemList(0);
                _emblemList.AddDownloadEmblemList(first_load);
            }

            // 装備ボタンイベントセット
            if (_changeEmblemButton != null)
            {
                // EventDelegate binds by method name, so renaming OnClickChangeButton would
                // silently break this binding. The same holds for the other string bindings in
                // this class.
                EventDelegate event_delegate = new EventDelegate(this, "OnClickChangeButton");
                _changeEmblemButton.onClick.Add(event_delegate);
            }

            // ロードするリソース
            var scene_manager = SingletonMonoBehaviour<SceneManager>.instance;
            // The atlas bundle is queued first, then the download manager's asset names. Those
            // names are read here, after the list's download set-up above.
            scene_manager.AddLoadResource("atlas_emblem.unity3d"); // アトラス
            scene_manager.AddLoadResources(SingletonMonoBehaviour<EmblemDownloadManager>.instance.loadAssetNameList);

            // ロードスタート
            scene_manager.StartLoad();
        }

		//------------------------------------------------------------
        /// <summary>
        /// 読み込みが終わった時に呼ばれる
        /// </summary>
        public override void FinishLoad()
        {
            // Base handling runs first. The rest of the setup waits for the atlas load and
            // continues in AfterFinishLoad.
            base.FinishLoad();

            // UIAtlasを使用
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas(
                "Atlas/Emblem/Emblem",
                () =>
                {
                    // Runs once the atlas is available. Only then are the detail views and scroll
                    // view filled.
                    AfterFinishLoad();
                },
                null,
                true
            );
        }

		//------------------------------------------------------------
        /// <summary>
        /// UIAtlas読み込みが完了した時
        /// </summary>
        private void AfterFinishLoad()
        {
            // Runs before the detail views and scroll view are filled in below.
            SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();


            // Both detail views start on the equipped emblem. Passing true to ChangeSelectEmblem
            // enables the equip button, but pressing it then does nothing, because
            // OnClickChangeButton returns when the selected id equals the equipped one.
            var emblem_id = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.emblemId;

            // 装備中の駅員情報作成
            ChangeEquipEmblem(emblem_id);

            // 選択中の駅員情報
            ChangeSelectEmblem(emblem_id, true);

            // リストの作成
            _emblemList.ChangeSelectEmblem(emblem_id);
            // The list's selection is set before the scroll view is created from it.
            _emblemList.CreateScrollView();
        }

        /// <summary>
        /// View開始
        /// </summary>
        public override void StartViewProcess()
        {
            // Base processing runs first. The tutorial is then set up, which may set _isTutorial
            // and block the back key.
            base.StartViewProcess();

            // TitleBarシーン
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();

            // チュートリアルセットアップ
            SetupTutorial();
        }

        /// <summary>
        /// フェードインの終了時に呼ばれる
        /// </summary>
        public override void FinishLoadFadeIn()
        {
            // アトラスのアンロード
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Emblem/Emblem");

            // The atlas loaded in FinishLoad is released once the fade-in has finished, before the
            // base handling runs.
            base.FinishLoadFadeIn();
        }

		//------------------------------------------------------------
        /// <summary>
        /// 戻るボタン
        /// </summary>
        public override void OnClickBackButton()
        {
            // TitleBarシーン
            SceneManager scene_manager = SingletonMonoBehaviour<SceneManager>.instance;
            // Plays the title bar out animation, then returns to the view id kept in the temp
            // data.
            scene_manager.PlayTitleBarSceneOutAnimation();

            // 前画面へ戻る処理
            scene_manager.ChangeView(SingletonMonoBehaviour<TempData>.instance.emblemTempData.returnViewId, false);
        }

        /// <summary>
        /// OS標準の戻るで戻る(Androidのみ)
        /// </summary>
        public override void OnPushOsBackKey()
        {
            // The back key is ignored during a view change, and while the tutorial runs, from
            // SetupTutorial until FinishTutorial clears the flag.
            if (_isViewChange == true || _isTutorial == true)
            {
                return;   // 画面遷移中
            }

            // Checks in order: the notification popup first, then the detail popup, and only if
            // neither is open does the screen play the cancel sound and leave.
            if (_notificationPopup.IsActive() == true)
            {
                // 通知ポップアップ表示中
                OnClickNotificationPopupOk();
            }
            else if (_selectEmblemDetail != null && _selectEmblemDetail.isPopupActive() == true)
            {
                // 詳細表示中
                _selectEmblemDetail.ClosePopup();
            }
            else
            {
                // SE再生
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);

                // Base handling performs the actual leave.
                base.OnPushOsBackKey();
            }
        }

        /// <summary>
        /// インアニメーションの終了時に呼ばれる
        /// </summary>
        public override void OnEndInAnimation()
        {
            base.OnEndInAnimation();
        }

		//------------------------------------------------------------
        /// <summary>
        /// 終了する
        /// </summary>
        protected override void EndView()
        {
            // Destroy here removes only the download manager component, not its GameObject.
            base.EndView();
            // ダウンロードマネージャーは破棄する
            GameObject.Destroy(SingletonMonoBehaviour<EmblemDownloadManager>.instance);
        }
#endregion

        /// <summary>
        /// タイトルバーのタイトルをセット
        /// </summary>
		//------------------------------------------------------------
        public void SetTitleBar()
        {
            // Both the title and the explanation come from master data static texts.
            var scene_manager = SingletonMonoBehaviour<SceneManager>.instance;
            var master_data = SingletonMonoBehaviour<MasterDataManager>.instance;

            // 駅員一覧のタイトルをセット
            scene_manager.SetTitleBarTitle(master_data.GetStaticText(StaticText.TextId.Emblem0001));

            // 駅員一覧の説明文をセット
            scene_manager.SetTitleBarExplain(master_data.GetStaticText(StaticText.TextId.Emblem0002));
        }

        /// <summary>
        /// 通知ポップアップ生成
        /// </summary>
		//------------------------------------------------------------
        private void CreateNotificationPopup()
        {
            // Without both prefabs, _notificationPopup stays null and OpenNotificationPopup does
            // nothing.
            if (_prefabNotificationPopup == null || _prefabLabelPopup == null)
            {
                return;
            }

            // ポップアップの親
            GameObject popup_parent = NGUITools.AddChild(this.gameObject, _prefabNotificationPopup);
            // The popup is deactivated right after being added as a child. It is built hidden and
            // configured as a fixed-height popup with a single OK button.
            popup_parent.SetActive(false);
            _notificationPopup = popup_parent.GetComponent<Popup>();
            _notificationPopup.height = NOTIFICATION_POPUP_HEIGHT;
            _notificationPopup.buttonType = Popup.eButtonType.OK;

            // 文言を生成
            GameObject text_object = GameObject.Instantiate(_prefabLabelPopup);
            text_object.SetActive(true);
            text_object.transform.localPosition = Vector3.zero;
            // The label is added at offset 0,0 before Close, so the popup is fully assembled while
            // still hidden.
            _notificationPopup.AddChild(text_object, 0.0f, 0.0f);
            _notificationPopup.Close();

            // 文言をセットする
            PopupLabelOnly popup_label = text_object.GetComponent<PopupLabelOnly>();
            popup_label.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Emblem0011));

            // コールバックをセット
            EventDelegate ok_event = new EventDelegate(this, "OnClickNotificationPopupOk");
            // The first button calls OnClickNotificationPopupOk, which is also what the OS back
            // key calls while the popup is showing.
            _notificationPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, ok_event);
        }

		//------------------------------------------------------------
        /// <summary>
        /// 通知ポップアップ開く
        /// </summary>
        private void OpenNotificationPopup()
        {
            // Guards against CreateNotificationPopup having returned early.
            if (_notificationPopup == null)
            {
                return;
            }

            // Reached only from CallbackSuccess after an equip request.
            _notificationPopup.Open();
        }

        /// <summary>
        /// 通知ポップアップのOKボタン押下
        /// </summary>
		//------------------------------------------------------------
        private void OnClickNotificationPopupOk()
        {
            // コールバックは削除
            _notificationPopup.RemoveAllCallbackFunc();

            // Closes the popup, then resumes scrolling, which pairs with the StopScroll in
            // OnClickChangeButton.
            _notificationPopup.Close();

            // スクロール再開
            _emblemList.ResumeScroll();
        }

        /// <summary>
        /// チュートリアルのセットアップ
        /// </summary>

        //------------------------------------------------------------
        private void SetupTutorial()
        {
            // The tutorial runs only while the emblem help has not been marked finished.
            if (SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.Emblem) == false)
            {
                // The footer stays disabled while the tutorial textures load, and
                // FinishLoadTutorial enables it again.
                SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);

                // The manager is created as a child of this panel, then Create and Init are called
                // with the emblem top tutorial id before loading.
                _tutorialTextureManager = NGUITools.AddChild(this.gameObject, _prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
                _tutorialTextureManager.Create();
                _tutorialTextureManager.Init(TutorialTextureView.TutorialId.EmblemTop);

                {
                    // Loading is asynchronous. FinishLoadTutorial runs when it completes.
                    _tutorialTextureManager.StartLoad(() => { FinishLoadTutorial(); }, false);
                }

                {
                    // The tutorial is marked finished and saved as soon as it starts, not when it
                    // closes. It is therefore not offered again on a later visit, even if this one
                    // is left early.
                    LocalData.TutorialData tutorial_data = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
                    tutorial_data.SetTutorialFinish(TutorialDefine.eTutorialHelp.Emblem, true);
                    tutorial_data.Save();
                }

                // Blocks the OS back key until FinishTutorial runs from the tutorial's Open
                // callback.
                _isTutorial = true;
            }
            else
            {
                // With the tutorial already done, the flag is cleared immediately.
                FinishTutorial();
            }
        }

        /// <summary>
        /// チュートリアルの読み込み終了
        /// </summary>
        //------------------------------------------------------------
        private void FinishLoadTutorial()
        {
            // Re-enables the footer that SetupTutorial disabled.
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);

            _tutorialTextureManager.FinishLoad();
            // FinishTutorial runs from this Open callback and clears _isTutorial.
            _tutorialTextureManager.Open(() => { FinishTutorial(); }, null, null);
        }

        /// <summary>
        /// チュートリアルのOPEN終了したら呼ばれる
        /// </summary>
        //------------------------------------------------------------
        private void FinishTutorial()
        {
            // Clearing this lets OnPushOsBackKey handle the back key again.
            _isTutorial = false;
        }

        /// <summary>
        /// 駅員選択切替ボタン
        /// </summary>
		//------------------------------------------------------------
        private void CreateFilterSwitchButton()
        {
            // The clone is parented and its local position and scale are reset, as in Awake.
            var instance = GameObject.Instantiate(_prefabSwitchButton);
            instance.transform.SetParent(_filterSwitchButtonParent.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            _filterSwitchButton = instance.GetComponent<SwitchButton>();
            // The default index must be set before Init. Index 1 is the second of the three
            // labels.
            _filterSwitchButton.defaultActiveIndex = 1;
            _filterSwitchButton.SetText(0, "取得済み");
            _filterSwitchButton.SetText(1, "全て");
            _filterSwitchButton.SetText(2, "未取得");
            _filterSwitchButton.Init();

            // The count of 3 matches the three labels. Each delegate carries its own index as
            // parameter 0, which is passed to OnClickFilterButton(int).
            for (int i = 0; i < 3; i++)
            {
                var event_delegate = new EventDelegate(this, "OnClickFilterButton");
                event_delegate.parameters[0].value = i;
                _filterSwitchButton.SetCallbackFunc(i, event_delegate);
            }
        }

        /// <summary>
        /// 駅員選択切替ボタン押下
        /// </summary>
		//------------------------------------------------------------
        public void OnClickFilterButton(int index)
        {
            if (_emblemList == null)
            {
                return;
            }

            // The button index is cast directly to EmblemList.Filter, so the button order must
            // match that enum's values.
            _emblemList.ChangeVisibleEmblemList((EmblemList.Filter)index, false);

            // The download list is rebuilt for the new filter. ChangeFilter recreates the scroll
            // view once LoadEmblem calls it back.
            _emblemList.CreateDownloadEmblemList(0);
            _emblemList.LoadEmblem(ChangeFilter);

            // 未取得を選択した状態でページ送りした時に未取得の駅員が表示されていないと落ちる
            // その為ここでリセットをする
            ChangeSelectEmblem(_emblemList.selectEmblemInfo);
        }

		//------------------------------------------------------------
        private void ChangeFilter()
        {
            // Called back from LoadEmblem after a filter change.
            _emblemList.RecreateScrollView();
        }

        /// <summary>
        ///  装備中の駅員変更
        /// </summary>
		//------------------------------------------------------------
        public void ChangeEquipEmblem(int emblem_id)
        {
            if (_equipEmblemDetail == null)
            {
                return;
            }

            // Only the detail view is updated here. The list is told about the new equipped id on
            // the next line.
            _equipEmblemDetail.ChangeEmblem(emblem_id, true, 0, true);
            _emblemList.ChangeEquipEmblem(emblem_id);
        }

        /// <summary>
        ///  選択中の駅員変更
        /// </summary>
		//------------------------------------------------------------
        public void ChangeSelectEmblem(EmblemList.EmblemInfo emblem_info)
        {
            // A null info leaves id 0 and unusable, so the selected view shows id 0 and the equip
            // button is disabled.
            int emblem_id = 0;
            bool is_usable = false;

            if (emblem_info != null)
            {
                emblem_id = emblem_info.Id;
                is_usable = emblem_info.IsUsable;
            }

            ChangeSelectEmblem(emblem_id, is_usable);
        }

		//------------------------------------------------------------
        public void ChangeSelectEmblem(int emblem_id, bool is_usable)
        {
            // Both the detail view and the button are required, because this method updates them
            // together.
            if (_selectEmblemDetail == null || _changeEmblemButton == null)
            {
                return;
            }

            _selectEmblemDetail.ChangeEmblem(emblem_id, is_usable, 0, true);
            // The equip button is enabled only for a usable emblem. For example, false leaves the
            // button disabled.
            _changeEmblemButton.isEnabled = is_usable;
        }

        /// <summary>
        /// 装備ボタン押下
        /// </summary>
		//------------------------------------------------------------
        public void OnClickChangeButton()
        {
            if (_emblemList == null)
            {
                return;
            }

            // The list's current selection is the emblem to equip.
            EmblemList.EmblemInfo tmp = _emblemList.selectEmblemInfo;

            // 使用できないものは装備できない
            if (tmp.IsUsable == false)
            {
                // An unusable emblem sends no request and leaves scrolling running.
                return;
            }

            // 既に装備中のものなら何もしない
            int userEmblemId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.emblemId;
            // Re-selecting the equipped emblem sends no request.
            if (userEmblemId == tmp.Id)
            {
                return;
            }

            // Kept for CallbackSuccess, which equips this id once the request succeeds.
            _changeEmblemId = tmp.Id;

            // スクロールを止める
            _emblemList.StopScroll();

            // Scrolling stays stopped until one of the callbacks, or the popup's OK, resumes it.
            StartCoroutine(StartEditApi());
        }

        /// <summary>
        /// Builds the edit task for _changeEmblemId and waits on the network connect coroutine,
        /// handing it the success, error and error-code callbacks.
        /// </summary>
        private IEnumerator StartEditApi()
        {
            EmblemEditTask task = new EmblemEditTask();
            task.SetParameter(_changeEmblemId);	// 駅員のID

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                task,
                CallbackSuccess,
                CallbackError,
                CallbackLoadErrorCode
            ));
        }

        /// <summary>
        /// Updates the equipped view and the list, then opens the popup. Scrolling resumes only
        /// when that popup's OK is pressed.
        /// </summary>
        private void CallbackSuccess(NetworkTask.ResultCode result_code)
        {
            // 装備中の駅員変更
            ChangeEquipEmblem(_changeEmblemId);
            OpenNotificationPopup();
        }

        /// <summary>
        /// On error, scrolling resumes immediately and the equipped emblem is left unchanged.
        /// </summary>
        private void CallbackError(NetworkTask.ResultCode error)
        {
            // スクロールを再開させる
            _emblemList.ResumeScroll();
        }

        /// <summary>
        /// Shows an API error popup for the code, and scrolling resumes from the popup's close
        /// callback.
        /// </summary>
        void CallbackLoadErrorCode(int error_code)
        {
            FriendListPopupManager.OpenApiErrorResultPopup(
                error_code,
                () =>
                {
                    // スクロールを再開させる
                    _emblemList.ResumeScroll();
                }
            );
        }
    }
}
