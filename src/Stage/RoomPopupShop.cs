//
// RoomPopupShop.cs
//
using UnityEngine;
using System;
using System.Collections.Generic;

using Stage;

namespace Stage {
	public class RoomPopupShop : MonoBehaviour {

		/// <summary>
		/// Each item line is spaced PLATE_HEIGHT + PLATE_OFFSET = 240 units apart. The same step is
		/// used for the wrap content's itemSize, for the initial prefab placement and in
		/// ResetRoomItemPanelsPosition, so all three stay in agreement.
		/// </summary>
		private const int PLATE_HEIGHT = 232;
		private const int PLATE_OFFSET = 8;
		/// <summary>
		/// SetScrollview never creates more line objects than this. Longer lists reuse these few
		/// lines through UIWrapContent, which refills them via SetData as the view scrolls.
		/// </summary>
		private const int MAX_LINE_NUMBER = 3;
		/// <summary>
		/// Number of item panels per line. Line counts are derived as (count - 1) / 4 + 1, and
		/// SetData reads items realIndex * 4 through realIndex * 4 + 3 for a given line.
		/// </summary>
		private const int WIDTH_PANEL_NUMBER = 4;
		private const int POS_X_SWITCHBUTTON = -412;
		private const int POS_Y_SWITCHBUTTON = 190;
		/// <summary>
		/// ResetScrollView disables scrolling and hides the scroll bar when the number of line
		/// objects is not greater than this.
		/// </summary>
		private const int NO_SCROLL_NUMBER = 1;

		/// <summary>
		/// Format string for the money label; SetUserMoney fills its single placeholder with the
		/// user's money.
		/// </summary>
		private const string TEXT_USER_MONEY = "{0}";

		private const int SWITCH_BUTTON_MAIN_BUTTON_NUM = 5;

		private const int ICON_TAB_NEW = 1;
		private const int ICON_TAB_FURNITURE = 2;
		private const int ICON_TAB_SUNDRIES = 3;
		private const int ICON_TAB_DECORATION = 4;
		private const int ICON_TAB_THEME = 5;

		/// <summary>
		/// Icon ids handed to the main switch bar via SetIcon in Init, in the order new, furniture,
		/// sundries, decoration, theme.
		/// </summary>
		private int[] ICON_IDS = new int[] {
			ICON_TAB_NEW,
			ICON_TAB_FURNITURE,
			ICON_TAB_SUNDRIES,
			ICON_TAB_DECORATION,
			ICON_TAB_THEME
		};

		[SerializeField]
		private GameObject
		_parentSwitchButton;

		[SerializeField]
		private UIScrollView
		_scrollView;

		[SerializeField]
		private UIScrollBar
		_scrollBar;

		[SerializeField]
		private UIWrapContent
		_wrapContent;

		[SerializeField]
		private WrapScrollBar
		_wrapScrollBar;

		[SerializeField]
		private UILabel
		_labelUserMoney;

		[SerializeField]
		private UILabel
		_labelTitle;

		[SerializeField]
		private UILabel
		_labelItemNum;
		
		[SerializeField]
		private UILabel
		_labelStoreItemNum;
		
		/// <summary>
		/// Line objects created from _prefabRoomItemPanelLines under the wrap content. It holds at
		/// most MAX_LINE_NUMBER entries, and its index is the inIndex that SetData receives.
		/// </summary>
		private List<GameObject
		> _roomItemPanels =
			new List<GameObject
			>();

		/// <summary>
		/// The main bar is created once in Init. Each sub bar is created lazily the first time its
		/// category is chosen, so any of the four may still be null, and Reset checks each of them
		/// before hiding it.
		/// </summary>
		private RoomSwitchButton _switchButtonMain;
		private RoomSwitchButton _switchButtonFurniture;
		private RoomSwitchButton _switchButtonSundries;
		private RoomSwitchButton _switchButtonDecoration;
		private RoomSwitchButton _switchButtonTheme;

		/// <summary>
		/// Possession is the number of items held in the storehouse, shown against the storehouse
		/// maximum. NowSet is the number of items placed in the room, shown against the set
		/// maximum.
		/// </summary>
		int _roomItemPossessionNum;
		int _roomItemMaxPossessionNum;
		int _roomItemNowSetNum;
		int _roomItemMaxSetNum;

		#region Prefab

		[SerializeField]
		private GameObject
		_prefabSwitchButtonMain5;

		[SerializeField]
		private GameObject
		_prefabSwitchButtonSub4;

		[SerializeField]
		private GameObject
		_prefabSwitchButtonSub3;

		[SerializeField]
		private GameObject
		_prefabRoomItemPanelLines;

		#endregion

		#region RoomItemDataList

		/// <summary>
		/// Shop item ids per tab and sub tab, filled in sortNum order by SetRoomItemDataList. The
		/// switch bar delegates keep references to these list objects, so they are cleared and
		/// refilled in place rather than replaced.
		/// </summary>
		private List<int> _roomItemIdNew = new List<int> ();
		private List<int> _roomItemIdFurnitureDesk = new List<int> ();
		private List<int> _roomItemIdFurnitureChair = new List<int> ();
		private List<int> _roomItemIdFurnitureShelf = new List<int> ();
		private List<int> _roomItemIdFurnitureSpace = new List<int> ();
		private List<int> _roomItemIdSundriesElectric = new List<int> ();
		private List<int> _roomItemIdSundriesSundries = new List<int> ();
		private List<int> _roomItemIdSundriesHobby = new List<int> ();
		private List<int> _roomItemIdDecorationWall = new List<int> ();
		private List<int> _roomItemIdDecorationRug = new List<int> ();
		private List<int> _roomItemIdDecorationPartition = new List<int> ();
		private List<int> _roomItemIdThemeFloor = new List<int> ();
		private List<int> _roomItemIdThemeWall = new List<int> ();
		private List<int> _roomItemIdThemeBackGround = new List<int> ();
		/// <summary>
		/// This is not an independent list. OnClickSwitchButton and InitScrollview make it point at
		/// one of the category lists above, and SetData reads items from whichever list it
		/// currently references.
		/// </summary>
		private List<int> _selectRoomItemIdList = new List<int> ();

