/*
 * Builds and shows the exchange screen's three popups: purchase confirm, purchase result and
 * filter. Each one wraps an inner content prefab in a shared outer frame prefab under
 * _popupParent. The matching Create method must run before Open for a type, because Open sets the
 * height on the stored Popup and opens it; calling Create again replaces the stored references.
 * Open records the active popup and its type, which IsPopupOpen, ClosePopup and the close button
 * callback read; closing the confirm popup also resets its scroll view. The confirm, result and
 * filter properties expose the inner components so callers can fill them before opening.
 */
using UnityEngine;


namespace Stage
{
    public class ExchangePopupManager : MonoBehaviour
    {
        /// <summary>
        /// None is the state before any Open; Open has no case for None or Max, so they only change
        /// the recorded type.
        /// </summary>
        public enum ePopupType
        {
            None = 0,

            Confirm,
            Result,
            Filter,

            Max
        }

        // ポップアップ高さ
        private const float POPUP_HEIGHT_CONFIRM_ITEM = 600f;
        /// <summary>
        /// Heights are picked in Open: the shop variants with a caution line are taller than the
        /// plain shop ones.
        /// </summary>
        private const float POPUP_HEIGHT_CONFIRM_SHOP = 560f;
        private const float POPUP_HEIGHT_CONFIRM_SHOP_CAUTION = 600f;
        private const float POPUP_HEIGHT_RESULT_ITEM = 390f;
        private const float POPUP_HEIGHT_RESULT_SHOP = 355f;
        private const float POPUP_HEIGHT_RESULT_SHOP_CAUTION = 420f;
        private const float POPUP_HEIGHT_FILTER = 400f;

        
        /// <summary>
        /// Every frame prefab is added as a child of this object.
        /// </summary>
        [SerializeField]
        private GameObject _popupParent = null;
        /// <summary>
        /// Frames: no-title small for the result, title small for the confirm, title large for the
        /// filter.
        /// </summary>
        [SerializeField]
        private GameObject _prfbNoTitlePopupS = null;
        [SerializeField]
        private GameObject _prfbTitlePopupS = null;
        [SerializeField]
        private GameObject _prfbTitlePopupL = null;
        /// <summary>
        /// Inner content prefabs; each must carry the component type requested in its Create
        /// method.
        /// </summary>
        [SerializeField]
        private GameObject _prfbExchangeConfirm = null;
        [SerializeField]
        private GameObject _prfbExchangeResult = null;
        [SerializeField]
        private GameObject _prfbExchangeFilter = null;


        /// <summary>
        /// Set by Open and not cleared by closing, so IsPopupOpen asks the popup itself whether it
        /// is still active.
        /// </summary>
        private Popup _activePopup = null;
        private ePopupType _activePopupType = ePopupType.None;

        #region 購入確認用ポップアップ情報

        private Popup _popupConfirm;
        private ExchangeConfirmPopup _confirm;
        /// <summary>
        /// Null until CreatePopupConfirm has run.
        /// </summary>
        public ExchangeConfirmPopup confirm { get { return _confirm; } }

        #endregion

        #region 購入結果確認用ポップアップ情報

        private Popup _popupResult;
        private ExchangeResultPopup _result;
        public ExchangeResultPopup result { get { return _result; } }

        #endregion

        #region 絞りこみ確認用ポップアップ情報

        private Popup _popupFilter;
        private ExchangeFilterPopup _filter;
        public ExchangeFilterPopup filter { get { return _filter; } }

        #endregion



        /// <summary>外枠付き半分サイズの子ポップアップを生成</summary>
		private Popup CreateInnerPopupTitleS<T>(out  T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            // The frame is created under the parent. The inner prefab is instantiated separately,
            // placed at the local origin and handed to the frame, and the requested component is
            // read from its root.
            var obj = NGUITools.AddChild(_popupParent.gameObject, _prfbTitlePopupS);
            var popup = obj.GetComponent<Popup>();
            popup.buttonType = buttonType;

            var innter = GameObject.Instantiate<GameObject>(prefabPopup);
            innter.SetActive(true);
            innter.transform.localPosition = Vector3.zero;

            popup.AddChild(innter);

            innnerPopup = innter.GetComponent<T>();

            return popup;
        }

