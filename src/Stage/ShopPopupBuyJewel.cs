/*
 * Runs the jewel purchase popup. On Start it builds a seven-plate scrolling list, shows the
 * current jewel count and subscribes to the PaymentImpl purchase events, which are removed and the
 * payment layer finalized when the enclosing Popup closes. A buy press goes straight to the store
 * purchase for users 20 or older; younger users first pass an age-based monthly spending check
 * that leads either to a cap notice or to a confirmation whose No path shows a parental permission
 * notice. Back-key presses go to the open sub-popup through _delegateBackKey, while
 * _blockMainPanelBackKeyCancel stops the back key from closing the shop during a purchase.
 */
using UnityEngine;

namespace Stage
{
	public class ShopPopupBuyJewel : MonoBehaviour
	{
		/// <summary>
		/// Each plate is 118 units high with 8 units between plates, and 7 plates are created,
		/// matching the SetData indices 0 to 6.
		/// </summary>
		const int PLATE_HEIGHT = 118;
		const int PLATE_OFFSET = 8;
		const int MAX_DATA_NUMBER = 7;

		/// <summary>
		/// Under 16 the monthly cap is 5000 and from 16 to 19 it is 20000. From 20 on, no check is
		/// made at all.
		/// </summary>
		const int PURCHASE_LIMIT_AGE_00 = 16;
		const int PURCHASE_LIMIT_AGE_01 = 20;
		const int PURCHASE_LIMIT_SUM_OF_MONEY_00 = 5000;
		const int PURCHASE_LIMIT_SUM_OF_MONEY_01 = 20000;

		[SerializeField]
		private GameObject _baseNode;

		[SerializeField]
		private GameObject[] _buttons;

		[SerializeField]
		private WrapScrollManager _wrapScrollManager;

		[SerializeField]
		private GameObject _baseNaviChara;

		[SerializeField]
		private GameObject _popupBuyAfterJewel;

		[SerializeField]
		private GameObject _popupNotificationBuyJewelLimit;

		[SerializeField]
		private GameObject _popupNotificationPermissionParent;

		[SerializeField]
		private GameObject _popupNotificationOverBuyJewelLimit;
		
		/// <summary>
		/// These popups are injected by the owner. Each sub-popup below reuses one of them by
		/// clearing its content with RemoveChild before adding a new prefab instance.
		/// </summary>
		private Popup _popupNoTitleS;
		
		private Popup _popupTitleS;

		private System.Action _callbackPurchaseSuccess;

		/// <summary>
		/// This is the handler the back key runs for the sub-popup currently open. It is set only
		/// after that popup finishes opening and cleared when the popup is dismissed.
		/// </summary>
		private EventDelegate _delegateBackKey;
		/// <summary>
		/// True while a purchase or its notices are in progress, so the back key cannot run
		/// _delegateEndPopup and close the shop. It is cleared on failure, on the OK button and
		/// when the popup closes.
		/// </summary>
		private bool _blockMainPanelBackKeyCancel;
		private EventDelegate _delegateEndPopup;

		/// <summary>
		/// False until the first Update after Start, which resets the scroll plates' positions
		/// once.
		/// </summary>
		private bool resetPosition;

		/// <summary>
		/// Charged plus free jewels of the last successful purchase, shown in the thank-you popup.
		/// </summary>
		private int mBuyJewelNum;

		/// <summary>
		/// 最後に押したボタン
		/// </summary>
		private ShopPanelBuyJewel mPressedPanel;

		public Popup popupNoTitleS { set { _popupNoTitleS = value; } }
		public Popup popupTitleS { set { _popupTitleS = value; } }

		public System.Action callbackPurchaseSuccess { set { _callbackPurchaseSuccess = value; } }

		public EventDelegate delegateEndPopup { set { _delegateEndPopup = value; } }