		/// <summary>
		/// Empties every category list ahead of SetRoomItemDataList. Clear is used instead of new
		/// instances so that the EventDelegate parameters bound to these lists still see the
		/// refilled contents.
		/// </summary>
		void ResetRoomItemDataList()
		{
			_roomItemIdNew.Clear();
			//  101
			_roomItemIdFurnitureDesk.Clear();
			//  102
			_roomItemIdFurnitureChair.Clear();
			//  103
			_roomItemIdFurnitureShelf.Clear();
			//  104
			_roomItemIdFurnitureSpace.Clear();
			//  201
			_roomItemIdSundriesElectric.Clear();
			//  202
			_roomItemIdSundriesSundries.Clear();
			//  203
			_roomItemIdSundriesHobby.Clear();
			//  301
			_roomItemIdDecorationWall.Clear();
			//  302
			_roomItemIdDecorationRug.Clear();
			//  303
			_roomItemIdDecorationPartition.Clear();
			//  901
			_roomItemIdThemeFloor.Clear();
			//  902
			_roomItemIdThemeWall.Clear();
			//  903
			_roomItemIdThemeBackGround.Clear();
			// Since _selectRoomItemIdList normally aliases a category list, this clears that same
			// list again; it does not clear a separate copy.
			_selectRoomItemIdList.Clear();
		}

		/// <summary>
		/// Reads every master room item, sorts them by sortNum, and drops those for which IsShop is
		/// false at the shop timestamp. Each remaining id is added to its category list and, when
		/// it meets the new-item test, also to _roomItemIdNew.
		/// </summary>
		void SetRoomItemDataList()
		{
			MasterDataManager masterData = SingletonMonoBehaviour<
				MasterDataManager
			>.instance;
			
			MasterRoomItem roomItemData = masterData.masterRoomItem;
			
			Dictionary<int, MasterRoomItem.RoomItem
			> roomItemDictionary =
				roomItemData.GetAllData ();
			
			// The dictionary is copied into a list of pairs so that it can be sorted.
			List<KeyValuePair<int, MasterRoomItem.RoomItem
			>> roomItemArray =
				new List<KeyValuePair<int, MasterRoomItem.RoomItem
				>> (roomItemDictionary);
			
			// Items are ordered by ascending sortNum. List.Sort is not stable, so the relative
			// order of items with equal sortNum is not guaranteed.
			Comparison<KeyValuePair<int, MasterRoomItem.RoomItem
			>> comparison =
				(KeyValuePair<int, MasterRoomItem.RoomItem
				> x, KeyValuePair<int, MasterRoomItem.RoomItem
				> y) => {
				return x.Value.sortNum.CompareTo (y.Value.sortNum);
			};
			// Every tab list is filled in this sorted order, and it becomes the order in which
			// panels appear, four per line.
			roomItemArray.Sort (comparison);
			
			int itemID, itemCategory;
			// The reference time comes from the room work data's shop timestamp, not the device
			// clock. The same value drives both the IsShop filter and the new-item window.
			long nowTime = (long)SingletonMonoBehaviour<
				WorkDataManager
			>.instance.roomData.shopNewTimeStampTime;
			// An item passes this loop only if IsShop(nowTime) is true, so items outside the shop
			// period appear on no tab.
			for (int i = 0; i < roomItemArray.Count; i++) {
				if (!roomItemArray [i].Value.IsShop (nowTime)) {
					continue;
				}
				
				itemID = roomItemArray [i].Value.id;
				itemCategory = (int)roomItemArray [i].Value.category;
				
				// By C# precedence, this reads as (IsNew and IsShopStartTime and nowTime -
				// shopStartTime <= 1296000) or effectID1 != 0 or (IsShopStartTime and
				// IsShopEndTime and shopStartTime <= nowTime <= shopExitTime). For example, an
				// item with a nonzero effectID1 is always listed as new.
				if (roomItemArray [i].Value.IsNew () &&
				    roomItemArray [i].Value.IsShopStartTime () &&
				    (nowTime - (long)roomItemArray [i].Value.shopStartTime <= 
						1296000L) || (roomItemArray [i].Value.effectID1 != 0) ||
				    ((roomItemArray [i].Value.IsShopStartTime ()) &&
				    (roomItemArray [i].Value.IsShopEndTime ()) &&
				    ((long)roomItemArray [i].Value.shopStartTime <= nowTime) &&
				    (nowTime <= (long)roomItemArray [i].Value.shopExitTime))) {
					
					// An item can be on the New tab and also on its category tab below.
					_roomItemIdNew.Add (itemID);
				}
				
				// The outer range checks pick a tab group (1xx furniture, 2xx sundries, 3xx
				// decoration, 9xx theme). A category inside a range that matches none of the
				// RoomUtil constants is left off every category tab.
				if (101 <= itemCategory &&
				    itemCategory <= 199) {
					if (itemCategory == RoomUtil.CATEGORY_101) {
						_roomItemIdFurnitureDesk.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_102) {
						_roomItemIdFurnitureChair.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_103) {
						_roomItemIdFurnitureShelf.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_104) {
						_roomItemIdFurnitureSpace.Add (itemID);
					}
				} else if (201 <= itemCategory &&
				           itemCategory <= 299) {
					if (itemCategory == RoomUtil.CATEGORY_201) {
						_roomItemIdSundriesElectric.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_202) {
						_roomItemIdSundriesSundries.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_203) {
						_roomItemIdSundriesHobby.Add (itemID);
					}
				} else if (301 <= itemCategory &&
				           itemCategory <= 399) {
					if (itemCategory == RoomUtil.CATEGORY_301) {
						_roomItemIdDecorationWall.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_302) {
						_roomItemIdDecorationRug.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_303) {
						_roomItemIdDecorationPartition.Add (itemID);
					}
				} else if (901 <= itemCategory &&
				           itemCategory <= 999) {
					if (itemCategory == RoomUtil.CATEGORY_901) {
						_roomItemIdThemeFloor.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_902) {
						_roomItemIdThemeWall.Add (itemID);
					} else if (itemCategory == RoomUtil.CATEGORY_903) {
						_roomItemIdThemeBackGround.Add (itemID);
					}
				}
			}
		}
		#endregion
		
		#region PossessionData

		/// <summary>
		/// Maps item id to the number of that item the user owns. The count covers placed, stored
		/// and other-room items plus the current background, floor and wall.
		/// </summary>
		private Dictionary<int, int> _possessionDataList = new Dictionary<int, int> ();

