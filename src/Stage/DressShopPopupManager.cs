/*
 * Builds and opens the dress shop's four popups: purchase confirmation, purchase result, jewel
 * shortage and dress detail. Each CreatePopup method instantiates a frame prefab under
 * _popupParent and puts a content prefab into that frame through one of the CreateInnerPopup
 * helpers. It then binds the first button to OnPushCloseButton and the second to the caller's
 * callback, and stores both the frame and its content component in fields. Open sizes and shows
 * one stored frame and records it as the active popup, which IsPopupOpen and ClosePopup then read.
 * A popup's Create method has to run before Open is called for that type, because Open uses the
 * stored frame without a null check.
 */
using UnityEngine;

namespace Stage
{
    public class DressShopPopupManager : MonoBehaviour
    {
        public enum ePopupType
        {
            None = 0,
            Confirm,                // 購入確認ポップアップ
            Result,                 // 購入結果ポップアップ
            JewelShortage,          // ジュエル不足案内ポップアップ
            Detail,                 // 衣装詳細確認ポップアップ
            Max
        }

        /// <summary>
        /// Open assigns one of these heights to the frame each time it is shown (for example 420
        /// for Confirm), so a frame's height is set on every open rather than once at creation.
        /// </summary>
        private const float POPUP_HEIGHT_CONFIRM_BUY_DRESS      = 420.0f;   // 購入確認ポップアップの高さ
        private const float POPUP_HEIGHT_CONFIRM_SHOP           = 560.0f;   // 衣装ショップへ移動確認ポップアップの高さ
        private const float POPUP_HEIGHT_CONFIRM_JEWEL_SHORTAGE = 450.0f;   // ジュエル購入確認ポップアップの高さ
        private const float POPUP_HEIGHT_RESULT_BUY_DRESS       = 355.0f;   // 衣装購入結果ポップアップの高さ
        private const float POPUP_HEIGHT_DRESS_DETAIL           = 600.0f;   // 衣装詳細確認ポップアップの高さ

        /////////////////////////////
        // Inspecterで指定するプロパティ //
        /////////////////////////////

        // ポップアップ
        [SerializeField] private GameObject _popupParent;              // ポップアップの親オブジェクト
        [SerializeField] private GameObject _prfbNoTitlePopupL;        // タイトルレス大型ポップアップのプレハブ
        [SerializeField] private GameObject _prfbTitlePopupS;          // タイトル付き小型ポップアップのプレハブ
        [SerializeField] private GameObject _prfbTitlePopupL;          // タイトル付き大型ポップアップのプレハブ
        [SerializeField] private GameObject _prfbBuyDressConfirm;      // 衣装購入確認ポップアップのプレハブ
        [SerializeField] private GameObject _prfbBuyDressResult;       // 衣装購入結果ポップアップのプレハブ
        [SerializeField] private GameObject _prfbJewelShortage;        // ジュエル不足案内ポップアップのプレハブ
        [SerializeField] private GameObject _prfbDressDetail;          // 衣装詳細確認ポップアップのプレハブ

        /////////////////////////
        // Inspecterで指定しないプロパティ //
        /////////////////////////

        // ポップアップ
        private Popup _activePopup = null;                                  // アクティブなポップアップ
        /// <summary>
        /// _activePopup and _activePopupType are set together in Open and stay set after the popup
        /// closes; OnPushCloseButton and ClosePopup read the type to decide whether the detail
        /// content needs ResetPosition.
        /// </summary>
        private ePopupType _activePopupType = ePopupType.None;              // アクティブなポップアップの種類

        private Popup _popupConfirm = null;                                 // 購入確認ポップアップ
        /// <summary>
        /// Each content field stays null until its matching Create method runs, so the read-only
        /// properties below return null before that.
        /// </summary>
        private DressShopBuyConfirmPopup _confirm = null;                   // 購入確認ポップアップの中身

        private Popup _popupResult = null;                                  // 購入結果ポップアップ
        private DressShopBuyCompletePopup _result = null;                   // 購入結果ポップアップの中身

        private Popup _popupJewelShortage = null;                           // ジュエル不足案内ポップアップ
        private DressShopJewelShortagePopup _jewelShortage = null;          // ジュエル不足案内ポップアップの中身

        private Popup _popupDetail = null;                                  // 衣装詳細確認ポップアップ
        private DressShopDressDetailPopup _detail = null;                   // 衣装詳細確認ポップアップの中身

        //////////////////////////
        // ポップアップの使用.コンテンツの取得 //
        //////////////////////////
         
        // 購入確認コンテンツの取得
        public DressShopBuyConfirmPopup confirm
        {
            get { return _confirm; }
        }

        // 購入結果コンテンツの取得
        public DressShopBuyCompletePopup result
        {
            get { return _result; }
        }

        // ジュエル不足案内コンテンツの取得
        public DressShopJewelShortagePopup jewelShortage
        {
            get { return _jewelShortage; }
        }

        // 衣装詳細確認ポップアップの取得
        public DressShopDressDetailPopup detail
        {
            get { return _detail; }
        }

