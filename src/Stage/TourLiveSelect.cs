/*
 * Lets the player pick which playable song and difficulty fill the currently selected song slot of
 * a tour, then confirm it or move on to unit selection. Loading runs as a chain: AddLoadResource
 * queues jackets and scores and downloads backgrounds, FinishBgDownload queues bonus and animation
 * bundles and starts the load, and FinishLoad runs Init and later tells the scene manager the view
 * is ready. Init sorts the playable songs into category lists, restores the selection kept in
 * TempData.instance.liveTemp and wires the jacket manager, whose callbacks route each selection to
 * SelectedJacket. SelectedJacket updates the background, the difficulty buttons, the detail frame
 * and the song preview. The shared liveTemp record is read and written throughout, and
 * IsNotPushButton gates every input handler on open popups, running animations and scene exit.
 */
namespace Stage
{
	using System.Collections;
	using UnityEngine;
	using System.Collections.Generic;

	/// <summary>
	/// Hooks into the live-select scene through the LiveSelectViewBase overrides: AddLoadResource,
	/// FinishLoad, StartViewProcess, PrepareEndView, OnPushOsBackKey and OnClickBackButton.
	/// </summary>
	public class TourLiveSelect : LiveSelectViewBase
	{
		//======================================================================
		private const int DIFFICULTY_NUM							= 5;
		private const string DIFFICULTY_ANIME_NAME					= "debut_on";
		private const int DIFFICULTY_ANIME_FRAME_DEBUT				= 0;
		private const int DIFFICULTY_ANIME_FRAME_REGULAR			= 1;
		private const int DIFFICULTY_ANIME_FRAME_PRO				= 2;
		private const int DIFFICULTY_ANIME_FRAME_MASTER				= 3;
		/// <summary>
		/// The Master Plus animation frame is 5, not 4, while its button slot is 4;
		/// SetDifficultyType keeps these two indices apart (listId versus barId).
		/// </summary>
		private const int DIFFICULTY_ANIME_FRAME_MASTER_PLUS		= 5;
		private const int ADD_BONUS_DROP_ID							= 1000;
		private const string DIFFICULTY_ANIME_ROOT_NAME				= "MOT_root";
		private const string DIFFICULTY_ANIME_TYPE_NAME				= "MOT_typ_txt";
		private const string DIFFICULTY_ANIME_STAR_NAME 			= "MOT_typ_star";
		private const string DIFFICULTY_ANIME_ONPU_NAME 			= "MOT_typ_onpu";
		private const string DIFFICULTY_ANIME_BUTTON_NAME			= "MOT_typ_btn";
		private const string DIFFICULTY_ANIME_LIGHT_NAME			= "MOT_gr_btn_light_w";
		private const string ANIME_NAME_DIFFICULTY					= "btn_light";
		/// <summary>
		/// The 0000 format pads the music id to four digits, so music id 37 gives
		/// "l/song_0037.acb". Whether this file exists decides _alreadyDownload in SelectedJacket
		/// and in FinishMusicDownload.
		/// </summary>
		private const string ASSET_MUSIC_NAME						= "l/song_{0:0000}.acb";
		/// <summary>
		/// Assigned to the difficulty animation's sortOffset in Init.
		/// </summary>
		private const int ANIME_SORT_ORDER							= 1500;
		/// <summary>
		/// A Vector3 cannot be a C# const, so this is an instance field; Init passes it to SetScale
		/// on the difficulty animation.
		/// </summary>
		private Vector3 ANIME_SCALE									= Vector3.one;
		private const float FRAME_IN_WAIT_TIME						= 0.2f;
		/// <summary>
		/// Passed as the fade argument of every PlaySongPreview call in this class.
		/// </summary>
		private const int SOUND_FADE_TIME							= 1000;
		private const string ANIME_DIFFICULTY_PATH 					= "Anime/LiveSelect/pf_fl_lis_difficultybutton_00";
		private const string BONUS_ICON_IMAGE_NAME					= "DailyBonus/{0:D4}/icon_live_bonus_{0:D4}_1_2";
		/// <summary>
		/// Sprite that SetDifficultyButtonImage shows on a difficulty button that cannot be
		/// pressed.
		/// </summary>
		private const string DEFAULT_BUTTON_NAME					= "button_live_00";
		private const StaticText.TextId STATIC_TEXT_DECIDE			= StaticText.TextId.Common0003;									
		/// <summary>
		/// Replaces the set button's label in SelectedJacket when the selected song's sound file is
		/// not yet present.
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_DOWNLOAD		= StaticText.TextId.LiveSelect0050;
		/// <summary>
		/// Applied by SetMusicNumButtonText; the download label in SelectedJacket sets the spacing
		/// back to 0.
		/// </summary>
		private const int SET_BUTTON_SPACING_X						= -2;
		//ツアー用のID
		private const int TXT_INDEX_TOUR_MUSIC_NUM_SET				= 171;	//楽曲を「Play Song %1(小文字)」に設定
		/// <summary>
		/// These indices are keys in the EventTour category of MasterString; the texts for 171 and
		/// 173 are format strings whose {0} receives a 1-based slot number.
		/// </summary>
		private const int TXT_INDEX_TOUR_TO_PREPARED				= 172;	//TXT「Ready」
		private const int TXT_INDEX_TOUR_MUSIC_NUM					= 173;	//TXR「%1曲目」
		private const int TXT_INDEX_TOUR_UNIT_SELECT				= 174; 	//TXT「ユニットを選択する」
		private const int TXT_INDEX_TOUR_TREND_MUSIC				= 176;	//TXT「流行曲ツアー_フィルター_流行曲」楽曲リストの流行曲フィルター時の表示名
		//設定した楽曲を確定するか確認するポップアップ
		private const int TXT_INDEX_TOUR_SET_POPUP_TITLE			= 182;	//タイトル「ツアー楽曲準備完了」
		/// <summary>
		/// Formatted in PushMusicSetButton with the 1-based slot number, _tourSelectedIndex + 1.
		/// </summary>
		private const int TXT_INDEX_TOUR_SET_POPUP_EXPLAIN			= 183;	//説明文を「{0}曲目の準備ができました。」と変更
		/// <summary>
		/// The left button takes index 185 and the right one 184, so the index order is the reverse
		/// of the button order.
		/// </summary>
		private const int TXT_INDEX_TOUR_SET_POPUP_BUTTON_LEFT		= 185;	//左ボタンで「それでる」
		private const int TXT_INDEX_TOUR_SET_POPUP_BUTTON_RIGHT		= 184;	//右ボタンで「まだ」

		//======================================================================
		private readonly string[] DIFFICULTY_BUTTON_NAME = {
			"button_live_01_off",
			"button_live_02_off",
			"button_live_03_off",
			"button_live_04_off",
			"button_live_07_off"
		};

		/// <summary>
		/// True once the selected song's sound file exists. PushMusicSetButton uses it to choose
		/// between the confirm popup and the download popup.
		/// </summary>
		private bool _alreadyDownload = false;
		/// <summary>
		/// Set while a category-change animation runs (ExecCategoryChange) and cleared in
		/// FinishDataChangeAnime; while true, IsNotPushButton blocks input.
		/// </summary>
		private bool _isPlayingAnime = false;
		/// <summary>
		/// Set only by PrepareEndView. Once true, SelectedJacket, the input handlers and the back
		/// key all return early.
		/// </summary>
		private bool _isChangeScene = false;
		/// <summary>
		/// When true, the preview restarts even if AudioManager is already playing the same song.
		/// Init sets it on entry from View_Empty or Tour_Live_Party_Select. It is set again when
		/// the list is empty or the song is not downloaded, and cleared once a preview starts.
		/// </summary>
		private bool _isForcePlaySong = false;
		private WorkLiveData.LiveData _selectLiveData = null;
		private WorkLiveDetailData.LiveDetailData _selectLiveDetailData = null;
		private WorkTourLiveDetailData.TourLiveDetailData _selectTourDetailData = null;
		/// <summary>
		/// Built in Init from ANIME_DIFFICULTY_PATH and moved onto the selected difficulty button
		/// by SetDifficultyAnimation.
		/// </summary>
		private MelvefenPlayer _difficultyAnime = null;
		/// <summary>
		/// Category shown by the jacket list; Init and FinishMusicNumOutAnimation both reset it to
		/// All.
		/// </summary>
		private LiveSelectJacketManager.eDataType _nowDataType;
		private LiveDefine.eLiveDifficulty _selectDifficultyType;
		/// <summary>
		/// Points to the two-slot or three-slot switch, depending on the tour's song count; for any
		/// other count Init leaves it unassigned.
		/// </summary>
		private SwitchButton _switchButtonMusicNumClass = null;
		/// <summary>
		/// True when any event-type playable song has a Master Plus detail id above 0. It decides
		/// whether the Master Plus button may appear in the All and Event categories.
		/// </summary>
		private bool _isExistEventMasterPlus = false;
		/// <summary>
		/// Filled in AddLoadResource and reused by Init; its order defines allDataIndex and
		/// selectAllDataIndex.
		/// </summary>
		private List<WorkLiveData.LiveData> _playableDatas = null;
		private List<WorkLiveData.LiveData> _normalDataList = null;
		private List<WorkLiveData.LiveData> _spDataList = null;
		private List<WorkLiveData.LiveData> _eventDataList = null;
		private List<WorkLiveData.LiveData> _masterPlusDataList = null;
		private MasterDataManager _masterDataManager = null;
		/// <summary>
		/// Handed to the category popup. Normal and All are always enabled, Sp and Event only when
		/// their lists are non-empty, and MasterPlus has no entry.
		/// </summary>
		private Dictionary<LiveSelectJacketManager.eDataType, bool> _dataTypeEnableDic = null;
		/// <summary>
		/// Local positions of the difficulty buttons, captured in Init and indexed by barId in
		/// SetDifficultyType to place the highlight animation.
		/// </summary>
		private Vector3[] _difficultyButtonPos = null;
		
