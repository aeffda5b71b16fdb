/*
 * Shows the player's mysets in a scrolling list that reuses at most four plate objects through an
 * NGUI UIWrapContent. Init caches the room data manager, sets the title, creates the plates and
 * then calls Reset. Reset re-enables or disables scrolling by plate count, restacks the plates and
 * refreshes the stored-item count label. When the wrap content asks for an item, its non-positive
 * index is negated and mapped to a myset key that starts at 1. FinishOpenPopup runs Reset again
 * only when isReset has been set. The expand button opens one of three storehouse popups.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class RoomPopupMysetList : MonoBehaviour
	{
		#region Constants
		public const int POPUP_HEIGHT_MYSET_LIST = 590;

		const int PLATE_HEIGHT = 118; // timeCommand(60) + shortCommandButton(58)
		const int PLATE_OFFSET = 8;   // 下端8 x 1

		/// <summary>
		/// At most this many plates are instantiated; with more mysets the wrap content recycles
		/// them while scrolling.
		/// </summary>
		const int MAX_LINE_NUMBER = 4;
		/// <summary>
		/// When there are this many plates or fewer, scrolling and the scroll bar are disabled.
		/// </summary>
		const int NO_SCROLL_NUMBER = 2;
		#endregion

		#region Member variables

		#region UINode
		[SerializeField]
		private UIScrollView _scrollView = null;

		[SerializeField]
		private UIScrollBar _scrollBar = null;

		[SerializeField]
		private UIWrapContent _wrapContent = null;

		[SerializeField]
		private WrapScrollBar _wrapScrollBar = null;

		//タイトル
		[SerializeField]
		private UILabel _labelTitle = null;

		//	「しまいもの」
		[SerializeField]
		private UILabel _labelStoreItemNum = null;
		#endregion

		private List<GameObject> _mysetPanels = new List<GameObject>();

		[SerializeField]
		private GameObject _prefabMysetPanel = null;

		private RoomDataManager _roomDataManager;

		//	true　コマンドを更新する
		private bool _isReset = false;

		#endregion

		#region Propertyi

		public bool isReset
		{
			get
			{
				return _isReset;
			}
			set
			{
				_isReset = value;
			}
		}

		#endregion
		
		#region Contoller
		public void Init()
		{
			// Fetched once and reused by Reset, CreateScrollview and SetData, so Init must run
			// before any of them.
			if (_roomDataManager == null)
			{
				_roomDataManager = RoomSingleton<RoomDataManager>.instance;
			}
			
			_labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0178);

			CreateScrollview();

			Reset();
		}

		// コマンドの表情を同期する dynamicデータ部分
		public void UpdatePanel()
		{
			// Refreshes each existing plate from the data it already holds, without reassigning
			// which myset it shows; objects without a RoomMysetListPlate are skipped.
			int size = _mysetPanels.Count;

			RoomMysetListPlate plate = null; 

			for (int i = 0; i < size; ++i)
			{
				plate = _mysetPanels [ i ].GetComponent<RoomMysetListPlate>();
				if (plate != null)
				{
					plate.UpdateMysetInfo();
				}
			}
		}

		// 開いた後の処理
		public void FinishOpenPopup()
		{
			// isReset is set from outside the class; it is cleared after one Reset so the next
			// open does not reset again.
			if (_isReset)
			{
				Reset();

				_isReset = false;
			}
		}

		// コマンドのリセット
		public void Reset()
		{
			ResetScrollView();

			//	内容を更新させる
			_labelStoreItemNum.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0201),
				_roomDataManager.GetRoomItemCountOfStoreHouseData(),
				_roomDataManager.storeHouseItemMax
			);
		}

		// ScrollViewの作成
		private void CreateScrollview()
		{
			_wrapContent.itemSize = PLATE_HEIGHT + PLATE_OFFSET;

			// マイセットの数
			int size = _roomDataManager.mySetData != null ? _roomDataManager.mySetData.Count : 0;
			
			_wrapContent.maxIndex = 0;
			// Indices run from 0 down to negative values: 5 mysets give minIndex -4 and maxIndex
			// 0, which is why realIndex is negated later.
			_wrapContent.minIndex = (size != 0) ? (size - 1) * -1 : 0;
			
			// 基本は4ライン分のみ表示で、それ以下なら必要分を表示する
			int num = (size < MAX_LINE_NUMBER) ? size : MAX_LINE_NUMBER;
			
			for (int i = 0; i < num; ++i)
			{
				// Initial y = (i - 1) * -126, so plates start at 126, 0, -126 and -252;
				// ResetScrollView later restacks them at i * -126.
				GameObject itemObj = RoomUtil.CreatePrefab(_prefabMysetPanel, _wrapContent.gameObject, 0.0f, ( i - 1 ) * -1 * ( PLATE_HEIGHT + PLATE_OFFSET ));
				RoomMysetListPlate wrapItem = itemObj.GetComponent<RoomMysetListPlate>();
				wrapItem.Init();
				
				_mysetPanels.Add( itemObj );
			}
			
			_wrapContent.onInitializeItem = ( obj, inIndex, realIndex ) => {
				// Example: realIndex -3 becomes 3 and then maps to myset key 4 in SetData.
				SetData(obj, inIndex, realIndex * -1);
			};
			
		}
		
		// ScrollViewの停止と有効化
		private void ResetScrollView()
		{
			_scrollView.enabled = true;
			_scrollBar.foregroundWidget.enabled = true;
			_scrollBar.backgroundWidget.enabled = true;
			_scrollView.ResetPosition();
			
			int size = _mysetPanels.Count;

			// Counts plates, not mysets: 5 mysets create 4 plates and scrolling is on; 2 mysets
			// create 2 plates and scrolling is off.
			if ( size > NO_SCROLL_NUMBER )
			{
				_scrollView.enabled = true;
				_scrollBar.foregroundWidget.enabled = true;
				_scrollBar.backgroundWidget.enabled = true;
			} else {
				_scrollView.enabled = false;
				_scrollBar.foregroundWidget.enabled = false;
				_scrollBar.backgroundWidget.enabled = false;
			}
			
			size = _mysetPanels.Count;
			
			for ( int i = 0; i < size; ++i )
			{
				Vector3 position = _mysetPanels[ i ].gameObject.transform.localPosition;
				position.y = i * -1 * ( PLATE_HEIGHT + PLATE_OFFSET );
				_mysetPanels[ i ].gameObject.transform.localPosition = position;
			}
			
			_wrapScrollBar.Init();
			
			// Runs after the restack so the wrap content re-sorts the plates from their new
			// positions and assigns them data.
			_wrapContent.SortBasedOnScrollMovement();
		}
		
		// ScrollViewの作成の為に使用
		private void SetData( GameObject obj, int inIndex, int realIndex )
		{
			int size = _roomDataManager.mySetData.Count;

			// An index past the last myset leaves that plate's contents unchanged.
			if ( size > realIndex )
			{
				//　MySetDataは、1始まりで、1から始まるマイセットの要素数分作成（１が初期セットを表すので順番とあってる
				int mySetPlace = realIndex + 1; //0からマイセットの要素が始まると混乱するので、配置場所は+1しとく

				// Assumes the myset keys run from 1 to Count without gaps; a missing key would
				// fail on this lookup.
				MySetData mysetData = _roomDataManager.mySetData[mySetPlace]; //これもIndexがマイセットの配置場所を示しているので+1してる
				RoomMysetListPlate plate = _mysetPanels[ inIndex ].GetComponent<RoomMysetListPlate>();
				
				plate.SetMysetInfo(mySetPlace, mysetData);
			}
		}


		public void OnClickExpandButton()
		{
			if (RoomController.instance.state == RoomController.StateType.MySet)
			{
				// Checked in this order: a storehouse already at its maximum takes priority over
				// too few jewels, and the expand popup opens only when neither applies. Nothing
				// happens outside the MySet state.
				bool flgStoreMax = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.roomStrageMaxNum >= GameDefine.ROOM_STOREHOUSE_MAX;
				bool flgGratherThanNeedJewelNum = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount() >= Shop.NEED_JEWEL_NUM_FOR_EXPAND_STOREHOUSE_NUM;

				if (flgStoreMax)
				{
					SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_MAX);
				}
				else if (!flgGratherThanNeedJewelNum)
				{
					SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_NO_JEWEL);
				}
				else
				{
					SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.STOREHOUSE_EXPAND);
				}
			}
		}

		#endregion
	}
}
