/*
 * Builds a popup that lists the effects of room items, placed and stored, with a switch between a
 * text summary and scrolling rows of item plates. Reset gathers the items from the room data
 * manager into three sorted lists: all, room-type and live-type. It fills the summary labels from
 * the room and live lists and sizes the wrap content from the full list. The wrap content reuses
 * at most three row objects, and as rows scroll into view its callback gives each one a run of
 * four items from the combined list. Init must run before Reset, because Reset uses the switch
 * button and the row callback that Init sets up.
 */
namespace Stage {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RoomPopupEffect : MonoBehaviour {

        private const int THRETHOLD_ALL_EFFECT = 380;
        /// <summary>
        /// Row pitch in the wrap content is PLATE_HEIGHT + PLATE_OFFSET, 240 units, so row n sits
        /// at y = -240 * n.
        /// </summary>
        private const int PLATE_HEIGHT = 232;
        private const int PLATE_OFFSET = 8;
        /// <summary>
        /// Caps how many row objects are ever created; longer lists recycle these rows through the
        /// wrap content.
        /// </summary>
        private const int MAX_LINE_NUMBER = 3; // 最大行数
        private const int WIDTH_PANEL_NUMBER = 4; // 横一列を構成するアイテム台の数
        /// <summary>
        /// With more row objects than this the detail view scrolls; with one row or none the scroll
        /// view and bar widgets are disabled.
        /// </summary>
        private const int NO_SCROLL_NUMBER = 1;

        // 切替ボタン (index 0 shows the summary, index 1 the item rows)
        private enum eButtonType {
            ALL,
            DETAIL,
        }

        // 効果ラベルの添字 (_labelTitle, _labelEffect, _parentEffect)
        private enum eLabelType {
            /// <summary>
            /// ROOM's slot doubles as the single visible slot when only one of the two lists has
            /// entries.
            /// </summary>
            ROOM,
            LIVE,
        }

        // RoomUtil.GetTextRoomEffect の効果No. (it counts from 1)
        private enum eEffectGetType {
            NORMAL = 1,
        }

        [SerializeField]
        private GameObject _parentSwitchButton;

        [SerializeField]
        private UIScrollView _scrollView;
        [SerializeField]
        private UIScrollBar _scrollBar;

        [SerializeField]
        private UIWrapContent _wrapContent;
        [SerializeField]
        private WrapScrollBar _wrapScrollBar;

        [SerializeField]
        private UILabel[] _labelTitle;
        [SerializeField]
        private UILabel[] _labelEffect;
        [SerializeField]
        private GameObject[] _parentEffect;

        [SerializeField]
        private GameObject _parentAllEffect;

        [SerializeField]
        private UILabel _labelPopupTitle;

        /// <summary>
        /// Created once in Init from _prefabSwitchButton; while it is null Init has not built the
        /// switch yet.
        /// </summary>
        private SwitchButton _switchButton;
        [SerializeField]
        private GameObject _prefabSwitchButton;
        [SerializeField]
        private GameObject _prefabRoomItemPanelLines;


        /// <summary>
        /// Row objects under the wrap content in top-to-bottom order; creation is capped so the
        /// count stays at MAX_LINE_NUMBER or below.
        /// </summary>
        private List<GameObject> _roomItemPanels = new List<GameObject>();
        /// <summary>
        /// Shared buffers for a full row of four; SetData overwrites all four slots before passing
        /// them on, while short rows get freshly sized arrays instead.
        /// </summary>
        private int[] _roomItemIdData = new int[WIDTH_PANEL_NUMBER];
        private int[] _roomItemLevelData = new int[WIDTH_PANEL_NUMBER];
        /// <summary>
        /// _roomItemDataList holds every drawable effect item and feeds the detail rows; the Room
        /// and Live lists split the same items by effect type and feed the summary labels.
        /// </summary>
        private List<RoomWorkTempItemSetData> _roomItemDataList = new List<RoomWorkTempItemSetData>();
        private List<RoomWorkTempItemSetData> _roomItemDataListRoom = new List<RoomWorkTempItemSetData>();
        private List<RoomWorkTempItemSetData> _roomItemDataListLive = new List<RoomWorkTempItemSetData>();

