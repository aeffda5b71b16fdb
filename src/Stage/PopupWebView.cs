/*
 * Shows a web view inside an NGUI popup. Open or OpenAtaponTeaser first checks reachability, then
 * reuses or creates the popup. It registers a before-open step, in which SetWebview turns the
 * popup's margins into screen-pixel margins for WebViewManager, and an after-open step that loads
 * the URL. CloseWebview destroys the web view and closes the popup, then runs the one-shot
 * after-closing callback. _isOpenWebView marks when a page is loaded and gates ChangeUrl, and the
 * static Instance returns the last component whose Start has run.
 */
using System;
using UnityEngine;

using Cute;


namespace Stage
{
    using static Cute.Toolbox;
    [RequireComponent(typeof(Cute.WebViewManager))]
    public class PopupWebView : MonoBehaviour
    {

        //--------------------------------------------------------------------------------
        // 定数

        const string URL_HELP = "";

        //--------------------------------------------------------------------------------
        // SerializeField.

		[SerializeField]    private UIPanel             _parentPanel;
        /// <summary>
        /// Instantiated under _parentPanel on first use. It needs both a Popup and a PopupLabelOnly
        /// component for the popup and title fields to be found.
        /// </summary>
        [SerializeField]    private GameObject          _prefabPopupBase;
     
		//--------------------------------------------------------------------------------
        // 内部変数.
        private Popup       _popup;
        private PopupLabelOnly    _popupTitle;
        private UIRoot      _uiRoot;
		/// <summary>
		/// False from each open until the after-open step has called OpenWeb, and set false again
		/// by CloseWebview's after-close step.
		/// </summary>
		private bool		_isOpenWebView;

		/// <summary>
		/// Run once after the popup finishes closing, then cleared.
		/// </summary>
		private Action		_afterClosingCallBack;
		/// <summary>
		/// Set for each teaser popup and run by PlayTeaser1 and PlayTeaser2.
		/// </summary>
		private Action		_callbackPlayTeaser1;
		private Action		_callbackPlayTeaser2;

        private static PopupWebView _instance = null;
        /// <summary>
        /// Instance stays null until Start runs; when there are several components, the last one to
        /// start is the one returned.
        /// </summary>
        void Start()
        {
            _instance = this;
        }
        public static PopupWebView Instance
        {
            get
            {
                return _instance;
            }
        }



        //--------------------------------------------------------------------------------
        // プライベートメソッド.

        void CreatePopup( float height , string title)
        {
			// The popup, UI root and title label are found once and reused by every later open.
			// Only the height, button type, title and close delegate are set again each time.
			if (_popup == null)
			{
				_popup = CreatePopupBase();
				_uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
				_popupTitle = _popup.GetComponent<PopupLabelOnly>();
			}

			_popup.height = height;
			_popup.buttonType = Popup.eButtonType.CLOSE;
            _popupTitle.SetText(title);

            // NGUI calls CloseWebview by name when the first button is pressed.
            EventDelegate eDelegates = new EventDelegate(this, "CloseWebview");
            _popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eDelegates);
        }

