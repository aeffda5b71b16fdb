/*
 * Drives a pair of item button panels that alternate: an open that switches closes the panel in
 * use, flips the index to the other panel, fills it and opens it. Callers first stage data into a
 * pending parameter object with SetRoomItemInfo, SetButtonDataList and SetEnableRoomItemButton.
 * One of the private Update methods then copies that data to the panel, records what is now shown
 * in the _now fields and resets the pending object. OpenRoomItemButton shows a placed item's name,
 * level and effect text, while the gift and my-set variants fill fixed text or a set name. Create
 * must run before any other call.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Stage
{
    public class RoomItemButtonManager : SingletonMonoBehaviour<RoomItemButtonManager>
    {
        /// <summary>
        /// Pending content for the next panel fill. Init resets every field after each fill, so
        /// data must be staged again before the next open that needs new content.
        /// </summary>
        private class RoomItemButtonParam
        {
            /// <summary>
            /// Number of button types that get an enable entry, keyed by casting 0 to 17 to the
            /// enum.
            /// </summary>
            private const int BUTTON_TYPE_COUNT = 18;

            public RoomItemButton.eButtonType[] _typeList;

            /// <summary>
            /// Starts with every one of those types enabled; SetEnableRoomItemButton overrides
            /// entries until the next Init.
            /// </summary>
            public Dictionary<RoomItemButton.eButtonType, bool> _enable = new Dictionary<RoomItemButton.eButtonType, bool>();
           
            /// <summary>
            /// -1 marks no item, no level or no selection.
            /// </summary>
            public int _itemID = -1;
            public int _itemLevel = -1;
            public int _itemIndex = -1;

            public RoomItemButtonParam()
            {
                for (int i = 0; i < BUTTON_TYPE_COUNT; ++i)
                {
                    _enable[(RoomItemButton.eButtonType)i] = true;
                }
            }

            /// <summary>
            /// Returns to the constructor's state and also clears the type list, which the Open
            /// methods treat as the sign that new data was staged.
            /// </summary>
            public void Init()
            {
                _typeList = null;
                for (int i = 0; i < BUTTON_TYPE_COUNT; ++i)
                {
                    _enable[(RoomItemButton.eButtonType)i] = true;
                }
                _itemID = -1;
                _itemLevel = -1;
                _itemIndex = -1;
            }
        }

        [SerializeField]
        private RoomItemButton[] _roomItemButton;

        private MasterRoomItemDetail _masterRoomItemDetail;

        /// <summary>
        /// Indices into the two-panel array; they start at 1 and 0, so the first open uses panel 0,
        /// and each switch makes the current panel the old one.
        /// </summary>
        private int _oldUseIdx = 1;
        private int _nowUseIdx;

        private RoomItemButtonParam _itemButtonParam = new RoomItemButtonParam();

        /// <summary>
        /// What the current panel shows. These values let OpenRoomItemButton skip refreshes that
        /// change nothing and restore content when it switches panels without new staged data; the
        /// type list is compared by reference.
        /// </summary>
        private RoomItemButton.eButtonType[] _nowTypeList = null;
        private int _nowItemID = -1;
        private int _nowItemLevel = -1;
        private int _nowItemIndex = -1;

        public void Create()
        {
            // Closes both panels and caches the item detail table that UpdateRoomItemButton reads.
            _roomItemButton[0].Close(true);
            _roomItemButton[1].Close(true);
            MasterDataManager mgr = MasterDataManager.instance;
            _masterRoomItemDetail = mgr.masterRoomItemDetail;
        }


        //アイテムを追加する場合、都度データを入れてやる
        public void SetRoomItemInfo(int roomItemId, int level
                                        , int itemIndex = -1 //選択中のアイテムのインデックス（未選択なら負数）
                                        )
        {
            // Only staged here; nothing is shown until an Open call.
            _itemButtonParam._itemID = roomItemId;
            _itemButtonParam._itemLevel = level;
            _itemButtonParam._itemIndex = itemIndex;

        }

        //使うボタンのリスト
        public void SetButtonDataList(RoomItemButton.eButtonType[] buttonTypeList)
        {
            _itemButtonParam._typeList = buttonTypeList;
        }

        /// <summary>
        /// Registered on both panels, so the delegate fires whichever panel is showing.
        /// </summary>
        public void SetCallbackFuncForButton(RoomItemButton.eButtonType buttonType, EventDelegate eventDelegate)
        {
            for (int i = 0; i < _roomItemButton.Length; ++i)
            {
                _roomItemButton[i].SetCallbackFuncForButton(buttonType, eventDelegate);
            }
        }


        /// <summary>
        /// Two paths. If the current panel is open, it closes, the index flips, and the other panel
        /// is filled from staged data or, if none was staged, from the _now fields; enable flags
        /// are not restored and come from the pending object. If the current panel is closed, it is
        /// refilled only when staged data differs from what it shows, and with nothing staged it
        /// reopens with its previous content.
        /// </summary>
        public void OpenRoomItemButton()
        {
            if (_roomItemButton[_nowUseIdx].activeFlag)
            { // 開いていた場合
                _roomItemButton[_nowUseIdx].Close(false);
                _oldUseIdx = _nowUseIdx;
                this._nowUseIdx = (_nowUseIdx == 0) ? 1 : 0;
                if (_itemButtonParam._typeList == null)
                {
                    _itemButtonParam._typeList = _nowTypeList;
                    _itemButtonParam._itemID = _nowItemID;
                    _itemButtonParam._itemLevel = _nowItemLevel;
                    _itemButtonParam._itemIndex = _nowItemIndex;
                }
                UpdateRoomItemButton();

            }

            // After a switch, the fill has already reset the pending list to null, so this check
            // only acts when the panel was not open.
            if (_itemButtonParam._typeList != null)
            {
                if (   _nowTypeList != _itemButtonParam._typeList
                    || _nowItemID != _itemButtonParam._itemID
                    || _nowItemIndex != _itemButtonParam._itemIndex
                    || _nowItemLevel != _itemButtonParam._itemLevel)
                {
                    UpdateRoomItemButton();
                }
            }
            _roomItemButton[_nowUseIdx].Open();
        }


        /// <summary>
        /// Always switches panels, even when the current one is closed, and needs a staged type
        /// list.
        /// </summary>
        public void OpenGivePresentButton()
        {
            _roomItemButton[_nowUseIdx].Close(false);
            _oldUseIdx = _nowUseIdx;
            this._nowUseIdx = (_nowUseIdx == 0) ? 1 : 0;
            UpdateRoomItemButtonForGivePresent();
            _roomItemButton[_nowUseIdx].Open();
        }

        /// <summary>
        /// Same switch as OpenGivePresentButton; shortage and cantReceipt choose the extra notice
        /// labels.
        /// </summary>
        public void OpenMysetButton(bool shortage, bool cantReceipt)
        {
            _roomItemButton[_nowUseIdx].Close(false);
            _oldUseIdx = _nowUseIdx;
            this._nowUseIdx = (_nowUseIdx == 0) ? 1 : 0;
            UpdateRoomItemButtonForMyset(shortage, cantReceipt);
            _roomItemButton[_nowUseIdx].Open();
        }

        /// <summary>
        /// Closes one panel only, checking the previous panel first.
        /// </summary>
        public void CloseRoomItemButton()
        {
            if (_roomItemButton[_oldUseIdx].activeFlag)
            {
                _roomItemButton[_oldUseIdx].Close(false);
            }
            else if (_roomItemButton[_nowUseIdx].activeFlag)
            {
                _roomItemButton[_nowUseIdx].Close(false);
            }
        }


        /// <summary>
        /// Unlike CloseRoomItemButton, checks both panels and closes each one that is active.
        /// </summary>
        public void CloseRoomItemButtonAll()
        {
            if (_roomItemButton[_oldUseIdx].activeFlag)
            {
                _roomItemButton[_oldUseIdx].Close(false);
            }
            if (_roomItemButton[_nowUseIdx].activeFlag)
            {
                _roomItemButton[_nowUseIdx].Close(false);
            }
        }

        /// <summary>
        /// Reports the finish flag of the same panel CloseRoomItemButton would close, and false
        /// when neither panel is active.
        /// </summary>
        public bool canCloseRoomItemButton()
        {
            if (_roomItemButton[_oldUseIdx].activeFlag)
            {
                return _roomItemButton[_oldUseIdx].finishOpneFlag;
            }
            else if (_roomItemButton[_nowUseIdx].activeFlag)
            {
                return _roomItemButton[_nowUseIdx].finishOpneFlag;
            }
            return false;
        }

        /// <summary>
        /// Looks only at the current panel.
        /// </summary>
        public bool IsActiveItemButton()
        {
            return _roomItemButton[_nowUseIdx].activeFlag;
        }

        /// <summary>
        /// Applied to the shown panel at once and also staged, so the next fill keeps it; the
        /// staged value lasts until that fill calls Init.
        /// </summary>
        public void SetEnableRoomItemButton(RoomItemButton.eButtonType buttonType,bool enableFlag)
        {
            _itemButtonParam._enable[buttonType] = enableFlag;
            _roomItemButton[_nowUseIdx].SetEnable(buttonType, enableFlag);
        }

        /// <summary>
        /// Records only the type list and ID as current; index and level keep their earlier values.
        /// Hides the top and extra labels and puts the gift text in the bottom label.
        /// </summary>
        private void UpdateRoomItemButtonForGivePresent()
        {
            _nowTypeList = _itemButtonParam._typeList;
            _nowItemID = _itemButtonParam._itemID;
            _roomItemButton[_nowUseIdx].SetButtonDataList(_itemButtonParam._typeList);

            // Each listed type gets the enable flag staged for it.
            for (int i = 0; i < _itemButtonParam._typeList.Length; ++i)
            {
                _roomItemButton[_nowUseIdx].SetEnable(_itemButtonParam._typeList[i], _itemButtonParam._enable[_itemButtonParam._typeList[i]]);
            }
            //親情報
            string giftTextKey = MasterDataManager.instance.GetStaticText( StaticText.TextId.Room0120);//ギフト
            _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.TOP, false);
            _roomItemButton[_nowUseIdx].SetTextForLabel(RoomItemButton.eLabelPosition.BOTTOM, giftTextKey, RoomItemButton.eTextType.ROOM_ITEM_NAME, string.Empty);
            _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.EXTRA1, false);
            _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.EXTRA2, false);
            _itemButtonParam.Init();
        }

        private void UpdateRoomItemButtonForMyset(bool shortage, bool cantReceipt)
        {
            _nowTypeList = _itemButtonParam._typeList;
            _nowItemID = _itemButtonParam._itemID;
            _roomItemButton[_nowUseIdx].SetButtonDataList(_itemButtonParam._typeList);

            for (int i = 0; i < _itemButtonParam._typeList.Length; ++i)
            {
                _roomItemButton[_nowUseIdx].SetEnable(_itemButtonParam._typeList[i], _itemButtonParam._enable[_itemButtonParam._typeList[i]]);
            }
            //親情報
			string mysetName = RoomDataManager.instance.mySetData[RoomController.instance.mysetSeledctId].mysetName;
            //不足数と受取り不足数を下の連絡用に入れてやる（優先はマイセットの名前）
            {
                // failCount counts the notices written so far, so the receipt notice goes to
                // EXTRA1 when it is alone and to EXTRA2 when it follows the shortage notice.
                int failCount = 0;
                if(shortage)
                {
                    _roomItemButton[_nowUseIdx].SetTextForLabel(RoomItemButton.eLabelPosition.EXTRA1, MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0206), RoomItemButton.eTextType.ROOM_ITEM_NAME, string.Empty);
                    failCount++;
                }
                if(cantReceipt)
                {
                    //受取不足数ラベル
                    if (failCount == 0)
                    {
                        _roomItemButton[_nowUseIdx].SetTextForLabel(RoomItemButton.eLabelPosition.EXTRA1, MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0210), RoomItemButton.eTextType.ROOM_ITEM_NAME, string.Empty);
                    }
                    else
                    {
                        _roomItemButton[_nowUseIdx].SetTextForLabel(RoomItemButton.eLabelPosition.EXTRA2, MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0210), RoomItemButton.eTextType.ROOM_ITEM_NAME, string.Empty);
                    }
                    failCount++;
                }

                // Hides the unused extra labels: 0 hides both, 1 hides EXTRA2, and 2 leaves both
                // visible. For example, shortage false and cantReceipt true writes the receipt
                // text to EXTRA1 and hides EXTRA2.
                switch(failCount)
                {
                    case 0:
                        _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.EXTRA1, false);
                        _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.EXTRA2, false);
                        break;
                    case 1:
                        _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.EXTRA2, false);
                        break;
                }
                // The bottom label gets the name of the set selected in RoomController, looked up
                // in RoomDataManager's set data.
                _roomItemButton[_nowUseIdx].SetTextForLabel(RoomItemButton.eLabelPosition.BOTTOM, mysetName, RoomItemButton.eTextType.ROOM_ITEM_NAME, string.Empty);
            }
            _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.TOP, false);
            _itemButtonParam.Init();
        }

        
        /// <summary>
        /// Copies all four staged values to the _now fields before filling, so the comparison and
        /// restore in OpenRoomItemButton see exactly what is shown.
        /// </summary>
        private void UpdateRoomItemButton()
        {
            _nowTypeList = _itemButtonParam._typeList;
            _nowItemID = _itemButtonParam._itemID;
            _nowItemIndex = _itemButtonParam._itemIndex;
            _nowItemLevel = _itemButtonParam._itemLevel;
            _roomItemButton[_nowUseIdx].SetButtonDataList(_itemButtonParam._typeList);

            for (int i = 0; i < _itemButtonParam._typeList.Length; ++i)
            {
                _roomItemButton[_nowUseIdx].SetEnable(_itemButtonParam._typeList[i], _itemButtonParam._enable[_itemButtonParam._typeList[i]]);
            }
            //親情報
            MasterRoomItem.RoomItem masterRoomItemCommon = RoomUtil.GetRoomItemConsiderationChangeItem(_itemButtonParam._itemID);
            MasterRoomItemDetail.RoomItemDetail masterDate = _masterRoomItemDetail.GetDataFromIdLevel(_itemButtonParam._itemID, _itemButtonParam._itemLevel);
            // The effect ID comes from the item's first effect field.
            int efectId = (int)masterRoomItemCommon.effectID1;
            MasterRoomEffect.RoomEffect roomEffectMasterDat = MasterDataManager.instance.masterRoomEffect.Get(efectId);
            string itemname = (string)masterRoomItemCommon.name;
            // The || short-circuits, so the effect record is not consulted when the ID is 0.
            // Without a drawable effect, only the name appears, in the bottom label.
            if (efectId == 0 || !roomEffectMasterDat.CheckDraw((int)masterRoomItemCommon.id))
            {
                _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.TOP, false);
                _roomItemButton[_nowUseIdx].SetTextForLabel(RoomItemButton.eLabelPosition.BOTTOM, itemname, RoomItemButton.eTextType.ROOM_ITEM_NAME, string.Empty);
            }
            else
            {
                // The level comes from the detail entry for the item's ID and level, and it is
                // blanked for items whose IsLevel is false.
                int level = masterDate.level;
                string levelContent = level.ToString();
                if (!masterRoomItemCommon.IsLevel())
                {
                    levelContent = string.Empty;
                }
                // The top label shows the name with the level, and the bottom label shows the
                // effect text with the item index passed along.
                string effectContent = RoomUtil.GetTextRoomEffect(efectId, _itemButtonParam._itemID, _itemButtonParam._itemLevel);
                _roomItemButton[_nowUseIdx].SetTextForLabel(RoomItemButton.eLabelPosition.TOP, itemname, RoomItemButton.eTextType.ROOM_ITEM_NAME, levelContent);
                _roomItemButton[_nowUseIdx].SetTextForLabel(RoomItemButton.eLabelPosition.BOTTOM, effectContent, RoomItemButton.eTextType.ROOM_ITEM_EFFECT, string.Empty, _itemButtonParam._itemIndex);
            }
            // Only the my-set fill uses the extra labels, so they are hidden here.
            _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.EXTRA1, false);
            _roomItemButton[_nowUseIdx].SetActiveForLabel(RoomItemButton.eLabelPosition.EXTRA2, false);

            // Clears the staged data, so a later open refreshes only if new data is staged.
            _itemButtonParam.Init();
        }

    }
}
