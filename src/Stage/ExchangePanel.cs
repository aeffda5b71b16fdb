/*
 * Drives a list screen that serves two views, an item exchange and a money shop, chosen from the
 * scene manager's current view id. Start reads the singletons, sets view, tab and filter state,
 * then starts a list request. On success it preloads reward and cost icons, rebuilds and sorts the
 * list, and hands control to the scene manager's load step. Scroll plates are filled from the
 * shared _exchangeInfoList, and their confirm button opens a popup whose exchange button sends a
 * second request. The flags _isConnect, _isTutorial and _isViewChange make the back button do
 * nothing while a request, a tutorial or a transition is running.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

namespace Stage
{
	public class ExchangePanel : ViewBaseWithInOut
	{
		// 交換ボタン以外のオブジェクト
		[SerializeField]
		private GameObject _exchangeObj;
		[SerializeField]
		private UILabel _notExchangeLabel;
		[SerializeField]
		private WrapScrollManager _wrapScrollManager;
		[SerializeField]
		private UIScrollView _scrollView;
		[SerializeField]
		private ExchangePopupManager _popupManager;
		/// <summary>
		/// Container for the money shop view; SetCurrentType activates exactly one of this and
		/// _exchangeObj.
		/// </summary>
		[SerializeField]
		private GameObject _MoneyObj;
		/// <summary>
		/// Two-button tab switch set up only for the shop view; InitSwitchButton pairs index 0 with
		/// the limited tab and index 1 with the normal tab.
		/// </summary>
		[SerializeField]
		private SwitchButton _switchButton;
		[SerializeField]
		private UILabel _notExchangeLabelMoney;
		[SerializeField]
		private WrapScrollManager _wrapScrollManagerMoney;
		[SerializeField]
		private UIScrollView _scrollViewMoney;
		[SerializeField]
		private UILabel _labelUserMoney;
		[SerializeField]
		private UILabel _labelFilter;

		//tutorial
		[SerializeField]
		private GameObject _prefabTutorialTextureManager;

		/// <summary>
		/// Instantiated from the prefab only when StartViewProcess decides to show the tutorial.
		/// </summary>
		private TutorialTextureManager _tutorialTextureManager;
		
		//はじめてか
		private bool _isTutorial = false;

		// マネージャ
		private SceneManager _sceneManager;
		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;

		// 交換対象のアイテム
		private MasterExchangeShopItem.ExchangeShopItem _exchangeData;

		// 通信準備中
		private bool _isConnect = false;

		// ビューのタイプ
		private ExchangeDefine.eViewType _currentViewType = ExchangeDefine.eViewType.None;
		/// <summary>
		/// Only the shop case of SetCurrentType restores this from TempData; the item view starts
		/// with All.
		/// </summary>
		private ExchangeDefine.eFilterType _currentFilterType = ExchangeDefine.eFilterType.All;
		
		// 現在表示しているタブ
		private ExchangeDefine.eTabId _currentTabType = ExchangeDefine.eTabId.None;

		// 交換詳細リスト
		List<ExchangeInfo> _exchangeInfoList = null;

		// ローカルデータ
		private LocalData _localData = null;

		/// <summary>交換枚数</summary>
		private int	_excCount = 0;

		// プレハブ読み込み用アトラスリスト
		private List<string> _loadAtlasList = new List<string>();

		// 交換情報クラス
		public class ExchangeInfo
		{
			public MasterExchangeShopItem.ExchangeShopItem ExchangeShopData;
			/// <summary>
			/// Times the player has already exchanged this entry, read from work data; it stays 0
			/// when there is no work record.
			/// </summary>
			public int ExchangeCount;
			/// <summary>
			/// Acts as a 0/1 flag and is the first sort key: 1 once a limited entry's count reaches
			/// its limit, for example limitNum 3 with changeCount 3.
			/// </summary>
			public int MaxExchange;
		}

		void Start()
		{
			Init();
			// SetCurrentType and InitExchangeList read these managers, so they must be assigned
			// before either call.
			_sceneManager     = SceneManager.instance;
			_masterDataManager= MasterDataManager.instance;
 			_workDataManager  = WorkDataManager.instance;
			_localData = LocalData.instance;

			// ビューのタイプを判別
			SetCurrentType();

			// 初期化
			InitExchangeList();
		}

		/// <summary>
		/// 現在のタイプの取得
		/// </summary>
		private void SetCurrentType()
		{
			StageSceneDefine.eViewId currentViewId = _sceneManager.GetCurrentViewId();
			// Any view id other than these two leaves view type None and tab None, so no scroll
			// list is created.
			switch (currentViewId)
			{
			case StageSceneDefine.eViewId.Exchange:
				_currentViewType = ExchangeDefine.eViewType.Item;
				// The item view lists the normal tab; InitSwitchButton runs only for the shop
				// view.
				_currentTabType = ExchangeDefine.eTabId.Normal;
				//ヘッダーキャラクター
				_sceneManager.SetLengthType(TitleBar.eLengthType.Short);
				//ヘッダータイトル
				_sceneManager.SetTitleBarTitle(_masterDataManager.GetStaticText(StaticText.TextId.Exchange001));
				//詳細説明
				_sceneManager.SetTitleBarExplain(_masterDataManager.GetStaticText(StaticText.TextId.Exchange002));

				_notExchangeLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange011);
				_exchangeObj.SetActive(true);
				_MoneyObj.SetActive(false);
				break;

			case StageSceneDefine.eViewId.MoneyShop:
				_currentViewType = ExchangeDefine.eViewType.Shop;
				//ヘッダータイトル
				_sceneManager.SetTitleBarTitle(_masterDataManager.GetStaticText(StaticText.TextId.Exchange013));
				//詳細説明
				_sceneManager.SetTitleBarExplain(_masterDataManager.GetStaticText(StaticText.TextId.Exchange014));
				_notExchangeLabelMoney.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange052);

				UpdateUserMoney();
				// Restores the last filter chosen, which CallbackOkButtonFilterType saves to
				// TempData, so it carries over when the shop is reopened.
				_currentFilterType = TempData.instance.exchangeTempData.filterType;

				_exchangeObj.SetActive(false);
				_MoneyObj.SetActive(true);

				// Starts on the limited tab so that InitSwitchButton can check whether any limited
				// entries exist; the first list built is for this tab.
				_currentTabType = ExchangeDefine.eTabId.Limited;
				break;
			}
		}
		
		private void InitSwitchButton()
		{
			if(_switchButton == null)
			{
				return;
			}

			// _exchangeInfoList here is the limited-tab list built by InitExchangeList under the
			// current filter; when it is empty the panel opens on the normal tab instead.
			if(_exchangeInfoList.Count > 0)
			{
				_switchButton.defaultActiveIndex = 0;
				_currentTabType = ExchangeDefine.eTabId.Limited;
			}
			else
			{
				_switchButton.defaultActiveIndex = 1;
				_currentTabType = ExchangeDefine.eTabId.Normal;
			}

			_switchButton.SetText(0, _masterDataManager.GetStaticText(StaticText.TextId.Exchange015));
			_switchButton.SetText(1, _masterDataManager.GetStaticText(StaticText.TextId.Exchange016));
			
			_switchButton.Init();
			for(int i = 0;i < 2;i++)
			{
				// EventDelegate binds by method name, so renaming OnClickSwitchButton breaks the
				// binding; the first parameter carries the button's index.
				EventDelegate eventDelegate = new EventDelegate(this,"OnClickSwitchButton");
				eventDelegate.parameters[0].value = i;
				_switchButton.SetCallbackFunc(i, eventDelegate);     
			}
		}

		/// <summary>
		/// 交換対象一覧の取得
		/// </summary>
		private List<ExchangeInfo> ExchangeInfoList()
		{
			// Builds a fresh list for the current view, tab and filter, and assigns it to
			// _exchangeInfoList before returning it.
			Dictionary<int,MasterExchangeShopItem.ExchangeShopItem> dataDic = _masterDataManager.masterExchangeShopItem.GetActiveDic(_currentViewType,_currentTabType);
			Dictionary<int, WorkExchangeShopData.ExchangeShopData> workDataDic = _workDataManager.exchangeShopData.dictionary;
			
			_exchangeInfoList = new List<ExchangeInfo>(dataDic.Count);
			foreach(MasterExchangeShopItem.ExchangeShopItem data in dataDic.Values)
			{
				ExchangeInfo info = new ExchangeInfo();

				info.ExchangeShopData = data;
				
				// Entries never exchanged have no work record and keep ExchangeCount and
				// MaxExchange at 0.
				if(workDataDic.ContainsKey((int)data.id))
				{
					WorkExchangeShopData.ExchangeShopData workData = workDataDic[(int)data.id];
					
					info.ExchangeCount = (int)workData.changeCount;

					info.MaxExchange = 0;
					// Unlimited entries never get the flag, however many times they have been
					// exchanged.
					if(data.limitType != (int)ExchangeDefine.eLimitType.None && (data.limitNum <= workData.changeCount))
					{
						info.MaxExchange = 1;
					}
				}

				// Only item rewards are listed; every other reward type is dropped whatever the
				// filter.
				switch((GameDefine.eRewardType)(int)data.getType)
				{
				case GameDefine.eRewardType.Item:
					MasterItemData.ItemData itemData = _masterDataManager.masterItemData.Get((int)data.getId);
					// Each filter keeps a fixed set of item category numbers, and Other takes the
					// categories no named filter takes; an unmatched filter type adds nothing.
					switch(_currentFilterType)
					{
						case ExchangeDefine.eFilterType.Heal:
							if((int)itemData.category == 1)
							{
								_exchangeInfoList.Add(info);
							}
							break;
						case ExchangeDefine.eFilterType.Evolution:
							if((int)itemData.category == 2)
							{
								_exchangeInfoList.Add(info);
							}
							break;
						case ExchangeDefine.eFilterType.Trainer:
							if((int)itemData.category == 4)
							{
								_exchangeInfoList.Add(info);
							}
							break;
						case ExchangeDefine.eFilterType.Gift:
							if((int)itemData.category == 7)
							{
								_exchangeInfoList.Add(info);
							}
							break;
						case ExchangeDefine.eFilterType.Other:
							if((int)itemData.category == 5 || (int)itemData.category == 6 || (int)itemData.category == 3 || (int)itemData.category == 8)
							{
								_exchangeInfoList.Add(info);
							}
							break;
						case ExchangeDefine.eFilterType.All:
							_exchangeInfoList.Add(info);
							break;
						default:
							break;
					}
					
					break;
				default:
					break;
				}
			}
			
			return _exchangeInfoList;
		}
		
		/// <summary>
		/// ラップスクロールで交換対象リストを表示
		/// </summary>
		private void InitExchangeList()
		{
			//非表示を取り出したリストの用意
			_exchangeInfoList = ExchangeInfoList();
			
			// ラップスクロール初期化
			switch(_currentViewType)
			{
				case ExchangeDefine.eViewType.None:
					break;
				case ExchangeDefine.eViewType.Shop:
					// The list is created with zero plates; the real count is set later by
					// ResetScrollView, once the request and the preload finish.
					_wrapScrollManagerMoney.CreateList(0, InitPlate, SetPlateData);
					// Must run after the list is built above, because it reads
					// _exchangeInfoList.Count.
					InitSwitchButton();
					break;
				case ExchangeDefine.eViewType.Item:
					_wrapScrollManager.CreateList(0, InitPlate, SetPlateData);
					break;
				default:
					break;
			}
			// The scene manager's load starts only after the data and icons are ready, through
			// CallbackSuccessStart; FinishLoad clears this callback again.
			SetCallbackAfterDataLoad(_sceneManager.StartLoad);
			StartCoroutine(StartApi());
		}

		private System.Action _AfterDataLoadCallback;
		private void SetCallbackAfterDataLoad(System.Action callback)
		{
			_AfterDataLoadCallback = null;
			_AfterDataLoadCallback = callback;
		}

		/// <summary>
		/// ラップスクロールをリセット
		/// </summary>
		private void ResetScrollView(System.Action callback = null)
		{
			//非表示を取り出したリストの用意
			_exchangeInfoList = ExchangeInfoList();

			//並び替え
			_exchangeInfoList.Sort
			(
				(ExchangeInfo a,ExchangeInfo b) =>
				{
					// Sorts in place: entries at their limit go after open ones, and within each
					// group a lower dispOrder comes first, so MaxExchange 0 with dispOrder 5
					// precedes MaxExchange 1 with dispOrder 1.
					if (a.MaxExchange < b.MaxExchange)
					{
						return -1;
					}
					else if (a.MaxExchange > b.MaxExchange)
					{
						return 1;
					}
					else
					{
						if (a.ExchangeShopData.dispOrder < b.ExchangeShopData.dispOrder)
						{
							return -1;
						}
						else if (a.ExchangeShopData.dispOrder > b.ExchangeShopData.dispOrder)
						{
							return 1;
						}
						else
						{
							// Equal display orders return 0, so items tied on both keys keep
							// no defined order between them.
							return 0;
						}
					}
				}
			);

			// ラップスクロールの更新
			switch(_currentViewType)
			{
				case ExchangeDefine.eViewType.None:
					break;
				case ExchangeDefine.eViewType.Shop:
					// The callback is passed to RecreateScrollView rather than called here, so the
					// load chain from CallbackSuccessStart continues from there.
					_wrapScrollManagerMoney.RecreateScrollView(_exchangeInfoList.Count, true, callback, false);
					// The empty-list label shows when the tab and filter leave nothing to list.
					_notExchangeLabelMoney.gameObject.SetActive(_exchangeInfoList.Count <= 0);
					
					UpdateFilterText();
					break;
				case ExchangeDefine.eViewType.Item:
					_wrapScrollManager.RecreateScrollView(_exchangeInfoList.Count, true, callback, false);
					_notExchangeLabel.gameObject.SetActive(_exchangeInfoList.Count <= 0);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// 事前に読み込んでおくリソースの追加
		/// </summary>
		private void AddPreLoadResources(System.Action callback)
		{	// 交換アイテムデータリストを取得
			List<string> assetNameList = new List<string>();
			// Queries with eTabId.None instead of the current tab, so the icons come from this
			// query rather than from the tab-filtered list.
			Dictionary<int,MasterExchangeShopItem.ExchangeShopItem> dataDic = _masterDataManager.masterExchangeShopItem.GetActiveDic(_currentViewType,ExchangeDefine.eTabId.None);

			foreach(KeyValuePair<int,MasterExchangeShopItem.ExchangeShopItem> kvp in dataDic)
			{
				// 報酬画像
				switch((GameDefine.eRewardType)(int)kvp.Value.getType)
				{
					case GameDefine.eRewardType.Item:
						// Reward icons use the _s asset, so getId 42 gives item_00042_s.unity3d;
						// cost icons below use the _ss suffix.
						string itemAssetName = string.Format("item_{0:D5}_s.unity3d", kvp.Value.getId);
						// Checking _loadAtlasList makes an id shared by several entries be
						// requested only once; the list also records what FinishLoadFadeIn
						// releases.
						if(_loadAtlasList.Contains(itemAssetName) == false)
						{
							_loadAtlasList.Add(itemAssetName);
							assetNameList.Add(itemAssetName);
						}
						break;
				}

				// 消費アイテム
				switch((GameDefine.eRewardType)(int)kvp.Value.costType)
				{
					case GameDefine.eRewardType.Item:
						string consumeAssetName = string.Format("item_{0:D5}_ss.unity3d", kvp.Value.costId);
						if(_loadAtlasList.Contains(consumeAssetName) == false)
						{
							_loadAtlasList.Add(consumeAssetName);
							assetNameList.Add(consumeAssetName);
						}
						break;
				}
			}

			// With nothing to download, the callback runs at once, within this call.
			if(assetNameList.Count > 0)
			{
				StartCoroutine(ResourcesManager.instance.DownloadAssetGroupWithLoadAsset(assetNameList,()=>
				{
					if(callback != null)
					{
						callback();
					}
				},true));
			}
			else
			{
				if(callback != null)
				{
					callback();
				}
			}
		}
		/// <summary>
		/// 交換可能タブ変更
		/// </summary>
		/// <param name="index">遷移後のタブ</param>
		private void OnClickSwitchButton(int index)
		{
			//タブ変更し遷移
			switch((ExchangeDefine.eTabId)index)
			{
				case ExchangeDefine.eTabId.Limited:
					_currentTabType = ExchangeDefine.eTabId.Limited;
					break;
				case ExchangeDefine.eTabId.Normal:
					_currentTabType = ExchangeDefine.eTabId.Normal;
					break;
			}
			ResetScrollView();
		}

		public void OnClickFilterButton()
		{
			if(_popupManager.filter == null)
			{
				return;
			}
			
			_popupManager.filter.CurrentFilterType();
			_popupManager.Open(ExchangePopupManager.ePopupType.Filter,ExchangeDefine.eViewType.Shop);
		}

		/// <summary>
		/// フィルタータイプ OKボタンタップ時のコールバック
		/// </summary>
		private void CallbackOkButtonFilterType()
		{
			_currentFilterType = _popupManager.filter.filterType;
			TempData.instance.exchangeTempData.filterType = _currentFilterType;

			// Rebuilds before closing, so the list and the filter label reflect the new filter.
			ResetScrollView();
			_popupManager.ClosePopup();
		}
		
		void UpdateFilterText()
		{
			// Called only from the shop branch of ResetScrollView; an unknown filter leaves the
			// label text as it was.
			switch(_currentFilterType)
			{
				case ExchangeDefine.eFilterType.Heal:
					_labelFilter.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange017);
					break;
				case ExchangeDefine.eFilterType.Evolution:
					_labelFilter.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange018);
					break;
				case ExchangeDefine.eFilterType.Trainer:
					_labelFilter.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange019);
					break;
				case ExchangeDefine.eFilterType.Gift:
					_labelFilter.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange020);
					break;
				case ExchangeDefine.eFilterType.Other:
					_labelFilter.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange021);
					break;
				case ExchangeDefine.eFilterType.All:
					_labelFilter.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange022);
					break;
				default:
					break;
			}
		}

		private void UpdateUserMoney()
		{
			WorkUserData.UserData userData = _workDataManager.userData.userData;
			// Formats with group separators and no decimals: 1234567 becomes 1,234,567 under a
			// culture that groups with commas.
			_labelUserMoney.text = string.Format("{0:#,0}", userData.money);
		}

		/// <summary>
		/// リソースの読み込みが完了した際に呼ばれます.
		/// </summary>
		public override void FinishLoad()
		{
			// Cleared so that the load-start callback cannot fire a second time.
			_AfterDataLoadCallback = null;

			// ポップアップの作成
			EventDelegate exchangeButtonEventDelegate = new EventDelegate(this,"OnClickExchangeButton");
			// Popups bind their handlers by method name, so OnClickExchangeButton and
			// CallbackOkButtonFilterType must keep these names.
			_popupManager.CreatePopupConfirm(exchangeButtonEventDelegate);
			
			EventDelegate okButtonEventDelegate = new EventDelegate(this, "CallbackOkButtonFilterType");
			_popupManager.CreatePopupFilter(okButtonEventDelegate);
			
			_popupManager.CreatePopupResult();
			
			// base.FinishLoad runs only inside the atlas-load callback, so the view finishes
			// loading only once the item atlas is ready.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Item/Item", () =>
			{
				this.gameObject.SetActive(false);
				this.gameObject.SetActive(true);
				base.FinishLoad();
			},null,true);
		}

		/// <summary>
		/// ビュー切り替え後、フェード処理完了により暗幕がなくなった際に呼ばれます.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// Releases the item atlas loaded in FinishLoad and the icon assets recorded by
			// AddPreLoadResources.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Item/Item");

			if(_loadAtlasList.Count > 0)
			{
				ResourcesManager.instance.RemoveAssetGroup(_loadAtlasList);
			}

			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// ビュー切り替え処理を開始することを通知します.
		/// </summary>
		public override void StartViewProcess()
		{
			base.StartViewProcess();
			_sceneManager.PlayTitleBarSceneInAnimation();

			// Defaults to the item list, which a None view type keeps.
			WrapScrollManager targetWrapScrollManager = _wrapScrollManager;

			TutorialDefine.eTutorialHelp tutorialHelpType = TutorialDefine.eTutorialHelp.None;
			TutorialTextureView.TutorialId tutorialId = TutorialTextureView.TutorialId.None;
			switch(_currentViewType)
			{
			case ExchangeDefine.eViewType.Shop:
				tutorialHelpType = TutorialDefine.eTutorialHelp.MoneyShop;
				tutorialId = TutorialTextureView.TutorialId.MoneyShop;
				targetWrapScrollManager = _wrapScrollManagerMoney;
				break;
			case ExchangeDefine.eViewType.Item:
				tutorialHelpType = TutorialDefine.eTutorialHelp.ItemExchange;
				tutorialId = TutorialTextureView.TutorialId.ItemExchange;
				targetWrapScrollManager = _wrapScrollManager;
				break;
			}

			// The tutorial is marked finished and saved as soon as it is shown, so it appears only
			// once even if the app stops before the player closes it.
			if( _localData.tutorialData.IsTutorialFinish(tutorialHelpType) == false )
			{
				//チュートリアル画面の表示
				_sceneManager.SetFooterEnabled(false);
				_tutorialTextureManager = NGUITools.AddChild(this.gameObject, _prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
				_tutorialTextureManager.Create();
				_tutorialTextureManager.Init(tutorialId);
				// FinishLoadTutorial re-enables the footer, and FinishTutorial clears _isTutorial
				// when the tutorial closes, which lets the back button work again.
				_tutorialTextureManager.StartLoad(FinishLoadTutorial);
				
				_isTutorial = true;

				//ローカルファイルに記録チュートリアル表示は0回
				_localData.tutorialData.SetTutorialFinish(tutorialHelpType,true);
				_localData.tutorialData.Save();
			}
			else
			{
				FinishTutorial();
			}


			//switchUI への追加のため
			targetWrapScrollManager.ResetPlatePosition();
		}

		private void FinishLoadTutorial()
		{
			//チュートリアル画面の表示
			_sceneManager.SetFooterEnabled(true);
			
			_tutorialTextureManager.FinishLoad();
			_tutorialTextureManager.Open(FinishTutorial);
		}

		private void FinishTutorial()
		{
			_isTutorial = false;
		}

		/// <summary>
		/// バックキー押下を通知します.
		/// </summary>
		public override void OnClickBackButton()
		{
			// 演出中のため
			if(_isViewChange)
			{
				return; 
			}

			if(_isTutorial)
			{
				return;
			}

			if(_isConnect == true)
			{
				return; 
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
			// With a popup open, the back key only closes it and the panel stays on this view.
			if(_popupManager.IsPopupOpen())
			{
				_popupManager.ClosePopup();
			}
			else
			{
				_sceneManager.PlayTitleBarSceneOutAnimation();

				// Falls back to Item_Top when the view type is None.
				StageSceneDefine.eViewId nextViewId = StageSceneDefine.eViewId.Item_Top;
				switch(_currentViewType)
				{
					case ExchangeDefine.eViewType.Shop:
						nextViewId = StageSceneDefine.eViewId.Shop_Top;
						break;
					case ExchangeDefine.eViewType.Item:
						nextViewId = StageSceneDefine.eViewId.Item_Top;
						break;
				}
				_sceneManager.ChangeView(nextViewId, false);
				base.OnClickBackButton();
			}
		}

		#region LineUp
		/// <summary>
		/// Ties each recycled plate to the scroll view of the active list.
		/// </summary>
		private void InitPlate(GameObject obj)
		{
			ExchangePlate exchangePlate = obj.GetComponent<ExchangePlate>();
			switch(_currentViewType)
			{
			case ExchangeDefine.eViewType.Shop:
				exchangePlate.Init(_currentViewType, _scrollViewMoney);
				break;
			case ExchangeDefine.eViewType.Item:
				exchangePlate.Init(_currentViewType, _scrollView);
				break;
			}
		}
		
		private void SetPlateData(GameObject obj, int index)
		{
			ExchangePlate exchangePlate = obj.GetComponent<ExchangePlate>();
			// index must be below the count last passed to RecreateScrollView; it reads the latest
			// list, which ResetScrollView replaces.
			ExchangeInfo info = _exchangeInfoList[index];

			exchangePlate.SetItemData(info, _currentTabType);
			exchangePlate.CallbackConfirmButton = OnClickConfirmButton;
		}

		/// <summary>
		/// 確認ポップアップのオープン
		/// （プレートにBtnのEventが登録されています.）
		/// </summary>
		/// <param name="shopData">対象の交換品</param>
		public void OnClickConfirmButton(MasterExchangeShopItem.ExchangeShopItem shopData)
		{
			if(shopData != null)
			{
				_popupManager.confirm.SetData(shopData);
				_popupManager.Open(ExchangePopupManager.ePopupType.Confirm, _currentViewType);
			}
		}

		public void OnClickExchangeButton(ExchangeConfirmPopup confirm)
		{
			if(confirm != null)
			{
				// Stored so that ExchangeApi and the result popup use the same entry after the
				// confirm popup closes.
				_exchangeData = confirm.shopData;
				int exchangeNum = confirm.exchangeCount;
				bool isDiscount = confirm.isDiscount;

				// A count of zero or less sends no request.
				if(0 < exchangeNum)
				{
					StartCoroutine(ExchangeApi(exchangeNum, isDiscount));
				}
			}
		}
		#endregion
		
		#region Protocol
		/// <summary>
		/// 交換画面の表示 API
		/// </summary>
		/// <returns>The api.</returns>
		private IEnumerator StartApi()
		{
			// Stays set until a success, failure or connection-error callback clears it.
			_isConnect = true;
			// Cleared so that AddPreLoadResources requests every icon again for this load.
			_loadAtlasList.Clear();

			// 通信
			ExchangeListTask task = new ExchangeListTask();
			// The parameter depends only on the view type; a None view sends the task without
			// setting it.
			switch(_currentViewType)
			{
				case ExchangeDefine.eViewType.Shop:
					task.SetParameter(1);
					break;
				case ExchangeDefine.eViewType.Item:
					task.SetParameter(2);
					break;
			}
			// This call and ExchangeApi share CallbackConnectError.
			yield return (StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,CallbackSuccessStart,CallbackFailureStart,CallbackConnectError)));
		}
		
		/// <summary>
		/// 成功　コールバック
		/// </summary>
		/// <param name="result">Result.</param>
		private void CallbackSuccessStart(Cute.NetworkTask.ResultCode result)
		{
			_isConnect = false;

			//画像等読み込みが完了してからリストの初期化
			AddPreLoadResources(()=>{
				// Order matters: the icons load first, then the list is rebuilt, then
				// _AfterDataLoadCallback starts the scene load.
				ResetScrollView(()=>{
					if(_AfterDataLoadCallback != null)
					{
						_AfterDataLoadCallback();
					}
				});
			});
		}
		
		/// <summary>
		/// 失敗　コールバック
		/// </summary>
		/// <param name="result">Result.</param>
		private void CallbackFailureStart(Cute.NetworkTask.ResultCode result)
		{
			_isConnect = false;
		}
		
		/// <summary>
		/// 通信失敗コールバック
		/// </summary>
		/// <param name="error">Error.</param>
		private void CallbackConnectError(int error)
		{
			_isConnect = false;

			// This one code only clears _isConnect and _isViewChange, with no popup and no reset.
			if(error == 2231)
			{
				_isViewChange = false;
				return; 
			}

			string headerName = _masterDataManager.GetStaticText(StaticText.TextId.System0005);
			string bodyText = _masterDataManager.GetStaticText(StaticText.TextId.System0047);
			// Every other error shows a popup whose title button performs a software reset; code
			// 3351 only swaps in exchange-specific header and body texts.
			switch(error)
			{
			case 3351:
				headerName = _masterDataManager.GetStaticText(StaticText.TextId.Exchange050);
				bodyText  = _masterDataManager.GetStaticText(StaticText.TextId.Exchange051);
				break;
			}
			// エラーを表示してゲームを再起動する
			_sceneManager.OpenErrorPopup(headerName,bodyText,Popup.eButtonType.TITLE,null,()=>
			                             {
				// ソフトウェアリセット
				Cute.ISoftwareReset.SoftwareReset();
			},true);
		}
		
		/// <summary>
		/// 交換の通信
		/// </summary>
		private IEnumerator ExchangeApi(int exchangeCount, bool isDiscount)
		{
			_isConnect = true;

			_popupManager.ClosePopup();
			_excCount = exchangeCount;

			int discountFlag = isDiscount ? 1 : 0;

			// 交換通貨のアイテム個数を取得
			int costNum = 0;
			// costNum is the player's current holding of the cost, sent with the request; money is
			// cast to int, and an unowned cost item or any other cost type gives 0.
			switch((GameDefine.eRewardType)(int)_exchangeData.costType)
			{
				case GameDefine.eRewardType.Money:
					// ユーザーデータのお金を取得
					costNum = (int)_workDataManager.userData.userData.money;
					break;
				case GameDefine.eRewardType.Item:
					// アイテムデータから取得
					WorkItemData.ItemData costItemData;
					_workDataManager.itemData.dictionary.TryGetValue((int)_exchangeData.costId, out costItemData);
					if(costItemData != null)
					{
						costNum = (int)costItemData.num;
					}
					break;
			}

			// 通信
			ExchangeItemTask task = new ExchangeItemTask();
			// Sends the entry id, the count, the holding, a discount flag of 1 or 0, and the
			// entry's own viewType.
			task.SetParmeter((int)_exchangeData.id, exchangeCount, costNum, discountFlag, (int)_exchangeData.viewType);
			yield return (StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessExchange, CallbackFailureExchange, CallbackConnectError)));
		}
		
		/// <summary>
		/// 成功　コールバック
		/// </summary>
		/// <param name="result">Result.</param>
		private void CallbackSuccessExchange(Cute.NetworkTask.ResultCode result)
		{
			_isConnect = false;
			// Only the shop view shows the money label, so only that view refreshes it.
			if(_currentViewType == ExchangeDefine.eViewType.Shop)
			{
				UpdateUserMoney();
			}
			// Rebuilds the list from the current work data, which recomputes the counts and the
			// limit flag.
			ResetScrollView();
			
			// _exchangeData and _excCount come from the request that just completed.
			_popupManager.result.SetData(_exchangeData, _excCount);
			ExchangePopupManager.ePopupType popupType = ExchangePopupManager.ePopupType.Result;
			_popupManager.Open(popupType,_currentViewType);
		}
		
		/// <summary>
		/// 失敗　コールバック
		/// </summary>
		/// <param name="result">Result.</param>
		private void CallbackFailureExchange(Cute.NetworkTask.ResultCode result)
		{
			_isConnect = false;
		}
		
		#endregion
	}
}
