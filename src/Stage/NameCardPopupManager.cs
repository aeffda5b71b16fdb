/*
 * Builds, opens and closes the name card popups (background, album, emblem, ID search,
 * confirmations, results, card plate, list type selection and effect settings). Each Create method
 * puts a shell prefab under _popupParent, places a content prefab inside it, and keeps both in a
 * field pair. It also wires the first button to OnPushCloseButton and usually the second button to
 * a callback from the caller. Open(type) must come after the matching Create call; it sets height
 * and before/after-open hooks, then records the popup in _activePopup and _activePopupType.
 * ClosePopup, IsPopupOpen and OnPushCloseButton act on that recorded state.
 */
using UnityEngine;

namespace Stage
{
    public class NameCardPopupManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _popupParent; //!< ポップアップ親オブジェクト

        [SerializeField]
        private GameObject _prefabNoTitlePopupS; //!< 内容のみのタイプ（小）ポップアッププレハブ

        [SerializeField]
        private GameObject _prefabNoTitlePopupL; //!< 内容のみのタイプ（大）ポップアッププレハブ

        [SerializeField]
        private GameObject _prefabTitlePopupS; //!< タイトル付き（小）ポップアッププレハブ

        [SerializeField]
        private GameObject _prefabTitlePopupL; //!< タイトル付き（大）ポップアッププレハブ

        [SerializeField]
        private GameObject _prefabNameCardBgList; //!< ネームカード背景リストプレハブ

        [SerializeField]
        private GameObject _prefabNameCardAlbumList; //!< ネームカードアルバムリストプレハブ

        [SerializeField]
        private GameObject _prefabNameCardEmblemList; //!< ネームカードエンブレムリストプレハブ

        [SerializeField]
        private GameObject _prefabNameCardExchange; //!< ネームカードID交換プレハブ

        [SerializeField]
        private GameObject _prefabNameCardConfirm; //!< ネームカード確認付きポップアッププレハブ

        [SerializeField]
        private GameObject _prefabNameCardPlate; //!< ネームカードプレハブ

        [SerializeField]
        private GameObject _prefabNameCardListTypeSelect; //!< リストタイプ選択プレハブ

        [SerializeField]
        private GameObject _prefabNameCardSetting; //!< 演出設定プレハブ

        /// <summary>
        /// Each Popup field holds a shell made by a Create method, and the field after it holds
        /// that shell's content component. Both stay null until that Create method runs, and Open
        /// reads them without null checks.
        /// </summary>
        private Popup _popupBgList;
        private NameCardBgListPopup _bgList;
        private Popup _popupAlbumList;
        private NameCardAlbumListPopup _albumList;

        /// <summary>
        /// Set by the Album after-open hook from selectCardId and read only by OnPushCloseButton
        /// while the active type is Album.
        /// </summary>
        private int _openedId; //!< ポップアップを開いた時のID　キャンセル時、このＩＤに戻す

        private Popup _popupEmblemList;
        private NameCardEmblemListPopup _emblemList;

        private Popup _popupExchange;
        private NameCardExchangePopup _exchange;

        private Popup _popupConfirm;
        private NameCardConfirmPopup _confirm;

        /// <summary>
        /// The result popup reuses the confirm content prefab in a small no-title shell, so it is a
        /// separate instance from _popupConfirm and can be shown alongside it.
        /// </summary>
        private Popup _popupResult;
        private NameCardConfirmPopup _result;

        private Popup _popupNameCardPlate;
        private NameCardPlate _nameCardPlate;

        private Popup _popupNameCardListTypeSelect;
        private EventDelegate _popupNameCardListTypeSelectOkCallback;
        private NameCardListTypeSelectPopup _listTypeSelect;
        /// <summary>
        /// Copied into the radio button's selectIndex just before the list type popup opens. No
        /// shown code copies the choice back, so callers keep it current through
        /// radioButtonTypeSelect.
        /// </summary>
        private int _radioButtonTypeSelect;

        private Popup _popupNameCardSetting;
        private EventDelegate _popupNameCardSettingOkCallback;
        private NameCardSettingPopup _requestSetting;

