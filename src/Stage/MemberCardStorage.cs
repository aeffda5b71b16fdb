/*
 * Runs the screen that lists card storages. It sets up the title bar, tutorial and resource
 * bundles, then starts scene loading. FinishLoad loads two UI atlases, then builds three hidden
 * popups and requests the storage list from the server; the success callback fills a wrapping
 * scroll list with one plate per owned storage plus at most one from master data. Plates call back
 * into this class to open the rename, enter and exit popups. The _connectiong flag blocks popup
 * buttons while a request is pending, and _changingView blocks navigation during transitions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class MemberCardStorage : MemberBase
    {
        private const string PREFAB_NAME_STORAGE_CONTAINER = "Prefabs/View/Member/MemberCardStorageListContainer";
        private const string PREFAB_NAME_STORAGE_RENAME_POPUP = "Prefabs/View/Member/MemberCardStorageRenamePopup";
        private const string PREFAB_NAME_STORAGE_ENTER_EXIT_POPUP = "Prefabs/View/Member/MemberCardStorageEnterExitPopup";

        /// <summary>
        /// Slide-in/out animator. Its in-callback is the only place in this class that clears
        /// _changingView.
        /// </summary>
        [SerializeField]
        private ViewInOutAnime _viewRightIn = null;

        [SerializeField]
        private WrapScrollManager _scrollManager = null;
        
        [SerializeField]
        private UILabel _storageCountLabel = null;

        /// <summary>
        /// The three popup controllers are created hidden in InitView and reused for every plate;
        /// they stay null until InitView runs.
        /// </summary>
        private MemberCardStorageRenamePopup _storageRenamePopup = null;
        private MemberCardStorageEnterExitPopup _enterStoragePopup = null;
        private MemberCardStorageEnterExitPopup _exitStoragePopup = null;

        /// <summary>
        /// Set from work data on each successful list request. PlateSetData reads it by index, so
        /// it must be assigned before CreateList is called.
        /// </summary>
        private List<WorkCardStorage.CardStorage> _storageList = null;

        /// <summary>
        /// Maps each cloned plate object to its container component, so PlateSetData avoids a
        /// GetComponent call on every refresh. Dictionary.Add throws if the same clone is
        /// registered twice.
        /// </summary>
        private Dictionary<GameObject,MemberCardStorageListContainer> _plate = new Dictionary<GameObject,MemberCardStorageListContainer>();

        /// <summary>
        /// Plate whose rename popup is open. The rename request reads its storageId, and the commit
        /// closure updates its label.
        /// </summary>
        private MemberCardStorageListContainer _selectedStorageListContainer = null;

        /// <summary>
        /// Deferred work-data and label update for a rename. It runs only when the setting request
        /// succeeds, then is cleared so it cannot run twice.
        /// </summary>
        private Action _CommitStorageSetting;

        /// <summary>
        /// Starts true so navigation and back input are ignored until the slide-in finishes. It is
        /// set again on each navigation and never cleared afterwards in this class.
        /// </summary>
        private bool _changingView = true;
        /// <summary>
        /// True while a list or rename request is in flight. Cancel and rename-execute ignore
        /// presses until a success, fail or error callback clears it.
        /// </summary>
        private bool _connectiong = false;

        /// <summary>
        /// Filled in FinishLoad and passed unchanged to UnLoadUIAtlasList, so the same two paths
        /// are loaded and unloaded.
        /// </summary>
        private List<string> _atlasList = new List<string>();

        private TutorialTextureView.TutorialId _tutorialId = TutorialTextureView.TutorialId.CardStorage;

        private void Start()
        {
            MasterDataManager masterData = MasterDataManager.instance;
            SceneManager.instance.SetTitleBarTitle(masterData.GetStaticText(StaticText.TextId.Idle0175));
            SceneManager.instance.SetTitleBarExplain(masterData.GetStaticText(StaticText.TextId.Idle0194));
            SceneManager.instance.SetTitleBarButtonEnable(false, false);

            MemberResourceController controller = MemberResourceController.Instance;
            controller.AddLoadResourceList("atlas_member.unity3d", true);
            controller.AddLoadResourceList("atlas_membercardstorage.unity3d", true);
            controller.RegistLoadResourceList();

            _viewRightIn.Init(false, true);
            _viewRightIn.SetStartPosition();

            // Clears the shared enter/exit choice that OpenEnterStoragePopup and
            // OpenExitStoragePopup set later, so no stale value carries over.
            TempData.instance.cardStorageTempData.ResetData();

            // チュートリアル初期化
            _tutorialId = TutorialTextureView.TutorialId.CardStorage;
            // The manager is only created while the storage tutorial is unfinished; otherwise
            // _tutorialManager stays as it was and StartLoad is skipped.
            InitTutorialManager();
            if(_tutorialManager != null){
                _tutorialManager.StartLoad();
            }

            // ロード開始
            gameObject.AddComponent<MemberManager>();
            SceneManager.instance.StartLoad();
        }

        protected void InitTutorialManager()
        {
            // A manager that exists but has not finished loading is left alone, so it is not
            // initialised again mid-load.
            if(_tutorialManager != null && _tutorialManager.IsLoadEnd() == false){
                return;
            }

            if (IsTutorialView() == true) {
                GameObject prefab = Resources.Load("Prefabs/Tutorial/TutorialTextureManager") as GameObject;
                if (prefab != null) {
                    _tutorialManager = NGUITools.AddChild(gameObject, prefab).GetComponent<TutorialTextureManager>();
                    _tutorialManager.Create();
                }
                _tutorialManager.Init(_tutorialId);
            }
        }

        protected bool IsTutorialView() {
            // True until the tutorial finish flag is saved, so the tutorial is shown at most once
            // on this device's local data.
            return !LocalData.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.MemberCardStorage);
        }

        /// <summary>
        /// Called both after the atlases load and in StartViewProcess. The first call that opens
        /// the tutorial saves the finish flag, so IsTutorialView is false on the second call and
        /// nothing reopens.
        /// </summary>
        protected void OpenTutorial(Action callBack = null) {
            if (IsTutorialView() == true) {
                _tutorialManager.Open(FinishTutorial);
                LocalData.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.MemberCardStorage, true);
                LocalData.instance.tutorialData.Save();
                _isTutorial = true;
            }
        }

        override public void FinishLoad()
        {
            _atlasList.Add("Atlas/Member/Member");
            _atlasList.Add("Atlas/MemberCardStorage/MemberCardStorage");
            // Everything in the delegate waits for both atlases. Tutorial finish and InitView run
            // only after the UI art the popups and plates need is available.
            UIAtlasManager.instance.LoadUIAtlasList(_atlasList, delegate(){
                if(_tutorialManager != null){
                    _tutorialManager.FinishLoad();
                    OpenTutorial();
                }
                InitView();
            });
        }

        public override void StartViewProcess()
        {
            SceneManager.instance.PlayHeaderTitleInOutAnimation(true);
            SceneManager.instance.SetFooterEnabled(true);
            SceneManager.instance.SetTitleBarButtonEnable(false, false);

            // 右から入る動き
            _viewRightIn.PlayInAnimation(true);
            // NGUI EventDelegate finds the method by name through reflection, so renaming
            // CallbackRightIn would silently stop _changingView from ever clearing.
            EventDelegate callbackInCommplete = new EventDelegate(this, "CallbackRightIn");
            _viewRightIn.SetInCallBack(callbackInCommplete);

            OpenTutorial();

            base.StartViewProcess();
        }

        public void CallbackRightIn()
        {
            _changingView = false;
        }

        public override void InitView()
        {
            // The plate prefab must be set before CreateList runs in CallbackSuccessListTask,
            // because the scroll manager clones it.
            _scrollManager.prefabPlate = Resources.Load(PREFAB_NAME_STORAGE_CONTAINER) as GameObject;

            CreateRenamePopup();
            CreateEnterStoragePopup();
            CreateExitStoragePopup();

            // ストレージリスト取得
            MemberCardStorageListTask task = new MemberCardStorageListTask();
            task.SetParameter();
            _connectiong = true;
            // The success callback fills the list and starts the fade-out, so the screen stays in
            // its loading state until this request returns.
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessListTask, CallbackFailListTask, CallbackErrorListTask));
        }

        private void CreateRenamePopup()
        {
            // The popup is built on the small titled base. The content prefab is instantiated
            // separately, placed at the origin and parented with AddChild.
            GameObject tmp = NGUITools.AddChild(gameObject, _basePopupTitleS);
            tmp.SetActive(false);
            Popup rootPopup = tmp.GetComponent<Popup>();
            rootPopup.height = 360.0f;
            rootPopup.buttonType = Popup.eButtonType.DISABLECHANGE_CANCEL;
            rootPopup.SetButton();

            GameObject popupResource = Resources.Load(PREFAB_NAME_STORAGE_RENAME_POPUP) as GameObject;
            tmp = GameObject.Instantiate(popupResource);
            tmp.SetActive(true);
            Vector3 tmpPos = tmp.transform.localPosition;
            tmpPos.x = 0.0f;
            tmpPos.y = 0.0f;
            tmp.transform.localPosition = tmpPos;
            _storageRenamePopup = tmp.GetComponent<MemberCardStorageRenamePopup>();
            _storageRenamePopup.rootPopup = rootPopup;
            _storageRenamePopup.CallbackOnOffButton = CallbackOnOffButton;
            rootPopup.AddChild(tmp, 0.0f, 0.0f);
            rootPopup.gameObject.SetActive(false);

            // These buttons are bound by method name through NGUI reflection. The parameters are
            // filled in the order the target methods declare them: the input field first, then the
            // popup.
            EventDelegate[] eventDelegate = new EventDelegate[2];

            eventDelegate[0] = new EventDelegate(this, "OnPushCancelButton");
            eventDelegate[0].parameters[0].value = rootPopup;
            rootPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);

            eventDelegate[1] = new EventDelegate(this, "OnPushRenameExecuteButton");
            eventDelegate[1].parameters[0].value = _storageRenamePopup._renameInput;
            eventDelegate[1].parameters[1].value = rootPopup;
            rootPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate[1]);

            // Built fully, then closed, so it stays hidden until OpenStorageRenamePopup opens it.
            rootPopup.Close();
        }

        /// <summary>
        /// Enter and exit popups use the same content prefab and layout. They differ only in the
        /// title text and the field they are stored in; each has a single close button.
        /// </summary>
        private void CreateEnterStoragePopup()
        {
            // ポップアップリソース読み込み
            GameObject tmp = NGUITools.AddChild(gameObject, _basePopupTitleL);
            tmp.SetActive(false);
            Popup rootPopup = tmp.GetComponent<Popup>();
            rootPopup.height = 580.0f;
            rootPopup.buttonType = Popup.eButtonType.CLOSE;
            rootPopup.SetButton();

            GameObject popupResource = Resources.Load(PREFAB_NAME_STORAGE_ENTER_EXIT_POPUP) as GameObject;
            tmp = GameObject.Instantiate(popupResource);
            tmp.SetActive(true);
            Vector3 tmpPos = tmp.transform.localPosition;
            tmpPos.x = 0.0f;
            tmpPos.y = 0.0f;
            tmp.transform.localPosition = tmpPos;
            _enterStoragePopup = tmp.GetComponent<MemberCardStorageEnterExitPopup>();
            _enterStoragePopup.rootPopup = rootPopup;
            _enterStoragePopup.storageListView = this;
            _enterStoragePopup.SetTitle( MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0185) );
            rootPopup.AddChild(tmp, 0.0f, 0.0f);
            rootPopup.gameObject.SetActive(false);

            EventDelegate[] eventDelegate = new EventDelegate[2];
            eventDelegate[0] = new EventDelegate(this, "OnPushCancelButton");
            eventDelegate[0].parameters[0].value = rootPopup;
            rootPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);

            rootPopup.Close();
        }

        private void CreateExitStoragePopup()
        {
            // ポップアップリソース読み込み
            GameObject tmp = NGUITools.AddChild(gameObject, _basePopupTitleL);
            tmp.SetActive(false);
            Popup rootPopup = tmp.GetComponent<Popup>();
            rootPopup.height = 580.0f;
            rootPopup.buttonType = Popup.eButtonType.CLOSE;
            rootPopup.SetButton();

            GameObject popupResource = Resources.Load(PREFAB_NAME_STORAGE_ENTER_EXIT_POPUP) as GameObject;
            tmp = GameObject.Instantiate(popupResource);
            tmp.SetActive(true);
            Vector3 tmpPos = tmp.transform.localPosition;
            tmpPos.x = 0.0f;
            tmpPos.y = 0.0f;
            tmp.transform.localPosition = tmpPos;
            _exitStoragePopup = tmp.GetComponent<MemberCardStorageEnterExitPopup>();
            _exitStoragePopup.rootPopup = rootPopup;
            _exitStoragePopup.storageListView = this;
            _exitStoragePopup.SetTitle( MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0192) );
            rootPopup.AddChild(tmp, 0.0f, 0.0f);
            rootPopup.gameObject.SetActive(false);

            EventDelegate[] eventDelegate = new EventDelegate[2];
            eventDelegate[0] = new EventDelegate(this, "OnPushCancelButton");
            eventDelegate[0].parameters[0].value = rootPopup;
            rootPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate[0]);

            rootPopup.Close();
        }

        /// <summary>
        /// Ignored while a request is pending, so the popup cannot close before its rename result
        /// arrives.
        /// </summary>
        public void OnPushCancelButton(Popup popup)
        {
            if (_connectiong)
            {
                return;
            }

            popup.Close();
        }

        /// <summary>
        /// The id and name are captured now, so the commit closure applies exactly what was sent
        /// even if the input changes meanwhile. On failure or error the closure is not run and the
        /// popup stays open.
        /// </summary>
        public void OnPushRenameExecuteButton(UIInput inputName, Popup popup)
        {
            if (_connectiong)
            {
                return;
            }

            int _id = _selectedStorageListContainer.storageId;
            string _name = inputName.value;
            _CommitStorageSetting = () =>
            {
                WorkDataManager.instance.cardStorage.GetCardStorage(_id).name = _name;
                _selectedStorageListContainer.SetStorageName(_name);
                popup.Close();
            };

            MemberCardStorageSettingTask task = new MemberCardStorageSettingTask();
            task.SetParameter(_id, _name);
            _connectiong = true;
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessSettingTask, CallbackFailSettingTask, CallbackErrorSettingTask));
        }

        /// <summary>
        /// Handed to the rename popup as its callback, it enables or disables the execute button.
        /// OpenStorageRenamePopup calls it with false, so the button starts disabled.
        /// </summary>
        public void CallbackOnOffButton(bool flag)
        {
            if (_storageRenamePopup != null)
            {
                _storageRenamePopup.rootPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, flag);
            }
        }

        public override void PrepareEndView()
        {
            SceneManager.instance.PlayHeaderTitleInOutAnimation(false);

            // 右から出る動き
            _viewRightIn.SetOutCallBack(new EventDelegate(this, "FinishSceneOutAnime"));
            _viewRightIn.PlayOutAnimation(true);
        }

        public override void FinishLoadFadeIn()
        {
            MemberResourceController controller = MemberResourceController.Instance;
            // Re-registers the resource list and releases the atlases loaded in FinishLoad before
            // the base fade-in handling runs.
            controller.RegistLoadResourceList();

            UIAtlasManager.instance.UnLoadUIAtlasList(_atlasList);

            base.FinishLoadFadeIn();
        }

        private void FinishSceneOutAnime()
        {
            ReleaseUnloadResourceList();
        }

        protected virtual void InitPlate(GameObject clone)
        {
            MemberCardStorageListContainer container = clone.GetComponent<MemberCardStorageListContainer>();
            _plate.Add(clone,container);
            container.storageListView = this;
        }

        /// <summary>
        /// Indices past the owned list are drawn from master data with zero members and false as
        /// the last argument. Example: with two owned storages, index 2 uses master entry Get(3),
        /// since master ids are taken as index plus one.
        /// </summary>
        protected virtual void PlateSetData(GameObject plateObj, int dataIndex)
        {
            MemberCardStorageListContainer container = _plate[plateObj];

            if (dataIndex >= _storageList.Count)
            {
                MasterCardStorageData.CardStorageData cardStorageData = MasterDataManager.instance.masterCardStorageData.Get( dataIndex + 1);
                container.SetStorageData((int)cardStorageData.id, (string)cardStorageData.name, 0, (int)cardStorageData.maxCardNum, false);
            }
            else
            {
                WorkCardStorage.CardStorage cardStorage = _storageList[dataIndex];
                container.SetStorageData(cardStorage.id, cardStorage.name, cardStorage.memberCount, cardStorage.maxCardNum, true);
            }
        }

        public void CallbackSuccessSettingTask( Cute.NetworkTask.ResultCode result )
        {
            // A null closure, such as a success with no rename pending, is skipped. It is then
            // cleared so a later success cannot reapply an old rename.
            if (_CommitStorageSetting != null)
            {
                _CommitStorageSetting();
                _CommitStorageSetting = null;
            }

            _connectiong = false;
        }

        public void CallbackFailSettingTask( Cute.NetworkTask.ResultCode error )
        {
            _connectiong = false;
        }

        /// <summary>
        /// The error code's looked-up name picks the popup. For "RC_NG_WORD_ERROR" the popup just
        /// closes and the user can retry. For any other result, including codes with no entry, the
        /// title button resets the software.
        /// </summary>
        public void CallbackErrorSettingTask(int errorCode)
        {
            _connectiong = false;

            // 表示するテキストを選択
            string dirtyWordsCheckName = string.Empty;
            SkipCuteServerCheckResultCode.codeList.TryGetValue(errorCode, out dirtyWordsCheckName);
            string text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0005);

            if (dirtyWordsCheckName != "RC_NG_WORD_ERROR")
            {
                // 通常エラーはタイトルへ戻す
                SceneManager.instance.OpenApiErrorPopup(errorCode, Popup.eButtonType.TITLE, null, () => Cute.ISoftwareReset.SoftwareReset(), text);
            }else{
                SceneManager.instance.OpenApiErrorPopup(errorCode, Popup.eButtonType.CLOSE, null, null, text);
            }
        }

        public void CallbackSuccessListTask( Cute.NetworkTask.ResultCode result )
        {
            // ストレージリストのデータ更新
            _storageList = WorkDataManager.instance.cardStorage.cardStorageList;
            // With no owned storages, no list is built and the count label is left unchanged, but
            // loading still ends below.
            if (_storageList.Count == 0)
            {
            }else{
                MasterCardStorageData masterCardStorageData = MasterDataManager.instance.masterCardStorageData;

                List<int> releaseIdList = masterCardStorageData.GetReleasedStorageIdList();
                    // Plate count is the released count, capped at owned plus one. Example: 5
                    // released and 2 owned gives 3 plates (two owned, one from master data); 3
                    // released and 3 owned gives 3.
                    int createNum = releaseIdList.Count;
                    if (_storageList.Count < createNum)
                    {
                        createNum = _storageList.Count + 1;
                    }

                    // リストを作成する
                    _scrollManager.CreateList(createNum, InitPlate, PlateSetData);

                    // ストレージ数を更新
                    _storageCountLabel.text = string.Format("{0}/{1}", _storageList.Count, releaseIdList.Count);
            }
            _connectiong = false;

            SceneManager.instance.StartLoadFadeOut();
        }

        public void CallbackFailListTask( Cute.NetworkTask.ResultCode error )
        {
            _connectiong = false;
        }

        public void CallbackErrorListTask(int errorCode)
        {
            _connectiong = false;

            // 表示するテキストを選択
            string text = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0005);

            // A failed list request leaves the screen with nothing to show, so every error offers
            // only a return to title through software reset.
            SceneManager.instance.OpenApiErrorPopup(errorCode, Popup.eButtonType.TITLE, null, () => Cute.ISoftwareReset.SoftwareReset(), text);
        }

        public void OpenStorageRenamePopup(MemberCardStorageListContainer selectContainer, string name)
        {
            _selectedStorageListContainer = selectContainer;
            _storageRenamePopup.DefaultInput(name);
            _storageRenamePopup.rootPopup.Open();
            CallbackOnOffButton(false);
            // Recording the open popup lets the OS back key close it instead of leaving the view.
            _popup = _storageRenamePopup.rootPopup;
        }

        public void OpenEnterStoragePopup(MemberCardStorageListContainer selectContainer)
        {
            // Records that enter was chosen, in temp data shared beyond this view; Start resets
            // it.
            TempData.instance.cardStorageTempData.tmpDataType = TempData.CardStorageTempData.Type.Enter;
            _popup = _enterStoragePopup.rootPopup;
            string storageName = WorkDataManager.instance.cardStorage.GetCardStorage(selectContainer.storageId).name;
            string description = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0203), storageName);
            _enterStoragePopup.SetDescription(description);
            _enterStoragePopup.OpenCardStorageEnterExitPopup();
        }

        public void OpenExitStoragePopup(MemberCardStorageListContainer selectContainer)
        {
            TempData.instance.cardStorageTempData.tmpDataType = TempData.CardStorageTempData.Type.Exit;
            _popup = _exitStoragePopup.rootPopup;
            string storageName = string.Empty;
            // Storage id 0 gets its name from static text rather than a work-data lookup by id.
            if(selectContainer.storageId == 0)
            {
                storageName = MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0186);
            }else{
                storageName = WorkDataManager.instance.cardStorage.GetCardStorage(selectContainer.storageId).name;
            }
            string description = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0204), storageName);
            _exitStoragePopup.SetDescription(description);
            _exitStoragePopup.OpenCardStorageEnterExitPopup();
        }

        /// <summary>
        /// Each navigation method does nothing while a transition is running, and sets
        /// _changingView first so repeated taps cannot queue a second view change.
        /// </summary>
        public void ChangeStorageListView()
        {
            if (_changingView)
            {
                return;
            }

            _changingView = true;
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Member_Card_Storage_List, false);
        }

        public void ChangeStorageSelectListView()
        {
            if (_changingView)
            {
                return;
            }

            _changingView = true;
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Member_Card_Storage_Select_List, false);
        }

        public void ChangeShopView()
        {
            if (_changingView)
            {
                return;
            }

            _changingView = true;
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Shop_Top, false);
        }

        /// <summary>
        /// The tutorial overlay takes priority. Otherwise the back key closes an open popup first
        /// and leaves the view only when no popup is active. The base handler runs before that
        /// choice, unlike OnClickBackButton where it runs last.
        /// </summary>
        public override void OnPushOsBackKey()
        {
            if (_changingView)
            {
                return;
            }

            if(_tutorialManager != null && _tutorialManager.IsOpen()){
                return;
            }

            base.OnPushOsBackKey();

            if (_popup != null && _popup.IsActive())
            {
                _popup.Close();
            }else{
                _changingView = true;

                ChangeViewMemberTop();
            }
        }

        public override void OnClickBackButton()
        {
            if (_changingView)
            {
                return;
            }

            if(_tutorialManager != null && _tutorialManager.IsOpen()){
                return;
            }

            _changingView = true;

            ChangeViewMemberTop();

            base.OnClickBackButton();
        }
    }
}
