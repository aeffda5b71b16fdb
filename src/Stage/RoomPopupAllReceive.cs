/*
 * Builds the batch receive popup. Init fills the labels from RoomUIManager's two receive
 * dictionaries and resets the scroll view. FinishOpenPopup, when isReceiveItemOverflow is set,
 * asks RoomUIManager for an overflow popup. InitOther reuses the same labels for a different title
 * and message, with an empty item list, and clears the overflow flag. The detail label moves to
 * one of two Y positions depending on whether any items are listed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    //=========================================================================
    /* --------------------------------------------- */
    /// <summary>
    /// RoomPopupAllReceive.cs
    /// 施設管理依頼一括受取
    /// </summary>
    /* --------------------------------------------- */
    public class RoomPopupAllReceive : MonoBehaviour
    {
        //-----------------------------------------------------

        public const float POPUP_HEIGHT_ALL_RECEIVE = 490f;

        /// <summary>
        /// Detail label Y when an item list is shown below it.
        /// </summary>
        private const float LABEL_DETAIL_RECEIVE_POS_Y = 175f;

        /// <summary>
        /// Detail label Y when no item list is shown, used by both the empty case and InitOther.
        /// </summary>
        private const float LABEL_DETAIL_NOTHING_POS_Y = 60f;

        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelDetail;

        [SerializeField]
        private UILabel _labelReceiveItem;

        [SerializeField]
        private UILabel _labelReceiveItemNum;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UIScrollBar _scrollBar;

        //-----------------------------------------------------

        private bool _isReceiveItemOverflow;

        /// <summary>
        /// 受取する家具が溢れるかどうか.
        /// </summary>
        public bool isReceiveItemOverflow
        {
            // Init never resets this flag. Only InitOther clears it, so a value set earlier
            // survives a later Init.
            get { return _isReceiveItemOverflow; }
            set { _isReceiveItemOverflow = value; }
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init()
        {
            InitLabel();
            InitScrollBar();
        }

        public void FinishOpenPopup()
        {
            if (_isReceiveItemOverflow)
            {
                // Depends on the flag being set before this call; the popup itself never sets it
                // to true.
                RoomUIManager.instance.CreateAllReceiveOverflowSimplePopup();
            }
        }


        /// <summary>
        /// ラベル設定.
        /// </summary>
        private void InitLabel()
        {
            MasterDataManager instanceMasterData = MasterDataManager.instance;
            Vector3 pos = _labelDetail.gameObject.transform.localPosition;

            Dictionary<int, RoomUIManager.AllReciveData> dataRoomItem = RoomUIManager.instance.allReceiveData;
            Dictionary<int, RoomUIManager.AllReciveData> dataRoomItemForRoomItem = RoomUIManager.instance.allReceiveDataForRoomItem;

            _labelTitle.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0135);
            _labelReceiveItem.text = string.Empty;
            _labelReceiveItemNum.text = string.Empty;

            // Both dictionaries are counted together. Only when both are empty does the "nothing"
            // text show, with both item labels left empty.
            if (0 < (dataRoomItem.Count + dataRoomItemForRoomItem.Count))
            {
                _labelDetail.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0136);
                pos.y = LABEL_DETAIL_RECEIVE_POS_Y;

                // 受取内容表示.
                SetReceiveItemLabel(dataRoomItem);
                // The second dictionary is appended after the first, and each is sorted only
                // within itself. For example, keys {5, 2} then {1} list as 2, 5, 1.
                SetReceiveItemLabel(dataRoomItemForRoomItem);
            }
            else
            {
                _labelDetail.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0137);
                pos.y = LABEL_DETAIL_NOTHING_POS_Y;
            }

            _labelDetail.gameObject.transform.localPosition = pos;
        }

        /// <summary>
        /// 受取アイテムをラベルにセットする.
        /// </summary>
        private void SetReceiveItemLabel(Dictionary<int, RoomUIManager.AllReciveData> dictionary)
        {
            if (0 < dictionary.Count)
            {
                // LINQ orderby on the dictionary key, ascending. The dictionary itself is not
                // modified.
                var sortedDictionary = from x in dictionary orderby x.Key ascending select x;

                foreach (KeyValuePair<int, RoomUIManager.AllReciveData> pair in sortedDictionary)
                {
                    // The separator goes in only once the name label already has text, and both
                    // labels get it so their rows stay aligned line for line.
                    if (_labelReceiveItem.text != string.Empty)
                    {
                        _labelReceiveItem.text += "\n";
                        _labelReceiveItemNum.text += "\n";
                    }

                    _labelReceiveItem.text += pair.Value.itemName;
                    // The number is drawn in an NGUI colour tag, then the colour switches to white
                    // for the unit name that follows.
                    _labelReceiveItemNum.text += "[D33D98]" + pair.Value.itemNum.ToString() + "[FFFFFF]" + pair.Value.itemNumName;
                }
            }
        }

        /// <summary>
        /// スクロールバー初期化.
        /// </summary>
        private void InitScrollBar()
        {
            UIPanel panel = _scrollView.GetComponent<UIPanel>();
            _scrollView.enabled = true;
            // Both scroll bar widgets are re-enabled on every Init.
            _scrollBar.foregroundWidget.enabled = true;
            _scrollBar.backgroundWidget.enabled = true;

            // Returns the scroll content to its starting position so a reopened popup starts at
            // the top.
            _scrollView.ResetPosition();
            // Clears every onClipMove handler on the panel by assigning null instead of removing
            // one handler.
            panel.onClipMove = null;
        }

        public void InitOther()
        {
            MasterDataManager instanceMasterData = MasterDataManager.instance;
            Vector3 pos = _labelDetail.gameObject.transform.localPosition;

            _labelTitle.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0158);
            _labelReceiveItem.text = string.Empty;
            _labelReceiveItemNum.text = string.Empty;

            _labelDetail.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0159);
            pos.y = LABEL_DETAIL_NOTHING_POS_Y;
            _labelDetail.gameObject.transform.localPosition = pos;

            // InitOther shows no items, so any pending overflow popup from FinishOpenPopup is
            // cancelled.
            _isReceiveItemOverflow = false;
        }
    }
}