		/// <summary>
		/// Rebuilds _possessionDataList from scratch and resets the counters. The Room0114 and
		/// Common0080 label setters depend on the counters, so Reset calls this before them.
		/// </summary>
		void CalcPossessionData()
		{
			_possessionDataList.Clear();
			_roomItemPossessionNum = 0;
			_roomItemNowSetNum = 0;
			// Upper bound shown next to the storehouse count.
			_roomItemMaxPossessionNum = RoomSingleton<
				RoomDataManager
			>.instance.storeHouseItemMax;
			
			Dictionary<int, RoomWorkTempItemSetData
			> setData = RoomSingleton<
				RoomDataManager
			>.instance.setData;
			// Every placed item adds 1 to its id's count. The placed total itself is taken from
			// GetRoomItemCountOfSetRoomItemData below, not counted in this loop.
			foreach (int key in setData.Keys) {
				AddDataForItemID (setData [key]._itemID,
				                  1
				                  );
			}
			// Assigned after the loop, so the loop's 0 reset is overwritten by the manager's own
			// count.
			_roomItemNowSetNum = RoomSingleton<
				RoomDataManager
			>.instance.GetRoomItemCountOfSetRoomItemData ();
			
			Dictionary<int, Dictionary<int, List<
			RoomWorkTempItemStoreHouseData>>> storeData =
				RoomSingleton<
				RoomDataManager
			>.instance.storeHouseData;
			// Storehouse data is nested as level, then count, then list. Each entry adds 1 to its
			// id and 1 to _roomItemPossessionNum. For example, an item placed once and stored
			// twice ends with a count of 3 and contributes 2 to the storehouse total.
			foreach (int keyLevel in storeData.Keys) {
				foreach (int keyCount in storeData[keyLevel].Keys) {
					
					List<RoomWorkTempItemStoreHouseData
					> haveItemData = storeData [keyLevel] [keyCount];
					for (int i = 0; i < haveItemData.Count; i++) {
						AddDataForItemID (
							haveItemData [i]._itemID,
							1
						);
						_roomItemPossessionNum++;
					}
				}
			}
			
			Dictionary<int, Dictionary<int, List<
			RoomWorkTempItemStoreHouseData>>> otherRoomData =
				RoomSingleton<
				RoomDataManager
			>.instance.otherRoomData;
			// Items in other rooms add to the per-id counts but not to the storehouse total.
			foreach (int keyLevel in otherRoomData.Keys) {
				foreach (int keyCount in otherRoomData[keyLevel].Keys) {
					
					List<RoomWorkTempItemStoreHouseData
					> otherRoomItemData = otherRoomData [keyLevel] [keyCount];
					for (int i = 0; i < otherRoomItemData.Count; i++) {
						AddDataForItemID (
							otherRoomItemData [i]._itemID,
							1
						);
					}
				}
			}
			
			// The current background, floor and wall each add 1 through AddDataForItemId, which
			// skips ids below 1.
			AddDataForItemId (RoomSingleton<
				RoomDataManager
			>.instance.bgData);
			AddDataForItemId (RoomSingleton<
				RoomDataManager
			>.instance.floorData);
			AddDataForItemId (RoomSingleton<
				RoomDataManager
			>.instance.wallData);
		}

		/// <summary>
		/// Recomputes only the storehouse and placed totals and refreshes their two labels. The
		/// per-id dictionary and the item lines are left untouched.
		/// </summary>
		public void UpdataPossessionDataOnly ()
		{
			_roomItemPossessionNum = 0;
			_roomItemMaxPossessionNum = RoomSingleton<
				RoomDataManager
			>.instance.storeHouseItemMax;

			_roomItemNowSetNum = RoomSingleton<
				RoomDataManager
			>.instance.GetRoomItemCountOfSetRoomItemData ();

			Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> storeData =
				RoomSingleton<RoomDataManager>.instance.storeHouseData;
			foreach (int keyLevel in storeData.Keys) {
				foreach (int keyCount in storeData[keyLevel].Keys) {
					
					List<RoomWorkTempItemStoreHouseData
					> haveItemData = storeData [keyLevel] [keyCount];
					// Here the total is summed from list sizes, which matches the per-entry
					// increments in CalcPossessionData.
					_roomItemPossessionNum += haveItemData.Count;

				}
			}

			SetTextPossessionNumber ();
			SetTextRoomItemSetData ();
		}

		/// <summary>
		/// Overload for a set-data record. Ids of 0 or below are treated as empty and skipped, so
		/// an unset background, floor or wall is not counted.
		/// </summary>
		private void AddDataForItemId (
			RoomWorkTempItemSetData setData
		)
		{
			if (setData._itemID >= 1) {
				AddDataForItemID (setData._itemID);
			}
		}

		/// <summary>
		/// Adds addNum to the id's count, creating the entry on first use. A negative addNum lowers
		/// the count, and the entry is not removed.
		/// </summary>
		private void AddDataForItemID (
			int ItemID,
			int addNum = 1
		)
		{
			if (_possessionDataList.ContainsKey (ItemID)) {
				_possessionDataList [ItemID] += addNum;
			} else {
				_possessionDataList [ItemID] = addNum;
			}
		}

		/// <summary>
		/// Writes "current/max"-style storehouse text using static text Common0080. When the count
		/// equals the maximum, the plain number is first replaced by Room0114 formatted with that
		/// number.
		/// </summary>
		private void SetTextPossessionNumber ()
		{
			string currentPossessionNum = _roomItemPossessionNum.ToString ();
			// Only an exact match with the maximum switches format, so a count above the maximum
			// keeps the plain number.
			if (_roomItemPossessionNum == _roomItemMaxPossessionNum) {
				currentPossessionNum =
					string.Format (SingletonMonoBehaviour<
						MasterDataManager
						>.instance.GetStaticText (
						StaticText.TextId.Room0114
					), _roomItemPossessionNum);
			}

			// The formatted text is wrapped in an NGUI color tag; the closing [-] restores the
			// previous color.
			_labelStoreItemNum.text =
				"[2D2D2DFF]" +
					(string.Format (SingletonMonoBehaviour<
						MasterDataManager
						>.instance.GetStaticText (
						StaticText.TextId.Common0080
					), currentPossessionNum,
					                _roomItemMaxPossessionNum)) +
					"[-]";

		}

