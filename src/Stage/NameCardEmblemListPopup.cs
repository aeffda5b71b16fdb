/*
 * Drives a scrolling popup of name card emblems from which up to two can be picked. Init builds
 * one EmblemInfo per master emblem, sorted by display order. ChangeVisibleEmblemList then fills
 * the visible list with usable entries, and OpenEmblemList builds or rebuilds the wrap scroll with
 * three emblems per line. As rows are filled, SetPlateData queues icon downloads in 21-emblem
 * blocks, tracked by a bit array, and sets up the row's buttons. Selection state is two emblem ids
 * in _selectEmblemIndex, which click handling, row filling and ChangeSelectEmblem all read and
 * write.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Stage
{
	public class NameCardEmblemListPopup : MonoBehaviour
	{
		/// <summary>
		/// Three emblems make one scroll line. Seven lines make a 21-emblem page, which is also the
		/// size of one load block, and one download pass spans three blocks, or 63 emblems.
		/// </summary>
		public const	short							LINE_EMBLEM_MAX_NUM		= 3;
		public const	short							PAGE_LINE_MAX_NUM		= 7;
		public const	short							PAGE_EMBLEM_MAX_NUM		= 21;
		public const	short							LOAD_PAGE_MAX_NUM		= 3;
		public const	short							LOAD_EMBLEM_MAX_NUM		= 63;
		public const	short							LOAD_START_INDEX		= 42;

		[SerializeField]
		private			WrapScrollManager				_wrapScrollManager;
		[SerializeField]
		private			UIScrollView					_scrollView;
		[SerializeField]
		private			GameObject						_prefabEmblemButton;
		[SerializeField]
		private			UILabel							_titleLabel;
		[SerializeField]
		private			UILabel							_explainLabel;

		/// <summary>
		/// Per-emblem entry built from master data and the user's holdings. The same instances are
		/// shared by the full list, the visible list and the selected-info fields.
		/// </summary>
		public class EmblemInfo
		{
			public int Id;
			public int DispOrder;
			public bool IsUsable;
			public bool IsTerm;
			public int Rank;

			public EmblemInfo()
			{
			}

			/// <summary>
			/// Sorts by DispOrder in ascending order; a negative result places a first.
			/// </summary>
			public static int CompareDispOrder(EmblemInfo a, EmblemInfo b)
			{
				return a.DispOrder - b.DispOrder;
			}

			public void Clear()
			{
				Id = 0;
				DispOrder = 0;
				IsUsable = false;
				IsTerm = false;
				Rank = 0;
			}
		}

		public enum selectId
		{
			First,
			Second,
			Max,
		}

		/// <summary>
		/// _emblemInfoList holds every master emblem in display order and is built once.
		/// _visibleEmblemList is the filtered subset the scroll shows, and all row, download and
		/// selection indexes refer to it.
		/// </summary>
		private List<EmblemInfo>		_emblemInfoList;
		private List<EmblemInfo>		_visibleEmblemList;
		/// <summary>
		/// Holds the two selected emblem ids, not list positions; 0 marks an empty slot.
		/// </summary>
		private int[]					_selectEmblemIndex		= new int[2];
		private EmblemInfo				_selectEmblemInfo1;
		private EmblemInfo				_selectEmblemInfo2;
		/// <summary>
		/// The _equip fields mark the buttons now showing the equipped icons. The _select fields
		/// mark the buttons found for the current selection, and ChangeEquipEmblem moves the equip
		/// marks onto them.
		/// </summary>
		private NameCardEmblemIconButton	_equipEmblemButton1;
		private NameCardEmblemIconButton	_equipEmblemButton2;
		private NameCardEmblemIconButton	_selectEmblemButton1;
		private NameCardEmblemIconButton	_selectEmblemButton2;
		/// <summary>
		/// Buttons filled by ChangeEmblem since the list was last reopened. Click handling walks
		/// this list to update each button's enable state and icons.
		/// </summary>
		private List<NameCardEmblemIconButton>	_emblemButtonList		= new List<NameCardEmblemIconButton>();

		protected bool					_isInit;
		private bool					_isEnablePrevScroll;
		/// <summary>
		/// One bit per 21-emblem block, set once a download starting at that block has been queued.
		/// </summary>
		private BitArray				_loadedBlockFlag;
		private bool					_isCreateScrollView;
		private MasterDataManager		_masterDataManager;

		/* ============================================================================================== */
		public int[] selectEmblemIndex { get { return _selectEmblemIndex; } }
		public EmblemInfo selectEmblemInfo { get { return _selectEmblemInfo1; } }
		public EmblemInfo selectEmblemInfo2 { get { return _selectEmblemInfo2; } }

		/* ============================================================================================== */
		public virtual void Init()
		{
			if ( _isInit ) {
				return;
			}

			// Must be set before CreateEmblemList, which reads the master emblems through this
			// field.
			_masterDataManager			= SingletonMonoBehaviour<MasterDataManager>.instance;

			CreateEmblemList();

			_isInit = true;

			// Empty infos, so the selection getters return objects before anything has been
			// selected.
			_selectEmblemInfo1			= new EmblemInfo();
			_selectEmblemInfo2			= new EmblemInfo();
			
			_titleLabel.text			= _masterDataManager.GetStaticText( StaticText.TextId.NameCard0139 );
			_explainLabel.text			= _masterDataManager.GetStaticText( StaticText.TextId.NameCard0143 );
		}

		public void OpenEmblemList()
		{
			// Rows needed for the visible list. This list stays empty after Init until
			// ChangeVisibleEmblemList fills it.
			int wrapNum					= CalcWrapNum( _visibleEmblemList.Count );

			if ( _isCreateScrollView ) {
				// ChangeEmblem re-adds buttons as the rebuilt rows are filled, so the old ones are
				// dropped first.
				if ( _emblemButtonList.Count > 0 ) {
					_emblemButtonList.Clear();
				}

				// Moves the equip icons onto the buttons of the current selection before the rows
				// are rebuilt.
				ChangeEquipEmblem();
				_wrapScrollManager.RecreateScrollView( wrapNum, true, null, false );
			} else {
				// First open: InitPlate builds each row's three buttons, and SetPlateData receives
				// a row and its line index to fill it.
				_wrapScrollManager.CreateList( wrapNum, InitPlate, SetPlateData );
				_isCreateScrollView		= true;
			}

		}

		/// <summary>
		/// Hides the equipped icons on the buttons marked before, then shows the first and second
		/// icons on the buttons last recorded for the selection and marks those as equipped.
		/// </summary>
		public void ChangeEquipEmblem()
		{
			if ( _equipEmblemButton1 != null ) {
				_equipEmblemButton1.SetEquipIconActive( false );
			}

			if ( _equipEmblemButton2 != null ) {
				_equipEmblemButton2.SetEquipIconActive( false );
			}

			if ( _selectEmblemButton1 != null ) {
				_selectEmblemButton1.SetEquipIconActive( true );
				_equipEmblemButton1		= _selectEmblemButton1;
			}

			if ( _selectEmblemButton2 != null ) {
				_selectEmblemButton2.SetEquipIconActive2( true );
				_equipEmblemButton2		= _selectEmblemButton2;
			}
		}

		/// <summary>
		/// Syncs the selected-info fields and the id slots to the two given ids.
		/// OnClickEmblemButton calls this last, so the infos match the slots after each click.
		/// </summary>
		public void ChangeSelectEmblem( int emblemId1, int emblemId2 = 0 )
		{
			// An id of 0 resets the stored info to an empty one. An id that is not in the visible list
			// gives index -1, and the indexer then throws.
			if ( emblemId1 > 0 ) {
				int index1					= SearchVisibleEmblemIndex( emblemId1 );
				_selectEmblemInfo1			= _visibleEmblemList[index1];
			} else {
				_selectEmblemInfo1			= new EmblemInfo();
			}

			if ( emblemId2 > 0 ) {
				int index2					= SearchVisibleEmblemIndex( emblemId2 );
				_selectEmblemInfo2			= _visibleEmblemList[index2];
			} else {
				_selectEmblemInfo2			= new EmblemInfo();
			}

			_selectEmblemIndex[0] = emblemId1;
			_selectEmblemIndex[1] = emblemId2;
		}

		public void OnClickEmblemButton( NameCardEmblemIconButton emblem_button )
		{
			if ( emblem_button == null ) {
				return;
			}
			int id						= emblem_button.emblemId;

			// Clicking the first selection removes it, and any second selection moves up to slot
			// 0. For example, slots {5, 8} become {8, 0} after clicking 5.
			if ( _selectEmblemIndex[0] == id ) {
				emblem_button.enabled			= true;

				if ( _selectEmblemIndex[ 1 ] > 0 ) {
					_selectEmblemIndex[0]		= _selectEmblemIndex[ 1 ];
					_selectEmblemIndex[1]		= 0;
					emblem_button.SetEquipIconActive( false );
					emblem_button.SetEquipIconActive2( false );
					emblem_button.SetSelectFrameActive( false );
				} else {
					_selectEmblemIndex[0]		= 0;
					emblem_button.SetEquipIconActive( false );
					emblem_button.SetEquipIconActive2( false );
					emblem_button.SetSelectFrameActive( false );
				}
			} else if ( _selectEmblemIndex[1] == id ) {
				// Clicking the second selection only empties slot 1.
				emblem_button.enabled			= true;
				emblem_button.SetEquipIconActive2( false );
				emblem_button.SetSelectFrameActive( false );
				_selectEmblemIndex[1]		= 0;
			} else if ( _selectEmblemIndex[0] == 0 ) {
				// An emblem that is not selected fills slot 0 if it is empty, otherwise slot 1,
				// replacing whatever id was there.
				_selectEmblemIndex[0]		= emblem_button.emblemId;
				emblem_button.SetEquipIconActive( true );
				emblem_button.SetSelectFrameActive( true );
			} else {
				_selectEmblemIndex[1]		= emblem_button.emblemId;
				emblem_button.SetEquipIconActive2( true );
				emblem_button.SetSelectFrameActive( true );
			}			

			// While a slot is free, every tracked button is enabled and the slot-0 button gets its
			// equipped icon. With both slots taken, only the two selected buttons stay enabled,
			// and they are recorded for ChangeEquipEmblem.
			for ( int i = 0; i < _emblemButtonList.Count; i++ ) {
				NameCardEmblemIconButton	button	= _emblemButtonList[i];
				if ( _selectEmblemIndex[0] == 0 || _selectEmblemIndex[1] == 0 ) {
					if ( _selectEmblemIndex[0] == button.emblemId ) {
						button.SetEquipIconActive( true );
					}
					button.SetButtonEnable( true );
				} else if ( _selectEmblemIndex[0] == button.emblemId ) {
					button.SetEquipIconActive( true );
					button.SetButtonEnable( true );
					_selectEmblemButton1		= button;
				} else if ( _selectEmblemIndex[1] == button.emblemId ) {
					button.SetEquipIconActive2( true );
					button.SetButtonEnable( true );
					_selectEmblemButton2		= button;
				} else {
					button.SetButtonEnable( false );
				}
			}

			ChangeSelectEmblem( _selectEmblemIndex[0], _selectEmblemIndex[1] );
		}

		private void CreateEmblemList()
		{
			Dictionary<int, MasterEmblem.Emblem>	emblemList		= _masterDataManager.masterEmblem.dictionary;
			_emblemInfoList				= new List<EmblemInfo>( emblemList.Count );
			_visibleEmblemList			= new List<EmblemInfo>( emblemList.Count );

			WorkUserData.UserData	userData		= SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			foreach ( MasterEmblem.Emblem masterEmblem in emblemList.Values ) {
				EmblemInfo info					= new EmblemInfo();
				info.Id							= masterEmblem.id;
				info.DispOrder					= masterEmblem.dispOrder;
				info.IsUsable					= userData.isUsableEmblem( masterEmblem.id );
				info.IsTerm						= TimeUtil.IsTermTime( masterEmblem.startDate, masterEmblem.endDate, 0L );
				// Rank is read from the user's owned-emblem dictionary only for usable emblems
				// other than the one listed id. That id, like every unusable emblem, gets rank 0.
				if ( info.IsUsable && masterEmblem.id != 1000001 ) {
					info.Rank					= userData.haveEmblemDic[ masterEmblem.id ];
				}
				else {
					info.Rank					= 0;
				}
				_emblemInfoList.Add( info );
			}

			// Visible positions, and so the load blocks, follow this order.
			_emblemInfoList.Sort( EmblemInfo.CompareDispOrder );

			// ブロック数
			int loadBlockMax				= CalcLoadBlock( _emblemInfoList.Count ) + 1;
			// Sized from the full list so it covers any filtered visible list. For example, 50
			// emblems give 50 / 21 = 2, plus 1, so three blocks numbered 0 to 2.
			_loadedBlockFlag				= new BitArray( loadBlockMax );
		}

		public void CreateDownloadEmblemList( int load_block, int emblemId1, int emblemId2 )
		{
			EmblemDownloadManager	dlManager		= SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			
			// Prepares the download manager, queues both selected emblems in small and large sizes
			// plus the emblems from load_block onward, then stores the ids as the selection.
			dlManager.prepareLoad( EmblemDefine.IconSize.Size_L );
			dlManager.AddLoadEmblem( emblemId1, EmblemDefine.IconSize.Size_S );
			dlManager.AddLoadEmblem( emblemId2, EmblemDefine.IconSize.Size_S );
			dlManager.AddLoadEmblem( emblemId1, EmblemDefine.IconSize.Size_L );
			dlManager.AddLoadEmblem( emblemId2, EmblemDefine.IconSize.Size_L );

			AddDownloadEmblemList( load_block );

			_selectEmblemIndex[0]		= emblemId1;
			_selectEmblemIndex[1]		= emblemId2;

			// If both ids are equal, only the first info is set. An id that is not found leaves
			// its info unchanged.
			for ( int i = 0; i < _visibleEmblemList.Count; i++ ) {
				if ( _selectEmblemIndex[0] == _visibleEmblemList[i].Id ) {
					_selectEmblemInfo1		= _visibleEmblemList[i];
				} else if ( _selectEmblemIndex[1] == _visibleEmblemList[i].Id ) {
					_selectEmblemInfo2		= _visibleEmblemList[i];
				}
			}
		}

		public void AddDownloadEmblemList( int load_block )
		{
			EmblemDownloadManager	dlManager		= SingletonMonoBehaviour<EmblemDownloadManager>.instance;

			// Queues up to 63 emblems, or three blocks, from the block's first index. For example,
			// with 100 visible and block 2, the start is 42 and the count is min(100 - 42, 63) =
			// 58, so indexes 42 to 99 are queued.
			int startLoadIndex					= CalcLoadStartIndex( load_block );
			int endLoadIndex					= _visibleEmblemList.Count - startLoadIndex;
			endLoadIndex							= ( endLoadIndex > LOAD_EMBLEM_MAX_NUM ) ? LOAD_EMBLEM_MAX_NUM : endLoadIndex;

			for ( int i = startLoadIndex; i < startLoadIndex + endLoadIndex; i++ ) {
				// Emblems the user cannot use get no icon download.
				if ( ! _visibleEmblemList[i].IsUsable ) {
					continue;
				}

				dlManager.AddLoadEmblem( _visibleEmblemList[i].Id, EmblemDefine.IconSize.Size_L );
				dlManager.AddLoadEmblem( _visibleEmblemList[i].Id, EmblemDefine.IconSize.Size_S );
			}

			// Only the starting block is marked, even though the queued items may span up to three
			// blocks.
			_loadedBlockFlag.Set( load_block, true );
		}

		public void LoadEmblem( Action callback = null )
		{
			// Freezes scrolling while the queued icons load. The completion callback restores
			// scrolling before the caller's callback runs.
			StopScroll();
			EmblemDownloadManager	dlManager		= SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			dlManager.StartLoad( () =>
			{
				ResumeScroll();
				if ( callback != null ) {
					callback();
				}
			} );
			
		}

		public void CreateScrollView()
		{
			int wrapNum					= CalcWrapNum( _visibleEmblemList.Count );
			_wrapScrollManager.CreateList( wrapNum, InitPlate, SetPlateData );
		}

		public void RecreateScrollView()
		{
			int wrapNum					= CalcWrapNum( _visibleEmblemList.Count );
			_wrapScrollManager.RecreateScrollView( wrapNum, true, null, false );
		}

		public void MoveListLine( int line_index )
		{
			_wrapScrollManager.SetVScrollPosition( line_index );
		}

		public void StopScroll()
		{
			if ( _scrollView == null ) {
				return;
			}
			
			// The previous enabled state is saved so that ResumeScroll restores it instead of
			// always turning the view on.
			_isEnablePrevScroll			= _scrollView.enabled;
			_scrollView.enabled			= false;
		}

		public void ResumeScroll()
		{
			if ( _scrollView == null ) {
				return;
			}
			_scrollView.enabled			= _isEnablePrevScroll;
		}

		public int SearchVisibleEmblemIndex( int emblem_id )
		{
			// Linear search that returns the first visible position with this id, or -1.
			for ( int i = 0; i < _visibleEmblemList.Count; i++ ) {
				if ( _visibleEmblemList[i].Id == emblem_id ) {
					return i;
				}
			}

			return -1;
		}

		public void ChangeVisibleEmblemList( bool is_recreate )
		{
			// Button references and load flags are tied to positions in the old visible list, so
			// they are reset before the list is refilled with usable emblems only.
			_selectEmblemButton1	= null;
			_equipEmblemButton1		= null;
			_selectEmblemButton2	= null;
			_equipEmblemButton2		= null;
			_visibleEmblemList.Clear();
			_loadedBlockFlag.SetAll( false );

			CreateEmblemListUsable();

			if ( is_recreate ) {
				RecreateScrollView();
			}
		}

		private int CalcWrapNum( int emblem_num )
		{
			if ( emblem_num <= 0 ) {
				return 0;
			}

			// Rounds up so a partial row still gets a line. For example, 10 emblems give 10 / 3 =
			// 3.33, so 4 rows.
			float temp					= emblem_num / (float)LINE_EMBLEM_MAX_NUM;
			return Mathf.CeilToInt( temp );
		}

		private void CreateEmblemListUsable()
		{
			int dispNum					= 0;
			for ( int i = 0; i < _emblemInfoList.Count; i++ ) {
				// Only emblems the user can use are shown.
				if ( ! _emblemInfoList[i].IsUsable ) {
					continue;
				}
				_visibleEmblemList.Add( _emblemInfoList[i] );
				dispNum++;
			}
		}

		private void CreateEmblemListAll()
		{
			int dispNum					= 0;
			int usableNum				= 0;
			for ( int i = 0; i < _emblemInfoList.Count; i++ ) {
				// Keeps usable emblems and unusable ones whose IsTerm is set.
				if ( ! _emblemInfoList[i].IsUsable && ! _emblemInfoList[i].IsTerm ) {
					continue;
				}
				_visibleEmblemList.Add( _emblemInfoList[i] );
				dispNum++;

				if ( _emblemInfoList[i].IsUsable ) {
					usableNum++;
				}
			}
		}

		private void CreateEmblemListUnusable()
		{
			int dispNum					= 0;
			for ( int i = 0; i < _emblemInfoList.Count; i++ ) {
				// Keeps only unusable emblems whose IsTerm is set.
				if ( _emblemInfoList[i].IsUsable || ! _emblemInfoList[i].IsTerm ) {
					continue;
				}
				_visibleEmblemList.Add( _emblemInfoList[i] );
				dispNum++;
			}
		}

		/* ============================================================================================== */
		private void InitPlate( GameObject plate )
		{
			// Every row gets three buttons; ChangeEmblem hides the extra ones in a short last row.
			for ( int i = 0; i < LINE_EMBLEM_MAX_NUM; i++ ) {
				GameObject gameObject			= NGUITools.AddChild( plate, _prefabEmblemButton );
				NameCardEmblemIconButton	button	= gameObject.GetComponent<NameCardEmblemIconButton>();
				if ( button == null ) {
					continue;
				}

				button.SetScrollView( _scrollView );

				// The delegate finds its handler by this name string and passes the button as the
				// only argument. Renaming OnClickEmblemButton or changing its parameters would
				// break clicks.
				EventDelegate	eventDelegate	= new EventDelegate( this, "OnClickEmblemButton" );
				eventDelegate.parameters[ 0 ].value		 = button;
				button.SetClickCallback( eventDelegate );
			}
		}

		private void SetPlateData( GameObject game_object, int index )
		{
			int startIndex				= index * LINE_EMBLEM_MAX_NUM;
			int loadBlock				= CalcLoadBlockAround( startIndex );
			if ( ! _loadedBlockFlag.Get( loadBlock ) ) {
				AddDownloadEmblemList( loadBlock );
				LoadEmblem();
			}

			ChangeEmblem( game_object, index );
		}

		public int CalcLoadBlock( int list_index )
		{
			return list_index / PAGE_EMBLEM_MAX_NUM;
		}

		public int CalcLoadBlockAround( int list_index )
		{
			// Steps back one block so that a load starting there also covers the block before the
			// current one. The result is clamped at 0 for the first block.
			int startBlock				= CalcLoadBlock( list_index ) - 1;
			if ( startBlock < 0 ) {
				startBlock					= 0;
			}

			return startBlock;
		}

		public int CalcLoadStartIndex( int load_block )
		{
			return load_block * PAGE_EMBLEM_MAX_NUM;
		}

		private void ChangeEmblem( GameObject game_object, int index )
		{
			int loop					= LINE_EMBLEM_MAX_NUM;

			// A short last row shows only the remaining emblems. For example, with 10 visible and
			// row 3, 10 < 12, so loop is 10 - 9 = 1.
			if ( _visibleEmblemList.Count < ( index + 1 ) * LINE_EMBLEM_MAX_NUM ) {
				loop						= _visibleEmblemList.Count - ( index * LINE_EMBLEM_MAX_NUM );
			}

			for ( int i = 0; i < game_object.transform.childCount; i++ ) {
				GameObject gameObject		= game_object.transform.GetChild( i ).gameObject;

				if ( i >= loop ) {
					gameObject.SetActive( false );
				} else {
					gameObject.SetActive( true );

					int index2					= index * LINE_EMBLEM_MAX_NUM + i;
					EmblemInfo info				= _visibleEmblemList[ index2 ];

					NameCardEmblemIconButton button	= gameObject.GetComponent<NameCardEmblemIconButton>();
					if ( button == null ) {
						continue;
					}

					_emblemButtonList.Add( button );

					button.ChangeEmblem( info.Id, info.IsUsable, false, info.Rank );
					button.SetSelectFrameActive( false );
					button.SetEquipIconActive( false );
					button.SetEquipIconActive2( false );
					button.realIndex			= index2;
					// Buttons start disabled and only the selected ones are re-enabled. When slot
					// 1 is empty, every button is enabled so that a new pick can be made.
					button.SetButtonEnable( false );

					if ( button.emblemId == _selectEmblemIndex[0] ) {
						_selectEmblemButton1		= button;
						button.SetSelectFrameActive( true );
						button.SetButtonEnable( true );
						button.SetEquipIconActive( true );
					}

					if ( button.emblemId == _selectEmblemIndex[1] ) {
						_selectEmblemButton2		= button;
						button.SetSelectFrameActive( true );
						button.SetButtonEnable( true );
						button.SetEquipIconActive2( true );
					}

					if ( _selectEmblemIndex[1] == 0 ) {
						button.SetButtonEnable( true );
					}
				}
			}
		}
	}
}
