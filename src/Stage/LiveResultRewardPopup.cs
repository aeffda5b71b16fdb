/*
 * Shows the rewards for one achievement tier of a live result in a list that reuses a fixed pool
 * of four row objects. Init builds the pool under the wrap content, creates both lists and records
 * the scroll baseline, so it must run before SetData. SetData writes the condition text for the
 * given reward type and rank and collects the rewards that are not NONE. With three or fewer
 * rewards it fills rows directly; with more it enables wrapping, and the wrap callback refills
 * rows through SetItemData as they scroll. GetVisibleItemNum lets the owner size the frame, and
 * ResetScrollPosition returns the view to the Init baseline.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
    public class LiveResultRewardPopup : MonoBehaviour
    {
        /// <summary>
        /// Size of the row pool built once in Init; SetData hides pool rows beyond the reward count
        /// and fills the rest, so these rows are reused for every tier.
        /// </summary>
        private const int CREATE_ITEM_NUMBER = 4;
        /// <summary>
        /// Rows that fit without scrolling: at or below this count SetData turns off the scroll
        /// bar, wrapping and dragging, and GetVisibleItemNum never returns more than this.
        /// </summary>
        private const int SCROLL_ITEM_NUMBER = 3;     //スクロールアイテム数

        /// <summary>
        /// Gap and row height are summed in Init into the wrap content's item spacing: 88 + 5 = 93
        /// units per row.
        /// </summary>
        private const int ITEM_SPASE = 5;              
        private const int ITEM_SIZE_HIGHT = 88;

        private const string CARD_NAME = "Card/{0}/card/card_{0}_s";
        private const string MONEY_NAME = "Item/item_90001_s";
        private const string ITEM_NAME = "Item/item_{0:00000}_s";
        private const string FRIEND_POINT_NAME = "Item/item_10001_s";

        //条件文
        private const StaticText.TextId STATIC_TEXT_CONDITION_TITLE = StaticText.TextId.LiveResult0005;

        //報酬文
        private const StaticText.TextId STATIC_TEXT_REWARD_TITLE = StaticText.TextId.LiveResult0004;

        //スコア条件
        private const StaticText.TextId STATIC_TEXT_SCORE_CONDITION = StaticText.TextId.LiveResult0036;

        //コンボ条件
        private const StaticText.TextId STATIC_TEXT_COMBO_CONDITION = StaticText.TextId.LiveResult0037;

        //クリア数条件
        private const StaticText.TextId STATIC_TEXT_CLEAR_NUMBER_CONDITION = StaticText.TextId.LiveResult0038;

        //アイテム
        private const StaticText.TextId STATIC_TEXT_ITEM = StaticText.TextId.LiveResult0039;

        //フレンドポイント
        private const StaticText.TextId STATIC_TEXT_FRIEND_POINT = StaticText.TextId.LiveResult0040;

        //もらった女神の加護数
        private const StaticText.TextId STATIC_TEXT_MONEY = StaticText.TextId.LiveResult0041;

        //もらったジュエル数
        private const StaticText.TextId STATIC_TEXT_JEWEL = StaticText.TextId.LiveResult0042;

        /// <summary>
        /// Count of rewards whose type is not NONE, rebuilt by SetData; after SetData it equals
        /// _itemDataList.Count and drives the wrap range and GetVisibleItemNum.
        /// </summary>
        private int _rewardItemNum;

        private enum eRankToInt
        {
            C,
            B,
            A,
            S,
        }

        /// <summary>
        /// Pairs a pooled row object with its LiveResultRewardItem component so rows can be sorted
        /// by position and refilled without repeated GetComponent calls.
        /// </summary>
        private struct ItemInfo
        {
            private GameObject _itemObj;

            public GameObject itemObj
            {
                get { return _itemObj; }
                set { _itemObj = value; }
            }

            private LiveResultRewardItem _itemClass;

            public LiveResultRewardItem itemClass
            {
                get { return _itemClass; }
                set { _itemClass = value; }
            }
        }
        /// <summary>
        /// Pool rows, in creation order until SortList reorders them; an index here is the
        /// infoIndex that SetItemData writes to.
        /// </summary>
        List<ItemInfo> _itemInfoList;
        /// <summary>
        /// Rewards of the current tier in master order with NONE entries removed; an index here is
        /// the dataIndex that SetItemData reads.
        /// </summary>
        List<MasterLiveAchievementReward.RewardInfo> _itemDataList;

        [SerializeField]
        private UILabel _conditionTitleText;

        [SerializeField]
        private UILabel _rewardTitleText;

        [SerializeField]
        private UILabel _conditionText;

        [SerializeField]
        private GameObject _rewardItem;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UIPanel _scrollViewPanel;

        [SerializeField]
        private UIScrollBar _scrollBar;

        [SerializeField] 
        private UIWrapContent _wrapContent;

        [SerializeField]
        private WrapScrollBar _wrapScrollBar;

        [SerializeField]
        private UIDragScrollView _scrollViewDraggable;

        /// <summary>
        /// Scroll view position and clip offset captured at the end of Init, after the first reset
        /// and sort; ResetScrollPosition restores both.
        /// </summary>
        public Vector3 _setScrollPos;
        public Vector2 _setScrollOffset;

        /// <summary>
        /// Order matters here: rows are parented and the item size is set before
        /// SortBasedOnScrollMovement lays them out, and SortList then reads the resulting row
        /// positions.
        /// </summary>
        public void Init()
        {
            _rewardTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0004);
            _itemInfoList =new List<ItemInfo>();
            _itemDataList =new List<MasterLiveAchievementReward.RewardInfo>();
            for (int i = 0; i < CREATE_ITEM_NUMBER; i++)
            {
                GameObject item = Instantiate(_rewardItem);
                GameObjectUtility.SetTransformParent(item, _wrapContent.transform);
                ItemInfo info = new ItemInfo();
                info.itemObj = item;
                info.itemClass = item.GetComponent<LiveResultRewardItem>();
                _itemInfoList.Add(info);
            }
            _wrapContent.itemSize = (ITEM_SIZE_HIGHT + ITEM_SPASE);
            _wrapContent.SortBasedOnScrollMovement();
            _scrollView.ResetPosition();
            SortList();
            _setScrollPos = _scrollView.transform.localPosition;
            _setScrollOffset = _scrollViewPanel.clipOffset;

            // Wrap indices are bounded by minIndex and maxIndex (0), so realIndex is zero or
            // negative and negating it gives the data index; with five rewards minIndex is -4, and
            // realIndex -3 fills the row with _itemDataList[3].
            _wrapContent.onInitializeItem = delegate (GameObject obj, int inIndex, int realIndex)
            {
                SetItemData(inIndex, realIndex * -1);
            };
            // The upper bound stays 0 for every tier; SetData only moves minIndex.
            _wrapContent.maxIndex = 0;
        }

        /// <summary>
        /// rank indexes the per-rank condition arrays directly, while the achievement label and the
        /// master reward lookup use rank + 1. Types other than SCORE, COMBO and CLEAR leave the
        /// previous condition text in place.
        /// </summary>
        public void SetData(int type, int rank)
        {
            _rewardItemNum = 0;
            _itemDataList.Clear();
            MasterDataManager md_mng = SingletonMonoBehaviour<MasterDataManager>.instance;
            _conditionTitleText.text = string.Format(md_mng.GetStaticText(StaticText.TextId.LiveResult0005), md_mng.GetStaticText(LiveDefine.STATIC_STR_LIVE_ACHIEVEMENT[rank + 1]));
            _wrapContent.SortBasedOnScrollMovement();
            _scrollView.ResetPosition();
            WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];

            if ((LiveDefine.eRewardType)type == LiveDefine.eRewardType.SCORE)
            {
                // The threshold is the S-rank score condition scaled by the border factor stored
                // for this rank.
                string scoreStr = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SCORE_CONDITION), (liveDetailData.GetRankSCondition() * LiveDefine.LIVE_SCORE_BORDER[rank]));
                _conditionText.text = scoreStr;
            }
            else if ((LiveDefine.eRewardType)type == LiveDefine.eRewardType.COMBO)
            {
                // At rank 3, a stored combo condition of 100 makes the text show the full note
                // count instead of a computed value.
                if (rank == 3 && liveDetailData.GetComboCondition()[3] == 100)
                {
                    string comboStr = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_COMBO_CONDITION), liveDetailData.notesNumber);
                    _conditionText.text = comboStr;
                }
                else
                {
                    // The condition is read in thousandths of the note count, truncated to int,
                    // then multiplied by 10: with condition 300 and 500 notes, 300 / 1000 * 500 =
                    // 150, so the text receives 1500.
                    string comboStr = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_COMBO_CONDITION), (int)((float)liveDetailData.GetComboCondition()[rank] / 1000f * (float)liveDetailData.notesNumber) * 10);
                    _conditionText.text = comboStr;
                }
            }
            else if ((LiveDefine.eRewardType)type == LiveDefine.eRewardType.CLEAR)
            {
                string clearStr = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CLEAR_NUMBER_CONDITION), liveDetailData.GetClearNumberCondition()[rank]);
                _conditionText.text = clearStr;
            }

            int rankIdx = rank + 1;
            MasterLiveAchievementReward.RewardInfo[] rewardInfo = liveDetailData.GetMasterReward(type, rankIdx);
            // Slots whose type is NONE are skipped, so the list can be shorter than the master
            // array; a tier with only NONE slots yields zero rows.
            for (var i = 0; i < rewardInfo.Length; ++i)
            {
                if (rewardInfo[i].type != MasterDataDefineLabel.RewardType.NONE)
                {
                    _itemDataList.Add(rewardInfo[i]);
                    _rewardItemNum++;
                }
            }
            // The lowest wrap index for n rewards is -(n - 1): three rewards give -2, so indices
            // -2..0 map to data 0..2; with no rewards it becomes 1.
            _wrapContent.minIndex = -1 * (_rewardItemNum - 1);
            _wrapScrollBar.Init();
            SortList();
            // Three or fewer rewards fit on screen, so scrolling input and wrapping are switched
            // off and the fill loop below sets every row that is shown.
            if (_itemDataList.Count <= SCROLL_ITEM_NUMBER)
            {
                _scrollBar.gameObject.SetActive(false);
                _wrapContent.enabled = false;
                _scrollViewDraggable.gameObject.SetActive(false);
            }
            else
            {
                _scrollBar.gameObject.SetActive(true);
                _wrapContent.enabled = true;
                _scrollViewDraggable.gameObject.SetActive(true);
            }

            // Rows past the reward count are hidden and each remaining row i gets reward i; with
            // two rewards rows 0 and 1 show and rows 2 and 3 are inactive.
            for (var i = 0; i < CREATE_ITEM_NUMBER; ++i)
            {
                if (i >= _itemDataList.Count)
                {
                    _itemInfoList[i].itemObj.SetActive(false);
                }
                else
                {
                    _itemInfoList[i].itemObj.SetActive(true);
                    SetItemData(i, i);
                }
            }
        }

        /// <summary>
        /// Caps the reward count at three, e.g. 5 rewards give 3 and 2 give 2; the manager
        /// multiplies this by row height to size the frame.
        /// </summary>
        public int GetVisibleItemNum()
        {
            int num = _rewardItemNum;
            if (num > SCROLL_ITEM_NUMBER)
            {
                num = SCROLL_ITEM_NUMBER;
            }
            return num;
        }

        private void SetItemData(int infoIndex, int dataIndex)
        {
            // A dataIndex past the list leaves the row untouched, so it keeps whatever it showed
            // before.
            if (_itemDataList.Count <= dataIndex) return;

            // Every reward type gets an icon built from its type and id; the branches below only
            // choose the caption.
            _itemInfoList[infoIndex].itemClass.SetIcon(StageUtil.GetRewardIconTexturePath((int)_itemDataList[dataIndex].type, (int)_itemDataList[dataIndex].id));

            // Reward types not listed below still get an icon, but their explanation text is
            // cleared.
            if (_itemDataList[dataIndex].type == MasterDataDefineLabel.RewardType.ITEM)
            {
                // The item is looked up by the reward id; its name, the reward count and its extra
                // text fill the three slots of the item caption.
                var item = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[(int)_itemDataList[dataIndex].id];
                _itemInfoList[infoIndex].itemClass.SetExplainText(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ITEM), item.name, _itemDataList[dataIndex].num, SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData((int)item.id)));
            }
            else if (_itemDataList[dataIndex].type == MasterDataDefineLabel.RewardType.MONEY)
            {
                _itemInfoList[infoIndex].itemClass.SetExplainText(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_MONEY), _itemDataList[dataIndex].num));
            }
            else if(_itemDataList[dataIndex].type == MasterDataDefineLabel.RewardType.FRIEND_POINT)
            {
                _itemInfoList[infoIndex].itemClass.SetExplainText(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_FRIEND_POINT), _itemDataList[dataIndex].num));
            }
            else if (_itemDataList[dataIndex].type == MasterDataDefineLabel.RewardType.JEWEL_CONSUME || _itemDataList[dataIndex].type == MasterDataDefineLabel.RewardType.RENTAL_JEWEL_DRAW)
            {
                // JEWEL_CONSUME and RENTAL_JEWEL_DRAW rewards share the jewel caption, filled with
                // the reward count.
                _itemInfoList[infoIndex].itemClass.SetExplainText(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_JEWEL), _itemDataList[dataIndex].num));
            }
            else
            {
                _itemInfoList[infoIndex].itemClass.SetExplainText(string.Empty);
            }
        }

        /// <summary>
        /// Runs a scroll view update first, then overwrites position and clip offset with the Init
        /// baseline; both are set together so the content and the clipped area line up as they did
        /// after Init.
        /// </summary>
        public void ResetScrollPosition()
        {
            _scrollView.UpdatePosition();
            _scrollView.transform.localPosition = _setScrollPos;
            _scrollViewPanel.clipOffset = _setScrollOffset;
        }

        void SortList()
        {
            // The comparison puts x ahead of y when x has the greater local y and otherwise
            // reports the pair as equal.
            _itemInfoList.Sort(delegate(ItemInfo x, ItemInfo y)
            {

                if (x.itemObj.transform.localPosition.y > y.itemObj.transform.localPosition.y) {
                    return -1;
                }  else {
                    return 0;
                }
            });
        }
    }
}