		/// <summary>
		/// Same formatting as SetTextPossessionNumber but for placed items. _roomItemMaxSetNum is
		/// only assigned in Init, so Init must run before this to show the right maximum.
		/// </summary>
		private void SetTextRoomItemSetData ()
		{
			string currentRoomItemNum = _roomItemNowSetNum.ToString ();
			if (_roomItemNowSetNum == _roomItemMaxSetNum) {
				currentRoomItemNum =
					string.Format (SingletonMonoBehaviour<
						MasterDataManager
						>.instance.GetStaticText (
						StaticText.TextId.Room0114
					), _roomItemNowSetNum);
			}

			_labelItemNum.text =
				"[2D2D2DFF]" +
					(string.Format (SingletonMonoBehaviour<
						MasterDataManager
						>.instance.GetStaticText (
						StaticText.TextId.Common0080
					), currentRoomItemNum,
					                _roomItemMaxSetNum)) +
					"[-]";
		}
		
		/// <summary>
		/// Adjusts one item's owned count and pushes the new total to every existing line. itemLv
		/// is passed through unchanged, and the storehouse and placed totals are not changed here.
		/// </summary>
		public void UpdatePossessionNum (
			int addNum,
			int itemID,
			int itemLv = -1
		)
		{
			AddDataForItemID (itemID, addNum);

			int roomItemPanelsCount = _roomItemPanels.Count;
			for (int i = 0; i < roomItemPanelsCount; i++) {
				// The key is guaranteed to exist because AddDataForItemID has just added it. Each
				// line decides for itself whether it shows this itemID.
				_roomItemPanels [i].GetComponent<
					RoomItemPanelsLine
				> ().UpdateAllPanelWithSetPossession (
					_possessionDataList [itemID],
					itemID,
					itemLv
				);
			}
		}

		#endregion

		/// <summary>
		/// Shared handler for every tab button; NGUI EventDelegate calls it by its name string, so
		/// renaming it breaks those bindings. It stores the chosen list and resizes the scroll
		/// view, for example 9 ids give (9 - 1) / 4 + 1 = 3 lines and 0 ids give 0 lines.
		/// </summary>
		private void OnClickSwitchButton (
			List<int> selectList
		)
		{

			// The touch manager can veto the switch, or block it while items are loading. In
			// either case the current list and view stay as they are.
			if (!RoomSingleton<
				RoomTouchEventManager
			>.instance.IsTouchShopSwitchButton ()) {
				return;
			}
			if (RoomSingleton<
				RoomTouchEventManager
			>.instance.isLoadingItem) {
				return;
			}
			// Set before the view is rebuilt, so the touch manager can tell that this callback
			// ran.
			RoomSingleton<
				RoomTouchEventManager
			>.instance.isCallbackExcuted = true;

			// Keeps a reference to the given list, not a copy, so later refills of that list show
			// up on the next SetData.
			_selectRoomItemIdList = selectList;
			int newNecessaryLineNum;
			int selectRoomItemCount = _selectRoomItemIdList.Count;
			// (count - 1) / 4 is already integer division; adding 1 gives the line count for a
			// nonzero count.
			if (selectRoomItemCount != RoomUtil.COUNTZERO) {
				newNecessaryLineNum =
					(int)Mathf.Floor ((selectRoomItemCount - RoomUtil.COUNTONE) /
				WIDTH_PANEL_NUMBER) + RoomUtil.COUNTONE;
			} else {
				newNecessaryLineNum = RoomUtil.COUNTZERO;
			}
			SetScrollview (newNecessaryLineNum);
		}

		/// <summary>
		/// Opens the furniture sub bar. The first call builds it from the four-button prefab, sets
		/// its labels and binds each button to its id list. Every call then shows the desk list,
		/// swaps the main bar for the sub bar, and initialises it in TEXT mode.
		/// </summary>
		private void OnClickSBMainFurniture ()
		{

			if (!RoomSingleton<
				RoomTouchEventManager
			>.instance.IsTouchShopCategoryButton ()) {
				return;
			}
			
			// Built once and reused; later calls skip straight to selecting the desk list.
			if (_switchButtonFurniture == null) {
				_switchButtonFurniture =
					RoomUtil.CreatePrefab (_prefabSwitchButtonSub4,
					                       _parentSwitchButton,
					                       POS_X_SWITCHBUTTON,
					                       POS_Y_SWITCHBUTTON)
					        .GetComponent<
					RoomSwitchButton
				> ();
				string[] texts = RoomSwitchButtonData.subFurnitureText;
				for (int i = 0; i < texts.Length; i++) {
					_switchButtonFurniture.SetText (i, texts [i]);
				}
				// The method name string and the parameter value bind the list object. Because the
				// list is refilled in place, this binding stays valid across Reset.
				EventDelegate desk =
					new EventDelegate (this, "OnClickSwitchButton");
				desk.parameters [0].value = _roomItemIdFurnitureDesk;
				_switchButtonFurniture.SetCallbackFunc (
					RoomSwitchButton.eConfigFurniture.FURNITURE_DESK,
					desk
				);

				EventDelegate chair =
					new EventDelegate (this, "OnClickSwitchButton");
				chair.parameters [0].value = _roomItemIdFurnitureChair;
				_switchButtonFurniture.SetCallbackFunc (
					RoomSwitchButton.eConfigFurniture.FURNITURE_CHAIR,
					chair
				);

				EventDelegate shelf = 
					new EventDelegate (this, "OnClickSwitchButton");
				shelf.parameters [0].value = _roomItemIdFurnitureShelf;
				_switchButtonFurniture.SetCallbackFunc (
					RoomSwitchButton.eConfigFurniture.FURNITURE_SHELF,
					shelf
				);

				EventDelegate space =
					new EventDelegate (this, "OnClickSwitchButton");
				space.parameters [0].value = _roomItemIdFurnitureSpace;
				_switchButtonFurniture.SetCallbackFunc (
					RoomSwitchButton.eConfigFurniture.FURNITURE_SPACE,
					space
				);

				EventDelegate back = 
					new EventDelegate (this, "OnClickSBSubBackButton");
				back.parameters [0].value = _switchButtonFurniture;
				_switchButtonFurniture.SetCallbackFuncBackButton (back);
				
				// Presumably the sub bar's initially highlighted button; it matches the desk list
				// shown by the call below.
				_switchButtonFurniture.defaultActiveIndex =
					(int)RoomSwitchButton.eConfigFurniture.FURNITURE_DESK;
			}
			// Called before the bar is shown, so it is still subject to the touch manager's
			// switch-button checks.
			OnClickSwitchButton (_roomItemIdFurnitureDesk);
			_switchButtonFurniture.SetActive (true);
			_switchButtonFurniture.Init (RoomSwitchButton.eButtonChildType.TEXT);
			// Only one switch bar is visible at a time; the back button restores the main bar.
			_switchButtonMain.SetActive (false);
		}

