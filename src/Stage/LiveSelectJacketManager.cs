/*
 * Drives a horizontally scrolling carousel of song jacket images for live selection. A fixed pool
 * of jacket objects rotates through slot positions, and each jacket's data index wraps around the
 * current song list. Init captures each slot's geometry, wires jacket and touch-area drag
 * callbacks, optionally preloads textures and fills the slots; SetSortList filters and sorts the
 * active category's raw list into _sortDataList, which SetJacketData lays out around the stored
 * selected index. Drags, flicks, clicks and held arrows all end in RightMove/LeftMove or
 * SetJacketPosition, which shift jackets and refill the one that wrapped through ChangeDataIndex;
 * when the centre jacket settles, SetDataIndex stores and reports the selection. Category switches
 * run ChangeDataType's out/in animation around a rebuild, and both it and Update need
 * CreateListChangeAnime to have run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// Each jacket carries two numbers: index, the slot it currently occupies (0 to
	/// _createJacketNum - 1, centre at _centerJacketIndex), and dataIndex, its position in
	/// _selectDataList; SetJacketData and ChangeDataIndex keep neighbouring slots on consecutive
	/// data indices, wrapping at the list ends.
	/// </summary>
	public class LiveSelectJacketManager : MonoBehaviour
	{
		/// <summary>
		/// Song categories; each has its own raw list and its own remembered selected index, and
		/// _dataType picks which pair is active.
		/// </summary>
		public enum eDataType
		{
			Normal,
			Sp,
			Event,
			MasterPlus,
			All,
		}

		/// <summary>
		/// Called from SetDataIndex with the centred jacket's data index; changeDataTypeFlag is
		/// true when the call comes from a category change, and the last flag is passed through
		/// from SetDataIndex's caller unchanged.
		/// </summary>
		public delegate void SelectJacket( int dataIndex, bool changeDataTypeFlag, bool liveDiffcutyButtonFlag );
		public SelectJacket _selectJacket;

		/// <summary>
		/// Reported through _jacketEventCallback: Start when a drag or move begins, Finish after a
		/// settled selection that was not a category change.
		/// </summary>
		public enum eAnimeEventType
		{
			Start,
			Finish,
		}

		/// <summary>
		/// Pending second step for a two-slot click: OnClickJacket sets it and OnFinishAnime
		/// consumes it with one more move in that direction.
		/// </summary>
		public enum eAnimeLoopType
		{
			None,
			Left,
			Right,
		}

		public enum eLiveSelectType
		{
			Normal,
			Tour,
		}

		public delegate void OnEventNotification();
		/// <summary>
		/// Invoked by FinishDataChangeInAnime when a category change animation has fully ended.
		/// </summary>
		public OnEventNotification _finishDataChangeAnime;

		/// <summary>
		/// Formatted with the jacket id filling both placeholders to build the resource path loaded
		/// in Init.
		/// </summary>
		private const string JACKET_PATH = "Jacket/{0}/jacket_{0}_m";
		/// <summary>
		/// Defaults for Init: a pool of seven jackets, five in visible slots, with slot 3 as the
		/// centre.
		/// </summary>
		private const int CREATE_JACKET_NUM = 7;
		private const int DISPLAY_JACKET_NUM = 5;
		private const int CENTER_JACKET_INDEX = 3;
		private const float JACKET_SELECTED_DELAY_TIME = 0.1f;
		/// <summary>
		/// Sentinel in _touchJacketIndex meaning no drag owner; -1 is used instead for drags on the
		/// shared touch area.
		/// </summary>
		private const int DEFAULT_TOUCH_INDEX = -10;
		/// <summary>
		/// A drag's x movement is applied only once its accumulated amount exceeds this many units.
		/// </summary>
		private const float MOVE_JACKET_DIST = 3f;
		/// <summary>
		/// A release within this many seconds, before the drag has crossed a slot boundary, counts
		/// as a flick.
		/// </summary>
		private const float FLICK_TIME = 0.5f;
		/// <summary>
		/// Delay before the jacket frame fades back in during a category change, also used when the
		/// out animation is skipped.
		/// </summary>
		private const float DATA_CHANGE_ANIME_FRAME_IN_TIME = 0.4f;
		private const string LIST_CHANGE_ANIME = "Anime/LiveSelect/pf_fl_lis_listChange_00";
		private const float CHANGE_WAIT_TIME = 0.1f;
		private const string CHANGE_START_NAME = "in";
		private const string CHANGE_FINISH_NAME = "out";
		private const int ANIME_SORT_ORDER = 900;
		/// <summary>
		/// Names the dummy textures inside the list-change animation by slot number with two
		/// digits, so slot 3 gives PLN_dum_jacket_03.
		/// </summary>
		private const string DUMMY_JACKET_NAME = "PLN_dum_jacket_{0:D2}";
		/// <summary>
		/// Synthetic drag delta applied once per frame while an arrow is held long; it is not
		/// scaled by frame time.
		/// </summary>
		private const float LONG_TAP_MOVE_SPEED = 70f;

		/// <summary>
		/// Slots ordered outward from the centre (3, 2, 4, 1, 5, 0, 6); the first n entries are
		/// treated as the slots n songs occupy when the list is shorter than the display.
		/// </summary>
		private int[] _defaultJacketIndex = new int[]{ CENTER_JACKET_INDEX, CENTER_JACKET_INDEX - 1, CENTER_JACKET_INDEX + 1, 
			CENTER_JACKET_INDEX - 2, CENTER_JACKET_INDEX + 2, CENTER_JACKET_INDEX - 3, CENTER_JACKET_INDEX + 3 };
		/// <summary>
		/// The initial filter All keeps every song, including those excluded under other filters.
		/// </summary>
		private LiveDefine.eLiveSelectFliterType _selectFilterType = LiveDefine.eLiveSelectFliterType.All;

		/// <summary>
		/// Jacket textures keyed by jacket id; left null when Init is told not to load them, in
		/// which case jackets receive a null texture.
		/// </summary>
		protected Dictionary<int, Texture2D> _textureList = null;

		/// <summary>
		/// Slot order read by SetJacketData to bound fading for short lists; Init falls back to
		/// _defaultJacketIndex.
		/// </summary>
		private int[] _jacketIndex;
		private bool _firstMoveFlag = true;
		/// <summary>
		/// Owner of the current drag: a jacket's callback argument, -1 for the touch area, or
		/// DEFAULT_TOUCH_INDEX when idle; moves and ends from any other source are ignored.
		/// </summary>
		private int _touchJacketIndex;
		/// <summary>
		/// True during a category-change animation; blocks clicks and new drags until
		/// FinishDataChangeInAnime.
		/// </summary>
		private bool _isPlayingAnime = true;
		private eAnimeLoopType _animeLoopType = eAnimeLoopType.None;
		/// <summary>
		/// _dragDistX collects movement until it exceeds MOVE_JACKET_DIST and is then folded into
		/// _totalDistX, the drag offset from the jackets' resting position.
		/// </summary>
		private float _dragDistX = 0f;
		private float _totalDistX = 0f;
		/// <summary>
		/// Direction and slot ratio from the previous SetJacketPosition call, used to detect
		/// reversals and a return below halfway.
		/// </summary>
		private LiveSelectJacket.eDirection _preMoveDirection;
		private float _preMoveRatio = 0f;
		private float _touchTime = 0f;
		/// <summary>
		/// Stays true until a drag changes the data index; OnTouchEnded only treats a short release
		/// as a flick while it is true.
		/// </summary>
		private bool _flickFlag;
		private MelvefenPlayer _listChangeAnime = null;
		/// <summary>
		/// Remembered selected index per category, written by SetDataIndex and SetSortList and used
		/// by SetJacketData to centre the list.
		/// </summary>
		private int _selectNormalDataIndex;
		private int _selectSpDataIndex;
		private int _selectEventDataIndex;
		private int _selectMasterPlusDataIndex;
		private int _selectAllDataIndex;
		private eDataType _dataType = eDataType.Normal;
		/// <summary>
		/// When true, drags and clicks are ignored; SetJacketData clears it on every rebuild and
		/// sets it only for a single-song list.
		/// </summary>
		private bool _notPlayAnimeFlag = false;
		private LiveDefine.eLiveDifficulty _selectDifficulty;
		private LiveDefine.eLiveSelectSortType _selectSortType;
		/// <summary>
		/// Copied from Init's arguments: pool size, visible count and centre slot.
		/// </summary>
		private int _createJacketNum;
		private int _displayJacketNum;
		private int _centerJacketIndex;
		/// <summary>
		/// Raw per-category lists assigned through the setters before Init; Init preloads textures
		/// from the first four.
		/// </summary>
		private List<WorkLiveData.LiveData> _datas = null;
		private List<WorkLiveData.LiveData> _spDatas = null;
		private List<WorkLiveData.LiveData> _eventDatas = null;
		private List<WorkLiveData.LiveData> _masterPlusDatas = null;
		private List<WorkLiveData.LiveData> _allLiveDatas = null;
		/// <summary>
		/// List the jackets' data indices refer to: the raw category list while SetSortList
		/// filters, then the same object as _sortDataList once SetJacketData has run.
		/// </summary>
		private List<WorkLiveData.LiveData> _selectDataList = null;
		/// <summary>
		/// Filtered and sorted songs for the current category, difficulty, filter and sort; one
		/// list object reused across calls and cleared at the start of SetSortList.
		/// </summary>
		private List<WorkLiveData.LiveData> _sortDataList = null;
		private bool _onTouchFlag = false;
		private eLiveSelectType _liveSelectType = eLiveSelectType.Normal;

		/// <summary>
		/// Parallel to _jacketSprites; _jacketPosInfos holds each slot's original position, scale
		/// and depth and is shared with every jacket through its Init.
		/// </summary>
		protected LiveSelectJacket[] _jacketClasses = null;
		private LiveSelectJacket.JacketPosInfo[] _jacketPosInfos = null;
		[SerializeField] private GameObject[] _jacketSprites = null;
		[SerializeField] private GameObject _jacketListObject = null;
		[SerializeField] protected LiveSelectTouchArea _touchArea = null;
		[SerializeField] private LiveSelectJacketFrame _liveSelectJacketFrame = null;

		[SerializeField] private GameObject _nonMusicDataObject = null;
		[SerializeField] private UILabel _nonMusicAttentionText = null;
		[SerializeField] private StageButton2D _rightArrow = null;
		[SerializeField] private StageButton2D _leftArrow = null;
		/// <summary>
		/// Arrow hold state: the timer counts seconds since press, _isFirstLongPress makes the
		/// first long-press frame start a synthetic drag, and _isLongPress tells the release
		/// handler to end it.
		/// </summary>
		private bool _isPressRightArrow = false;
		private bool _isPressLeftArrow = false;
		private float _longPressTimer = 0f;
		private bool _isFirstLongPress = false;
		private bool _isLongPress = false;

		/// <summary>
		/// Receives Start and Finish events; Start can fire from OnTouchStart, RightMove and
		/// LeftMove, so one move may report Start more than once.
		/// </summary>
		private System.Action<eAnimeEventType> _jacketEventCallback = null;

		public int selectNormalDataIndex
		{
			get{ return _selectNormalDataIndex; }
			set{ _selectNormalDataIndex = value; }
		}

		public int selectSpDataIndex
		{
			get{ return _selectSpDataIndex; }
			set{ _selectSpDataIndex = value; }
		}

		public int selectEventDataIndex
		{
			get{ return _selectEventDataIndex; }
			set{ _selectEventDataIndex = value; }
		}

		public int selectMasterPlusDataIndex
		{
			get{ return _selectMasterPlusDataIndex; }
			set{ _selectMasterPlusDataIndex = value; }
		}

		public int selectAllDataIndex
		{
			get{ return _selectAllDataIndex; }
			set{ _selectAllDataIndex = value; }
		}

		/// <summary>
		/// Only stores the category; the active list changes when SetDataListType runs, directly or
		/// through SetJacketData.
		/// </summary>
		public eDataType dataType
		{
			set{ _dataType = value; }
		}

		/// <summary>
		/// Overwritten by the next SetJacketData call, which decides it from the list length.
		/// </summary>
		public bool notPlayAnimeFlag
		{
			set{ _notPlayAnimeFlag = value; }
		}

		public LiveDefine.eLiveDifficulty selectDifficulty
		{
			get{ return _selectDifficulty; }
			set{ _selectDifficulty = value; }
		}

		public LiveDefine.eLiveSelectFliterType selectFilterType
		{
			get{ return _selectFilterType; }
			set{ _selectFilterType = value; }
		}

		public LiveDefine.eLiveSelectSortType selectSortType
		{
			get{ return _selectSortType; }
			set{ _selectSortType = value; }
		}

		public List<WorkLiveData.LiveData> datas
		{
			set{ _datas = value; }
		}

		public List<WorkLiveData.LiveData> spDatas
		{
			set{ _spDatas = value; }
		}

		public List<WorkLiveData.LiveData> eventDatas
		{
			set{ _eventDatas = value; }
		}

		public List<WorkLiveData.LiveData> masterPlusDatas
		{
			set{ _masterPlusDatas = value; }
		}

		public List<WorkLiveData.LiveData> allLiveDatas
		{
			set{ _allLiveDatas = value; }
		}

		public List<WorkLiveData.LiveData> selectDataList
		{
			get{ return _selectDataList; }
		}

		public List<WorkLiveData.LiveData> sortDataList
		{
			get{ return _sortDataList; }
		}

		public bool onTouchFlag
		{
			get{ return _onTouchFlag; }
		}

		public eLiveSelectType liveSelectType
		{
			set{ _liveSelectType = value; }
		}

		/// <summary>
		/// True while either arrow button is held, including before the long-press threshold is
		/// reached.
		/// </summary>
		public bool IsAutoScroll()
		{
			return _isPressLeftArrow || _isPressRightArrow;
		}

		/// <summary>
		/// Init the specified createJacketNum and jIndex and displayJacketNum and centerJacketIndex.
		/// </summary>
		/// <param name="createJacketNum">Create jacket number.</param>
		/// <param name="jIndex">Jacket index.</param>
		/// <param name="displayJacketNum">Display jacket number.</param>
		/// <param name="centerJacketIndex">Center jacket index.</param>
		/// <param name="isTextureLoadJacket">Is texture load jacket.</param>
		public virtual void Init( int createJacketNum = CREATE_JACKET_NUM, int[] jIndex = null, int displayJacketNum = DISPLAY_JACKET_NUM,
			int centerJacketIndex = CENTER_JACKET_INDEX, bool isTextureLoadJacket = true )
		{
			_createJacketNum = createJacketNum;
			// Both arrays are sized by createJacketNum, so _jacketSprites must hold at least that
			// many objects.
			_jacketClasses = new LiveSelectJacket[ _createJacketNum ];
			_jacketPosInfos = new LiveSelectJacket.JacketPosInfo[ _createJacketNum ];

			// A caller-supplied jIndex is read the same way as the default: its first n entries
			// are the slots n songs occupy.
			if( jIndex == null )
			{
				_jacketIndex = _defaultJacketIndex;
			}
			else
			{
				_jacketIndex = jIndex;
			}

			_displayJacketNum = displayJacketNum;
			_centerJacketIndex = centerJacketIndex;
			_onTouchFlag = false;
			_firstMoveFlag = true;
			// Animation and drag state start idle with no drag owner.
			_isPlayingAnime = false;
			_flickFlag = true;
			_dragDistX = 0f;
			_totalDistX = 0f;
			_touchTime = 0f;
			_animeLoopType = eAnimeLoopType.None;
			_touchJacketIndex = DEFAULT_TOUCH_INDEX;

			if( _nonMusicAttentionText != null )
			{
				// The no-songs panel text comes from the static text table.
				_nonMusicAttentionText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.LiveSelect0120 );
			}

			// The arrow buttons are used without a null check, so both must be assigned before
			// Init.
			_rightArrow.onPressCallback = OnPressRightArrow;
			_leftArrow.onPressCallback= OnPressLeftArrow;
			// Slot geometry is captured from the sprites' positions at Init, before any jacket
			// moves, so slot i always refers to where sprite i started.
			for( int i = 0; i < _createJacketNum; i++ )
			{
				UITexture tex = _jacketSprites[ i ].GetComponent<UITexture>();
				LiveSelectJacket.JacketPosInfo info;
				info = new LiveSelectJacket.JacketPosInfo();
				info.pos = _jacketSprites[ i ].transform.localPosition;
				info.scale = _jacketSprites[ i ].transform.localScale;
				info.depth = tex.depth;
				_jacketPosInfos[ i ] = info;
			}			

			// Each jacket starts in the slot matching its array position (index and moveIndex
			// equal i); its callbacks route clicks, drags and centre-animation ends back here with
			// the jacket's own argument as owner id.
			for( int i = 0; i < _createJacketNum; i++ )
			{
				LiveSelectJacket jacket = _jacketSprites[ i ].GetComponent<LiveSelectJacket>();
				jacket.Init( _jacketPosInfos );
				jacket.index = i;
				jacket.moveIndex = i;
				jacket._clickCallBack = ( int jacketIndex ) =>
				{
					OnClickJacket( jacketIndex );
				};
				jacket._onDragStartCallBack = ( int jacketIndex ) =>
				{
					OnTouchStart( jacketIndex );
				};
				jacket._onDragCallBack = ( Vector2 deltaPos, int jacketIndex ) =>
				{
					OnTouchMoved( deltaPos, jacketIndex );
				};
				jacket._onDragEndCallBack = ( int jacketIndex ) =>
				{
					OnTouchEnded( jacketIndex );
				};
				jacket._finishCenterAnimation = ( int index ) =>
				{
					OnFinishAnime( index );
				};
				_jacketClasses[ i ] = jacket;
			}
			
			if( _liveSelectJacketFrame != null )
			{
				_liveSelectJacketFrame.liveSelectType = _liveSelectType;
				_liveSelectJacketFrame.Init();
			}

			// Textures are loaded once per distinct jacket id across the Normal, Sp, Event and
			// MasterPlus lists; later songs sharing an id reuse the first load.
			if( isTextureLoadJacket )
			{
				_textureList = new Dictionary<int, Texture2D>();
				if( _datas != null )
				{
					for( int i = 0; i< _datas.Count; i++ )
					{
						if( !_textureList.ContainsKey( ( int )_datas[ i ].GetJacketId() ) )
						{
							Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( JACKET_PATH, _datas[i].GetJacketId() ) ) as Texture2D;
							_textureList.Add( ( int )_datas[ i ].GetJacketId(), texture );
						}
					}
				}

				if( _spDatas != null )
				{
					for( int i = 0; i< _spDatas.Count; i++ )
					{
						if( !_textureList.ContainsKey( ( int )_spDatas[ i ].GetJacketId() ) )
						{
							Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( JACKET_PATH, _spDatas[ i ].GetJacketId() ) ) as Texture2D;
							_textureList.Add( ( int )_spDatas[ i ].GetJacketId(), texture );
						}
					}
				}

				if( _eventDatas != null )
				{
					for( int i = 0; i< _eventDatas.Count; i++ )
					{
						if( !_textureList.ContainsKey( ( int )_eventDatas[ i ].GetJacketId() ) )
						{
							Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( JACKET_PATH, _eventDatas[ i ].GetJacketId() ) ) as Texture2D;
							_textureList.Add( ( int )_eventDatas[ i ].GetJacketId(), texture );
						}
					}
				}

				if( _masterPlusDatas != null )
				{
					for( int i = 0; i < _masterPlusDatas.Count; i++ )
					{
						if( !_textureList.ContainsKey( ( int )_masterPlusDatas[ i ].GetJacketId() ) )
						{
							Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( JACKET_PATH, _masterPlusDatas[ i ].GetJacketId() ) ) as Texture2D;
							_textureList.Add( ( int )_masterPlusDatas[ i ].GetJacketId(), texture );
						}
					}
				}
			}

			// The raw list must be selected before SetJacketData, because SetSortList reads the
			// current selection from _selectDataList before filtering.
			SetDataListType();
			SetJacketData( true );

			// Drags on the shared touch area use the default owner id -1.
			_touchArea._onDragStartCallBack = delegate()
			{
				OnTouchStart();
			};

			_touchArea._onDragCallBack = delegate( Vector2 deltaPos )
			{
				OnTouchMoved( deltaPos );
			};

			_touchArea._onDragEndCallBack = delegate()
			{
				OnTouchEnded();
			};
		}

		/// <summary>
		/// Instantiates the list-change prefab, reusing its MelvefenPlayer or adding a non-one-shot
		/// one, keeps it hidden, parents it here over the jacket list and draws it with sort offset
		/// 900. ChangeDataType and Update return early until this has run.
		/// </summary>
		public void CreateListChangeAnime()
		{
			GameObject obj = GameObject.Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( LIST_CHANGE_ANIME ) ) as GameObject;
			_listChangeAnime = obj.GetComponent<MelvefenPlayer>();

			if( _listChangeAnime == null )
			{
				_listChangeAnime = obj.AddComponent<MelvefenPlayer>();
				_listChangeAnime.isOneShot = false;
			}

			_listChangeAnime.Init( "MOT_root" );
			_listChangeAnime.sortOffset = ANIME_SORT_ORDER;
			_listChangeAnime.gameObject.SetActive( false );
			GameObjectUtility.SetTransformParent( _listChangeAnime.gameObject, this.gameObject.transform );
			_listChangeAnime.gameObject.transform.localPosition = _jacketListObject.transform.localPosition;

		}

		/// <summary>
		/// Each frame times the current drag for flick detection and turns a held arrow into a
		/// synthetic drag.
		/// </summary>
		void Update()
		{
			// Nothing here runs before CreateListChangeAnime, so touch time does not accumulate
			// until then.
			if( _listChangeAnime == null )
			{
				return;
			}

			if( _onTouchFlag )
			{
				_touchTime += Time.deltaTime;
			}

			if( _isPressRightArrow || _isPressLeftArrow )
			{
				// With no finger down, both arrows are treated as released, which also ends a
				// long-press drag.
				if( Input.touchCount == 0 )
				{
					OnPressLeftArrow( false );
					OnPressRightArrow( false );
					return;
				}
				_longPressTimer += Time.deltaTime;
				// After 0.3 s of holding, the first frame starts a drag owned by
				// _touchJacketIndex, which is DEFAULT_TOUCH_INDEX when idle; OnTouchStart keeps
				// that value, so the later 70-unit moves and the release pass the owner check. The
				// right arrow feeds negative x, the same direction as PushArrowRButton.
				if( _longPressTimer >= 0.3f )
				{
					_isLongPress = true;
					if( _isFirstLongPress )
					{
						OnTouchStart( _touchJacketIndex );
						_isFirstLongPress = false;
					}
					else
					{
						if( _isPressRightArrow )
						{
							OnTouchMoved( new Vector2( -LONG_TAP_MOVE_SPEED, 0 ), _touchJacketIndex );
						}
						else
						{
							OnTouchMoved( new Vector2( LONG_TAP_MOVE_SPEED, 0 ), _touchJacketIndex );
						}
					}
				}
			}
		}

		public void ResetJacketFrameState()
		{
			_liveSelectJacketFrame.ResetFadeState();
		}

		/// <summary>
		/// Starts a category switch and blocks input until FinishDataChangeInAnime; the rebuild
		/// uses whatever _dataType holds when the out stage ends.
		/// </summary>
		public void ChangeDataType( bool playFrameOutAnime = false )
		{
			if( _listChangeAnime == null )
			{
				return;
			}

			_isPlayingAnime = true;

			// With the no-songs panel showing there are no jackets to animate out, so the rebuild
			// runs immediately or after DATA_CHANGE_ANIME_FRAME_IN_TIME.
			if( _nonMusicDataObject != null
				&& _nonMusicDataObject.activeSelf )
			{
				if( playFrameOutAnime )
				{
					StartCoroutine( "WaitFrameOutAnime" );
				}
				else
				{
					FinishDataChangeOutAnime();
				}
				return;
			}

			// Copies the current jackets onto the animation's dummy textures, hides the real list
			// behind the animation, and lets the in clip call FinishDataChangeOutAnime when it
			// ends.
			SetChangeListAnimeJacketImage();
			_liveSelectJacketFrame.PlayFadeOut( false );
			_listChangeAnime.gameObject.SetActive( true );
			_jacketListObject.SetActive( false );
			_listChangeAnime.Play( CHANGE_START_NAME, FinishDataChangeOutAnime );
		}

		private IEnumerator WaitFrameOutAnime()
		{
			yield return new WaitForSeconds( DATA_CHANGE_ANIME_FRAME_IN_TIME );
			FinishDataChangeOutAnime();
		}

		/// <summary>
		/// Sets the jacket data.
		/// </summary>
		public bool SetJacketData( bool setJacketActive = true, bool isCategoryChange = false )
		{
			// An empty filtered list switches to the no-songs state: the list object is hidden if
			// allowed, the frame fades out, the panel is shown and false is returned, with
			// _selectDataList set to the empty list.
			if( !SetSortList( _selectDifficulty, _selectFilterType, _selectSortType, isCategoryChange ) )
			{
				_selectDataList = _sortDataList;

				if( setJacketActive )
				{
					_jacketListObject.SetActive( false );
				}

				if( _liveSelectJacketFrame != null )
				{
					_liveSelectJacketFrame.ForceFinishFadeIn();

					if( _nonMusicDataObject != null 
						&& _nonMusicDataObject.activeSelf )
					{
						_liveSelectJacketFrame.PlayFadeOut( true );
					}
					else
					{
						_liveSelectJacketFrame.PlayFadeOut( false );
					}
				}

				if( _nonMusicDataObject != null )
				{
					_nonMusicDataObject.SetActive( true );
				}

				return false;
			}

			// Leaving the no-songs state restores the jacket list if allowed, re-enables the frame
			// and hides the panel.
			if( _nonMusicDataObject != null 
				&& _nonMusicDataObject.activeSelf )
			{
				if( setJacketActive )
				{
					_jacketListObject.SetActive( true );
				}

				_liveSelectJacketFrame.gameObject.SetActive( true );
				_nonMusicDataObject.SetActive( false );
			}

			_selectDataList = _sortDataList;
			// Centre on the remembered index of the active category, with Normal's index as the
			// fallback.
			int selectedDataIndex = _selectNormalDataIndex;
			if( _dataType == eDataType.Sp )
			{
				selectedDataIndex = _selectSpDataIndex;
			}
			else if( _dataType == eDataType.Event )
			{
				selectedDataIndex = _selectEventDataIndex;
			}
			else if( _dataType == eDataType.MasterPlus )
			{
				selectedDataIndex = _selectMasterPlusDataIndex;
			}
			else if( _dataType == eDataType.All )
			{
				selectedDataIndex = _selectAllDataIndex;
			}
			// Slots are visited in order and the jacket in slot i gets data index selected -
			// centre + i. Example with selected 0, centre 3 and 10 songs: slots 0 to 6 start at
			// -3, -2, -1, 0, 1, 2, 3 and wrap to 7, 8, 9, 0, 1, 2, 3.
			for( int i = 0; i < _createJacketNum; i++ )
			{
				for( int j = 0; j < _createJacketNum; j++ )
				{
					if( i == _jacketClasses[ j ].index )
					{
						LiveSelectJacket jacket = _jacketClasses[ j ];
						jacket.dataIndex = selectedDataIndex - _centerJacketIndex + i;
						// Each rebuild gives every jacket the full slot range for movement and
						// fading; the short-list cases below narrow it again.
						jacket.minIndex = 0;
						jacket.minFadeIndex = 0;
						jacket.maxIndex = _jacketPosInfos.Length - 1;
						jacket.maxFadeIndex = _jacketPosInfos.Length - 1;

						// One wrap fixes offsets within one list length, and a stored index past
						// the list end is pulled back here too.
						if( jacket.dataIndex < 0 )
						{
							jacket.dataIndex =  _selectDataList.Count + jacket.dataIndex;
						}
						else if( jacket.dataIndex >= _selectDataList.Count )
						{
							jacket.dataIndex = jacket.dataIndex - _selectDataList.Count;
						}

						if( jacket.dataIndex < _selectDataList.Count
							&& jacket.dataIndex >= 0 )
						{
							SetJacketData( jacket, ( int )_selectDataList[ jacket.dataIndex ].GetJacketId() );
						}
						else
						{
							// Lists shorter than the offset need several wraps: with 2 songs and
							// selected 0, slot 0 starts at -3, becomes -1, then 1. SetSortList
							// returned true, so the list is non-empty and the loop ends.
							while( true )
							{
								if( jacket.dataIndex < 0 )
								{
									jacket.dataIndex =  _selectDataList.Count + jacket.dataIndex;
								}
								else if( jacket.dataIndex >= _selectDataList.Count )
								{
									jacket.dataIndex = jacket.dataIndex - _selectDataList.Count;
								}

								if( jacket.dataIndex < _selectDataList.Count
									&& jacket.dataIndex >= 0 )
								{
									SetJacketData( jacket, ( int )_selectDataList[ jacket.dataIndex ].GetJacketId() );
									break;
								}
							}
						}
						jacket.SetFade();
						break;
					}
				}
			}

			// Cleared on every rebuild and set again only for a single-song list below.
			_notPlayAnimeFlag = false;

			// One song: every jacket is pinned to the centre slot with fade limits one slot on
			// either side, and drags and clicks are disabled.
			if( _selectDataList.Count == 1 )
			{
				for( int i = 0; i < _createJacketNum; i++ )
				{
					if( _jacketClasses[ i ].index == _centerJacketIndex )
					{
						_jacketClasses[ i ].minIndex = _centerJacketIndex;
						_jacketClasses[ i ].maxIndex = _centerJacketIndex;
						_jacketClasses[ i ].minFadeIndex = _centerJacketIndex - 1;
						_jacketClasses[ i ].maxFadeIndex = _centerJacketIndex + 1;
					}
					else
					{
						_jacketClasses[ i ].minIndex = _centerJacketIndex;
						_jacketClasses[ i ].maxIndex = _centerJacketIndex;
						_jacketClasses[ i ].minFadeIndex = _centerJacketIndex - 1;
						_jacketClasses[ i ].maxFadeIndex = _centerJacketIndex + 1;
					}
					_jacketClasses[ i ].SetFade();
				}
	
				_notPlayAnimeFlag = true;
			}
			else if( _selectDataList.Count < _displayJacketNum )
			{
				int minIndex = _createJacketNum;
				int maxIndex = 0;
				for( int i = 0; i < _createJacketNum; i++ )
				{
					if( i < _selectDataList.Count )
					{
						if( minIndex > _jacketIndex[ i ] )
						{
							minIndex = _jacketIndex[ i ];
						}
						if( maxIndex < _jacketIndex[ i ] )
						{
							maxIndex = _jacketIndex[ i ];
						}
					}
				}

				for( int i = 0; i < _createJacketNum; i++ )
				{
					_jacketClasses[ i ].minFadeIndex = minIndex - 1;
					_jacketClasses[ i ].maxFadeIndex = maxIndex + 1;
					_jacketClasses[ i ].SetFade();
				}
			}

			return true;
		}

		public void SetCallBackJacketEvent( System.Action<eAnimeEventType> callback )
		{
			_jacketEventCallback = callback;
		}

		/// <summary>
		/// The right arrow moves jackets left, which refills the last slot with the next data
		/// index; the left arrow does the reverse.
		/// </summary>
		public virtual void PushArrowRButton()
		{
			LeftMove();
		}

		public virtual void PushArrowLButton()
		{
			RightMove();
		}

		/// <summary>
		/// Ignored for a single song, during a drag or animation, or while an arrow is held. A
		/// jacket one slot left of centre triggers RightMove and one slot right triggers LeftMove;
		/// two slots away moves once and queues a second move in _animeLoopType for OnFinishAnime.
		/// Other values do nothing.
		/// </summary>
		public void OnClickJacket( int jacketIndex )
		{
			if( _notPlayAnimeFlag || _onTouchFlag || _isPlayingAnime ||
				_isPressRightArrow || _isPressLeftArrow )
			{
				return;
			}

			if( jacketIndex == _centerJacketIndex - 2 )
			{
				_animeLoopType = eAnimeLoopType.Right;
				RightMove();
			}
			else if( jacketIndex == _centerJacketIndex - 1 )
			{
				RightMove();
			}
			else if( jacketIndex == _centerJacketIndex + 1 )
			{
				LeftMove();
			}
			else if( jacketIndex == _centerJacketIndex + 2 )
			{
				_animeLoopType = eAnimeLoopType.Left;
				LeftMove();
			}
		}

		/// <summary>
		/// A new drag is accepted only with no owner set, a movable list, no category animation and
		/// at least one song; accumulators reset, the owner is recorded and Start fires.
		/// </summary>
		public virtual void OnTouchStart( int jacketIndex = -1 )
		{
			if( _touchJacketIndex != DEFAULT_TOUCH_INDEX ||
				_notPlayAnimeFlag || _isPlayingAnime || _selectDataList.Count == 0 )
			{
				return;
			}

			_onTouchFlag = true;
			_flickFlag = true;
			_totalDistX = 0f;
			_dragDistX = 0f;
			_touchTime = 0f;
			_preMoveDirection = LiveSelectJacket.eDirection.None;
			_preMoveRatio = 0f;
			_touchJacketIndex = jacketIndex;

			if( _jacketEventCallback != null )
			{
				_jacketEventCallback( eAnimeEventType.Start );
			}
		}

		public void OnTouchMoved( Vector2 deltaPos, int jacketIndex = -1 )
		{
			// Only moves from the drag owner count; with no drag running the owner is
			// DEFAULT_TOUCH_INDEX, so touch-area moves with -1 are dropped.
			if( _touchJacketIndex != jacketIndex ||
				_notPlayAnimeFlag || _selectDataList.Count == 0 )
			{
				return;
			}
			
			_dragDistX += deltaPos.x;

			// Small deltas accumulate until over MOVE_JACKET_DIST: deltas 1, 1 and 1.5 apply once
			// as 3.5. The first applied movement of a drag clears the detail data and fades the
			// frame out.
			if( Mathf.Abs( _dragDistX ) > MOVE_JACKET_DIST )
			{				
				if( _firstMoveFlag )
				{
					_firstMoveFlag = false;

					if( _liveSelectJacketFrame != null )
					{
						_liveSelectJacketFrame.NotSetLiveDetailData();
						_liveSelectJacketFrame.ForceFinishFadeIn();
						_liveSelectJacketFrame.PlayFadeOut( false );
					}
				}
				_totalDistX += _dragDistX;
				SetJacketPosition();
				_dragDistX = 0f;
			}
		}

		public virtual void OnTouchEnded( int jacketIndex = -1 )
		{
			if( _touchJacketIndex != jacketIndex ||
				_notPlayAnimeFlag || _selectDataList.Count == 0 )
			{
				return;
			}
			
			// Flick: within FLICK_TIME and before the drag changed the data index, the net drag
			// sign picks one extra move; a net drag of exactly zero moves nothing.
			if( _flickFlag &&
				_touchTime < FLICK_TIME )
			{
				if( _totalDistX < 0f )
				{
					LeftMove();
				}
				else if( _totalDistX > 0f )
				{
					RightMove();
				}
			}

			// Drag state returns to idle, then every jacket plays its centre animation;
			// OnFinishAnime reacts only to the centre slot.
			_dragDistX = 0f;
			_totalDistX = 0f;
			_touchTime = 0f;
			_onTouchFlag = false;
			_firstMoveFlag = true;
			_flickFlag = true;
			_touchJacketIndex = DEFAULT_TOUCH_INDEX;

			for( int i = 0; i < _createJacketNum; i++ )
			{
				_jacketClasses[ i ].PlayCenterAnimation();
			}
		}

		/// <summary>
		/// One-step move: fades out the frame detail, fires Start, plays the slide sound, shifts
		/// every jacket one slot right with its centre animation, then refills the jacket now in
		/// slot 0 with the previous data index.
		/// </summary>
		public void RightMove()
		{
			if( _liveSelectJacketFrame != null )
			{
				_liveSelectJacketFrame.NotSetLiveDetailData();
				_liveSelectJacketFrame.ForceFinishFadeIn();
				_liveSelectJacketFrame.PlayFadeOut( false );
			}

			if( _jacketEventCallback != null )
			{
				_jacketEventCallback( eAnimeEventType.Start );
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( 
				SoundDefine.eSeId.Live_Select_Slide, false );
			for( int i = 0; i < _createJacketNum; i++ )
			{
				_jacketClasses[ i ].ChangeIndex(LiveSelectJacket.eDirection.Right);
				_jacketClasses[ i ].PlayCenterAnimation();
			}
			
			ChangeDataIndex( LiveSelectJacket.eDirection.Right );
		}

		/// <summary>
		/// Mirror of RightMove: jackets shift left and the jacket now in the last slot receives the
		/// next data index.
		/// </summary>
		public void LeftMove()
		{
			if( _liveSelectJacketFrame != null )
			{
				_liveSelectJacketFrame.NotSetLiveDetailData();
				_liveSelectJacketFrame.ForceFinishFadeIn();
				_liveSelectJacketFrame.PlayFadeOut( false );
			}

			if( _jacketEventCallback != null )
			{
				_jacketEventCallback( eAnimeEventType.Start );
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( 
				SoundDefine.eSeId.Live_Select_Slide, false );

			for( int i = 0; i < _createJacketNum; i++ )
			{
				_jacketClasses[ i ].ChangeIndex(LiveSelectJacket.eDirection.Left);
				_jacketClasses[ i ].PlayCenterAnimation();
			}
			
			ChangeDataIndex( LiveSelectJacket.eDirection.Left );
		}

		/// <summary>
		/// A non-null liveData takes priority and goes to SetMVData; otherwise liveDetailData is
		/// set when a frame exists. Either way the frame then fades in.
		/// </summary>
		public void SetJacketFrameDataWithInAnime( WorkLiveDetailData.LiveDetailData liveDetailData = null,
			WorkLiveData.LiveData liveData = null )
		{
			if( liveData != null )
			{
				_liveSelectJacketFrame.SetMVData( liveData );
				_liveSelectJacketFrame.PlayFadeIn();
				return;
			}

			if( _liveSelectJacketFrame == null )
			{
				return;
			}

			_liveSelectJacketFrame.SetLiveDetailData( liveDetailData );
			_liveSelectJacketFrame.PlayFadeIn();
		}

		/// <summary>
		/// Same routing as SetJacketFrameDataWithInAnime, without starting a fade.
		/// </summary>
		public void SetJacketFrameData( WorkLiveDetailData.LiveDetailData liveDetailData = null,
			WorkLiveData.LiveData liveData = null )
		{
			if( liveData != null )
			{
				_liveSelectJacketFrame.SetMVData( liveData );
				return;
			}

			if( _liveSelectJacketFrame == null )
			{
				return;
			}

			_liveSelectJacketFrame.SetLiveDetailData( liveDetailData );
		}

		/// <summary>
		/// Forwards to the frame when one is assigned.
		/// </summary>
		public void SetTourMusicNumSprite(  )
		{
			if( _liveSelectJacketFrame == null )
			{
				return;
			}

			_liveSelectJacketFrame.SetTourMusicNumSprite( );
		}

		/// <summary>
		/// Same routing again, through the frame's fade-animated setters.
		/// </summary>
		public void SetJacketFrameDataWithInOutAnime( WorkLiveDetailData.LiveDetailData liveDetailData, 
			WorkLiveData.LiveData liveData = null )
		{
			if( liveData != null )
			{
				_liveSelectJacketFrame.SetMVDataWithFadeAnime( liveData );
				return;
			}
			
			if( _liveSelectJacketFrame == null )
			{
				return;
			}
			
			_liveSelectJacketFrame.SetDataWithFadeAnime( liveDetailData );
		}

		/// <summary>
		/// Forwards the ribbon state to the frame when one is assigned.
		/// </summary>
		public void SetJacketDownloadRibbon( bool enable )
		{
			if( _liveSelectJacketFrame == null )
			{
				return;
			}
			
			_liveSelectJacketFrame.SetDownloadRibbon( enable );
		}

		/// <summary>
		/// Sets the index of the data.
		/// </summary>
		/// <returns>The data index.</returns>
		public int SetDataIndex( bool changeDataTypeFlag = false, bool execCallback = true, bool liveDifficultyButtonFlag = false )
		{
			int int_index = 0;
			if( _selectJacket != null )
			{
				for( int i = 0; i < _createJacketNum; i++ )
				{
					if( _jacketClasses[ i ].index == _centerJacketIndex )
					{
						int_index = _jacketClasses[ i ].dataIndex;
						break;
					}
				}

				// SetJacketData later centres on this stored value whenever the same category is
				// shown.
				if( _dataType == eDataType.Normal )
				{
					_selectNormalDataIndex = int_index;
				}
				else if( _dataType == eDataType.Sp )
				{
					_selectSpDataIndex = int_index;
				}
				else if( _dataType == eDataType.Event )
				{
					_selectEventDataIndex = int_index;
				}
				else if( _dataType == eDataType.MasterPlus )
				{
					_selectMasterPlusDataIndex = int_index;
				}
				else if( _dataType == eDataType.All )
				{
					_selectAllDataIndex = int_index;
				}

				if( execCallback )
				{
					_selectJacket( int_index, changeDataTypeFlag, liveDifficultyButtonFlag );

					// Category-change commits report through the delegate's flag rather than a
					// Finish event.
					if( !changeDataTypeFlag && _jacketEventCallback != null )
					{
						_jacketEventCallback( eAnimeEventType.Finish );
					}
				}
			}

			return int_index;
		}

		/// <summary>
		/// Sets the position of the jacket.
		/// </summary>
		private void SetJacketPosition()
		{
			LiveSelectJacket.eDirection direction;
			int nextIndex;
			
			// The drag sign picks the direction and the neighbour slot whose distance from the
			// centre defines one step: centre-1 for a negative drag, centre+1 otherwise.
			if( _totalDistX < 0 )
			{
				direction = LiveSelectJacket.eDirection.Left;
				nextIndex = _centerJacketIndex - 1;
			} 
			else
			{
				direction = LiveSelectJacket.eDirection.Right;
				nextIndex = _centerJacketIndex + 1;
			}

			float dist = _jacketPosInfos[ nextIndex ].pos.x - 
				_jacketPosInfos[ _centerJacketIndex ].pos.x;
			// ratio is the drag measured in slot widths; a total of -100 with a dist of -200 gives
			// 0.5.
			float ratio = _totalDistX / dist;

			// A reversal after both the previous and the current position passed halfway resets
			// every jacket's slot change and moves the data one step in the new direction.
			if( _preMoveDirection != direction && _preMoveRatio >= 0.5f && ratio >= 0.5f )
			{
				for( int i = 0; i < _createJacketNum; i++ )
				{
					_jacketClasses[ i ].ResetIndex();
				}
				ChangeDataIndex( direction );
			}
			
			_preMoveRatio = ratio;
			
			bool resetIndex = false;
			bool changeIndex = false;
			bool changeDataIndex = false;
			bool noSound = false;
			bool noChange = false;

			// Each pass handles one threshold: at 1 or more a whole step is consumed (total and
			// ratio reduced, jackets rotate via ChangeMoveIndex, data moves); from 0.5 jackets
			// swap slots via ChangeIndex and the centre jacket's result decides whether data
			// moves; below 0.5 they revert via ResetIndex and the centre's result flags a
			// rollback. Flags are not cleared between passes. Example: ratio 1.3 consumes one
			// step, leaves 0.3 and stops.
			while( true )
			{
				if( ratio >= 1.0f )
				{
					_totalDistX -= dist;
					ratio -= 1.0f;

					changeIndex = true;
					changeDataIndex = true;
				}
				else if( ratio >= 0.5f )
				{
					resetIndex = true;
				}
				
				for( int i = 0; i < _createJacketNum; i++ )
				{					
					if( changeIndex )
					{
						_jacketClasses[ i ].ChangeMoveIndex( direction );
						noSound = true;
					}
					else if( resetIndex )
					{
						if( _jacketClasses[ i ].moveIndex == _centerJacketIndex )
						{
							changeDataIndex = _jacketClasses[ i ].ChangeIndex( direction );
						}
						else
						{
							_jacketClasses[ i ].ChangeIndex( direction );
						}
					}
					else
					{
						if( _jacketClasses[ i ].moveIndex == _centerJacketIndex )
						{
							noChange = _jacketClasses[ i ].ResetIndex();
						}
						else
						{
							_jacketClasses[ i ].ResetIndex();
						}
					}
					_jacketClasses[ i ].SetMovePosition( ratio, direction );
				}

				// Any data change during a drag clears the flick flag so the release adds no extra
				// step; the slide sound plays unless a whole step was consumed.
				if( changeDataIndex || noChange )
				{
					_flickFlag = false;

					if( !noSound )
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( 
							SoundDefine.eSeId.Live_Select_Slide, false );
					}
					
					if( changeDataIndex )
					{
						ChangeDataIndex( direction );
					}
					else if( noChange )
					{
						if( _preMoveDirection == LiveSelectJacket.eDirection.Left )
						{
							ChangeDataIndex( LiveSelectJacket.eDirection.Right );
						}
						else
						{
							ChangeDataIndex( LiveSelectJacket.eDirection.Left );
						}
					}
				}
				
				if( ratio < 1.0f )
				{
					break;
				}
			}

			_preMoveDirection = direction;
		}

		/// <summary>
		/// Returns the first song of the active category's raw list, before filtering and sorting,
		/// or null when that list is null or empty.
		/// </summary>
		public WorkLiveData.LiveData GetFrontLiveData()
		{
			List<WorkLiveData.LiveData> list = null;

			switch( _dataType )
			{
			case eDataType.Normal:
				list = _datas;
				break;
			case eDataType.Sp:
				list = _spDatas;
				break;
			case eDataType.Event:
				list = _eventDatas;
				break;
			case eDataType.MasterPlus:
				list = _masterPlusDatas;
				break;
			case eDataType.All:
				list = _allLiveDatas;
				break;
			default:
				break;
			}

			if( list != null && list.Count > 0 )
			{
				return list[ 0 ];
			}

			return null;
		}

		/// <summary>
		/// Points _selectDataList at the active category's raw list; an unmatched value leaves it
		/// unchanged.
		/// </summary>
		public void SetDataListType()
		{
			if( _dataType == eDataType.Normal )
			{
				_selectDataList = _datas;
			}
			else if( _dataType == eDataType.Sp )
			{
				_selectDataList = _spDatas;
			}
			else if( _dataType == eDataType.Event )
			{
				_selectDataList = _eventDatas;
			}
			else if( _dataType == eDataType.MasterPlus )
			{
				_selectDataList = _masterPlusDatas;
			}
			else if( _dataType == eDataType.All )
			{
				_selectDataList = _allLiveDatas;
			}
		}

		public bool SetSortList( LiveDefine.eLiveDifficulty difficulty, LiveDefine.eLiveSelectFliterType filterType,
		                         LiveDefine.eLiveSelectSortType sortType, bool isCategoryChange = false )
		{
			if( _sortDataList == null )
			{
				_sortDataList = new List<WorkLiveData.LiveData>();
			}

			// The current selection is captured first because _selectDataList may be the same
			// object as _sortDataList, which is cleared just below.
			WorkLiveData.LiveData liveData = null;
			switch( _dataType )
			{
			case eDataType.Normal:
			default:
				if( _selectDataList.Count > _selectNormalDataIndex )
				{
					liveData = _selectDataList[ _selectNormalDataIndex ];
				}
				break;
			case eDataType.Sp:
				if( _selectDataList.Count > _selectSpDataIndex )
				{
					liveData = _selectDataList[ _selectSpDataIndex ];
				}
				break;
			case eDataType.Event:
				if( _selectDataList.Count > _selectEventDataIndex )
				{
					liveData = _selectDataList[ _selectEventDataIndex ];
				}
				break;
			case eDataType.MasterPlus:
				if( _selectDataList.Count > _selectMasterPlusDataIndex )
				{
					liveData = _selectDataList[ _selectMasterPlusDataIndex ];
				}
				break;
			case eDataType.All:
				if( _selectDataList.Count > _selectAllDataIndex )
				{
					liveData = _selectDataList[ _selectAllDataIndex ];
				}
				break;
			}

			_sortDataList.Clear();

			// Filtering runs over the raw category list, never over the previous sorted result.
			SetDataListType();

			WorkLiveDetailData workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData;

			// With difficulty MV no per-difficulty records are looked up, so detailData stays null
			// and the result-based filters pass every song.
			bool isMV = false;
			if( difficulty == LiveDefine.eLiveDifficulty.MV )
			{
				isMV = true;
			}

			// The trend list is fetched only for the TourTrendMusic filter, using the event id
			// from the user's tour data.
			List<int> trendList = null;
			if( filterType == LiveDefine.eLiveSelectFliterType.TourTrendMusic )
			{
				WorkTourUserData.TourUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
				trendList = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourTrendLive.GetTrendList( (int)userData.eventId );
			}

			for( int i = 0; i < _selectDataList.Count; i++ )
			{
				WorkLiveData.LiveData data = _selectDataList[ i ];
				WorkLiveDetailData.LiveDetailData detailData = null;
				// For a real difficulty, songs without a record at it are dropped; Tour mode reads
				// the record from the song itself, other modes from WorkDataManager's shared
				// dictionary.
				if( !isMV && difficulty != LiveDefine.eLiveDifficulty.Invalid )
				{
					int key = (int)data.GetDifficulty( difficulty );
					if( _liveSelectType == eLiveSelectType.Tour )
					{
						detailData = data.GetLiveDetailData( key );
					}
					else if ( workLiveDetailData.dicitionary.ContainsKey( key ) )
					{
						detailData = workLiveDetailData.dicitionary[ key ];
					}

					if( detailData == null )
					{
						continue;
					}
				}

				// Songs whose id passes LiveUtils.IsPinyaRequestLiveId appear only under the All
				// filter.
				if (LiveUtils.IsPinyaRequestLiveId((int)data.GetId()) 
					&& filterType != LiveDefine.eLiveSelectFliterType.All)
				{
					continue;
				}

				switch( filterType )
				{
				case LiveDefine.eLiveSelectFliterType.AllType:
					if( data.GetType() == LiveDefine.eLiveType.All )
					{
						_sortDataList.Add( data );
					}
					break;
				case LiveDefine.eLiveSelectFliterType.CuteType:
					if( data.GetType() == LiveDefine.eLiveType.Cute )
					{
						_sortDataList.Add( data );
					}
					break;
				case LiveDefine.eLiveSelectFliterType.CoolType:
					if( data.GetType() == LiveDefine.eLiveType.Cool )
					{
						_sortDataList.Add( data );
					}
					break;
				case LiveDefine.eLiveSelectFliterType.PassionType:
					if( data.GetType() == LiveDefine.eLiveType.Passion )
					{
						_sortDataList.Add( data );
					}
					break;
				// NotClear keeps songs whose status is NotClear; in Tour mode such a song is still
				// excluded when its clearNumber is positive.
				case LiveDefine.eLiveSelectFliterType.NotClear:
					if( isMV || 
					   ( detailData != null && detailData.status == LiveDefine.eClearState.NotClear ) )
					{
						if( _liveSelectType == eLiveSelectType.Tour &&
						   detailData != null && detailData.clearNumber > 0  )
						{
							break;
						}
						_sortDataList.Add( data );
					}
					break;
				// The three S filters keep songs that have been played and whose best reward of
				// that kind is below S.
				case LiveDefine.eLiveSelectFliterType.NotScoreS:
					if( isMV || 
					   ( detailData != null && 
					    detailData.status != LiveDefine.eClearState.NotPlay &&
					    detailData.maxScoreReward < LiveDefine.eClearType.S )
					   )
					{
						_sortDataList.Add( data );
					}
					break;
				case LiveDefine.eLiveSelectFliterType.NotComboS:
					if( isMV || 
					   ( detailData != null && 
					    detailData.status != LiveDefine.eClearState.NotPlay &&
					    detailData.maxComboReward < LiveDefine.eClearType.S )
					   )
					{
						_sortDataList.Add( data );
					}
					break;
				case LiveDefine.eLiveSelectFliterType.NotClearS:
					if( isMV || 
					   ( detailData != null && 
					    detailData.status != LiveDefine.eClearState.NotPlay &&
					    detailData.maxClearNumberReward < LiveDefine.eClearType.S )
					   )
					{
						_sortDataList.Add( data );
					}
					break;
	
				case LiveDefine.eLiveSelectFliterType.TourTrendMusic:
					if( trendList.Contains( (int)data.GetId() ) )
					{
						_sortDataList.Add( data );
					}
					break;

				// All, and any filter not listed, keeps every song that passed the checks above.
				default:
					_sortDataList.Add( data );
					break;
				}
			}

			// MV mode has no per-difficulty results, so HighScore, SongLv, ClearNumber and
			// RecentPlay fall back to Default; SongName and NoteNumber are kept.
			if( isMV )
			{
				if( sortType == LiveDefine.eLiveSelectSortType.HighScore ||
				   sortType == LiveDefine.eLiveSelectSortType.SongLv    ||
				   sortType == LiveDefine.eLiveSelectSortType.ClearNumber ||
				   sortType == LiveDefine.eLiveSelectSortType.RecentPlay )
				{
					sortType = LiveDefine.eLiveSelectSortType.Default;
				}
			}

			if( _sortDataList.Count > 0 )
			{
				// Comparators needing a record return 1 when x has none and -1 when y has none.
				// SongName, SongLv and NoteNumber return -1 when x's value is smaller; HighScore,
				// ClearNumber and RecentPlay when it is larger. Ties, and Default, fall to
				// GetSort, returning -1 when x's value is smaller and 0 otherwise.
				_sortDataList.Sort((WorkLiveData.LiveData x, WorkLiveData.LiveData y) =>
                {
                    switch (sortType)
                    {
                        case LiveDefine.eLiveSelectSortType.Default:
                            if (x.GetSort() < y.GetSort())
                            {
                                return -1;
                            }

                            return 0;

                        case LiveDefine.eLiveSelectSortType.HighScore:
                            WorkLiveDetailData.LiveDetailData detailDataA = null;
                            int keyA = (int)x.GetDifficulty(difficulty);
                            if (_liveSelectType == eLiveSelectType.Tour)
                            {
                                detailDataA = x.GetLiveDetailData(keyA);
                            }
                            else if (workLiveDetailData.dicitionary.ContainsKey(keyA))
                            {
                                detailDataA = workLiveDetailData.dicitionary[keyA];
                            }
                            WorkLiveDetailData.LiveDetailData detailDataB = null;
                            int keyB = (int)y.GetDifficulty(difficulty);
                            if (_liveSelectType == eLiveSelectType.Tour)
                            {
                                detailDataB = y.GetLiveDetailData(keyB);
                            }
                            else if (workLiveDetailData.dicitionary.ContainsKey(keyB))
                            {
                                detailDataB = workLiveDetailData.dicitionary[keyB];
                            }
                            if (detailDataA == null)
                            {
                                return 1;
                            }

                            if (detailDataB == null)
                            {
                                return -1;
                            }

                            if (detailDataA.highScore > detailDataB.highScore)
                            {
                                return -1;
                            }
                            else if (detailDataA.highScore == detailDataB.highScore)
                            {
                                if (x.GetSort() < y.GetSort())
                                {
                                    return -1;
                                }

                                return 0;
                            }

                            return 1;

                        case LiveDefine.eLiveSelectSortType.SongLv:
                            WorkLiveDetailData.LiveDetailData detailDataC = null;
                            int keyC = (int)x.GetDifficulty(difficulty);
                            if (_liveSelectType == eLiveSelectType.Tour)
                            {
                                detailDataC = x.GetLiveDetailData(keyC);
                            }
                            else if (workLiveDetailData.dicitionary.ContainsKey(keyC))
                            {
                                detailDataC = workLiveDetailData.dicitionary[keyC];
                            }
                            WorkLiveDetailData.LiveDetailData detailDataD = null;
                            int keyD = (int)y.GetDifficulty(difficulty);
                            if (_liveSelectType == eLiveSelectType.Tour)
                            {
                                detailDataD = y.GetLiveDetailData(keyD);
                            }
                            else if (workLiveDetailData.dicitionary.ContainsKey(keyD))
                            {
                                detailDataD = workLiveDetailData.dicitionary[keyD];
                            }
                            if (detailDataC == null)
                            {
                                return 1;
                            }

                            if (detailDataD == null)
                            {
                                return -1;
                            }

                            if (detailDataC.GetMusicLevel() < detailDataD.GetMusicLevel())
                            {
                                return -1;
                            }
                            else if (detailDataC.GetMusicLevel() == detailDataD.GetMusicLevel())
                            {
                                if (x.GetSort() < y.GetSort())
                                {
                                    return -1;
                                }

                                return 0;
                            }

                            return 1;

                        case LiveDefine.eLiveSelectSortType.SongName:
                            if (x.GetMusicSongNameSort() < y.GetMusicSongNameSort())
                            {
                                return -1;
                            }
                            else if (x.GetMusicSongNameSort() == y.GetMusicSongNameSort())
                            {
                                if (x.GetSort() < y.GetSort())
                                {
                                    return -1;
                                }

                                return 0;
                            }

                            return 1;

                        // NoteNumber, ClearNumber and RecentPlay read records from the song itself
                        // in every mode, unlike HighScore and SongLv.
                        case LiveDefine.eLiveSelectSortType.NoteNumber:

                            int keyE = (int)x.GetDifficulty(difficulty);
                            WorkLiveDetailData.LiveDetailData detailDataE = x.GetLiveDetailData(keyE);
                            int keyF = (int)y.GetDifficulty(difficulty);
                            WorkLiveDetailData.LiveDetailData detailDataF = y.GetLiveDetailData(keyF);

                            if (detailDataE == null)
                            {
                                return 1;
                            }

                            if (detailDataF == null)
                            {
                                return -1;
                            }

                            if (detailDataE.notesNumber < detailDataF.notesNumber)
                            {
                                return -1;
                            }
                            else if (detailDataE.notesNumber == detailDataF.notesNumber)
                            {
                                if (x.GetSort() < y.GetSort())
                                {
                                    return -1;
                                }

                                return 0;
                            }

                            return 1;

                        case LiveDefine.eLiveSelectSortType.ClearNumber:
                            int keyG = (int)x.GetDifficulty(difficulty);
                            WorkLiveDetailData.LiveDetailData detailDataG = x.GetLiveDetailData(keyG);
                            int keyH = (int)y.GetDifficulty(difficulty);
                            WorkLiveDetailData.LiveDetailData detailDataH = y.GetLiveDetailData(keyH);

                            if (detailDataG == null)
                            {
                                return 1;
                            }

                            if (detailDataH == null)
                            {
                                return -1;
                            }

                            if (detailDataG.clearNumber > detailDataH.clearNumber)
                            {
                                return -1;
                            }
                            else if (detailDataG.clearNumber == detailDataH.clearNumber)
                            {
                                if (x.GetSort() < y.GetSort())
                                {
                                    return -1;
                                }

                                return 0;
                            }

                            return 1;

                        case LiveDefine.eLiveSelectSortType.RecentPlay:
                            int keyI = (int)x.GetDifficulty(difficulty);
                            WorkLiveDetailData.LiveDetailData detailDataI = x.GetLiveDetailData(keyI);
                            int keyJ = (int)y.GetDifficulty(difficulty);
                            WorkLiveDetailData.LiveDetailData detailDataJ = y.GetLiveDetailData(keyJ);

                            if (detailDataI == null)
                            {
                                return 1;
                            }
                            if (detailDataJ == null)
                            {
                                return -1;
                            }

                            if (detailDataI.resentPlayTime > detailDataJ.resentPlayTime)
                            {
                                return -1;
                            }
                            else if (detailDataI.resentPlayTime == detailDataJ.resentPlayTime)
                            {
                                if (x.GetSort() < y.GetSort())
                                {
                                    return -1;
                                }

                                return 0;
                            }

                            return 1;

                    }
                    return 0;
                });

			}
			else
			{
				// An empty result returns false without touching the stored indices; SetJacketData
				// then shows the no-songs state.
				return false;
			}

			// Category changes return here, leaving every stored index as it was.
			if( isCategoryChange )
			{
				return true;
			}

			// Otherwise the previously selected song's new position becomes the stored index; if
			// it was filtered out the old number stays and SetJacketData wraps it, so stored 8
			// with 5 results centres on 3.
			int index = -1;
			if( liveData != null )
			{
				index = _sortDataList.IndexOf( liveData );
			}

			switch( _dataType )
			{
			case eDataType.Normal:
			default:
				if( index >= 0 )
				{
					_selectNormalDataIndex = index;
				}
				break;
			case eDataType.Sp:
				if( index >= 0 )
				{
					_selectSpDataIndex = index;
				}
				break;
			case eDataType.Event:
				if( index >= 0 )
				{
					_selectEventDataIndex = index;
				}
				break;
			case eDataType.MasterPlus:
				if( index >= 0 )
				{
					_selectMasterPlusDataIndex = index;
				}
				break;
			case eDataType.All:
				if( index >= 0 )
				{
					_selectAllDataIndex = index;
				}
				break;
			}

			return true;
		}

		/// <summary>
		/// Zeroes the stored index of every category except the active one.
		/// </summary>
		public void ResetDataIndexWithoutSelectData()
		{
			switch( _dataType )
			{
			case eDataType.Normal:
			default:
				_selectSpDataIndex = 0;
				_selectEventDataIndex = 0;
				_selectMasterPlusDataIndex = 0;
				_selectAllDataIndex = 0;
				break;
			case eDataType.Sp:
				_selectNormalDataIndex = 0;
				_selectEventDataIndex = 0;
				_selectMasterPlusDataIndex = 0;
				_selectAllDataIndex = 0;
				break;
			case eDataType.Event:
				_selectNormalDataIndex = 0;
				_selectSpDataIndex = 0;
				_selectMasterPlusDataIndex = 0;
				_selectAllDataIndex = 0;
				break;
			case eDataType.MasterPlus:
				_selectNormalDataIndex = 0;
				_selectSpDataIndex = 0;
				_selectEventDataIndex = 0;
				_selectAllDataIndex = 0;
				break;
			case eDataType.All:
				_selectNormalDataIndex = 0;
				_selectSpDataIndex = 0;
				_selectEventDataIndex = 0;
				_selectMasterPlusDataIndex = 0;
				break;
			}
		}

		/// <summary>
		/// Runs after the out clip, or directly when no jackets were shown. Rebuilds for the new
		/// category without toggling the list object and commits the centre as a category-change
		/// selection, then either ends at once for an empty list or loads the new jackets onto the
		/// dummy textures and plays the in stage after CHANGE_WAIT_TIME.
		/// </summary>
		private void FinishDataChangeOutAnime()
		{
			if( !SetJacketData( false, true ) )
			{
				SetDataIndex( true, true );
				FinishDataChangeInAnime();
				return;
			}
			
			SetDataIndex( true, true );
			SetChangeListAnimeJacketImage();
			NGUISurpport.Timer( this, CHANGE_WAIT_TIME, PlayDataChangeInAnime );
		}

		/// <summary>
		/// The frame fades in DATA_CHANGE_ANIME_FRAME_IN_TIME into the clip, and
		/// FinishDataChangeInAnime runs when the clip ends.
		/// </summary>
		private void PlayDataChangeInAnime()
		{
			StartCoroutine( "DataChangeAnimeJacketFrameFadeIn" );
			_listChangeAnime.Play( CHANGE_FINISH_NAME, FinishDataChangeInAnime );
		}

		/// <summary>
		/// Fills the animation's five dummy jackets for slots 3, 2, 4, 1, 5 (the first five of
		/// _defaultJacketIndex) from the jackets now in those slots; with n songs only the first n
		/// stay visible, so 3 songs show slots 3, 2 and 4.
		/// </summary>
		private void SetChangeListAnimeJacketImage()
		{
			for( int j = 0; j < _createJacketNum; j++ )
			{
				if( j < 1 || j > 5 )
				{
					continue;
				}

				int index = _defaultJacketIndex[ j - 1 ];
				string name = string.Format( DUMMY_JACKET_NAME, (index) );
				if( j <= _selectDataList.Count )
				{
					for( int k = 0; k < _createJacketNum; k++ )
					{
						_listChangeAnime.SetTextureVisible(name, true);

						if( index == _jacketClasses[ k ].index )
						{
							// Reads the jacket's dataIndex in _selectDataList, so it must follow
							// SetJacketData for the list being shown.
							SetJacketFlashData( _listChangeAnime, name, 
								( int )_selectDataList[ _jacketClasses[ k ].dataIndex ].GetJacketId() );
							break;
						}
					}
				}
				else
				{
					_listChangeAnime.SetTextureVisible(name, false);
				}
			}
		}

		/// <summary>
		/// Ends a category change: unblocks input, re-shows the jacket list only when the no-songs
		/// panel exists and is hidden, hides the animation and notifies _finishDataChangeAnime.
		/// </summary>
		private void FinishDataChangeInAnime()
		{
			_isPlayingAnime = false;

			if( _nonMusicDataObject != null &&
			    !_nonMusicDataObject.activeSelf )
			{
				_jacketListObject.SetActive( true );
			}

			_listChangeAnime.gameObject.SetActive( false );

			if( _finishDataChangeAnime != null )
			{
				_finishDataChangeAnime();
			}
		}

		/// <summary>
		/// Every jacket reports its centre animation end, but only the call whose index equals the
		/// centre slot acts. A queued second step from a two-slot click runs here; otherwise the
		/// selection is committed through SelectedJacket.
		/// </summary>
		private void OnFinishAnime( int index )
		{
			if( index != _centerJacketIndex )
			{
				return;
			}

			if( _animeLoopType == eAnimeLoopType.Left )
			{
				_animeLoopType = eAnimeLoopType.None;
				LeftMove();
			}
			else if( _animeLoopType == eAnimeLoopType.Right )
			{
				_animeLoopType = eAnimeLoopType.None;
				RightMove();
			}
			else
			{
				// Restarting the coroutine delays the commit until JACKET_SELECTED_DELAY_TIME
				// after the last settle, so quick successive moves commit once.
				StopCoroutine( "SelectedJacket" );
				StartCoroutine( "SelectedJacket" );
			}
		}

		/// <summary>
		/// Commits with default flags: an ordinary selection that fires the delegate and the Finish
		/// event.
		/// </summary>
		private IEnumerator SelectedJacket()
		{
			yield return new WaitForSeconds( JACKET_SELECTED_DELAY_TIME );
			SetDataIndex();
		}

		private IEnumerator DataChangeAnimeJacketFrameFadeIn()
		{
			yield return new WaitForSeconds( DATA_CHANGE_ANIME_FRAME_IN_TIME );
			_liveSelectJacketFrame.PlayFadeIn();
		}

		/// <summary>
		/// After the jackets shift one slot, refills only the jacket that wrapped to the far end.
		/// Left gives the last slot its array neighbour i-1's data index + 1 (the last element when
		/// i is 0); Right gives slot 0 neighbour i+1's index - 1 (element 0 at the end). Results
		/// past either end wrap, so neighbour 9 in a 10-song list gives 0.
		/// </summary>
		private void ChangeDataIndex( LiveSelectJacket.eDirection direction )
		{
			for( int i = 0; i < _createJacketNum; i++ )
			{
				if( direction == LiveSelectJacket.eDirection.Left )
				{
					if( _jacketClasses[ i ].index == _createJacketNum - 1 )
					{
						if( i - 1 < 0 )
						{
							_jacketClasses[ i ].dataIndex = _jacketClasses[ _createJacketNum - 1 ].dataIndex + 1;
						}
						else
						{
							_jacketClasses[ i ].dataIndex = _jacketClasses[ i - 1 ].dataIndex + 1;
						}

						if( _jacketClasses[ i ].dataIndex < 0 )
						{
							_jacketClasses[ i ].dataIndex = _selectDataList.Count - 1;
						}
						else if( _jacketClasses[ i ].dataIndex >= _selectDataList.Count )
						{
							_jacketClasses[ i ].dataIndex = 0;
						}
						SetJacketData( _jacketClasses[ i ], 
							( int )_selectDataList[ _jacketClasses[ i ].dataIndex ].GetJacketId() );
						break;
					}
				}
				else
				{
					if( _jacketClasses[ i ].index == 0 )
					{
						if( i + 1 > _createJacketNum - 1 )
						{
							_jacketClasses[ i ].dataIndex = _jacketClasses[ 0 ].dataIndex - 1;
						}
						else
						{
							_jacketClasses[ i ].dataIndex = _jacketClasses[ i + 1 ].dataIndex - 1;
						}

						if( _jacketClasses[ i ].dataIndex < 0 )
						{
							_jacketClasses[ i ].dataIndex = _selectDataList.Count - 1;
						}
						else if( _jacketClasses[ i ].dataIndex >= _selectDataList.Count )
						{
							_jacketClasses[ i ].dataIndex = 0;
						}
						SetJacketData( _jacketClasses[ i ], 
							( int )_selectDataList[ _jacketClasses[ i ].dataIndex ].GetJacketId() );
						break;
					}
				}
			}
		}

		/// <summary>
		/// Virtual hook for showing a jacket id; with preloaded textures the id must be a key
		/// loaded in Init, since the dictionary indexer throws for a missing key, and without them
		/// the jacket gets null.
		/// </summary>
		protected virtual void SetJacketData( LiveSelectJacket jacket, int jacketId )
		{
			jacket.SetData( _textureList != null ? _textureList[ jacketId ] : null );
		}

		/// <summary>
		/// Same lookup, applied to a named dummy texture inside the list-change animation.
		/// </summary>
		protected virtual void SetJacketFlashData( MelvefenPlayer player, string childName, int jacketId )
		{
			player.SetTextureWithDefaultParameter( childName, _textureList != null ? _textureList[ jacketId ] : null );
		}

		/// <summary>
		/// Shows or hides both arrow buttons together.
		/// </summary>
		public void SetArrowsActive( bool isActive )
		{
			_rightArrow.gameObject.SetActive( isActive );
			_leftArrow.gameObject.SetActive( isActive );
		}

		/// <summary>
		/// Called on press and release; each call restarts the long-press timer, and a release
		/// after a long press ends the synthetic drag started in Update using the same owner id.
		/// </summary>
		public void OnPressRightArrow( bool isPress )
		{
			_longPressTimer = 0f;
			_isFirstLongPress = true;
			if( !isPress && _isLongPress )
			{
				OnTouchEnded( _touchJacketIndex );
				_isLongPress = false;
			}
			_isPressRightArrow = isPress;
		}

		/// <summary>
		/// Mirror of OnPressRightArrow for the left arrow.
		/// </summary>
		public void OnPressLeftArrow( bool isPress )
		{
			_longPressTimer = 0f;
			_isFirstLongPress = true;
			if( !isPress && _isLongPress )
			{
				OnTouchEnded( _touchJacketIndex );
				_isLongPress = false;
			}
			_isPressLeftArrow = isPress;
		}

	}
}
