/*
 * Drives a confirmation popup for buying or exchanging a shop entry in one of two layouts: a
 * money-shop panel when the cost type is Money, and an item-for-item panel when it is Item. Init
 * must run before SetData, because SetData and the label helpers read the master and work data
 * managers that Init caches. SetData loads the entry, points the shared …Common button and label
 * fields at the active layout, and works out the discount state. It then calls OnPlusButton so the
 * quantity starts at one. The plus and minus handlers recompute cost, totals, button states and
 * caution text from the counters that SetData filled in, and IsBuyUpperLimit checks the money-shop
 * holding cap separately.
 */
using UnityEngine;

namespace Stage
{
	public class ExchangeConfirmPopup : MonoBehaviour
	{
		/// <summary>
		/// Local Y of the cost-item block while the caution label is shown (CAUTION_POS_Y) or
		/// hidden (NORMAL_POS_Y); CheckCautionWithScrollView switches between the two.
		/// </summary>
		const float CAUTION_POS_Y = -126.0f;
		const float NORMAL_POS_Y = -79.0f;
		/// <summary>
		/// Y positions for _topObj and _contentsObj used by IsBuyUpperLimit: the NORMAL pair is
		/// restored on each call, and the WARNING pair is applied when the money-shop caution
		/// appears.
		/// </summary>
		const float POPUP_CONFIRM_TOP_POS_NORMAL = 124f;
		const float POPUP_CONFIRM_TOP_POS_WARNING = 140f;
		const float POPUP_CONFIRM_CONTENTS_POS_NORMAL = 90f;
		const float POPUP_CONFIRM_CONTENTS_POS_WARNING = 110f;

		[SerializeField] GameObject _topObj;
		[SerializeField] GameObject _contentsObj;

		/// <summary>
		/// Serialized widgets for the item-exchange layout, which is shown when the entry's cost
		/// type is Item.
		/// </summary>
		[SerializeField] GameObject _exchangeItemObj;
		[SerializeField] GameObject _costItemObj;
		[SerializeField] UILabel _labelTopTitle;
		[SerializeField] UILabel _labelDescription;
		[SerializeField] UITexture _texGetItem;
		[SerializeField] UILabel _labelGetItemName;
		[SerializeField] UILabel _labelGetItemBefore;
		[SerializeField] UILabel _labelGetItemAfter;
		[SerializeField] UILabel _labelCaution;
		[SerializeField] UILabel _labelCount;
		[SerializeField] GameObject _cautionObj;
		[SerializeField] UITexture _texCostItem;
		[SerializeField] UILabel _labelCostItemTitle;
		[SerializeField] UILabel _labelCostItemName;
		[SerializeField] UILabel _labelCostItemBefore;
		[SerializeField] UILabel _labelCostItemAfter;
		[SerializeField] StageButton2D _plusButton;
		[SerializeField] StageButton2D _minusButton;
		[SerializeField] UIScrollView _scrollView;
		[SerializeField] GameObject _draggableObj;


		/// <summary>
		/// Serialized widgets for the money-shop layout (suffixed MS), which is shown when the cost
		/// type is Money.
		/// </summary>
		[SerializeField] GameObject _moneyShopObj;
		[SerializeField] UILabel _labelDescriptionMS;
		[SerializeField] UITexture _texGetItemMS;
		[SerializeField] UILabel _labelGetItemNameMS;
		[SerializeField] UILabel _labelTitleExchangeCountMS;
		[SerializeField] UILabel _labelExchangeCountMS;
		[SerializeField] UILabel _labelTitleBuyCountMS;
		[SerializeField] UILabel _labelBuyCountMS;
		[SerializeField] UILabel _labelTitleUserMoneyMS;
		[SerializeField] UILabel _labelUserMoneyBeforeMS;
		[SerializeField] UILabel _labelUserMoneyAfterMS;
		[SerializeField] UILabel _labelTitleUserItemNumMS;
		[SerializeField] UILabel _labelUserItemNumBeforeMS;
		[SerializeField] UILabel _labelUserItemNumAfterMS;
		[SerializeField] UILabel _labelCautionMS;
		[SerializeField] StageButton2D _plusButtonMS;
		[SerializeField] StageButton2D _minusButtonMS;