        /// <summary>
        /// タイトル付き小型ポップアップの作成（生成したポップアップの子要素にインスタンスを生成）
        /// </summary>
        /// <param name="innnerPopup">インスタンスを生成したオブジェクト</param>
        /// <param name="prefabPopup">インスタンスを生成する対象のオブジェクト</param>
        /// <param name="buttonType">ポップアップのボタンの種類</param>
        private Popup CreateInnerPopupTitleS<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            // The frame is parented to _popupParent through NGUITools.AddChild, while the content
            // is instantiated on its own, activated, given a zero local position and then handed
            // to the frame's AddChild.
            GameObject objectPopup = NGUITools.AddChild(_popupParent.gameObject, _prfbTitlePopupS);
            Popup popup = objectPopup.GetComponent<Popup>();
            popup.buttonType = buttonType;

            GameObject objectContent = GameObject.Instantiate(prefabPopup);
            objectContent.SetActive(true);
            objectContent.transform.localPosition = Vector3.zero;
            popup.AddChild(objectContent);

            // Unity's GetComponent returns null when the content prefab lacks a T component, and
            // that null is what the matching field and property then hold.
            innnerPopup = objectContent.GetComponent<T>();
            return popup;
        }

        /// <summary>
        /// 大型ポップアップの作成（生成したポップアップの子要素にインスタンスを生成）
        /// </summary>
        /// <param name="innnerPopup">インスタンスを生成したオブジェクト</param>
        /// <param name="prefabPopup">インスタンスを生成する対象のオブジェクト</param>
        /// <param name="buttonType">ポップアップのボタンの種類</param>
        private Popup CreateInnerPopupNoTitleL<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            // Same steps as CreateInnerPopupTitleS, differing only in the untitled large frame
            // prefab; CreatePopupDetail is its caller here.
            GameObject objectPopup = NGUITools.AddChild(_popupParent.gameObject, _prfbNoTitlePopupL);
            Popup popup = objectPopup.GetComponent<Popup>();
            popup.buttonType = buttonType;

            GameObject objectContent = GameObject.Instantiate(prefabPopup);
            objectContent.SetActive(true);
            objectContent.transform.localPosition = Vector3.zero;
            popup.AddChild(objectContent);

