/*
 * Shows the friend list in a popup as a recycled, scrolling list of profile plates. SetFriendsList
 * either asks the current room's controller, for the user's own room or another user's room, to
 * fetch friend data with SetFriendInfo as the callback, or it reuses what the work data manager
 * already holds. SetFriendInfo then points the list at that data and resizes the plates. At most
 * five plate objects exist, and the wrap content maps each one to an entry as it scrolls. A fetch
 * happens on the first call and again whenever likeFriendFlag has been set to true.
 */
namespace Stage {
    using System.Collections.Generic;
    using UnityEngine;

    public class RoomPopupFriendsList : MonoBehaviour {

        /// <summary>
        /// Plate pitch is PLATE_HEIGHT + PLATE_OFFSET, 126 units.
        /// </summary>
        private const int PLATE_HEIGHT = 118;
        private const int PLATE_OFFSET = 8;
        /// <summary>
        /// Caps the number of plate objects; longer lists recycle them.
        /// </summary>
        private const int MAX_LINE_NUMBER = 5; // 最大行数
        /// <summary>
        /// More than two entries enable scrolling; two or fewer disable the scroll view and bar
        /// widgets.
        /// </summary>
        private const int NO_SCROLL_NUMBER = 2;

        // -----テキスト群----
        private const string TEXT_LIKE_NUM = "{0}";

        private WorkDataManager _workDataManager;

        /// <summary>
        /// Holds the work data's list reference rather than a copy and stays null until
        /// SetFriendInfo runs; the count reads in SetScrollview, CreateScrollview and
        /// ResetScrollView treat null as zero.
        /// </summary>
        private System.Collections.Generic.List<WorkRoomLikedUserInfo> _selectUserInfoList = null;

        /// <summary>
        /// _initFriendInfo records that a fetch was requested once; _likeFriendFlag, set from
        /// outside, makes the next SetFriendsList fetch again.
        /// </summary>
        private bool _initFriendInfo = false;
        private bool _likeFriendFlag = false;

        public bool likeFriendFlag {
            set {
                _likeFriendFlag = value;
            }
        }

        [SerializeField]
        private UILabel _labelTitle;
        [SerializeField]
        private UILabel _labelNoLikeNoFriends;

        [SerializeField]
        private UIScrollView _scrollView;
        [SerializeField]
        private UIScrollBar _scrollBar;

        [SerializeField]
        private UIWrapContent _wrapContent;
        [SerializeField]
        private WrapScrollBar _wrapScrollBar;

        [SerializeField]
        private GameObject _prefabLikeLogPanel;

        private List<GameObject> _likeLogPanels = new List<GameObject>();

        public enum eInfoType {
            NONE = 0,
            LIKED,
            LIKE,
            FRIEND
        };

        public void Init() {
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

            _labelNoLikeNoFriends.gameObject.SetActive(false);

            // On a first Init the list is still null, so no plates are created here; the call sets
            // the item size and the row callback.
            CreateScrollview();

            SetStaticText();
        }


        public void Reset() {
            SetFriendsList();
            ResetScrollView();
        }


        public void FinishOpenPopup() {
            ResetScrollView();
        }


        /// <summary>
        /// スクロールビュー配置
        /// </summary>
        private void SetScrollview() {
            // プレート数の変更
            int plateNum = _selectUserInfoList != null ? _selectUserInfoList.Count : 0;

            _wrapContent.maxIndex = 0;
            // Wrap indices run from 0 down to -(n - 1), so 7 friends give minIndex -6.
            _wrapContent.minIndex = (plateNum != 0 ? -1 * (plateNum - 1) : 0);

            //テキスト設定
            if ( plateNum == 0) {
                _labelNoLikeNoFriends.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0101);
                _labelNoLikeNoFriends.gameObject.SetActive(true);
            } else {
                _labelNoLikeNoFriends.gameObject.SetActive(false);
            }


            int profileNum = _likeLogPanels.Count;

            //必要な台(行)数の方が既存の数より小さければ削除
            if ( plateNum < MAX_LINE_NUMBER && profileNum > plateNum) {
                for (int i = profileNum - 1; i > plateNum - 1; i--) {
                    _likeLogPanels[i].gameObject.transform.parent = null;
                    Destroy(_likeLogPanels[i]);
                    _likeLogPanels.RemoveAt(i);
                }
                // 必要な台(行)数の方が既存の数より大きければ追加
            } else if (plateNum > profileNum && MAX_LINE_NUMBER > profileNum) {

                int createNumber;
                // Creation stops at MAX_LINE_NUMBER. Example: with 3 existing plates and 9
                // friends, 2 are created.
                if ( plateNum >= MAX_LINE_NUMBER) {
                    createNumber = MAX_LINE_NUMBER - profileNum;
                } else {
                    createNumber = plateNum - profileNum;
                }

                for (int i = 0; i < createNumber; i++) {
                    GameObject obj = RoomUtil.CreatePrefab(_prefabLikeLogPanel, _wrapContent.gameObject, 0, (profileNum + i) * -(PLATE_HEIGHT + PLATE_OFFSET));
                    obj.GetComponent<RoomLikeLogProfilePlate>().Init();
                    _likeLogPanels.Add(obj);
                }

            }

