/*
 * Shows a two-button popup built on a shared Popup prefab, with caller-supplied title, explanation
 * and button actions. Init runs once: it instantiates the prefab under this object, puts the
 * _popup content inside it and wires the first and second buttons to PushLeftButton and
 * PushRightButton. ActivePopup is the usual entry point; it activates the object, calls Init,
 * fills the texts, sets the button type and opens. A button press runs the stored Action and then
 * closes the popup, except that the right button leaves maintenance-type popups open. Methods that
 * use _popupClass need Init to have run first; only IsActive and OnPushBackButton check this.
 */
using System;
using UnityEngine;

namespace Stage {
    /// <summary>
    /// ポップアップ管理シンプル
    /// </summary>
    public class SimplePopup : MonoBehaviour {
        /// <summary>
        /// Used by Init and as the default for SetSortOrder, so the popup draws above its child
        /// panels.
        /// </summary>
        private const int POPUP_SORT_ORDER = 10500;
        private const int POPUP_DEPTH = 1300;
        /// <summary>
        /// Only the height of the instantiated Popup is overridden; its other layout values stay as
        /// the prefab defines them.
        /// </summary>
        private const int POPUP_HEIGHT = 360;

        [SerializeField]
        private UILabel _titleText;
        [SerializeField]
        private GameObject _popupTitleS;
        [SerializeField]
        private GameObject _popup;
        [SerializeField]
        private UILabel _explainText;

        /// <summary>
        /// 初期化済みフラグ
        /// </summary>
        private bool _isInit = false;

        /// <summary>
        /// 左ボタン押下時イベント
        /// </summary>
        private Action _leftButtonCallback;

        /// <summary>
        /// 右ボタン押下時イベント
        /// </summary>
        private Action _rightButtonCallback;
        /// <summary>
        /// ポップアップクラス
        /// </summary>
        private Popup _popupClass;

        /// <summary>
        /// バックキー受付フラグ
        /// </summary>
        private bool _isEnableBackKey;

        /// <summary>
        /// バックキー受付フラグ
        /// 指定しない場合はtrueとしておく
        /// </summary>
        public bool isEnableBackKey {
            set {
                this._isEnableBackKey = value;
            }

            get {
                return this._isEnableBackKey;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init() {
            // ActivePopup calls Init on every open, so this guard is what keeps the prefab from
            // being instantiated more than once.
            if(this._isInit)
                return;

            this._isInit = true;

            // Init sets the back key back to enabled, so a value set through isEnableBackKey
            // before the first Init is overwritten.
            this._isEnableBackKey = true;
            // The copy is parented under this object and its scale is reset to one, so it follows
            // this popup's transform.
            GameObject gameObject = UnityEngine.Object.Instantiate(this._popupTitleS);
            gameObject.transform.SetParent(base.gameObject.transform);
            gameObject.transform.localScale = Vector3.one;
            this._popupClass = gameObject.GetComponent<Popup>();
            this._popupClass.height = POPUP_HEIGHT;  // 高さのみ上書き
            // OK_CANCEL is only the starting type; ActivePopup replaces it with the type given on
            // each open.
            this._popupClass.buttonType = Popup.eButtonType.OK_CANCEL;
            this._popupClass.AddChild(this._popup, 0f, 0f);
            // The handlers are found by their method names as strings, so renaming PushLeftButton
            // or PushRightButton silently breaks the buttons.
            EventDelegate leftButtonCallback = new EventDelegate(this, "PushLeftButton");
            EventDelegate rightButtonCallback = new EventDelegate(this, "PushRightButton");
            // FIRST is the left button and SECOND is the right one.
            this._popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, leftButtonCallback);
            this._popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, rightButtonCallback);

            // ソートオーダーを設定
            this.SetSortOrder(POPUP_SORT_ORDER);
        }

        /// <summary>
        /// 説明分設定
        /// </summary>
        /// <param name="message">Message.</param>
        public void SetExplainText(string message) {
            this._explainText.text = message;
            NGUISurpport.SetTextFormat(this._explainText, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White, TextDefine.eTextType.Black_Frame_Explain);
        }

        /// <summary>
        /// タイトル文字設定
        /// </summary>
        /// <param name="title"></param>
        public void SetTitleText(string title) {
            this._titleText.text = title;
            NGUISurpport.SetTextFormat(this._titleText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Title);
        }

        /// <summary>
        /// 説明文を左寄せにする
        /// </summary>
        public void SetExplainTextAlignLeft() {
            this._explainText.pivot = UIWidget.Pivot.Left;
        }

        /// <summary>
        /// OKボタンの動作を登録
        /// </summary>
        /// <param name="callbackFunc"></param>
        public void SetLeftButtonCallback(Action callbackFunc) {
            // Replaces any earlier action; passing null makes the left button only close the
            // popup.
            this._leftButtonCallback = callbackFunc;
        }

