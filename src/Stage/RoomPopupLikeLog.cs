/*
 * Drives a popup that shows one of three user lists from the room data (likedUserInfoList,
 * likeUserInfoList or friendInfoList), along with the player's like counts for today and in total.
 * Init reads the counts, builds a pool of at most five reusable plates under an NGUI wrap content,
 * and creates the tab switch. Each tab handler points _selectUserInfoList at one list, and
 * SetScrollview then resizes the pool and calls ResetScrollView to restack and refill it. The LIKE
 * and FRIEND lists are fetched through a room controller on the first visit, and the switch stays
 * disabled until that callback arrives. As the wrap content scrolls, SetData fills each plate on
 * demand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
	public class RoomPopupLikeLog : MonoBehaviour
	{
		/// <summary>
		/// Plate height plus PLATE_OFFSET gives the 126-unit row stride used for the wrap content
		/// item size and for every plate's y position.
		/// </summary>
		const int	PLATE_HEIGHT = 118;
		const int	PLATE_OFFSET = 8;
		/// <summary>
		/// Upper bound on plate objects; longer lists reuse these plates as the wrap content
		/// scrolls, e.g. 12 entries still make only 5 plates.
		/// </summary>
		const int	MAX_LINE_NUMBER = 5;
		/// <summary>
		/// Lists with this many entries or fewer (0 to 2) have scrolling and the scroll bar widgets
		/// switched off in ResetScrollView.
		/// </summary>
		const int	NO_SCROLL_NUMBER = 2;
		/// <summary>
		/// Single-placeholder format used to turn each like count into label text.
		/// </summary>
		const string	TEXT_LIKE_NUM = "{0}";
		const string	LIKE_PRATE_NUM_ALL = "text_plate_083";
		const string	LIKE_PRATE_NUM = "text_plate_085";

		/// <summary>
		/// Says which list is on screen: SetData uses it to pick the plate mode and to show NEW
		/// icons only for LIKED, and SetScrollview uses it to choose the empty-list message.
		/// </summary>
		public enum eInfoType
		{
			NONE = 0,
			LIKED,
			LIKE,
			FRIEND,
		}

		WorkDataManager					_workDataManager;
		List<WorkRoomLikedUserInfo>		_selectUserInfoList;
		/// <summary>
		/// Plate pool in row order; SetData picks plates from it by the wrap content's inIndex.
		/// </summary>
		List<GameObject>				_likeLogPanels = new List<GameObject>();
		eInfoType						_infoType = eInfoType.LIKED;
		/// <summary>
		/// Together with _newNumber, marks the first _newNumber entries of the LIKED list with a
		/// NEW icon when set.
		/// </summary>
		bool							_newVisibleFlag;
		int								_newNumber;
		/// <summary>
		/// Set from outside to make the next visit to the LIKE tab fetch the list again instead of
		/// showing the stored one; cleared once that fetch starts.
		/// </summary>
		bool							_likeFlag;
		/// <summary>
		/// Same as likeFlag, but for the FRIEND tab.
		/// </summary>
		bool							_likeFriendFlag;
		RoomSwitchButton				_switchButton;
		/// <summary>
		/// Set on the first visit to the LIKE or FRIEND tab; nothing in this class clears them, so
		/// every later visit goes through the refetch flag check instead.
		/// </summary>
		bool							_initLikeInfo;
		bool							_initFriendInfo;
		/// <summary>
		/// Set by SetViewId; on a first fetch it picks RoomController for the player's own room and
		/// RoomOtherController otherwise.
		/// </summary>
		bool							_isRoomMine = false;

		[SerializeField]
		UILabel					_labelLike;
		[SerializeField]
		UILabel					_labelLiked;
		[SerializeField]
		UILabel					_labelAllLike;
		[SerializeField]
		UILabel					_labelTitle;
		[SerializeField]
		UILabel					_labelLikeDay;
		[SerializeField]
		UILabel					_labelLikedDay;
		[SerializeField]
		UILabel					_labelNoLikeNoFriends;
		[SerializeField]
		UIScrollView			_scrollView;
		[SerializeField]
		UIScrollBar				_scrollBar;
		[SerializeField]
		UIWrapContent			_wrapContent;
		[SerializeField]
		WrapScrollBar			_wrapScrollBar;
		[SerializeField]
		GameObject				_parentSwitchButton;
		[SerializeField]
		GameObject				_prefabLikeLogPanel;
		[SerializeField]
		GameObject				_prefabSwitchButton;

		public bool newVisibleFlag
		{
			set { _newVisibleFlag = value; }
		}
		public int newNumber
		{
			set { _newNumber = value; }
		}
		public bool likeFlag
		{
			set { _likeFlag = value; }
		}
		public bool likeFriendFlag
		{
			set { _likeFriendFlag = value; }
		}
		
		//****************************************************************
		// 初期化
		//****************************************************************
		public void Init()
		{
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			// ビューIDから自室か他人の部屋かどうかを設定
			SetViewId();

			// いいね、フレンドなし
			_labelNoLikeNoFriends.gameObject.SetActive(false);

			// いいね可能数
			WorkRoomLikeInfo userLikeInfo = _workDataManager.roomData.likeInfo;
			SetUserLikeInfo( userLikeInfo );

			// 最初はいいね
			_infoType = eInfoType.LIKED;
			// CreateScrollview sizes the plate pool from this list, so it has to hold the LIKED
			// list before that call.
			_selectUserInfoList = _workDataManager.roomData.likedUserInfoList;

			// スクロールビュー
			CreateScrollview();

			// ユーザー入れ替えラジオボタン
			InitSwitchButton();

			// スタティックテキスト
			SetStaticText();
		}
		
		//****************************************************************
		// リセット
		//****************************************************************
		public void Reset()
		{
			// Switches back to the LIKED list and rebuilds the pool, which already resets the
			// scroll view once; the switch is then moved back to LIKED so the tab and the list
			// agree.
			OnClickSwitchButtonLiked();

			// スイッチボタン
			ResetSwitchButton();

			// スクロールビュー
			ResetScrollView();
		}

		//****************************************************************
		// ポップアップ演出終了時呼ばれる
		//****************************************************************
		public void FinishOpenPopup()
		{
			// Runs after the open animation, so the scroll position, widget states and plate
			// contents are recalculated once the popup is in place.
			ResetScrollView();
		}

		//****************************************************************
		// いいね種類切り替えボタンコールバック
		//****************************************************************
		public void OnClickLikeTypeSwitch()
		{
			// Delegates to RoomUIManager, which creates the separate like popup.
			SingletonMonoBehaviour<RoomUIManager>.instance.CreateLikeSeparatePopup();
		}
		
		//****************************************************************
		// 初期化スイッチボタン
		//****************************************************************
		void InitSwitchButton()
		{
			// The button prefab is instantiated and wired only once; later calls only run Init
			// again, so repeated Init calls add no further buttons.
			if(_switchButton == null)
			{
				_switchButton = RoomUtil.CreatePrefab(
													_prefabSwitchButton,
													_parentSwitchButton,
													0.0f,
													0.0f).GetComponent<RoomSwitchButton>();

				// テキスト設定
				string[] likeInfoText = RoomSwitchButtonData.likeInfoText;
				// Text i labels the button whose callback is registered under eButtonType value i.
				for( int i = 0; i < likeInfoText.Length; ++i)
				{
					_switchButton.SetText(i, likeInfoText[i]);
				}

				// 選択イベント設定
				EventDelegate delegateFuncLiked = new EventDelegate(this, "OnClickSwitchButtonLiked" );
				_switchButton.SetCallbackFunc( (int)RoomSwitchButtonData.eButtonType.LIKED, delegateFuncLiked );
				EventDelegate delegateFuncLike = new EventDelegate(this, "OnClickSwitchButtonLike" );
				_switchButton.SetCallbackFunc( (int)RoomSwitchButtonData.eButtonType.LIKE, delegateFuncLike );
				EventDelegate delegateFuncFriend = new EventDelegate(this, "OnClickSwitchButtonFriend" );
				_switchButton.SetCallbackFunc( (int)RoomSwitchButtonData.eButtonType.FRIEND, delegateFuncFriend );
				// LIKED is the starting tab, matching the list Init loads.
				_switchButton.defaultActiveIndex = (int)RoomSwitchButtonData.eButtonType.LIKED;
			}

			// 初期化
			_switchButton.Init(RoomSwitchButton.eButtonChildType.TEXT);
		}
		
		//****************************************************************
		// リセット
		//****************************************************************
		void ResetSwitchButton()
		{
			// Only moves the selection; Reset switches the list itself through
			// OnClickSwitchButtonLiked.
			_switchButton.activeIndex = (int)RoomSwitchButtonData.eButtonType.LIKED;
		}
		
		//****************************************************************
		// スイッチボタンコールバック
		//****************************************************************
		void OnClickSwitchButtonLiked()
		{
			RoomSingleton<RoomTouchEventManager>.instance.isCallbackExcuted = true;
			_infoType = eInfoType.LIKED;
			// The LIKED list is read straight from room data with no fetch, unlike the other two
			// tabs.
			_selectUserInfoList = _workDataManager.roomData.likedUserInfoList;
			SetScrollview();
		}

		//****************************************************************
		// スクロールビュー設定
		//****************************************************************
		void SetScrollview()
		{
			// A null list counts as empty.
			int listSize = (_selectUserInfoList != null ) ? _selectUserInfoList.Count : 0;
			_wrapContent.maxIndex = 0;
			// The wrap content numbers rows from 0 down to minIndex, and onInitializeItem negates
			// realIndex back, e.g. 7 entries give minIndex -6 and list rows 0 to 6.
			_wrapContent.minIndex = (listSize != 0)? (-1) * (listSize - 1): 0;

			if(listSize == 0)
			{
				// Empty LIKE and LIKED lists share the Room0100 message; an empty FRIEND list uses
				// Room0101.
				if(_infoType == eInfoType.LIKE  || _infoType == eInfoType.LIKED)
				{
					_labelNoLikeNoFriends.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0100);
				}
				else
				{
					_labelNoLikeNoFriends.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0101);
				}
				_labelNoLikeNoFriends.gameObject.SetActive(true);
			}
			else
			{
				_labelNoLikeNoFriends.gameObject.SetActive(false);
			}

			// いいね人数によって、生成オブジェクト数が異なる
			int beforeProfileTypeNum = _likeLogPanels.Count;
			// Shrinks only when fewer than five entries remain, removing plates past listSize from
			// the end, e.g. 5 plates and 2 entries removes indices 4, 3 and 2.
			if( listSize < MAX_LINE_NUMBER && beforeProfileTypeNum > listSize)
			{
				for( int i = (beforeProfileTypeNum -1); i > listSize - 1; --i)
				{
					// Object.Destroy only takes effect later in the frame, so unparenting first
					// takes the plate out of the wrap content's children right away.
					_likeLogPanels[i].gameObject.transform.parent = null;
					UnityEngine.Object.Destroy(_likeLogPanels[i]);
					_likeLogPanels.RemoveAt(i);
				}
			}
			else if ( listSize > beforeProfileTypeNum &&  MAX_LINE_NUMBER > beforeProfileTypeNum)
			{
				int lackNumber = (listSize < MAX_LINE_NUMBER)? (listSize - beforeProfileTypeNum) : MAX_LINE_NUMBER - beforeProfileTypeNum;
				for( int i = 0; i < lackNumber; ++i)
				{
					GameObject logPanel = RoomUtil.CreatePrefab(
																_prefabLikeLogPanel,
																_wrapContent.gameObject,
																0.0f,
																(beforeProfileTypeNum + i) *( -1 * (PLATE_HEIGHT + PLATE_OFFSET)));

					RoomLikeLogProfilePlate likePlate = logPanel.GetComponent<RoomLikeLogProfilePlate>();
					likePlate.Init();
					_likeLogPanels.Add( logPanel );
				}
			}
			else
			{

			}

			// スクロールビュー
			ResetScrollView();
		}

		//****************************************************************
		// スイッチボタンコールバック
		//****************************************************************
		void OnClickSwitchButtonLike()
		{
			RoomSingleton<RoomTouchEventManager>.instance.isCallbackExcuted = true;

			//こっちにフラグたてる
			if( !_initLikeInfo )
			{
				// First visit: the switch is disabled until the set method runs as the fetch
				// callback, so the tabs stay inactive until the list arrives.
				_initLikeInfo = true;
				_switchButton.SetEnable( false );
				// The own room fetches through RoomController and other rooms through
				// RoomOtherController; both call SetLikeInfo back.
				if( _isRoomMine ) {
					RoomController.instance.OnClickSwitchButtonLikeLog(
						RoomLikeHistoryTask.eGetInfoType.LIKE,
						new Action( SetLikeInfo));
				} else {
					RoomOtherController.instance.OnClickSwitchButtonLikeLog(
						RoomLikeHistoryTask.eGetInfoType.LIKE,
						new Action( SetLikeInfo));
				}
			}// いいねしてからのスタート
			else
			{
				// Later visits refetch only when likeFlag was set from outside, and that refetch
				// always goes through RoomOtherController; otherwise the stored list is shown at
				// once.
				if( _likeFlag )
				{
					RoomOtherController.instance.OnClickSwitchButtonLikeLog(
						RoomLikeHistoryTask.eGetInfoType.LIKE,
						new Action( SetLikeInfo));
					_likeFlag = false;
				}
				else
				{
					SetLikeInfo();
				}

			}

		}

		//****************************************************************
		// いいねセット
		//****************************************************************
		void SetLikeInfo()
		{
			// Runs either directly or as the fetch callback, and re-enables the switch that the
			// first visit disabled.
			_infoType = eInfoType.LIKE;
			_selectUserInfoList = _workDataManager.roomData.likeUserInfoList;
			SetScrollview();
			_switchButton.SetEnable( true );
		}

		//****************************************************************
		// スイッチボタンコールバック
		//****************************************************************
		void OnClickSwitchButtonFriend()
		{
			RoomSingleton<RoomTouchEventManager>.instance.isCallbackExcuted = true;
		
			//こっちにフラグたてる
			if( !_initFriendInfo )
			{
				// Same first-visit rules as the LIKE tab, with FRIEND as the info type and
				// SetFriendInfo as the callback.
				_initFriendInfo = true;
				_switchButton.SetEnable( false );
				if( _isRoomMine ) {
					RoomController.instance.OnClickSwitchButtonLikeLog(
						RoomLikeHistoryTask.eGetInfoType.FRIEND,
						new Action( SetFriendInfo));
				} else {
					RoomOtherController.instance.OnClickSwitchButtonLikeLog(
						RoomLikeHistoryTask.eGetInfoType.FRIEND,
						new Action( SetFriendInfo));
				}
			}// さいしょのフレンドスタート
			else
			{
				// Same refetch rule as the LIKE tab, driven by likeFriendFlag.
				if( _likeFriendFlag )
				{
					RoomOtherController.instance.OnClickSwitchButtonLikeLog(
						RoomLikeHistoryTask.eGetInfoType.FRIEND,
						new Action( SetFriendInfo));
					_likeFriendFlag = false;
				}
				else
				{
					SetFriendInfo();
				}
			}
		}
		
		//****************************************************************
		// フレンドセット
		//****************************************************************
		void SetFriendInfo()
		{
			_infoType = eInfoType.FRIEND;
			_selectUserInfoList = _workDataManager.roomData.friendInfoList;
			SetScrollview();
			_switchButton.SetEnable( true );
		}

		//****************************************************************
		// スタティックテキスト
		//****************************************************************
		void SetStaticText()
		{

			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0001);
			// Both date labels get the same Room0002 text.
			_labelLikeDay.text = masterDataManager.GetStaticText(StaticText.TextId.Room0002);
			_labelLikedDay.text = masterDataManager.GetStaticText(StaticText.TextId.Room0002);
		}
		
		//****************************************************************
		// ユーザーのいいね情報
		//****************************************************************
		void SetUserLikeInfo( WorkRoomLikeInfo userLikeInfo)
		{
			// Today's counts are shown only if the last like (or liked) time falls on the same day
			// as the client clock; otherwise the label reads 0, because the stored count belongs
			// to an earlier day.
			long currentTime = TimeUtil.GetClientTimeStamp();
			// 当日判定
			if( TimeUtil.IsSameDay((long)userLikeInfo.last_like_time, currentTime) )
			{
				_labelLike.text = string.Format( TEXT_LIKE_NUM, userLikeInfo.today_like_count);
			}
			else
			{
				_labelLike.text = string.Format( TEXT_LIKE_NUM, 0);
			}

			// 当日判定
			if( TimeUtil.IsSameDay((long)userLikeInfo.last_liked_time, currentTime) )
			{
				_labelLiked.text = string.Format( TEXT_LIKE_NUM, userLikeInfo.today_liked_count);
			}
			else
			{
				_labelLiked.text = string.Format( TEXT_LIKE_NUM, 0);
			}

			// The all-time total is shown whatever the day.
			_labelAllLike.text = string.Format( TEXT_LIKE_NUM, userLikeInfo.all_count);
		}
		
		//****************************************************************
		// スクロールビュー作成
		//****************************************************************
		void CreateScrollview()
		{
			// 126 units per row: PLATE_HEIGHT 118 plus PLATE_OFFSET 8.
			_wrapContent.itemSize = PLATE_HEIGHT + PLATE_OFFSET;

			int listSize = (_selectUserInfoList != null ) ? _selectUserInfoList.Count : 0;
			_wrapContent.maxIndex = 0;
			_wrapContent.minIndex = (listSize != 0)? (-1) * (listSize - 1): 0;

			// 一定以上の場合、一定数生成
			int numInstanceObject = 0;

			// At most five plates, e.g. 3 entries make 3 plates and 20 entries make 5.
			if( listSize < MAX_LINE_NUMBER )
			{
				numInstanceObject = listSize;
			}
			else
			{
				numInstanceObject = MAX_LINE_NUMBER;
			}

			// These y values start at +126 for plate 0; ResetScrollView later restacks plate i at
			// i * -126.
			for( int i = 0; i < numInstanceObject; ++i)
			{
				// いいね人のプレート作成
				GameObject logPanel = RoomUtil.CreatePrefab(
															_prefabLikeLogPanel,
															_wrapContent.gameObject,
															0.0f,
															(i - 1) * (-PLATE_HEIGHT - PLATE_OFFSET));

				RoomLikeLogProfilePlate likePlate = logPanel.GetComponent<RoomLikeLogProfilePlate>();
				likePlate.Init();
				_likeLogPanels.Add( logPanel );
			}

			// スクロールビュー
			_wrapContent.onInitializeItem = (obj, inIndex, realIndex) => {
				SetData(obj, inIndex, realIndex * (-1));
			};
		}

		//****************************************************************
		// スクロールビューリセット
		//****************************************************************
		void ResetScrollView()
		{
			// init中にこのコール来ることがあったのでfalseでもクリックできるようにアクティブにしておく
			_scrollView.enabled = true;
			_scrollBar.foregroundWidget.enabled = true;
			_scrollBar.backgroundWidget.enabled = true;

			// The position is reset while the scroll view is still enabled; only after that do
			// lists of 2 or fewer entries turn scrolling off.
			_scrollView.ResetPosition();

			// 一定数以下はスクロールしない
			// いいね人数
			int listSize = (_selectUserInfoList != null ) ? _selectUserInfoList.Count : 0;
			if( listSize > NO_SCROLL_NUMBER )
			{
				_scrollView.enabled = true;
				_scrollBar.foregroundWidget.enabled = true;
				_scrollBar.backgroundWidget.enabled = true;
			}
			else
			{
				_scrollView.enabled = false;
				_scrollBar.foregroundWidget.enabled = false;
				_scrollBar.backgroundWidget.enabled = false;
			}

			// Restacks the pool top to bottom at y = i * -126 (0, -126, -252, ...), removing any
			// scroll offset before the wrap content re-sorts.
			int dataSize = _likeLogPanels.Count;
			for( int i = 0; i < dataSize; ++i)
			{
				Vector3 pos = _likeLogPanels[i].gameObject.transform.localPosition;
				pos.y = i * ( - PLATE_HEIGHT - PLATE_OFFSET);
				_likeLogPanels[i].gameObject.transform.localPosition = pos ;
			}

			// The scroll bar is then reinitialized and the wrap content re-sorted; re-sorting
			// invokes onInitializeItem, which refills the plates through SetData.
			_wrapScrollBar.Init();

			// ウラから項目の並び替え
			_wrapContent.SortBasedOnScrollMovement();
		}
		
		//****************************************************************
		// データセット
		//****************************************************************
		void SetData( GameObject obj, int inIndex, int realIndex ) {

			// Rows beyond the list leave the plate unchanged. The plate is taken from the pool by
			// inIndex, not from the obj argument.
			if( _selectUserInfoList.Count > realIndex )
			{
				WorkRoomLikedUserInfo setInfo = _selectUserInfoList[realIndex];
				RoomLikeLogProfilePlate likeProfile = _likeLogPanels[inIndex].GetComponent<RoomLikeLogProfilePlate>();
				// Only the LIKED list shows NEW icons: with _newVisibleFlag set and _newNumber 3,
				// rows 0, 1 and 2 get the icon and later rows have it cleared.
				if( _infoType == eInfoType.LIKED )
				{
					likeProfile.SetLikedUserInfo( setInfo, realIndex, eInfoType.LIKED );

					// NEWアイコン
					if( _newVisibleFlag && _newNumber > realIndex)
					{
						likeProfile.SetNewIcon(true);
					}
					else
					{
						likeProfile.SetNewIcon(false);
					}
				}
				else
				{
					likeProfile.SetLikedUserInfo( setInfo, realIndex, _infoType );
					// Other types always clear the icon, so a reused plate loses any icon left
					// from the LIKED list.
					likeProfile.SetNewIcon(false);
				}
			}
		}

		//****************************************************************
		// ビューID
		//****************************************************************
		void SetViewId()
		{
			StageSceneDefine.eViewId viewId = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();
			// Only the Room_Mine view counts as the player's own room; any other view id selects
			// the other-room controller.
			if( viewId == StageSceneDefine.eViewId.Room_Mine )
			{
				_isRoomMine = true;
			}
			else
			{
				_isRoomMine = false;
			}
		}
	}
}