            // Repositions the plates and toggles scrolling now that the plate count matches the
            // data.
            ResetScrollView();

        }


        public void SetFriendsList() {
            // Both flags are updated before the request, so a later call with no new flag goes
            // straight to SetFriendInfo.
            if (_initFriendInfo == false || _likeFriendFlag == true) {
                _initFriendInfo = true;
                _likeFriendFlag = false;

                // Picks the controller for the current view; both receive SetFriendInfo as the
                // completion callback.
                bool isMyRoom = (SceneManager.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine) ? true : false;
                if (isMyRoom == true) {
                    RoomController.instance.OnClickSwitchButtonLikeLog(RoomLikeHistoryTask.eGetInfoType.FRIEND, SetFriendInfo);
                } else {
                    RoomOtherController.instance.OnClickSwitchButtonLikeLog(RoomLikeHistoryTask.eGetInfoType.FRIEND, SetFriendInfo);
                }

            } else {
                SetFriendInfo();
            }
        }

        private void SetFriendInfo() {
            // Assigns the work data's list reference, so changes to that list show on the next row
            // refresh.
            _selectUserInfoList = _workDataManager.roomData.friendInfoList;
            SetScrollview();
        }

        /// <summary>
        /// スタティックテキストの設定
        /// </summary>
        private void SetStaticText() {
            _labelTitle.text = MasterDataManager.instance.GetStaticText((StaticText.TextId.Room0115));
        }

        /// <summary>
        /// スクロールビューの生成
        /// </summary>
        private void CreateScrollview() {
            _wrapContent.itemSize = PLATE_HEIGHT + PLATE_OFFSET;
            int count = _selectUserInfoList != null ? _selectUserInfoList.Count : 0;

            _wrapContent.maxIndex = 0;
            _wrapContent.minIndex = (count != 0 ? -1 * (count - 1) : 0);

            int createCount = 0;
            if (count < MAX_LINE_NUMBER) {
                createCount = count;
            } else {
                createCount = MAX_LINE_NUMBER;
            }

            for (int i = 0; i < createCount; i++) {
                GameObject obj = RoomUtil.CreatePrefab(_prefabLikeLogPanel, _wrapContent.gameObject, 0, (i - 1) * -(PLATE_HEIGHT + PLATE_OFFSET));
                obj.GetComponent<RoomLikeLogProfilePlate>().Init();
                _likeLogPanels.Add(obj);
            }

            _wrapContent.onInitializeItem = (GameObject obj, int wrapIndex, int realIndex) => {
                // Negates the wrap content's non-positive index into entry numbers 0, 1, 2 and so
                // on.
                int index = realIndex * -1;
                SetData(obj, wrapIndex, index);
            };
        }

        private void ResetScrollView() {
            // Scrolling is switched on before ResetPosition, then kept or switched off below by
            // the entry count.
            _scrollView.enabled = true;
            _scrollBar.foregroundWidget.enabled = true;
            _scrollBar.backgroundWidget.enabled = true;
            _scrollView.ResetPosition();

            int count = _selectUserInfoList != null ? _selectUserInfoList.Count : 0;
            if (count > NO_SCROLL_NUMBER) {
                _scrollView.enabled = true;
                _scrollBar.foregroundWidget.enabled = true;
                _scrollBar.backgroundWidget.enabled = true;
            } else {
                _scrollView.enabled = false;
                _scrollBar.foregroundWidget.enabled = false;
                _scrollBar.backgroundWidget.enabled = false;
            }

            count = _likeLogPanels.Count;
            for (int i = 0; i < count; i++) {
                Vector3 localpos = _likeLogPanels[i].gameObject.transform.localPosition;
                // Plates are laid out at 0, -126, -252 and so on by list order before the wrap
                // content re-sorts them.
                localpos.y = i * -(PLATE_HEIGHT + PLATE_OFFSET);
                _likeLogPanels[i].gameObject.transform.localPosition = localpos;
            }

            _wrapScrollBar.Init();
            _wrapContent.SortBasedOnScrollMovement();
        }

        /// <summary>
        /// 表示更新（スクロール用)
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="wrapIndex"></param>
        /// <param name="realIndex"></param>
        private void SetData(GameObject obj, int wrapIndex, int realIndex) {
            // Entries past the end of the list leave the plate as it was.
            if(_selectUserInfoList.Count > realIndex){
                WorkRoomLikedUserInfo wrui = _selectUserInfoList[realIndex];
                RoomLikeLogProfilePlate likeLogPlate = _likeLogPanels[wrapIndex].GetComponent<RoomLikeLogProfilePlate>();
                // The new-entry marker is always turned off on friend plates.
                likeLogPlate.SetNewIcon(false);
                likeLogPlate.SetFriendUserInfo(wrui, realIndex, eInfoType.FRIEND);
            }
        }
    }
}
