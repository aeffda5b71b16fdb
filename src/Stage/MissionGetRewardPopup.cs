/*
 * Shows the popup that lists mission rewards from the work data, in a scrolling list that recycles
 * at most five row panels. Init must run first: it stores the mission panel and the work data
 * manager and sets the default title and message. CreateRewardData then reads the reward list,
 * chooses the message, builds or trims the row panels, sizes the popup and resets the scroll view.
 * The wrap content reports zero or negative real indices, which are negated into reward indices
 * and passed to SetData. SetData then fills a MissionGetRewardContent row from that reward, and
 * scrolling is turned off for two rewards or fewer.
 */
using System;
using System.Collections.Generic;


namespace Stage
{
    public class MissionGetRewardPopup : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// The row pitch is PLATE_HEIGHT + PLATE_OFFSET = 120. It is used for the wrap content item
        /// size and for every panel's y offset.
        /// </summary>
        private const int PLATE_HEIGHT = 118;            // 報酬一つ分の高さ.
        private const int PLATE_OFFSET = 2;              // アイテム間のオフセット.
        /// <summary>
        /// This is the upper limit on instantiated row panels; longer lists are served by recycling
        /// these panels through the wrap content.
        /// </summary>
        private const int MAX_LINE_NUMBER = 5;          // 指定する行数.
        private const int NO_SCROLL_NUMBER = 2;         //スクロールされないときの行数.
        private const string TEXT_LIKE_NUM = "{0}";
        private const int REWARD_COUNT_0 = 0;
        private const int REWARD_COUNT_1 = 1;
        private const int REWARD_COUNT_2 = 2;
        private const float POPUP_HEIGHT_SINGLE = 350.0f;                   //ポップアップの高さ報酬数1.
        private const float POPUP_HEIGHT_DOUBLE = 480.0f;                   //ポップアップの高さ報酬数2.
        private const float POPUP_HEIGHT_DEFAULT = 580.0f;                  //ポップアップの高さ報酬数多数.
        private const float TOP_POS_Y_SINGLE = 17.0f;                      //トップのY座標.
        private const float TOP_POS_Y_DOUBLE = 84.0f;                       //トップのY座標.
        private const float TOP_POS_Y_DEFAULT = 133.0f;                      //トップのY座標.
        private const float CENTER_POS_Y_SINGLE = -50.0f;                  //センターのY座標.
        private const float CENTER_POS_Y_DOUBLE = 18.5f;                    //センターのY座標.
        private const float CENTER_POS_Y_DEFAULT = 58.0f;                  //センターのY座標.

        [UnityEngine.SerializeField]
        UnityEngine.GameObject _top = null;
        [UnityEngine.SerializeField]
        UnityEngine.GameObject _center = null;

        [UnityEngine.SerializeField]
        UnityEngine.GameObject _prefRewardContents = null;

        [UnityEngine.SerializeField]
        UILabel _labelTitle = null;
        [UnityEngine.SerializeField]
        UILabel _labelMessage = null;

        [UnityEngine.SerializeField]
        UIScrollView _scrollView = null;
        [UnityEngine.SerializeField]
        UIScrollBar _scrollBar = null;
        [UnityEngine.SerializeField]
        UIWrapContent _wrapContent = null;
        [UnityEngine.SerializeField]
        WrapScrollBar _wrapScrollBar = null;
        [UnityEngine.SerializeField]
        UIDragScrollView _dragScrollView = null;

        List<UnityEngine.GameObject> _rewardPanels = new List<UnityEngine.GameObject>();        
        List<WorkMissionReward> _rewardList = null;
        MissionPanel _missionPanel = null;
        WorkDataManager _workDataManager = null;
        float _popupHeight = 0.0f;       //ポップアップの高さ.

        /// <summary>
        /// Set by SetPopupHeight. It stays at its last value, 0 before any assignment, when the
        /// list is empty.
        /// </summary>
        public float popupHeight { get { return _popupHeight; } }