		//==========================================================================
		// SerializeField
		[SerializeField] private List<StageButton2D> _difficultyButtonList = null;
		[SerializeField] private List<BoxCollider> _difficultyButtonColliderList = null;
		[SerializeField] private GameObject _difficultyButtonParent = null;
		[SerializeField] private StageButton2D _liveCategoryButton = null;
		[SerializeField] private BoxCollider _liveCategoryButtonColider = null;
		[SerializeField] private UILabel _liveCategoryButtonText = null;
		[SerializeField] private StageButton2D _liveFilterButton = null;
		[SerializeField] private BoxCollider _liveFilterButtonColider = null;
		[SerializeField] private UILabel _liveFilterButtonText = null;
		[SerializeField] private StageButton2D _unitSelectButton = null;
		[SerializeField] private BoxCollider _unitSelectButtonCollider = null;
		[SerializeField] private UILabel _unitSelectButtonText = null;
		[SerializeField] private GameObject _arrowRButton = null;
		[SerializeField] private GameObject _arrowLButton = null;
		[SerializeField] private StageButton2D _musicSetButton = null;
		[SerializeField] private BoxCollider _musicSetButtonCollider = null;
		[SerializeField] private UILabel _musicSetButtonText = null;
		[SerializeField] private ViewInOutAnime _viewInOutAnime = null;
		[SerializeField] private LiveSelectPopupManager _popupManager = null;
		[SerializeField] private LiveSelectJacketManager _liveSelectJacketManager = null;
		[SerializeField] private LiveSelectMusicFrameManager _liveSelectMusicFrameManager = null;
		/// <summary>
		/// Only one of the two switches is active, matching the tour's song count (see Init).
		/// </summary>
		[SerializeField] private SwitchButton _switchButtonMusicNum2 = null;
		[SerializeField] private SwitchButton _switchButtonMusicNum3 = null;
		/// <summary>
		/// Plays out and in around a song-slot change. Its out callback is
		/// FinishMusicNumOutAnimation and its in callback is FinishMusicNumInAnimation.
		/// </summary>
		[SerializeField] private ViewInOutAnime _liveNumChangeOutAnime = null;
		//ツアー用の追加アンカー
		[SerializeField] private UIAnchor _upAnchor = null;
		[SerializeField] private UIAnchor _centerAnchor = null;

		/// <summary>
		/// Unity runs Awake before Start and before any lifecycle hook, so the two tour anchors are
		/// bound to the main camera and the scene's base object before layout happens.
		/// </summary>
		private void Awake()
		{
			//アンカーのカメラと親を設定する
			_upAnchor.uiCamera = SceneManager.instance.mainCamera;
			_centerAnchor.uiCamera = SceneManager.instance.mainCamera;
			_upAnchor.container = LiveSelectSceneManager.instance.GetBaseObject();
			_centerAnchor.container = LiveSelectSceneManager.instance.GetBaseObject();
		}

		//============================================================================
		/**
		 *	スタート.
		 */
		private void Start()
		{
			_viewInOutAnime.Init(false, true);
		}

		//============================================================================
		/**
		 *	リソースの読み込み前の準備.
		 */
		public override void AddLoadResource()
		{
			// Cached here because FinishBgDownload reads _masterDataManager, so AddLoadResource
			// must run before that callback.
			_masterDataManager = MasterDataManager.instance;

			// 再生ボタンの状態を初期化
			LiveSelectSceneManager.instance.ResetEventStatus();

			// プレイソング数
			MasterString masterString = _masterDataManager.masterString;
			string text = masterString.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_MUSIC_NUM_SET );
			// _tourSelectedIndex is zero-based; slot index 0 is shown as 1.
			_musicSetButtonText.text = string.Format( text, TempData.instance.liveTemp._tourSelectedIndex + 1 );
			NGUISurpport.SetTextFormat( _musicSetButtonText,
					TextDefine.eFontSize.Size_30, TextDefine.eFontColor.White,
					TextDefine.eTextType.Pink_Button );
			// NGUI's EventDelegate finds the method by its name string through reflection, so
			// renaming PushMusicSetButton breaks this binding without a compile error.
			EventDelegate musicSetButtonCallback = new EventDelegate( this, "PushMusicSetButton" );
			_musicSetButton.onClick.Add( musicSetButtonCallback );
			_musicSetButton._seId = SoundDefine.eSeId.Common_Enter;


			// ユニットを選択するボタン
			_unitSelectButtonText.text = masterString.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_UNIT_SELECT );
			NGUISurpport.SetTextFormat( _unitSelectButtonText,
					TextDefine.eFontSize.Size_30, TextDefine.eFontColor.Black,
					TextDefine.eTextType.White_button );
			EventDelegate unitSelectButtonCallback = new EventDelegate( this, "PushUnitSelectButton" );
			_unitSelectButton.onClick.Add( unitSelectButtonCallback );
			_unitSelectButton._seId = SoundDefine.eSeId.Common_Enter;

			//プレイアブルなデータのリスト
			_playableDatas = WorkDataUtil.GetTourPlayableList();

			//終了アニメが終わったら楽曲選択へ遷移する
			EventDelegate eventEndSceneDelegate = new EventDelegate( this, "FinishSceneOutAnime" );
			_viewInOutAnime.SetOutCallBack( eventEndSceneDelegate );

			//ジャケット・譜面・背景をダウンロードリストに追加するところ
			List<string> bgNameList = new List<string>();
			// For each song the jacket and score bundles are queued on the scene manager and
			// loaded later by LoadData in FinishBgDownload. Background names go into bgNameList
			// instead, deduplicated with Contains, because several songs can share a background.
			// For example, jacket 5 and song id 12 give "jacket_0005.unity3d" and
			// "musicscores_m012.bdb".
			for( int i=0; i<_playableDatas.Count; i++ )
			{
				//ダウンロード用に追加する
				LiveSelectSceneManager.instance.AddLoadData( string.Format( "jacket_{0:D4}.unity3d", _playableDatas[i].GetJacketId() ) );
				LiveSelectSceneManager.instance.AddLoadData( string.Format( "musicscores_m{0:D3}.bdb", _playableDatas[i].GetId() ) );

				// Background ids pad to four digits and cyalume ids to two; background 3 with
				// cyalume 1 gives "live_bg2d_bg_live_0003.unity3d" and
				// "live_bg2d_bg_live_cl_01.unity3d".
				string bgName = string.Format( "live_bg2d_bg_live_{0:D4}.unity3d", _playableDatas[i].GetLiveBg() );
				string subBgName = string.Format( "live_bg2d_bg_live_cl_{0:D2}.unity3d", _playableDatas[i].GetCyalume() );
				if( !bgNameList.Contains( bgName ) )
				{
					bgNameList.Add( bgName );
				}
				if( !bgNameList.Contains( subBgName ) )
				{
					bgNameList.Add( subBgName );
				}
			}
			//“初期背景"
			int defaultBgId = 0;
			// Id 0 formats to "live_bg2d_bg_live_0000.unity3d". ChangeBg loads this background
			// during rehearsal, so it is always downloaded.
			string defaultBgName = string.Format( "live_bg2d_bg_live_{0:D4}.unity3d", defaultBgId );
			if( !bgNameList.Contains( defaultBgName ) )
			{
				bgNameList.Add( defaultBgName );
			}