        /// <summary>外枠なし半分サイズの子ポップアップを生成</summary>
		private Popup CreateInnerPopupNoTitleS<T>(out  T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            // Same steps as the titled small frame, using the frame without a title.
            var obj = NGUITools.AddChild(_popupParent.gameObject, _prfbNoTitlePopupS);
            var popup = obj.GetComponent<Popup>();
            popup.buttonType = buttonType;

            var innter = GameObject.Instantiate<GameObject>(prefabPopup);
            innter.SetActive(true);
            innter.transform.localPosition = Vector3.zero;

            popup.AddChild(innter);

            innnerPopup = innter.GetComponent<T>();

            return popup;
        }

        /// <summary>外枠付き完全サイズ子ポップアップを生成</summary>
		private Popup CreateInnerPopupTitleL<T>(out  T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            // Same steps again, with the large titled frame.
            var obj = NGUITools.AddChild(_popupParent.gameObject, _prfbTitlePopupL);
            var popup = obj.GetComponent<Popup>();
            popup.buttonType = buttonType;

            var innter = GameObject.Instantiate<GameObject>(prefabPopup);
            innter.SetActive(true);
            innter.transform.localPosition = Vector3.zero;

            popup.AddChild(innter);
            
            innnerPopup = innter.GetComponent<T>();

            return popup;
        }

        /// <summary>購入確認用ポップアップ生成</summary>
        /// <param name="exchangeCallback">交換ボタンを押した時のコールバック</param>
        public void CreatePopupConfirm(EventDelegate exchangeCallback)
        {
            // Defaults to Trade/Cancel buttons; the MoneyShop view uses Buy/Cancel instead.
            Popup.eButtonType buttonType = Popup.eButtonType.TRADE_CANCEL;
            if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.MoneyShop)
            {
                buttonType = Popup.eButtonType.BUY_CANCEL;
            }

            _popupConfirm = this.CreateInnerPopupTitleS<ExchangeConfirmPopup>(out _confirm, _prfbExchangeConfirm, buttonType);
            _confirm.Init();

            // 閉じるボタンにクローズ用のコールバック処理を設定
            var cb = new EventDelegate(this, "OnPushCloseButton");
            // The delegate finds the private OnPushCloseButton by name, so renaming that method
            // breaks closing. Its first parameter is given this popup so the handler closes the
            // right one.
            cb.parameters[0].value = _popupConfirm;
            _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cb);