        public void Init(MissionPanel missionPanel)
        {
            _missionPanel = missionPanel;
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            _labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0013);
            _labelMessage.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0014);
        }
        //報酬データの生成.
        public void CreateRewardData()
        {
            // The order matters. The list must be assigned before the message check and panel
            // building read its Count. SetPopupHeight and SetScrollView then run after the panels
            // exist, so layout and scroll state match the new count.
            _rewardList = _workDataManager.missionData.rewardList;
            CheckRewardCommuLive();
            CreateScrollView();
            SetPopupHeight();
            SetScrollView();
        }
        //ミッションプレゼント情報をリセット
        public void Reset()
        {
            // Only restores panel positions and scroll state for the current list; it does not
            // reload the reward list.
            ResetScrollView();
        }
        //交流、放送の数で文言を変える.
        void CheckRewardCommuLive()
        {
            // The counts over the whole list decide the message. With two or more rewards, any
            // music or story reward selects Mission0040. Otherwise a story reward selects
            // Mission0039, a music reward Mission0038, and anything else restores Mission0014. For
            // example, [card, music] gives Mission0040 and [music] gives Mission0038.
            int lieveCnt = 0;
            int commuCnt = 0;
            for (int i = 0; i < _rewardList.Count; i++) {
                WorkMissionReward work = _rewardList[i];
                if (work.rewardType == (int)GameDefine.eRewardType.Community) {
                    // 報酬が交流の場合
                    commuCnt++;
                }
                else if (work.rewardType == (int)GameDefine.eRewardType.LiveData) {
                    // 報酬が放送の場合
                    lieveCnt++;
                }
            }

            // 報酬が2個以上で
            if (2 <= _rewardList.Count) {
                // 報酬の種類に交流or放送が混在する場合
                if ((1 <= lieveCnt) || (1 <= commuCnt)) {
                    // 整合性が合わない場合のテキストを表示
                    _labelMessage.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0040);
                    return;
                }
            }
            // 報酬が交流であれば
            if (1 <= commuCnt) {
                // ストーリー開放のテキストを表示
                _labelMessage.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0039);
            }
            // 報酬が放送であれば
            else if (1 <= lieveCnt) {
                // 楽曲開放のテキストを表示
                _labelMessage.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0038);
            }
            else {
                //交流と放送入っているがカードだった場合のプレゼント文言に戻すように
                _labelMessage.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0014);
            }
        }

        /// <summary>
        /// ダイアログの高さを確定.
        /// </summary>
        void SetPopupHeight()
        {
            // Positions are read first so that only y changes. With zero rewards the values are
            // written back unchanged and _popupHeight is not updated.
            UnityEngine.Vector3 posTop = _top.transform.localPosition;
            UnityEngine.Vector3 posCenter = _center.transform.localPosition;
            // One, two, and three or more rewards map to popup heights of 350, 480 and 580, with
            // matching top and center y positions.
            switch (_rewardList.Count) {
                case REWARD_COUNT_0:
                    break;
                case REWARD_COUNT_1:
                    _popupHeight = POPUP_HEIGHT_SINGLE;
                    posTop.y = TOP_POS_Y_SINGLE;
                    posCenter.y = CENTER_POS_Y_SINGLE;
                    break;
                case REWARD_COUNT_2:
                    _popupHeight = POPUP_HEIGHT_DOUBLE;
                    posTop.y = TOP_POS_Y_DOUBLE;
                    posCenter.y = CENTER_POS_Y_DOUBLE;
                    break;
                default:
                    _popupHeight = POPUP_HEIGHT_DEFAULT;
                    posTop.y = TOP_POS_Y_DEFAULT;
                    posCenter.y = CENTER_POS_Y_DEFAULT;
                    break;
            }
            _top.transform.localPosition = posTop;
            _center.transform.localPosition = posCenter;
        }
        // 最初のスクロールビュー.
        void CreateScrollView()
        {
            _wrapContent.itemSize = PLATE_HEIGHT + PLATE_OFFSET;

            int max = (_rewardList != null) ? _rewardList.Count : 0;
            // The wrap content runs from index 0 down to -(count-1). For example, 4 rewards give
            // minIndex -3, which SetData's caller negates back to reward indices 0 to 3.
            _wrapContent.maxIndex = 0;
            _wrapContent.minIndex = max != 0 ? (-1 * (max - 1)) : 0;

            int size = 0;
            // The panel count is capped at MAX_LINE_NUMBER: 3 rewards need 3 panels, and 8 rewards
            // need 5.
            if (max < MAX_LINE_NUMBER)
            {
                size = max;
            }
            else
            {
                size = MAX_LINE_NUMBER;
            }
            // Because the loop starts from the current panel count, repeated calls only add
            // missing panels. The y offsets set here are replaced later by ResetScrollView.
            for (int i = _rewardPanels.Count; i < size; i++)
            {
                UnityEngine.GameObject obj = CreatePrefab(_prefRewardContents, _wrapContent.gameObject, 0, (i - 1) * -(PLATE_HEIGHT + PLATE_OFFSET));
                _rewardPanels.Add(obj);
            }

            // Real indices arrive as 0 or negative, so they are negated before being used as list
            // indices.
            _wrapContent.onInitializeItem = delegate (UnityEngine.GameObject obj, int inIndex, int realIndex)
            {
                SetData(obj, inIndex, realIndex * -1);
            };

            //スクロールする前に状態をセットしとく.
            SetScrollView();
        }
        // スクロールビューにデータをセット.
        void SetData(UnityEngine.GameObject obj, int inIndex, int realIndex)
        {
            // Indices that are negative after negation, or past the end of the list, have no
            // reward, and the panel is left untouched.
            if (realIndex < 0)
            {
                return;
            }

            if (_rewardList.Count > realIndex)
            {                
                // The row component is taken from the panel at inIndex in _rewardPanels, not from
                // the obj passed by the wrap content.
                WorkMissionReward work = _rewardList[realIndex];

                // コンテンツ取得.
                MissionGetRewardContent content = _rewardPanels[inIndex].GetComponent<MissionGetRewardContent>();

                // 画像取得.
                string path = StageUtil.GetRewardIconTexturePath((int)work.rewardType, (int)work.rewardId, CardImage.TextureType.PICTURE, false);
                // The texture is fetched through the mission panel given to Init, using a path
                // built from the reward type and id.
                UnityEngine.Texture2D texture = _missionPanel.GetTexture(path);

                int rewardType = (int)work.rewardType;
                string name = StageUtil.GetRewardName((GameDefine.eRewardType)rewardType, (int)work.rewardId);
                content.SetRewardData(texture, (GameDefine.eRewardType)rewardType, (int)work.rewardId, name, (int)work.rewardNum);
            }
        }
        /// <summary>
        /// スクロールビューのセット.
        /// </summary>
        void SetScrollView()
        {
            int max = (_rewardList != null) ? _rewardList.Count : 0;
            _wrapContent.maxIndex = 0;
            _wrapContent.minIndex = max != 0 ? (-1 * (max-1)) : 0;

            // Brings the panel count to min(count, 5). Extra panels are removed from the end when
            // the list has shrunk below five. Missing panels are added when there are more rewards
            // than panels and fewer than five panels.
            int cnt = _rewardPanels.Count;

            if (max < MAX_LINE_NUMBER && cnt > max)
            {
                for (int i = cnt - 1; i > max - 1; i--)
                {
                    UnityEngine.GameObject gameObject = _rewardPanels[i];
                    // Detaching first removes the panel from the wrap content's children at once.
                    // Destroy only takes effect at the end of the frame, and the wrap content is
                    // re-sorted later in this same frame.
                    gameObject.gameObject.transform.parent = null;
                    UnityEngine.GameObject.Destroy(_rewardPanels[i]);
                    _rewardPanels.RemoveAt(i);
                }
            }
            else if (max > cnt && MAX_LINE_NUMBER > cnt)
            {
                //残りの個数.
                int add = (max >= MAX_LINE_NUMBER) ? MAX_LINE_NUMBER - cnt : (max - cnt);

                // The number added is min(count, 5) minus the current panels: 2 panels and 7
                // rewards add 3, while 2 panels and 4 rewards add 2.
                for (int i = 0; i < add; i++)
                {
                    UnityEngine.GameObject tag = CreatePrefab(_prefRewardContents, _wrapContent.gameObject, 0, (i - 1) * -(PLATE_HEIGHT + PLATE_OFFSET));
                    _rewardPanels.Add(tag);
                }
            }
            
            ResetScrollView();
        }
        /// <summary>
        /// スクロールビューのリセット.
        /// </summary>
        void ResetScrollView()
        {
            // Everything is enabled before ResetPosition runs; the count check below may then
            // disable it again for short lists.
            _scrollView.enabled = true;
            _scrollBar.foregroundWidget.enabled = true;
            _scrollBar.backgroundWidget.enabled = true;
            _dragScrollView.scrollView = _scrollView;

            _scrollView.ResetPosition();

            for (int i = 0; i < _rewardPanels.Count; i++)
            {
                // Brings back any panel left inactive, so every existing panel takes part in the
                // layout below.
                _rewardPanels[i].gameObject.SetActive(true);

            }

            // Lists of up to NO_SCROLL_NUMBER rewards turn off dragging, the drag object's box
            // collider and both scroll bar widgets; longer lists turn them all on.
            int max = (_rewardList != null) ? _rewardList.Count : 0;
            //2行以下の時のみスクロール不能.
            if (max > NO_SCROLL_NUMBER)
            {
                _scrollView.enabled = true;
                _dragScrollView.scrollView = _scrollView;
                _dragScrollView.enabled = true;
                _dragScrollView.gameObject.GetComponent<UnityEngine.BoxCollider>().enabled = true;
                _scrollBar.foregroundWidget.enabled = true;
                _scrollBar.backgroundWidget.enabled = true;
            }
            else
            {
                _scrollView.enabled = false;
                _dragScrollView.enabled = false;
                _dragScrollView.gameObject.GetComponent<UnityEngine.BoxCollider>().enabled = false;
                _scrollBar.foregroundWidget.enabled = false;
                _scrollBar.backgroundWidget.enabled = false;
            }

            //StartPos設定.
            int listCnt = _rewardPanels.Count;

            for (int i = 0; i < listCnt; i++)
            {

                var pos = _rewardPanels[i].gameObject.transform.localPosition;
                // Panels are stacked downward from y = 0 at the 120 pitch, for example 0, -120 and
                // -240, before the wrap content sorts them.
                pos.y = i * -(PLATE_HEIGHT + PLATE_OFFSET);
                _rewardPanels[i].gameObject.transform.localPosition = pos;
            }

            // The scroll bar is reinitialised and the wrap content re-sorted only after positions
            // are reset. This lets the wrap content lay out the panels and fill them through
            // onInitializeItem.
            _wrapScrollBar.Init();
            _wrapContent.SortBasedOnScrollMovement();
        }

        /// <summary>
        /// After parenting, scale and local x/y are reset because SetParent keeps the world
        /// transform by default; local z is kept.
        /// </summary>
        UnityEngine.GameObject CreatePrefab(UnityEngine.GameObject prefab, UnityEngine.GameObject parent, float posX = 0, float posY = 0)
        {
            UnityEngine.GameObject obj = UnityEngine.GameObject.Instantiate(prefab);
            obj.transform.SetParent(parent.transform);
            obj.SetActive(true);
            obj.transform.localScale = UnityEngine.Vector3.one;

            UnityEngine.Vector3 pos = obj.transform.localPosition;
            pos.x = posX;
            pos.y = posY;
            obj.transform.localPosition = pos;

            return obj;
        }

    }
}