		/// <summary>
		/// Same flow as the furniture tab but with the three-button prefab and the electric,
		/// sundries and hobby lists, starting on electric.
		/// </summary>
		private void OnClickSBMainSundies ()
		{
			if (!RoomSingleton<
				RoomTouchEventManager
			>.instance.IsTouchShopCategoryButton ()) {
				return;
			}
			
			// Built once on first use; the same three-button prefab also serves the decoration and
			// theme bars.
			if (_switchButtonSundries == null) {
				_switchButtonSundries =
					RoomUtil.CreatePrefab (_prefabSwitchButtonSub3,
					                       _parentSwitchButton,
					                       POS_X_SWITCHBUTTON,
					                       POS_Y_SWITCHBUTTON)
					        .GetComponent<
					RoomSwitchButton
				> ();
				string[] texts = RoomSwitchButtonData.subSundiesText;
				for (int i = 0; i < texts.Length; i++) {
					_switchButtonSundries.SetText (i, texts [i]);
				}
				EventDelegate electric =
					new EventDelegate (this, "OnClickSwitchButton");
				electric.parameters [0].value = _roomItemIdSundriesElectric;
				_switchButtonSundries.SetCallbackFunc (
					RoomSwitchButton.eConfigSundries.SUNDRIED_ELECTRIC,
					electric
				);
								
				EventDelegate sundries =
					new EventDelegate (this, "OnClickSwitchButton");
				sundries.parameters [0].value = _roomItemIdSundriesSundries;
				_switchButtonSundries.SetCallbackFunc (
					RoomSwitchButton.eConfigSundries.SUNDRIED_SUNDRIES,
					sundries
				);
				
				EventDelegate hobby =
					new EventDelegate (this, "OnClickSwitchButton");
				hobby.parameters [0].value = _roomItemIdSundriesHobby;
				_switchButtonSundries.SetCallbackFunc (
					RoomSwitchButton.eConfigSundries.SUNDRIED_HOBBY,
					hobby
				);
				
				EventDelegate back =
					new EventDelegate (this, "OnClickSBSubBackButton");
				back.parameters [0].value = _switchButtonSundries;
				_switchButtonSundries.SetCallbackFuncBackButton (back);
				
				_switchButtonSundries.defaultActiveIndex =
					(int)RoomSwitchButton.eConfigSundries.SUNDRIED_ELECTRIC;
			}
			OnClickSwitchButton (_roomItemIdSundriesElectric);
			_switchButtonSundries.SetActive (true);
			_switchButtonSundries
				.Init (RoomSwitchButton.eButtonChildType.TEXT);
			_switchButtonMain.SetActive (false);
		}

		/// <summary>
		/// Decoration tab: wall, rug and partition lists, starting on wall, built the same way as
		/// the other sub bars.
		/// </summary>
		private void OnClickSBMainDecoration ()
		{
			if (!RoomSingleton<
				RoomTouchEventManager
			>.instance.IsTouchShopCategoryButton ()) {
				return;
			}
			
			if (_switchButtonDecoration == null) {
				_switchButtonDecoration =
					RoomUtil.CreatePrefab (_prefabSwitchButtonSub3,
					                       _parentSwitchButton,
					                       POS_X_SWITCHBUTTON,
					                       POS_Y_SWITCHBUTTON)
					        .GetComponent<
					RoomSwitchButton
				> ();
				string[] texts = RoomSwitchButtonData.subDecorationText;
				for (int i = 0; i < texts.Length; i++) {
					_switchButtonDecoration.SetText (i, texts [i]);
				}
				EventDelegate wall =
					new EventDelegate (this, "OnClickSwitchButton");
				wall.parameters [0].value = _roomItemIdDecorationWall;
				_switchButtonDecoration.SetCallbackFunc (
					RoomSwitchButton.eConfigDecoration.DECORATION_WALL,
					wall
				);
				
				EventDelegate rug =
					new EventDelegate (this, "OnClickSwitchButton");
				rug.parameters [0].value = _roomItemIdDecorationRug;
				_switchButtonDecoration.SetCallbackFunc (
					RoomSwitchButton.eConfigDecoration.DECORATION_RUG,
					rug
				);
				
				EventDelegate partition =
					new EventDelegate (this, "OnClickSwitchButton");
				partition.parameters [0].value =
					_roomItemIdDecorationPartition;
				_switchButtonDecoration.SetCallbackFunc (
					RoomSwitchButton.eConfigDecoration.DECORATION_PARTITION,
					partition
				);
				
				EventDelegate back =
					new EventDelegate (this, "OnClickSBSubBackButton");
				back.parameters [0].value = _switchButtonDecoration;
				_switchButtonDecoration.SetCallbackFuncBackButton (back);
				
				_switchButtonDecoration.defaultActiveIndex =
					(int)RoomSwitchButton.eConfigDecoration.DECORATION_WALL;
			}
			OnClickSwitchButton (_roomItemIdDecorationWall);
			_switchButtonDecoration.SetActive (true);
			_switchButtonDecoration.Init (RoomSwitchButton.eButtonChildType.TEXT);
			_switchButtonMain.SetActive (false);
		}