        public void Init() {
            _labelPopupTitle.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0009);

            // The setup runs once; later Init calls keep the existing switch, its callbacks and
            // the wrap content settings.
            if ( _switchButton == null) {
                GameObject obj = RoomUtil.CreatePrefab(_prefabSwitchButton, _parentSwitchButton);
                _switchButton = obj.GetComponent<SwitchButton>();

                _switchButton.SetText(0, MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0012));
                _switchButton.SetText(1, MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0013));

                // The delegates bind handlers by method name, so renaming OnClickAllEffectButton
                // or OnClickDetailEffectButton breaks the buttons without a compile error.
                EventDelegate clickAllButtonDelegate = new EventDelegate(this, "OnClickAllEffectButton");
                _switchButton.SetCallbackFunc(0, clickAllButtonDelegate);

                EventDelegate clickDetailButtonDelegate = new EventDelegate(this, "OnClickDetailEffectButton");
                _switchButton.SetCallbackFunc(1, clickDetailButtonDelegate);

                InitScrollview();
            }
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset() {
            // Data is collected first because the summary text and the row count below both read
            // the lists it fills.
            GetRoomItemDataList();

            // Everything is switched on before the rebuild; SwitchDisplay(true) afterwards leaves
            // only the summary visible.
            _parentAllEffect.SetActive(true);
            _wrapContent.gameObject.SetActive(true);
            _wrapScrollBar.gameObject.SetActive(true);

            SetAllEffectData();
            ResetScrollview();
            SwitchDisplay(true);
            ResetScrollBar(true);
            // Keeps the switch's highlighted tab in line with the summary view just shown.
            _switchButton.activeIndex = (int)eButtonType.ALL;
        }


        public void FinishOpenPopup() {
            OnClickAllEffectButton();
        }


        /// <summary>
        /// 表示切替
        /// </summary>
        /// <param name="allEffectFlag"></param>
        private void SwitchDisplay(bool allEffectFlag) {
            // True shows only the summary block; false hides it and shows the row list with its
            // scroll bar.
            _parentAllEffect.SetActive(allEffectFlag);
            _wrapContent.gameObject.SetActive(!allEffectFlag);
            _wrapScrollBar.gameObject.SetActive(!allEffectFlag);
        }

        /// <summary>
        /// 全部屋アイテムデータ群の収集
        /// </summary>
        private void GetRoomItemDataList() {
            // All three lists are cleared so a repeated Reset rebuilds them rather than appending
            // duplicates.
            _roomItemDataList.Clear();
            _roomItemDataListLive.Clear();
            _roomItemDataListRoom.Clear();

            //当部屋
            var setData = RoomSingleton<RoomDataManager>.instance.setData;
            // Items placed in the current room are added as the manager's own objects; only items
            // whose effect exists and passes CheckDraw for their item id are kept.
            foreach ( int key in setData.Keys) {
                var baseItemInfo = setData[key];
                var masterEffect = baseItemInfo._masterEffect1;

                if ( masterEffect == null || !masterEffect.CheckDraw((int)baseItemInfo._masterItem.id, 0))
                {
                    continue;
                }
                _roomItemDataList.Add(baseItemInfo);

                // LIVE effects feed the live summary; every other effect type goes to the room
                // summary.
                if ( masterEffect.effectType == MasterRoomEffect.EffectType.LIVE) {
                    _roomItemDataListLive.Add(baseItemInfo);
                } else {
                    _roomItemDataListRoom.Add(baseItemInfo);
                }
            }

            //保管部屋
            var otherRoomData = RoomSingleton<RoomDataManager>.instance.otherRoomData;
            // Stored items are nested under two keys; each drawable one is copied into a new
            // set-data object, and UpdateMasterData is called after the ids and level are copied,
            // since the sorts below read _masterEffect1 and _masterDetail from these copies.
            foreach (int j in otherRoomData.Keys) {
                foreach (int memType in otherRoomData[j].Keys) {
                    var list = otherRoomData[j][memType];
                    for ( int i = 0; i < list.Count; i++) {
                        var masterEffect = list[i]._masterEffect1;
                        if ( masterEffect == null || !masterEffect.CheckDraw((int)list[i]._masterItem.id, 0)) {
                            continue;
                        }

                        var roomInfo = new RoomWorkTempItemSetData();
                        roomInfo.Init();
                        roomInfo._serialID = list[i]._serialID;
                        roomInfo._itemID = list[i]._itemID;
                        roomInfo._level = list[i]._level;
                        roomInfo._levelUpStartTime = list[i]._levelUpStartTime;
                        roomInfo.UpdateMasterData();

                        _roomItemDataList.Add(roomInfo);

                        if ( masterEffect.effectType == MasterRoomEffect.EffectType.LIVE) {
                            _roomItemDataListLive.Add(roomInfo);
                        } else {
                            _roomItemDataListRoom.Add(roomInfo);
                        }
                    }
                }
            }

            // Orders by effect id ascending, then effect value ascending, then item id; for effect
            // id 56 the value step is skipped and item id alone breaks the tie. Example: two items
            // with effect id 3 and values 10 and 5 sort as 5 then 10.
            _roomItemDataListLive.Sort((RoomWorkTempItemSetData x, RoomWorkTempItemSetData y) => {
                int idX = (int)x._masterEffect1.id;
                int idY = (int)y._masterEffect1.id;
                if ( idX == idY) {
                    int effectValue = (int)x._masterDetail.effectValue1 - (int)y._masterDetail.effectValue1;
                    // 同じ効果・効果値の場合はアイテムIDでソート
                    return (effectValue == 0 || idX == 56) ? x._itemID - y._itemID : effectValue;
                } else if (idX < idY)
                {
                    return -1;
                } else if(idX > idY)
                {
                    return 1;
                }
                return 0;
            });

            // Same ordering as the live list, applied to the room-type list.
            _roomItemDataListRoom.Sort((RoomWorkTempItemSetData x, RoomWorkTempItemSetData y) => {
                int idX = (int)x._masterEffect1.id;
                int idY = (int)y._masterEffect1.id;
                if (idX == idY)
                {
                    int effectValue = (int)x._masterDetail.effectValue1 - (int)y._masterDetail.effectValue1;
                    // 同じ効果・効果値の場合はアイテムIDでソート
                    return (effectValue == 0 || idX == 56) ? x._itemID - y._itemID : effectValue;
                }
                else if (idX < idY)
                {
                    return -1;
                }
                else if (idX > idY)
                {
                    return 1;
                }
                return 0;
            });

            // Same ordering again for the combined list, so detail rows show items grouped by
            // effect.
            _roomItemDataList.Sort((RoomWorkTempItemSetData x, RoomWorkTempItemSetData y) => {
                int idX = (int)x._masterEffect1.id;
                int idY = (int)y._masterEffect1.id;
                if (idX == idY)
                {
                    int effectValue = (int)x._masterDetail.effectValue1 - (int)y._masterDetail.effectValue1;
                    // 同じ効果・効果値の場合はアイテムIDでソート
                    return (effectValue == 0 || idX == 56) ? x._itemID - y._itemID : effectValue;
                }
                else if (idX < idY)
                {
                    return -1;
                }
                else if (idX > idY)
                {
                    return 1;
                }
                return 0;
            });

        }


        /// <summary>
        /// 全効果データセット
        /// </summary>
        private void SetAllEffectData() {
            int numRoomEffectData = _roomItemDataListRoom.Count;
            int numLiveEffectData = _roomItemDataListLive.Count;
            string labelRoom = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0071);
            string labelLive = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0010);

            // When either list is empty, only the ROOM slot is shown and it takes the text of
            // whichever list has items; with both empty neither label is written.
            if ( numRoomEffectData == 0 || numLiveEffectData == 0) {
                // どちらかの表示をOFF
                _parentEffect[(int)eLabelType.ROOM].SetActive(true);
                _parentEffect[(int)eLabelType.LIVE].SetActive(false);

                if (numRoomEffectData != 0)
                {
                    _labelTitle[(int)eLabelType.ROOM].text = labelRoom;
                    _labelEffect[(int)eLabelType.ROOM].text = GetEffectText(_roomItemDataListRoom);
                }
                else if (numLiveEffectData != 0)
                {
                    // With no room effects, the live title and text go into the ROOM slot.
                    _labelTitle[(int)eLabelType.ROOM].text = labelLive;
                    _labelEffect[(int)eLabelType.ROOM].text = GetEffectText(_roomItemDataListLive);
                }
            } else
            {
                _parentEffect[(int)eLabelType.ROOM].SetActive(true);
                _parentEffect[(int)eLabelType.LIVE].SetActive(true);

                _labelTitle[(int)eLabelType.ROOM].text = labelRoom;
                _labelEffect[(int)eLabelType.ROOM].text = GetEffectText(_roomItemDataListRoom);
                _labelTitle[(int)eLabelType.LIVE].text = labelLive;
                _labelEffect[(int)eLabelType.LIVE].text = GetEffectText(_roomItemDataListLive);

                // 部屋効果の表示行数*ラベルの高さ位置調整
                float roomEffectLabelHeight = _labelEffect[(int)eLabelType.ROOM].fontSize + _labelEffect[(int)eLabelType.ROOM].effectiveSpacingY; //ラベルの高さ
                // The live block moves down one label height for each room line after the first.
                // Example: three room effects with font size 20 and spacing 4 give y = -2 * 24 =
                // -48.
                int offsetLines = numRoomEffectData - 1;
                Vector3 localPos = _parentEffect[(int)eLabelType.LIVE].transform.localPosition;
                localPos.y = -offsetLines * roomEffectLabelHeight;
                _parentEffect[(int)eLabelType.LIVE].transform.localPosition = localPos;
            }

           
        }

        /// <summary>
        /// 効果文字列取得
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private string GetEffectText(List<RoomWorkTempItemSetData> list) {
            // Joins one line per item that passes CheckDraw, with no trailing newline; an empty
            // list gives an empty string.
            string text = string.Empty;
            for (int i = 0; i < list.Count; i++)
            {
                var baseItemInfo = list[i];
                var masterEffect = baseItemInfo._masterEffect1;
                if ( masterEffect != null && masterEffect.CheckDraw((int)baseItemInfo._masterItem.id,0))
                {
                    // The separator goes before every line except the first.
                    if ( text != string.Empty) {
                        text += "\n";
                    }
                    text += RoomUtil.GetTextRoomEffect((int)masterEffect.id, (int)baseItemInfo._masterItem.id, baseItemInfo._level, (int)eEffectGetType.NORMAL, true);
                }
            }

            return text;
        }

        /// <summary>
        /// スクロールビュー初期化
        /// </summary>
        private void InitScrollview() {
            // Item size must match the 240-unit spacing that SetScrollview and
            // ResetRoomItemPanelsPosition give the rows.
            _wrapContent.itemSize = PLATE_HEIGHT + PLATE_OFFSET; //アイテム台1列分の高さ + オフセット
            _wrapContent.onInitializeItem = (GameObject obj, int inIndex,int realIndex) => {
                // Wrap content indices run from 0 down to minIndex, so negating them gives row
                // numbers 0, 1, 2 and so on.
                int idx = realIndex * -1;
                SetData(obj, inIndex, idx);
            };
        }


        /// <summary>
        /// スクロールビュー再生成
        /// </summary>
        private void ResetScrollview() {
            int roomItemMax = _roomItemDataList.Count;

            // Ceiling of items divided by four. Example: 9 items give floor(8 / 4) + 1 = 3 rows, 8
            // items give 2, and 0 gives 0.
            int line = roomItemMax != 0 ? (int)Mathf.Floor((float)(roomItemMax - 1) / WIDTH_PANEL_NUMBER) + 1 : 0;// 列数が入る

            SetScrollview(line);
        }


        /// <summary>
        /// スクロールビュー生成
        /// </summary>
        /// <param name="maxLineNum"></param> 3つまでスクロールビューにプレート設置
        private void SetScrollview(int maxLineNum) {
            // Valid wrap indices run from minIndex up to 0; n rows give minIndex = -(n - 1), so 5
            // rows allow -4 to 0.
            _wrapContent.maxIndex = 0;
            if (maxLineNum == 0) {
                _wrapContent.minIndex = 0;
            } else {
                _wrapContent.minIndex = -1 * (maxLineNum - 1);
            }

            int numRoomItemPanels = _roomItemPanels.Count;

            //必要な台(行)数の方が既存の数より小さければ削除
            if ( maxLineNum < MAX_LINE_NUMBER && numRoomItemPanels > maxLineNum) {
                for (int i = numRoomItemPanels - 1; i > maxLineNum - 1; i--) {
                    // Detaching before Destroy takes the row out of the wrap content's children at
                    // once, since Destroy only completes at the end of the frame.
                    _roomItemPanels[i].gameObject.transform.parent = null;
                    Destroy(_roomItemPanels[i]);
                    _roomItemPanels.RemoveAt(i);
                }
                if (_roomItemPanels.Count != 0) {
                    ResetRoomItemPanelsPosition();
                }
                // 必要な台(行)数の方が既存の数より大きければ追加
            } else if (maxLineNum > numRoomItemPanels && MAX_LINE_NUMBER > numRoomItemPanels) {

                int createNumber;
                // New rows are added up to the needed count but never past MAX_LINE_NUMBER.
                // Example: with 1 existing row and 7 needed, 2 are created.
                if ( maxLineNum >= MAX_LINE_NUMBER) {
                    createNumber = MAX_LINE_NUMBER - numRoomItemPanels;
                } else {
                    createNumber = maxLineNum - numRoomItemPanels;
                }

                for (int i = 0; i < createNumber; i++) {
                    // Each new row is placed below the existing ones at its own 240-unit step.
                    GameObject obj = RoomUtil.CreatePrefab(_prefabRoomItemPanelLines, _wrapContent.gameObject, 0, (numRoomItemPanels + i) * -(PLATE_HEIGHT + PLATE_OFFSET));
                    _roomItemPanels.Add(obj);
                    var script = obj.GetComponent<RoomItemPanelsLine>();
                    script.Init(RoomPopupStorehouse.ePopupType.STOREHOUSE);
                }

                ResetRoomItemPanelsPosition();
            } else {

                if (maxLineNum != 0)
                {
                    ResetRoomItemPanelsPosition();
                }
            }
        }


        /// <summary>
        ///  スクロールバー位置再設定
        /// </summary>
        /// <param name="flag"></param>最初に表示した位置にスクロールビューを持ってくる
        private void ResetScrollBar(bool flag) {
            UIPanel panel = _scrollView.GetComponent<UIPanel>();

            //クリッピング範囲の再設定
            ResetRoomItemPanelsPosition();

            // Scrolling and the bar are switched on before the reset; the detail branch below may
            // switch them off again depending on the row count.
            _scrollView.enabled = true;
            _scrollBar.foregroundWidget.enabled = true;
            _scrollBar.backgroundWidget.enabled = true;

            _wrapScrollBar.Init();
            _wrapContent.SortBasedOnScrollMovement();
            _scrollView.ResetPosition();

            // クリッピごとにWrapContent再計算させる
            if (flag)
            {
                panel.onClipMove = null;
            }
            else
            {
                int plateNum = _roomItemPanels.Count;
                // Counts row objects, not data rows; with one object or none the view and bar
                // widgets are disabled.
                if (plateNum > NO_SCROLL_NUMBER) {
                    _scrollView.enabled = true;
                    _scrollBar.foregroundWidget.enabled = true;
                    _scrollBar.backgroundWidget.enabled = true;
                } else {
                    _scrollView.enabled = false;
                    _scrollBar.foregroundWidget.enabled = false;
                    _scrollBar.backgroundWidget.enabled = false;
                }

                panel.onClipMove = (UIPanel uiPanel) => {
                    _wrapContent.WrapContent();
                };
            }
        }


        /// <summary>
        /// 子要素位置再設定
        /// </summary>
        private void ResetRoomItemPanelsPosition() {
            int numRoomItemPanel = _roomItemPanels.Count;
            if (numRoomItemPanel == 0) {
                return;
            }
            // Every row takes the first row's x and z, and only y comes from its list position.
            Vector3 localpos = _roomItemPanels[0].transform.localPosition;
            for (int i = 0; i < numRoomItemPanel; i++) {
                localpos.y = i * -(PLATE_HEIGHT + PLATE_OFFSET);
                _roomItemPanels[i].transform.localPosition = localpos;
            }
        }


        /// <summary>
        /// Also called by FinishOpenPopup, so the popup opens on the summary view.
        /// </summary>
        private void OnClickAllEffectButton() {
            SwitchDisplay(true);
            ResetScrollBar(true);
        }


        private void OnClickDetailEffectButton() {
            SwitchDisplay(false);
            ResetScrollBar(false);
        }

        
        /// <summary>
        /// Fills the row object at inIndex with row realIndex of the combined list, four items per
        /// row. Example: with 10 items, realIndex 2 covers items 8 to 11 but only two exist, so
        /// popCount is 2 and the row gets arrays of length 2; realIndex 3 gives popCount -2 and the
        /// row is cleared with nulls.
        /// </summary>
        private void SetData(GameObject obj,int inIndex,int realIndex) {
            int count = _roomItemDataList.Count;

            if (count < ((realIndex * WIDTH_PANEL_NUMBER) + WIDTH_PANEL_NUMBER)) {
                int popCount = count - (realIndex * WIDTH_PANEL_NUMBER);
                if (popCount > 0) {
                    int[] popItemIds = new int[popCount];
                    int[] popItemLevels = new int[popCount];
                    int j = 0;
                    int n = realIndex * WIDTH_PANEL_NUMBER;
                    for (j = 0; j < popCount; j++) {
                        RoomWorkTempItemSetData popItem = _roomItemDataList[n + j];
                        popItemIds[j] = popItem._itemID;
                        popItemLevels[j] = popItem._level;
                    }

                    // Short rows get arrays sized to the remaining items instead of the shared
                    // four-slot buffers.
                    _roomItemPanels[inIndex].GetComponent<RoomItemPanelsLine>().SetRoomItemDatas(popItemIds, null, popItemLevels, RoomPopupStorehouse.ePopupType.NONE, false, null);
                } else {
                    _roomItemPanels[inIndex].GetComponent<RoomItemPanelsLine>().SetRoomItemDatas(null, null, null, RoomPopupStorehouse.ePopupType.NONE, false, null);
                }

            } else {
                int i = 0;
                int m = realIndex * WIDTH_PANEL_NUMBER;
                for (i = 0; i < WIDTH_PANEL_NUMBER; i++) {
                    RoomWorkTempItemSetData baseItemInfo = _roomItemDataList[m + i];
                    _roomItemIdData[i] = baseItemInfo._itemID;
                    _roomItemLevelData[i] = baseItemInfo._level;
                }

                // Full rows pass the shared buffers, so the row receives the same array instances
                // on every full fill.
                _roomItemPanels[inIndex].GetComponent<RoomItemPanelsLine>().SetRoomItemDatas(_roomItemIdData, null, _roomItemLevelData, RoomPopupStorehouse.ePopupType.NONE, false, null);
            }
        }

    }
}