		/// <summary>
		/// The Popup is taken from the parents of this object's parent. Its after-close callback
		/// removes the payment events subscribed here, which keeps PaymentInitialize and
		/// PaymentFinalize paired.
		/// </summary>
		void Start ()
		{
			Popup popup = base.transform.parent.GetComponentInParent<Popup> ();
			CreatePanelBuyJewel();
			SetNowJewelNumLabel();
			PaymentInitialize();
			_blockMainPanelBackKeyCancel = false;
			popup.SetCallbackFuncAfterClosingPopup( OnFinishCloseCallback );
			
			base.transform.Find( "TitleLabel" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0005 );
			base.transform.Find( "Button/LeftButton/Text" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0010 ); // 資金決済法に示す表記
			base.transform.Find( "Button/RightButton/Text" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0011 ); // 特商法に基づく表記

			resetPosition = false;
		}
		
		/// <summary>
		/// Plate positions are reset on the first frame after Start rather than in Start itself,
		/// and never again after that.
		/// </summary>
		void Update ()
		{
			if ( !resetPosition )
			{
				_wrapScrollManager.ResetPlatePosition();
				resetPosition = true;
			}
		}
		
		/// <summary>
		/// Runs after the enclosing popup closes. It unsubscribes from and finalizes payments, then
		/// clears the back-key state.
		/// </summary>
		void OnFinishCloseCallback()
		{
			PaymentFinalize();
			_blockMainPanelBackKeyCancel = false;
			_delegateEndPopup = null;
		}

		private void PaymentInitialize()
		{
			// initialize runs before the handlers are attached. Every handler added here is
			// removed in PaymentFinalize, and without that pairing a second Start would attach
			// them twice.
			PaymentImpl.GetInstance().initialize();

			PaymentImpl instance = PaymentImpl.GetInstance();
			
			// ショップリスト取得リクエストが失敗した
			instance.FinishFailureEvent += CallbackPaymentFail;
			//決済正常終了
			instance.purchaseFinishSuccessEvent += CallbackSuccessBuyJewelApi;
			//決済HTTPエラー
			instance.purchaseFinishHttpErrorEvent += CallbackFailBuyJewelApi;
			//決済リザルトコードエラー
			instance.purchaseFinishResultCodeErrorEvent += CallbackErrorBuyJewelApi;
			
			instance.purchaseRetryResultEvent += SetNowJewelNumLabel;
		}

		private void PaymentFinalize()
		{
			PaymentImpl instance = PaymentImpl.GetInstance();

			// ショップリスト取得リクエストが失敗した
			instance.FinishFailureEvent -= CallbackPaymentFail;
			//決済正常終了
			instance.purchaseFinishSuccessEvent -= CallbackSuccessBuyJewelApi;
			//決済HTTPエラー
			instance.purchaseFinishHttpErrorEvent -= CallbackFailBuyJewelApi;
			//決済リザルトコードエラー
			instance.purchaseFinishResultCodeErrorEvent -= CallbackErrorBuyJewelApi;
			
			instance.purchaseRetryResultEvent -= SetNowJewelNumLabel;
			
			// finalize is called only after all handlers have been detached.
			instance.finalize();
		}