            // 交換ボタンに交換用のコールバック処理を設定
            if (exchangeCallback != null)
            {
                // The callback's first parameter receives the confirm component, so its target
                // method must take that as its first argument.
                exchangeCallback.parameters[0].value = _confirm;
                _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, exchangeCallback);
            }

            // 重なり順序を強制的に設定
            _popupConfirm.SetDepth(1001);
            // All three popups use the same depth 1001 and sort order 10501.
            _popupConfirm.SetSortOrder(10501);
        }

        /// <summary>購入結果用ポップアップ生成</summary>
        public void CreatePopupResult()
        {
            // The result popup has a single OK button, and that first button closes it.
            _popupResult = this.CreateInnerPopupNoTitleS<ExchangeResultPopup>(out _result, _prfbExchangeResult, Popup.eButtonType.OK);
            _result.Init();

            // バナータッチでポップアップを閉じる
            var cb = new EventDelegate(this, "OnPushCloseButton");
            cb.parameters[0].value = _popupResult;
            _popupResult.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cb);

            // 重なり順序を強制的に設定
            _popupResult.SetDepth(1001);
            _popupResult.SetSortOrder(10501);
        }

        /// <summary>絞りこみ用ポップアップ生成</summary>
        public void CreatePopupFilter(EventDelegate okCallback)
        {
            // The filter's first button closes it. The second runs okCallback as given, with no
            // parameters filled in here.
            _popupFilter = this.CreateInnerPopupTitleL<ExchangeFilterPopup>(out _filter, _prfbExchangeFilter, Popup.eButtonType.OK_CANCEL);
            _filter.Init();

            // バナータッチでポップアップを閉じる
            var cb = new EventDelegate(this, "OnPushCloseButton");
            cb.parameters[0].value = _popupFilter;
            _popupFilter.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cb);

            if (okCallback != null)
            {
                _popupFilter.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okCallback);
            }

            // 重なり順序を強制的に設定
            _popupFilter.SetDepth(1001);
            _popupFilter.SetSortOrder(10501);
        }

        /// <summary>ポップアップ展開</summary>
        /// <param name="type">ポップアップ種別</param>
        /// <param name="viewType">交換ショップの種別</param>
        public void Open(ePopupType type, ExchangeDefine.eViewType viewType)
        {
            // Recorded even for types with no case, so the close paths read whatever type was
            // opened last.
            _activePopupType = type;

            switch (type)
            {
                case ePopupType.Confirm:

                    if (viewType == ExchangeDefine.eViewType.Item)
                    {
                        _popupConfirm.height = POPUP_HEIGHT_CONFIRM_ITEM;
                    }
                    else if (viewType == ExchangeDefine.eViewType.Shop)
                    {
                        // The confirm component decides whether the buy upper-limit caution is
                        // shown, which needs the taller height.
                        if (_confirm.IsBuyUpperLimit())
                        {
                            _popupConfirm.height = POPUP_HEIGHT_CONFIRM_SHOP_CAUTION;
                        }
                        else
                        {
                            _popupConfirm.height = POPUP_HEIGHT_CONFIRM_SHOP;
                        }
                    }

                    // スクロール位置が上部から始まるように調整
                    _popupConfirm.SetCallbackFuncForTimingAction(Popup.eCallbackTiming.BEFORE_OPEN, _confirm.ResetScrollView);
                    // Registered before opening so the scroll view starts at the top.
                    _popupConfirm.Open();
                    _activePopup = _popupConfirm;
                    break;

                case ePopupType.Result:
                    if (viewType == ExchangeDefine.eViewType.Shop)
                    {
                        _popupResult.height = POPUP_HEIGHT_RESULT_SHOP;
                        // The same TempData flag drives the caution label and position shift in
                        // ExchangeResultPopup.SetData, so the height matches that layout.
                        if( SingletonMonoBehaviour<TempData>.instance.exchangeTempData.IsPresent == true )
                        {
                            _popupResult.height = POPUP_HEIGHT_RESULT_SHOP_CAUTION;
                        }
                    }
                    else if(viewType == ExchangeDefine.eViewType.Item)
                    {
                        _popupResult.height = POPUP_HEIGHT_RESULT_ITEM;
                    }
                    _popupResult.Open();
                    _activePopup = _popupResult;
                    break;

                case ePopupType.Filter:
                    _popupFilter.height = POPUP_HEIGHT_FILTER;
                    _popupFilter.Open();
                    _activePopup = _popupFilter;
                    break;

                default:
                    break;
            }
        }

        /// <summary>閉じるボタンのコールバック関数</summary>
        /// <param name="popup">ポップアップ本体</param>
        private void OnPushCloseButton(Popup popup)
        {
            // Checks the last opened type rather than the popup passed in before resetting the
            // confirm scroll view.
            if (_activePopupType == ePopupType.Confirm)
            {
                _confirm.ResetScrollView();     //スクロール位置の初期化
            }

            popup.Close();
        }

        /// <summary>交換系ポップアップを開いているか</summary>
        /// <returns>
        ///     true:開いている
        ///     false:開いていない
        /// </returns>
        public bool IsPopupOpen()
        {
            if (_activePopup == null)
            {
                return false;
            }

            // Returns false when nothing was ever opened, otherwise the popup's own active state.
            return _activePopup.IsActive();
        }

        /// <summary>交換系ポップアップを閉じる</summary>
        public void ClosePopup()
        {
            if (_activePopup == null)
            {
                return;
            }

            // Same scroll reset as the close button, so the confirm popup reopens at the top
            // either way.
            if (_activePopupType == ePopupType.Confirm)
            {
                _confirm.ResetScrollView();     //スクロール位置の初期化
            }

            _activePopup.Close();
        }
    }
}