			// ChangeBg can swap a song's background for the current season's replacement, so every
			// replacement id is downloaded in advance; an afterBgId of 0 is skipped.
			MasterLiveSeasonData.LiveSeasonData liveSeasonData = MasterDataManager.instance.masterLiveSeasonData.GetNowLiveSeasonData();
			if( liveSeasonData != null )
			{
				List<MasterLiveBgReplace.LiveBgReplace> liveBgReplaceList = MasterDataManager.instance.masterLiveBgReplace.GetLiveBgReplaceList( (int)liveSeasonData.id );
				for( int i = 0; i < liveBgReplaceList.Count; i++ )
				{
					if( liveBgReplaceList[ i ].afterBgId != 0 )
					{
						string bgName = string.Format( "live_bg2d_bg_live_{0:D4}.unity3d", liveBgReplaceList[i].afterBgId );
						if( !bgNameList.Contains( bgName ) )
						{
							bgNameList.Add( bgName );
						}
					}
				}
			}
			//ここでダウンロードする
			StartCoroutine( ResourcesManager.instance.DownloadAssetGroup( bgNameList, FinishBgDownload ) );
		}

		/**
 		 *	背景ダウンロード完了.
 		 */
		private void FinishBgDownload()
		{
			//日毎ボーナスを取得しておく
			List<int> dailyBonusIdList = _masterDataManager.masterLiveDailyBonusDrop.GetImageIdList();
			// Queues one bundle per daily-bonus image id, for example id 7 as
			// "dailybonus_0007.unity3d".
			for( int i = 0; i < dailyBonusIdList.Count; i++ )
			{
				LiveSelectSceneManager.instance.AddLoadData( string.Format( "dailybonus_{0:D4}.unity3d", dailyBonusIdList[i] ) );
			}

			//追加日版キャンペーンがあるかを探す
			MasterCampaign.Campaign activeDailyCampaign = MasterDataManager.instance.masterCampaign.GetActiveDailyCampaignData();
			// A daily campaign active right now adds its own image bundle as well.
			if( activeDailyCampaign != null )
			{
				LiveSelectSceneManager.instance.AddLoadData( string.Format( "dailybonus_{0:D4}.unity3d", activeDailyCampaign.imageId ) );
			}
			//アニメ素材もダウンロードしておく
			LiveSelectSceneManager.instance.AddLoadData("anime_fl_eve_selectjackettexttour_00.unity3d");
			// Init loads the difficulty highlight prefab from ANIME_DIFFICULTY_PATH, so its bundle
			// must be queued here.
			LiveSelectSceneManager.instance.AddLoadData("anime_fl_lis_difficultybutton_00.unity3d");
			LiveSelectSceneManager.instance.AddLoadData("anime_fl_lis_listchange_00.unity3d");

			//最後にロードを行う
			LiveSelectSceneManager.instance.LoadData();

			
		}

		/**
		 *	リソースの読み込み完了時.
		 */
		public override void FinishLoad()
		{
			//初期設定
			Init();

			// シーン進行通知
			NGUISurpport.Timer( this, 0.5f, SingletonMonoBehaviour<LiveSelectSceneManager>.instance.PreparedSceneStart );
		}

		/**
		 *	ビュー開始.
		 */
		public override void StartViewProcess()
		{
			// Turning the GameObject off and on again makes Unity run OnDisable and OnEnable on
			// its components before the in animation starts.
			gameObject.SetActive( false );
			gameObject.SetActive( true );

			//初期アニメが終わったら
			EventDelegate eventDelegate = new EventDelegate( this, "FinishSceneInAnime" );
			// The in callback is registered before PlayInAnimation so that FinishSceneInAnime
			// fires when the animation ends.
			_viewInOutAnime.SetInCallBack( eventDelegate );
			_viewInOutAnime.PlayInAnimation( true );
			SceneManager.instance.PlayTitleBarSceneInAnimation();
		}


		/**
		 *	初期設定.
		 */
		public void Init()
		{
			// A reference to the shared TempData record, so every field written through it
			// persists after this view closes.
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;


			//流れ続ける曲があるので初期化時点でも念のためにとめておく
			SingletonMonoBehaviour<AudioManager>.instance.StopBgm();

			_isPlayingAnime = false;
			_isChangeScene = false;
			// Coming from an empty view or back from party select, the preview must start fresh
			// even if the same song is already playing.
			if( LiveSelectSceneManager.instance.GetPreViewId() == LiveSelectSceneManager.eViewId.View_Empty ||
				LiveSelectSceneManager.instance.GetPreViewId() == LiveSelectSceneManager.eViewId.Tour_Live_Party_Select )
			{
				_isForcePlaySong = true;
			}
			else
			{
				_isForcePlaySong = false;
			}
			
			// One slot per difficulty. The loop below writes index i for each button, so
			// _difficultyButtonList must not hold more than DIFFICULTY_NUM entries.
			_difficultyButtonPos = new Vector3[DIFFICULTY_NUM];

			_popupManager.Init();
			_popupManager.liveSelectType = LiveSelectJacketManager.eLiveSelectType.Tour;
			// Popup results come back through these callbacks: download completion to
			// FinishMusicDownload, category choice to ExecCategoryChange, filter and sort to
			// ExecConditionSort.
			_popupManager._finishDownload = () => {
				FinishMusicDownload();
			};
			_popupManager.SetCategorySortCallback( ( type ) => {
				ExecCategoryChange( type );
			});
			_popupManager.SetConditionSortCallback( ( filterType, sortType ) => {
				ExecConditionSort( filterType, sortType );
			});

			for(int i=0; i<_difficultyButtonList.Count; i++)
			{
				EventDelegate eventDelegate = new EventDelegate( this, "PushLiveDifficultyButton" );
				// Button i gets difficulty INT_TO_LIVE_DEFFICULTY[i + 1]. SetDifficultyType maps
				// back with difficulty value minus one, so button 0 pairs with entry 1.
				eventDelegate.parameters[0].value = LiveDefine.INT_TO_LIVE_DEFFICULTY[i+1];
				_difficultyButtonList[i]._seId = SoundDefine.eSeId.Live_Select_Dselect;
				_difficultyButtonList[i].onClick.Add( eventDelegate );
				_difficultyButtonPos[i] = _difficultyButtonList[i].gameObject.transform.localPosition;
			}

			//数値型のDetailのIDが入っている
			int liveDetailId = liveTempData._liveDetailId;
			//数値型のDataのIDが入っている
			int normalDataId = 0;
			int allDataIndex = 0;
			int difficulityType = (int)MasterLiveDetail.DifficultyType.DEBUT;
			_nowDataType = LiveSelectJacketManager.eDataType.Normal;
			_normalDataList = new List<WorkLiveData.LiveData>();
			_spDataList = new List<WorkLiveData.LiveData>();
			_eventDataList = new List<WorkLiveData.LiveData>();
			_masterPlusDataList = new List<WorkLiveData.LiveData>();

			WorkLiveData workLiveData = WorkDataManager.instance.liveData;
			//指定するLiveDetailがなければMasterLiveDetailDataがNullで帰ってくる
			MasterLiveDetail.LiveDetail masterLiveDetailData = MasterDataManager.instance.masterLiveDetail.Get( liveDetailId );
			//指定したLiveDetailIdがデータ内にあれば
			if ( masterLiveDetailData != null )
			{
				normalDataId = masterLiveDetailData.liveDataId;
				difficulityType = masterLiveDetailData.difficultyType;
			}

			//プレイアブルな各楽曲を分類していく
			_isExistEventMasterPlus = false;
			bool existFlag = false;
			//Allに固定しておく
			_nowDataType = LiveSelectJacketManager.eDataType.All;
			liveTempData._songTourFilterType = LiveDefine.eLiveSelectFliterType.All;
			liveTempData._songTourSortType = LiveDefine.eLiveSelectSortType.Default;
			// Each song goes into exactly one of the event, normal or Sp lists, and normal and Sp
			// only when playableStatus is 0 or All. Normal-event songs may also go into the Master
			// Plus list. existFlag and allDataIndex record where the preset song was found. A
			// Master Plus preset matches only in the Master Plus list, and any other difficulty
			// only in the normal or Sp list.
			for( int i=0; i<_playableDatas.Count; i++ )
			{
				//イベントの場合
				if( _playableDatas[i].GetEventType() != LiveDefine.eLiveEventType.Normal )
				{
					//マスタープラスがあるか
					if ( _playableDatas[i].GetDifficulty( LiveDefine.eLiveDifficulty.MasterPlus ) > 0 )
					{
						_isExistEventMasterPlus = true;
					}
					
					if( normalDataId == (int)_playableDatas[i].GetId() )
					{
						existFlag = true;
						allDataIndex = i;
					}
					_eventDataList.Add( _playableDatas[i] );
				}
				else if( (int)_playableDatas[i].GetSpType() == WorkLiveData.SpType.None ) 
				{
					// For example, a status of MasterPlusOnly keeps a song out of the normal list,
					// but the Master Plus check below can still add it.
					if( (int)_playableDatas[i].playableStatus == 0 || _playableDatas[i].playableStatus == LiveDefine.eLivePlayableStatus.All ) 
					{ 
						if ( normalDataId == (int)_playableDatas[i].GetId() && difficulityType != (int)MasterLiveDetail.DifficultyType.MASTER_PLUS )
						{
							existFlag = true;
							allDataIndex = i;
						}
						_normalDataList.Add( _playableDatas[i] );
					}
				}
				else
				{
					if( (int)_playableDatas[i].playableStatus == 0 || _playableDatas[i].playableStatus == LiveDefine.eLivePlayableStatus.All )
					{
						//全体楽曲データIDからプレイ可能か調べる
						if( normalDataId == (int)_playableDatas[i].GetId() && difficulityType != (int)MasterLiveDetail.DifficultyType.MASTER_PLUS )
						{
							existFlag = true;
							allDataIndex = i;
						}
						_spDataList.Add( _playableDatas[i] );
					}
				}

				//通常楽曲のマスタープラスを分類する
				if( _playableDatas[i].GetEventType() == LiveDefine.eLiveEventType.Normal )
				{
					if( _playableDatas[ i ].playableStatus == LiveDefine.eLivePlayableStatus.MasterPlusOnly ||
						_playableDatas[ i ].playableStatus == LiveDefine.eLivePlayableStatus.All )
					{
						if( !workLiveData.IsOpenMasterPlus( (int)_playableDatas[i].GetId() ) )
						{
							//マスタープラスが開放されていなければ除外
							continue;
						}

						if( normalDataId == (int)_playableDatas[i].GetId() && difficulityType == (int)MasterLiveDetail.DifficultyType.MASTER_PLUS )
						{
							existFlag = true;
							allDataIndex = i;
						}
						_masterPlusDataList.Add( _playableDatas[i] );
					}
				}
			}

			_liveSelectJacketManager.selectFilterType = liveTempData._songTourFilterType;
			_liveSelectJacketManager.selectSortType = liveTempData._songTourSortType;

			//初期化前に保存しておく
			LiveDefine.eLiveDifficulty selectDifficultyTypeMemory = liveTempData._selectDifficulty;

			// With no preset song, the first normal song at Debut is chosen; this requires
			// _normalDataList to hold at least one song, since indexing an empty List throws
			// ArgumentOutOfRangeException.
			if ( normalDataId == 0 )
			{
				_selectDifficultyType = LiveDefine.eLiveDifficulty.Debut;
				//Normalの最初の曲情報を持っておく
				_selectLiveData = _normalDataList[0];
				//Data情報から該当のDifficultyリストのDebut
				_selectLiveDetailData = _normalDataList[0].GetLiveDetailData( _selectDifficultyType );
			}
			else
			{
				// The per-category indices restart at 0 while the All index points at the preset
				// song; since the category is fixed to All, that index decides the first jacket.
				// If no match was found, allDataIndex stays 0.
				_liveSelectJacketManager.selectNormalDataIndex = 0;
				_liveSelectJacketManager.selectSpDataIndex = 0;
				_liveSelectJacketManager.selectEventDataIndex = 0;
				_liveSelectJacketManager.selectMasterPlusDataIndex = 0;
				_liveSelectJacketManager.selectAllDataIndex = allDataIndex;
				_selectLiveData = _playableDatas[allDataIndex];
				//指定したDetailのIDを持ってプレイアブル楽曲から情報を取って詰める
				_selectLiveDetailData = _selectLiveData.GetLiveDetailData( liveDetailId );
				//int型で帰ってくるので置換を行う
				_selectDifficultyType = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)_selectLiveDetailData.GetDifficultyType()];
			}

			if( !existFlag &&
				_selectDifficultyType == LiveDefine.eLiveDifficulty.MasterPlus )
			{
				//リストに指定のマスタープラスが一つも見つからず、難易度がマスタープラスだった場合マスターにしておく
				_selectDifficultyType = LiveDefine.eLiveDifficulty.Master;
			}

			// Writes the resolved selection back, so later views see the same song, detail and
			// difficulty that this view shows.
			liveTempData._selectDifficulty = _selectDifficultyType;
			liveTempData._liveId = _selectLiveData.GetId();
			liveTempData._liveDetailId = _selectLiveDetailData.GetId();

			//難易度に合わせてぱちぱちするアニメを用意する
			GameObject difficulityAnimationObject = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( ANIME_DIFFICULTY_PATH ) ) as GameObject;
			_difficultyAnime = difficulityAnimationObject.GetComponent<MelvefenPlayer>();
			if( _difficultyAnime == null )
			{
				_difficultyAnime = difficulityAnimationObject.AddComponent<MelvefenPlayer>();
				_difficultyAnime.isOneShot = false;
			}
			_difficultyAnime.sortOffset = ANIME_SORT_ORDER;
			GameObjectUtility.SetTransformParent( _difficultyAnime.gameObject, _difficultyButtonParent.transform );
			_difficultyAnime.SetScale( ANIME_SCALE );
			_difficultyAnime.gameObject.SetActive( false );




			//初期状態に合わせてJacketを処理してくれる。
			//分類
			_liveSelectJacketManager.dataType = _nowDataType;
			//難易度
			_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
			//ノーマル
			_liveSelectJacketManager.datas = _normalDataList;
			//スペシャル
			_liveSelectJacketManager.spDatas = _spDataList;
			//イベント
			_liveSelectJacketManager.eventDatas = _eventDataList;
			//マスタープラス
			_liveSelectJacketManager.masterPlusDatas = _masterPlusDataList;
			//全体
			_liveSelectJacketManager.allLiveDatas = _playableDatas;
			//ライブ選択タイプ
			_liveSelectJacketManager.liveSelectType = LiveSelectJacketManager.eLiveSelectType.Tour;
			_liveSelectJacketManager.Init( 7, null, 5, 3, true );
			//ジャケット選択時の処理
			_liveSelectJacketManager._selectJacket = ( dataIndex, changeDataTypeFlag, liveDifficultyButtonFlag ) => {
				SelectedJacket( dataIndex, changeDataTypeFlag, liveDifficultyButtonFlag );
			};
			_liveSelectJacketManager._finishDataChangeAnime = () => {
				FinishDataChangeAnime();
			};
			//ジャケットアニメのイベント通知
			_liveSelectJacketManager.SetCallBackJacketEvent( ( eventType ) => {
				OnJacketAnimeEvent( eventType );
			});
			//選択リストが空なら元の難易度に戻す
			if( _liveSelectJacketManager.selectDataList.Count == 0 )
			{
				_selectDifficultyType = selectDifficultyTypeMemory;
				liveTempData._selectDifficulty = _selectDifficultyType;
			}
			//選択リストのDataIndex決定
			allDataIndex = _liveSelectJacketManager.SetDataIndex( false, false, false );

			//カテゴリーボタン処理
			EventDelegate eventDelegateCategory = new EventDelegate( this, "PushLiveCategoryButton" );
			_liveCategoryButton.onClick.Add( eventDelegateCategory );
			SetCategoryButton( _nowDataType );

			//絞り込みボタン処理
			EventDelegate eventDelegateFilter = new EventDelegate( this, "PushLiveFilterButton" );
			_liveFilterButton.onClick.Add( eventDelegateFilter );
			SetFilterButton( liveTempData._songTourFilterType );

			//使えるカテゴリ割り振り
			_dataTypeEnableDic = new Dictionary<LiveSelectJacketManager.eDataType, bool>();
			//ノーマルとオールは確定で有効
			_dataTypeEnableDic.Add( LiveSelectJacketManager.eDataType.Normal, true );
			_dataTypeEnableDic.Add( LiveSelectJacketManager.eDataType.All, true );
			//以下は数で有効
			if( _spDataList.Count > 0 )
			{
				_dataTypeEnableDic.Add( LiveSelectJacketManager.eDataType.Sp, true );
			}
			else
			{
				_dataTypeEnableDic.Add( LiveSelectJacketManager.eDataType.Sp, false );
			}
			if( _eventDataList.Count > 0 )
			{
				_dataTypeEnableDic.Add( LiveSelectJacketManager.eDataType.Event, true );
			}
			else
			{
				_dataTypeEnableDic.Add( LiveSelectJacketManager.eDataType.Event, false );
			}

			//リスト切り替えアニメを用意する
			_liveSelectJacketManager.CreateListChangeAnime();

			//方向の切り替えボタンを適正化して起動状態に戻す
			if( _liveSelectJacketManager.selectDataList.Count > 1 )
			{
				_arrowRButton.SetActive( true );
				_arrowLButton.SetActive( true );
			}
			else
			{
				_arrowRButton.SetActive( false );
				_arrowLButton.SetActive( false );
			}



			//ツアー用の処理
			//楽曲数ボタンを出す
			if( WorkDataManager.instance.tourLiveDetailData.dictionary.ContainsKey( (int)liveTempData._tourDetailId ) )
			{
				_selectTourDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[(int)liveTempData._tourDetailId];
				int num = (int)_selectTourDetailData.GetLiveNum();
				if( num == 3 )
				{
					_switchButtonMusicNum3.gameObject.SetActive( true );
					_switchButtonMusicNum2.gameObject.SetActive( false );
					_switchButtonMusicNumClass = _switchButtonMusicNum3;
				}
				else if( num == 2 )
				{
					_switchButtonMusicNum3.gameObject.SetActive( false );
					_switchButtonMusicNum2.gameObject.SetActive( true );
					_switchButtonMusicNumClass = _switchButtonMusicNum2;
				}
				else
				{
					_switchButtonMusicNum2.gameObject.SetActive( false );
					_switchButtonMusicNum3.gameObject.SetActive( false );
				}
				//これでナンバーを処理する
				if( _switchButtonMusicNumClass != null )
				{
					// The out animation rebuilds the list for the new slot and the in animation
					// gives input back.
					EventDelegate eventEndSceneDelegate = new EventDelegate( this, "FinishMusicNumOutAnimation" );
					EventDelegate eventDelegate = new EventDelegate( this, "FinishMusicNumInAnimation" );
					_liveNumChangeOutAnime.Init( false, false );
					_liveNumChangeOutAnime.SetOutCallBack( eventEndSceneDelegate );
					_liveNumChangeOutAnime.SetInCallBack( eventDelegate );

					//現状の情報にあわせてボタンを切り替え、処理を付与していく。
					_switchButtonMusicNumClass.defaultActiveIndex = (int)liveTempData._tourSelectedIndex;
					_switchButtonMusicNumClass.Init();
					MasterString masterString = _masterDataManager.masterString;
					// Each button gets its zero-based index as the callback parameter and a label
					// made from the 1-based number. With three songs, the labels carry 1, 2 and 3
					// and the parameters are 0, 1 and 2.
					for( int i=0; i<num; i++ )
					{
						int musicNumIndex = i + 1;
						EventDelegate musicNumSwitchCallback = new EventDelegate( this, "PushMusicNumSwitchButton" );
						musicNumSwitchCallback.parameters[0].value = i;
						//1曲目のような文言を用意する
						string text = masterString.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_MUSIC_NUM );
						_switchButtonMusicNumClass.SetText( i, string.Format( text, musicNumIndex ) );
						//ボタンの情報付与
						_switchButtonMusicNumClass.SetCallbackFunc( i, musicNumSwitchCallback );
					}
				}


			}
			else
			{
				//消しておかないと消えないぞ
				_switchButtonMusicNum2.gameObject.SetActive( false );
				_switchButtonMusicNum3.gameObject.SetActive( false );
			}

			//下部の情報窓

			//ライブの情報窓。
			//楽曲詳細を更新する処理
			_liveSelectMusicFrameManager.liveSelectType = LiveSelectMusicFrameManager.eLiveSelectType.Tour;
			_liveSelectMusicFrameManager.Init(false);
			_liveSelectMusicFrameManager.SetFrameState( _nowDataType, _isExistEventMasterPlus );

			//StaminaWindow setting
			liveTempData._checkHealStamina = false;

			//初期化時のJacket処理
			SelectedJacket( allDataIndex );

			//フッターを無効化する
			SceneManager.instance.SetFooterAllDisable();

		}
		


		/// <summary>
		/// Scene切り替え(小)終了.
		/// </summary>
		private void FinishSceneInAnime()
		{
			// Forwards the end of the view's in animation to the scene manager.
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.FinishSceneInAnime();
		}

		/// <summary>
		/// 背景切り替え(初期化時用).
		/// </summary>
		private void ChangeBg()
		{
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			
			// In rehearsal only background 0 is loaded; a sub background id of -1 makes SetBg
			// clear the sub background.
			if( liveTempData._isRehearsal )
			{
				//リハーサル時は初期背景のみ
				StartCoroutine( StartBgLoad( 0, -1 ) );

			}
			else
			{
				MasterDataManager masterDataManager = MasterDataManager.instance;
				int bgId = 0;
				int subBgId = 0;
				// With no song selected, as after an empty list, the background and cyalume of
				// master live data id 1 are used.
				if( _selectLiveData == null )
				{
					// 要素が見つからない場合のためにデフォルトデータを取得しておく
					MasterLiveData.LiveData defaultData = masterDataManager.masterLiveData.Get( 1 );
					bgId = defaultData.liveBg;
					subBgId = defaultData.cyalume;
				}
				else
				{
					bgId = _selectLiveData.GetLiveBg();
					subBgId = _selectLiveData.GetCyalume();
				}

				// シーズン背景変更があったらセットしておくよ。
				MasterLiveSeasonData.LiveSeasonData liveSeasonData
					= MasterDataManager.instance.masterLiveSeasonData.GetNowLiveSeasonData();
				// The season replacement applies only with an active season, a selected song and a
				// play mode other than tutorial_type_2. It changes only the main background and
				// leaves the cyalume as it was.
				if ( liveSeasonData != null && _selectLiveData != null )
				{
					// プレイ時とチュートリアル時で別の期間指定のシーズン背景変更が
					// できるのだ。
					if(liveTempData._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
					{
						bgId = MasterDataManager.instance.masterLiveBgReplace.GetLiveBg((int)liveSeasonData.id, (int)_selectLiveData.GetId(), (int)_selectLiveData.GetLiveBg());
					}
				}

				// 読み込みしておく
				StartCoroutine( StartBgLoad( bgId, subBgId ) );
			}
		}

		/// <summary>
		/// 指定したタイプの更新で使用する背景の読込を開始します
		/// </summary>
		/// <returns>IEnumerator</returns>
		/// <param name="bgId">読み込む背景ID</param>
		/// <param name="subBgId">読み込む演出ID</param>
		private IEnumerator StartBgLoad( int bgId = -1, int subBgId = -1 )
		{
			// Waits one frame per loop while another download is running, so loads queued here do
			// not mix into that batch.
			LiveSelectDownloadManager liveDownloadManager = LiveSelectDownloadManager.instance;

			//他読み込みが完了するまで待機を挿入
			while( liveDownloadManager.IsLoading() ) 
			{
				yield return null;
			}

			//各データのダウンロードリストに追加
			if( bgId >= 0 )
			{
				string bgName = string.Format( "live_bg2d_bg_live_{0:D4}.unity3d", bgId );
				liveDownloadManager.AddLoadData( bgName );
			}
			if( subBgId >= 0 )
			{
				string subBgName = string.Format( "live_bg2d_bg_live_cl_{0:D2}.unity3d", subBgId );
				liveDownloadManager.AddLoadData( subBgName );
			}

			//ダウンロードする
			liveDownloadManager.LoadData( () => {
				//すべて完了したら設定を適用
				SetBg( bgId, subBgId );
			});
		}
		
		/// <summary>
		/// ダウンロード済の素材を背景に設定します.
		/// </summary>
		/// <param name="bgId">背景ID.</param>
		/// <param name="subBgId">演出ID.</param>
		private void SetBg( int bgId = -1, int subBgId = -1 )
		{
			LiveSelectDownloadManager liveDownloadManager = LiveSelectDownloadManager.instance;
			SceneManager sceneManager = SceneManager.instance;

			// A negative sub id clears the sub background instead of leaving the previous song's
			// image.
			if( bgId >= 0 )
			{
				sceneManager.SetBg( liveDownloadManager.GetTextureById( LiveSelectDownloadManager.eTextureType.Live_Bg, bgId ) );
			}
			if( subBgId >= 0 )
			{
				sceneManager.SetSubBg( liveDownloadManager.GetTextureById( LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, subBgId ), true );
			}
			else
			{
				sceneManager.SetSubBg( null, false );

			}
		}

		/// <summary>
		/// 難易度ボタンを押した時.
		/// </summary>
		/// <param name="selectDifficulty">選んだ難易度.</param>
		public void PushLiveDifficultyButton( LiveDefine.eLiveDifficulty selectDifficulty )
		{
			//選んだ難易度が現在の難易度なら
			if( selectDifficulty == _selectDifficultyType || IsNotPushButton() )
			{
				return;
			}

			//難易度変更で楽曲を切り替える
			SetDifficultyType( selectDifficulty );
			SetDifficultyData();
			_liveSelectJacketManager.SetJacketData( true );
			_liveSelectJacketManager.SetDataIndex( false, true, true );
			//データがなかったら抜ける
			if( _selectLiveData == null )
			{
				return;
			}
			_liveSelectJacketManager.SetJacketFrameDataWithInOutAnime( _selectLiveDetailData, null );
			bool isArrowActive = (_liveSelectJacketManager.selectDataList.Count > 1);
			_arrowRButton.SetActive( isArrowActive );
			_arrowLButton.SetActive( isArrowActive );
		}


		//==========================================================================
		// コールバック登録関連
		/// <summary>
		/// ジャケット変更コールバック代入用
		/// </summary>
		/// <param name="eventType">Event type.</param>
		public void OnJacketAnimeEvent(LiveSelectJacketManager.eAnimeEventType eventType)
		{
			// Start disables every button collider and Finish restores them; other event types are
			// ignored. ExecCategoryChange and FinishDataChangeAnime also call this directly.
			if( eventType == LiveSelectJacketManager.eAnimeEventType.Start )
			{
				SetButtonEnable( false );
			}
			else if ( eventType == LiveSelectJacketManager.eAnimeEventType.Finish )
			{
				SetButtonEnable(true);
			}
		}
		
		/// <summary>
		/// 楽曲Setをした時のボタンイベント.
		/// </summary>
		public void PushMusicSetButton()
		{
			if( _isChangeScene || IsNotPushButton() )
			{
				return;
			}
			// If the song is downloaded, the chosen detail id is stored in the tour slot's liveNum
			// entry and a confirm popup opens. Otherwise the download popup opens, and its
			// completion arrives in FinishMusicDownload.
			if( _alreadyDownload )
			{
				TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
				//選択した楽曲をWorkに保存する
				if( WorkDataManager.instance.tourLiveDetailData.dictionary.ContainsKey( (int)liveTempData._tourDetailId ) )
				{
					WorkTourLiveDetailData.TourLiveDetailData liveDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[liveTempData._tourDetailId];
					WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData liveMusicUnitData = liveDetailData.liveDictionary[liveTempData._tourSelectedIndex];
					// Stores the current on-screen detail into the tour data before the confirm
					// popup opens, so the choice is kept even if the player does not leave.
					liveDetailData.SetLiveDetailData( liveMusicUnitData.liveNum, _selectLiveDetailData.GetId() );
				}
				//曲目の表示を更新する
				_liveSelectJacketManager.SetTourMusicNumSprite();



				MasterString ms = MasterDataManager.instance.masterString;
				SceneManager sceneManager = SceneManager.instance;
				//設定した楽曲はこれです
				string title = ms.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_SET_POPUP_TITLE );
				// Slot index 1, for example, is shown as song 2.
				int masterSongNumber = liveTempData._tourSelectedIndex+1;
				//楽曲の曲目を設定してください
				string explain = string.Format(ms.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_SET_POPUP_EXPLAIN ),masterSongNumber);
				//確認用のポップアップを開く
				//左のボタンは詳細画面へ戻る
				sceneManager.OpenSimplePopup( title, explain, Popup.eButtonType.NONE_NONE, PushPopupPreparedButton );

				//ボタンのテキストを入れなおす
				UILabel leftButtonText = sceneManager.GetSimplePopupButtonText( Popup.eButtonIndex.FIRST );
				string textLeft = ms.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_SET_POPUP_BUTTON_LEFT );
				leftButtonText.text = textLeft;
				UILabel rightButtonText = sceneManager.GetSimplePopupButtonText( Popup.eButtonIndex.SECOND );
				string textRight = ms.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_SET_POPUP_BUTTON_RIGHT );
				rightButtonText.text = textRight;
			}
			else
			{
				//ダウンロード済みでないのならダウンロードを促す
				_popupManager.OpenDownloadPopup();
			}
		}

		//準備完了ボタンを押した時
		private void PushPopupPreparedButton()
		{
			// Callback of the confirm popup; goes back to the tour detail view.
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Tour_Live_Detail, false );
		}



		/// <summary>
		/// カテゴリ絞り込みボタンを押した時
		/// </summary>
		public void PushLiveCategoryButton()
		{
			if( IsNotPushButton() )
			{
				return;
			}

			// The chosen category returns through the popup's category callback into
			// ExecCategoryChange.
			_popupManager.OpenCategorySortPopup( _nowDataType, _dataTypeEnableDic );
		}

		/// <summary>
		/// リスト絞り込み選択ボタンを押した時.
		/// </summary>
		public void PushLiveFilterButton()
		{
			if( IsNotPushButton() )
			{
				return;
			}

			// The chosen filter and sort return into ExecConditionSort.
			_popupManager.OpenConditionSortPopup();
		}


		/// <summary>
		/// パーティ設定画面へ.
		/// </summary>
		public void PushUnitSelectButton()
		{
			if( IsNotPushButton() )
			{
				return;
			}

			//セットされた楽曲の情報を選択中の楽曲数を参照してマスター情報を詰め直す
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			// The slot's saved unit and detail are copied into liveTemp, not the detail currently
			// on screen, so a selection that was never set is not carried to party select.
			if ( WorkDataManager.instance.tourLiveDetailData.dictionary.ContainsKey( (int)liveTempData._tourDetailId ) )
			{
				WorkTourLiveDetailData.TourLiveDetailData liveDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[liveTempData._tourDetailId];
				WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData liveMusicUnitData = liveDetailData.liveDictionary[liveTempData._tourSelectedIndex];
				liveTempData._tourUnitDisplayId = liveMusicUnitData.unitId;
				liveTempData._liveDetailId = liveMusicUnitData.liveDetailId;

				//さらにその中の情報を参照
				MasterLiveDetail.LiveDetail liveDetailLocal = MasterDataManager.instance.masterLiveDetail.Get( (int)liveTempData._liveDetailId );
				// Song id and difficulty are derived from master data only when the saved detail
				// id exists there; otherwise they keep their earlier values.
				if ( liveDetailLocal != null )
				{
					liveTempData._liveId = liveDetailLocal.liveDataId;
					liveTempData._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)liveDetailLocal.difficultyType];
				}
			}

			//ユニット選択ビューに移動します
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView( LiveSelectSceneManager.eViewId.Tour_Live_Party_Select );
		}

		/// <summary>
		/// 楽曲数切り替えボタンを押した時.
		/// </summary>
		public void PushMusicNumSwitchButton(int musicNum)
		{
			if( IsNotPushButton() )
			{
				return;
			}

			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;

			// The mask stays on from here until FinishMusicNumInAnimation, across both the out and
			// the in animation.
			SceneManager.instance.SetMaskActive( true );

			//数字を
			liveTempData._tourSelectedIndex = musicNum;
			//ボタンの押下を切る
			SetButtonEnable( false );
			//現在のジャケット情報を消し飛ばす。
			_liveNumChangeOutAnime.PlayOutAnimation( true );
		}

		/// <summary>
		/// Called when the slot-change out animation ends. It reloads the slot's saved detail,
		/// returns the list to All with default filter and sort, and points the All index at that
		/// song before rebuilding the jackets and playing the in animation.
		/// </summary>
		public void FinishMusicNumOutAnimation()
		{
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			//分類
			_nowDataType = LiveSelectJacketManager.eDataType.All;
			_liveSelectJacketManager.dataType = _nowDataType;
			//選択した曲目の楽曲情報を取得する
			WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData liveMusicUnitData = _selectTourDetailData.liveDictionary[liveTempData._tourSelectedIndex];
			// Assumes the slot's saved detail id exists in master data, because fields of the
			// result are read without a null check.
			MasterLiveDetail.LiveDetail masterLiveData = MasterDataManager.instance.masterLiveDetail.Get( (int)liveMusicUnitData.liveDetailId );
			liveTempData._liveDetailId = masterLiveData.id;
			liveTempData._liveId = masterLiveData.liveDataId;
			liveTempData._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[masterLiveData.difficultyType];
			_selectDifficultyType = liveTempData._selectDifficulty;
			// Only the All index is searched. If the song is not playable, selectAllDataIndex
			// keeps its previous value.
			for( int i=0; i<_playableDatas.Count; i++ )
			{
				//Idが合致したら
				if((int)masterLiveData.liveDataId == (int)_playableDatas[i].GetId())
				{
					_liveSelectJacketManager.selectNormalDataIndex = 0;
					_liveSelectJacketManager.selectSpDataIndex = 0;
					_liveSelectJacketManager.selectEventDataIndex = 0;
					_liveSelectJacketManager.selectMasterPlusDataIndex = 0;
					//楽曲Indexに求められた数字を入れなおす
					_liveSelectJacketManager.selectAllDataIndex = i;
					break;
				}
			}
			//カテゴリーボタン
			SetCategoryButton( _nowDataType );
			//ソートフィルターボタン
			SetFilterButton( LiveDefine.eLiveSelectFliterType.All );
			liveTempData._songTourFilterType = LiveDefine.eLiveSelectFliterType.All;
			liveTempData._songTourSortType = LiveDefine.eLiveSelectSortType.Default;
			_popupManager.SetDefaultSortPopup();
			//楽曲の情報
			_liveSelectJacketManager.selectFilterType = liveTempData._songTourFilterType;
			_liveSelectJacketManager.selectSortType = liveTempData._songTourSortType;
			_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
			SetDifficultyType( _selectDifficultyType );
			//楽曲をインスタンスから代入し直さないと下2つを踏んでもぐるぐる回って真っ白なままだぞ
			_liveSelectJacketManager.dataType = _nowDataType;		//項目分け
			_liveSelectJacketManager.SetDataListType();				//項目分け再
			_liveSelectJacketManager.SetJacketData(true);				//Jacket設定再
			_liveSelectJacketManager.SetDataIndex( false, true, false );	//楽曲切り替え
			//ドロワーの表示修正
			_liveSelectJacketManager.gameObject.SetActive( false );
			_liveSelectJacketManager.gameObject.SetActive( true );
			//矢印ボタンの表示更新
			bool isArrowActive = (_liveSelectJacketManager.selectDataList.Count > 1);
			_arrowRButton.SetActive( isArrowActive );
			_arrowLButton.SetActive( isArrowActive );



			//終わったら再インする
			_liveNumChangeOutAnime.PlayInAnimation( true );


		}

		/// <summary>
		/// Runs at the end of the slot-change in animation and releases the input lock and mask set
		/// in PushMusicNumSwitchButton.
		/// </summary>
		public void FinishMusicNumInAnimation()
		{
			//戻す
			SetButtonEnable( true );
			SceneManager.instance.SetMaskActive( false );
		}

		//==========================================================================
		// ビュー内関連
		/// <summary>
		/// タイプ変更.
		/// </summary>
		/// <param name="dataType"> タイプ.</param>
		private void ExecCategoryChange( LiveSelectJacketManager.eDataType dataType )
		{
			// Choosing the current category, or choosing one while input is blocked, does nothing.
			if( _nowDataType == dataType || IsNotPushButton() )
			{
				return;
			}
			bool changeDifficultyFlag = false;
			//難易度がマスタープラスでマスタープラスが選択できないタイプなら
			if( _isExistEventMasterPlus )
			{
				if( _nowDataType == LiveSelectJacketManager.eDataType.Event ||
					_nowDataType == LiveSelectJacketManager.eDataType.All)
				{
					if( dataType != LiveSelectJacketManager.eDataType.Event &&
						dataType != LiveSelectJacketManager.eDataType.All)
					{
						if( _selectDifficultyType == LiveDefine.eLiveDifficulty.MasterPlus )
						{
							//難易度をマスターにする
							_selectDifficultyType = LiveDefine.eLiveDifficulty.Master;
							_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
						}
					}
				}
			}
			_nowDataType = dataType;
			SetCategoryButton( dataType );
			_liveSelectJacketManager.dataType = _nowDataType;
			// Input stays blocked and the arrows hidden until FinishDataChangeAnime, which
			// ChangeDataType's animation calls at its end.
			OnJacketAnimeEvent( LiveSelectJacketManager.eAnimeEventType.Start );
			_musicSetButton.isEnabled = false;
			_isPlayingAnime = true;
			//表示非表示の切り替えは終わったらね
			_arrowRButton.SetActive( false );
			_arrowLButton.SetActive( false );
			_liveSelectJacketManager.ChangeDataType( changeDifficultyFlag );
		}

		/// <summary>
		/// 絞り込み実行.
		/// </summary>
		/// <param name="filterType">絞り込みタイプ.</param>
		/// <param name="sortType">ソートタイプ.</param>
		private void ExecConditionSort( LiveDefine.eLiveSelectFliterType filterType, LiveDefine.eLiveSelectSortType sortType )
		{
			//絞込条件が変わっていなかったら
			if( _liveSelectJacketManager.selectFilterType == filterType &&
				_liveSelectJacketManager.selectSortType == sortType )
			{
				return;
			}
			//ボタンのテキスト変更
			SetFilterButton( filterType );
			//絞込情報の更新
			_liveSelectJacketManager.selectFilterType = filterType;
			_liveSelectJacketManager.selectSortType = sortType;
			// The indices are reset before SetJacketData builds the filtered list, so they cannot
			// point past the new list's end.
			_liveSelectJacketManager.ResetDataIndexWithoutSelectData();
			//Jacket表示対象のリストの更新を行う。
			if( _liveSelectJacketManager.SetJacketData( true ) == false )
			{
				_arrowRButton.SetActive( false );
				_arrowLButton.SetActive( false );
			}
			else
			{
				if( _liveSelectJacketManager.selectDataList.Count > 1 )
				{
					_arrowRButton.SetActive( true );
					_arrowLButton.SetActive( true );
				}
				else
				{
					_arrowRButton.SetActive( false );
					_arrowLButton.SetActive( false );
				}
			}
			//楽曲切替時の情報更新を行う
			_liveSelectJacketManager.SetDataIndex( false, true, false );
		}

		/// <summary>
		/// データ切り替え時のアニメ終了通知.
		/// </summary>
		private void FinishDataChangeAnime()
		{
			// Gives input back once the category-change animation ends. The arrows hidden in
			// ExecCategoryChange come back only when a song is selected and more than one song is
			// listed.
			_isPlayingAnime = false;
			OnJacketAnimeEvent( LiveSelectJacketManager.eAnimeEventType.Finish );
			if( _selectLiveData == null )
			{
				_liveCategoryButtonColider.enabled = true;
				_liveFilterButtonColider.enabled = true;
				return;
			}
			if( _liveSelectJacketManager.selectDataList.Count > 1 )
			{
				_arrowRButton.SetActive( true );
				_arrowLButton.SetActive( true );
			}
		}

		/// <summary>
		/// 楽曲Setのテキスト情報セット.
		/// </summary>
		private void SetMusicNumButtonText()
		{
			// Sets the label to the slot text, for example "1" for slot index 0, and greys it when
			// the button is disabled. This undoes the download label that SelectedJacket sets.
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			MasterString masterString = MasterDataManager.instance.masterString;
			string text = masterString.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_MUSIC_NUM_SET );
			//"プレイソング"
			_musicSetButtonText.text = string.Format( text, liveTempData._tourSelectedIndex + 1 );
			NGUISurpport.SetTextFormat( _musicSetButtonText,
											TextDefine.eFontSize.Size_30, TextDefine.eFontColor.White,
											TextDefine.eTextType.Pink_Button );
			if( !_musicSetButton.isEnabled )
			{
				_musicSetButtonText.color = TextDefine._colorDataList[TextDefine.eFontColor.Gray];
			}
			_musicSetButtonText.spacingX = SET_BUTTON_SPACING_X;
		}

		/// <summary>
		/// ジャケット選択した時.
		/// </summary>
		/// <param name="dataIndex">データリストのインデックス,.</param>
		/// <param name="changeDataTypeFlag">カテゴリチェンジフラグ.</param>
		private void SelectedJacket( int dataIndex, bool changeDataTypeFlag = false, bool liveDifficultyButtonFlag = false )
		{
			// Ignored once the view is closing, so late jacket callbacks cannot restart audio or
			// write liveTemp.
			if( _isChangeScene )
			{
				return;
			}
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			//選択状態のリストが0件だったら
			if( _liveSelectJacketManager.selectDataList.Count == 0 )
			{
				_selectLiveData = null;
				_selectLiveDetailData = null;
				_musicSetButton.isEnabled = false;
				_arrowRButton.SetActive( false );
				_arrowLButton.SetActive( false );

				//BGMの再生停止
				SingletonMonoBehaviour<AudioManager>.instance.StopSong();
				_isForcePlaySong = true;
				
				//設定タナ調整
				_liveSelectMusicFrameManager.SetLiveData(null);
				ChangeBg();
				//指定難易度を表示する
				SetDifficultyType( _selectDifficultyType, true );
				SetDifficultyData();

				_liveSelectJacketManager.ResetJacketFrameState();

				// In the MasterPlus category the buttons are left as they are. Elsewhere every
				// button is enabled and shown, except the last (Master Plus). The && binds tighter
				// than ||, so the last button is hidden when the category is neither All nor
				// Event, or when no event song has Master Plus.
				if( _nowDataType != LiveSelectJacketManager.eDataType.MasterPlus )
				{
					for( int i=0; i<_difficultyButtonList.Count; i++ )
					{
						//難易度ボタンが最後(マスタープラス)の時
						if( i == _difficultyButtonColliderList.Count -1 )
						{
							//指定時のみ
							if( _nowDataType != LiveSelectJacketManager.eDataType.All &&
								_nowDataType != LiveSelectJacketManager.eDataType.Event ||
								!_isExistEventMasterPlus )
							{
								_difficultyButtonList[i].gameObject.SetActive( false );
								continue;
							}
							SetDifficultyButtonImage( i, false );
						}
						else
						{
							SetDifficultyButtonImage( i, false );
						}
						_difficultyButtonList[i].gameObject.SetActive( true );
					}

				}

				// On a category change the front song's id and the detail id for the current
				// difficulty are copied into liveTemp, and the detail frame plays its in
				// animation.
				if( changeDataTypeFlag )
				{
					//楽曲が無い際の処理
					WorkLiveData.LiveData liveData = _liveSelectJacketManager.GetFrontLiveData();
					if( liveData != null )
					{
						//先頭の楽曲情報をコピー
						liveTempData._liveId = liveData.GetId();
						liveTempData._liveDetailId = liveData.GetDifficulty( _selectDifficultyType );
						
					}
					_liveSelectMusicFrameManager.PlayInAnime();
				}
				
				
				return;
			}
			
			//必要情報を取得
			_selectLiveData = _liveSelectJacketManager.selectDataList[ dataIndex ];
			//テンプデータに初期状態の楽曲データを入力する
			TempData.instance.liveTemp._liveId = _selectLiveData.GetId();
			//背景切り替え
			ChangeBg();
			// SetOpenDifficulty can lower the difficulty when the current one is not available for
			// this song. In that case the jacket data is rebuilt for the new difficulty and this
			// call returns without touching the frame, buttons or preview.
			LiveDefine.eLiveDifficulty difficultyType = _selectDifficultyType;
			//難易度にあわせて難易度ボタンの絵切り替え
			SetOpenDifficulty();
			//難易度が切り替わっていたら
			if( difficultyType != _selectDifficultyType )
			{
				//ジャケットの再取得処理を行って終わる
				_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
				_liveSelectJacketManager.SetJacketData( true );
				_liveSelectJacketManager.SetDataIndex( changeDataTypeFlag, true, false );
				return;
			}
			
			_liveSelectMusicFrameManager.SetLiveData( _selectLiveData );

			//難易度ボタン
			SetDifficultyType( _selectDifficultyType );
			SetDifficultyData();
			
			//難易度ボタンから選択した場合は処理しない
			if ( !liveDifficultyButtonFlag )
			{
				//ジャケットの適切なフレームの切り替え(in/outアニメ)
				_selectLiveDetailData = _selectLiveData.GetLiveDetailData( _selectDifficultyType );
				if( changeDataTypeFlag )
				{
					_liveSelectJacketManager.SetJacketFrameData( _selectLiveDetailData, null );
				}
				else
				{
					_liveSelectJacketManager.SetJacketFrameDataWithInAnime( _selectLiveDetailData, null );
				}
			}

			if( changeDataTypeFlag )
			{
				SetButtonEnable( false );
				_liveSelectMusicFrameManager.PlayInAnime();
			}

			//選択している楽曲数が1より大きい場合は移動ボタンのをアクティブにする
			bool isArrowActive = ( _liveSelectJacketManager.selectDataList.Count > 1 );
			_arrowRButton.SetActive( isArrowActive );
			_arrowLButton.SetActive( isArrowActive );

			//前回プレイしていた楽曲をそのまま使用しているか
			if( _isForcePlaySong || !SingletonMonoBehaviour<AudioManager>.instance.IsMatchPlayingSongName( (int)_selectLiveData.GetMusicId() ) )
			{
				//楽曲を停止する
				SingletonMonoBehaviour<AudioManager>.instance.StopSong();
			}

			//楽曲がダウンロード済みかどうか
			if( SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile( string.Format( ASSET_MUSIC_NAME, _selectLiveData.GetMusicId() ) ) )
			{
				//楽曲再生が可能
				_alreadyDownload = true;

				SetMusicNumButtonText();
				_musicSetButton.isEnabled = true;

				//再生中の楽曲と違うかどうか
				if( _isForcePlaySong || !SingletonMonoBehaviour<AudioManager>.instance.IsMatchPlayingSongName( (int)_selectLiveData.GetMusicId() ) )
				{
					SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet( (int)_selectLiveData.GetMusicId() );
					SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview( (int)_selectLiveData.GetMusicSoundOffset(), (int)_selectLiveData.GetMusicSoundLength(), SOUND_FADE_TIME );
				}
				_isForcePlaySong = false;

				//ダウンロード済みなのでダウンロードバナーを消す
				_liveSelectJacketManager.SetJacketDownloadRibbon(false);

			}
			else
			{
				//楽曲再生不可
				_musicSetButton.isEnabled = true;
				//ダウンロードを促す
				_alreadyDownload = false;
				_isForcePlaySong = true;

				//未ダウンロードなのでダウンロードバナーを表示させる
				_liveSelectJacketManager.SetJacketDownloadRibbon(true);

				//楽曲開始ボタンはアクティブだけどダウンロード表示に変更
				_musicSetButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_DOWNLOAD);
				NGUISurpport.SetTextFormat(_musicSetButtonText,
											TextDefine.eFontSize.Size_30, TextDefine.eFontColor.White,
											TextDefine.eTextType.Pink_Button);
				_musicSetButtonText.spacingX = 0;
			}
		}

		/// <summary>
		/// 難易度ボタンの切り替え.
		/// </summary>
		/// <param name="index">ボタンのインデックス.</param>
		/// <param name="isEmpty">押せないかどうか.</param>
		private void SetDifficultyButtonImage( int index, bool isEmpty )
		{
			// isEmpty true disables both the button and its collider and shows
			// DEFAULT_BUTTON_NAME; false enables them and shows the difficulty's own sprite.
			string btnName = DIFFICULTY_BUTTON_NAME[ index ];
			if( isEmpty )
			{
				_difficultyButtonList[ index ].isEnabled = false;
				_difficultyButtonColliderList[ index ].enabled = false;
				btnName = DEFAULT_BUTTON_NAME;
			}
			else
			{
				_difficultyButtonList[ index ].isEnabled = true;
				_difficultyButtonColliderList[ index ].enabled = true;
			}
			
			//ボタン画像に差異があったら
			if( _difficultyButtonList[ index ].normalSprite != btnName )
			{
				//ボタンを切り替えた後、表示状態を強制更新する
				_difficultyButtonList[ index ].normalSprite = btnName;
				_difficultyButtonList[ index ].gameObject.SetActive( false );
			}
			//ボタン状態を更新
			_difficultyButtonList[ index ].gameObject.SetActive( true );
		}

		/// <summary>
		/// 楽曲データに応じて選択可能な難易度を設定.
		/// </summary>
		private void SetOpenDifficulty()
		{
			//楽曲データから必要なLiveDifficultyDataを取得
			WorkLiveDetailData.LiveDetailData[] liveDetailDataList = _selectLiveData.GetLiveDetailDataList();

			//各難易度ボタンの状態を設定する
			for( int i = 0; i < DIFFICULTY_NUM; i++ )
			{
				//マスタープラスの場合
				if( i == DIFFICULTY_NUM - 1 )
				{
					//データが無いかイベント楽曲でなければ
					if( liveDetailDataList[ i ] == null ||
						_selectLiveData.GetEventType() != LiveDefine.eLiveEventType.Marathon )
					{
						//押せないマスタープラスは除去する
						_difficultyButtonList[ i ].gameObject.SetActive( false );
					}
					else
					{
						if( liveDetailDataList[ i ].status == WorkLiveDetailData.LiveDetailData.eStatus.Permit )
						{
							SetDifficultyButtonImage( i, true );
						}
						else
						{
							SetDifficultyButtonImage( i, false );
						}
					}
				}
				else
				{
					//データが無いか未開放なら押せない
					if( liveDetailDataList[ i ] == null ||
						liveDetailDataList[ i ].status == WorkLiveDetailData.LiveDetailData.eStatus.Permit )
					{
						//無効
						SetDifficultyButtonImage( i, true );
					}
					else
					{
						//有効
						SetDifficultyButtonImage( i, false );
					}
				}
			
			}

			//指定している難易度が存在しなかったら
			if( liveDetailDataList[ (int)_selectDifficultyType -1 ].status == WorkLiveDetailData.LiveDetailData.eStatus.Permit )
			{
				//指定場所から1つづつ下げて適用可能な楽曲をさがす
				for( int i = (int)_selectDifficultyType; i > 0; i-- )
				{
					if( liveDetailDataList[ i - 1 ].status == WorkLiveDetailData.LiveDetailData.eStatus.Live_Play ||
						liveDetailDataList[ i - 1 ].status == WorkLiveDetailData.LiveDetailData.eStatus.Download )
					{
						//プレイかダウンロードなら採用
						_selectDifficultyType = LiveDefine.INT_TO_LIVE_DEFFICULTY[ i ];
						break;
					}
					else if( i == 1 )
					{
						//かすりもしなかったら最初から探り直す
						for( int j = 0; j < DIFFICULTY_NUM; j++ )
						{
							if( liveDetailDataList[ j ].status == WorkLiveDetailData.LiveDetailData.eStatus.Live_Play ||
								liveDetailDataList[ j ].status == WorkLiveDetailData.LiveDetailData.eStatus.Download )
							{
								_selectDifficultyType = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)liveDetailDataList[ j ].GetDifficultyType() ];
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 難易度切り替え時の処理.
		/// </summary>
		/// <param name="selectDifficulty">難易度.</param>
		private void SetDifficultyType( LiveDefine.eLiveDifficulty selectDifficulty, bool allInActiveFlag = false )
		{
			//切り替え前の難易度
			int beforeDifficulity = (int)_selectDifficultyType;
			//保存対象を抜き出す
			int DifficulityType = (int)selectDifficulty;
			//カテゴリがマスタープラスなら切り替えを行う
			if( _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus )
			{
				_selectDifficultyType = LiveDefine.eLiveDifficulty.MasterPlus;
			}
			else
			{
				_selectDifficultyType = selectDifficulty;
			}
			// Each difficulty gives an animation frame (listId) and a button slot (barId); these
			// differ only for Master Plus, with frame 5 at slot 4. A value not listed leaves both
			// at 0, the Debut position.
			int listId = 0;
			int barId = 0;
			//見つからなかったら0埋で終わるぞ
				
			//難易度からアニメのフレームとボタン位置を求める
			if( _selectDifficultyType == LiveDefine.eLiveDifficulty.Debut )
			{
				listId = 0;
				barId = 0;
			}
			else if( _selectDifficultyType == LiveDefine.eLiveDifficulty.Regular )
			{
				listId = 1;
				barId = 1;
			}
			else if( _selectDifficultyType == LiveDefine.eLiveDifficulty.Pro )
			{
				listId = 2;
				barId = 2;
			}
			else if( _selectDifficultyType == LiveDefine.eLiveDifficulty.Master )
			{
				listId = 3;
				barId = 3;
			}
			else if( _selectDifficultyType == LiveDefine.eLiveDifficulty.MasterPlus )
			{
				listId = 5;
				barId = 4;
			}
			//スプライト変換の呼び出し
			SetDifficultyAnimation( listId, _difficultyButtonPos[ barId ] );
			// With allInActiveFlag set, only the highlight moves and button visibility is left
			// unchanged, which the empty-list case in SelectedJacket uses.
			if( allInActiveFlag )
			{
				return;
			}
			//選択した難易度のボタンを非表示にする
			_difficultyButtonList[ DifficulityType - 1 ].gameObject.SetActive( false );
			//切り替え前の難易度のボタンを表示する
			_difficultyButtonList[ beforeDifficulity - 1 ].gameObject.SetActive( true );
		}

		/// <summary>
		/// 選択している難易度のデータを適用.
		/// </summary>
		private void SetDifficultyData()
		{
			//選択している難易度を一時保存用と共有しておく
			TempData.instance.liveTemp._selectDifficulty = _selectDifficultyType;
			//ジャケットにも共有しておく
			_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
			
			//フレームの状態を切り替える
			if( _selectLiveData == null )
			{
				_liveSelectMusicFrameManager.SetLiveDetailData( null, _nowDataType, _isExistEventMasterPlus );
				SetMusicNumButtonText();
				return;
			}
			//ダウンロード済みかどうかの判定
			if( _alreadyDownload )
			{
				//楽曲セット開始文言を表示
				SetMusicNumButtonText();
			}

			//難易度のデータを取得
			_selectLiveDetailData = WorkDataUtil.GetTourWorkLiveDetailDataFromLiveId( (int)_selectLiveData.GetId(), _selectDifficultyType );
			//ツアーではマスタープラスの有無をFalseで渡す
			_liveSelectMusicFrameManager.SetLiveDetailData( _selectLiveDetailData, _nowDataType, false );


			//バックデータも書いていく
			TempData.instance.liveTemp._liveDetailId = _selectLiveDetailData.GetId();
		}

		/// <summary>
		/// 難易度切り替わり処理.
		/// </summary>
		/// <param name="frame">フレーム数.</param>
		/// <param name="position">切り替える先の難易度ボタン座標.</param>
		private void SetDifficultyAnimation( int frame, Vector3 position )
		{
			// Shown and moved onto the chosen button first. The four sub-motions are then paused
			// on the difficulty's frame, the light motion plays, and the root motion plays with
			// reset mode None.
			_difficultyAnime.gameObject.SetActive( true );
			_difficultyAnime.gameObject.transform.localPosition = position;
			
			_difficultyAnime.SetMotionPause( frame, DIFFICULTY_ANIME_TYPE_NAME );
			_difficultyAnime.SetMotionPause( frame, DIFFICULTY_ANIME_STAR_NAME );
			_difficultyAnime.SetMotionPause( frame, DIFFICULTY_ANIME_ONPU_NAME );
			_difficultyAnime.SetMotionPause( frame, DIFFICULTY_ANIME_BUTTON_NAME );
			_difficultyAnime.SetMotion( DIFFICULTY_ANIME_LIGHT_NAME );
			_difficultyAnime.Play( ANIME_NAME_DIFFICULTY );
			_difficultyAnime.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
			_difficultyAnime.SetMotion( DIFFICULTY_ANIME_ROOT_NAME );
			_difficultyAnime.Play( DIFFICULTY_ANIME_NAME );
		}

		/// <summary>
		/// 楽曲再生.
		/// </summary>
		private void FinishMusicDownload()
		{
			// Reads _selectLiveData without a null check, so a song must be selected when the
			// download popup completes. If the file is still missing, nothing changes.
			if( !SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile( string.Format( ASSET_MUSIC_NAME, _selectLiveData.GetMusicId() ) ) )
			{
				//ダウンロード済みではない
				return;
			}
			// Like the downloaded path in SelectedJacket, but the preview is always started and
			// BGM is stopped first.
			_isForcePlaySong = false;
			_alreadyDownload = true;
			SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet( (int)_selectLiveData.GetMusicId() );

			//ダウンロードが完了したら試聴を開始する
			SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview( (int)_selectLiveData.GetMusicSoundOffset(), (int)_selectLiveData.GetMusicSoundLength(), SOUND_FADE_TIME );

			//ダウンロード済みの表示に変更
			_liveSelectJacketManager.SetJacketDownloadRibbon(false);

			//楽曲選択ボタンからダウンロードを促す文言を除去する
			SetMusicNumButtonText();
		}
		
		/// <summary>
		/// カテゴリ絞り込みボタンのテキスト変更.
		/// </summary>
		/// <param name="dataType">セットするテキストタイプ.</param>
		private void SetCategoryButton( LiveSelectJacketManager.eDataType dataType )
		{
			MasterDataManager masterData = MasterDataManager.instance;
			string text = string.Empty;
			// An unlisted category leaves the label as an empty string.
			switch( dataType )
			{
			case LiveSelectJacketManager.eDataType.Normal:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0019 );
				break;
			case LiveSelectJacketManager.eDataType.Sp:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0020 );
				break;
			case LiveSelectJacketManager.eDataType.Event:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0082 );
				break;
			case LiveSelectJacketManager.eDataType.MasterPlus:
				text = masterData.GetStaticText( StaticText.TextId.Common0155 );
				break;
			case LiveSelectJacketManager.eDataType.All:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0142 );
				break;
			default:
				break;
			}
			_liveCategoryButtonText.text = text;
			NGUISurpport.SetTextFormat( _liveCategoryButtonText,
											TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White,
											TextDefine.eTextType.Pink_Button );
		}
		
		/// <summary>
		/// 絞り込みボタンのテキスト変更.
		/// </summary>
		/// <param name="filterType">絞り込みタイプ.</param>
		private void SetFilterButton( LiveDefine.eLiveSelectFliterType filterType )
		{
			MasterDataManager masterData = MasterDataManager.instance;
			string text = string.Empty;
			// Every value uses a static text except TourTrendMusic, which reads the EventTour
			// string table. An unlisted value leaves the label empty.
			switch( filterType )
			{
			case LiveDefine.eLiveSelectFliterType.AllType:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0121 );
				break;
			case LiveDefine.eLiveSelectFliterType.CuteType:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0122 );
				break;
			case LiveDefine.eLiveSelectFliterType.CoolType:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0123 );
				break;
			case LiveDefine.eLiveSelectFliterType.PassionType:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0124 );
				break;
			case LiveDefine.eLiveSelectFliterType.NotClear:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0125 );
				break;
			case LiveDefine.eLiveSelectFliterType.NotScoreS:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0126 );
				break;
			case LiveDefine.eLiveSelectFliterType.NotComboS:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0127 );
				break;
			case LiveDefine.eLiveSelectFliterType.NotClearS:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0128 );
				break;
			case LiveDefine.eLiveSelectFliterType.All:
				text = masterData.GetStaticText( StaticText.TextId.LiveSelect0129 );
				break;
			case LiveDefine.eLiveSelectFliterType.TourTrendMusic:
				text = masterData.masterString.GetText( MasterString.eCategory.EventTour, TXT_INDEX_TOUR_TREND_MUSIC );
				break;
			default:
				break;
			}
			_liveFilterButtonText.text = text;

		}
		
		/// <summary>
		/// ボタン触れるか触れないかの一括設定.
		/// </summary>
		/// <param name="enabled">This instance.</param>
		private void SetButtonEnable( bool enabled )
		{
			_liveCategoryButtonColider.enabled = enabled;
			_liveFilterButtonColider.enabled = enabled;
			_musicSetButtonCollider.enabled = enabled;
			_unitSelectButtonCollider.enabled = enabled;
			_liveSelectMusicFrameManager.SetMasterPlusDetailButtonCollider( enabled );
			// A difficulty collider is switched only when its button's isEnabled is true, so
			// buttons disabled by SetDifficultyButtonImage stay unclickable after a re-enable.
			for( int i=0; i<_difficultyButtonColliderList.Count; i++ )
			{
				if(_difficultyButtonList[i].isEnabled)
				{
					_difficultyButtonColliderList[i].enabled = enabled;
				}
			}
		}

		/// <summary>
		/// ボタンを押せるかの処理(容易)
		/// </summary>
		/// <returns><c>true</c>, if push button was ised, <c>false</c> otherwise.</returns>
		private bool IsNotPushButton()
		{
			// True while any of these is true: the live-select popup is open, a category animation
			// runs, the view is closing, or a simple popup is shown.
			if( _popupManager.IsOpen() ||
				_isPlayingAnime ||
				_isChangeScene ||
				SceneManager.instance.IsActiveSimplePopup() )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// シーン終了前の処理.
		/// </summary>
		public override void PrepareEndView()
		{
			// The flag is set before the out animation so input handlers stop during it. The
			// animation's out callback, FinishSceneOutAnime from AddLoadResource, then ends the
			// view.
			_isChangeScene = true;
			_viewInOutAnime.PlayOutAnimation( true );
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			// Outside tour play mode the header is closed; in tour mode the title bar is closed
			// instead.
			if ( liveTempData._playMode != TempData.LiveTempData.eLivePlayMode.tour )
			{
				//ヘッダーを閉じる
				SceneManager.instance.PlayHeaderSceneOutAnimation();
			}
			else
			{
				SceneManager.instance.PlayTitleBarSceneOutAnimation();
			}
		}

		private void FinishSceneOutAnime()
		{
			// Reached through the out callback registered in AddLoadResource.
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.EndView();
		}

		private void ConnectError( Cute.NetworkTask.ResultCode error )
		{
		}
		
		/// <summary>
		/// 物理バックボタンを押したときの処理
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// Checks run in order: nothing happens during a download, an open popup is closed, and
			// nothing happens while the scene manager forbids a view change or this view is
			// closing.
			if( _popupManager == null || _popupManager.isDownloading() ) 
			{
				//ダウンロード中は何もしない.
				return;
			}

			if ( _popupManager.IsOpen() == true )
			{
				//ポップアップを閉じる.
				_popupManager.Close( true );
			}
			else if ( !SingletonMonoBehaviour<LiveSelectSceneManager>.instance.isEnableChangeView ||
					  _isChangeScene )
			{
				//画面遷移できない間は何もさせない.
				return;
			}
			else
			{
				// The cancel sound plays before the same path the header back button takes.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
				OnClickBackButton();
			}
		}

		//ヘッダーのボタンを押した時.
		public override void OnClickBackButton()
		{
			//ボタン連打を防止.
			if ( _isChangeScene || _popupManager.IsOpen() == true )
			{
				return;
			}
			
			//詳細画面に戻すように伝える
			SceneManager.instance.ChangeView( StageSceneDefine.eViewId.Tour_Live_Detail, false );
		}

	}
}