		/// <summary>
		/// Theme tab: floor, wall and background lists, starting on floor.
		/// </summary>
		private void OnClickSBMainTheme ()
		{
			if (!RoomSingleton<
				RoomTouchEventManager
			>.instance.IsTouchShopCategoryButton ()) {
				return;
			}

			if (_switchButtonTheme == null) {
				_switchButtonTheme =
					RoomUtil.CreatePrefab (_prefabSwitchButtonSub3,
					                       _parentSwitchButton,
					                       POS_X_SWITCHBUTTON,
					                       POS_Y_SWITCHBUTTON)
					        .GetComponent<
					RoomSwitchButton
				> ();

				string[] texts = RoomSwitchButtonData.subThemeText;
				for (int i = 0; i < texts.Length; i++) {
					_switchButtonTheme.SetText (i, texts [i]);
				}
				EventDelegate floor =
					new EventDelegate (this, "OnClickSwitchButton");
				floor.parameters [0].value = _roomItemIdThemeFloor;
				_switchButtonTheme.SetCallbackFunc (
					RoomSwitchButton.eConfigTheme.THEME_FLOOR,
					floor
				);
				
				EventDelegate wall =
					new EventDelegate (this, "OnClickSwitchButton");
				wall.parameters [0].value = _roomItemIdThemeWall;
				_switchButtonTheme.SetCallbackFunc (
					RoomSwitchButton.eConfigTheme.THEME_WALL,
					wall
				);
				
				EventDelegate background =
					new EventDelegate (this, "OnClickSwitchButton");
				background.parameters [0].value = _roomItemIdThemeBackGround;
				_switchButtonTheme.SetCallbackFunc (
					RoomSwitchButton.eConfigTheme.THEME_BACKGROUND,
					background
				);
				
				EventDelegate back =
					new EventDelegate (this, "OnClickSBSubBackButton");
				back.parameters [0].value = _switchButtonTheme;
				_switchButtonTheme.SetCallbackFuncBackButton (back);
				
				_switchButtonTheme.defaultActiveIndex =
					(int)RoomSwitchButton.eConfigTheme.THEME_FLOOR;
			}
			OnClickSwitchButton (_roomItemIdThemeFloor);
			_switchButtonTheme.SetActive (true);
			_switchButtonTheme.Init (RoomSwitchButton.eButtonChildType.TEXT);
			_switchButtonMain.SetActive (false);
		}

		/// <summary>
		/// Receives the sub bar that owns the pressed back button, bound through its delegate
		/// parameter. It re-shows the main bar in ICON mode, hides that sub bar, and returns to the
		/// New list.
		/// </summary>
		private void OnClickSBSubBackButton (RoomSwitchButton rsb)
		{
			if (!RoomSingleton<
				RoomTouchEventManager
			>.instance.IsTouchShopBackButton ()) {
				return;
			}

			_switchButtonMain
				.Init (RoomSwitchButton.eButtonChildType.ICON);
			_switchButtonMain.SetActive (true);
			rsb.SetActive (false);
			// Switching back goes through the same guarded handler, so a vetoed switch leaves the
			// previous list on screen.
			OnClickSwitchButton (_roomItemIdNew);
		}

		/// <summary>
		/// Points the selection at the New list, sizes the view for it, and registers the wrap
		/// content's item callback.
		/// </summary>
		private void InitScrollview ()
		{
			// This aliases the New list by reference, as OnClickSwitchButton does for the other
			// lists.
			_selectRoomItemIdList = _roomItemIdNew;

			int necessaryLineNum;
			int selectRoomItemCount = _selectRoomItemIdList.Count;
			if (selectRoomItemCount != RoomUtil.COUNTZERO) {
				necessaryLineNum =
					(int)Mathf.Floor ((selectRoomItemCount - RoomUtil.COUNTONE) /
				WIDTH_PANEL_NUMBER) + RoomUtil.COUNTONE;
			} else {
				necessaryLineNum = RoomUtil.COUNTZERO;
			}
			// Must match the spacing used to position line objects, or wrapped lines would overlap
			// or leave gaps.
			_wrapContent.itemSize = PLATE_HEIGHT + PLATE_OFFSET;
			
			SetScrollview (necessaryLineNum);
			
			// UIWrapContent reports realIndex as 0, -1, -2 and so on while scrolling down, so the
			// value is negated to give line numbers 0, 1, 2 for SetData.
			_wrapContent.onInitializeItem = (GameObject obj, int inIndex, int realIndex) => {
				SetData (obj, inIndex, realIndex * -RoomUtil.COUNTONE);
			};
		}

		/// <summary>
		/// Sets the wrap index range and grows or shrinks the pool of line objects to
		/// min(maxLineNum, 3), then repositions them and resets scrolling. For example, 5 lines
		/// give minIndex -4 and maxIndex 0.
		/// </summary>
		private void SetScrollview (int maxLineNum)
		{
			// Lines use indices from minIndex up to 0 because wrap indices run negative downward.
			_wrapContent.maxIndex = RoomUtil.COUNTZERO;
			if (maxLineNum == RoomUtil.COUNTZERO) {
				_wrapContent.minIndex = RoomUtil.COUNTZERO;
			} else {
				_wrapContent.minIndex = -RoomUtil.COUNTONE *
					(maxLineNum - RoomUtil.COUNTONE);
			}
			
			// Current pool size, never above MAX_LINE_NUMBER.
			int oldNecessaryLineNum = _roomItemPanels.Count;
			
			// Shrinks only when fewer than three lines are needed, destroying from the end down to
			// index maxLineNum. For example, a pool of 3 with 1 needed destroys indices 2 and 1.
			if ((maxLineNum < MAX_LINE_NUMBER) && (oldNecessaryLineNum > maxLineNum)) {
				for (int i = oldNecessaryLineNum - RoomUtil.COUNTONE;
				     i > maxLineNum - RoomUtil.COUNTONE;
				     i--) {
					// Detached before Destroy because Unity destroys the object only later in the
					// frame, and the wrap content would otherwise still treat it as a child.
					_roomItemPanels [i].gameObject
						.transform.parent = null;
					Destroy (_roomItemPanels [i]);
					_roomItemPanels.RemoveAt (i);
				}

				// ResetRoomItemPanelsPosition reads element 0, so it is skipped when no line
				// remains.
				if (_roomItemPanels.Count != RoomUtil.COUNTZERO) {
					ResetRoomItemPanelsPosition ();
				}
			} else if ((maxLineNum > oldNecessaryLineNum) &&
			           (MAX_LINE_NUMBER > oldNecessaryLineNum)) {

				int createPrefabNums;
				// Creates only up to the cap of three. For example, a pool of 1 with 5 lines
				// needed creates 2.
				if (maxLineNum >= MAX_LINE_NUMBER) {
					createPrefabNums = MAX_LINE_NUMBER - oldNecessaryLineNum;
				} else {
					createPrefabNums = maxLineNum - oldNecessaryLineNum;
				}
				
				for (int i = RoomUtil.COUNTZERO; i < createPrefabNums; i++) {
					// Each new line is placed directly below the existing ones at y = (old + i) *
					// -240 and initialised in storehouse mode.
					GameObject roomItemPanelsLinePrefab = RoomUtil.CreatePrefab (
						_prefabRoomItemPanelLines,
						_wrapContent.gameObject,
						RoomUtil.COUNTZERO,
						(oldNecessaryLineNum + i) * -(PLATE_HEIGHT + PLATE_OFFSET)
					);
					_roomItemPanels.Add (roomItemPanelsLinePrefab);
					roomItemPanelsLinePrefab.GetComponent<
						RoomItemPanelsLine
					> ()
						.Init (
							RoomPopupStorehouse.ePopupType.STOREHOUSE
						);
				}
				// Repositions all lines, because wrapping may have moved the older ones.
				ResetRoomItemPanelsPosition ();
			} else if (maxLineNum != RoomUtil.COUNTZERO) {
				ResetRoomItemPanelsPosition ();
			}
			
			// Runs in every case, including zero lines, so scrolling state always matches the new
			// pool.
			ResetScrollView ();
		}