		/// <summary>
		/// The clicked button is matched to _buttons by name. Only LeftButton and RightButton open
		/// a web view, each with its page URL and matching static text as title, and both use the
		/// same 550.0f size argument.
		/// </summary>
		public void OnClickButton(GameObject button)
		{
			if (_buttons.Length == 0)
			{
				return;
			}
			
			for (int i=0; i<_buttons.Length; i++)
			{
				if (button.name == _buttons[i].name)
				{
					//資金決済法に示す表記
					if( button.name == "LeftButton" )
					{
						SingletonMonoBehaviour<SceneManager>.instance.OpenWebView( StageWebViewURl.GetWebViewURL( StageWebViewURl.eWebViewPage.FUND_SETTLEMENT ) , SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0010 ), 550.0f );
					}
					//特商法に基づく表記
					else if( button.name == "RightButton" )
					{
						SingletonMonoBehaviour<SceneManager>.instance.OpenWebView( StageWebViewURl.GetWebViewURL( StageWebViewURl.eWebViewPage.TRADE_LAW ) , SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0011 ), 550.0f );
					}
					
					break;
				}
			}
		}

		/// <summary>
		/// Instantiates the navigator character prefab under _baseNode at unit scale and sets it up
		/// as the popup type with its comment turned off.
		/// </summary>
		public void CreateNaviChara()
		{
			GameObject obj = GameObject.Instantiate (_baseNaviChara);
			obj.SetActive (true);
			obj.transform.SetParent (_baseNode.transform);
			obj.transform.localScale = new Vector3 (1, 1, 1);
			
			NaviChara navi = obj.GetComponent<NaviChara> ();
			
			navi.Init (true, true);
			navi.SetType (NaviChara.eNaviCharaType.popup);
			navi.SetCommentEnable (false);
		}

		/// <summary>
		/// The scroll manager calls this once per plate. It binds the plate's buy button to
		/// OnClickPurchaseButton by name, with the pressed panel passed as the argument.
		/// </summary>
		void InitPlate(GameObject plate)
		{
			ShopPanelBuyJewel panel = plate.GetComponent<ShopPanelBuyJewel>();
			EventDelegate callbackDelegate = new EventDelegate(this, "OnClickPurchaseButton");
			panel.SetCallbackFuncForButton(callbackDelegate);
		}

		/// <summary>
		/// Called with the data index the plate should show; the panel then reads its own row from
		/// master data.
		/// </summary>
		void SetPlateData(GameObject obj, int index)
		{
			ShopPanelBuyJewel panel = obj.GetComponent<ShopPanelBuyJewel>();
			panel.SetData(index);
		}
		
		void CreatePanelBuyJewel()
		{
			_wrapScrollManager._plateSpace = PLATE_OFFSET;
			_wrapScrollManager._plateSizeHight = PLATE_HEIGHT;

			_wrapScrollManager.CreateList( MAX_DATA_NUMBER, InitPlate, SetPlateData );
		}
		
		/// <summary>
		/// The pressed panel is stored for StartBuyJewelTask. For example, a 17-year-old still
		/// under the 20000 cap sees the YES_NO notice, and a 15-year-old whose month total plus
		/// this price exceeds 5000 sees the cap notice and cannot go on. Someone 20 or older starts
		/// the purchase at once.
		/// </summary>
		void OnClickPurchaseButton(ShopPanelBuyJewel pressedPanel)
		{
			_delegateBackKey = null;
			_blockMainPanelBackKeyCancel = true;
			mPressedPanel = pressedPanel;
			if(IsRestrictedPurchaseLimits())
			{
				if( IsOverPurchaseLimits( pressedPanel.price ) )
				{
					OpenNotificationOverBuyJewelLimit();
				}
				else
				{
					OpenNotificationBuyJewelLimit();
				}
			}
			else
			{
				StartBuyJewelTask();
			}
		}
		
		/// <summary>
		/// Sends the pressed panel's store product id to PaymentImpl. The result comes back through
		/// the event handlers attached in PaymentInitialize.
		/// </summary>
		void StartBuyJewelTask()
		{
			_blockMainPanelBackKeyCancel = true;
			PaymentImpl.GetInstance().purchaceStart( mPressedPanel.storeProductId );	
		}

		/// <summary>
		/// Looks up the master shop row whose store product id matches the last succeeded purchase
		/// and adds its charged and free jewels; if no row matches, mBuyJewelNum keeps its previous
		/// value. _blockMainPanelBackKeyCancel stays true here and is cleared by the thank-you
		/// popup's OK.
		/// </summary>
		void CallbackSuccessBuyJewelApi(Cute.NetworkTask.ResultCode result)
		{
			SetNowJewelNumLabel();

			foreach (MasterShop.Shop key in SingletonMonoBehaviour<MasterDataManager>.instance.masterShop.dictionary.Values)
			{
				if (key.store_product_id == PaymentImpl.GetInstance().lastSucceededPurchase.getProductId())
				{
					mBuyJewelNum = key.charge_jewel;
					mBuyJewelNum += key.free_jewel;
					break;
				}
			}

			OpenBuyAfterJewel(mBuyJewelNum);

			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();

			if( _callbackPurchaseSuccess != null )
			{
				_callbackPurchaseSuccess();
			}
		}
		
		/// <summary>
		/// HTTP and result-code failures only release the back-key block and show nothing here.
		/// </summary>
		void CallbackFailBuyJewelApi(Cute.NetworkTask.ResultCode error)
		{
			_blockMainPanelBackKeyCancel = false;
		}
		
		void CallbackErrorBuyJewelApi(int errorCode)
		{
			_blockMainPanelBackKeyCancel = false;
		}

		/// <summary>
		/// A shop list request failure shows an error popup with the given message, titled with the
		/// Shop0018 text.
		/// </summary>
		void CallbackPaymentFail(string message)
		{
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0018 );

			SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup( title, message, Popup.eButtonType.OK, null, null, true );
			_blockMainPanelBackKeyCancel = false;
		}
		
		/// <summary>
		/// This OK handler is shared by the thank-you, permission and over-limit popups. Closing
		/// clears both back-key states, so the back key can close the shop again.
		/// </summary>
		public void OnClickOKButton( Popup popup )
		{
			popup.Close();
			
			_delegateBackKey = null;
			_blockMainPanelBackKeyCancel = false;
		}
		
		/// <summary>
		/// Reuses _popupNoTitleS with a single OK button. The thank-you text is formatted with the
		/// jewels bought, and the holdings label with the user's current jewel count.
		/// </summary>
		private void OpenBuyAfterJewel(int buyJewelNum)
		{
			var currentPopup = _popupNoTitleS;
			currentPopup.RemoveChild();

			currentPopup.height = 280.0f;
			currentPopup.buttonType = Popup.eButtonType.OK;
			currentPopup.RemoveChild();
			var obj = GameObject.Instantiate(_popupBuyAfterJewel) as GameObject;
			obj.SetActive(true);
			
			var newLocalPosition = obj.transform.localPosition;
			newLocalPosition.x = 0;
			newLocalPosition.y = 0;
			obj.transform.localPosition = newLocalPosition;
			currentPopup.AddChild(obj);
			
			EventDelegate OnClickOKButton = new EventDelegate(this, "OnClickOKButton");
			OnClickOKButton.parameters[0].value = currentPopup;
			currentPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, OnClickOKButton);

			int Num = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();

			var objVariable = obj.transform.Find( "VariableLabel" ).gameObject;
			UILabel variableLabel = objVariable.GetComponent<UILabel>();
			variableLabel.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0019 ), buyJewelNum ); //今回ｘｘ個購入ありがとうございました！<br/>ジュエルが補充され、～

			var objVariableAfter = obj.transform.Find( "SpriteTitleStamina/LabelAfterStamina" ).gameObject;
			variableLabel = objVariableAfter.GetComponent<UILabel>();
			variableLabel.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0076 ), Num ); //保有数 （（（０））） 

			obj.transform.Find( "TitleLabel" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0018 ); //購入しました
			obj.transform.Find( "TitleLabel" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0020 ); //購入ポイント


			// ボタンイベント設定
			currentPopup.SetEnabledButton(Popup.eButtonIndex.FIRST, true);
			currentPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
			currentPopup.SetEnabledButton(Popup.eButtonIndex.THIRD, true);
			// The back key maps to OK only once the popup has finished opening.
			currentPopup.SetCallbackFuncAfterOpningPopup( () => { _delegateBackKey = OnClickOKButton; } );
			currentPopup.Open();
		}

		/// <summary>
		/// A YES_NO confirmation in _popupTitleS: the first button runs OnClickBuyJewelLimitNo and
		/// the second runs OnClickBuyJewelLimitYes. The back key acts as No.
		/// </summary>
		void OpenNotificationBuyJewelLimit()
		{
			var currentPopup = _popupTitleS;
			currentPopup.RemoveChild();
			
			currentPopup.height = 300.0f;
			currentPopup.buttonType = Popup.eButtonType.YES_NO;
			var obj = GameObject.Instantiate(_popupNotificationBuyJewelLimit) as GameObject;
			obj.SetActive(true);
			
			var newLocalPosition = obj.transform.localPosition;
			newLocalPosition.x = 0;
			newLocalPosition.y = 0;
			obj.transform.localPosition = newLocalPosition;
			currentPopup.AddChild(obj);
			
			EventDelegate OnClickBuyJewelLimitNo = new EventDelegate(this, "OnClickBuyJewelLimitNo");
			OnClickBuyJewelLimitNo.parameters[0].value = currentPopup;
			currentPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, OnClickBuyJewelLimitNo);

			EventDelegate OnClickBuyJewelLimitYes = new EventDelegate(this, "OnClickBuyJewelLimitYes");
			OnClickBuyJewelLimitYes.parameters[0].value = currentPopup;
			currentPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, OnClickBuyJewelLimitYes);
			
			currentPopup.SetEnabledButton(Popup.eButtonIndex.FIRST, true);
			currentPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
			currentPopup.SetEnabledButton(Popup.eButtonIndex.THIRD, true);
			
			obj.transform.Find( "TitleLabel" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0036 ); //ご購入上の注意
			obj.transform.Find( "ConstLabel1" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0037 ); //お手持ちの携帯電話・スマ<br/>ートフォンの利用料として
			obj.transform.Find( "ConstLabel2" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0039 ); //電話料金で請求されます

			currentPopup.SetCallbackFuncAfterOpningPopup( () => { _delegateBackKey = OnClickBuyJewelLimitNo; } );
			currentPopup.Open();
		}

		/// <summary>
		/// Reached only after No on the limit confirmation. It shows a close-only notice, and the
		/// purchase is not started.
		/// </summary>
		void OpenNotificationPermissionParent()
		{
			var currentPopup = _popupNoTitleS;
			currentPopup.RemoveChild();
			
			currentPopup.height = 304.0f;
			currentPopup.buttonType = Popup.eButtonType.CLOSE;
			var obj = GameObject.Instantiate(_popupNotificationPermissionParent) as GameObject;
			obj.SetActive(true);
			
			var newLocalPosition = obj.transform.localPosition;
			newLocalPosition.x = 0;
			newLocalPosition.y = 0;
			obj.transform.localPosition = newLocalPosition;
			currentPopup.AddChild(obj);
			
			EventDelegate OnClickOKButton = new EventDelegate(this, "OnClickOKButton");
			OnClickOKButton.parameters[0].value = currentPopup;
			currentPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, OnClickOKButton);
			
			currentPopup.SetEnabledButton(Popup.eButtonIndex.FIRST, true);
			currentPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
			currentPopup.SetEnabledButton(Popup.eButtonIndex.THIRD, true);

			obj.transform.Find( "TitleLabel" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0040 ); //年齢ご確認のお願い
			obj.transform.Find( "ConstLabel" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0041 ); //ご購入を希望される方は、親権<br/>者に年齢をご確認いただき、ご購<br/>入時に年齢認証を行ってください

			currentPopup.SetCallbackFuncAfterOpningPopup( () => { _delegateBackKey = OnClickOKButton; } );
			currentPopup.Open();
		}

		/// <summary>
		/// A close-only notice for a purchase that would pass the monthly cap; the purchase is not
		/// started.
		/// </summary>
		void OpenNotificationOverBuyJewelLimit()
		{
			var currentPopup = _popupNoTitleS;
			currentPopup.RemoveChild();
			currentPopup.height = 280.0f;
			currentPopup.buttonType = Popup.eButtonType.CLOSE;
			var obj = GameObject.Instantiate(_popupNotificationOverBuyJewelLimit) as GameObject;
			obj.SetActive(true);
			
			var newLocalPosition = obj.transform.localPosition;
			newLocalPosition.x = 0;
			newLocalPosition.y = 0;
			obj.transform.localPosition = newLocalPosition;
			currentPopup.AddChild(obj);
			
			EventDelegate OnClickOKButton = new EventDelegate(this, "OnClickOKButton");
			OnClickOKButton.parameters[0].value = currentPopup;
			currentPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, OnClickOKButton);
			
			currentPopup.SetEnabledButton(Popup.eButtonIndex.FIRST, true);
			currentPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
			currentPopup.SetEnabledButton(Popup.eButtonIndex.THIRD, true);

			obj.transform.Find( "TitleLabel" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0042 ); //購入上限額について
			obj.transform.Find( "ConstLabel" ).gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0043 ); //たまドロを安心してお楽しみ<br/>いただけるよう、月額上限を20,000<br/>円としております

			currentPopup.SetCallbackFuncAfterOpningPopup( () => { _delegateBackKey = OnClickOKButton; } );
			currentPopup.Open();
		}

		/// <summary>
		/// The next step is registered as the after-close callback before Close, so the permission
		/// notice opens only once this popup has finished closing.
		/// </summary>
		void OnClickBuyJewelLimitNo(Popup currentPopup)
		{
			currentPopup.SetCallbackFuncAfterClosingPopup(OpenNotificationPermissionParent);
			currentPopup.Close();
			_delegateBackKey = null;
		}

		/// <summary>
		/// In the same way, the purchase starts only after the confirmation has closed.
		/// </summary>
		void OnClickBuyJewelLimitYes(Popup currentPopup)
		{
			currentPopup.SetCallbackFuncAfterClosingPopup(StartBuyJewelTask);
			currentPopup.Close();
			_delegateBackKey = null;
		}

		/// <summary>
		/// True for anyone under 20, whichever of the two caps then applies.
		/// </summary>
		bool IsRestrictedPurchaseLimits()
		{
			if( Shop.GetAge( (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.birth ) < PURCHASE_LIMIT_AGE_01 )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// lastPaymentDate holds the year times 100 plus the month, so % 100 gives the month and /
		/// 100 the year, and a total from another month or with month 0 counts as zero. buyNow is
		/// added and must not exceed the age band's cap: at 17 with 19000 spent this month, buying
		/// 1200 gives 20200 &gt; 20000, so the result is true, while exactly 20000 passes. From age
		/// 20 it returns false.
		/// </summary>
		bool IsOverPurchaseLimits(int buyNow = 0)
		{
			int sumOfMoney = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.sumOfMoney;
			int lastMonth = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.lastPaymentDate % 100;
			int lastYear = Mathf.FloorToInt( (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.lastPaymentDate / 100 );
			// 月が切り替わったらリセット
			if( lastMonth == 0 || lastMonth != TimeUtil.GetDateTime().Month || lastYear != TimeUtil.GetDateTime().Year )
			{
				sumOfMoney = 0;
			}

			// 現在の購入額つける
			sumOfMoney += buyNow;
			int age = Shop.GetAge( (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.birth );
			if( age < PURCHASE_LIMIT_AGE_00 )
			{
				if( sumOfMoney > PURCHASE_LIMIT_SUM_OF_MONEY_00 )
				{
					return true;
				}
			}
			else if( age < PURCHASE_LIMIT_AGE_01 )
			{
				if( sumOfMoney > PURCHASE_LIMIT_SUM_OF_MONEY_01 )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Shows the user's current jewel count on the JewelPlate label. It also runs when a
		/// purchase retry result arrives.
		/// </summary>
		void SetNowJewelNumLabel()
		{
			GameObject objVariable = base.transform.Find( "JewelPlate/Label" ).gameObject;
			UILabel label = objVariable.GetComponent<UILabel>();
			label.text = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount().ToString();
		}


		/// <summary>
		/// An open ErrorDialog is closed first, then the open sub-popup's handler runs. Only when
		/// neither applies and no purchase is blocking does _delegateEndPopup run.
		/// </summary>
		public void ProcessBackKey()
		{
			ErrorDialog errorDialog = GameObject.FindObjectOfType<ErrorDialog>();
			if( errorDialog )
			{
				errorDialog.ClosePopup();
				return;
			}

			if( _delegateBackKey != null )
			{
				_delegateBackKey.Execute();
			}
			else if( !_blockMainPanelBackKeyCancel && _delegateEndPopup != null )
			{
				_delegateEndPopup.Execute();
			}
		}

		
		/// <summary>
		/// Closes whichever of the two shared popups is active; null or inactive ones are skipped.
		/// </summary>
		public void ClosePopup()
		{
			if ((_popupNoTitleS != null) && _popupNoTitleS.IsActive())
			{
				_popupNoTitleS.Close();
			}
			
			if ((_popupTitleS != null) && _popupTitleS.IsActive())
			{
				_popupTitleS.Close();
			}
		}
	}
}
