/*
 * Builds the sound-booth top grid: the sound-booth live list is shown four jackets per line in a
 * recycling UIWrapContent that creates at most three line objects. Init collects live ids sold as
 * room items and hooks the wrap content's item callback. Reset rebuilds jacket data and open
 * states, derives the line count, and creates or repositions lines. The wrap content then calls
 * SetData to fill each recycled line with up to four jackets. A jacket is closed when its live is
 * sold as a room item and no non-null difficulty detail has a status other than Close; those live
 * ids form the non-open list passed to every line.
 */
namespace Stage
{
	using System.Collections.Generic;
	using UnityEngine;

	public class RoomPopupSoundBoothTop : MonoBehaviour
	{
		private const int		PLATE_HEIGHT				= 194;
		private const int		PLATE_OFFSET				= 32;
		private const int		MAX_LINE_NUMBER				= 3;	// UIに同時に並ぶ一列の最大数
		private const int		WIDTH_PANEL_NUMBER			= 4;	// 一列に並ぶ項目数
		/// <summary>
		/// Compared with the jacket count, not the line count. One jacket leaves scrolling off,
		/// while two or more turn it on.
		/// </summary>
		private const int		NO_SCROLL_NUMBER			= 1;

		/// <summary>
		/// Restored on every ResetScrollView, together with the clip offset, before ResetPosition.
		/// </summary>
		private	readonly Vector3	SCROLL_VIEW_POSITION	= new Vector3( -10.0f, 98.0f );
		private readonly Vector2	SCROLL_VEIW_OFFSET		= new Vector2( 0.0f, -103.0f );

		[SerializeField]
		private UIScrollView			_scrollView			= null;
		[SerializeField]
		private UIScrollBar				_scrollBar			= null;
		[SerializeField]
		private UIWrapContent			_wrapContent		= null;
		[SerializeField]
		private WrapScrollBar			_wrapScrollBar		= null;

		[SerializeField]
		private UILabel					_labelTitle			= null;

		[SerializeField]
		private GameObject				_prefabJacketPanelsLine		= null;

		/// <summary>
		/// Replaced on every Reset. Its indices match _jacketDataList one to one.
		/// </summary>
		private List<WorkLiveData.LiveData>		_liveDataList		= new List<WorkLiveData.LiveData>();
		/// <summary>
		/// Line objects are created on demand and kept for reuse. SetScrollview never grows this
		/// list past MAX_LINE_NUMBER.
		/// </summary>
		private List<RoomSoundBoothTopJacketsLine>	_jacketsLineList	= new List<RoomSoundBoothTopJacketsLine>();
		private List<RoomJacketData>			_jacketDataList		= new List<RoomJacketData>(); 
		/// <summary>
		/// Appended by Init without clearing. Only Contains checks read it, so repeated ids do not
		/// change the result.
		/// </summary>
		private List<int>						_buyLiveDataIdList	 = new List<int>();
		/// <summary>
		/// Cleared and rebuilt on each Reset.
		/// </summary>
		private List<int>						_nonOpneLiveDataIdList	= new List<int>();
		
		//UIのセットに使うパラメータ
		private int[]	_jacketIdData		= new int[ WIDTH_PANEL_NUMBER ];
		/// <summary>
		/// Reused for every full line, so the same array instances reach each line's
		/// SetJacketDatas. Partial lines get freshly allocated arrays instead.
		/// </summary>
		private bool[]	_jacketOpenData		= new bool[ WIDTH_PANEL_NUMBER ];
		private int[]	_jacketIndex		= new int[ WIDTH_PANEL_NUMBER ];

		/// <summary>
		/// A value type: each entry is filled on a local copy and then added to the list.
		/// </summary>
		private struct RoomJacketData
		{
			private int _jacketId;
			private bool _open;
			public int jacketId {
				get { return _jacketId; }
				set { _jacketId = value; }
			}

			public bool open {
				get { return _open; }
				set { _open = value; }
			}
		}

		public void Init()
		{
			_labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Room0064 );

			GetLiveDataIdListOfBuySoundBooth();
			InitScrollview();
			ResetScrollView();
		}

		/// <summary>
		/// Integer division already floors. For example, 9 jackets give (8/4)+1 = 3 lines, 8
		/// jackets give (7/4)+1 = 2, and an empty list gives 0.
		/// </summary>
		public void Reset()
		{
			GetJacketDataList();

			// 並ぶオブジェクトの縦列数
			int maxLineNum;
			if ( _jacketDataList.Count == 0 )
			{
				maxLineNum	= 0;
			}
			else
			{
				maxLineNum	= (int)Mathf.Floor( ( _jacketDataList.Count - 1 ) / WIDTH_PANEL_NUMBER ) + 1;
			}

			SetScrollview( maxLineNum );
		}

