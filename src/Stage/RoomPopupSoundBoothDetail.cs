/*
 * Runs the detail popup for a single sound-booth track. Init wires three parts together: a jacket
 * scroll list, a music plate, and a buy button. Selecting a jacket then routes through
 * SetJacketData, which refreshes the frame badges, the lower music plate and the info label, and
 * then decides whether the label scrolls. The class shares state across methods: the selected data
 * index, the currently playing music id and index, and the list of not-yet-unlocked live ids
 * handed in by SetNonOpneList. SetFrameInfo and SetMusicDatas read that list, and a completed
 * purchase removes an id from it. Init must run before anything else. SetNonOpneList must be
 * called before any jacket is selected, because that list is used directly.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Purchasing chains several steps: the confirm popup, the buy API, the download flow, and a
	/// conclusion popup that depends on whether the purchase unlocked a live.
	/// </summary>
	public class RoomPopupSoundBoothDetail : MonoBehaviour
	{
		public enum eSwitchButtonIndex
		{
			TRACK_LIST = 0,
			MUSIC_INFO,
		}

		/// <summary>
		/// ResetScrollView turns scrolling off while the label height is below this value. For
		/// example, a height of 240 leaves scrolling off, while 250 or more turns it on.
		/// </summary>
		private const int		THRETHOLD_LABEL_MUSIC_INFO	= 250;// 文言の高さが250を超えたらスクロールを有効にする
		private const int		MUSIC_PLATE_POS_X			= 194;
		private const int		MUSIC_PLATE_POS_Y			= -84;
		private const int		PLATE_HEIGHT				= 194;
		private const int		PLATE_OFFSET				= 32;
		private const int		MAX_LINE_NUMBER				= 3;	// UIに同時に並ぶ一列の最大数
		private const int		WIDTH_PANEL_NUMBER			= 4;	// 一列に並ぶ項目数
		private const int		NO_SCROLL_NUMBER			= 2;

		private const string	NON_OPEN_LIVE_PLAYABLE		= "text_cd_002";// 文言を(解禁条件をデビューに変更)
		private const string	NON_OPEN					= "text_cd_001";// 文言を(解禁条件を達成する)

		private const int		MAX_LABEL_NUM				= 15;	// 行頭禁則にする際の一行に収める文字数の最大数

		[SerializeField]
		private UIScrollView					_scrollView    = null;
		[SerializeField]
		private UIScrollBar						_scrollBar	   = null;
		[SerializeField]
		private RoomSoundBoothDetailJacketsScroll	_jacketScroll  = null;
		[SerializeField]
		private UILabel							_labelMusicInfo = null;

		[SerializeField]
		private GameObject						_parentJacketFrame	 = null;
		[SerializeField]
		private GameObject						_spriteWarningDL	 = null;
		[SerializeField]
		private UISprite						_spriteNonOpne		= null;
		[SerializeField]
		private GameObject						_spriteNew			= null;
		[SerializeField]
		private GameObject						_mask				= null;

		[SerializeField]
		private RoomSoundBoothDetailMusicPlate	_musicPlate		= null;

		[SerializeField]
		private UILabel							_labelTitle		= null;
		[SerializeField]
		private UILabel							_labelBuyButton	= null;

		private bool							_isInit					= false;
		/// <summary>
		/// Captured once in Init, before any scrolling. It is restored on every selection so a new
		/// track's text starts from the top.
		/// </summary>
		private Vector3							_defaultPositionLabelMusicInfo;

		/// <summary>
		/// True when the shown track's music id equals _playMusicId. It is passed to the music
		/// plate so the plate shows the playing state.
		/// </summary>
		private bool							_isPlaySelectMusic		= false;
		/// <summary>
		/// Set by SetFrameInfo and read by SetMusicDatas. SetJacketData must therefore call
		/// SetFrameInfo first.
		/// </summary>
		private bool							_isDownloadSelectMusic	= false;

		private List<WorkLiveData.LiveData>		_liveDataList			= null;		// ここのリストはコピーのコピーなので加工しても大丈夫
		/// <summary>
		/// Holds the caller's list itself, not a copy. Contains checks and the Remove after a
		/// purchase act on the same instance the caller holds.
		/// </summary>
		private List<int>						_nonOpneLiveDataIdList	= null;

		private EventDelegate					_callbackBuyButtonClick	= null;

		/// <summary>
		/// Ids of the track currently shown, set in SetMusicDatas. They stay -1 until the first
		/// selection, and the purchase callbacks read them when those callbacks run.
		/// </summary>
		private int								_liveId				= -1;
		private int								_musicId			= -1;

		/// <summary>
		/// Data index of the playing track, or -1 when nothing plays. It is exposed through
		/// playMusicDataIndex.
		/// </summary>
		private int								_playMusicDataIndex = -1;
		private int								_playMusicId		= -1;

		/// <summary>
		/// Index into _liveDataList of the last selected jacket. It is -1 until the scroll reports
		/// a selection.
		/// </summary>
		private int								_selectDataIndex	= -1;

		public int playMusicDataIndex { get { return _playMusicDataIndex; } }
		/// <summary>
		/// Runs only once; later calls return at the _isInit check. The same list instance becomes
		/// both this popup's data and the jacket scroll's data, so indices reported by the scroll
		/// address _liveDataList directly.
		/// </summary>
		public void Init( List<WorkLiveData.LiveData> list )
		{
			if( _isInit == true )
				return;

			_labelTitle.text		= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Room0064 );
			_labelBuyButton.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Room0068 );

			_liveDataList			= list;

			_defaultPositionLabelMusicInfo = _labelMusicInfo.gameObject.transform.localPosition;

			// Stays disabled until ResetScrollView decides from the label height.
			_scrollView.enabled		= false;

			// NGUI's EventDelegate resolves the target method by this name string, so renaming
			// OnClickBuyButton would stop the buy button from reaching it.
			_callbackBuyButtonClick = new EventDelegate( this, "OnClickBuyButton" );
			// The plate receives the play/stop handler, SetFrameInfo as a way to refresh the
			// frame, and the buy delegate.
			_musicPlate.Init( OnClickPlayOrStopButton, SetFrameInfo, _callbackBuyButtonClick );

			_jacketScroll.dataType		= LiveSelectJacketManager.eDataType.Normal;
			_jacketScroll.datas			= _liveDataList;
			_jacketScroll.Init();
			// Only the data index is used. The two flags supplied by the scroll are ignored here.
			_jacketScroll._selectJacket = ( int dataIndex, bool changeDataTypeFlag, bool liveDifficultyButtonFlag ) =>
			{
				SetJacketData( dataIndex );
			};

			_isInit						= true;

			// The mask stays active for every tutorial step except Finish.
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			if ( tutorialData.step == TutorialDefine.eTutorialStep.Finish )
			{
				_mask.SetActive( false );
			}
			else
			{
				_mask.SetActive( true );
			}
		}

		/// <summary>
		/// Ends any touch in progress, then stores the index before SetJacketData and SetDataIndex
		/// run, so those calls rebuild the scroll around the new selection.
		/// </summary>
		public void Reset( int selectDataIndex )
		{
			_jacketScroll.OnTouchEnded( -1 );
			_jacketScroll.selectNormalDataIndex = selectDataIndex;
			_jacketScroll.SetJacketData( true, false );
			_jacketScroll.SetDataIndex( false, true, false );
		}

		/// <summary>
		/// Stored by reference; later removals after a purchase also change the caller's list.
		/// </summary>
		public void SetNonOpneList( List<int> nonOpneList )
		{
			_nonOpneLiveDataIdList = nonOpneList;
		}

		/// <summary>
		/// Re-evaluates scroll enable state and position against the current label height once the
		/// popup has finished opening.
		/// </summary>
		public void FinishOpenPopup()
		{
			ResetScrollView();
		}		

		/// <summary>
		/// The order of these steps matters. SetFrameInfo sets the download flag that SetMusicDatas
		/// passes to the plate. SetMusicDatas rewraps and resizes the label whose height
		/// ResetScrollView compares. The label position is restored before ResetScrollView resets
		/// the view.
		/// </summary>
		private void SetJacketData( int dataIndex )
		{
			_selectDataIndex	= dataIndex;

			// フレームに表示させるデータの処理
			WorkLiveData.LiveData liveData = _liveDataList[ _selectDataIndex ];

			SetFrameInfo( liveData );

			// 下段に表示させるデータの処理
			SetMusicDatas( liveData );

			// 下段の要素の座標を初期位置に戻す
			SetDefaultPositionScrollViewChildren();

			//スクロールビューの有効設定と座標の初期化
			ResetScrollView();

			// Returns room touch handling to its normal state once the selection has been applied.
			RoomSingleton<RoomTouchEventManager>.instance.state = RoomTouchEventManager.eState.Usually;
		}

		/// <summary>
		/// Returns immediately unless the touch manager allows a sound-booth purchase. The confirm
		/// popup's Init runs only when CreatePopupContents returns true.
		/// </summary>
		private void OnClickBuyButton( MasterRoomItem.RoomItem masterRoomItem )
		{
			if( RoomSingleton<RoomTouchEventManager>.instance.IsTouchSoundBoothBuy() == false ) return;

			RoomUIManager popupManager = SingletonMonoBehaviour<RoomUIManager>.instance;

			if( popupManager.CreatePopupContents( RoomUIManager.ePopupType.SOUND_BOOTH_BUY_MUSIC ) == true )
			{
				popupManager.popupBuyMusicConfirm.Init();
			}
			
			// Registered before OpenPopup so the callback is already in place when the player
			// confirms. Each click replaces any callback left by an earlier click.
			RoomController.instance.callbackDecideBuyMusic = () =>
			{
				RoomController.instance.BuyMusicApiExec( (int)masterRoomItem.id, ( int userMoney ) =>
				{
					// The money value returned by the buy API replaces the local value, and the
					// displayed amount is refreshed.
					SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money = userMoney;
					SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();

					// After removal, SetFrameInfo treats this live as unlocked and hides the grey
					// mask. List.Remove simply returns false if the id was not present.
					_nonOpneLiveDataIdList.Remove( _liveId );
					_musicPlate.SetDataAfterBuyingMusic();

					// The live and music ids are read from the fields when this callback runs, so
					// they refer to the track shown at that moment.
					RoomController.instance.CallbackFuncPopupDecideMusicDownload( _liveId, _musicId, ( System.Action callback ) =>
					{
						// Refreshes the badges for the bought track, then hands control back to
						// the download flow through callback.
						SetFrameInfo( _liveDataList[_selectDataIndex] );
						callback();

						// 公演が解禁される場合はそれだけ表示したいのでPopupを切り替えてしまう 
						WorkLiveDetailData.LiveDetailData workLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[_liveId].GetLiveDetailData( LiveDefine.eLiveDifficulty.Debut );
						// If the Debut difficulty is unlocked by Cost and its open value equals
						// its own live data id, this purchase unlocks the live. In that case the
						// live is marked open and the live conclusion popup opens after the
						// TITLE_S popup closes. Otherwise the plain conclusion popup opens with
						// the live id.
						if ( workLiveData.GetOpenCategory() == (int)LiveDefine.eUnlockCondition.Cost
						  && workLiveData.GetOpenValue() == workLiveData.GetLiveDataId() )
						{
							SingletonMonoBehaviour<WorkDataManager>.instance.liveData.SetOpenLiveData( ( int )masterRoomItem.rewardID, ( int )masterRoomItem.rewardValue );
							popupManager.SetCallbackFuncOfPopupForTimingAction( RoomUIManager.ePopup.TITLE_S, Popup.eCallbackTiming.AFTER_CLOSE, () =>
							{
								StartCoroutine( OpenConclude( workLiveData.GetId()) );
							} );
						}
						else
						{
							SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup( RoomUIManager.ePopupType.SOUND_BOOTH_BUY_MUSIC_CONCLUDE, new object[] { _liveId } );
						}
					} );
				} );
			};
			popupManager.OpenPopup( RoomUIManager.ePopupType.SOUND_BOOTH_BUY_MUSIC, new object[] { ( int )masterRoomItem.id } );
		}

		/// <summary>
		/// Waits one frame, then opens the live conclusion popup with both the live id and the live
		/// detail id.
		/// </summary>
		private IEnumerator	OpenConclude( int liveDetailId )
		{
			yield return 0;
			SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup( RoomUIManager.ePopupType.SOUND_BOOTH_BUY_MUSIC_CONCLUDE_LIVE, new object[] { _liveId, liveDetailId } );
		}

		// 音楽を再生・停止する前に、現在再生しているID以外のToggleButtonをすべて解除する
		private void OnClickPlayOrStopButton( int playMusicId )
		{
			// A value of -1 means playback stopped and clears the playing index. Any other id
			// records the current selection; for example, starting playback while index 3 is
			// selected makes _playMusicDataIndex 3.
			_playMusicId = playMusicId;
			if ( _playMusicId != -1 )
			{
				_playMusicDataIndex = _selectDataIndex;
			}
			else
			{
				_playMusicDataIndex = -1;
			}
		}
		
		/// <summary>
		/// 下段の表示データの処理
		/// </summary>
		/// <param name="liveData"> 表示するライブの情報 </param>
		private void SetMusicDatas( WorkLiveData.LiveData liveData )
		{
			// Comparing against _playMusicId means that returning to a track that is still playing
			// shows it as playing.
			_liveId				= ( int )liveData.GetId();
			_musicId			= ( int )liveData.GetMusicId();
			_isPlaySelectMusic	= ( ( int )liveData.GetMusicId() == _playMusicId );

			_musicPlate.SetAllData( liveData, _isPlaySelectMusic, _isDownloadSelectMusic, _nonOpneLiveDataIdList.Contains( _liveId ), 1 );
			SetLabelMusicInfo( ( string )liveData.GetMusicInfoExplain() );
		}

		/// <summary>
		/// 曲の案内文言(設定・解禁条件)のラベルに情報のセットをする
		/// </summary>
		/// <param name="name"> 案内文言 </param>
		private void SetLabelMusicInfo( string name )
		{
			// Wraps the text at MAX_LABEL_NUM characters per line. The height is zeroed and
			// MakePixelPerfect recomputes the widget size for the new text; ResetScrollView later
			// compares that height with the threshold.
			_labelMusicInfo.text	= StageUtil.LineHeadWrap( name, MAX_LABEL_NUM );
			_labelMusicInfo.height	= 0;
			_labelMusicInfo.MakePixelPerfect();
		}

		/// <summary>
		/// In the tutorial view, both the New badge and the grey mask are forced on, and the method
		/// returns early. That path skips save data, the download check and frame activation.
		/// </summary>
		private void SetFrameInfo( WorkLiveData.LiveData liveData )
		{
			if( SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Tutorial )
			{
				_spriteNew.SetActive( true );
				_spriteNonOpne.gameObject.SetActive( true );
				return;
			}
			else
			{
				LocalData.RoomSaveData roomSaveData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
				// Loads the save data before querying it, so the looked-at check sees ids saved by
				// earlier views.
				roomSaveData.Load();

				// The first view of a live id shows New, records the id and saves immediately, so
				// later views of the same id hide the badge.
				if( roomSaveData.IsAlreadyLookedMusic( ( int )liveData.GetId() ) == true )
				{
					_spriteNew.SetActive( false );
				}
				else
				{
					_spriteNew.SetActive( true );

					roomSaveData.AddLookedMusicData( ( int )liveData.GetId() );
					roomSaveData.Save();

					// BGMボタンのNEWマークを更新する
					WorkRoomData roomData			= SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
					// The flag is off only while the footer's new icon for Room is rechecked, and
					// it is switched back on right after.
					roomData.shopNewTimeUpdateEnable	= false;
					SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon( Footer.eButtonType.Room );
					roomData.shopNewTimeUpdateEnable	= true;
				}			
			}
			// The music id is padded to four digits, so music id 12 checks "l/song_0012.acb". If
			// the file is present, the download warning is hidden.
			if( SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile( string.Format( "l/song_{0:D4}.acb", liveData.GetMusicId() ) ) == true )
			{
				_isDownloadSelectMusic = true;
				_spriteWarningDL.SetActive( false );
			}
			else
			{
				_isDownloadSelectMusic = false;
				_spriteWarningDL.SetActive( true );
			}

			// 非解禁楽曲のときグレーマスク
			if( _nonOpneLiveDataIdList.Contains( ( int )liveData.GetId() ) == false )
			{
				_spriteNonOpne.gameObject.SetActive( false );
			}
			else
			{
				_spriteNonOpne.gameObject.SetActive( true );

				//　非解禁の楽曲にコストで解禁される公演があるかどうかチェックして、表示を切り替える
				bool isCostLive = false;
				WorkLiveDetailData.LiveDetailData[] liveDetailDataList = liveData.GetLiveDetailDataList();
				// Null details are skipped. The first detail unlocked by Cost selects
				// NON_OPEN_LIVE_PLAYABLE; if none is found, NON_OPEN is used. The sprite is then
				// resized to fit the chosen image.
				for ( int i = 0; i < liveDetailDataList.Length; i++ )
				{
					if ( liveDetailDataList[i] == null )
						continue;
					
					// コスト解禁
					if ( liveDetailDataList[i].GetOpenCategory() == ( int )LiveDefine.eUnlockCondition.Cost )
					{
						 isCostLive = true;
						 break;
					}
				}

				if( isCostLive ==true )
				{
					_spriteNonOpne.spriteName = NON_OPEN_LIVE_PLAYABLE;
				}
				else
				{
					_spriteNonOpne.spriteName = NON_OPEN;
				}
				ResourcesManager.ResizeUISprite( _spriteNonOpne );
				
				// 未解禁の楽曲にSL入手キャラの楽曲はありえない
				_spriteWarningDL.SetActive( false );
			}
			// Reached only on the non-tutorial path.
			_parentJacketFrame.SetActive( true );
		}

		/// <summary>
		/// スクロールビュー子要素を初期位置に戻す
		/// </summary>
		private void SetDefaultPositionScrollViewChildren()
		{
			_labelMusicInfo.gameObject.transform.localPosition	= _defaultPositionLabelMusicInfo;
		}

		/// <summary>
		/// Everything is enabled before ResetPosition so the view returns to its start in either
		/// case. Afterwards, a label height of 180 disables the scroll view and bar, while 400
		/// keeps them on.
		/// </summary>
		private void ResetScrollView()
		{
			_scrollView.enabled							= true;
			_scrollBar.foregroundWidget.enabled			= true;
			_scrollBar.backgroundWidget.enabled			= true;
			
			_scrollView.ResetPosition();

			if( THRETHOLD_LABEL_MUSIC_INFO > _labelMusicInfo.height )
			{
				_scrollView.enabled							= false;
				_scrollBar.foregroundWidget.enabled			= false;
				_scrollBar.backgroundWidget.enabled			= false;
			}
			else
			{
				_scrollView.enabled							= true;
				_scrollBar.foregroundWidget.enabled			= true;
				_scrollBar.backgroundWidget.enabled			= true;			
			}
		}
	}
}