        /// <summary>
        /// The popup most recently shown by Open. It is not cleared when that popup closes, so
        /// ClosePopup and IsPopupOpen also ask it whether it is still active.
        /// </summary>
        private Popup _activePopup;

        //!< 開いてるポップアップの種類
        private ePopupType _activePopupType;

        //!< ポップアップの確定ボタン処理（各ポップアップで共通する場合はここに処理を代入）
        private EventDelegate _okButtonCallback;

        // ポップアップの確定ボタンの処理
        private EventDelegate[] _confirmCallbacks;

        //!< ID検索ポップアップを初めて開くか
        private bool _isSearchPopupFirst = true;

        //!< ポップアップ高さ
        private const int DEFAULT_POPUP_HEIGHT = 600;

        /// <summary>
        /// The numeric values also index _confirmCallbacks: ConfirmApply is 6, ConfirmGet is 15,
        /// and Max is 19, which matches the array length. Reordering entries changes which slot a
        /// confirm callback is read from.
        /// </summary>
        public enum ePopupType
        {
            None,			//!< なし

            BgList,			//!< 背景リストポップアップ
            Album,			//!< アルバムリストポップアップ
            Emblem,			//!< エンブレムリストポップアップ
            Exchange,		//!< ID検索ポップアップ
            ConfirmEditNotSave, //!< 編集前確認ポップアップ
            ConfirmApply,   //!< 申請確認
            ConfirmResult,  //!< 結果通知
            ConfirmExchange,//!< 交換確認
            ConfirmTurnDown,//!< 辞退確認
            ConfirmAllExchange,//!< 全体交換確認
            ConfirmAllDeny,//!< 全体辞退
            ConfirmFavorite,//!< お気に入り追加
            ConfirmRelease,//!< お気に入り解除
            ConfirmDelete,//!< お気に入り追加履歴削除
            ConfirmGet,//!< 名刺交換申請受け取り
            NameCardPlate,  //!< ネームカード
            ListTypeSelect,  //!< リストタイプ選択
            Setting,         //!< カード演出設定

            Max
        }

        // 各ゲッター
        public NameCardBgListPopup bgList { get { return _bgList; } }
        public NameCardAlbumListPopup albumList { get { return _albumList; } }
        public NameCardEmblemListPopup emblemList { get { return _emblemList; } }
        public NameCardExchangePopup exchange { get { return _exchange; } }
        public NameCardConfirmPopup confirm { get { return _confirm; } }
        public NameCardConfirmPopup result { get { return _result; } }
        public NameCardPlate nameCardPlate { get { return _nameCardPlate; } }
        /// <summary>
        /// Read only inside CreatePopupListTypeSelect, so it must be assigned before that call.
        /// Assigning it later does not reach a popup that already exists.
        /// </summary>
        public EventDelegate popupNameCardListTypeSelectOkCallback { set { _popupNameCardListTypeSelectOkCallback = value; } }
        public NameCardListTypeSelectPopup listTypeSelect { get { return _listTypeSelect;} }
        public int radioButtonTypeSelect { get { return _radioButtonTypeSelect; } set { _radioButtonTypeSelect = value; } }
        /// <summary>
        /// Like the list type callback, this is attached only when CreatePopupSetting runs, so it
        /// must be assigned first.
        /// </summary>
        public EventDelegate popupNameCardSettingOkCallback { set { _popupNameCardSettingOkCallback = value; } }
        public NameCardSettingPopup requestSetting { get { return _requestSetting; } }

        /// <summary>
        /// Read each time an EditNotSave, Exchange or TurnDown confirmation opens, so it can be
        /// changed between opens of the shared confirm popup.
        /// </summary>
        public EventDelegate okButtonCallback { set { _okButtonCallback = value; } }
        /// <summary>
        /// CreatePopupConfirm replaces this array with a new empty one, so entries must be stored
        /// after that call. Entries stored earlier are lost.
        /// </summary>
        public EventDelegate[] confirmCallbacks { set { _confirmCallbacks = value; } get { return _confirmCallbacks;} }