		public void FinishOpenPopup()
		{
			ResetScrollView();
			RoomSingleton<RoomTouchEventManager>.instance.state = RoomTouchEventManager.eState.Usually;
		}

		/// <summary>
		/// Records the rewardID of every room item whose reward type is LiveData. These are the
		/// lives that can be bought in the booth.
		/// </summary>
		private void GetLiveDataIdListOfBuySoundBooth()
		{
			var roomItems = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetAllData();
			
			foreach( int key in roomItems.Keys )
			{
				if ( roomItems[key].rewardType != GameDefine.eRewardType.LiveData ) continue;

				_buyLiveDataIdList.Add( ( int )roomItems[key].rewardID );
			}
		}

		/// <summary>
		/// SoundBoothの陳列UIの生成
		/// </summary>
		private void InitScrollview()
		{
			// 項目の縦サイズ
			_wrapContent.itemSize		= 226;//「上部バー」または「縦方向の間隔(0)」+Line1本(225)+縦余白(1)[画像の配置自体は奥行調整用の黒帯背景があるので10px下にずらしている]
			_wrapContent.onInitializeItem	= ( GameObject obj, int inIndex, int realIndex ) =>
			{
				SetData( obj, inIndex, realIndex * -1 );
			};
		}

		/// <summary>
		/// SoundBoothのUIのパネルラインをセットする
		/// </summary>
		private void SetScrollview( int maxLineNum )
		{
			// 履歴が一件も無い場合
			_wrapContent.maxIndex		= 0;
			// The index range runs from -(n-1) up to 0. For example, three lines allow -2 through
			// 0, and no lines collapses the range to 0.
			_wrapContent.minIndex		= maxLineNum == 0 ? 0 : -1 * (maxLineNum - 1);

			int wrapCount = _jacketsLineList.Count ;

			// New lines are created only when more are needed and fewer than three exist. With
			// none existing and 5 needed, 3 are created; with 1 existing and 2 needed, 1 is
			// created. Each new line is placed at y = -226 times its position in the list.
			if ( ( maxLineNum > wrapCount ) && ( MAX_LINE_NUMBER > wrapCount ) )
			{
				int count = ( maxLineNum >= MAX_LINE_NUMBER ) ? ( MAX_LINE_NUMBER - wrapCount ) : ( maxLineNum - wrapCount );
				
				for( int i = 0; i < count; i++ )
				{
					RoomSoundBoothTopJacketsLine jacketsLine = RoomUtil.CreatePrefab( _prefabJacketPanelsLine, _wrapContent.gameObject, 0, ( wrapCount + i ) * -226 ).GetComponent<RoomSoundBoothTopJacketsLine>();
					jacketsLine.Init( _scrollView );
					_jacketsLineList.Add( jacketsLine );
				}
				ResetPanelsPosition();

			}
			else if ( maxLineNum != 0 )
			{
				ResetPanelsPosition();
			}

			ResetScrollView();
		}

		/// <summary>
		/// Restores the fixed panel position and clip offset after the wrap scroll bar is
		/// reinitialized and the items are re-sorted, then resets the view to its start. Scrolling
		/// is finally enabled only when there are more jackets than NO_SCROLL_NUMBER.
		/// </summary>
		private void ResetScrollView()
		{
			_scrollView.enabled				= true;
			_scrollBar.foregroundWidget.enabled	= true;
			_scrollBar.backgroundWidget.enabled	= true;

			_wrapScrollBar.Init();
			_wrapContent.SortBasedOnScrollMovement();


			_scrollView.panel.transform.localPosition = SCROLL_VIEW_POSITION;
			_scrollView.panel.clipOffset = SCROLL_VEIW_OFFSET;
			_scrollView.ResetPosition();

			//スクロールの必要がある場合trueを
			int jacketNumber = _jacketDataList.Count;


			if( jacketNumber > NO_SCROLL_NUMBER )
			{

				_scrollView.enabled				= true;
				_scrollBar.foregroundWidget.enabled	= true;
				_scrollBar.backgroundWidget.enabled	= true;
			}
			else
			{
				_scrollView.enabled				= false;
				_scrollBar.foregroundWidget.enabled	= false;
				_scrollBar.backgroundWidget.enabled	= false;
			}
		}
		//要素の並び方の修正を行う
		private void ResetPanelsPosition()
		{
			// Keeps the first line's x and z values and restacks every line at y = 0, -226, -452
			// and so on, in list order.
			int count = _jacketsLineList.Count;

			if ( count == 0)
				return;

			Vector3 defaultPosition = _jacketsLineList[0].gameObject.transform.localPosition;
			for( int i = 0; i < count; i++)
			{
				defaultPosition.y = i * -226;
				_jacketsLineList[i].gameObject.transform.localPosition = defaultPosition;
			}
		}

