/*
 * Shows the break screen between songs of a multi-song tour. Start queues asset bundles for every
 * tour song's jacket and score, the current song's audio, the medley work data, the background and
 * any rank-up assets, then starts the SceneManager load. FinishLoad loads the atlases, Init fills
 * jackets, ribbons, clear stamps, appeal values, popups and button handlers from TempData and
 * master data, and a timer starts the load fade-out. StartViewProcess plays the producer rank-up
 * animation first or the in animation directly. Button handlers are blocked while a popup is open,
 * the out animation runs or the rank animation plays. After the out animation, the next-live path
 * connects with a TourStartTask before ending the view, and any other exit ends it at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class TourBreak : ViewBase 
	{
		/// <summary>
		/// The same jacket id fills both placeholders with four digits, e.g. jacket 12 gives
		/// "Jacket/0012/jacket_0012_m".
		/// </summary>
		private const string JACKET_M_ASSET_PATH     = "Jacket/{0:D4}/jacket_{0:D4}_m";
		private const string TITLE_SPRITE_NAME       = "ev_300_text_live_title_{0:D2}";
		/// <summary>
		/// Built from _liveData.type with two digits, e.g. type 3 gives "icon_type_03".
		/// </summary>
		private const string ICON_SPRITE_NAME		 = "icon_type_{0:D2}";
		/// <summary>
		/// Filled with the int value of a difficultyType. MASTER_PLUS is never formatted here and
		/// uses MASTER_PLUS_RIBBON_PATH instead.
		/// </summary>
		private const string DIFFICULTY_SPRITE_NAME  = "icon_live_difficulty_{0:D2}";

		private const string ANIME_GAUGE_NAME = "Anime/Live/Common/pf_fl_liv_life_00";
		private const string ANIME_NAME_DANGER = "danger";

		private const int ANIME_GAUGE_SORT_ORDER = 1300;
		private const float ANIME_GAUGE_POS_OFFSET_X = 1.3f;

		/// <summary>
		/// Used in place of DIFFICULTY_SPRITE_NAME for the current-song ribbon and for each jacket
		/// ribbon whenever the difficulty is MASTER_PLUS.
		/// </summary>
		private const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";
		
		/// <summary>
		/// Passed as the fade argument of PlaySongPreview for the current song.
		/// </summary>
		private const int SOUND_FADE_TIME = 1000;

		/// <summary>
		/// Row indices for MasterString.GetText. The break and result texts are read from the
		/// EventTour category, while the next-live text is read from EventMedley.
		/// </summary>
		private const int INDEX_STR_BREAK       = 59;
		private const int INDEX_STR_NEXT_LIVE   = 22;
		private const int INDEX_STR_TARGET      = 60;
		private const int INDEX_STR_RESULT      = 121;

		/// <summary>
		/// Start turns this into the bundle name "bg_5023.unity3d" through the D4 format.
		/// </summary>
		public		const int				BG_ID = 5023;
		
		/// <summary>
		/// Only sizes the default _arrLevelLabel array. Init indexes the jacket lists by
		/// _tourLiveNum, not by this count.
		/// </summary>
		private		const int				JACKET_COUNT = 3;
		
		/// <summary>
		/// Tint for jackets of songs already cleared, meaning positions below _tourStep - 1.
		/// </summary>
		private		readonly Color			MASK_COLOR = new Color( 0.65f, 0.65f, 0.65f );

		/// <summary>
		/// Loaded in FinishLoad and unloaded in FinishLoadFadeIn, so the atlases are held only
		/// across the load fade-out.
		/// </summary>
		private		readonly List<string> 	_atlasList = new List<string>
		{
			"Atlas/Tour/Tour",
			"Atlas/Scene/LiveSelect/LiveSelect",
		};

		/// <summary>
		/// These lists are parallel and indexed by song position in the tour. Init indexes up to
		/// _tourLiveNum, so each list needs at least that many entries.
		/// </summary>
		[SerializeField]	private		List<GameObject>			_jacketObjectList;
		[SerializeField]	private		List<UITexture>				_jacketTextureList;
		[SerializeField]	private		List<UISprite>				_jacketDifficultyList;
		[SerializeField]	private		List<GameObject>			_clearStampList;
	 	/// <summary>
	 	/// Entries may be null. Init skips the level text for a null slot.
	 	/// </summary>
	 	[SerializeField]	private		UILabel[]					_arrLevelLabel = new UILabel[JACKET_COUNT];
		[SerializeField]	private		UISprite					_difficultyRibbonSprite;
		[SerializeField]	private		UISprite					_musicTypeIcon;
		[SerializeField]	private		UILabel						_musicTitleText;

		[SerializeField]	private		StageButton2D				_resultButton;
		[SerializeField]	private		StageButton2D				_breakButton;
		[SerializeField]	private		StageButton2D				_nextLiveButton;
		[SerializeField]	private		UILabel						_breakButtonText;
		[SerializeField]	private		UILabel						_nextLiveButtonText;
		[SerializeField]	private		UILabel						_resultTargetText;
		
		[SerializeField]	private		ViewInOutAnime				_viewInOutAnime;

		[SerializeField]	private		StageButton2D				_liveSwitchButton;
		[SerializeField]	private		UISprite					_liveSwitchButtonIcon;
		[SerializeField]	private		UISprite					_liveSwitchButtonText;
		[SerializeField]	private		StageButton2D				_liveSettingButton;
		[SerializeField]	private		TourBreakPopupManager		_popupManager;

		[SerializeField]	private		UILabel						_totalAppeal;
		[SerializeField]	private		UILabel						_lifeAppeal;

		/// <summary>
		/// Shown only when a unit card's love crossed a threshold in this result and nothing else
		/// suppresses it (see the check near the end of Init).
		/// </summary>
		[SerializeField]	private		GameObject					_resultCheckIcon;

		[SerializeField]	private		LiveResultProducerRankup	_producerRankUpAnime;

		/// <summary>
		/// Set by PrepareEndView and never cleared after that, so every button handler stays
		/// blocked once the view starts leaving.
		/// </summary>
		private						bool						_isSceneOutAnime = false;
		/// <summary>
		/// Read by FinishSceneOutAnime to choose between connecting for the next song and ending
		/// the view directly.
		/// </summary>
		private						bool						_isNextLive = false;
		/// <summary>
		/// True from PlayProducerRankUpAnimation until FinishProducerRankUpAnime. While it is true,
		/// the button handlers return early.
		/// </summary>
		private						bool						_isPlayingRankAnimation = false;

		/// <summary>
		/// Set in Start for the song at position _tourStep - 1. Init dereferences both without
		/// checks, so Start must have found that song's master rows.
		/// </summary>
		private						MasterLiveData.LiveData			_liveData;
		private						MasterLiveDetail.LiveDetail		_liveDetailData;
		
		/// <summary>
		/// Centered x offsets for two or three jackets, 225 apart in the three-jacket layout,
		/// picked by GetJacketPosition.
		/// </summary>
		private						float[]						_twoPosition = new float[]{ -112.5f, 112.5f };
		private						float[]						_threePosition = new float[]{ -225, 0f, 225f };
		
		/// <summary>
		/// Filled in Init in tour order and handed to the popup manager. A song whose work
		/// live-detail data is null adds nothing, so the list can be shorter than _tourLiveNum.
		/// </summary>
		private						List<MusicScore>			_musicScoreList = new List<MusicScore>();

		private static System.Action boo;

		private void Start()
		{
			SceneManager sm = SingletonMonoBehaviour<SceneManager>.instance;
			WorkDataManager wdm = SingletonMonoBehaviour<WorkDataManager>.instance;
			MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;

			sm.AddLoadResource( "anime_fl_cmn_footer_01.unity3d" );
			sm.AddLoadResource( "anime_fl_cmn_fukidashi_00.unity3d" );
			sm.AddLoadResource( "anime_fl_cmn_new_00.unity3d" );

			// A result temp that forbids moving to the result view disables the button here, and
			// Init also hides the result check icon for it.
			if( SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDisableResultMove )
			{
				_resultButton.isEnabled = false;
			}

			_viewInOutAnime.Init();
			// EventDelegate binds by method name, so renaming FinishSceneOutAnime would silently
			// drop the out-animation callback.
			EventDelegate callback = new EventDelegate( this, "FinishSceneOutAnime" );
			_viewInOutAnime.SetOutCallBack( callback );

			sm.AddLoadResource( "atlas_scene_liveselect.unity3d" );
			sm.AddLoadResource( "atlas_medleycommon.unity3d" );

			TempData.LiveTempData					tmd		= SingletonMonoBehaviour<TempData>.instance.liveTemp;
			MasterLiveDetail						mld     = mdm.masterLiveDetail;
			MasterLiveData							mlvd    = mdm.masterLiveData;
			MasterMedleyData						mmdata  = mdm.masterMedleyData;

			// Each tour song queues its jacket and score bundles. A song whose detail or live
			// master row is missing is skipped without error.
			for( int i = 0; i < tmd._tourLiveNum; i++ )
			{
				TempData.LiveTempData.TourLiveInfo tourLiveInfo = SingletonMonoBehaviour<TempData>.instance.liveTemp._tourLiveList[i];

				MasterLiveDetail.LiveDetail lvd = mld.Get( tourLiveInfo.liveDetailId );
				if( lvd != null )
				{
					MasterLiveData.LiveData lvdata = mlvd.Get( lvd.liveDataId );
					if( lvdata != null )
					{
						sm.AddLoadResource( string.Format( "jacket_{0:D4}.unity3d", lvdata.jacketId ) );

						// _tourStep is 1-based. For example, step 2 selects index 1, so only the
						// second song's data and audio cue are kept.
						if( i == (int)tmd._tourStep - 1 )
						{
							_liveData = lvdata;
							_liveDetailData = lvd;

							// For example, music id 42 gives "l/song_0042.acb".
							sm.AddLoadResource( "l/song_" + string.Format( "{0:D4}", lvdata.musicDataId ) + ".acb" );
						}
						// D3 pads to three digits, e.g. live id 7 gives "musicscores_m007.bdb".
						// Ids above 999 print all their digits.
						sm.AddLoadResource( string.Format( "musicscores_m{0:D3}.bdb", lvdata.id ) );
					}
				}
			}
			// メドレー用
			List<WorkEventData.OpenEventInfo> openList = wdm.eventData.GetOpenEventList();
			// For every open MEDLEY event that has master data, tour work data is built only while
			// tourUserData is still null, so the first matching event is the one that initializes
			// it.
			if( openList != null )
			{
				for( int i = 0; i < openList.Count; i++ )
				{
					if( openList[i].eventType == (int)MasterEventSchedule.EventTypeId.MEDLEY )
					{
						MasterMedleyData.MedleyData md = mmdata.Get( openList[i].eventId );
						if( md == null )
						{
							continue;
						}

						if( wdm.tourUserData == null )
						{
							// The three Create calls must come before the next line, which reads
							// wdm.tourUserData.
							wdm.CreateTourWorkData();
							wdm.CreateTourAreaData();
							wdm.CreateTourLiveDetailData();

							WorkTourUserData.TourUserData tourUserData = wdm.tourUserData.tourUserData;
							tourUserData.eventId = openList[i].eventId;

							wdm.tourAreaData.CreateTourAreaDataList( openList[i].eventId );
							wdm.tourLiveDetailData.SetWorkTourLiveDetailDataList( openList[i].eventId );
						}
					}
				}
			}

			TempData.LiveResultTempData lrtmp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			// ウインドウ閉じアニメーションを表示しない場合は通常通りの遷移を行う
			if( !lrtmp._isAnimeSkip &&  lrtmp._userUpdateInfo.beforeProducerRank != lrtmp._userUpdateInfo.afterProducerRank )
			{
				// This condition is repeated in StartViewProcess and in Init. All three must
				// agree, or the animation would play without its assets or without its setup.
				sm.AddLoadResource( "anime_fl_producerrankup_main_00.unity3d" );
				
				// プロデューサーランク報酬アイコン
				MasterUserRank.UserRank masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get( (int)lrtmp._userUpdateInfo.afterProducerRank );
				if( masterData != null )
				{
					// Reads rewardData[0] and rewardData[1], so the rank row needs at least two
					// reward entries.
					for( int i = 0; i < 2; i++ )
					{
						sm.AddLoadResource( StageUtil.GetRewardIconAssetBundlePath( (int)masterData.rewardData[i].Type, (int)masterData.rewardData[i].Id, 0, false ) );
					}
				}
			}

			sm.AddLoadResource( string.Format( "bg_{0:D4}.unity3d", BG_ID ) );

			// Every bundle must be queued before this call.
			sm.StartLoad();
		}

		/// <summary>
		/// Returns the jacket x offset for a slot. For example, index 2 of 3 gives 225. Any maxNum
		/// other than 2 or 3 returns 0, which keeps a single jacket centered. The index must be
		/// below maxNum.
		/// </summary>
		private float GetJacketPosition( int index, int maxNum )
		{
			float value = 0;
			switch( maxNum )
			{
				case 2:
					value = _twoPosition[ index ];
					break;

				case 3:
					value = _threePosition[ index ];
					break;
			}
			
			return value;
		}
		
		/// <summary>
		/// Init runs only after the atlases arrive, because it swaps sprites that come from them.
		/// </summary>
		public override void FinishLoad()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList( _atlasList, FinishLoadAtlas );
		}

		private void FinishLoadAtlas()
		{
			Init();
			// The load fade-out is started half a second after Init has filled the screen.
			NGUISurpport.Timer( this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut );
		}

		/// <summary>
		/// With a rank change and no skip, the in animation is deferred until
		/// FinishProducerRankUpAnime.
		/// </summary>
		public override void StartViewProcess()
		{
			TempData.LiveResultTempData lrtmp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			// ウインドウ閉じアニメーションを表示しない場合は通常通りの遷移を行う
			if( !lrtmp._isAnimeSkip &&  lrtmp._userUpdateInfo.beforeProducerRank != lrtmp._userUpdateInfo.afterProducerRank )
			{
				PlayProducerRankUpAnimation();
			}
			else
			{
				_viewInOutAnime.PlayInAnimation();
				SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
			}
		}

		private void Init()
		{	
			// Clears the state flags before the screen is built.
			_isSceneOutAnime = false;
			_isNextLive = false;

			MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterString s = mdm.masterString;

			SingletonMonoBehaviour<SceneManager>.instance.SetBgId( StageSceneDefine.eBgId.TourBreak );

			TempData.LiveTempData tmd = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			
			NGUISurpport.ChangeSprite( _musicTypeIcon, string.Format( ICON_SPRITE_NAME, _liveData.type ), isPixelPerfect: true );

			if( _liveDetailData.difficultyType == MasterLiveDetail.DifficultyType.MASTER_PLUS )
			{
				NGUISurpport.ChangeSprite( _difficultyRibbonSprite, MASTER_PLUS_RIBBON_PATH, isPixelPerfect: true );
			}
			else
			{
				NGUISurpport.ChangeSprite( _difficultyRibbonSprite, string.Format( DIFFICULTY_SPRITE_NAME, (int)_liveDetailData.difficultyType ), isPixelPerfect: true );
			}

			// Hides every jacket first, so that only the first _tourLiveNum become active in the
			// loop below.
			for (int i = 0; i < _jacketObjectList.Count; i++) 
			{
				_jacketObjectList[ i ].SetActive( false );
			}

			// The popup manager is initialised before the break popup is created and the detail id
			// and close callback are set.
			_popupManager.Init();
			_popupManager.CreateBreakConfirmPopup();
			_popupManager.SetTourDetailId( tmd._tourDetailId );
			_popupManager.SetOnFinishCloseCallback( FinishClosePopup );

			SetQualityButtonImage();

			MasterLiveDetail mld     = mdm.masterLiveDetail;
			MasterLiveData mlvd    = mdm.masterLiveData;
			MasterMusicData mmd    = mdm.masterMusicData;

			for( int i = 0; i < tmd._tourLiveNum; i++ )
			{
				_jacketObjectList[ i ].SetActive( true );

				MasterLiveDetail.LiveDetail lvd = mld.Get( tmd._tourLiveList[i].liveDetailId );
				MasterLiveData.LiveData lvdata = mlvd.Get( lvd.liveDataId );

				// The texture comes from the jacket bundle queued in Start.
				_jacketTextureList[ i ].mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( JACKET_M_ASSET_PATH, lvdata.jacketId ), true, false ) as Texture2D;
				if( lvd.difficultyType == MasterLiveDetail.DifficultyType.MASTER_PLUS )
				{
					NGUISurpport.ChangeSprite( _jacketDifficultyList[ i ], MASTER_PLUS_RIBBON_PATH, isPixelPerfect: true );
				}
				else
				{
					NGUISurpport.ChangeSprite( _jacketDifficultyList[ i ], string.Format( DIFFICULTY_SPRITE_NAME, (int)lvd.difficultyType ), isPixelPerfect: true );
				}

				UILabel uiLabel = _arrLevelLabel[ i ];
				if( uiLabel != null )
				{
					uiLabel.text = lvd.totalLevel.ToString();
				}

				WorkLiveData.LiveData wlvdata = WorkDataUtil.GetTourLiveData( lvd.liveDataId );
				// Only the current song drives the preview audio, the title and the appeal values.
				if( i == tmd._tourStep - 1 )
				{
					// 楽曲名
					SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet( wlvdata.GetMusicId(), false );
					SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview( wlvdata.GetMusicSoundOffset(), wlvdata.GetMusicSoundLength(), SOUND_FADE_TIME, true );

					MasterMusicData.MusicData musicdata = mmd.Get( lvdata.musicDataId );
					// MUSIC_NAME_STR is indexed by the live type and gets the music name as its
					// argument.
					_musicTitleText.text = string.Format( LiveDefine.MUSIC_NAME_STR[ (int)lvdata.type ], musicdata.GetMusicName() );

					// 総アピールスコアと秒数
					WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = (SingletonMonoBehaviour<WorkDataManager>.instance).tourLiveDetailData.GetTourLiveDetailData( tmd._tourDetailId );
					// The basic parameter is computed for the unit stored at this tour position
					// and truncated to int for display. The HP value below uses the same inputs.
					int totalScore = (int)(WorkDataUtil.GetBasicParameter( tourLiveDetailData.liveDictionary[ i ].unitId, (int)(lvdata.type),(int)(lvd.id), EventDefine.eEventType.Tour, EventDefine.eEventParameterType.Total ) );
					_totalAppeal.text = totalScore.ToString();

					int totalHp = (int)(WorkDataUtil.GetBasicParameter( tourLiveDetailData.liveDictionary[ i ].unitId, (int)(lvdata.type), (int)(lvd.id), EventDefine.eEventType.Tour, EventDefine.eEventParameterType.Hp ) );
					_lifeAppeal.text = totalHp.ToString();
				}

				// 譜面情報表示
				MusicScore musicScore = new MusicScore();
				WorkLiveDetailData.LiveDetailData liveDetailData = wlvdata.GetLiveDetailData( lvd.id );
				if( liveDetailData != null )
				{
					musicScore.LoadScore( lvdata.id, (int)liveDetailData.GetDifficultyType() );
					_musicScoreList.Add( musicScore );
				}

				Vector3 pos = _jacketObjectList[i].transform.localPosition;
				pos.x = GetJacketPosition( i, tmd._tourLiveNum );
				_jacketObjectList[ i ].transform.localPosition = pos;
			}

			// The popup gets the score list and the step together so it can work from the current
			// position.
			_popupManager.SetRestNotes( _musicScoreList, tmd._tourStep );
			_popupManager.CreateTargetCleartPopup();
		
			// Songs before the current step are stamped and dimmed. For example, step 3 of 3 marks
			// indexes 0 and 1 and leaves index 2 plain.
			for (int i = 0; i < tmd._tourLiveNum; i++) 
			{
				if( (int)tmd._tourStep - 1 > i )
				{
					_clearStampList[ i ].gameObject.SetActive( true );
					_jacketTextureList[ i ].color = MASK_COLOR;
				}
				else
				{
					_clearStampList[ i ].gameObject.SetActive( false );
				}
			}

			_breakButtonText.text = s.GetText( MasterString.eCategory.EventTour, INDEX_STR_BREAK );
			NGUISurpport.SetTextFormat( _breakButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );
			EventDelegate breakCallback = new EventDelegate( this, "PushBreakButton" );
			_breakButton.onClick.Add( breakCallback );

			_nextLiveButtonText.text = s.GetText( MasterString.eCategory.EventMedley, INDEX_STR_NEXT_LIVE );
			NGUISurpport.SetTextFormat( _nextLiveButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button );
			// The format argument is the number of cleared songs, e.g. step 3 gives 2.
			_resultTargetText.text = string.Format( s.GetText( MasterString.eCategory.EventTour, INDEX_STR_RESULT ), (int)tmd._tourStep - 1 );
			NGUISurpport.SetTextFormat( _resultTargetText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );
			EventDelegate callback = new EventDelegate( this, "PushNextLiveButton" );
			_nextLiveButton.onClick.Add( callback );

			EventDelegate settingcallback = new EventDelegate( this, "PushLiveSettingButton" );
			_liveSettingButton.onClick.Add( settingcallback );
			EventDelegate switchcallback = new EventDelegate( this, "PushLiveSwitchButton" );
			_liveSwitchButton.onClick.Add( switchcallback );

			// flag becomes true if any of the five unit cards had its love cross a threshold in
			// this result, meaning before was below it and after is at or above it.
			bool flag = false;
			for( int ul = 0; ul < 5; ++ul )
			{
				WorkCardData.CardData cardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[ ul ];
				bool cons = true;
				// This default is only read once a matching serial has set cons to false.
				TempData.LiveResultTempData.LoveData temp = new TempData.LiveResultTempData.LoveData();

				for( int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Count; ++i )
				{
					if((int)cardData.serialId == (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[i].serialId)
					{
						cons = false;
						temp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[i];
						break;
					}
				}
				if (cons == false)
				{
					// Thresholds use integer division. The first check is full max. Next comes
					// half max when series id equals card id, and otherwise two thirds of max. For
					// example, with max 600 and differing ids the threshold is 400, so before 390
					// and after 410 sets the flag.
					if((int)temp.afterLove >= (int)cardData.GetLoveMax() && (int)temp.beforeLove < (int)cardData.GetLoveMax())
					{
						flag = true;
						break;
					}
					else if(((int)cardData.GetSeriesId() == (int)cardData.GetCardId()) && ((int)temp.afterLove >= (int)cardData.GetLoveMax() / 2 && (int)temp.beforeLove < (int)cardData.GetLoveMax() / 2))
					{
						flag = true;
						break;
					}
					else if(((int)cardData.GetSeriesId() != (int)cardData.GetCardId()) && ((int)temp.afterLove >= (int)cardData.GetLoveMax() * 2 / 3 && (int)temp.beforeLove < (int)cardData.GetLoveMax() * 2 / 3))
					{
						flag = true;
						break;
					}

				}
			}

			TempData.LiveResultTempData lrtmp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			LocalData.TourLocalUserData localTourUserData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
			// The icon is hidden when no threshold was crossed, animation is skipped, result moves
			// are disabled, or the local tour flag isResultFlag is already set.
			if( flag == false ||  lrtmp._isAnimeSkip || lrtmp._isDisableResultMove || localTourUserData.isResultFlag)
			{
				_resultCheckIcon.SetActive( false );
			}
			else
			{
				_resultCheckIcon.SetActive( true );
			}

			_isPlayingRankAnimation = false;
			// The popup callback opens the rank-up popup mid-animation, and the finish callback
			// starts the in animation.
			if( !lrtmp._isAnimeSkip &&  lrtmp._userUpdateInfo.beforeProducerRank != lrtmp._userUpdateInfo.afterProducerRank )
			{
				_producerRankUpAnime.Init();
				_producerRankUpAnime.SetParent( this.gameObject );
				_producerRankUpAnime.SetData( (int)lrtmp._userUpdateInfo.afterProducerRank );
				_producerRankUpAnime._animePopupCallBack = () => { OpenRankUpPopup(); };
				_producerRankUpAnime._animeFinishCallBack = () => { FinishProducerRankUpAnime(); };
			}
		}

		/// <summary>
		/// When isResultFlag is set, _isAnimeSkip is written into the shared result temp before the
		/// evaluation view opens.
		/// </summary>
		public void PushLiveResultButton()
		{
			if( _popupManager.IsOpen() || _isSceneOutAnime || _isPlayingRankAnimation )
				return;

			LocalData.TourLocalUserData localData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
			if( localData.isResultFlag )
			{
				TempData.LiveResultTempData temp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
				temp._isAnimeSkip = true;
			}

			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Result_Evaluation, false );
		}

		public void PushTargetClearButton()
		{
			if( _popupManager.IsOpen() || _isSceneOutAnime || _isPlayingRankAnimation )
				return;

			_popupManager.OpenTargetClearPopup();
		}

		public void PushBreakButton()
		{
			if( _popupManager.IsOpen() || _isSceneOutAnime || _isPlayingRankAnimation )
				return;
				
			_popupManager.OpenBreakConfirmPopup();
		}

		public void PushNextLiveButton()
		{
			if( _isSceneOutAnime || _popupManager.IsOpen() || _isPlayingRankAnimation )
				return;

			// Wrapped in an action so it can run right away or after the speed setting popup is
			// confirmed.
			System.Action onSettingAction = () =>
			{
				// 本人ボイス
				// 再生するユニットを見つける

				TempData.LiveTempData tmd = SingletonMonoBehaviour<TempData>.instance.liveTemp;

				// _tourStep is 1-based, so the current song's settingUnit is at _tourStep - 1.
				int nUnitId = tmd._tourLiveList[ tmd._tourStep - 1 ].settingUnit;
				// 直指定の時はユニットIDは存在しないので。
				WorkUnitData.UnitData unitData = null;
				if( SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary.ContainsKey( nUnitId ) )
				{
					unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[ nUnitId ];
				}

				if( unitData != null )
				{
					List<int> cardIdList = new List<int>();

					WorkCardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
					// Collects card ids from the unit's five slots, skipping serials absent from
					// the work card data. ChangeView is passed as the completion action of the
					// voice.
					for( int i = 0; i < 5; i++ )
					{
						int cardSerialId = unitData.GetUnitSerial( i );
						if( workCardData.ContainsSerialId( cardSerialId ) )
						{
							int cardId =  (int)workCardData.GetCardDataWithSerial( cardSerialId ).GetCardId();
							cardIdList.Add( cardId );
						}
					}
					TourUtil.PlayRndVoiceWithAction( true, cardIdList, ChangeView ); // 再生
				}
				else
				{
					ChangeView();
				}
			};
			
			// With the speed popup option on, the action becomes the popup's callback. Otherwise
			// it runs immediately.
			if( SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup )
			{
				TempData.LiveTempData tmd = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				int nLiveDetailId = (int)tmd._tourLiveList[ tmd._tourStep - 1 ].liveDetailId;
				
				SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup( nLiveDetailId, onSettingAction, null, null, SettingPopup.eDispSettingType.Speend_Only, false );
			}
			else
			{
				onSettingAction();
			}
		}

		public void PushLiveSwitchButton()
		{
			if( _popupManager.IsOpen() || _isSceneOutAnime || _isPlayingRankAnimation )
				return;

			// SetQualityButtonImage is passed as the callback so the button sprites follow the
			// chosen quality.
			SingletonMonoBehaviour<SceneManager>.instance.OpenQualitySettingPopup( SetQualityButtonImage, null, null );
		}

		public void PushLiveSettingButton()
		{
			if( _popupManager.IsOpen() || _isSceneOutAnime || _isPlayingRankAnimation )
				return;

			TempData.LiveTempData tmd = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			TempData.LiveTempData.TourLiveInfo info = tmd._tourLiveList[ tmd._tourStep - 1 ];
			int nLiveDetailId = (int)info.liveDetailId;

			// Opened with no callbacks and the Disable_Scene_Change display type.
			SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup( nLiveDetailId, null, null, null, SettingPopup.eDispSettingType.Disable_Scene_Change, false );
		}

		public void PlayProducerRankUpAnimation()
		{
			// Setting the flag first blocks every button handler for the whole animation.
			_isPlayingRankAnimation = true;

			_producerRankUpAnime.PlayAnimation();
		}
		
		private void OpenRankUpPopup()
		{
			_popupManager.OpenProducerRankUpPopup( (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank );
		}

		/// <summary>
		/// Registered as the popup manager's close callback. It reports a closed rank-up popup to
		/// the animation through popupFinishFlag.
		/// </summary>
		public void FinishClosePopup()
		{
			if( _popupManager.OpenType() == TourBreakPopupManager.ePopupType.Producer_Rank_Up )
			{
				_producerRankUpAnime.popupFinishFlag = true;
			}
		}

		private void FinishProducerRankUpAnime()
		{
			// Releases the button guard and plays the in animation that StartViewProcess deferred.
			_isPlayingRankAnimation = false;

			_viewInOutAnime.PlayInAnimation();
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
		}

		private void SetQualityButtonImage()
		{
			LocalData.OptionData.eQualityType type = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
			LiveUtils.SetQualityButtonSprite( _liveSwitchButtonIcon, _liveSwitchButtonText, type );
		}

		private void ChangeView()
		{
			// Must be set before the view change, because FinishSceneOutAnime reads it once the
			// out animation ends.
			_isNextLive = true;

			// The live result temp is cleared before leaving for the next song.
			SingletonMonoBehaviour<TempData>.instance.liveResultTemp.Clear();

			// 楽曲のボイスが再生されているかもしれないので消す。
			int nVoiceId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveStartVoiceCardId;
			// A voice card id of 0 or less means there is no voice bundle to remove, e.g. id 15
			// removes "v/card_15.acb".
			if( nVoiceId > 0 )
			{
				SingletonMonoBehaviour<SceneManager>.instance.RemoveResourceList( string.Format( "v/card_{0}.acb", nVoiceId ) );
			}

			// 演出は上記時に終わらせるので都度しなくてもいい。
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Single, false );
		}

		public override void PrepareEndView()
		{
			// This flag also blocks the buttons from this point on.
			_isSceneOutAnime = true;
			_viewInOutAnime.PlayOutAnimation();
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
		}

		private void FinishSceneOutAnime()
		{
			if( _isNextLive )
			{
				StartCoroutine( "StartConnect" );
			}
			else
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopSong();

				SingletonMonoBehaviour<SceneManager>.instance.EndView();
			}
		}
		/// <summary>
		/// Both task parameters are false. The coroutine waits for Connect, which calls
		/// OnEndConnect on success.
		/// </summary>
		private IEnumerator StartConnect()
		{
			TourStartTask task = new TourStartTask();

			task.SetParameter( false, false );

			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, OnEndConnect, ConnectError, CallbackConnectError ) );
		}

		/// <summary>
		/// The song is stopped and the view ended only after the connection succeeds.
		/// </summary>
		private void OnEndConnect( Cute.NetworkTask.ResultCode error )
		{
			SingletonMonoBehaviour<AudioManager>.instance.StopSong();

			SingletonMonoBehaviour<SceneManager>.instance.EndView();
		}

		private void ConnectError( Cute.NetworkTask.ResultCode error )
		{
		}

		/// <summary>
		/// Only APP_ERROR opens a popup here. Once it closes, tour and live play data are reset,
		/// the local live data is reset if its manager exists, and then a software reset runs.
		/// </summary>
		private void CallbackConnectError( int error )
		{
			MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;

			if( error == (int)Cute.NetworkTask.ResultCode.APP_ERROR )
			{
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
					//タイトルテキスト
					mdm.GetStaticText( StaticText.TextId.System0041 ), 
					//メッセージテキスト
					mdm.GetStaticText( StaticText.TextId.ServerError11004 ),
					//ボタンニ種類
					Popup.eButtonType.TITLE,
					// ポップアップを表示した直後に実行される処理
					null, 
					// ポップアップが閉じた直後に実行される処理
					()=>{
						//プレイデータはクリアする
						SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetTourPlayData( false );
						SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
						//ツアー特訓データはクリアする
						if( !LocalDataManager.IsInstanceEmpty() )
						{
							LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
							localLiveData.Reset();
						}
						
						//シーンをTopにする
						Cute.ISoftwareReset.SoftwareReset();

					}, 
					true
				);
			}
		}

		/// <summary>
		/// Releases the atlases loaded in FinishLoad once the fade-in is done.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList( _atlasList );
		}

		/// <summary>
		/// The back key only closes an open popup. With no popup open it does nothing.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if( _popupManager.IsOpen() )
			{
				_popupManager.Close();
			}
		}
	}
}