		//! no title popup L の作成
		private Popup CreateInnerPopupNoTitleL<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            // NGUITools.AddChild makes the shell a child of _popupParent. The other three helpers
            // do the same work and differ only in which shell prefab they use.
            GameObject popupParent = NGUITools.AddChild(_popupParent.gameObject, _prefabNoTitlePopupL);
            Popup popup = popupParent.GetComponent<Popup>();
            popup.buttonType = buttonType;
            // The content is instantiated without a parent and activated at a zero local position;
            // popup.AddChild then places it inside the shell.
            GameObject res = GameObject.Instantiate(prefabPopup);
            res.SetActive(true);
            res.transform.localPosition = Vector3.zero;
            popup.AddChild(res);
            // The out value is null if the content prefab lacks a T component, and the Create
            // callers then call Init on it unchecked.
            innnerPopup = res.GetComponent<T>();

            return popup;
        }

		//! title popup L の作成
		private Popup CreateInnerPopupTitleL<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            GameObject popupParent = NGUITools.AddChild(_popupParent.gameObject, _prefabTitlePopupL);
            Popup popup = popupParent.GetComponent<Popup>();
            popup.buttonType = buttonType;
            GameObject res = GameObject.Instantiate(prefabPopup);
            res.SetActive(true);
            res.transform.localPosition = Vector3.zero;
            popup.AddChild(res);
            innnerPopup = res.GetComponent<T>();

            return popup;
        }

		//! no title popup S の作成
		private Popup CreateInnerPopupNoTitleS<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            GameObject popupParent = NGUITools.AddChild(_popupParent.gameObject, _prefabNoTitlePopupS);
            Popup popup = popupParent.GetComponent<Popup>();
            popup.buttonType = buttonType;
            GameObject res = GameObject.Instantiate(prefabPopup);
            res.SetActive(true);
            res.transform.localPosition = Vector3.zero;
            popup.AddChild(res);
            innnerPopup = res.GetComponent<T>();

            return popup;
        }

		//! title popup S の作成
		private Popup CreateInnerPopupTitleS<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            GameObject popupParent = NGUITools.AddChild(_popupParent.gameObject, _prefabTitlePopupS);
            Popup popup = popupParent.GetComponent<Popup>();
            popup.buttonType = buttonType;
            GameObject res = GameObject.Instantiate(prefabPopup);
            res.SetActive(true);
            res.transform.localPosition = Vector3.zero;
            popup.AddChild(res);
            innnerPopup = res.GetComponent<T>();

            return popup;
        }

		//! 背景リストポップアップの作成
		public void CreatePopupBgList(int bgId)
        {
            // The background list gets only a close button, so no caller callback is attached
            // here; the bgId argument is not used in the body.
            _popupBgList = this.CreateInnerPopupTitleL<NameCardBgListPopup>(out _bgList, _prefabNameCardBgList, Popup.eButtonType.CLOSE);
            _bgList.Init();

			{
                // NGUI's EventDelegate finds OnPushCloseButton by its name string, and
                // parameters[0] is its Popup argument. Renaming that method or changing its
                // parameter stops every close button built this way.
                EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                eventClose.parameters[0].value = _popupBgList;
                _popupBgList.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
            }

            SetPopupDepthWithSortOrder(_popupBgList);
        }

		//! アルバムリストポップアップの作成
		public void CreatePopupAlbumList(EventDelegate eventDelegate, int cardId)
        {
            _popupAlbumList = this.CreateInnerPopupTitleL<NameCardAlbumListPopup>(out _albumList, _prefabNameCardAlbumList, Popup.eButtonType.OK_CANCEL);
            _albumList.Init();
            // Marks cardId as selected before the popup opens. When the popup opens, the
            // after-open hook records that selection in _openedId for cancel.
            _albumList.ResetSelectIconData(cardId);

			{
                EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                eventClose.parameters[0].value = _popupAlbumList;
                _popupAlbumList.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
            }
            // The OK button runs the caller's delegate directly, with no handling by this class.
            _popupAlbumList.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegate);
        }

		//! エムブレムリストポップアップの作成
		public void CreatePopupEmblemList(EventDelegate okButtonCallback, int emblemId1, int emblemId2 = 0)
        {
            _popupEmblemList = this.CreateInnerPopupTitleL<NameCardEmblemListPopup>(out _emblemList, _prefabNameCardEmblemList, Popup.eButtonType.OK_CANCEL);
            _emblemList.Init();
            // The list is hidden while its download set is built; OpenEmblemList runs after the
            // popup finishes opening.
            _emblemList.ChangeVisibleEmblemList(false);

            // ダウンロード条件の作成
            int emblemIndex = emblemId1;
            // Finds the visible list index for emblemId1 and asks for the end of the load block
            // around it. The download list is then built from both IDs and extended to that end
            // before loading, with no completion callback.
            int visibleEmblemListIndex = _emblemList.SearchVisibleEmblemIndex(emblemIndex);
            int end = _emblemList.CalcLoadBlockAround(visibleEmblemListIndex);
            _emblemList.CreateDownloadEmblemList(0, emblemIndex, emblemId2);
            _emblemList.AddDownloadEmblemList(end);
            _emblemList.LoadEmblem(null);

			{
                EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                eventClose.parameters[0].value = _popupEmblemList;
                _popupEmblemList.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
            }
			_popupEmblemList.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonCallback);
        }

		//! ＩＤ検索ポップアップの作成
		public void CreatePopupExchange(EventDelegate okButtonCallback)
        {
            _popupExchange = this.CreateInnerPopupTitleS<NameCardExchangePopup>(out _exchange, _prefabNameCardExchange, Popup.eButtonType.OK_CANCEL);
            _exchange.Init();

			{
                EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                eventClose.parameters[0].value = _popupExchange;
                _popupExchange.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
            }

            // The caller's delegate must have at least one parameter. Its first one is bound to
            // the exchange content's _inputId, so the OK handler receives that input.
            okButtonCallback.parameters[0].value = _exchange._inputId;
			_popupExchange.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonCallback);

            SetPopupDepthWithSortOrder(_popupExchange);
        }

		//! 確認ポップアップの作成
		public void CreatePopupConfirm()
        {
            _popupConfirm = this.CreateInnerPopupTitleS<NameCardConfirmPopup>(out _confirm, _prefabNameCardConfirm, Popup.eButtonType.CLOSE);
            _confirm.Init();
            // Sized by ePopupType.Max (19) so any type can index it. For example, ConfirmGet reads
            // slot 15.
            _confirmCallbacks = new EventDelegate[19];

            SetPopupDepthWithSortOrder(_popupConfirm);
        }

		//! 結果ポップアップの作成
		public void CreatePopupResult()
        {
            _popupResult = this.CreateInnerPopupNoTitleS<NameCardConfirmPopup>(out _result, _prefabNameCardConfirm, Popup.eButtonType.CLOSE);
            _result.Init();

			{
                EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                eventClose.parameters[0].value = _popupResult;
                _popupResult.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
            }
            SetPopupDepthWithSortOrder(_popupResult);
        }

		//! ネームカードポップアップの作成
		public void CreatePopupNameCardPlate()
        {
            _popupNameCardPlate = this.CreateInnerPopupNoTitleL<NameCardPlate>(out _nameCardPlate, _prefabNameCardPlate, Popup.eButtonType.CLOSE);
            _nameCardPlate.Init();
            _nameCardPlate.SetPopupVer();

			{
                EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                eventClose.parameters[0].value = _popupNameCardPlate;
                _popupNameCardPlate.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
            }
        }

        //! リストタイプ選択ポップアップの作成
        public void CreatePopupListTypeSelect()
        {
            _popupNameCardListTypeSelect = this.CreateInnerPopupTitleL<NameCardListTypeSelectPopup>(out _listTypeSelect, _prefabNameCardListTypeSelect, Popup.eButtonType.OK_CANCEL);
            _listTypeSelect.Init();

            {
                EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                eventClose.parameters[0].value = _popupNameCardListTypeSelect;
                _popupNameCardListTypeSelect.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
            }
            // With no callback set, OK gets no handler here; the cancel button still closes.
            if (_popupNameCardListTypeSelectOkCallback != null)
            {
                _popupNameCardListTypeSelect.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, _popupNameCardListTypeSelectOkCallback);
            }
        }

        //! 演出設定ポップアップの作成
        public void CreatePopupSetting()
        {
            _popupNameCardSetting = this.CreateInnerPopupTitleL<NameCardSettingPopup>(out _requestSetting, _prefabNameCardSetting, Popup.eButtonType.OK_CANCEL);
            _requestSetting.Init();

            {
                EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                eventClose.parameters[0].value = _popupNameCardSetting;
                _popupNameCardSetting.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
            }
            // Same rule as the list type popup: the OK handler must already be set through
            // popupNameCardSettingOkCallback.
            if (_popupNameCardSettingOkCallback != null)
            {
                _popupNameCardSetting.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, _popupNameCardSettingOkCallback);
            }

            SetPopupDepthWithSortOrder(_popupNameCardSetting);
        }

		//! ポップアップの表示
		public void Open(ePopupType type)
        {
            // The type is stored even for None or Max, which match no case. In that case
            // _activePopup keeps the previous popup while _activePopupType no longer matches it.
            _activePopupType = type;
            switch (type) {
                case ePopupType.BgList:
                    _popupBgList.height = DEFAULT_POPUP_HEIGHT;
                    // The list content is filled only after the open finishes, so it is refilled
                    // on every open.
                    _popupBgList.SetCallbackFuncAfterOpningPopup(() => {
                        _bgList.OpenBgList();
                    });
                    _popupBgList.Open();
                    _activePopup = _popupBgList;
                    break;
			    case ePopupType.Album:
				    _popupAlbumList.height = DEFAULT_POPUP_HEIGHT;
				    // Records the current selection once the popup has opened. A later cancel
				    // through OnPushCloseButton restores it even if the user clicked other cards.
				    _popupAlbumList.SetCallbackFuncForTimingAction(Popup.eCallbackTiming.AFTER_OPEN, () => {
					    _openedId = _albumList.selectCardId;
					    _albumList.OpenAlbumList();
				    });
				    _popupAlbumList.Open();
				    _activePopup = _popupAlbumList;
				    break;
			    case ePopupType.Emblem:
				    _popupEmblemList.height = DEFAULT_POPUP_HEIGHT;
				    _popupEmblemList.SetCallbackFuncAfterOpningPopup(() => {
					    _emblemList.OpenEmblemList();
				    });
				    _popupEmblemList.Open();
				    _activePopup = _popupEmblemList;
				    break;
			    case ePopupType.Exchange:
                    // Fixed heights per type: 600 for the lists, 432 for ID search, 580 for the
                    // card plate and settings, and 350 for list type selection.
                    _popupExchange.height = 432;
                    // Called on every open. On the first open only, the after-open hook calls it
                    // once more and then clears _isSearchPopupFirst.
                    _exchange.ChageInputType();
                    _popupExchange.SetCallbackFuncBeforeOpningPopup(() => {
				        // The before-open hook empties the ID field, so the previous search never
				        // shows when the popup reopens.
				        _exchange.ClearInputId();
				    });
                    _popupExchange.SetCallbackFuncAfterOpningPopup(() => {
				        if (_isSearchPopupFirst)
				        {
					        _exchange.ChageInputType();
					        _isSearchPopupFirst = false;
				        }
				        // Turning the content off and on again reruns its Unity OnDisable and
				        // OnEnable after the open finishes. The same pattern is used for the
				        // confirm, result, plate, list type and settings contents.
				        _exchange.gameObject.SetActive(false);
                        _exchange.gameObject.SetActive(true);
				    });

				    _popupExchange.Open();
				    _activePopup = _popupExchange;
				    break;
				case ePopupType.ConfirmEditNotSave:
				case ePopupType.ConfirmApply:
				case ePopupType.ConfirmExchange:
                case ePopupType.ConfirmTurnDown:
                case ePopupType.ConfirmAllExchange:
                case ePopupType.ConfirmAllDeny:
                case ePopupType.ConfirmFavorite:
                case ePopupType.ConfirmRelease:
                case ePopupType.ConfirmDelete:
                case ePopupType.ConfirmGet:
                    // Height and button callbacks are set before Open, so the message already set
                    // on _confirm decides the size through GetHeight.
                    SetConfirmPopupButtonDataWithHeight(type);
				    _popupConfirm.SetCallbackFuncAfterOpningPopup(() => {
				        _confirm.gameObject.SetActive(false);
                        _confirm.gameObject.SetActive(true);
				    });

				    _popupConfirm.Open();
				    _activePopup = _popupConfirm;
				    break;
				case ePopupType.ConfirmResult:
				    SetConfirmPopupButtonDataWithHeight(type);
				    _popupResult.SetCallbackFuncAfterOpningPopup(() => {
				        _result.gameObject.SetActive(false);
                        _result.gameObject.SetActive(true);
				    });

				    _popupResult.Open();
				    _activePopup = _popupResult;
				    break;
				case ePopupType.NameCardPlate:
                    _popupNameCardPlate.height = 580;
                    _popupNameCardPlate.SetCallbackFuncAfterOpningPopup(() => {
				        _nameCardPlate.gameObject.SetActive(false);
                        _nameCardPlate.gameObject.SetActive(true);
				    });
				    _popupNameCardPlate.Open();
				    _activePopup = _popupNameCardPlate;
				    break;
                case ePopupType.ListTypeSelect:
                    _popupNameCardListTypeSelect.height = 350;
                    _popupNameCardListTypeSelect.SetCallbackFuncBeforeOpningPopup(() => {
                        _listTypeSelect.radioButton.selectIndex = _radioButtonTypeSelect;
                    });
                    _popupNameCardListTypeSelect.SetCallbackFuncAfterOpningPopup(() => {
                        _listTypeSelect.gameObject.SetActive(false);
                        _listTypeSelect.gameObject.SetActive(true);
                    });
                    _popupNameCardListTypeSelect.Open();
                    _activePopup = _popupNameCardListTypeSelect;
                    break;
                case ePopupType.Setting:
                    _popupNameCardSetting.height = 580;
                    // ReseScrollVieew is a method group passed as the before-open action, so it
                    // runs each time the settings popup opens.
                    _popupNameCardSetting.SetCallbackFuncForTimingAction(Popup.eCallbackTiming.BEFORE_OPEN, _requestSetting.ReseScrollVieew);
                    _popupNameCardSetting.SetCallbackFuncAfterOpningPopup(() => {
                        _requestSetting.gameObject.SetActive(false);
                        _requestSetting.gameObject.SetActive(true);
                    });
                    _popupNameCardSetting.Open();
                    _activePopup = _popupNameCardSetting;
                    break;
		    }
        }

		//! ポップアップの確認ボタンの処理設定
		private void SetConfirmPopupButtonDataWithHeight(ePopupType popupType)
        {
            // The first three confirm cases use the shared _okButtonCallback. The later group
            // takes its OK handler from _confirmCallbacks by enum value, and ConfirmResult just
            // sizes the result popup with a close button.
            switch (popupType) {
                case ePopupType.ConfirmEditNotSave:
                    _popupConfirm.height = _confirm.GetHeight();
                    _popupConfirm.buttonType = Popup.eButtonType.OK_CANCEL;

				    {
                        EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                        eventClose.parameters[0].value = _popupConfirm;
                        _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
                    }

				    // With a null shared callback, nothing is assigned to the second button here.
				    if (_okButtonCallback != null)
                    {
                        _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, _okButtonCallback);
					}
                    break;
                case ePopupType.ConfirmResult:
                    _popupResult.height = _result.GetHeight();
                    _popupResult.buttonType = Popup.eButtonType.CLOSE;
                    break;
                case ePopupType.ConfirmExchange:
                    _popupConfirm.height = _confirm.GetHeight();
                    _popupConfirm.buttonType = Popup.eButtonType.OK_CANCEL;

					{
						EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
						eventClose.parameters[0].value = _popupConfirm;
						_popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
					}
					if (_okButtonCallback != null)
                    {
	                    _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, _okButtonCallback);
                    }
                    break;
                case ePopupType.ConfirmTurnDown:
                    _popupConfirm.height = _confirm.GetHeight();
                    _popupConfirm.buttonType = Popup.eButtonType.OK_CANCEL;

					{
						EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
						eventClose.parameters[0].value = _popupConfirm;
						_popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
					}
					if (_okButtonCallback != null)
                    {
	                    _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, _okButtonCallback);
                    }
                    break;
                case ePopupType.ConfirmApply:
                case ePopupType.ConfirmAllExchange:
                case ePopupType.ConfirmAllDeny:
                case ePopupType.ConfirmFavorite:
                case ePopupType.ConfirmRelease:
                case ePopupType.ConfirmDelete:
                case ePopupType.ConfirmGet:
                    _popupConfirm.height = _confirm.GetHeight();
                    _popupConfirm.buttonType = Popup.eButtonType.OK_CANCEL;

                    {
                        EventDelegate eventClose = new EventDelegate(this, "OnPushCloseButton");
                        eventClose.parameters[0].value = _popupConfirm;
                        _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventClose);
                    }
                    // Needs CreatePopupConfirm to have run first; otherwise _confirmCallbacks is
                    // null and indexing it throws. For ConfirmFavorite this reads slot 12.
                    var delegation = _confirmCallbacks[(int)popupType];
                    if (delegation != null)
                    {
                        _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, delegation);
                    }
                    break;
            }
        }

		//! ポップアップの描画順序とデプス設定
		private void SetPopupDepthWithSortOrder(Popup popup)
        {
            // Every popup passed here gets the same fixed depth and sort order.
            popup.SetDepth(1101);
            popup.SetSortOrder(10501);
        }

		//! ポップアップのクローズ処理
		private void OnPushCloseButton(Popup popup)
		{
			// The album's cancel is its first button, so closing restores the selection saved in
			// _openedId and drops any unconfirmed pick.
			if (_activePopupType == ePopupType.Album)
			{
				_albumList.ResetSelectIconData(_openedId);
			}

			popup.Close();
		}

		//! ポップアップ閉じる
		public void ClosePopup()
        {
			// Returns quietly before any popup has been opened.
			if(_activePopup == null) return;
            if (_activePopup.IsActive())
			{
				//アルバム「フィルター機能」の場合。
				if (_activePopupType == ePopupType.Album && _albumList.albumFilterPopupDialog != null && _albumList.albumFilterPopupDialog.activeSelf)
				{
					// While the album filter dialog is shown and backLeyFlag is false, nothing
					// closes at all.
					if(!_albumList.backLeyFlag)
					{
						return;
					}
					// Cancels the filter choice. If an active PopupManage is found, only that is
					// closed and the album stays open; otherwise the album popup closes below.
					AlbumFilterPopupDialog popup = _albumList.albumFilterPopupDialog.GetComponent<AlbumFilterPopupDialog>();
					popup.CancelFilterType();
					PopupManage manage = FindObjectOfType<PopupManage>();
					if(manage != null && manage.IsActive())
					{
						manage.Close();
						return;
					}
				}

				// Calls Close on the popup directly, so the album selection reset in
				// OnPushCloseButton does not happen on this path.
				_activePopup.Close();
			}
        }

		//! ポップアップが開いているか調べる
		public bool IsPopupOpen()
        {
            // False before the first Open. Afterwards it depends on whether the last opened popup
            // is still active.
            if (_activePopup == null)
            {
                return false;
            }
            return _activePopup.IsActive();
        }

		//! アルバムリストのokボタン有効か無効か
		public void AlbumListOkButtonEnabled(bool enable)
		{
			// Enables or disables the album OK button, which is the second button;
			// CreatePopupAlbumList must have run first.
			_popupAlbumList.SetEnabledButton(Popup.eButtonIndex.SECOND, enable);
		}
	}
}
