/*
 * Drives a room popup that shows either storehouse room items or gift items in a grid that is four
 * entries wide and scrolls vertically. Init picks the mode and layout. Reset rebuilds the item
 * dictionaries through CalcPossessionData and wires the tab buttons. FinishOpenPopup turns
 * scrolling back on. CalcPossessionData fills nested dictionaries shaped key → key → count, and
 * the tab handlers point _selectRoomItemIdList at one of them. SetScrollview sizes a pool of at
 * most three line objects, and the wrap content's onInitializeItem callback has SetData fill each
 * line with up to four entries from the selected dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// The expected call order is Init, then Reset, then FinishOpenPopup. Reset leaves the scroll
    /// view disabled, and only FinishOpenPopup or a later path through ResetScrollView enables it
    /// again.
    /// </summary>
    public class RoomPopupStorehouse : MonoBehaviour
    {
        /// <summary>
        /// Sets the mode and the labels for it. When type differs from the previous call, every
        /// line panel is destroyed, because each one was initialised for a single popup type;
        /// SetScrollview creates fresh ones on the next Reset. _oldPopupType starts as NONE, so the
        /// first call always takes that branch.
        /// </summary>
        public void Init(RoomPopupStorehouse.ePopupType type = RoomPopupStorehouse.ePopupType.STOREHOUSE)
        {
            this._popupType = type;
            if (this._popupType != this._oldPopupType)
            {
                int count = this._roomItemPanels.Count;
                // Walking backwards keeps RemoveAt from shifting entries that have not been
                // visited yet.
                for (int i = count - 1; i >= 0; i--)
                {
                    // Detaching comes first because Object.Destroy only takes effect at the end of
                    // the frame; until then the dying lines would otherwise stay children of the
                    // wrap content.
                    this._roomItemPanels[i].gameObject.transform.parent = null;
                    UnityEngine.Object.Destroy(this._roomItemPanels[i]);
                    this._roomItemPanels.RemoveAt(i);
                }
                // The view position and clip are set for the new mode before the scroll view is
                // reset, so the reset works against the new region.
                this.AdjustScrollViewPos();
                this.AdjustScrollViewClip();
                this.ResetScrollView();
            }
            this._oldPopupType = this._popupType;
            // Storehouse mode shows the possession and placed-count labels and the place switch.
            // Gift mode hides the switch but leaves the two count labels as they were.
            if (type == RoomPopupStorehouse.ePopupType.STOREHOUSE)
            {
                this._labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0015);
                this._labelNoItem.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0102);
                // The no-item label is hidden here; SetScrollview shows it again when the selected
                // list turns out to be empty.
                this._labelNoItem.gameObject.SetActive(false);
                this._labelRoomItemNum.gameObject.SetActive(true);
                this._labelNowSetRoomItemNum.gameObject.SetActive(true);
                this._titleStatusIdolGift.SetActive(false);
                this._titleStatusStoreHouse.SetActive(true);
                this._parentPlaceSwitchButton.SetActive(true);
            }
            else
            {
                this._labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0118);
                this._labelNoItem.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0127);
                this._labelNoItem.gameObject.SetActive(false);
                this._titleStatusStoreHouse.SetActive(false);
                this._titleStatusIdolGift.SetActive(true);
                this._parentPlaceSwitchButton.SetActive(false);
            }
        }

        /// <summary>
        /// In storehouse mode the view goes to y = -8 and the bar to y = -8. In gift mode the view
        /// moves to y = 24 and the bar to -8 + 30 = 22, with x and z kept. The clip offset is
        /// zeroed in both modes so an earlier scroll offset does not carry over. NONE leaves
        /// everything as it is.
        /// </summary>
        public void AdjustScrollViewPos()
        {
            switch (this._popupType)
            {
                case RoomPopupStorehouse.ePopupType.STOREHOUSE:
                    this._scrollView.transform.localPosition = new Vector3(0f, RoomPopupStorehouse.DEFAULT_SCROLL_VIEW_POS_Y, 0f);
                    this._scrollView.panel.clipOffset = Vector2.zero;
                    Vector3 localPosition = this._scrollBar.transform.localPosition;
                    localPosition.y = RoomPopupStorehouse.DEFAULT_SCROLL_BAR_POS_Y;
                    this._scrollBar.transform.localPosition = localPosition;
                    break;
                case RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE:
                    Vector3 position = this._scrollView.transform.localPosition;
                    position.y = RoomPopupStorehouse.IDOLGIFT_SCROLL_VIEW_POS_Y;
                    this._scrollView.transform.localPosition = position;
                    this._scrollView.panel.clipOffset = Vector2.zero;
                    position = this._scrollBar.transform.localPosition;
                    position.y = RoomPopupStorehouse.DEFAULT_SCROLL_VIEW_POS_Y + RoomPopupStorehouse.IDOLGIFT_SCROLL_VIEW_OFFSET_Y;
                    this._scrollBar.transform.localPosition = position;
                    break;
            }
        }

        /// <summary>
        /// Only the clip height (w) is replaced; the centre and width come from the panel's current
        /// final clip region. Storehouse mode uses 312, the value of
        /// DEFAULT_SCROLL_CLIPPING_SIZE_Y; gift mode uses 312 + 60 = 372. In both modes the scroll
        /// bar background and foreground heights follow the clip height.
        /// </summary>
        public void AdjustScrollViewClip()
        {
            switch (this._popupType)
            {
                case RoomPopupStorehouse.ePopupType.STOREHOUSE:
                    Vector4 finalClipRegion = this._scrollView.panel.finalClipRegion;
                    finalClipRegion.w = RoomPopupStorehouse.DEFAULT_SCROLL_CLIPPING_SIZE_Y;
                    this._scrollView.panel.baseClipRegion = finalClipRegion;
                    this._scrollBarBackgroud.height = 312;
                    this._scrollBarForeground.height = this._scrollBarBackgroud.height;
                    break;
                case RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE:
                    Vector4 clipRegion = this._scrollView.panel.finalClipRegion;
                    clipRegion.w = 312 + RoomPopupStorehouse.IDOLGIFT_SCROLL_CLIPPING_SIZE_OFFSET_Y;
                    this._scrollView.panel.baseClipRegion = clipRegion;
                    // The cast truncates 372f to 372, so any fractional offset would be dropped
                    // here.
                    this._scrollBarBackgroud.height = (int)(312 + RoomPopupStorehouse.IDOLGIFT_SCROLL_CLIPPING_SIZE_OFFSET_Y);
                    this._scrollBarForeground.height = this._scrollBarBackgroud.height;
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the data for the current mode, creates the tab bars on first use, returns the
        /// UI to its top-level tab state and rebuilds the grid. It relies on _popupType having been
        /// set by Init. It ends with scrolling disabled.
        /// </summary>
        public void Reset()
        {
            if (this._popupType == RoomPopupStorehouse.ePopupType.STOREHOUSE)
            {
                // The data is rebuilt before InitScrollview at the end, which counts rows from the
                // refreshed dictionaries.
                this.ResetRoomItemDataList();
                this.CalcPossessionData();
                // Created once per component; later calls reuse the bar and only re-initialise it.
                if (this._switchButtonMain == null)
                {
                    this._switchButtonMain = this.CreatePrefab(this._prefabSwitchButtonMain5, this._parentSwitchButton, RoomPopupStorehouse.POS_X_SWITCHBUTTON, RoomPopupStorehouse.POS_Y_SWITCHBUTTON).GetComponent<RoomSwitchButton>();
                    this._switchButtonMain.SetIcon(this.ICON_IDS);
                    this._switchButtonMain.Init(RoomSwitchButton.eButtonChildType.ICON);
                    // EventDelegate binds by method name, so renaming OnClickSwitchButton or the
                    // other handlers breaks these bindings without a compile error. The parameter
                    // holds the _roomItemIdAll instance itself; ResetRoomItemDataList clears and
                    // refills that same instance, which keeps this binding current.
                    EventDelegate allDelegate = new EventDelegate(this, "OnClickSwitchButton");
                    allDelegate.parameters[0].value = this._roomItemIdAll;
                    this._switchButtonMain.SetCallbackFunc(0, allDelegate);
                    // Tabs 1 to 4 open sub-category bars instead of selecting a list directly.
                    EventDelegate furnitureDelegate = new EventDelegate(this, "OnClickSBMainFurniture");
                    this._switchButtonMain.SetCallbackFunc(1, furnitureDelegate);
                    EventDelegate sundriesDelegate = new EventDelegate(this, "OnClickSBMainSundies");
                    this._switchButtonMain.SetCallbackFunc(2, sundriesDelegate);
                    EventDelegate decorationDelegate = new EventDelegate(this, "OnClickSBMainDecoration");
                    this._switchButtonMain.SetCallbackFunc(3, decorationDelegate);
                    EventDelegate themeDelegate = new EventDelegate(this, "OnClickSBMainTheme");
                    this._switchButtonMain.SetCallbackFunc(4, themeDelegate);
                    // Tab indices 0 to 4 line up with ICON_IDS and with the callback indices set
                    // above.
                    this._switchButtonMain.defaultActiveIndex = 0;
                }
                if (this._placeSwitchButton == null)
                {
                    // Index 0 of the place switch selects storeHouseData and index 1 selects
                    // otherRoomData. Both handlers rerun Reset with _isStorehouseOtherRoomItem
                    // changed.
                    this._placeSwitchButton = RoomUtil.CreatePrefab(this._prefabPlaceSwitchButton, this._parentPlaceSwitchButton, 0f, 0f).GetComponent<SwitchButton>();
                    this._placeSwitchButton.SetText(0, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0143));
                    this._placeSwitchButton.SetText(1, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0144));
                    EventDelegate storehouseDelegate = new EventDelegate(this, "OnClickSBPlaceStorehouse");
                    EventDelegate otherRoomDelegate = new EventDelegate(this, "OnClickSBOtherRoom");
                    this._placeSwitchButton.SetCallbackFunc(0, storehouseDelegate);
                    this._placeSwitchButton.SetCallbackFunc(1, otherRoomDelegate);
                    this._placeSwitchButton.defaultActiveIndex = 0;
                }
                // Every Reset returns to the top-level icon bar and hides any open sub-category
                // bar, so the grid starts again from the all-items list.
                this._switchButtonMain.SetActive(true);
                this._switchButtonMain.Init(RoomSwitchButton.eButtonChildType.ICON);
                if (this._switchButtonFurniture != null)
                {
                    this._switchButtonFurniture.SetActive(false);
                }
                if (this._switchButtonSundries != null)
                {
                    this._switchButtonSundries.SetActive(false);
                }
                if (this._switchButtonDecoration != null)
                {
                    this._switchButtonDecoration.SetActive(false);
                }
                if (this._switchButtonTheme != null)
                {
                    this._switchButtonTheme.SetActive(false);
                }
                if (this._switchButtonIdolGift != null)
                {
                    this._switchButtonIdolGift.SetActive(false);
                }
            }
            else
            {
                // Gift mode has no tabs, so every category bar is hidden and the grid shows
                // _idolGiftIdAll.
                this.ResetRoomItemDataList();
                this.CalcPossessionData();
                if (this._switchButtonFurniture != null)
                {
                    this._switchButtonFurniture.SetActive(false);
                }
                if (this._switchButtonSundries != null)
                {
                    this._switchButtonSundries.SetActive(false);
                }
                if (this._switchButtonDecoration != null)
                {
                    this._switchButtonDecoration.SetActive(false);
                }
                if (this._switchButtonTheme != null)
                {
                    this._switchButtonTheme.SetActive(false);
                }
                if (this._switchButtonMain != null)
                {
                    this._switchButtonMain.SetActive(false);
                }
            }
            // InitScrollview ends in ResetScrollView, which may enable scrolling. It is forced off
            // afterwards so the list cannot be dragged until FinishOpenPopup.
            this.InitScrollview();
            this._scrollView.enabled = false;
        }

        /// <summary>
        /// Enables scrolling, then ResetScrollView decides the final state: with one line panel or
        /// none, the view and both bar widgets are switched off again.
        /// </summary>
        public void FinishOpenPopup()
        {
            this._scrollView.enabled = true;
            this.ResetScrollView();
        }

        /// <summary>
        /// Both values go straight to the label without a range check. SetTextPossessionNumber uses
        /// the full-marker format only when the two values are equal.
        /// </summary>
        public void SetPossessionData(int maxPossessionNumber, int possessionNumber)
        {
            this._roomItemMaxPossessionNum = maxPossessionNumber;
            this._roomItemPossessionNum = possessionNumber;
            this.SetTextPossessionNumber();
        }

        /// <summary>
        /// Overwrites only the maximum; the count stays at whatever CalcPossessionData or a setter
        /// last stored.
        /// </summary>
        public void SetMaxPossessionNumber(int maxPossessionNumber)
        {
            this._roomItemMaxPossessionNum = maxPossessionNumber;
            this.SetTextPossessionNumber();
        }

        /// <summary>
        /// Overwrites only the count; the maximum keeps its last stored value.
        /// </summary>
        public void SetPossessionNumber(int possessionNumber)
        {
            this._roomItemPossessionNum = possessionNumber;
            this.SetTextPossessionNumber();
        }

        /// <summary>
        /// Recomputes the dictionaries and redraws the selected tab without resetting the tab bars.
        /// This works because _selectRoomItemIdList refers to one of the category dictionaries,
        /// which ResetRoomItemDataList clears and CalcPossessionData refills in place.
        /// </summary>
        public void ReloadRoomItemDatas()
        {
            this.ResetRoomItemDataList();
            this.CalcPossessionData();
            int itemRowMax;
            int roomItemNumber = this.GetRoomItemNumber(this._selectRoomItemIdList);
            if (roomItemNumber != 0)
            {
                // Rows hold four entries, rounded up. The integer division already floors, so for
                // 9 entries (9 - 1) / 4 = 2, plus 1 gives 3 rows; 8 entries give 2 rows. Zero is
                // handled on its own because (0 - 1) / 4 truncates to 0 and would yield 1 row.
                itemRowMax = (int)Mathf.Floor((float)((roomItemNumber - 1) / 4)) + 1;
            }
            else
            {
                itemRowMax = 0;
            }
            this.SetScrollview(itemRowMax);
        }

        /// <summary>
        /// Opens one of three follow-up popups. The capacity check comes first, so a user at the
        /// storehouse limit sees the limit popup even without enough jewels. Below the limit, the
        /// jewel count decides between the shortage popup and the expand popup.
        /// </summary>
        public void OnClickExpandButton()
        {
            bool isStorehouseMax = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.roomStrageMaxNum >= GameDefine.ROOM_STOREHOUSE_MAX;
            bool hasEnoughJewel = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount() >= Shop.NEED_JEWEL_NUM_FOR_EXPAND_STOREHOUSE_NUM;
            if (isStorehouseMax)
            {
                SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_MAX, new object[0]);
            }
            else if (!hasEnoughJewel)
            {
                SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_NO_JEWEL, new object[0]);
            }
            else
            {
                SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_EXPAND, new object[0]);
            }
        }

        /// <summary>
        /// Instantiates prefab under parent, activates it, resets its scale to one and sets x and y
        /// while keeping the instance's own z. The scale reset comes after SetParent, which keeps
        /// the world transform and would otherwise leave the child scaled relative to the parent.
        /// </summary>
        private GameObject CreatePrefab(GameObject prefab, GameObject parent, float posX = 0f, float posY = 0f)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(prefab);
            gameObject.transform.SetParent(parent.transform);
            gameObject.SetActive(true);
            gameObject.transform.localScale = Vector3.one;
            Vector3 localPosition = gameObject.transform.localPosition;
            localPosition.x = posX;
            localPosition.y = posY;
            gameObject.transform.localPosition = localPosition;
            return gameObject;
        }

        /// <summary>
        /// Chooses which dictionary the grid shows and rebuilds the row bounds. It returns early
        /// when the touch manager rejects the touch. The sub-category and back handlers call it
        /// directly as well, so their list change passes the same check. isCallbackExcuted is set
        /// only after the check passes.
        /// </summary>
        private void OnClickSwitchButton(Dictionary<int, Dictionary<int, int>> selectList)
        {
            if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseSwitchButton())
            {
                return;
            }
            RoomSingleton<RoomTouchEventManager>.instance.isCallbackExcuted = true;
            this._selectRoomItemIdList = selectList;
            int itemRowMax;
            int roomItemNumber = this.GetRoomItemNumber(this._selectRoomItemIdList);
            if (roomItemNumber != 0)
            {
                itemRowMax = (int)Mathf.Floor((float)((roomItemNumber - 1) / 4)) + 1;
            }
            else
            {
                itemRowMax = 0;
            }
            this.SetScrollview(itemRowMax);
        }

        /// <summary>
        /// Opens the furniture sub-bar. It is built once from the four-tab prefab with the texts of
        /// subFurnitureText and one list per tab. Each call then selects the desk list, shows the
        /// sub-bar in text mode and hides the main icon bar.
        /// </summary>
        private void OnClickSBMainFurniture()
        {
            if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseCategoryButton())
            {
                return;
            }
            if (this._switchButtonFurniture == null)
            {
                this._switchButtonFurniture = this.CreatePrefab(this._prefabSwitchButtonSub4, this._parentSwitchButton, RoomPopupStorehouse.POS_X_SWITCHBUTTON, RoomPopupStorehouse.POS_Y_SWITCHBUTTON).GetComponent<RoomSwitchButton>();
                string[] texts = RoomSwitchButtonData.subFurnitureText;
                for (int i = 0; i < texts.Length; i++)
                {
                    this._switchButtonFurniture.SetText(i, texts[i]);
                }
                EventDelegate deskDelegate = new EventDelegate(this, "OnClickSwitchButton");
                deskDelegate.parameters[0].value = this._roomItemIdFurnitureDesk;
                this._switchButtonFurniture.SetCallbackFunc(0, deskDelegate);
                EventDelegate chairDelegate = new EventDelegate(this, "OnClickSwitchButton");
                chairDelegate.parameters[0].value = this._roomItemIdFurnitureChair;
                this._switchButtonFurniture.SetCallbackFunc(1, chairDelegate);
                EventDelegate shelfDelegate = new EventDelegate(this, "OnClickSwitchButton");
                shelfDelegate.parameters[0].value = this._roomItemIdFurnitureShelf;
                this._switchButtonFurniture.SetCallbackFunc(2, shelfDelegate);
                EventDelegate spaceDelegate = new EventDelegate(this, "OnClickSwitchButton");
                spaceDelegate.parameters[0].value = this._roomItemIdFurnitureSpace;
                this._switchButtonFurniture.SetCallbackFunc(3, spaceDelegate);
                // The back-button delegate carries this sub-bar itself, so the shared
                // OnClickSBSubBackButton knows which bar to hide.
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickSBSubBackButton");
                eventDelegate.parameters[0].value = this._switchButtonFurniture;
                this._switchButtonFurniture.SetCallbackFuncBackButton(eventDelegate);
                this._switchButtonFurniture.defaultActiveIndex = 0;
            }
            // Selecting the first tab's list keeps the grid in step with defaultActiveIndex 0 set
            // above.
            this.OnClickSwitchButton(this._roomItemIdFurnitureDesk);
            this._switchButtonFurniture.SetActive(true);
            this._switchButtonFurniture.Init(RoomSwitchButton.eButtonChildType.TEXT);
            this._switchButtonMain.SetActive(false);
        }

        /// <summary>
        /// Follows the furniture handler but uses the three-tab prefab and the electric, sundries
        /// and hobby lists; the electric list is selected on open.
        /// </summary>
        private void OnClickSBMainSundies()
        {
            if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseCategoryButton())
            {
                return;
            }
            if (this._switchButtonSundries == null)
            {
                this._switchButtonSundries = this.CreatePrefab(this._prefabSwitchButtonSub3, this._parentSwitchButton, RoomPopupStorehouse.POS_X_SWITCHBUTTON, RoomPopupStorehouse.POS_Y_SWITCHBUTTON).GetComponent<RoomSwitchButton>();
                string[] texts = RoomSwitchButtonData.subSundiesText;
                for (int i = 0; i < texts.Length; i++)
                {
                    this._switchButtonSundries.SetText(i, texts[i]);
                }
                EventDelegate electricDelegate = new EventDelegate(this, "OnClickSwitchButton");
                electricDelegate.parameters[0].value = this._roomItemIdSundriesElectric;
                this._switchButtonSundries.SetCallbackFunc(0, electricDelegate);
                EventDelegate sundriesDelegate = new EventDelegate(this, "OnClickSwitchButton");
                sundriesDelegate.parameters[0].value = this._roomItemIdSundriesSundries;
                this._switchButtonSundries.SetCallbackFunc(1, sundriesDelegate);
                EventDelegate hobbyDelegate = new EventDelegate(this, "OnClickSwitchButton");
                hobbyDelegate.parameters[0].value = this._roomItemIdSundriesHobby;
                this._switchButtonSundries.SetCallbackFunc(2, hobbyDelegate);
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickSBSubBackButton");
                eventDelegate.parameters[0].value = this._switchButtonSundries;
                this._switchButtonSundries.SetCallbackFuncBackButton(eventDelegate);
                this._switchButtonSundries.defaultActiveIndex = 0;
            }
            this.OnClickSwitchButton(this._roomItemIdSundriesElectric);
            this._switchButtonSundries.SetActive(true);
            this._switchButtonSundries.Init(RoomSwitchButton.eButtonChildType.TEXT);
            this._switchButtonMain.SetActive(false);
        }

        /// <summary>
        /// Follows the same pattern with the three-tab prefab and the wall, rug and partition
        /// lists; the wall list is selected on open.
        /// </summary>
        private void OnClickSBMainDecoration()
        {
            if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseCategoryButton())
            {
                return;
            }
            if (this._switchButtonDecoration == null)
            {
                this._switchButtonDecoration = RoomUtil.CreatePrefab(this._prefabSwitchButtonSub3, this._parentSwitchButton, RoomPopupStorehouse.POS_X_SWITCHBUTTON, RoomPopupStorehouse.POS_Y_SWITCHBUTTON).GetComponent<RoomSwitchButton>();
                string[] texts = RoomSwitchButtonData.subDecorationText;
                for (int i = 0; i < texts.Length; i++)
                {
                    this._switchButtonDecoration.SetText(i, texts[i]);
                }
                EventDelegate wallDelegate = new EventDelegate(this, "OnClickSwitchButton");
                wallDelegate.parameters[0].value = this._roomItemIdDecorationWall;
                this._switchButtonDecoration.SetCallbackFunc(0, wallDelegate);
                EventDelegate rugDelegate = new EventDelegate(this, "OnClickSwitchButton");
                rugDelegate.parameters[0].value = this._roomItemIdDecorationRug;
                this._switchButtonDecoration.SetCallbackFunc(1, rugDelegate);
                EventDelegate partitionDelegate = new EventDelegate(this, "OnClickSwitchButton");
                partitionDelegate.parameters[0].value = this._roomItemIdDecorationPartition;
                this._switchButtonDecoration.SetCallbackFunc(2, partitionDelegate);
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickSBSubBackButton");
                eventDelegate.parameters[0].value = this._switchButtonDecoration;
                this._switchButtonDecoration.SetCallbackFuncBackButton(eventDelegate);
                this._switchButtonDecoration.defaultActiveIndex = 0;
            }
            this.OnClickSwitchButton(this._roomItemIdDecorationWall);
            this._switchButtonDecoration.SetActive(true);
            this._switchButtonDecoration.Init(RoomSwitchButton.eButtonChildType.TEXT);
            this._switchButtonMain.SetActive(false);
        }

        /// <summary>
        /// Floor is tab 0 and is chosen on open, wall is tab 1 and background is tab 2.
        /// CalcPossessionData fills these lists from categories 901, 902 and 903.
        /// </summary>
        private void OnClickSBMainTheme()
        {
            if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseCategoryButton())
            {
                return;
            }
            if (this._switchButtonTheme == null)
            {
                this._switchButtonTheme = this.CreatePrefab(this._prefabSwitchButtonSub3, this._parentSwitchButton, RoomPopupStorehouse.POS_X_SWITCHBUTTON, RoomPopupStorehouse.POS_Y_SWITCHBUTTON).GetComponent<RoomSwitchButton>();
                string[] texts = RoomSwitchButtonData.subThemeText;
                for (int i = 0; i < texts.Length; i++)
                {
                    this._switchButtonTheme.SetText(i, texts[i]);
                }
                EventDelegate floorDelegate = new EventDelegate(this, "OnClickSwitchButton");
                floorDelegate.parameters[0].value = this._roomItemIdThemeFloor;
                this._switchButtonTheme.SetCallbackFunc(0, floorDelegate);
                EventDelegate wallDelegate = new EventDelegate(this, "OnClickSwitchButton");
                wallDelegate.parameters[0].value = this._roomItemIdThemeWall;
                this._switchButtonTheme.SetCallbackFunc(1, wallDelegate);
                EventDelegate backGroundDelegate = new EventDelegate(this, "OnClickSwitchButton");
                backGroundDelegate.parameters[0].value = this._roomItemIdThemeBackGround;
                this._switchButtonTheme.SetCallbackFunc(2, backGroundDelegate);
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickSBSubBackButton");
                eventDelegate.parameters[0].value = this._switchButtonTheme;
                this._switchButtonTheme.SetCallbackFuncBackButton(eventDelegate);
                this._switchButtonTheme.defaultActiveIndex = 0;
            }
            this.OnClickSwitchButton(this._roomItemIdThemeFloor);
            this._switchButtonTheme.SetActive(true);
            this._switchButtonTheme.Init(RoomSwitchButton.eButtonChildType.TEXT);
            this._switchButtonMain.SetActive(false);
        }

        /// <summary>
        /// Brings back the main icon bar in icon mode, hides the sub-bar passed in through the
        /// delegate parameter and switches the grid back to all items.
        /// </summary>
        private void OnClickSBSubBackButton(RoomSwitchButton rsb)
        {
            if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseBackButton())
            {
                return;
            }
            this._switchButtonMain.SetActive(true);
            this._switchButtonMain.Init(RoomSwitchButton.eButtonChildType.ICON);
            rsb.SetActive(false);
            this.OnClickSwitchButton(this._roomItemIdAll);
        }

        /// <summary>
        /// Points the selection at the mode's full list, sets the wrap item size to the 240 row
        /// pitch and installs the line callback. The callback is assigned rather than added, so
        /// repeated calls leave a single handler.
        /// </summary>
        private void InitScrollview()
        {
            if (this._popupType == RoomPopupStorehouse.ePopupType.STOREHOUSE)
            {
                this._selectRoomItemIdList = this._roomItemIdAll;
            }
            else
            {
                this._selectRoomItemIdList = this._idolGiftIdAll;
            }
            int itemRowMax;
            int roomItemNumber = this.GetRoomItemNumber(this._selectRoomItemIdList);
            if (roomItemNumber != 0)
            {
                itemRowMax = (int)Mathf.Floor((float)((roomItemNumber - 1) / 4)) + 1;
            }
            else
            {
                itemRowMax = 0;
            }
            // 240 equals PLATE_HEIGHT 232 plus PLATE_OFFSET 8, the same pitch used for panel y
            // positions.
            this._wrapContent.itemSize = 240;
            this.SetScrollview(itemRowMax);
            this._wrapContent.onInitializeItem = delegate(GameObject obj, int inIndex, int realIndex)
            {
                // With minIndex negative and maxIndex 0, realIndex runs 0, -1, -2 and so on down
                // the list; negating it gives the zero-based row number that SetData expects.
                this.SetData(obj, inIndex, realIndex * -1);
            };
        }

        /// <summary>
        /// Sets the wrap bounds to rows 0 down to -(maxLineNum - 1), toggles the empty label and
        /// resizes the pool of line objects to the smaller of maxLineNum and 3. With more rows than
        /// that, the wrap content recycles the three lines. Example: 14 entries give 4 rows,
        /// minIndex -3 and a pool of 3; 5 entries give 2 rows, so a pool of 3 loses its last line.
        /// </summary>
        private void SetScrollview(int maxLineNum)
        {
            this._wrapContent.maxIndex = 0;
            if (maxLineNum == 0)
            {
                this._wrapContent.minIndex = 0;
                this._labelNoItem.gameObject.SetActive(true);
            }
            else
            {
                this._wrapContent.minIndex = -1 * (maxLineNum - 1);
                this._labelNoItem.gameObject.SetActive(false);
            }
            int count = this._roomItemPanels.Count;
            // Shrink path, taken only when fewer than three rows are needed. With 0 rows the bound
            // i > -1 removes every panel, and the reposition step is skipped.
            if (maxLineNum < 3 && count > maxLineNum)
            {
                for (int i = count - 1; i > maxLineNum - 1; i--)
                {
                    this._roomItemPanels[i].gameObject.transform.parent = null;
                    UnityEngine.Object.Destroy(this._roomItemPanels[i]);
                    this._roomItemPanels.RemoveAt(i);
                }
                if (this._roomItemPanels.Count != 0)
                {
                    this.ResetRoomItemPanelsPosition();
                }
            }
            else if (maxLineNum > count && 3 > count)
            {
                // Grow path: adds lines until the pool reaches maxLineNum, capped at three. Each
                // new line is placed at y = -240 × its index and initialised with the current
                // popup type, which is why Init throws the pool away when the type changes.
                int addNum;
                if (maxLineNum >= 3)
                {
                    addNum = 3 - count;
                }
                else
                {
                    addNum = maxLineNum - count;
                }
                for (int j = 0; j < addNum; j++)
                {
                    GameObject gameObject = this.CreatePrefab(this._prefabRoomItemPanelLines, this._wrapContent.gameObject, 0f, (count + j) * -240);
                    this._roomItemPanels.Add(gameObject);
                    gameObject.GetComponent<RoomItemPanelsLine>().Init(this._popupType);
                }
                this.ResetRoomItemPanelsPosition();
            }
            else if (maxLineNum != 0)
            {
                // The pool already has the right size, so only the positions are realigned after
                // any scrolling.
                this.ResetRoomItemPanelsPosition();
            }
            // Runs on every path so the wrap content, scroll bar and scroll position all pick up
            // the new bounds.
            this.ResetScrollView();
        }

        /// <summary>
        /// Lays the panels out top-down at y = 0, -240, -480, copying x and z from the first panel
        /// to all of them, so the pool forms a single column in index order.
        /// </summary>
        private void ResetRoomItemPanelsPosition()
        {
            int count = this._roomItemPanels.Count;
            if (count == 0)
            {
                return;
            }
            Vector3 localPosition = this._roomItemPanels[0].transform.localPosition;
            for (int i = 0; i < count; i++)
            {
                localPosition.y = i * -240;
                this._roomItemPanels[i].transform.localPosition = localPosition;
            }
        }

        /// <summary>
        /// Turns the view and bar widgets on, re-initialises the wrap scroll bar, re-sorts the
        /// wrapped lines by scroll movement and resets the scroll position. After that, scrolling
        /// stays on only when more than one line panel exists; with 0 or 1 panel the view and both
        /// bar widgets end disabled.
        /// </summary>
        private void ResetScrollView()
        {
            this._scrollView.enabled = true;
            this._scrollBar.foregroundWidget.enabled = true;
            this._scrollBar.backgroundWidget.enabled = true;
            this._wrapScrollBar.Init();
            this._wrapContent.SortBasedOnScrollMovement();
            this._scrollView.ResetPosition();
            int count = this._roomItemPanels.Count;
            if (count > 1)
            {
                this._scrollView.enabled = true;
                this._scrollBar.foregroundWidget.enabled = true;
                this._scrollBar.backgroundWidget.enabled = true;
            }
            else
            {
                this._scrollView.enabled = false;
                this._scrollBar.foregroundWidget.enabled = false;
                this._scrollBar.backgroundWidget.enabled = false;
            }
        }

        /// <summary>
        /// Fills the line panel at pool index inIndex with entries 4 × realIndex to 4 × realIndex +
        /// 3 of the selected dictionary. Entries are counted as (key, inner key) pairs in the
        /// dictionaries' enumeration order. A full line uses the four-slot field buffers, a partial
        /// last line gets fresh arrays sized to the remainder, and a line past the end is cleared
        /// with NONE.
        /// </summary>
        private void SetData(GameObject obj, int inIndex, int realIndex)
        {
            int roomItemNumber = this.GetRoomItemNumber(this._selectRoomItemIdList);
            // Example: with 10 entries and realIndex 2, 10 < 12 and restNum is 2, so the first 8
            // pairs are skipped and two are copied. With realIndex 3, restNum is -2 and the panel
            // is cleared.
            if (roomItemNumber < 4 * realIndex + 4)
            {
                int restNum = roomItemNumber - 4 * realIndex;
                if (restNum > 0)
                {
                    switch (this._popupType)
                    {
                        case RoomPopupStorehouse.ePopupType.STOREHOUSE:
                            {
                                int[] itemIds = new int[restNum];
                                int[] levels = new int[restNum];
                                int[] possessions = new int[restNum];
                                short[] settingFlags = new short[restNum];
                                int setCount = 0;
                                int skipCount = 0;
                                // Setting flags come from the other-room data only while the
                                // other-room switch is on; inside this branch the popup-type test
                                // always holds. The lookup reads the first entry of each (item,
                                // level) list, and CalcPossessionData only lists pairs whose list
                                // is non-empty.
                                bool isOtherRoom = this._isStorehouseOtherRoomItem && this._popupType != RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE;
                                Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> otherRoomData = RoomSingleton<RoomDataManager>.instance.otherRoomData;
                                foreach (int itemId in this._selectRoomItemIdList.Keys)
                                {
                                    // The outer break can only fire after an inner break, because
                                    // setCount grows only in the inner loop.
                                    if (setCount >= restNum)
                                    {
                                        break;
                                    }
                                    foreach (int level in this._selectRoomItemIdList[itemId].Keys)
                                    {
                                        // skipCount counts the pairs passed over. Once it reaches
                                        // 4 × realIndex, every later pair is copied until the line
                                        // is full.
                                        if (skipCount >= 4 * realIndex)
                                        {
                                            if (setCount >= restNum)
                                            {
                                                break;
                                            }
                                            itemIds[setCount] = itemId;
                                            levels[setCount] = level;
                                            possessions[setCount] = this._selectRoomItemIdList[itemId][level];
                                            if (isOtherRoom)
                                            {
                                                settingFlags[setCount] = otherRoomData[itemId][level][0]._settingFlag;
                                            }
                                            else
                                            {
                                                this._roomItemSettingRoomFlag[setCount] = 0;
                                            }
                                            setCount++;
                                        }
                                        else
                                        {
                                            skipCount++;
                                        }
                                    }
                                }
                                this._roomItemPanels[inIndex].GetComponent<RoomItemPanelsLine>().SetRoomItemDatas(itemIds, possessions, levels, this._popupType, isOtherRoom, settingFlags);
                            }
                            break;
                        case RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE:
                            {
                                // Gift lists are keyed display order → item id → count, so the
                                // outer key goes out as the order and the inner key as the item
                                // id. Setting flags do not apply in this mode.
                                int[] orders = new int[restNum];
                                int[] itemIds = new int[restNum];
                                int[] possessions = new int[restNum];
                                int setCount = 0;
                                int skipCount = 0;
                                foreach (int order in this._selectRoomItemIdList.Keys)
                                {
                                    if (setCount >= restNum)
                                    {
                                        break;
                                    }
                                    foreach (int itemId in this._selectRoomItemIdList[order].Keys)
                                    {
                                        if (skipCount >= 4 * realIndex)
                                        {
                                            if (setCount >= restNum)
                                            {
                                                break;
                                            }
                                            orders[setCount] = order;
                                            itemIds[setCount] = itemId;
                                            possessions[setCount] = this._selectRoomItemIdList[order][itemId];
                                            setCount++;
                                        }
                                        else
                                        {
                                            skipCount++;
                                        }
                                    }
                                }
                                this._roomItemPanels[inIndex].GetComponent<RoomItemPanelsLine>().SetRoomItemDatas(itemIds, possessions, orders, this._popupType, false, null);
                            }
                            break;
                    }
                }
                else
                {
                    this._roomItemPanels[inIndex].GetComponent<RoomItemPanelsLine>().SetRoomItemDatas(null, null, null, RoomPopupStorehouse.ePopupType.NONE, false, null);
                }
            }
            else
            {
                // Full line: exactly four pairs are copied into the reused field arrays of length
                // 4, matching WIDTH_PANEL_NUMBER.
                int setCount = 0;
                int skipCount = 0;
                Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> otherRoomData = RoomSingleton<RoomDataManager>.instance.otherRoomData;
                bool isOtherRoom = this._isStorehouseOtherRoomItem && this._popupType != RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE;
                foreach (int itemId in this._selectRoomItemIdList.Keys)
                {
                    if (setCount >= 4)
                    {
                        break;
                    }
                    foreach (int level in this._selectRoomItemIdList[itemId].Keys)
                    {
                        if (skipCount >= 4 * realIndex)
                        {
                            if (setCount >= 4)
                            {
                                break;
                            }
                            this._roomItemIdData[setCount] = itemId;
                            this._roomItemLevelData[setCount] = level;
                            this._roomItemPossessionData[setCount] = this._selectRoomItemIdList[itemId][level];
                            if (isOtherRoom)
                            {
                                this._roomItemSettingRoomFlag[setCount] = otherRoomData[itemId][level][0]._settingFlag;
                            }
                            else
                            {
                                this._roomItemSettingRoomFlag[setCount] = 0;
                            }
                            setCount++;
                        }
                        else
                        {
                            skipCount++;
                        }
                    }
                }
                // The buffers hold outer key, inner key and count. In storehouse mode these are
                // item id, level and count. In gift mode the outer key is the display order and
                // the inner key the item id, so the gift call passes _roomItemLevelData as ids and
                // _roomItemIdData as orders. A NONE type sends nothing.
                RoomPopupStorehouse.ePopupType popupType = this._popupType;
                if (popupType != RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE)
                {
                    if (popupType == RoomPopupStorehouse.ePopupType.STOREHOUSE)
                    {
                        this._roomItemPanels[inIndex].GetComponent<RoomItemPanelsLine>().SetRoomItemDatas(this._roomItemIdData, this._roomItemPossessionData, this._roomItemLevelData, this._popupType, this._isStorehouseOtherRoomItem, this._roomItemSettingRoomFlag);
                    }
                }
                else
                {
                    this._roomItemPanels[inIndex].GetComponent<RoomItemPanelsLine>().SetRoomItemDatas(this._roomItemLevelData, this._roomItemPossessionData, this._roomItemIdData, this._popupType, false, null);
                }
            }
        }

        /// <summary>
        /// Clears every dictionary in place instead of replacing it, because switch-button
        /// delegates and _selectRoomItemIdList hold references to these instances. New instances
        /// would leave them reading stale data.
        /// </summary>
        private void ResetRoomItemDataList()
        {
            this._roomItemIdAll.Clear();
            this._roomItemIdFurnitureDesk.Clear();
            this._roomItemIdFurnitureChair.Clear();
            this._roomItemIdFurnitureShelf.Clear();
            this._roomItemIdFurnitureSpace.Clear();
            this._roomItemIdSundriesElectric.Clear();
            this._roomItemIdSundriesSundries.Clear();
            this._roomItemIdSundriesHobby.Clear();
            this._roomItemIdDecorationWall.Clear();
            this._roomItemIdDecorationRug.Clear();
            this._roomItemIdDecorationPartition.Clear();
            this._roomItemIdThemeWall.Clear();
            this._roomItemIdThemeFloor.Clear();
            this._roomItemIdThemeBackGround.Clear();
            this._idolGiftIdAll.Clear();
            // _selectRoomItemIdList usually points at one of the dictionaries above, so this clear
            // often repeats one already done.
            this._selectRoomItemIdList.Clear();
        }

        /// <summary>
        /// Rebuilds the dictionaries for the current mode and, in storehouse mode, refreshes both
        /// count labels. Gift mode builds only _idolGiftIdAll and returns without touching the
        /// labels; a NONE type returns with nothing built.
        /// </summary>
        public void CalcPossessionData()
        {
            if (this._popupType != RoomPopupStorehouse.ePopupType.STOREHOUSE)
            {
                if (this._popupType == RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE)
                {
                    // Items are first filtered to the PURE_VALUABLE category and keyed by id;
                    // Dictionary.Add throws if two entries share an id.
                    Dictionary<int, WorkItemData.ItemData> dictionary = new Dictionary<int, WorkItemData.ItemData>();
                    WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
                    foreach (int itemKey in itemData.dictionary.Keys)
                    {
                        if ((MasterItemData.Category)(int)itemData.dictionary[itemKey].GetCategory() == MasterItemData.Category.PURE_VALUABLE)
                        {
                            dictionary.Add((int)itemData.dictionary[itemKey].GetId(), itemData.dictionary[itemKey]);
                        }
                    }
                    List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();
                    foreach (int itemId in dictionary.Keys)
                    {
                        // Only items actually held (num > 0) are listed, each paired with its
                        // master display order.
                        if (dictionary[itemId].num > 0)
                        {
                            MasterItemGivePresent.ItemGivePresent itemGivePresent = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemGivePresent.Get(itemId);
                            KeyValuePair<int, int> pair = new KeyValuePair<int, int>(itemId, (int)itemGivePresent.dispOrder);
                            list.Add(pair);
                        }
                    }
                    // Sorted by ascending display order, then stored as dispOrder → {itemId:
                    // count}. Add throws on a repeated dispOrder, so each held gift item needs its
                    // own order. Example: item 7 (order 3, 2 held) and item 5 (order 1, 4 held)
                    // give {1: {5: 4}, 3: {7: 2}}.
                    list.Sort((KeyValuePair<int, int> x, KeyValuePair<int, int> y) => x.Value.CompareTo(y.Value));
                    foreach (KeyValuePair<int, int> keyValuePair in list)
                    {
                        int key = keyValuePair.Key;
                        int value = keyValuePair.Value;
                        Dictionary<int, int> possession = new Dictionary<int, int>();
                        possession.Add(key, (int)dictionary[key].num);
                        this._idolGiftIdAll.Add(value, possession);
                    }
                }
                return;
            }
            // The other-room switch changes the data source. The count restarts at zero only for
            // the storehouse source, because other-room mode recomputes it from the storehouse
            // data at the end.
            Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> storeHouseData = RoomSingleton<RoomDataManager>.instance.storeHouseData;
            if (this._isStorehouseOtherRoomItem)
            {
                storeHouseData = RoomSingleton<RoomDataManager>.instance.otherRoomData;
            }
            if (!this._isStorehouseOtherRoomItem)
            {
                this._roomItemPossessionNum = 0;
            }
            this._roomItemMaxPossessionNum = RoomSingleton<RoomDataManager>.instance.storeHouseItemMax;
            this._roomItemNowSetNum = 0;
            this._roomItemMaxSetNum = RoomSingleton<RoomDataManager>.instance.setRoomItemMax;
            this._roomItemNowSetNum = RoomSingleton<RoomDataManager>.instance.GetRoomItemCountOfSetRoomItemData();
            // Each item's levels are sorted by level key. Items are then sorted by the master
            // sortNum of their first non-empty level, and an item with no entries sorts as 0.
            // List.Sort is not stable, so items with equal sortNum may come out in either order.
            Dictionary<int, List<KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>>>> sortedByItem = new Dictionary<int, List<KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>>>>();
            foreach (int itemId in storeHouseData.Keys)
            {
                List<KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>>> levelList = new List<KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>>>(storeHouseData[itemId]);
                levelList.Sort((KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>> x, KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>> y) => x.Key.CompareTo(y.Key));
                sortedByItem.Add(itemId, levelList);
            }
            List<KeyValuePair<int, List<KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>>>>> sortedList = new List<KeyValuePair<int, List<KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>>>>>(sortedByItem);
            sortedList.Sort((KeyValuePair<int, List<KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>>>> x, KeyValuePair<int, List<KeyValuePair<int, List<RoomWorkTempItemStoreHouseData>>>> y) =>
            {
                int xSortNum = 0;
                int ySortNum = 0;
                for (int xIndex = 0; xIndex < x.Value.Count; xIndex++)
                {
                    if (x.Value[xIndex].Value.Count > 0)
                    {
                        xSortNum = (int)x.Value[xIndex].Value[0]._masterItem.sortNum;
                        break;
                    }
                }
                for (int yIndex = 0; yIndex < y.Value.Count; yIndex++)
                {
                    if (y.Value[yIndex].Value.Count > 0)
                    {
                        ySortNum = (int)y.Value[yIndex].Value[0]._masterItem.sortNum;
                        break;
                    }
                }
                return xSortNum.CompareTo(ySortNum);
            });
            // Each (item, level) pair that has entries and whose master item passes IsRemove goes
            // into _roomItemIdAll and, by category code, into at most one sub-category list. Codes
            // 101-104, 201-203, 301-303 and 901-903 map to named lists; any other code appears
            // only under all items. Example: category 202 with three entries stores 3 in both
            // _roomItemIdAll and _roomItemIdSundriesSundries.
            int i = 0;
            while (i < sortedList.Count)
            {
                int roomItemId = sortedList[i].Key;
                int j = 0;
                while (j < sortedList[i].Value.Count)
                {
                    int level = sortedList[i].Value[j].Key;
                    int possessionNum = storeHouseData[roomItemId][level].Count;
                    // possessionNum is the number of stored entries for that level; testing it
                    // against 0 also guards the [0] access.
                    if (possessionNum != 0 && storeHouseData[roomItemId][level][0]._masterItem.IsRemove())
                    {
                        if (!this._isStorehouseOtherRoomItem)
                        {
                            this._roomItemPossessionNum += possessionNum;
                        }
                        int category = (int)storeHouseData[roomItemId][level][0]._masterItem.category;
                        this.UpdateRoomItemPossessionNum(this._roomItemIdAll, roomItemId, level, possessionNum);
                        if (101 <= category && category <= 199)
                        {
                            if (category == 101)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdFurnitureDesk, roomItemId, level, possessionNum);
                            }
                            else if (category == 102)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdFurnitureChair, roomItemId, level, possessionNum);
                            }
                            else if (category == 103)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdFurnitureShelf, roomItemId, level, possessionNum);
                            }
                            else if (category == 104)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdFurnitureSpace, roomItemId, level, possessionNum);
                            }
                        }
                        else if (201 <= category && category <= 299)
                        {
                            if (category == 201)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdSundriesElectric, roomItemId, level, possessionNum);
                            }
                            else if (category == 202)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdSundriesSundries, roomItemId, level, possessionNum);
                            }
                            else if (category == 203)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdSundriesHobby, roomItemId, level, possessionNum);
                            }
                        }
                        else if (301 <= category && category <= 399)
                        {
                            if (category == 301)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdDecorationWall, roomItemId, level, possessionNum);
                            }
                            else if (category == 302)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdDecorationRug, roomItemId, level, possessionNum);
                            }
                            else if (category == 303)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdDecorationPartition, roomItemId, level, possessionNum);
                            }
                        }
                        else if (901 <= category && category <= 999)
                        {
                            // The tests in the 900 range come in a different order, but 902 maps
                            // to wall, 901 to floor and 903 to background.
                            if (category == 902)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdThemeWall, roomItemId, level, possessionNum);
                            }
                            else if (category == 901)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdThemeFloor, roomItemId, level, possessionNum);
                            }
                            else if (category == 903)
                            {
                                this.UpdateRoomItemPossessionNum(this._roomItemIdThemeBackGround, roomItemId, level, possessionNum);
                            }
                        }
                    }
                    j++;
                }
                i++;
            }
            // In other-room mode the possession label shows the total of every entry in the
            // storehouse data across all items and levels, without the IsRemove filter used above.
            if (this._isStorehouseOtherRoomItem)
            {
                this._roomItemPossessionNum = 0;
                Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> ownStoreHouseData = RoomSingleton<RoomDataManager>.instance.storeHouseData;
                foreach (int itemId in ownStoreHouseData.Keys)
                {
                    foreach (int itemLevel in ownStoreHouseData[itemId].Keys)
                    {
                        this._roomItemPossessionNum += ownStoreHouseData[itemId][itemLevel].Count;
                    }
                }
            }
            this.SetTextPossessionNumber();
            this.SetTextRoomItemSetData();
        }

        /// <summary>
        /// Counts calls per room item id in _possessionDataList, starting at 1 for a new id.
        /// </summary>
        private void AddDataForItemID(int roomItemID)
        {
            if (this._possessionDataList.ContainsKey(roomItemID))
            {
                this._possessionDataList[roomItemID]++;
            }
            else
            {
                this._possessionDataList[roomItemID] = 1;
            }
        }

        /// <summary>
        /// The Common0080 format string receives the count text and the maximum. When the count
        /// equals the maximum, the count is first wrapped by the Room0114 format. The result is
        /// enclosed in NGUI colour markup that is closed by [-].
        /// </summary>
        private void SetTextPossessionNumber()
        {
            string text = this._roomItemPossessionNum.ToString();
            if (this._roomItemPossessionNum == this._roomItemMaxPossessionNum)
            {
                text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0114), this._roomItemPossessionNum);
            }
            this._labelRoomItemNum.text = "[2D2D2DFF]" + string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), text, this._roomItemMaxPossessionNum) + "[-]";
        }

        /// <summary>
        /// Same format for placed items: the current placed count against setRoomItemMax, both
        /// taken from the values stored by CalcPossessionData.
        /// </summary>
        private void SetTextRoomItemSetData()
        {
            string text = this._roomItemNowSetNum.ToString();
            if (this._roomItemNowSetNum == this._roomItemMaxSetNum)
            {
                text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0114), this._roomItemNowSetNum);
            }
            this._labelNowSetRoomItemNum.text = "[2D2D2DFF]" + string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), text, this._roomItemMaxSetNum) + "[-]";
        }

        /// <summary>
        /// Stores possessionNum for keyRoomItemID and keyLevel, creating the inner dictionary on
        /// first use. A repeated pair overwrites instead of adding, so calls with 2 and then 3
        /// leave 3.
        /// </summary>
        private void UpdateRoomItemPossessionNum(Dictionary<int, Dictionary<int, int>> dictionary, int keyRoomItemID, int keyLevel, int possessionNum)
        {
            if (!dictionary.ContainsKey(keyRoomItemID))
            {
                Dictionary<int, int> levelDictionary = new Dictionary<int, int>();
                levelDictionary.Add(keyLevel, possessionNum);
                dictionary.Add(keyRoomItemID, levelDictionary);
            }
            else if (!dictionary[keyRoomItemID].ContainsKey(keyLevel))
            {
                dictionary[keyRoomItemID].Add(keyLevel, possessionNum);
            }
            else
            {
                dictionary[keyRoomItemID][keyLevel] = possessionNum;
            }
        }

        /// <summary>
        /// Counts (key, inner key) pairs, not quantities: {10: {1: 3, 2: 1}, 11: {1: 5}} gives 3,
        /// the number of grid cells needed.
        /// </summary>
        private int GetRoomItemNumber(Dictionary<int, Dictionary<int, int>> dictionary)
        {
            int total = 0;
            foreach (int key in dictionary.Keys)
            {
                total += dictionary[key].Count;
            }
            return total;
        }

        /// <summary>
        /// Both place handlers set the source flag, rebuild through Reset and then re-enable the
        /// scrolling that Reset leaves off. Nothing happens until the place switch exists, and
        /// Reset creates it only in storehouse mode.
        /// </summary>
        private void OnClickSBPlaceStorehouse()
        {
            if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseCategoryButton())
            {
                return;
            }
            if (this._placeSwitchButton != null)
            {
                this._isStorehouseOtherRoomItem = false;
                this.Reset();
                this._scrollView.enabled = true;
            }
        }

        private void OnClickSBOtherRoom()
        {
            if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseCategoryButton())
            {
                return;
            }
            if (this._placeSwitchButton != null)
            {
                this._isStorehouseOtherRoomItem = true;
                this.Reset();
                this._scrollView.enabled = true;
            }
        }

        /// <summary>
        /// Asks each line panel, in pool order, to apply -1 to the matching item; the first panel
        /// that returns true ends the search. Only the pooled lines, at most three, are checked,
        /// and the dictionaries are left unchanged. itemLv defaults to -1 and is passed through
        /// unchanged.
        /// </summary>
        public void UpdatePossessionNumDec(int itemID, int itemLv = -1)
        {
            int count = this._roomItemPanels.Count;
            for (int i = 0; i < count; i++)
            {
                if (this._roomItemPanels[i].GetComponent<RoomItemPanelsLine>().UpdatePanelWithAddPossession(-1, itemID, itemLv))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// PLATE_HEIGHT plus PLATE_OFFSET is 240, the row pitch written as a literal in
        /// InitScrollview, SetScrollview and ResetRoomItemPanelsPosition.
        /// </summary>
        private const int PLATE_HEIGHT = 232;

        private const int PLATE_OFFSET = 8;

        /// <summary>
        /// Matches the literal 3 that caps the pool of line panels in SetScrollview.
        /// </summary>
        private const int MAX_LINE_NUMBER = 3;

        /// <summary>
        /// Matches the literal 4 used for entries per row and for the length of the four field
        /// buffers.
        /// </summary>
        private const int WIDTH_PANEL_NUMBER = 4;

        /// <summary>
        /// Local position at which each switch-button bar is placed under _parentSwitchButton; the
        /// main and sub-category bars all share it.
        /// </summary>
        private const int POS_X_SWITCHBUTTON = -412;

        private const int POS_Y_SWITCHBUTTON = 190;

        /// <summary>
        /// Matches the count &gt; 1 threshold in ResetScrollView.
        /// </summary>
        private const int NO_SCROLL_NUMBER = 1;

        private const int SWITCH_BUTTON_MAIN_BUTTON_NUM = 5;

        private const int ICON_TAB_ALL = 6;

        private const int ICON_TAB_FURNITURE = 2;

        private const int ICON_TAB_SUNDRIES = 3;

        private const int ICON_TAB_DECORATION = 4;

        private const int ICON_TAB_THEME = 5;

        /// <summary>
        /// -8 is the default view y; DEFAULT_SCROLL_BAR_POS_Y gives the default bar y the same
        /// value.
        /// </summary>
        private const float DEFAULT_SCROLL_VIEW_POS_Y = -8f;

        private const float IDOLGIFT_SCROLL_VIEW_POS_Y = 24f;

        private const float DEFAULT_SCROLL_BAR_POS_Y = -8f;

        /// <summary>
        /// Added to DEFAULT_SCROLL_VIEW_POS_Y to place the gift-mode bar, giving 22.
        /// </summary>
        private const float IDOLGIFT_SCROLL_VIEW_OFFSET_Y = 30f;

        /// <summary>
        /// Storehouse clip height. AdjustScrollViewClip also writes 312 as a literal for the bar
        /// sprites and as the base of the gift-mode height.
        /// </summary>
        private const float DEFAULT_SCROLL_CLIPPING_SIZE_Y = 312f;

        /// <summary>
        /// Gift-mode clip and bar height is 312 + 60 = 372.
        /// </summary>
        private const float IDOLGIFT_SCROLL_CLIPPING_SIZE_OFFSET_Y = 60f;

        [SerializeField]
        private GameObject _parentSwitchButton;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UIScrollBar _scrollBar;

        /// <summary>
        /// Parent of the line panels; its onInitializeItem callback drives SetData.
        /// </summary>
        [SerializeField]
        private UIWrapContent _wrapContent;

        [SerializeField]
        private WrapScrollBar _wrapScrollBar;

        [SerializeField]
        private UILabel _labelRoomItemNum;

        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelNoItem;

        [SerializeField]
        private UILabel _labelNowSetRoomItemNum;

        [SerializeField]
        private GameObject _titleStatusStoreHouse;

        [SerializeField]
        private GameObject _titleStatusIdolGift;

        [SerializeField]
        private UISprite _scrollBarBackgroud;

        [SerializeField]
        private UISprite _scrollBarForeground;

        [SerializeField]
        private GameObject _parentPlaceSwitchButton;

        /// <summary>
        /// The tab bars are created on first need and kept afterwards; null means a bar has not
        /// been built yet.
        /// </summary>
        private RoomSwitchButton _switchButtonMain;

        private RoomSwitchButton _switchButtonFurniture;

        private RoomSwitchButton _switchButtonSundries;

        private RoomSwitchButton _switchButtonDecoration;

        private RoomSwitchButton _switchButtonTheme;

        private RoomSwitchButton _switchButtonIdolGift;

        /// <summary>
        /// Pool of line objects, at most three, in top-down order. Index i sits at y = -240 × i and
        /// is looked up by the wrap content's inIndex.
        /// </summary>
        private List<GameObject> _roomItemPanels = new List<GameObject>();

        [SerializeField]
        private GameObject _prefabSwitchButtonMain5;

        [SerializeField]
        private GameObject _prefabSwitchButtonSub4;

        [SerializeField]
        private GameObject _prefabSwitchButtonSub3;

        [SerializeField]
        private GameObject _prefabRoomItemPanelLines;

        [SerializeField]
        private GameObject _prefabPlaceSwitchButton;

        private SwitchButton _placeSwitchButton;

        /// <summary>
        /// Icon ids for the five main tabs in callback order 0 to 4. The values equal ICON_TAB_ALL,
        /// ICON_TAB_FURNITURE, ICON_TAB_SUNDRIES, ICON_TAB_DECORATION and ICON_TAB_THEME.
        /// </summary>
        private int[] ICON_IDS = new int[]
        {
        6,
        2,
        3,
        4,
        5
        };

        /// <summary>
        /// Possession count shown in the label; in other-room mode it still reflects the storehouse
        /// data.
        /// </summary>
        private int _roomItemPossessionNum;

        private int _roomItemMaxPossessionNum;

        private int _roomItemNowSetNum;

        private int _roomItemMaxSetNum;

        /// <summary>
        /// Four-slot buffers reused by SetData for full lines; the same array instances are handed
        /// to the panel on each call.
        /// </summary>
        private int[] _roomItemIdData = new int[4];

        private int[] _roomItemLevelData = new int[4];

        private int[] _roomItemPossessionData = new int[4];

        private short[] _roomItemSettingRoomFlag = new short[4];

        /// <summary>
        /// Makes CalcPossessionData read otherRoomData instead of storeHouseData and makes SetData
        /// pass setting flags; the place switch toggles it.
        /// </summary>
        private bool _isStorehouseOtherRoomItem;

        private RoomPopupStorehouse.ePopupType _popupType;

        /// <summary>
        /// The storehouse dictionaries are shaped item id → level → number of stored entries, and
        /// each category dictionary holds a subset of _roomItemIdAll.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> _roomItemIdAll = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdFurnitureDesk = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdFurnitureChair = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdFurnitureShelf = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdFurnitureSpace = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdSundriesElectric = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdSundriesSundries = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdSundriesHobby = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdDecorationWall = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdDecorationRug = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdDecorationPartition = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdThemeFloor = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdThemeWall = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, Dictionary<int, int>> _roomItemIdThemeBackGround = new Dictionary<int, Dictionary<int, int>>();

        /// <summary>
        /// Gift dictionary shaped display order → item id → held count, with one item per order.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> _idolGiftIdAll = new Dictionary<int, Dictionary<int, int>>();

        /// <summary>
        /// Usually an alias of one of the dictionaries above, set by InitScrollview and
        /// OnClickSwitchButton; SetData and the row counts read through it.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> _selectRoomItemIdList = new Dictionary<int, Dictionary<int, int>>();

        private Dictionary<int, int> _possessionDataList = new Dictionary<int, int>();

        /// <summary>
        /// Starts as NONE so the first Init always rebuilds the layout and drops any panels.
        /// </summary>
        private RoomPopupStorehouse.ePopupType _oldPopupType = RoomPopupStorehouse.ePopupType.NONE;

        /// <summary>
        /// NONE marks an unset previous type and is also passed to clear a line panel.
        /// </summary>
        public enum ePopupType
        {
            STOREHOUSE,
            GIVEPRESENTWAREHOUSE,
            NONE
        }
    }
}