        /// <summary>
        /// OKボタンの処理
        /// </summary>
        public void LeftButtonAction() {
            // With no action registered, the press does nothing here and PushLeftButton still
            // closes the popup.
            if(this._leftButtonCallback != null) {
                this._leftButtonCallback();
            }
        }

        /// <summary>
        /// キャンセルボタンの動作を登録
        /// </summary>
        /// <param name="callbackFunc"></param>
        public void SetRightButtonCallback(Action callbackFunc) {
            this._rightButtonCallback = callbackFunc;
        }

        /// <summary>
        /// キャンセルボタンの処理
        /// </summary>
        public void RightButtonAction() {
            if(this._rightButtonCallback != null) {
                this._rightButtonCallback();
            }
        }

        /// <summary>
        /// Popup上の指定されたボタンのラベルコンポーネントを返す
        /// </summary>
        /// <param name="index">eButtonIndex型のインデックス</param>
        /// <returns>UILabel</returns>
        public UILabel GetButtonText(Popup.eButtonIndex index) {
            return this._popupClass.GetButtonText(index);
        }

        /// <summary>
        /// アクティブ状態へ移行
        /// </summary>
        /// <param name="title"></param>
        /// <param name="explain"></param>
        /// <param name="buttonType">表示するボタンの種類</param>
        public void ActivePopup(string title, string explain, Popup.eButtonType buttonType) {
            // The object is activated before Init, so the instantiated Popup is created under an
            // active parent.
            this.gameObject.SetActive(true);
            this.Init();
            this.SetTitleText(title);
            this.SetExplainText(explain);

            // Set on every open, so one instance can be reused with different button layouts.
            this._popupClass.buttonType = buttonType;
            this._popupClass.gameObject.SetActive(true);
            this.SetPosePopup();
            this._popupClass.Open();
        }

        /// <summary>
        /// ポップアップ解放
        /// </summary>
        public void Close() {
            this._popupClass.Close();
        }

        private void PushLeftButton() {
            // The callback runs before Close, so it still sees the popup open and may open another
            // one.
            this.LeftButtonAction();
            this._popupClass.Close();
        }

        private void PushRightButton() {
            // The callback runs first; for the six maintenance types the popup stays open, and the
            // callback or the caller must close it.
            this.RightButtonAction();

            // お知らせ系ポップアップ（メンテなど）のポップアップはここでは閉じない
            if(     this._popupClass.buttonType == Popup.eButtonType.MAINTENANCE_CLOSE
                ||  this._popupClass.buttonType == Popup.eButtonType.MAINTENANCE_TITLE
                ||  this._popupClass.buttonType == Popup.eButtonType.MAINTENANCE_HOME
                ||  this._popupClass.buttonType == Popup.eButtonType.MAINTENANCE_CLOSE_INFO
                ||  this._popupClass.buttonType == Popup.eButtonType.MAINTENANCE_TITLE_INFO
                ||  this._popupClass.buttonType == Popup.eButtonType.MAINTENANCE_HOME_INFO 
            ) {
            } else {
                this._popupClass.Close();
            }
        }


        /// <summary>
        /// ポップアップのポーズを整える
        /// </summary>
        private void SetPosePopup() {
            this._popup.SetActive(true);
        }

        /// <summary>
        /// Depth変更
        /// </summary>
        /// <param name="depth"></param>
        public void SetDepth(int depth = POPUP_DEPTH) {
            this._popupClass.SetDepth(depth);
        }

        /// <summary>
        /// 表示順変更（子パネル設定よりも上にしておけば基本大丈夫）
        /// </summary>
        /// <param name="order"></param>
        public void SetSortOrder(int order = POPUP_SORT_ORDER) {
            this._popupClass.SetSortOrder(order);
        }

        /// <summary>
        /// バックキー押下時の挙動
        /// ポップアップ表示中なら左ボタン押下と同じ処理をする
        /// </summary>
        public void OnPushBackButton() {
            // Ignored before Init, since _popupClass does not exist yet, and while the back key is
            // disabled.
            if(!this._isInit || !this._isEnableBackKey)
                return;

            if(this._popupClass.IsActive()) {
                // The back key acts exactly like the left button: it runs the left action and
                // closes the popup.
                this.PushLeftButton();
            }
        }

        /// <summary>
        /// ポップアップ発動中か
        /// </summary>
        public bool IsActive() {
            // Returns false before Init instead of touching the still-null _popupClass.
            if(this._isInit == false)
                return false;

            return this._popupClass.IsActive();
        }

        /// <summary>
        /// アクティブ強制設定
        /// </summary>
        /// <param name="flag"></param>
        public void ForceSetActiveFlag(bool flag) {
            this._popupClass.ForceSetActiveFlag(flag);
        }
    }
}
