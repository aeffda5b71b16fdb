/*
 * Shows a scrolling list of like counts per room, with rows for a total and for each room, drawn
 * from either the player's own room data or another player's. Init picks the list, sets the title,
 * builds up to five reusable panels under an NGUI wrap content, trims the pool to the list size,
 * and resets the scroll view. As the wrap content reuses panels, SetData fills each row. Calling
 * Init again with the other list reuses the panels already created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
	public class RoomPopupLikeNumSeparate : MonoBehaviour
	{	
		/// <summary>
		/// 40-unit row stride (32 + 8), used for the wrap content item size and for panel
		/// positions.
		/// </summary>
		const int	PLATE_HEIGHT = 32;
		const int	PLATE_OFFSET = 8;
		const int	MAX_LINE_NUMBER = 5;
		/// <summary>
		/// Three or fewer rows leave scrolling and the scroll bar widgets disabled.
		/// </summary>
		const int	NO_SCROLL_NUMBER = 3;

		public const float POPUP_HEIGHT_LIKE_SEPARATE = 316.0f;

		/// <summary>
		/// Panel pool kept across Init calls; SetData picks panels from it by the wrap content's
		/// inIndex.
		/// </summary>
		List<GameObject>				_LikeSeparatePanels = new List<GameObject>();
		List<WorkRoomLikedCountList>	_selectList;
		WorkRoomData					_workRoomData;
		bool							_isMyRoom = true;
		
		[SerializeField]
		UILabel					_labelTitle;
		[SerializeField]
		UIScrollView			_scrollView;
		[SerializeField]
		UIScrollBar				_scrollBar;
		[SerializeField]
		UIWrapContent			_wrapContent;
		[SerializeField]
		WrapScrollBar			_wrapScrollBar;
		[SerializeField]
		GameObject				_prefabLikeSeparatePanel;


		//****************************************************************
		// 初期化
		//****************************************************************
		public void Init(bool isMyRoom)
		{
			_workRoomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			_isMyRoom = isMyRoom;
			// True reads myRoomLikedCountList and false reads otherRoomLikedCountList; the flag
			// also decides where SetData looks up room names.
			if( _isMyRoom ) {
				_selectList = _workRoomData.myRoomLikedCountList;
			} else {
				_selectList = _workRoomData.otherRoomLikedCountList;
			}
			
			// スタティックテキスト
			InitLabel();
			
			// スクロールビュー
			CreateScrollview();
			
			// セットデータ
			SetScrollview();
			
			// スクロールビューのリセット
			ResetScrollView();
		}
		
		//****************************************************************
		// スタティックテキスト
		//****************************************************************
		void InitLabel()
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Room0145);
		}
		
		//****************************************************************
		// スクロールビュー作成
		//****************************************************************
		void CreateScrollview()
		{
			_wrapContent.itemSize = PLATE_HEIGHT + PLATE_OFFSET;
			
			int listSize = (_selectList != null ) ? _selectList.Count : 0;
			
			_wrapContent.maxIndex = 0;
			// Rows run from 0 down to minIndex, e.g. 4 rooms give -3 to 0, and the handler below
			// negates realIndex back to 0 to 3.
			_wrapContent.minIndex = (listSize != 0)? (-1) * (listSize - 1): 0;
			
			// 一定以上の場合、一定数生成
			int numInstanceObject = 0;
			
			if( listSize < MAX_LINE_NUMBER )
			{
				numInstanceObject = listSize;
			}
			else
			{
				numInstanceObject = MAX_LINE_NUMBER;
			}

			// Starts from the current pool size, so a second Init only adds what is missing up to
			// five and never removes panels; ResetScrollView replaces these starting y positions.
			for( int i = _LikeSeparatePanels.Count; i < numInstanceObject; ++i)
			{
				// いいね人のプレート作成
				GameObject likeSeparatePanel = RoomUtil.CreatePrefab(
					_prefabLikeSeparatePanel,
					_wrapContent.gameObject,
					0.0f,
					(i - 1) * (-PLATE_HEIGHT - PLATE_OFFSET));

				_LikeSeparatePanels.Add( likeSeparatePanel );
			}
			
			// スクロールビュー
			_wrapContent.onInitializeItem = (obj, inIndex, realIndex) => {
				SetData(obj, inIndex, realIndex * (-1));
			};
		}


		//****************************************************************
		// データセット
		//****************************************************************
		void SetData( GameObject obj, int inIndex, int realIndex ) {
			// Rows past the end of the list are left as they are.
			if( _selectList.Count > realIndex )
			{
				WorkRoomLikedCountList setInfo = _selectList[realIndex];
				RoomLikeSeparatePanel likeSeparatePanel = _LikeSeparatePanels[inIndex].GetComponent<RoomLikeSeparatePanel>();
				// 合計の場合
				if( (int)setInfo.room_id == 0 )
				{
					likeSeparatePanel.SetTotalPanel( (int)setInfo.liked_count);
				}
				else
				{
					string getRoomName = string.Empty;
					if (_isMyRoom)
					{
						// Own rooms read their name from the favorite data at room_id - 1, e.g.
						// room_id 3 reads entry 2; other rooms ask RoomDataManager by room_id.
						getRoomName = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.dictionary[(int)setInfo.room_id - 1].roomName;
					}
					else
					{
						getRoomName = RoomSingleton<RoomDataManager>.instance.GetRoomName( (int)setInfo.room_id );
					}
					
					likeSeparatePanel.SetSeparetePanel( (int)setInfo.liked_count, getRoomName, (int) setInfo.room_id );
				}
			}
		}
		
		//****************************************************************
		// スクロールビュー設定
		//****************************************************************
		void SetScrollview()
		{
			int listSize = (_selectList != null ) ? _selectList.Count : 0;
			_wrapContent.maxIndex = 0;
			_wrapContent.minIndex = (listSize != 0)? (-1) * (listSize - 1): 0;

			// 人数によって、生成オブジェクト数が異なる
			int beforeProfileTypeNum = _LikeSeparatePanels.Count;
			// Shrinks the pool from the end when fewer than five rows remain, e.g. 5 panels and 2
			// rows destroys panels 4, 3 and 2. Once CreateScrollview has run on the same list, the
			// grow branch finds nothing missing.
			if( listSize < MAX_LINE_NUMBER && beforeProfileTypeNum > listSize)
			{
				for( int i = (beforeProfileTypeNum -1); i > listSize - 1; --i)
				{
					// Unparented first because Destroy only completes later in the frame.
					_LikeSeparatePanels[i].gameObject.transform.parent = null;
					UnityEngine.Object.Destroy(_LikeSeparatePanels[i]);
					_LikeSeparatePanels.RemoveAt(i);
				}
			}
			else if ( listSize > beforeProfileTypeNum &&  MAX_LINE_NUMBER > beforeProfileTypeNum)
			{
				int	lackNumber = (listSize < MAX_LINE_NUMBER)? (listSize - beforeProfileTypeNum) : MAX_LINE_NUMBER - beforeProfileTypeNum;
				for( int i = 0; i < lackNumber; ++i)
				{
					GameObject likePanel = RoomUtil.CreatePrefab(
																_prefabLikeSeparatePanel,
																_wrapContent.gameObject,
																0.0f,
																(beforeProfileTypeNum + i) *( -1 * (PLATE_HEIGHT + PLATE_OFFSET)));

					RoomLikeLogProfilePlate likePlate = likePanel.GetComponent<RoomLikeLogProfilePlate>();
					likePlate.Init();
					_LikeSeparatePanels.Add( likePanel );
				}
			}
			else
			{
				
			}
		}
	
		//****************************************************************
		// スクロールビューリセット
		//****************************************************************
		public void ResetScrollView()
		{
			// init中にこのコール来ることがあったのでfalseでもクリックできるようにアクティブにしておく
			_scrollView.enabled = true;
			_scrollBar.foregroundWidget.enabled = true;
			_scrollBar.backgroundWidget.enabled = true;
			
			// The position is reset while scrolling is enabled; lists of three or fewer rows then
			// disable it.
			_scrollView.ResetPosition();
			
			// スクロール無し
			int listSize = (_selectList != null ) ? _selectList.Count : 0;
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
			
			// Restacks panel i at y = i * -40 (0, -40, -80, ...) before the wrap content re-sorts
			// and refills rows through SetData.
			int dataSize = _LikeSeparatePanels.Count;
			for( int i = 0; i < dataSize; ++i)
			{
				Vector3 pos = _LikeSeparatePanels[i].gameObject.transform.localPosition;
				pos.y = i * ( - PLATE_HEIGHT - PLATE_OFFSET);
				_LikeSeparatePanels[i].gameObject.transform.localPosition = pos ;
			}
			
			_wrapScrollBar.Init();
			
			// ウラから項目の並び替え
			_wrapContent.SortBasedOnScrollMovement();
		}
		
	}
}