		/// <summary>
		/// Aliases that SetData points at either the item-exchange or the money-shop widgets, so
		/// AddExchange and DecreaseExchange update whichever layout is active. They stay null until
		/// SetData picks a layout, and OnPlusButton and OnMinusButton return early while they are
		/// null.
		/// </summary>
		StageButton2D _plusButtonCommon;
		StageButton2D _minusButtonCommon;

		UILabel _labelCountCommon;
		UILabel _labelGetItemBeforeCommon;
		UILabel _labelGetItemAfterCommon;
		UILabel _labelCostItemBeforeCommon;
		UILabel _labelCostItemAfterCommon;

		MasterDataManager _masterDataManager = null;
		WorkDataManager _workDataManager = null;


		/// <summary>
		/// The entry being confirmed, its reward item, and the player's saved exchange record for
		/// the entry, which is null when no record exists.
		/// </summary>
		MasterExchangeShopItem.ExchangeShopItem _shopData;
		MasterItemData.ItemData _exchangeItemData;
		WorkExchangeShopData.ExchangeShopData _workExchangeData;

		/// <summary>
		/// _exchangeCount is the chosen quantity and _useCostNum its total cost. _myCostNum and
		/// _myGetNum are the player's holdings of the cost and of the reward before exchange.
		/// _buyCount is the saved change count, set only for money entries. _totalExchangeCount
		/// holds the saved plus chosen count returned by CheckLimitExchangeNum.
		/// </summary>
		int _exchangeCount;
		int _useCostNum;
		int _myCostNum;
		int _myGetNum;
		int _buyCount;
		int _totalExchangeCount;

		/// <summary>
		/// True while the entry still offers its discount; when it holds, cost is computed from
		/// discountCostValue instead of costValue.
		/// </summary>
		bool _isDiscount = false;

		public MasterExchangeShopItem.ExchangeShopItem shopData
		{
			get
			{
				return _shopData;
			}
		}

		public int exchangeCount
		{
			get
			{
				return _exchangeCount;
			}
		}

		public bool isDiscount
		{
			get
			{
				return _isDiscount;
			}
		}

		/// <summary>
		/// Caches both data-manager singletons and fills the fixed labels; SetData depends on this
		/// having run.
		/// </summary>
		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			SetStaticText();
		}

		void SetStaticText()
		{
			_labelCostItemTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange009);