		/// <summary>
		/// Stacks the lines at y = i * -240 and keeps the x and z of the first line. The list must
		/// not be empty.
		/// </summary>
		private void ResetRoomItemPanelsPosition ()
		{
			int createdRoomItemPanelCount = _roomItemPanels.Count;
			Vector3 roomItemPanelsLocalPosition = _roomItemPanels [RoomUtil.COUNTZERO]
				.transform.localPosition;
			for (int i = RoomUtil.COUNTZERO; i < createdRoomItemPanelCount; i++) {
				roomItemPanelsLocalPosition.y = i *
					-(PLATE_HEIGHT + PLATE_OFFSET);
				_roomItemPanels [i].transform.localPosition =
					roomItemPanelsLocalPosition;
			}
		}
		
		/// <summary>
		/// Re-enables the scroll view and bar, re-initialises the wrap bar, and lets the wrap
		/// content sort its children and reset the scroll position. It then disables scrolling
		/// again when there is only one line object or none.
		/// </summary>
		private void ResetScrollView ()
		{
			// Components are enabled before the Init, sort and reset calls so those calls act on
			// an active scroll view.
			_scrollView.enabled = true;
			_scrollBar.foregroundWidget.enabled = true;
			_scrollBar.backgroundWidget.enabled = true;

			_wrapScrollBar.Init ();
			
			_wrapContent.SortBasedOnScrollMovement ();
			_scrollView.ResetPosition ();
			

			// The decision uses the pool size, which is capped at three, so any list needing two
			// or more lines keeps scrolling on.
			int createPrefabNums = _roomItemPanels.Count;
			
			if (createPrefabNums > NO_SCROLL_NUMBER) {
				_scrollView.enabled = true;
				_scrollBar.foregroundWidget.enabled = true;
				_scrollBar.backgroundWidget.enabled = true;
			} else {
				_scrollView.enabled = false;
				_scrollBar.foregroundWidget.enabled = false;
				_scrollBar.backgroundWidget.enabled = false;
			}
		}

		/// <summary>
		/// Shared buffers for full lines. They are overwritten and passed again for every full
		/// line, while partial lines get freshly allocated arrays.
		/// </summary>
		int[] _roomItemIdData = new int[] {
			RoomUtil.COUNTZERO, RoomUtil.COUNTZERO,
			RoomUtil.COUNTZERO, RoomUtil.COUNTZERO
		};

		int[] _roomItemPossessionData = new int[] {
			RoomUtil.COUNTZERO, RoomUtil.COUNTZERO,
			RoomUtil.COUNTZERO, RoomUtil.COUNTZERO
		};
		/// <summary>
		/// Fills line object inIndex with the four items for line realIndex of the current
		/// selection, along with each item's owned count. Ids missing from _possessionDataList get
		/// 0.
		/// </summary>
		private void SetData (
			GameObject obj,
			int inIndex,
			int realIndex
		)
		{
			int selectRoomItemCount = _selectRoomItemIdList.Count;
			// A line needs ids up to realIndex * 4 + 3; if the list is shorter, the line is
			// partial or empty.
			if (selectRoomItemCount < realIndex * WIDTH_PANEL_NUMBER +
				WIDTH_PANEL_NUMBER) {
				int selectRoomItemCountOnLine = selectRoomItemCount -
					realIndex *
						WIDTH_PANEL_NUMBER;
				// Zero or negative means the line lies past the end of the list, so it is cleared
				// with null data.
				if (selectRoomItemCountOnLine <= RoomUtil.COUNTZERO) {
					
					_roomItemPanels [inIndex]
						.GetComponent<
						RoomItemPanelsLine
					> ()
						.SetRoomItemDatas (
							null,
							null,
							null,
							RoomPopupStorehouse.ePopupType.NONE
						);
				} else {
					int[] roomItemIds = new int[selectRoomItemCountOnLine];
					int[] roomItemPossessions = new int[selectRoomItemCountOnLine];
					// The arrays are sized to the partial count, so the line receives fewer than
					// four ids.
					for (int i = RoomUtil.COUNTZERO;
					     i < selectRoomItemCountOnLine;
					     i++) {

						roomItemIds [i] = _selectRoomItemIdList [
							realIndex * WIDTH_PANEL_NUMBER +
							i];
						if (_possessionDataList.ContainsKey (roomItemIds[i])) {
							roomItemPossessions [i] = _possessionDataList [
								roomItemIds[i]];
						} else {
							roomItemPossessions [i] = RoomUtil.COUNTZERO;
						}
					}
					
					
					_roomItemPanels [inIndex]
						.GetComponent<
						RoomItemPanelsLine
					> ()
						.SetRoomItemDatas (
							roomItemIds,
							roomItemPossessions,
							null,
							RoomPopupStorehouse.ePopupType.NONE
						);
				}
			} else {
				// Full line: copies four consecutive ids and their counts into the shared buffers.
				for (int i = RoomUtil.COUNTZERO; i < WIDTH_PANEL_NUMBER; i++) {
					_roomItemIdData [i] = _selectRoomItemIdList [
						realIndex * WIDTH_PANEL_NUMBER + i
					];
					if (_possessionDataList.ContainsKey (_roomItemIdData[i])) {
						_roomItemPossessionData [i] = _possessionDataList [
							_roomItemIdData[i]];
					} else {
						_roomItemPossessionData [i] = RoomUtil.COUNTZERO;
					}
				}
				
				
				// The same buffer instances go to every full line, so their contents are only
				// current as of this call.
				_roomItemPanels [inIndex]
					.GetComponent<
					RoomItemPanelsLine
				> ()
					.SetRoomItemDatas (
						_roomItemIdData,
						_roomItemPossessionData,
						null,
						RoomPopupStorehouse.ePopupType.NONE
					);
			}
		}
		