            innnerPopup = objectContent.GetComponent<T>();
            return popup;
        }

        /// <summary>
        /// タイトル付き大型ポップアップの作成（生成したポップアップの子要素にインスタンスを生成）
        /// </summary>
        /// <param name="innnerPopup">インスタンスを生成したオブジェクト</param>
        /// <param name="prefabPopup">インスタンスを生成する対象のオブジェクト</param>
        /// <param name="buttonType">ポップアップのボタンの種類</param>
        private Popup CreateInnerPopupTitleL<T>(out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType)
        {
            // Same steps as the other two helpers, using the titled large frame prefab.
            GameObject objectPopup = NGUITools.AddChild(_popupParent.gameObject, _prfbTitlePopupL);
            Popup popup = objectPopup.GetComponent<Popup>();
            popup.buttonType = buttonType;

            GameObject objectContent = GameObject.Instantiate(prefabPopup);
            objectContent.SetActive(true);
            objectContent.transform.localPosition = Vector3.zero;
            popup.AddChild(objectContent);

            innnerPopup = objectContent.GetComponent<T>();

            return popup;
        }

        /// <summary>
        /// 購入確認ポップアップの作成
        /// </summary>
        public void CreatePopupConfirm(EventDelegate buyCallback)
        {
            // The out argument writes the content component straight into _confirm, so every call
            // replaces both _popupConfirm and _confirm with new instances.
            _popupConfirm = this.CreateInnerPopupTitleS<DressShopBuyConfirmPopup>(out _confirm, _prfbBuyDressConfirm, Popup.eButtonType.BUY_CANCEL);

            // "戻る"ボタンの処理を登録
            EventDelegate backButton = new EventDelegate(this, "OnPushCloseButton");
            // NGUI's EventDelegate finds OnPushCloseButton by its name string, so renaming that
            // method breaks the binding; parameter 0 is set to this frame so the handler closes
            // this popup.
            backButton.parameters[0].value = _popupConfirm;
            _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, backButton);

            // "購入"ボタンの処理を登録
            if (buyCallback != null)
            {
                // Slot 0 of the caller's delegate is overwritten with the confirm content, so its
                // target method needs at least one parameter and receives the content when the
                // second button fires; with a null buyCallback the second button gets no callback
                // here.
                buyCallback.parameters[0].value = _confirm;
                _popupConfirm.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, buyCallback);
            }

            // All four Create methods give their frame the same depth 1001 and sort order 10501.
            _popupConfirm.SetDepth(1001);
            _popupConfirm.SetSortOrder(10501);
        }

        /// <summary>
        /// 購入結果ポップアップの作成
        /// </summary>
        public void CreatePopupComplete(EventDelegate resultCallback)
        {
            // Unlike the confirm popup, the result callback is registered as given, with none of
            // its parameters filled in.
            _popupResult = this.CreateInnerPopupTitleS<DressShopBuyCompletePopup>(out _result, _prfbBuyDressResult, Popup.eButtonType.IDOLEDIT_CLOSE);

            // "戻る"ボタンの処理を登録
            EventDelegate backButton = new EventDelegate(this, "OnPushCloseButton");
            backButton.parameters[0].value = _popupResult;
            _popupResult.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, backButton);

            // 第二ボタンの処理（画面遷移）を登録
            if (resultCallback != null)
                _popupResult.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, resultCallback);

            _popupResult.SetDepth(1001);
            _popupResult.SetSortOrder(10501);
        }

        /// <summary>
        /// ジュエル不足案内ポップアップの作成
        /// </summary>
        public void CreatePopupJewelShortage(EventDelegate buyJewelCallback)
        {
            // Uses the PURCHASE_CANCEL button layout; buyJewelCallback is attached to the second
            // button unchanged when it is not null.
            _popupJewelShortage = this.CreateInnerPopupTitleS<DressShopJewelShortagePopup>(out _jewelShortage, _prfbJewelShortage, Popup.eButtonType.PURCHASE_CANCEL);

            // "戻る"ボタンの処理を登録
            EventDelegate backButton = new EventDelegate(this, "OnPushCloseButton");
            backButton.parameters[0].value = _popupJewelShortage;
            _popupJewelShortage.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, backButton);

            // "ジュエル購入へ"ボタンの処理を登録
            if (buyJewelCallback != null)
                _popupJewelShortage.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, buyJewelCallback);

            _popupJewelShortage.SetDepth(1001);
            _popupJewelShortage.SetSortOrder(10501);
        }

        /// <summary>
        /// 衣装詳細ポップアップの作成
        /// </summary>
        public void CreatePopupDetail()
        {
            // Detail is the only popup built on the large untitled frame, and it has a single
            // CLOSE button.
            _popupDetail = this.CreateInnerPopupNoTitleL<DressShopDressDetailPopup>(out _detail, _prfbDressDetail, Popup.eButtonType.CLOSE);

            // "戻る"ボタンの処理を登録
            EventDelegate backButton = new EventDelegate(this, "OnPushCloseButton");
            backButton.parameters[0].value = _popupDetail;
            _popupDetail.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, backButton);
            // The wearable grid is cleared whenever this frame reports it has finished closing,
            // whether the close came from its button or from ClosePopup.
            _popupDetail.SetCallbackFuncAfterClosingPopup(()=>
                {
                    _detail.ClearWearableGrid();    // ポップアップを閉じる際の処理
                });

            _popupDetail.SetDepth(1001);
            _popupDetail.SetSortOrder(10501);
        }

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        public void Open(ePopupType type)
        {
            // The type is recorded before the switch, so None or Max still change _activePopupType
            // while leaving _activePopup as it was.
            _activePopupType = type;
            switch (type)
            {
                case ePopupType.Confirm:
                    // Example: Open(ePopupType.Confirm) sets the confirm frame to 420 high, opens
                    // it and makes it the active popup.
                    _popupConfirm.height = POPUP_HEIGHT_CONFIRM_BUY_DRESS;
                    _popupConfirm.Open();
                    _activePopup = _popupConfirm;
                    break;

                case ePopupType.Result:
                    _popupResult.height = POPUP_HEIGHT_RESULT_BUY_DRESS;
                    _popupResult.Open();
                    _activePopup = _popupResult;
                    break;
                
                case ePopupType.JewelShortage:
                    _popupJewelShortage.height = POPUP_HEIGHT_CONFIRM_JEWEL_SHORTAGE;
                    _popupJewelShortage.Open();
                    _activePopup = _popupJewelShortage;
                    break;
                
                case ePopupType.Detail:
                    _popupDetail.height = POPUP_HEIGHT_DRESS_DETAIL;
                    _popupDetail.Open();
                    _activePopup = _popupDetail;
                    break;
                
                default:
                    return;
            }
        }

        /// <summary>
        /// 「戻る」ボタンの処理 
        /// </summary>
        private void OnPushCloseButton(Popup popup)
        {
            // The check uses the last type passed to Open, not the popup argument, before closing
            // whichever frame the button was bound to.
            if(_activePopup != null && _activePopupType == ePopupType.Detail)
                _detail.ResetPosition();

            popup.Close();
        }

        /// <summary>
        /// ポップアップが開かれているかを調べる
        /// </summary>
        public bool IsPopupOpen()
        {
            // _activePopup is only assigned in Open and never reset, so after the first Open this
            // reports the last opened frame's own IsActive state.
            if (_activePopup == null)
                return false;

            return _activePopup.IsActive();
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        public void ClosePopup()
        {
            // Same detail reset as OnPushCloseButton, but this closes the last opened popup rather
            // than the one bound to a button.
            if (_activePopup != null && _activePopupType == ePopupType.Detail)
                _detail.ResetPosition();
            
            // Does nothing when no popup has been opened yet.
            if (_activePopup != null)
                _activePopup.Close ();
        }
    }
}