		/// <summary>
		/// Reuses the popup in the same way as CreatePopup but sets three buttons: close, and two
		/// that run the stored teaser callbacks through PlayTeaser1 and PlayTeaser2.
		/// </summary>
		void CreateAtaponTeaserPopup( float height , string title, Action callbackPlayTeaser1 = null, Action callbackPlayTeaser2 = null)
		{
			if (_popup == null)
			{
				_popup = CreatePopupBase();
				_uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
				_popupTitle = _popup.GetComponent<PopupLabelOnly>();
			}

			_popup.height = height;
			_popup.buttonType = Popup.eButtonType.ATAPON_TEASER;
			_popupTitle.SetText(title);

			EventDelegate eDelegateClose = new EventDelegate(this, "CloseWebview");
			EventDelegate eDelegatePlayTeaser1 = new EventDelegate(this, "PlayTeaser1");
			EventDelegate eDelegatePlayTeaser2 = new EventDelegate(this, "PlayTeaser2");
			_popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eDelegateClose);
			_popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eDelegatePlayTeaser1);
			_popup.SetCallbackFuncForButton(Popup.eButtonIndex.THIRD, eDelegatePlayTeaser2);

			_callbackPlayTeaser1 = callbackPlayTeaser1;
			_callbackPlayTeaser2 = callbackPlayTeaser2;
		}

        /// <summary>
        /// Converts margins given in the UI root's reference units, measured inside the popup, into
        /// pixel margins from each screen edge.
        /// </summary>
        void SetWebview(float webviewMarginTop, float webviewMarginBottom, float  webviewMarginLeft, float  webviewMarginRight)
        {
			float	popupHeight = _popup.height;
			float	popupWidth = _popup.width;
            //曖昧さ回避で、この関数内ではWebviewまでの上下左右のマージンの値をtopMargin等で表すものとする。
            int topMargin;
            int bottomMargin;
            int leftMargin;
            int rightMargin;

			// The branch below scales along the tighter axis. When the screen is relatively wider
			// than manualWidth x manualHeight, sizes scale by Screen.height/manualHeight and the
			// popup is centred horizontally. Otherwise they scale by Screen.width/manualWidth and
			// the popup is centred vertically.
			float	unityPositionY;
			//デバイスと設計指定版とで高さあたりの横幅が多い方に合わせる
			if (((float)Screen.width / (float)_uiRoot.manualWidth) >= ((float)Screen.height / (float)_uiRoot.manualHeight))
			{
				//基準解像度での上下左右のマージン計算(頭の悪い単位変換の羅列)
				//unityで指定する0を基準にした絶対座標系上での基準解像度ウェブビューの左上（左上開始になってるので下はy=0になる）
				unityPositionY = (_uiRoot.manualHeight - popupHeight) / 2f + webviewMarginTop;
				//上下左右のウェブビューマージンを外したあとのウェブビューの縦横長さ
				float baseScreenWebviewHeight = popupHeight - (webviewMarginTop + webviewMarginBottom);
				// Worked example with manual 1280x720, screen 1920x1080, popup 1000x550 and
				// margins 80/130/20/20: the web view is 960x340 and unityPositionY is 165. The
				// scaled web view is 510 high and 1440 wide, and the popup is 1500 wide on screen
				// (resizeFactorScreenHeight). So left = 30 + 210 = 240, top = 247.5 rounded to
				// 248, bottom = 1080 - 758 = 322 and right = 1920 - 1680 = 240.
				float baseScreenWebviewWidth = popupWidth - (webviewMarginLeft + webviewMarginRight);
				//ウェブビューをポップアップいっぱいまで広げたときのラッパーの横／縦比 (_uiRoot.manualWidth x _uiRoot.manualHeight ゲーム解像度以外の解像度値に反応)
				float basePopupWHRatio = popupWidth / popupHeight;
				//ポップアップの高さと指定解像度高さの比
				float baseHeightPopupRate = popupHeight / _uiRoot.manualHeight;
				//基準解像度における左マージンと、ポップアップ横幅の比
				float baseScreenleftMarginOfPopupWRate = webviewMarginLeft / popupWidth;
				//基準解像度におけるウェブビュー横幅とラッパー横長さの比
				float baseScreenWebviewWHRatio = baseScreenWebviewWidth / baseScreenWebviewHeight;
				//基準解像度ウェブビューの縦長さと、ゲーム解像度の高さの比
				float baseScreenWebviewHeightGameRate = baseScreenWebviewHeight / _uiRoot.manualHeight;
				//基準解像度上下マージン値と、ゲーム解像度高さの比
				float baseScreenMarginHeightGameRate = unityPositionY / _uiRoot.manualHeight;

				//デバイスの縦解像度を、ゲーム（設定）解像度で合わせて叩くときの倍率
				float resizeByHeightScreenHeight = Screen.height * baseScreenWebviewHeightGameRate;
				//再倍率でのウェブビューの横長さ
				float resizeByHeightScreenWidth = resizeByHeightScreenHeight * baseScreenWebviewWHRatio;

				//実処理時に全解像度に合わせて変更する測定基準のウェブビューの縦長さ（Webview左下固定とか上下固定とかで計算が異なるためこの基準値を設けている）
				float resizeFactorScreenHeight = Screen.height * baseHeightPopupRate * basePopupWHRatio;
				//実処理時に計算で算出する基準ウェブビューの縦長さ
				float resizeFactorPopupHeight = Screen.height * baseHeightPopupRate;
				
				//実処理での横の解像度比での左マージン
				leftMargin = (int)(resizeFactorScreenHeight * baseScreenleftMarginOfPopupWRate + (Screen.width - resizeFactorScreenHeight) / 2f + 0.5f);
				//同等解像度比での上マージン
				topMargin = (int)(Screen.height * baseScreenMarginHeightGameRate + 0.5f);
				//全解像度と操作で取得した同等解像度比での下マージン
				bottomMargin = (int)(Screen.height - (topMargin + resizeByHeightScreenHeight));
				//全解像度と操作で取得した同等解像度比での右マージン
				rightMargin = (int)(Screen.width - (leftMargin + resizeByHeightScreenWidth));
			}
			else
			{
				//縦横が逆になったバージョン

				//unityで指定する0を基準にした絶対座標系上での基準解像度ウェブビューの左上（左上開始になってるので下はy=0になる）
				float unityPositionX = (_uiRoot.manualWidth - popupWidth) / 2f + webviewMarginLeft;
				//上下左右のウェブビューマージンを外したあとのウェブビューの縦横長さ
				float baseScreenWebviewHeight = popupHeight - (webviewMarginTop + webviewMarginBottom);
				// Mirrors the first branch with width and height swapped. Here the scale is
				// Screen.width/manualWidth, and resizeFactorScreenWidth is the popup's height on
				// screen.
				float baseScreenWebviewWidth = popupWidth - (webviewMarginLeft + webviewMarginRight);
				//ポップアップを広げたときの縦横比
				float basePopupHWRatio = popupHeight / popupWidth;
				//ゲーム解像度幅と、実サイズ横幅との比
				float baseWidthPopupRate = popupWidth / _uiRoot.manualWidth;
				//上マージンと、ポップアップ縦横値横比
				float baseScreenRightMarginOfPopupHRate = webviewMarginTop / popupHeight;
				//ウェブビュー縦横値縦比
				float baseScreenWebviewHWRatio = baseScreenWebviewHeight / baseScreenWebviewWidth;
				//ゲーム解像度淡と、ウェブビュー横の比率
				float baseScreenWebviewWidthGameRate = baseScreenWebviewWidth / _uiRoot.manualWidth;
				//左マージンと、ゲーム解像度の横の比率
				float baseScreenMarginWidthGameRate = unityPositionX / _uiRoot.manualWidth;

				//ゲーム解像度横値の比率で、Webviewの横サイズを揃える造り
				float resizeByWidthScreenWidth = Screen.width * baseScreenWebviewWidthGameRate;
				//その比乗算による高さの大きさ
				float resizeByWidthScreenHeight = resizeByWidthScreenWidth * baseScreenWebviewHWRatio;

				float resizeFactorScreenWidth = Screen.width * baseWidthPopupRate * basePopupHWRatio;
				float resizeFactorPopupWidth = Screen.width * baseWidthPopupRate;

				// Top is the scaled top margin plus half the space left above and below the
				// centred popup. Left comes straight from the scaled unityPositionX.
				topMargin = (int)(resizeFactorScreenWidth * baseScreenRightMarginOfPopupHRate + (Screen.height - resizeFactorScreenWidth) / 2f + 0.5f);
				// Bottom and right are what remains after top or left and the scaled web view
				// size, so rounding ends up in them.
				bottomMargin = (int)(Screen.height - (topMargin + resizeByWidthScreenHeight));
				leftMargin = (int)(Screen.width * baseScreenMarginWidthGameRate + 0.5f);
				rightMargin = (int)(Screen.width - (leftMargin + resizeByWidthScreenWidth));
			}
            
            // When deviceResolution.x is non-zero, all four margins are scaled by
            // deviceResolution.x / gameResolution.x and rounded half up, so a ratio of 1.5 turns
            // 240 into 360. A value of zero skips this step.
            if (QualityManager.deviceResolution.x != 0)
            {
                float ratio = QualityManager.deviceResolution.x / QualityManager.gameResolution.x;
				leftMargin = (int)(leftMargin * ratio + 0.5f);
				rightMargin = (int)(rightMargin * ratio + 0.5f);
				topMargin = (int)(topMargin * ratio + 0.5f);
				bottomMargin = (int)(bottomMargin * ratio + 0.5f);
            }

            //上下左右で指定するので順番に注意
            Cute.WebViewManager.getInstance().SetMargins(leftMargin, topMargin, rightMargin, bottomMargin);
        }

        /// <summary>
        /// Adds the prefab as a child of the parent panel and returns its Popup component, or null
        /// when the prefab has none.
        /// </summary>
        Popup CreatePopupBase()
        {
			var popupObj = NGUITools.AddChild(_parentPanel.gameObject, _prefabPopupBase);
            return popupObj.GetComponent<Popup>();
        }

		// オープン前にWebView表示位置レイアウトを行う
		public void OpenAtaponTeaser(string url, string title, float height = 550, float marginTop = 80f, float marginBottom = 130f, float marginLeft = 20f, float marginRight = 20f, GameObject addObj = null, float objPosX = 0, float objPosY = 0, Action callbackPlayTeaser1 = null, Action callbackPlayTeaser2 = null)
		{
			//Webポップアップ表示にクラッシュ回避一行目
			if (NetworkManager.IsReachability ())
			{
				CreateAtaponTeaserPopup(height, title, callbackPlayTeaser1, callbackPlayTeaser2);
				_popup.SetCallbackFuncBeforeOpningPopup(() =>
					{
						SetWebview(marginTop, marginBottom, marginLeft, marginRight);
					});
				
				_isOpenWebView = false;
				
				_popup.SetCallbackFuncAfterOpningPopup(()=> 
					{
						Cute.WebViewManager.getInstance().OpenWeb(url);
						_isOpenWebView = true;
					});
				
				_popup.RemoveChild();
				
				if (addObj != null)
				{
					_popup.AddChild( addObj , objPosX , objPosY );
				}
				_popup.Open();
			}
			else
			{
				// メンテナンス以外のメッセージにする
				string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0098);
				string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0099);
				
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, message, Popup.eButtonType.CLOSE, null, null, true);
			}
		}

        // オープン前にWebView表示位置レイアウトを行う
        public void Open(string url, string title, float height = 550, float marginTop = 80f, float marginBottom = 130f, float marginLeft = 20f, float marginRight = 20f, GameObject addObj = null , float objPosX = 0 , float objPosY = 0)
        {
            //Webポップアップ表示にクラッシュ回避一行目
            if (NetworkManager.IsReachability())
            {
                CreatePopup(height , title);
				// Layout runs in the before-open step, so it reads the height that CreatePopup has
				// just set.
				_popup.SetCallbackFuncBeforeOpningPopup(() =>
					{
						SetWebview(marginTop, marginBottom, marginLeft, marginRight);
					});

				// Cleared here so that ChangeUrl ignores calls until the after-open step has
				// loaded the page.
				_isOpenWebView = false;

				_popup.SetCallbackFuncAfterOpningPopup(()=> 
					{
                        Cute.WebViewManager.getInstance().OpenWeb(url);
						_isOpenWebView = true;
					});

                // Drops any object added by an earlier open before the optional addObj is attached
                // at objPosX, objPosY.
                _popup.RemoveChild();

                if (addObj != null)
                {
                    _popup.AddChild( addObj , objPosX , objPosY );
                }
                _popup.Open();
            }
            else
            {
                // メンテナンス以外のメッセージにする
                string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0098);
                // Without reachability no popup is built; an error popup showing two master-data
                // static texts appears instead.
                string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0099);

                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, message, Popup.eButtonType.CLOSE, null, null, true);
            }
        }

		/// <summary>
		/// One-shot: CloseWebview's after-close step runs it and then clears it, so it has to be
		/// set again before each open that needs it.
		/// </summary>
		public void SetCallBackAfterClosing(Action callback)
		{
			_afterClosingCallBack = callback;
		}

		public void ChangeTitle(string title)
		{
			// Before the first open there is no title label, and the call does nothing.
			if (_popupTitle)
			{
				_popupTitle.SetText(title);
			}
		}

		public void ChangeUrl(string url)
		{
			// Needs a loaded page and an active popup. The old web view is destroyed and a new one
			// is opened with url.
			if (!_isOpenWebView)
			{
				return;
			}

			if (!IsActive())
			{
				return;
			}

			Cute.WebViewManager.getInstance().DestroyWebView();
			Cute.WebViewManager.getInstance().OpenWeb(url);
		}

        public void CloseWebview()
        {
            // The web view is destroyed at once. The callback, RemoveChild and the flag reset wait
            // until the popup has finished closing.
            Cute.WebViewManager.getInstance().DestroyWebView();
			_popup.SetCallbackFuncAfterClosingPopup(() =>
				{
					if (_afterClosingCallBack != null)
					{
						_afterClosingCallBack();
					}
					_afterClosingCallBack = null;

                    _popup.RemoveChild();

					_isOpenWebView = false;
				});
            _popup.Close();
        }

		public bool IsActive()
		{
			if (_popup == null)
			{
				return false;
			}
			return _popup.IsActive();
		}

		public void PlayTeaser1()
		{
			// Does nothing when no callback was passed to OpenAtaponTeaser.
			if (_callbackPlayTeaser1 != null)
			{
				_callbackPlayTeaser1();
			}
		}

		public void PlayTeaser2()
		{
			if (_callbackPlayTeaser2 != null)
			{
				_callbackPlayTeaser2();
			}
		}
    }
}
