/*
 * Runs a popup for a batch request. It fills its labels from master static text and reads three
 * on/off toggles from a CheckButton on the same GameObject. Through CallbackOnOffButton it reports
 * whenever "at least one toggle is on" changes. Init has to run first: it fills the labels, caches
 * the CheckButton and registers InitCheckButton as that button's init delegate. InitCheckButton
 * sets the starting toggle pattern and reports true, after which Update polls each frame and calls
 * the callback only on a change. SetPossessionData writes the placed and stored counters, and
 * OnClickExpandButton picks one of three storehouse popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    //=========================================================================
    /* --------------------------------------------- */
    /// <summary>
    /// RoomPopupAllReceipt.cs
    /// 一括施設管理依頼
    /// </summary>
    /* --------------------------------------------- */
    public class RoomPopupAllReceipt : MonoBehaviour
    {
        //-----------------------------------------------------

        public enum eReceiptConfigType
        {
            /// <summary>
            /// The enum values double as indices into the CheckButton's on/off list: floor 0, wall
            /// 1, effect 2. Reordering them changes which toggle each IsChoice method reads and
            /// which starting rule InitCheckButton applies.
            /// </summary>
            CHOICE_FLOOR_ITEM,
            CHOICE_WALL_ITEM,
            CHOICE_EFFECT_ITEM,
        }

        /// <summary>
        /// Receives true when at least one toggle is on and false when all are off, as computed by
        /// IsAnyCheckButtonON.
        /// </summary>
        public delegate void CallbackOnOffButtonFunc(bool flag);

        //-----------------------------------------------------

        public const float POPUP_HEIGHT_ALL_RECEIPT = 560f;

        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelDescription;

        [SerializeField]
        private UILabel[] _labelConfig;

        [SerializeField]
        private UILabel[] _labelCaution;

        [SerializeField]
        private UILabel _labelItemNum;

        [SerializeField]
        private UILabel _labelStoreItemNum;

        private CheckButton _checkButton;

        /// <summary>
        /// Holds the last state passed to the callback. Update compares it with the live toggle
        /// state, so a report happens only when the two differ.
        /// </summary>
        private bool _isYesButtonOn = false;

        public CallbackOnOffButtonFunc CallbackOnOffButton;

        //-----------------------------------------------------

        public void Init()
        {
            InitLabel();

            // The CheckButton must sit on this same GameObject. Every later toggle query goes
            // through this cached reference.
            _checkButton = this.gameObject.GetComponent<CheckButton>();
            // The delegate is bound by method name, so renaming InitCheckButton silently unhooks
            // it.
            _checkButton.AddInitDelegate(new EventDelegate(this, "InitCheckButton"));
        }

        private void Update()
        {
            // While no callback is set, polling is skipped and _isYesButtonOn is not updated. Once
            // a callback is assigned, the first mismatch fires at once.
            if (CallbackOnOffButton == null)
                return;

            if (_isYesButtonOn != IsAnyCheckButtonON())
            {
                // The two values differ here, so negating the stored flag is the same as copying
                // the new state.
                _isYesButtonOn = !_isYesButtonOn;
                CallbackOnOffButton(_isYesButtonOn);
            }
        }

        //-----------------------------------------------------

        /// <summary>
        /// ラベル設定.
        /// </summary>
        private void InitLabel()
        {
            MasterDataManager instanceMasterData = MasterDataManager.instance;
            _labelTitle.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0164);
            _labelDescription.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0165);
            // Each label array needs at least three entries, one per toggle row, because indices 0
            // to 2 are written unconditionally.
            _labelConfig[0].text = instanceMasterData.GetStaticText(StaticText.TextId.Room0166);
            _labelConfig[1].text = instanceMasterData.GetStaticText(StaticText.TextId.Room0167);
            _labelConfig[2].text = instanceMasterData.GetStaticText(StaticText.TextId.Room0168);
            _labelCaution[0].text = instanceMasterData.GetStaticText(StaticText.TextId.Room0169);
            _labelCaution[1].text = instanceMasterData.GetStaticText(StaticText.TextId.Room0170);
            _labelCaution[2].text = instanceMasterData.GetStaticText(StaticText.TextId.Room0171);
        }

        public void InitCheckButton()
        {
            if (_checkButton != null)
            {
                // The list is fetched again on every pass and for the count, so it is always read
                // live from the CheckButton.
                for(int i = 0; i < _checkButton.GetButtonOnOffList().Count; ++i)
                {
                    switch(i)
                    {
                        case 0:
                        case 1:
                            // Toggles 0 and 1 are left alone when already on. SetButtonOnOff is
                            // called for them only when they are off.
                            if (_checkButton.GetButtonOnOffList()[i])
                                continue;
                            break;

                        case 2:
                            // Toggle 2 follows the opposite rule: SetButtonOnOff is called only
                            // when it is on.
                            if (!_checkButton.GetButtonOnOffList()[i])
                                continue;
                            break;

                        default:
                            // Any index beyond 2 is never passed to SetButtonOnOff.
                            continue;
                    }

                    _checkButton.SetButtonOnOff(i);
                }

                // The stored state is forced to true without reading the toggles, and the callback
                // is told true right away.
                _isYesButtonOn = true;

                CallbackOnOffButton(_isYesButtonOn);
            }
        }

        public bool IsChoiceFloorItem()
        {
            return GetCheckButtonFlag(eReceiptConfigType.CHOICE_FLOOR_ITEM);
        }

        public bool IsChoiceWallItem()
        {
            return GetCheckButtonFlag(eReceiptConfigType.CHOICE_WALL_ITEM);
        }

        public bool IsChoiceEffectItem()
        {
            return GetCheckButtonFlag(eReceiptConfigType.CHOICE_EFFECT_ITEM);
        }

        private bool GetCheckButtonFlag(eReceiptConfigType type)
        {
            // A list shorter than the enum index gives false instead of throwing. For example,
            // with only two toggles, IsChoiceEffectItem (index 2) returns false.
            if (_checkButton.GetButtonOnOffList().Count <= (int)type)
                return false;

            return _checkButton.GetButtonOnOffList()[(int)type];
        }

        private bool IsAnyCheckButtonON()
        {
            // Stops at the first toggle that is on. An empty list returns false.
            for(int i = 0, max = _checkButton.GetButtonOnOffList().Count; i < max; ++i)
            {
                if (_checkButton.GetButtonOnOffList()[i])
                    return true;
            }

            return false;
        }


        //------------------------------------------------------
        // 所持数系

        /// <summary>
        /// 所持数設定.
        /// </summary>
        public void SetPossessionData()
        {
            SetTextRoomItemSetData();
            SetTextPossessionNumber();
        }

        /// <summary>
        /// セットしてる家具数設定.
        /// </summary>
        private void SetTextRoomItemSetData()
        {
            // The placed count comes from RoomDataManager's set item data and is compared with
            // setRoomItemMax.
            int cnt = RoomDataManager.instance.GetRoomItemCountOfSetRoomItemData();
            int max = RoomDataManager.instance.setRoomItemMax;

            string strNum = cnt.ToString();
            // Only an exact match with the maximum wraps the number in the Room0114 format. A
            // count above max is shown as a plain number.
            if (cnt == max)
            {
                strNum = string.Format(
                    MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0114),
                    cnt
                    );
            }

            // Common0080 receives the count string and the max as its two arguments. The whole
            // result is wrapped in an NGUI colour tag that [-] closes.
            _labelItemNum.text = "[2D2D2DFF]" + string.Format(
                MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080),
                strNum,
                max
                ) + "[-]";
        }

        /// <summary>
        /// 所持数設定.
        /// </summary>
        private void SetTextPossessionNumber()
        {
            int possessionNumber = 0;
            int possessionMax = RoomDataManager.instance.storeHouseItemMax;

            // 所持数のカウント
            Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> storeData
                = RoomDataManager.instance.storeHouseData;
            // The storehouse is a two-level dictionary of lists, and the stored total is the sum
            // of every innermost list's Count. For example, lists of 3 and 2 items give 5.
            foreach (int outerKey in storeData.Keys)
            {
                foreach (int innerKey in storeData[outerKey].Keys)
                {
                    List<RoomWorkTempItemStoreHouseData> list = storeData[outerKey][innerKey];
                    possessionNumber += list.Count;
                }
            }

            string strNum = string.Empty;
            // As with placed items, only exact equality with storehouseItemMax uses the Room0114
            // format.
            if (possessionNumber == possessionMax)
            {
                strNum = string.Format(
                    MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0114),
                    possessionNumber
                    );
            }
            else
            {
                strNum = possessionNumber.ToString();
            }

            _labelStoreItemNum.text = "[2D2D2DFF]" + string.Format(
                MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0080),
                strNum,
                possessionMax
                ) + "[-]";
        }

        //------------------------------------------------------
        // イベント系

        /// <summary>
        /// 拡張ボタン押下イベント.
        /// </summary>
        public void OnClickExpandButton()
        {
            // The storage-cap check comes before the jewel check. A user at the cap gets
            // STOREHOUSE_MAX even with enough jewels, and EXPAND opens only when both checks pass.
            bool isStored = (int)WorkDataManager.instance.userData.userData.roomStrageMaxNum >= GameDefine.ROOM_STOREHOUSE_MAX;
            bool isHaveJewel = (int)WorkDataManager.instance.userData.userData.GetJewelCount() >= Shop.NEED_JEWEL_NUM_FOR_EXPAND_STOREHOUSE_NUM;

            if (isStored)
            {
                RoomUIManager.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_MAX);
            }
            else if (!isHaveJewel)
            {
                RoomUIManager.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_NO_JEWEL);
            }
            else
            {
                RoomUIManager.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_EXPAND);
            }
        }
    }
}
