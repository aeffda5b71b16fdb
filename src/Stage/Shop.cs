/*
 * Drives the shop screen: it fills the button and title labels from static text, loads the shop
 * atlas and the navigator character, and sends each button press to a popup or a view change.
 * Purchases such as raising the card cap, the storehouse cap or card storage go through a chain of
 * confirmation, shortage, request and result popups opened through _popupManager. Network
 * callbacks and button handlers share the fields _currentPopup, _waitingPopupClose,
 * _waitingPopupTarget and _callbackNextPopup, which Update reads each frame so that the next popup
 * opens only after the previous one has finished closing. The OS back key is routed through
 * _delegateBackKey, _bBlockBackKey and the static _enableDelegateBackKey, which every popup path
 * sets and OnClickCancelButton or the card storage cancel handler clears.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;

namespace Stage
{
	using static Cute.Toolbox;
	public class Shop : ViewBaseWithInOut
	{
		private const StaticText.TextId NAVICHARA_COMMENT = StaticText.TextId.Shop0066;
		private const int _naviCharaVoiceType = 1;
		private const int _naviCharaVoiceIndex = 29;

		[SerializeField]
		private ShopPopupManager _popupManager;
		[SerializeField]
		private UILabel _labelButtonBuy;
		[SerializeField]
		private UILabel _labelButtonHeal;
		[SerializeField]
		private UILabel _labelButtonExpand;
		[SerializeField]
		private UILabel _labelButtonConfirm;
		[SerializeField]
		private UILabel _labelPanelIdolNum;
		[SerializeField]
		private UILabel _cardNum;
		[SerializeField]
		private GameObject _baseNaviChara;

		[SerializeField]
		private ShopBuyJewelSeqence _shopBuyJewelSequence;
		[SerializeField]
		private ShopHealStaminaSequence _shopHealStaminaSequence;
		[SerializeField]
		private UILabel _labelStoreHouseNum;
		[SerializeField]
		private UILabel _labelExpandStoreHouseTitle;
		[SerializeField]
		private UILabel _labelStoreHouseTitle;
		[SerializeField]
		private UILabel _labelCardStorageCount;
		[SerializeField]
		private GameObject _dressShopObj;
		[SerializeField]
		private UILabel _labelDressShopTitle;

		/// <summary>
		/// Buttons are matched by GameObject name in OnClickButton, not by index. Start hides index
		/// 5, so that slot must hold the card storage button.
		/// </summary>
		[SerializeField]
		private GameObject[] _buttons = new GameObject[7];

		/// <summary>
		/// The popup whose buttons were disabled while a request runs. The shop API callbacks close
		/// it and queue the next popup behind it.
		/// </summary>
		private Popup _currentPopup;

		[SerializeField]
		private GameObject _exchangeObj;
		[SerializeField]
		private UILabel _labelExchange;


		/// <summary>
		/// When true, Update watches _waitingPopupTarget until it stops being active, then runs
		/// _callbackNextPopup once. The card storage handlers also use it to ignore repeat clicks.
		/// </summary>
		private bool _waitingPopupClose;
		private Popup _waitingPopupTarget;
		private System.Action _callbackNextPopup;
		private GameObject _objNaviChara;
		/// <summary>
		/// While true, the back key never reaches the base view, even when _delegateBackKey is
		/// null, for example while a request is in flight.
		/// </summary>
		private bool _bBlockBackKey;
		/// <summary>
		/// The cancel delegate of the popup that is open now. The back key runs it in place of
		/// leaving the screen.
		/// </summary>
		private EventDelegate _delegateBackKey;
		private MasterDataManager _masterDataManager;

		public static int EXTEND_IDOL_NUMBER_NUM { get { return GameDefine.CARD_EXPAND_COUNT; } }
		public static int NEED_JEWEL_NUM_FOR_HEAL_STAMINA { get { return GameDefine.STAMINA_RECOVERY_JEWEL; } }
		public static int NEED_JEWEL_NUM_FOR_EXTEND_IDOL_NUMBER { get { return GameDefine.CARD_EXPAND_JEWEL; } }

		public static int EXPAND_STOREHOUSE_NUM { get { return GameDefine.ROOM_EXPAND_COUNT; } }
		public static int NEED_JEWEL_NUM_FOR_EXPAND_STOREHOUSE_NUM { get { return GameDefine.ROOM_EXPAND_JEWEL; } }

		/// <summary>
		/// Static, so the value is shared by every Shop instance. The popup open paths set it false
		/// until the popup reports that it has finished opening, so a back press during the open
		/// animation does nothing.
		/// </summary>
		static bool _enableDelegateBackKey = false;


		private void Start()
		{
			// The master data lookups below depend on the singleton being fetched here.
			this.Init();

			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._labelButtonBuy.text = _masterDataManager.GetStaticText( StaticText.TextId.Shop0046 );
			this._labelButtonHeal.text = _masterDataManager.GetStaticText( StaticText.TextId.Shop0003 );
			this._labelButtonExpand.text = _masterDataManager.GetStaticText( StaticText.TextId.Shop0004 );
			this._labelButtonConfirm.text = _masterDataManager.GetStaticText( StaticText.TextId.Shop0006 );
			this._labelPanelIdolNum.text = _masterDataManager.GetStaticText( StaticText.TextId.Shop0055 );
			this._labelExpandStoreHouseTitle.text = _masterDataManager.GetStaticText( StaticText.TextId.Shop0068 );
			this._labelStoreHouseTitle.text = _masterDataManager.GetStaticText( StaticText.TextId.Shop0075 );
			this._labelDressShopTitle.text = _masterDataManager.GetStaticText( StaticText.TextId.Shop0089 );
			this._labelExchange.text = _masterDataManager.GetStaticText( StaticText.TextId.Exchange013 );


			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0001));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0002));
			SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Short);

			// Both AddLoadResource and CreateNaviCharaPre register resources, and they must do so
			// before any StartLoad call in this method.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_shop.unity3d");
			CreateNaviCharaPre();
			this._bBlockBackKey = false;
			this._delegateBackKey = null;
			// Resets the static flag, which a previous shop instance may have left set.
			_enableDelegateBackKey = false;


			// カードストレージ情報の読み込み
			if (false == SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.IsEnabledCardStorage())
			{
				// カードストレージが無効な場合
				this._buttons[5].gameObject.SetActive(false);	// カードストレージ増設ボタンを非表示に
				// Each path through this block has to call StartLoad itself. The API path calls it
				// only from CallbackSuccessListTask, so if the list request fails or errors,
				// loading is not started here.
				SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
			}
			else
			{
				int releasedNum = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.cardStorageList.Count;
				// An empty list means the storage data has not been fetched yet, so it is
				// requested from the server instead of showing 0.
				if ( releasedNum == 0 )
				{
					// WORK上に存在していない場合は、APIから読み込む
					MemberCardStorageListTask task = new MemberCardStorageListTask();
					task.SetParameter();
					StartCoroutine(NetworkManager.Connect( task,
					   CallbackSuccessListTask,
					   CallbackFailListTask,
					   CallbackErrorListTask));
				}
				else
				{
					// 読み込み済みの場合は、そのまま使用する
					List<int> availableStorageCount = _masterDataManager.masterCardStorageData.GetReleasedStorageIdList();
					int maxNum = availableStorageCount.Count;
					// Shows held/released, for example 3 storages owned out of 5 released gives
					// "3/5".
					this._labelCardStorageCount.text = string.Format("{0}/{1}", releasedNum, maxNum);
					SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
				}
			}

			SingletonMonoBehaviour<TempData>.instance.exchangeTempData.CheckEnableExchangeMoney();
			if( ExchangeDefine.EXCHANGE_SHOP_ENABLE )
			{
				this._exchangeObj.SetActive( true );
			}
			else
			{
				this._exchangeObj.SetActive( false );
			}

			this._dressShopObj.SetActive( GameDefine.DRESS_SHOP_ENABLE );
		}

		public override void FinishLoad()
		{
			// Everything that needs the shop atlas runs inside the load callback, so
			// base.FinishLoad is reached only after the atlas is ready.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Shop/Shop", () =>
			{
				base.FinishLoad();
				CreateNaviChara();
				// Turning the object off and on makes Unity run OnDisable and OnEnable again for
				// it and its children after the atlas and navigator have been set up.
				this.gameObject.SetActive( false );
				this.gameObject.SetActive( true );
				SetIdolNumberLabel();
				SetStoreHouseNumberLabel();
			} );
		}

		public override void FinishLoadFadeIn()
		{
			// The atlas is released once the fade-in has finished.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Shop/Shop");
			base.FinishLoadFadeIn();
		}

		public override void StartViewProcess()
		{
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
			base.StartViewProcess();
		}

		public override void OnEndInAnimation()
		{
			base.OnEndInAnimation();
			// _objNaviChara is created in Start, so it exists by the time the in-animation ends.
			this._objNaviChara.GetComponent<NaviChara>().PlaySound(NaviChara.eNaviChara.CHIHIRO);
		}

		private void Update()
		{
			// _waitingPopupTarget must be non-null whenever _waitingPopupClose is set, because it
			// is dereferenced as soon as the flag is true.
			if (this._waitingPopupClose && !this._waitingPopupTarget.IsActive())
			{
				if (this._callbackNextPopup == null)
				{
					this._waitingPopupTarget = null;
					this._waitingPopupClose = false;
				}
				else
				{
					// The callback runs before the fields are cleared, so a callback that sets up
					// a new wait of its own has that wait cleared by the lines below.
					this._callbackNextPopup();
					this._callbackNextPopup = null;
					this._waitingPopupTarget = null;
					this._waitingPopupClose = false;
				}
			}
		}

		public void OnClickButton( GameObject button )
		{
			// Compares names rather than references, so any object whose name equals a listed
			// button's name triggers that button's action. The loop stops at the first match.
			if( this._buttons.Length == 0 )
			{
				return;
			}

			for(int i = 0; i < this._buttons.Length; i++)
			{
				if(button.name == this._buttons[i].name)
				{
					if(button.name == "ExtendIdolNumberButton")
					{
						OpenPopupExtendIdolNumber();
					}
					else if(button.name == "HealStaminaButton")
					{
						this._shopHealStaminaSequence.Open(ShopHealStaminaSequence.eMode.NORMAL, null);
					}
					else if(button.name == "ConfirmJewelButton")
					{
						EventDelegate[] delegateParam = new EventDelegate[1];
						delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
						
						// The cancel delegate is kept even when Open returns null, so the back key
						// can still run it after _enableDelegateBackKey was set by an earlier
						// popup.
						Popup popup = this._popupManager.Open(ShopPopupManager.ePopupType.CONFIRM_JEWEL, delegateParam);
						if( popup != null )
						{
							_enableDelegateBackKey = false;
							popup.SetCallbackFuncAfterOpningPopup(() =>
							{
								_enableDelegateBackKey = true;
							});
						}

						this._bBlockBackKey = true;
						this._delegateBackKey = delegateParam[0];
					}
					else if(button.name == "BuyJewelButton")
					{
						this._shopBuyJewelSequence.Open(null,null);
					}
					else if(button.name == "ExtendStoreHouseButton")
					{
						OpenPopupExpandStoreHouse();
					}
					else if(button.name == "ExtendCardStorageButton")
					{
						List<int> availableStorageCount = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardStorageData.GetReleasedStorageIdList();
						int maxNum = availableStorageCount.Count;
						int current	 = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.cardStorageList.Count;
						// For example, 5 released storages with 5 owned shows the max popup and
						// never calls the API.
						if (current >= maxNum)
						{
							// カード情報増設が最大に達しているのでポップアップを出して終了
							OpenCardStorageMaxPopup();
						}
						else
						{
							OpenConfirmExtendCardStoragePopup();
						}
					}
					else if( button.name == "MoneyShopButton" )
					{
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.MoneyShop);
					}
					else if( button.name == "DressShopButton" )
					{
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.DressShop);
					}
					break;
				}
			}
		}

		public override void OnPushOsBackKey()
		{
			// A popup's cancel delegate takes priority over leaving the screen. It runs only after
			// the popup has finished opening. When a delegate is set but not yet enabled, the
			// press is ignored.
			if (this._delegateBackKey != null)
			{
				if(_enableDelegateBackKey)
				{
					this._delegateBackKey.Execute();

					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
				}
			}
			else if(this._bBlockBackKey == false)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);

				base.OnPushOsBackKey();
			}
		}

		public override void OnClickBackButton()
		{
			base.OnClickBackButton();

			//! ホームへ移動
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Menu_Top);
		}

		/// <summary>
		/// The shared close handler for most shop popups. It clears both back-key fields so the
		/// next back press leaves the screen again.
		/// </summary>
		private void OnClickCancelButton( Popup popup )
		{
			popup.Close();
			this._bBlockBackKey = false;
			this._delegateBackKey = null;
		}

		private void CreateNaviCharaPre()
		{
			// The navigator is created inactive under the left in/out animation, so it moves with
			// that panel. It is shown in CreateNaviChara after loading finishes.
			this._objNaviChara = GameObject.Instantiate(this._baseNaviChara);
			this._objNaviChara.transform.SetParent(_inOutLeftAnimation.transform);
			this._objNaviChara.transform.localScale = Vector3.one;
			this._objNaviChara.SetActive( false );
			NaviChara.AddLoadResourcesToSceneManager();
		}

		private void CreateNaviChara()
		{
			this._objNaviChara.SetActive( true );
			NaviChara naviChara = this._objNaviChara.GetComponent<NaviChara>();
			naviChara.Init( false , false );
			// Voice type 1 and index 29 come from the constants at the top of the class. The
			// constant NAVICHARA_COMMENT holds the same text id that is passed here directly.
			naviChara.SetText(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Shop0066 ),
				_naviCharaVoiceType,
				_naviCharaVoiceIndex );
		}

		/// <summary>
		/// 誕生日をIntから年齢を数える
		/// </summary>
		public static int GetAge( int birthIntParam )
		{
			// The int packs the date as year*10000 + month*100 + day. For example, 123456 splits
			// into 12, 34 and 56.
			int ageMeter	= birthIntParam / 10000;			// 年
			int ageCentimetre   = birthIntParam / 100 % 100;	// 月
			int ageMillimetre   = birthIntParam % 100;			// 日
			int yearNow		= TimeUtil.GetDateTime().Year;
			int monthNow	= TimeUtil.GetDateTime().Month;
			int dayNow		= TimeUtil.GetDateTime().Day;
			
			// 年の差
			int disYear   = yearNow - ageMeter;
			// The year and month differences are combined into a month count. If the current day
			// is earlier than the packed day, one month is taken off, and the count is then
			// divided by 12. For example, 20 years on, 3 months earlier and an earlier day gives
			// 240 - 3 - 1 = 236 months, which is 19.
			int disMonth = monthNow - ageCentimetre;
			
			// 月に差をもとう
			// ここまで年の差だが、年はすべて12ヶ月として捉えれば月の差で正確な年齢が求められる
			disMonth = disMonth + disYear * 12;
			
			// 月の差を元に時を調整する
			if( dayNow < ageMillimetre )
			{
				disMonth--;
			} 
			
			return disMonth / 12;
		}

		private void OnClickCancelButtonOfBuyJewelPopup( Popup popupBuyJewel )
		{
			EventDelegate[] delegateParam = new EventDelegate[1];
			delegateParam[0] = new EventDelegate(this, "OnClickOkButtonOfCancelBuyJewelPopup");
			// The first handler parameter is bound to the purchase popup so the OK handler can
			// close both popups.
			delegateParam[0].parameters[0].value = popupBuyJewel;

			this._popupManager.Open(ShopPopupManager.ePopupType.CANCEL_BUY_JEWEL, delegateParam);
		}

		private void OnClickOkButtonOfCancelBuyJewelPopup( Popup popupBuyJewel, Popup popupCancelBuyJewel)
		{
			popupBuyJewel.Close();
			popupCancelBuyJewel.Close();
		}

		private void SetIdolNumberLabel()
		{
			// Common0080 is used as a format string with the current card cap and
			// GameDefine.CARD_MAX.
			this._cardNum.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum, GameDefine.CARD_MAX );
		}
		
		private void OpenPopupExtendIdolNumber()
		{
			// Blocked first so the back key cannot leave the screen while any of the three popups
			// is up. OnClickCancelButton lifts the block.
			this._bBlockBackKey = true;
			bool isMaxCard			= (SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum >= GameDefine.CARD_MAX);
			bool isEnoughJewel		= SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount() >= Shop.NEED_JEWEL_NUM_FOR_EXTEND_IDOL_NUMBER;
			Popup popup = null;
			// The checks go in order. A player already at CARD_MAX sees the max popup even with
			// enough jewels, and the jewel shortage is checked only below the cap.
			if( isMaxCard )
			{
				EventDelegate[] delegateParam = new EventDelegate[1];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");

				popup = this._popupManager.Open(ShopPopupManager.ePopupType.EXTEND_IDOL_NUMBER_MAX, delegateParam);

				this._delegateBackKey = delegateParam[0];
			}
			else if( isEnoughJewel == false)
			{
				EventDelegate[] delegateParam = new EventDelegate[2];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				delegateParam[1] = new EventDelegate(this, "OnClickBuyJewelFromExtendIdolNumber" );

				popup = this._popupManager.Open(ShopPopupManager.ePopupType.EXTEND_IDOL_NUMBER_NO_JEWEL, delegateParam);

				this._delegateBackKey = delegateParam[0];
			}
			else
			{
				EventDelegate[] delegateParam = new EventDelegate[2];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				delegateParam[1] = new EventDelegate(this, "OnClickExtendIdolNumber" );

				popup = this._popupManager.Open(ShopPopupManager.ePopupType.EXTEND_IDOL_NUMBER, delegateParam);

				this._delegateBackKey = delegateParam[0];
			}
			
			if( popup != null )
			{
				_enableDelegateBackKey = false;
				// The back key stays disabled until the popup's open callback runs.
				popup.SetCallbackFuncAfterOpningPopup(() =>
				{
					_enableDelegateBackKey = true;
				});
			}
		}

		private void OnClickBuyJewelFromExtendIdolNumber( Popup pu )
		{
			pu.Close();
			// OpenPopupExtendIdolNumber is passed to the jewel purchase sequence, which re-runs
			// the cap and jewel checks with fresh values. _bBlockBackKey stays set, so the back
			// key does nothing in between.
			this._shopBuyJewelSequence.Open( OpenPopupExtendIdolNumber, null );
			this._delegateBackKey = null;
		}

		private void OnClickExtendIdolNumber( Popup pu )
		{
			ShopExpandBoxTask task = new ShopExpandBoxTask();
			task.SetParameter();
			StartCoroutine(NetworkManager.Connect( task,
				CallbackSuccessExtendIdolNumberApi,
				CallbackFailShopApi,
				CallbackErrorShopApi));


			// Both buttons are disabled so the request cannot be sent twice. The success, fail and
			// error callbacks close the popup through _currentPopup.
			pu.SetEnabledButton( Popup.eButtonIndex.FIRST, false );
			pu.SetEnabledButton( Popup.eButtonIndex.SECOND, false );
			this._currentPopup = pu;

			// With the delegate cleared and _bBlockBackKey still true, back presses are ignored
			// until the result popup sets a new delegate.
			this._delegateBackKey = null;
		}
		
		private void OpenExtendIdolNumberResultFunc()
		{
			EventDelegate[] delegateParam = new EventDelegate[1];
			delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
			
			this._popupManager.Open(ShopPopupManager.ePopupType.EXTEND_IDOL_NUMBER_RESULT, delegateParam);
			// This runs after the request popup has closed and the user data has been refreshed,
			// so the label shows the new cap.
			this.SetIdolNumberLabel();
			this._bBlockBackKey = true;
			this._delegateBackKey = delegateParam[0];
		}

		private void SetStoreHouseNumberLabel()
		{
			// Same format as the card label, using the storehouse cap and
			// GameDefine.ROOM_STOREHOUSE_MAX.
			this._labelStoreHouseNum.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.roomStrageMaxNum, GameDefine.ROOM_STOREHOUSE_MAX );
		}

		private void OpenPopupExpandStoreHouse()
		{
			this._bBlockBackKey = true;
			// Same order of checks as for the card cap: the cap first, then jewels, then the
			// confirm popup.
			bool isMaxStorehouse	= ( SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.roomStrageMaxNum >= GameDefine.ROOM_STOREHOUSE_MAX );
			bool isEnoughJewel		= SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount() >= Shop.NEED_JEWEL_NUM_FOR_EXPAND_STOREHOUSE_NUM;
			Popup popup = null;
			if( isMaxStorehouse )
			{
				EventDelegate[] delegateParam = new EventDelegate[1];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				
				popup = this._popupManager.Open(ShopPopupManager.ePopupType.EXTEND_STOREHOUSE_MAX, delegateParam);
				this._delegateBackKey = delegateParam[0];
			}
			else if( isEnoughJewel == false )
			{
				EventDelegate[] delegateParam = new EventDelegate[2];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				delegateParam[1] = new EventDelegate(this, "OnClickBuyJewelFromExpandStoreHouse" );
				
				popup = this._popupManager.Open(ShopPopupManager.ePopupType.EXTEND_STOREHOUSE_NO_JEWEL, delegateParam);
				
				this._delegateBackKey = delegateParam[0];
			}
			else
			{
				EventDelegate[] delegateParam = new EventDelegate[2];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				delegateParam[1] = new EventDelegate(this, "OnClickExpandStorehouse" );
				
				popup = this._popupManager.Open(ShopPopupManager.ePopupType.EXTEND_STOREHOUSE, delegateParam);
				
				this._delegateBackKey = delegateParam[0];
			}

			if( popup != null )
			{
				_enableDelegateBackKey = false;
				popup.SetCallbackFuncAfterOpningPopup(() =>
				{
					_enableDelegateBackKey = true;
				});
			}

		}
		
		private void OnClickBuyJewelFromExpandStoreHouse( Popup pu )
		{
			pu.Close();
			// Re-running OpenPopupExpandStoreHouse after the purchase re-checks the cap and
			// jewels.
			this._shopBuyJewelSequence.Open( OpenPopupExpandStoreHouse, null );
			this._delegateBackKey = null;
		}

		//! ストレージ増設ボタン
		private void OnClickExpandStorehouse( Popup pu )
		{
			RoomExtendBoxTask task = new RoomExtendBoxTask();
			task.SetParameter();
			StartCoroutine(NetworkManager.Connect( task,
			                                      CallbackSuccessExpandStoreHouseApi,
			                                      CallbackFailShopApi,
			                                      CallbackErrorShopApi));
			
			// The buttons are disabled until CallbackSuccessExpandStoreHouseApi or a fail or error
			// callback closes the popup.
			pu.SetEnabledButton( Popup.eButtonIndex.FIRST, false );
			pu.SetEnabledButton( Popup.eButtonIndex.SECOND, false );
			this._currentPopup = pu;
			
			this._delegateBackKey = null;
		}
		
		private void OpenExpandStoreHouseNumberResultFunc()
		{
			EventDelegate[] delegateParam = new EventDelegate[1];
			delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
			
			this._popupManager.Open(ShopPopupManager.ePopupType.EXTEND_STOREHOUSE_RESULT, delegateParam);
			// The label is refreshed here, after UpdateDispUserData has run in the success
			// callback.
			this.SetStoreHouseNumberLabel();
			this._bBlockBackKey = true;
			this._delegateBackKey = delegateParam[0];
		}


		// [危険] 元々Pflagだが、使われていない
		private void OpenPopupHealStamina()
		{
			bool isMaxStamina		= (SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina() >= SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.staminaMax );
			bool isEnoughJewel		= true;
			
			if( isMaxStamina == true )
			{
				EventDelegate[] delegateParam = new EventDelegate[1];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				this._popupManager.Open(ShopPopupManager.ePopupType.NOTIFICATION_STAMINA_MAX, delegateParam);
			}
			else if( isEnoughJewel == false )
			{
				
				OpenPopupHealStaminaByJewel();
			} 
			else
			{
				EventDelegate[] delegateParam = new EventDelegate[3];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				delegateParam[1] = new EventDelegate(this, "OnClickUseJewelForHealStamina" );
				delegateParam[2] = new EventDelegate(this, "OnClickUseItemForHealStamina" );
				this._popupManager.Open(ShopPopupManager.ePopupType.SELECT_ITEM_OR_JEWEL_FOR_HEAL_STAMINA, delegateParam);
			}
		}
		
		private void OpenPopupHealStaminaByJewel()
		{
			bool isEnoughJewel		= true;
			if( isEnoughJewel == true )
			{
				EventDelegate[] delegateParam = new EventDelegate[2];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				delegateParam[1] = new EventDelegate(this, "OnHealStaminaByJewel" );
				this._popupManager.Open(ShopPopupManager.ePopupType.USE_JEWEL_FOR_HEAL_STAMINA, delegateParam);
			}
			else
			{
				EventDelegate[] delegateParam = new EventDelegate[2];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				delegateParam[1] = new EventDelegate(this, "OnBuyJewelFromHealStamina" );
				this._popupManager.Open(ShopPopupManager.ePopupType.BUY_JEWEL_FOR_HEAL_STAMINA, delegateParam);
			}
		}
		
		private void OpenPopupBuyJewelFromHealStamina()
		{
			this._shopBuyJewelSequence.Open( OpenPopupHealStaminaByJewel, null );
		}
		
		private void OnClickUseItemForHealStamina( Popup pu )
		{
			this._waitingPopupClose = true;
			this._waitingPopupTarget = pu;
			this._callbackNextPopup = OpenUseItemForHealStaminaFromSelectFunc;
			// The next popup is queued in Update and opens only after this popup reports that it
			// is no longer active.
			pu.Close();
		}
		
		private void OpenUseItemForHealStaminaFromSelectFunc()
		{
			bool isFullItem = false;
			if( isFullItem == false )
			{
				EventDelegate[] delegateParam = new EventDelegate[2];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				delegateParam[1] = new EventDelegate(this, "OnClickUseItemForHealStamina" );
				this._popupManager.Open(ShopPopupManager.ePopupType.RESULT_HEAL_STAMINA_BY_ITEM, delegateParam);
			}
			else
			{
				EventDelegate[] delegateParam = new EventDelegate[1];
				delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
				this._popupManager.Open(ShopPopupManager.ePopupType.RESULT_HEAL_STAMINA_BY_ITEM_MAX, delegateParam);
			}
		}


		private void OnHealStaminaByJewel( Popup pu )
		{
			// These are snapshots taken before the request, so they hold the values from before
			// recovery.
			this._popupManager.beforeJewelNum = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
			this._popupManager.beforeStamina = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina();

			ShopRecoverStaminaTask task = new ShopRecoverStaminaTask();
		
			StartCoroutine(NetworkManager.Connect( task,
		                                       CallbackSuccessRecoverStaminaByJewelApi,
			                                   CallbackFailShopApi,
			                                   CallbackErrorShopApi));

			pu.SetEnabledButton( Popup.eButtonIndex.FIRST, false );
			pu.SetEnabledButton( Popup.eButtonIndex.SECOND, false );
			// Stored for the success, fail and error callbacks, which close it.
			this._currentPopup = pu;

		}
		
		private void OpenPopupResultHealStaminaByJewel()
		{
			EventDelegate[] delegateParam = new EventDelegate[1];
			delegateParam[0] = new EventDelegate(this, "OnClickCancelButton");
			this._popupManager.Open(ShopPopupManager.ePopupType.RESULT_HEAL_STAMINA_BY_JEWEL, delegateParam);
		}
		
		private void OnBuyJewelFromHealStamina( Popup pu )
		{
			this._waitingPopupClose = true;
			this._waitingPopupTarget = pu;
			this._callbackNextPopup = OpenPopupBuyJewelFromHealStamina;
			// The jewel purchase sequence opens only after this popup has finished closing.
			pu.Close();
		}

		private void OpenConfirmExtendCardStoragePopup()
		{
			// 最大数まで増設できるかを判定する
			WorkDataManager work = SingletonMonoBehaviour<WorkDataManager>.instance;
			int userJewelCount = work.userData.userData.GetJewelCount();
			List<WorkCardStorage.CardStorage> cardStorageList = work.cardStorage.cardStorageList;
			// Needs a non-empty list, because Count - 1 is used as an index. The cost is that of
			// the next master entry: if the last owned id is 3, the useJewel of id 4 is checked.
			int lastCardStorageIndex = cardStorageList.Count - 1;
			int needJewelNum = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardStorageData.Get(cardStorageList[lastCardStorageIndex].id+1).useJewel;
			if (userJewelCount < needJewelNum)
			{
				// 宝石不足でカードストレージ増設ポップアップを出す
				this.OpenShortageJewelCardStoragePopup();
				return;
			}


			EventDelegate[] delegateParam = new EventDelegate[2];
			delegateParam[0] = new EventDelegate(this, "CallbackCancelButtonCardStoragePopup");
			delegateParam[1] = new EventDelegate(this, "CallbackExecuteExtendCardStorage");
			this._popupManager.Open(ShopPopupManager.ePopupType.CONFIRM_EXTEND_CARD_STORAGE, delegateParam);
			this._delegateBackKey = delegateParam[0];
			// Unlike the other popup paths, card storage popups enable the back key at once,
			// without waiting for the open callback.
			_enableDelegateBackKey = true;
		}

		private void OpenShortageJewelCardStoragePopup()
		{
			EventDelegate[] delegateParam = new EventDelegate[2];
			delegateParam[0] = new EventDelegate(this, "CallbackCancelButtonCardStoragePopup");
			delegateParam[1] = new EventDelegate(this, "CallbackBuyJewelCardStoragePopup");
			this._popupManager.Open(ShopPopupManager.ePopupType.SHORTAGE_JEWEL_CARD_STORAGE, delegateParam);
			this._delegateBackKey = delegateParam[0];
			_enableDelegateBackKey = true;
		}

		private void OpenCardStorageMaxPopup()
		{
			EventDelegate[] delegateParam = new EventDelegate[1];
			delegateParam[0] = new EventDelegate(this, "CallbackCancelButtonCardStoragePopup");
			this._popupManager.Open(ShopPopupManager.ePopupType.CARD_STORAGE_MAX, delegateParam);
			this._delegateBackKey = delegateParam[0];
			_enableDelegateBackKey = true;
		}

		private void OpenResultExtendCardStoragePopup()
		{
			EventDelegate[] delegateParam = new EventDelegate[2];
			delegateParam[0] = new EventDelegate(this, "CallbackCancelButtonCardStoragePopup");
			delegateParam[1] = new EventDelegate(this, "CallbackPresssedChangeCardStorage");
			this._popupManager.Open(ShopPopupManager.ePopupType.RESULT_EXTEND_CARD_STORAGE, delegateParam);
			this._delegateBackKey = delegateParam[0];
			_enableDelegateBackKey = true;
		}


		//! カード情報変更ポップアップの[0]
		public void CallbackPresssedChangeCardStorage(Popup popup)
		{
			// 重複クリック防止などもあります・・
			if (this._waitingPopupClose)
			{
				return;
			}

			popup.Close();
			this._delegateBackKey = null;
			_enableDelegateBackKey = false;

			// The view changes only after the popup has finished closing.
			popup.SetCallbackFuncAfterClosingPopup( () => {
				// カードストレージ情報変更画面へ
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Card_Storage);
			});
		}

		//! カード情報変更ポップアップの[1]、カード増設情報ポップアップの[0]、カード増設情報不足ポップアップの[0]
		public void CallbackCancelButtonCardStoragePopup(Popup popup)
		{
			// 重複クリック防止などもあります・・
			if (this._waitingPopupClose)
			{
				return;
			}

			popup.Close();
			this._delegateBackKey = null;
			_enableDelegateBackKey = false;
		}

		//! カード増設情報不足ポップアップの[1]
		public void CallbackBuyJewelCardStoragePopup(Popup popup)
		{
			// 重複クリック防止などもあります・・
			if (this._waitingPopupClose)
			{
				return;
			}

			// Queues the purchase sequence to open after this popup has closed. When it finishes,
			// it re-enters OpenConfirmExtendCardStoragePopup, which re-checks the cost.
			this._waitingPopupClose = true;
			this._waitingPopupTarget = popup;
			this._callbackNextPopup = OpenPopupBuyJewelFromCardStorage;
			popup.Close();
		}

		//! 宝石購入ポップアップから戻ったときの関数
		private void OpenPopupBuyJewelFromCardStorage()
		{
			this._shopBuyJewelSequence.Open( OpenConfirmExtendCardStoragePopup, null);
		}

		//! カード増設情報ポップアップの[1]
		public void CallbackExecuteExtendCardStorage(Popup popup)
		{
			// 重複クリック防止などもあります・・
			if (this._waitingPopupClose)
			{
				return;
			}
			// The flag is set without closing the popup, which blocks repeat clicks during the
			// request. The success or failure callback later closes the popup.
			this._waitingPopupClose = true;
			this._waitingPopupTarget = popup;
			this._currentPopup = popup;

			// カード情報増設APIを実行
			ShopExtendCardStorageTask task = new ShopExtendCardStorageTask();
			task.SetParameter();
			StartCoroutine(NetworkManager.Connect(task,
					CallbackSuccessExtendCardStorageTask,
					CallbackFailExtendCardStorageTask,
					CallbackErrorExtendCardStorageTask
					));
		}

		//! 所持上限増設成功
		private void CallbackSuccessExtendIdolNumberApi(NetworkTask.ResultCode result)
		{
			// Closing the popup makes Update open the result popup on the next frame after the
			// close finishes.
			this._waitingPopupClose = true;
			this._waitingPopupTarget = this._currentPopup;
			this._callbackNextPopup = OpenExtendIdolNumberResultFunc;

			// オンメモリ上の情報を更新
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();

			this._currentPopup.Close();

		}

		//! スタミナ回復（宝石利用）の成功
		private void CallbackSuccessRecoverStaminaByJewelApi(NetworkTask.ResultCode result)
		{
			this._waitingPopupClose = true;
			this._waitingPopupTarget = this._currentPopup;
			this._callbackNextPopup = OpenPopupResultHealStaminaByJewel;

			// オンメモリ上の情報を更新
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
			this._currentPopup.Close();
		}


		//! 収納上限増設成功
		private void CallbackSuccessExpandStoreHouseApi(NetworkTask.ResultCode result)
		{
			this._waitingPopupClose = true;
			this._waitingPopupTarget = this._currentPopup;
			this._callbackNextPopup = OpenExpandStoreHouseNumberResultFunc;
			
			// オンメモリ上の情報を更新
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();

			this._currentPopup.Close();
		}

		//! 失敗
		private void CallbackFailShopApi(NetworkTask.ResultCode error)
		{
			// The fail and error paths also close the request popup through the Update queue. The
			// queued dialog methods are empty, so nothing opens after the close.
			this._waitingPopupClose = true;
			this._waitingPopupTarget = this._currentPopup;
			this._callbackNextPopup = OpenNetworkErrorDialogFunc;

			this._currentPopup.Close();
		}
		
		//! エラー
		private void CallbackErrorShopApi(int errorCode)
		{
			this._waitingPopupClose = true;
			this._waitingPopupTarget = this._currentPopup;
			this._callbackNextPopup = OpenNetworkErrorDialogWithErrorCodeFunc;
			
			this._currentPopup.Close();
		}

		private void OpenNetworkErrorDialogFunc()
		{

		}

		private void OpenNetworkErrorDialogWithErrorCodeFunc()
		{
		}

		public void CallbackSuccessListTask(NetworkTask.ResultCode result)
		{
			// カードストレージ情報を設定する
			int current = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.cardStorageList.Count;
			List<int> availableStorageCount = _masterDataManager.masterCardStorageData.GetReleasedStorageIdList();
			int maxNum = availableStorageCount.Count;
			this._labelCardStorageCount.text = string.Format("{0}/{1}", current, maxNum);

			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		/// <summary>
		/// Without StartLoad here, a failed list request leaves the scene load unstarted from this
		/// screen.
		/// </summary>
		public void CallbackFailListTask(NetworkTask.ResultCode error)
		{
			// とくになにもしない
		}

		public void CallbackErrorListTask(int errorCode)
		{
			// とくになにもしない
		}


		//! カード記録情報増設成功
		public void CallbackSuccessExtendCardStorageTask(NetworkTask.ResultCode result)
		{
			// Reads the count again after the request, so the label reflects the new storage.
			List<int> availableStorageCount = _masterDataManager.masterCardStorageData.GetReleasedStorageIdList();
			int maxNum = availableStorageCount.Count;
			int current	= SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.cardStorageList.Count;
			this._labelCardStorageCount.text = string.Format("{0}/{1}", current, maxNum);


			// オンメモリ上のユーザー情報を更新
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();


			// If the confirm popup is still up, the result popup is queued behind its close
			// through Update, which is still waiting on it. Otherwise the result popup opens at
			// once.
			if ( this._currentPopup.IsActive() )
			{
				this._callbackNextPopup = OpenResultExtendCardStoragePopup;
				this._currentPopup.Close();
			}
			else
			{
				OpenResultExtendCardStoragePopup();
			}
		}

		//! 失敗
		public void CallbackFailExtendCardStorageTask(NetworkTask.ResultCode error)
		{
			// Clears the wait before closing, so Update queues nothing and the next card storage
			// click is accepted.
			this._waitingPopupClose = false;
			this._currentPopup.Close();
		}
		
		//! エラー
		public void CallbackErrorExtendCardStorageTask(int errorCode)
		{
			this._waitingPopupClose = false;
			this._currentPopup.Close();
		}

	}


}