			_labelDescription.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange006);

			_labelTitleExchangeCountMS.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange007);
			_labelCautionMS.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange045);
			_labelDescriptionMS.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange046);
			_labelTitleUserMoneyMS.text = _masterDataManager.GetStaticText(StaticText.TextId.Common0173);
			_labelTitleUserItemNumMS.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange008);
		}

		/// <summary>
		/// Zeroes the counters and the discount flag before a new entry loads; it resets only the
		/// item-exchange minus button, count label and caution label.
		/// </summary>
		void ResetExchangeStatus()
		{
			_exchangeCount = 0;
			_useCostNum = 0;
			_myCostNum = 0;
			_myGetNum = 0;
			_buyCount = 0;
			_isDiscount = false;
			_minusButton.isEnabled = false;
			_labelCount.text = _exchangeCount.ToString();
			_labelCaution.gameObject.SetActive(false);
		}

		/// <summary>
		/// Does nothing when no scroll view is assigned.
		/// </summary>
		public void ResetScrollView()
		{
			if (_scrollView == null)
			{
				return;
			}

			_scrollView.ResetPosition();
		}

		/// <summary>
		/// A null entry skips all setup but still reaches OnPlusButton at the end, which returns
		/// early only while no layout has ever been chosen.
		/// </summary>
		public void SetData(MasterExchangeShopItem.ExchangeShopItem shopData)
		{
			if (shopData != null)
			{
				ResetExchangeStatus();

				_shopData = shopData;
				// Cleared first so that an entry with no saved record does not inherit the
				// previous entry's record.
				_workExchangeData = null;

				if (_workDataManager.exchangeShopData.dictionary.ContainsKey(shopData.id))
				{
					_workExchangeData = _workDataManager.exchangeShopData.dictionary[shopData.id];
				}

				MasterItemData.ItemData itemData = _masterDataManager.masterItemData.Get(shopData.getId);
				// costType is converted through int to eRewardType. Only Money and Item set up a
				// layout; any other value leaves both panels and the aliases as they were.
				GameDefine.eRewardType costType = (GameDefine.eRewardType)(int)shopData.costType;

				switch (costType)
				{
					case GameDefine.eRewardType.Money:
						_labelTopTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0042); ;
						// The money layout needs only the reward item; when it is missing, only
						// the title is set.
						if (itemData != null)
						{
							_exchangeItemObj.SetActive(false);
							_moneyShopObj.SetActive(true);

							string addTextData = _masterDataManager.masterItemData.GetAddTextData(itemData.id);
							_labelTitleBuyCountMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange044), addTextData);

							_plusButtonCommon = _plusButtonMS;
							_minusButtonCommon = _minusButtonMS;
							_labelCountCommon = _labelExchangeCountMS;
							_labelCostItemBeforeCommon = _labelUserMoneyBeforeMS;
							_labelCostItemAfterCommon = _labelUserMoneyAfterMS;
							_labelGetItemBeforeCommon = _labelUserItemNumBeforeMS;
							_labelGetItemAfterCommon = _labelUserItemNumAfterMS;

							// The player's money is cast to int and becomes the cost holding that
							// every affordability check compares against.
							_myCostNum = (int)_workDataManager.userData.userData.money;
							_exchangeItemData = itemData;

							string itemPath = string.Format(ExchangeDefine.ITEM_ASSET_PATH, itemData.id);
							_texGetItemMS.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(itemPath);

							// The name label holds the reward name and per-unit amount, followed
							// by the item's add-text.
							string labelText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange053), itemData.name, shopData.getValue);
							_labelGetItemNameMS.text = string.Format("{0}{1}", labelText, addTextData);

							if (_workExchangeData != null)
							{
								// The saved change count seeds _buyCount, so the buy-count label
								// shows past purchases plus the current selection.
								_buyCount = _workExchangeData.changeCount;
							}
							SetBuyCountLabel(_buyCount);

							_labelCostItemBeforeCommon.text = _myCostNum.ToString();
							_labelCostItemAfterCommon.text = string.Empty;

							// _myGetNum stays 0 from ResetExchangeStatus when the player has no
							// record of the reward.
							if (_workDataManager.itemData.dictionary.ContainsKey(itemData.id))
							{
								WorkItemData.ItemData workItemData = _workDataManager.itemData.dictionary[itemData.id];
								if (workItemData != null)
								{
									_labelGetItemBeforeCommon.text = workItemData.num.ToString();
									_myGetNum = workItemData.num;
								}
							}
						}
						break;
					case GameDefine.eRewardType.Item:
						_labelTopTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange005); ;
						MasterItemData.ItemData costItemData = _masterDataManager.masterItemData.Get(shopData.costId);

						// The item layout needs both the reward item and the cost item; if either
						// is missing, none of this case's setup runs.
						if (itemData != null && costItemData != null)
						{
							_exchangeItemObj.SetActive(true);
							_moneyShopObj.SetActive(false);

							_plusButtonCommon = _plusButton;
							_minusButtonCommon = _minusButton;
							_labelCountCommon = _labelCount;
							_labelGetItemBeforeCommon = _labelGetItemBefore;
							_labelGetItemAfterCommon = _labelGetItemAfter;
							_labelCostItemBeforeCommon = _labelCostItemBefore;
							_labelCostItemAfterCommon = _labelCostItemAfter;

							_exchangeItemData = itemData;

							string itemPath = string.Format(ExchangeDefine.ITEM_ASSET_PATH, itemData.id);
							_texGetItem.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(itemPath);

							string costItemPath = string.Format(ExchangeDefine.ITEM_ASSET_PATH_SS, costItemData.id);
							_texCostItem.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(costItemPath);

							_labelGetItemName.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange053), itemData.name, shopData.getValue);
							_labelCostItemName.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange053), costItemData.name, shopData.costValue);

							// These labels default to 0 and are overwritten only when the player
							// holds a record of the item.
							_labelGetItemBeforeCommon.text = "0";
							if (_workDataManager.itemData.dictionary.ContainsKey(itemData.id))
							{
								WorkItemData.ItemData workItemData = _workDataManager.itemData.dictionary[itemData.id];
								if (workItemData != null)
								{
									_labelGetItemBeforeCommon.text = workItemData.num.ToString();
									_myGetNum = workItemData.num;
								}
							}

							_labelCostItemBeforeCommon.text = "0";
							if (_workDataManager.itemData.dictionary.ContainsKey(costItemData.id))
							{
								WorkItemData.ItemData workItemData = _workDataManager.itemData.dictionary[costItemData.id];
								if (workItemData != null)
								{
									_labelCostItemBeforeCommon.text = workItemData.num.ToString();
									_myCostNum = workItemData.num;
								}
							}
						}
						break;
				}

				// A discount applies when discountCount is positive and the player has either no
				// record or fewer saved changes than discountCount. Example: with discountCount 3,
				// changeCount 2 gets the discount, but changeCount 3 does not.
				if (shopData.discountCount > 0)
				{
					if (_workExchangeData != null)
					{
						if (_workExchangeData.changeCount < shopData.discountCount)
						{
							_isDiscount = true;
						}
					}
					else
					{
						_isDiscount = true;
					}
				}

				// Under a discount, the buy-count label is redrawn from the saved change count.
				// SetBuyCountLabel returns without doing anything outside the MoneyShop view.
				if (_isDiscount)
				{
					int changeCount = 0;
					if (_workExchangeData != null)
					{
						changeCount = _workExchangeData.changeCount;
					}
					SetBuyCountLabel(changeCount);
				}
				else
				{
					_plusButton.isEnabled = _myCostNum >= shopData.costValue;
				}
			}

			// Steps the quantity up from the zero set by ResetExchangeStatus. When the player
			// holds none of the cost (_myCostNum 0), the guard in OnPlusButton stops this and the
			// quantity stays 0.
			OnPlusButton();
		}

		/// <summary>
		/// Raises the quantity by one unless no layout is set or the total cost has already reached
		/// the player's holdings.
		/// </summary>
		public void OnPlusButton()
		{
			if (_plusButtonCommon == null)
			{
				return;
			}

			if (_useCostNum >= _myCostNum)
			{
				return;
			}

			_exchangeCount++;
			AddExchange(_exchangeCount);
		}

		/// <summary>
		/// Recomputes every figure for a quantity of exchangeNum, pricing each unit at
		/// discountCostValue under a discount and at costValue otherwise. Example: costValue 100,
		/// getValue 5, quantity 3, holdings of 350 money and 2 items. That uses 300, shows 15
		/// gained, items go 2→17 and money 350→50. The next unit would need 400 &gt; 350, so plus
		/// turns off.
		/// </summary>
		void AddExchange(int exchangeNum)
		{
			_exchangeCount = exchangeNum;

			if (_isDiscount)
			{
				_useCostNum = _shopData.discountCostValue * _exchangeCount;
			}
			else
			{
				_useCostNum = _shopData.costValue * _exchangeCount;
			}

			int addItemNum = _shopData.getValue * _exchangeCount;
			// The one-more-unit affordability check always adds the regular costValue, even while
			// the discount is active.
			int nextCostValue = _useCostNum + _shopData.costValue;
			int afterGetNum = _myGetNum + addItemNum;
			int afterCostValue = _myCostNum - _useCostNum;
			int nextBuyCount = _buyCount + exchangeNum;

			_labelCountCommon.text = addItemNum.ToString();
			_labelGetItemBeforeCommon.text = _myGetNum.ToString();
			_labelGetItemAfterCommon.text = afterGetNum.ToString();

			_labelCostItemBeforeCommon.text = _myCostNum.ToString();
			_labelCostItemAfterCommon.text = afterCostValue.ToString();

			SetBuyCountLabel(nextBuyCount);

			if (nextCostValue <= _myCostNum)
			{
				_plusButtonCommon.isEnabled = true;
			}
			else
			{
				_plusButtonCommon.isEnabled = false;
			}

			// In the Exchange view, plus is also disabled when one more unit would push the held
			// count past the item's limitNum; a limitNum of 0 means no cap.
			if(SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Exchange)
			{
				int getType = (int)_shopData.getType;
				int nextGetNum = 0;

				switch ((GameDefine.eRewardType)getType)
				{
					case GameDefine.eRewardType.Item:
						if (_exchangeItemData != null && _exchangeItemData.limitNum > 0)
						{
							nextGetNum = (_shopData.getValue * (_exchangeCount + 1)) + _myGetNum;
							if (nextGetNum > _exchangeItemData.limitNum)
							{
								_plusButtonCommon.isEnabled = false;
							}
						}
						break;
					default:
						break;
				}
			}
				

			// The after-count label is clamped to limitNum for display.
			if (_exchangeItemData != null && _exchangeItemData.limitNum > 0 && afterGetNum >= _exchangeItemData.limitNum)
			{
				afterGetNum = _exchangeItemData.limitNum;
				_labelGetItemAfterCommon.text = afterGetNum.ToString();
			}


			// Records saved plus chosen count for the caution check; CheckLimitExchangeNum may
			// also disable the item-exchange plus button.
			_totalExchangeCount = CheckLimitExchangeNum();

			// The discount branch runs only while plus is still enabled, and turns plus off once
			// saved plus chosen count reaches discountCount. Otherwise, a limited entry turns plus
			// off once _buyCount plus the quantity reaches limitNum.
			if (_plusButtonCommon.isEnabled && _isDiscount)
			{
				int changeCount = 0;
				if (_workExchangeData != null)
				{
					changeCount = _workExchangeData.changeCount;
				}

				if (_exchangeCount + changeCount >= _shopData.discountCount)
				{
					_plusButtonCommon.isEnabled = false;
				}

				SetBuyCountLabel(_exchangeCount);
			}
			else if (_shopData.limitType != (int)ExchangeDefine.eLimitType.None)
			{
				if (nextBuyCount >= _shopData.limitNum)
				{
					_plusButtonCommon.isEnabled = false;
				}
			}

			// Minus is disabled at a quantity of one, so the buttons cannot take the selection
			// below one.
			if (_exchangeCount == 1)
			{
				_minusButtonCommon.isEnabled = false;
			}
			else
			{
				_minusButtonCommon.isEnabled = true;
			}

			CheckCautionWithScrollView();
		}

		/// <summary>
		/// Lowers the quantity by one; returns early while no layout has been set.
		/// </summary>
		public void OnMinusButton()
		{
			if (_minusButtonCommon == null)
			{
				return;
			}

			_exchangeCount--;
			DecreaseExchange(_exchangeCount);
		}

		public void OnMinusTenButton()
		{

		}

		/// <summary>
		/// Counterpart of AddExchange for a smaller quantity. It clamps the quantity at 0, disables
		/// minus at 1 or below, and recomputes cost and labels. Plus is re-enabled whenever the
		/// total cost stays below the holdings.
		/// </summary>
		void DecreaseExchange(int exchangeNum)
		{
			_exchangeCount = exchangeNum;

			if (_exchangeCount < 0)
			{
				_exchangeCount = 0;
			}

			if (_exchangeCount <= 1)
			{
				_minusButtonCommon.isEnabled = false;
			}

			if (_isDiscount)
			{
				_useCostNum = _shopData.discountCostValue * _exchangeCount;
			}
			else
			{
				_useCostNum = _shopData.costValue * _exchangeCount;
			}

			if (_useCostNum < _myCostNum)
			{
				_plusButtonCommon.isEnabled = true;
			}
			else
			{
				_plusButtonCommon.isEnabled = false;
			}

			int nextBuyCount = _buyCount + _exchangeCount;
			SetBuyCountLabel(nextBuyCount);

			_totalExchangeCount = CheckLimitExchangeNum();

			int addItemNum = _shopData.getValue * _exchangeCount;
			_labelCountCommon.text = addItemNum.ToString();

			int afterGetNum = _myGetNum + addItemNum;
			int afterCostValue = _myCostNum - _useCostNum;

			if (_exchangeItemData != null && _exchangeItemData.limitNum > 0 && afterGetNum >= _exchangeItemData.limitNum)
			{
				afterGetNum = _exchangeItemData.limitNum;
				_labelGetItemAfterCommon.text = afterGetNum.ToString();
			}

			_labelGetItemBeforeCommon.text = _myGetNum.ToString();
			_labelGetItemAfterCommon.text = afterGetNum.ToString();

			_labelCostItemBeforeCommon.text = _myCostNum.ToString();
			_labelCostItemAfterCommon.text = afterCostValue.ToString();
			CheckCautionWithScrollView();
		}

		/// <summary>
		/// Runs only in the Exchange view. It shows a caution when one more unit would exceed the
		/// item's limitNum; that moves the cost block to CAUTION_POS_Y and enables the draggable
		/// area. For limited entries, a second check runs afterwards and decides the final state:
		/// it shows its own caution or hides the label, depending on whether saved plus chosen
		/// count has reached limitNum.
		/// </summary>
		void CheckCautionWithScrollView()
		{
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Exchange)
			{
				return;
			}

			if (_shopData != null && _exchangeItemData != null)
			{
				Vector3 vec = _costItemObj.transform.localPosition;
				int num = (_shopData.getValue * (_exchangeCount + 1)) + _myGetNum;
				if (_exchangeItemData.limitNum > 0 && num > _exchangeItemData.limitNum)
				{
					_labelCaution.gameObject.SetActive(true);
					vec.y = CAUTION_POS_Y;
					_costItemObj.transform.localPosition = vec;
					_draggableObj.SetActive(true);
					_labelCaution.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange003);
					Vector3 cVec = _cautionObj.transform.localPosition;
					cVec.x = -204.0f;
					_cautionObj.transform.localPosition = cVec;
				}
				else
				{
					_labelCaution.gameObject.SetActive(false);
					vec.y = NORMAL_POS_Y;
					_costItemObj.transform.localPosition = vec;
					_draggableObj.SetActive(false);
				}

				if (_shopData.limitType != (int)ExchangeDefine.eLimitType.None && _shopData.limitNum > 0)
				{
					if (_totalExchangeCount >= _shopData.limitNum)
					{
						_labelCaution.gameObject.SetActive(true);
						vec.y = CAUTION_POS_Y;
						_costItemObj.transform.localPosition = vec;
						_draggableObj.SetActive(true);
						_labelCaution.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange012);
						Vector3 cVec = _cautionObj.transform.localPosition;
						cVec.x = -150.0f;
						_cautionObj.transform.localPosition = cVec;
					}
					else
					{
						_labelCaution.gameObject.SetActive(false);
						vec.y = NORMAL_POS_Y;
						_costItemObj.transform.localPosition = vec;
						_draggableObj.SetActive(false);
					}
				}
				
				// Resets the scroll view after the cost block may have moved.
				_scrollView.ResetPosition();
			}
		}

		/// <summary>
		/// Writes the money-shop buy-count label, and only in the MoneyShop view. The cap is
		/// discountCount under a discount and limitNum otherwise, and both count and cap are
		/// multiplied by getValue. Example: with getValue 10, limitNum 5 and count 5, the cap reads
		/// 50; because the count has reached the cap, the 50 count goes through an extra format
		/// string.
		/// </summary>
		void SetBuyCountLabel(int count)
		{
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.MoneyShop)
			{
				return;
			}

			string addText = _masterDataManager.masterItemData.GetAddTextData(_exchangeItemData.id);
			string labelText = _masterDataManager.GetStaticText(StaticText.TextId.Exchange029);
			string baseText = _masterDataManager.GetStaticText(StaticText.TextId.Common0080);
			string max = _masterDataManager.GetStaticText(StaticText.TextId.Common0168);

			if (_isDiscount)
			{
				string limitText = string.Format(labelText, _shopData.discountCount * shopData.getValue, addText);
				if (_shopData.discountCount <= count)
				{
					string countText = string.Format(max, count * shopData.getValue);
					_labelBuyCountMS.text = string.Format(baseText, countText, limitText);
				}
				else
				{
					_labelBuyCountMS.text = string.Format(baseText, count * shopData.getValue, limitText);
				}
			}
			else
			{
				string limitText = string.Format(labelText, _shopData.limitNum * shopData.getValue, addText);
				if (_shopData.limitNum <= count)
				{
					string countText = string.Format(max, count * shopData.getValue);
					_labelBuyCountMS.text = string.Format(baseText, countText, limitText);
				}
				else
				{
					_labelBuyCountMS.text = string.Format(baseText, count * shopData.getValue, limitText);
				}
			}
		}

		/// <summary>
		/// Returns saved change count plus chosen quantity when limitNum is positive, and 0
		/// otherwise.
		/// </summary>
		int CheckLimitExchangeNum()
		{
			if (_shopData.limitNum > 0)
			{
				int changeCount = 0;
				if (_workExchangeData != null)
				{
					changeCount = _workExchangeData.changeCount;
				}

				int num = _exchangeCount + changeCount;
				if (num >= _shopData.limitNum)
				{
					_plusButton.isEnabled = false;
				}

				return num;
			}

			return 0;
		}

		/// <summary>
		/// In the MoneyShop view, decides whether buying as many units as the player can afford
		/// would exceed the reward's held limit. Affordable units are money divided by unit price
		/// using integer division, capped by remaining discount uses or remaining limitNum uses.
		/// Example: 1000 money at price 300 gives 3 units; limitNum 5 with 4 used leaves 1 unit.
		/// Holding 95 with getValue 10 and a cap of 99 gives 105 &gt; 99, so it returns true.
		/// </summary>
		public bool IsBuyUpperLimit()
		{
			if(SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.MoneyShop)
			{
				return false;
			}

			if(_shopData == null)
			{
				return false;
			}

			int payNum = _shopData.costValue;
			if(_isDiscount)
			{
				payNum = _shopData.discountCostValue;
			}

			// Positions are reset to normal on each call, so an earlier warning layout does not
			// persist.
			Vector3 topVec = _topObj.transform.localPosition;
			Vector3 contentsVec = _contentsObj.transform.localPosition;
			topVec.y = POPUP_CONFIRM_TOP_POS_NORMAL;
			contentsVec.y = POPUP_CONFIRM_CONTENTS_POS_NORMAL;
			_contentsObj.transform.localPosition = contentsVec;
			_topObj.transform.localPosition = topVec;

			int payVal = Mathf.FloorToInt(_myCostNum / payNum);

			bool isCheck = false;
			int num = 0;
			if(_isDiscount)
			{
				if(_workExchangeData != null)
				{
					num = _shopData.discountCount - _workExchangeData.changeCount;
				}
				else
				{
					num = _shopData.discountCount;
				}
				isCheck = true;
			}
			else if (_shopData.limitNum > 0)
			{
				isCheck = true;
				int limit = 0;
				if (_workExchangeData != null)
				{
					limit = _shopData.limitNum - _workExchangeData.changeCount;
				}
				else
				{
					limit = _shopData.limitNum;
				}

				// Negative remaining uses count as zero.
				if(limit <= 0)
				{
					num = 0;
				}
				else
				{
					num = limit;
				}
			}

			if(isCheck && payVal > num)
			{
				payVal = num;
			}

			if(_exchangeItemData.limitNum < _myGetNum + (payVal * _shopData.getValue))
			{
				_labelCautionMS.gameObject.SetActive(true);
				topVec.y = POPUP_CONFIRM_TOP_POS_WARNING;
				contentsVec.y = POPUP_CONFIRM_CONTENTS_POS_WARNING;
				_topObj.transform.localPosition = topVec;
				_contentsObj.transform.localPosition = contentsVec;
				return true;
			}
			else
			{
				_labelCautionMS.gameObject.SetActive(false);
				return false;
			}
		}
	}
}