		/// <summary>
		/// Sets the title, creates and wires the main switch bar on the first call, and reads both
		/// maxima. It must run before Reset, which uses _switchButtonMain and the set maximum.
		/// </summary>
		public void Init ()
		{
			_labelTitle.text = SingletonMonoBehaviour<
				MasterDataManager>.instance.
					GetStaticText (StaticText.TextId.Room0039);
			
			// Only the first Init builds the bar, so repeated calls don't add duplicate bars or
			// callbacks.
			if (_switchButtonMain == null) {
				_switchButtonMain =
					RoomUtil.CreatePrefab (_prefabSwitchButtonMain5,
					                       _parentSwitchButton,
					                       POS_X_SWITCHBUTTON,
					                       POS_Y_SWITCHBUTTON)
					        .GetComponent<
					RoomSwitchButton
				> ();
				_switchButtonMain.SetIcon (ICON_IDS);
				_switchButtonMain.Init (RoomSwitchButton.eButtonChildType.ICON);

				// Only the New button carries a list parameter. The other four buttons call their
				// sub bar openers, which take no arguments.
				EventDelegate newLine =
					new EventDelegate (this, "OnClickSwitchButton");
				newLine.parameters [0].value = _roomItemIdNew;
				_switchButtonMain.SetCallbackFunc (
					RoomSwitchButton.eConfigMain.SIDBAR_MAIN_NEW,
					newLine
				);

				// Opening a category goes through the category guard in each OnClickSBMain method,
				// not through the switch-button guard.
				EventDelegate FurnitureLine =
					new EventDelegate (this, "OnClickSBMainFurniture");
				_switchButtonMain.SetCallbackFunc (
					RoomSwitchButton.eConfigMain.SIDBAR_MAIN_FURNITURE,
					FurnitureLine
				);

				EventDelegate SundiesLine =
					new EventDelegate (this, "OnClickSBMainSundies");
				_switchButtonMain.SetCallbackFunc (
					RoomSwitchButton.eConfigMain.SIDBAR_MAIN_SUNDRIES,
					SundiesLine
				);

				EventDelegate DecorationLine =
					new EventDelegate (this, "OnClickSBMainDecoration");
				_switchButtonMain.SetCallbackFunc (
					RoomSwitchButton.eConfigMain.SIDBAR_MAIN_DECORATION,
					DecorationLine
				);

				EventDelegate ThemeLine =
					new EventDelegate (this, "OnClickSBMainTheme");
				_switchButtonMain.SetCallbackFunc (
					RoomSwitchButton.eConfigMain.SIDBAR_MAIN_THEME,
					ThemeLine
				);

				// The main bar starts on New, which matches InitScrollview showing the New list
				// after Reset.
				_switchButtonMain.defaultActiveIndex =
					(int)RoomSwitchButton.eConfigMain.SIDBAR_MAIN_NEW;
			}
			
			// Refreshed on each Init, so limit changes are read before the next Reset formats the
			// labels.
			_roomItemMaxPossessionNum = RoomSingleton<
				RoomDataManager
			>.instance.storeHouseItemMax;
			_roomItemMaxSetNum = RoomSingleton<
				RoomDataManager
			>.instance.setRoomItemMax;
		}

		/// <summary>
		/// Called once the popup has finished opening. It turns the scroll view back on after Reset
		/// left it disabled, then reapplies the one-line rule through ResetScrollView.
		/// </summary>
		public void FinishOpenPopup ()
		{
			_scrollView.enabled = true;
			ResetScrollView ();
		}

		/// <summary>
		/// Rebuilds everything for a fresh view. The steps run in order: refill the item lists,
		/// recount possessions, refresh the labels, show only the main bar, show the New list, then
		/// update the money.
		/// </summary>
		public void Reset ()
		{
			// Clearing before filling matters because SetRoomItemDataList only appends.
			ResetRoomItemDataList ();
			SetRoomItemDataList ();
			CalcPossessionData ();
			SetTextPossessionNumber ();
			SetTextRoomItemSetData ();
			
			// Any sub bars that have been created are hidden so the popup always reopens on the
			// main icon bar.
			_switchButtonMain.SetActive (true);
			_switchButtonMain.Init (RoomSwitchButton.eButtonChildType.ICON);
			if (_switchButtonFurniture != null) {
				_switchButtonFurniture.SetActive (false);
			}
			if (_switchButtonSundries != null) {
				_switchButtonSundries.SetActive (false);
			}
			if (_switchButtonDecoration != null) {
				_switchButtonDecoration.SetActive (false);
			}
			if (_switchButtonTheme != null) {
				_switchButtonTheme.SetActive (false);
			}
			// Also resizes the line pool for the New list and re-registers the item callback.
			InitScrollview ();
			SetUserMoney ();
			
			// Left off until FinishOpenPopup runs, overriding what ResetScrollView set inside
			// InitScrollview.
			_scrollView.enabled = false;
		}

		/// <summary>
		/// Shows the user's money as a plain number in the money label.
		/// </summary>
		public void SetUserMoney () {
			// The stored money value is cast to int before formatting.
			int userHaveMoney = (int)SingletonMonoBehaviour<
				WorkDataManager
			>.instance.userData.userData.money;
			_labelUserMoney.text = string.Format (
				TEXT_USER_MONEY, userHaveMoney);
		}
	}
}