		/// <summary>
		/// Every live starts open. Lives sold as room items are closed and reopen at the first
		/// non-null detail whose status is not Close. A live with no such detail, including one
		/// with an empty detail array, stays closed and is listed as non-open.
		/// </summary>
		private void GetJacketDataList()
		{
			_jacketDataList.Clear();
			_nonOpneLiveDataIdList.Clear();

			_liveDataList = WorkDataUtil.GetSoundBoothList();

			for( int i = 0; i < _liveDataList.Count; i++ )
			{
				RoomJacketData roomJacketData = new RoomJacketData();

				var liveData = _liveDataList[i];

				roomJacketData.jacketId	= ( int )liveData.GetJacketId();
				roomJacketData.open		= true;

				if ( _buyLiveDataIdList.Contains( ( int )liveData.GetId() ) == true )
				{
					roomJacketData.open	= false;

					// music_IDの楽曲を解禁できる公演を探索
					WorkLiveDetailData.LiveDetailData[] liveDetailDataList = liveData.GetLiveDetailDataList();
					for( int j = 0; j < liveDetailDataList.Length; j++)
					{
						if ( liveDetailDataList[j] == null )
							continue;

						LiveDefine.eLiveStatus status = ( LiveDefine.eLiveStatus )( int )liveDetailDataList[j].status;
						if ( status == LiveDefine.eLiveStatus.Close )
							continue;

						// 一公演でも解禁されている場合は終了
						if( roomJacketData.open == false )
						{
							roomJacketData.open = true;
							break;
						}
					}
					if ( roomJacketData.open == false )
					{
						_nonOpneLiveDataIdList.Add( ( int )liveData.GetId() );
					}
				}
				_jacketDataList.Add( roomJacketData );
			}
		}

		/// <summary>
		/// 各UIにJacketの情報を渡す
		/// </summary>
		/// <param name="obj">UI object</param>
		/// <param name="inIndex">WrapContentの要素番号(0～)</param>
		/// <param name="realIndex">ユーザの取得している楽曲数の要素番号(0～)</param>
		private void SetData( GameObject obj, int inIndex, int realIndex )//UIでスクロールを走査したときに自動で実行
		{
			// A full line is filled when the data count reaches realIndex*4+4. Otherwise only the
			// remainder is filled. With 10 jackets, realIndex 2 gives a count of 2, so jackets 8
			// and 9 are set. realIndex 3 gives -2, and this method leaves the line untouched.
			int jacketDataCount = _jacketDataList.Count;//WrapContentの描画が複雑で、オブジェクトの表示/非表示と座標の移動を同時に行っているので辻褄合わせ
			//ユーザーの持っている楽曲数が最終要素の要素番号に満たない場合の処理
			if ( jacketDataCount < realIndex * WIDTH_PANEL_NUMBER + WIDTH_PANEL_NUMBER )
			{
				//realIndexが取得している楽曲数から見て、最終要素の場合のjacketDataCountとの差
				int count = jacketDataCount - realIndex * WIDTH_PANEL_NUMBER;

				//countが0の時は情報を取得できないので実行しない
				if ( count > 0 )
				{
					int[]	jacketId	= new int[ count ];
					bool[]	jacketOpenState	= new bool[ count ];
					int[]	jacketIndex	= new int[ count ];

					//要素の持ち方情報からjacketとjacketの解禁状況の情報を得てセットする
					int i;
					int max;

					for ( i = 0, max = count; i < max; i++ )
					{
						jacketId[i] = _jacketDataList[realIndex * WIDTH_PANEL_NUMBER + i].jacketId;
						jacketOpenState[i] = _jacketDataList[realIndex * WIDTH_PANEL_NUMBER + i].open;
						jacketIndex[i] = realIndex * WIDTH_PANEL_NUMBER + i;
					}
					// inIndex selects the recycled line object, while realIndex selects which data
					// it shows.
					_jacketsLineList[inIndex].SetJacketDatas( jacketId, jacketOpenState, jacketIndex, _liveDataList, _nonOpneLiveDataIdList );
				}
				else
				{
					//オブジェクトがすべて表示されている場合はこの処理を行わない
				}
			}
			else
			{
				int i;
				int max;
				for ( i = 0, max = WIDTH_PANEL_NUMBER; i < max; i++ )
				{
					_jacketIdData[i]		= _jacketDataList[realIndex * WIDTH_PANEL_NUMBER + i].jacketId;
					_jacketOpenData[i]	= _jacketDataList[realIndex * WIDTH_PANEL_NUMBER + i].open;
					_jacketIndex[i]		= realIndex * WIDTH_PANEL_NUMBER + i;
				}
				_jacketsLineList[inIndex].SetJacketDatas( _jacketIdData, _jacketOpenData, _jacketIndex, _liveDataList, _nonOpneLiveDataIdList );
			}
		}
	}
}
