/*
 * Drives the song-info panel of the live-select screen: the title and attribute icon, the
 * difficulty as big and small stars, the stamina cost with its layout, a Master Plus period block,
 * and a rotating campaign icon. Init prepares the in/out animation, builds the campaign sprite
 * list and reads the current Master Plus term. SetLiveData and SetLiveDetailData (or
 * SetMVModeData) then refresh the panel for each selected song. Each refresh records the previous
 * frame state, so SetStaminaTransform can skip relayout when nothing changed. Update cycles the
 * campaign sprites with a fade curve. In Tour mode the campaign cycling and stamina relayout are
 * skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using static Stage.MasterCampaign;

namespace Stage
{
	public class LiveSelectMusicFrameManager : MonoBehaviour 
	{
		/// <summary>
		/// Attribute icon sprite name, filled in SetLiveData from liveData.GetType().
		/// </summary>
		private const string ATTRIBUTE_ICON_NAME						= "icon_type_{0:00}";

		/// <summary>
		/// Levels represented by one big star. The star loop in SetLiveDetailData subtracts this
		/// per big star and shows the remainder as small stars.
		/// </summary>
		private const int BIG_STAR_LEVEL								= 5;

		private const string BONUS_ICON_IMAGE_NAME						= "icon_live_bonus_{0:D3}_2";

		/// <summary>
		/// Frame sprite for the Normal and MasterPlus states; frame_81 is used only for
		/// EventMasterPlus.
		/// </summary>
		private const string NOMRAL_MUSIC_FRAME_NAME					= "frame_55";
		private const string EVENT_MASTER_PLUS_MUSIC_FRAME_NAME			= "frame_81";

		private const string NOMRAL_STAMINA_FRAME_NAME					= "plate_01_s";
		private const string NORMAL_STAMINA_TEXT_NAME					= "text_plate_015";
		private const string MASTER_PLUS_STAMINA_TEXT_NAME				= "text_plate_132";
		private const string MASTER_PLUS_GROUP_IMAGE_NAME				= "text_live_album_{0:D2}";
		private const string EVENT_STAMINA_FRAME_NAME					= "plate_01_l";
		private const string ATAPON_STAMINA_TEXT_NAME					= "ev_101_text_plate_002";
		/// <summary>
		/// X of the stamina label in the normal layout; it matches the Normal entry's textPos.x.
		/// </summary>
		private const float STAMINA_POS_X								= -30.0f;
		/// <summary>
		/// X the stamina label moves to when the stamina campaign icon and its number are shown
		/// beside it.
		/// </summary>
		private const float BONUS_STAMINA_POS_X							= -58.0f;

		/// <summary>
		/// The title sits further left (-422) when there is no data and the attribute icon is
		/// hidden. With the icon visible it sits at -391.7, about 30 units further right.
		/// </summary>
		private const float NON_MUSIC_NAME_POS_X	= -422.0f;
		private const float MUSIC_NAME_POS_X		= -391.7f;

		/// <summary>
		/// Placeholder text for missing data. Rehearsal and MV mode use the same id directly.
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_NONE	= StaticText.TextId.Idle0064;		//_/_（データなし）

		/// <summary>
		/// Campaign sprite names that SetCampaignList adds to _campaignSpriteList.
		/// </summary>
		private const string SPR_NAME_MONEY_BONUS	= "icon_live_bonus_8_1";
		private const string SPR_NAME_EXP_BONUS		= "icon_live_bonus_7_1";
		private const string SPR_NAME_HEART_BONUS	= "icon_live_bonus_9_1";
		private const string SPR_NAME_FAN_BONUS		= "icon_live_bonus_11_1";
		private const string SPR_NAME_STAMINA_BONUS	= "icon_live_bonus_10_1";

		/// <summary>
		/// Indices into the LiveCommon master-string category.
		/// </summary>
		private const int INDEX_STR_MASTER_PLUS_BUTTON_TEXT			= 1;
		private const int INDEX_STR_MASTER_PLUS_USE_STAMINA_TEXT	= 15;

		/// <summary>
		/// Keyframe times in seconds for the campaign icon fade. Alpha rises from 0 to 1 over 0–0.8
		/// s, holds until 2.3 s, and falls to 0 by 3.1 s, when Update switches to the next icon.
		/// </summary>
		private const float START_INCREASE_TIME	= 0.0f;
		private const float END_INCREASE_TIME	= 0.8f;
		private const float START_DECREASE_TIME = 2.3f;
		private const float END_DECREASE_TIME	= 3.1f;

		/// <summary>
		/// Positions and line width for the stamina block under one layout.
		/// </summary>
		private struct StaminaTransformInfo
		{
			public	Vector3	framePos;
			public	Vector3	titleSpritePos;
			public	int		lineWidth;
			public	Vector3	textPos;
			public	Vector3	linePos;

			/// <summary>
			/// Initializes a new instance of the <see cref="Stage.LiveSelectMusicFrameManager.StaminaTransformInfo"/> struct.
			/// </summary>
			/// <param name="framePosition">Frame position.</param>
			/// <param name="width">Width.</param>
			public StaminaTransformInfo( Vector3 framePosition, Vector3 titleSpritePosition, int width, Vector3 textPossition, Vector3 lineSpritePosition )
			{
				// Constructor argument order differs from field order: frame, title, width, text,
				// line.
				this.framePos = framePosition;
				this.lineWidth = width;
				this.textPos = textPossition;
				this.titleSpritePos = titleSpritePosition;
				this.linePos = lineSpritePosition;
			}
		}

		/// <summary>
		/// Only Normal and Atapon have entries. SetStaminaTransform indexes this directly, and the
		/// MasterPlus state reuses the Atapon layout.
		/// </summary>
		private Dictionary<LiveSelectSceneManager.eEventStatus,StaminaTransformInfo> _staminaTransformDictionary = new Dictionary<LiveSelectSceneManager.eEventStatus, StaminaTransformInfo>()
		{
			{ LiveSelectSceneManager.eEventStatus.Normal,	new StaminaTransformInfo( new Vector3( -120.0f, -196.0f ), new Vector3( 0.0f, 0.0f ), 100, new Vector3( STAMINA_POS_X, -197.0f ), new Vector3( 44.0f, -13.0f ) ) },
			{ LiveSelectSceneManager.eEventStatus.Atapon,	new StaminaTransformInfo( new Vector3( -91.0f, -196.0f ), new Vector3( 0.0f, 0.0f ), 47, new Vector3(  11.0f, -197.0f ), new Vector3( 80.0f, -13.0f ) ) }		
		};

		[SerializeField] private UILabel _musicTitleLabel = null;

		[SerializeField] private UISprite _musicFrame = null;

		[SerializeField] private UISprite _musicAttributeIcon = null;

		[SerializeField] private UILabel _musicLevelLabel = null;

		[SerializeField] private UILabel _useStaminaLabel = null;
		[SerializeField] private UISprite _staminaSpriteTitle = null;
		[SerializeField] private UISprite _staminaSpriteFrame = null;
		[SerializeField] private UISprite _staminaSpriteLine = null;

		/// <summary>
		/// Big stars, filled in order by the level loop.
		/// </summary>
		[SerializeField] private UISprite[] _musicLevelStar = null;

		/// <summary>
		/// Moved onto the first unused big-star slot so that the small stars continue the row.
		/// </summary>
		[SerializeField] private GameObject _musicLevelSmallStarParent = null;
		[SerializeField] private UISprite[] _musicLevelSmallStar = null;
		[SerializeField] private UISprite _liveCampaignFrame = null;
		[SerializeField] private UISprite _liveCampaignStaminaIcon = null;
		[SerializeField] private UILabel _liveCampaignStaminaText = null;

		/// <summary>
		/// Its out callback is bound to FinishOutAnime by name in Init.
		/// </summary>
		[SerializeField] private ViewInOutAnime _viewInOutAnime = null;

		/// <summary>
		/// Period and detail block, shown only in the MasterPlus state outside Tour.
		/// </summary>
		[SerializeField] private GameObject _masterPlusObj = null;
		[SerializeField] private StageButton2D _masterPlusDetailButton = null;
		[SerializeField] private BoxCollider _masterPlusDetailButtonCollider = null;
		[SerializeField] private UILabel _masterPlusDetailButtonText = null;
		[SerializeField] private UILabel _masterPlusPeriodText = null;
		[SerializeField] private UISprite _masterPlusGroupImage = null;

		/// <summary>
		/// Layout last applied by SetStaminaTransform, compared there to skip redundant relayout.
		/// </summary>
		private LiveSelectSceneManager.eEventStatus _nowEventStatus = LiveSelectSceneManager.eEventStatus.Normal;
		/// <summary>
		/// Stamina text saved before the rehearsal placeholder overwrites it;
		/// SetRehearsalMode(false) restores it.
		/// </summary>
		private string _backUpUseStaminaLabel = string.Empty;

		/// <summary>
		/// Stops PlayInAnime and PlayOutAnime from replaying an animation already in that
		/// direction.
		/// </summary>
		private ePosStatus _posState = ePosStatus.In;
		/// <summary>
		/// State before the latest refresh. If it differs from _frameState, SetStaminaTransform
		/// relays out.
		/// </summary>
		private eFrameStatus _preFrameState;

		public eFrameStatus preFrameState
		{
			get { return _preFrameState; }
		}

		private eLiveSelectType _liveSelectType = eLiveSelectType.Normal;
		/// <summary>
		/// Write-only. Tour changes the behaviour of most methods here.
		/// </summary>
		public eLiveSelectType liveSelectType{ set { _liveSelectType = value; } }

		/// <summary>
		/// Set by SetFrameState so the next SetStaminaTransform relays out even when the statuses
		/// match; cleared there once layout is applied.
		/// </summary>
		private bool _isForceSetStaminaTransform = false;

		private eFrameStatus _frameState;

		public eFrameStatus frameState
		{
			get { return _frameState; }
		}

		/// <summary>
		/// Unix time when the current Master Plus term ends. -1 means unknown, and
		/// UpdateMasterPlusData then leaves the period text as is.
		/// </summary>
		private long _masterPlusEndDate = -1;

		public delegate void OnEventNotification();

		/// <summary>
		/// Invoked through FinishOutAnime when the out animation ends.
		/// </summary>
		public OnEventNotification _finishOutAnime = null;

		/// <summary>
		/// Sprite names of the active daily campaigns, in the order found. The money sprite is
		/// added at most once.
		/// </summary>
		private List<string> _campaignSpriteList = new List<string>();

		/// <summary>
		/// Index into _campaignSpriteList of the sprite now shown.
		/// </summary>
		private int _campaignIndex = 0;

		/// <summary>
		/// Set true by SetCampaignList when a stamina-regeneration campaign is active. No code here
		/// sets it back to false.
		/// </summary>
		private	bool _activeStaminaCampaign = false;

		/// <summary>
		/// Sampled by Update. For example, Evaluate(1.5) gives 1 (fully visible) and Evaluate(0.4)
		/// gives about half.
		/// </summary>
		private AnimationCurve _campaignIconAnime = new AnimationCurve( new Keyframe( START_INCREASE_TIME, 0.0f ), 
		                                                                new Keyframe( END_INCREASE_TIME, 1.0f ), 
		                                                                new Keyframe( START_DECREASE_TIME, 1.0f ),
		                                                                new Keyframe( END_DECREASE_TIME, 0.0f ) );

		/// <summary>
		/// Seconds since the current campaign sprite was shown; reset to 0 on each switch.
		/// </summary>
		private float _alphaAnimeTimer = 0.0f;

		public void Init( bool isExistMasterPlus )
		{
			_viewInOutAnime.Init( false, false );
			EventDelegate outCallback = new EventDelegate( this, "FinishOutAnime" );
			_viewInOutAnime.SetOutCallBack( outCallback );

			_posState = ePosStatus.In;
			_isForceSetStaminaTransform = false;

			// SetCampaignList appends to the list, so it is emptied first.
			_campaignSpriteList.Clear();
			SetCampaignList();

			// Outside Tour, the first campaign sprite is shown directly.
			if ( _campaignSpriteList.Count > 0 &&
			     _liveSelectType != eLiveSelectType.Tour )
			{
				_liveCampaignFrame.gameObject.SetActive( true );
				_liveCampaignFrame.spriteName = _campaignSpriteList[0];
			}

			// Sets the button text. If a term is active, stores its end time and group image; with
			// no term the end date stays -1.
			if( isExistMasterPlus )
			{
				_masterPlusDetailButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.LiveCommon, INDEX_STR_MASTER_PLUS_BUTTON_TEXT );
				MasterMasterPlusTerm.MasterPlusTerm masterPlusTerm = SingletonMonoBehaviour<MasterDataManager>.instance.masterMasterPlusTerm.GetNowMasterPlusTerm();
				if( masterPlusTerm != null )
				{
					if( !string.IsNullOrEmpty( masterPlusTerm.end_date ) )
					{
						_masterPlusEndDate = TimeUtil.ToUnixTime( masterPlusTerm.end_date );
					}
					_masterPlusGroupImage.spriteName = string.Format( MASTER_PLUS_GROUP_IMAGE_NAME, masterPlusTerm.master_plus_group );
				}
			}
		}

		/// <summary>
		/// Decides the frame state without touching any sprites. Event with Event Master Plus takes
		/// precedence over MasterPlus, and Tour always becomes Normal. The force flag makes the
		/// next SetStaminaTransform relayout.
		/// </summary>
		public void SetFrameState( LiveSelectJacketManager.eDataType nowDataType, bool isExistEventMasterPlus )
		{
			_isForceSetStaminaTransform = true;

			//楽曲の枠を設定
			if(_liveSelectType == eLiveSelectType.Tour){
				_preFrameState = _frameState;
				_frameState = eFrameStatus.Normal;
				return;
			}

			if( nowDataType == LiveSelectJacketManager.eDataType.Event && isExistEventMasterPlus )
			{
				_preFrameState = _frameState;
				_frameState = eFrameStatus.EventMasterPlus;
			}
			else if( nowDataType == LiveSelectJacketManager.eDataType.MasterPlus )
			{
				_preFrameState = _frameState;
				_frameState = eFrameStatus.MasterPlus;
			}
			else
			{
				_preFrameState = _frameState;
				_frameState = eFrameStatus.Normal;
			}
		}

		/// <summary>
		/// Target of the EventDelegate built by name in Init, so renaming it breaks the out
		/// callback.
		/// </summary>
		private void FinishOutAnime()
		{
			if( _finishOutAnime != null )
			{
				_finishOutAnime();
			}
		}
	
		/// <summary>楽曲情報のセットです。</summary>
		public void SetLiveData( WorkLiveData.LiveData liveData )
		{
			// No song: placeholder title, title shifted left, and attribute icon hidden.
			if( liveData == null )
			{
				MasterDataManager masterDataManager	= SingletonMonoBehaviour<MasterDataManager>.instance;
				
				string emptyStr = masterDataManager.GetStaticText( STATIC_TEXT_NONE );
				_musicTitleLabel.text = string.Format( LiveDefine.MUSIC_NAME_STR[4], emptyStr );
				Vector3 titlePos = _musicTitleLabel.gameObject.transform.localPosition;
				titlePos.x = NON_MUSIC_NAME_POS_X;
				_musicTitleLabel.gameObject.transform.localPosition = titlePos;
				_musicAttributeIcon.gameObject.SetActive( false );
				return;
			}
			_musicAttributeIcon.gameObject.SetActive( true );
			Vector3 localPos = _musicTitleLabel.gameObject.transform.localPosition;
			localPos.x = MUSIC_NAME_POS_X;
			_musicTitleLabel.gameObject.transform.localPosition = localPos;

			// MUSIC_NAME_STR is indexed by the type value, so every type must be a valid index
			// into it.
			_musicTitleLabel.text = string.Format( LiveDefine.MUSIC_NAME_STR[(int)liveData.GetType()], liveData.GetMusicName() );
			NGUISurpport.ChangeSprite( _musicAttributeIcon, string.Format( ATTRIBUTE_ICON_NAME, liveData.GetType() ), true );
		}
	
		/// <summary>楽曲情報のセットです。</summary>
		public void SetLiveDetailData( WorkLiveDetailData.LiveDetailData liveDetailData , LiveSelectJacketManager.eDataType nowDataType, bool isExistEventMasterPlus )
		{
			// Picks the frame state and sprite first, then fills level, stamina and stars. Null
			// data gets placeholders.
			_preFrameState = _frameState;

			//楽曲の枠を設定
			if( nowDataType == LiveSelectJacketManager.eDataType.Event && isExistEventMasterPlus && _liveSelectType != eLiveSelectType.Tour )
			{
				_frameState = eFrameStatus.EventMasterPlus;
				if( _liveSelectType != eLiveSelectType.Tour )
				{
					_masterPlusObj.SetActive( false );
				}
				// The sprite is reassigned only when it changes.
				if( _musicFrame.spriteName != EVENT_MASTER_PLUS_MUSIC_FRAME_NAME )
				{
					_musicFrame.spriteName = EVENT_MASTER_PLUS_MUSIC_FRAME_NAME;
				}
			}
			else if( nowDataType == LiveSelectJacketManager.eDataType.MasterPlus )
			{
				_frameState = eFrameStatus.MasterPlus;
				if( _liveSelectType != eLiveSelectType.Tour )
				{
					_masterPlusObj.SetActive( true );
				}
				// Needs _frameState already set to MasterPlus, otherwise UpdateMasterPlusData
				// returns without writing.
				UpdateMasterPlusData();
				if( _musicFrame.spriteName != NOMRAL_MUSIC_FRAME_NAME )
				{
					_musicFrame.spriteName = NOMRAL_MUSIC_FRAME_NAME;
				}
			}
			else
			{
				_frameState = eFrameStatus.Normal;
				if( _liveSelectType != eLiveSelectType.Tour )
				{
					_masterPlusObj.SetActive( false );
				}
				if( _musicFrame.spriteName != NOMRAL_MUSIC_FRAME_NAME )
				{
					_musicFrame.spriteName = NOMRAL_MUSIC_FRAME_NAME;
				}
			}

			// No detail data: placeholder level and stamina, Normal layout, and all stars off.
			if( liveDetailData == null )
			{
				MasterDataManager masterDataManager	= SingletonMonoBehaviour<MasterDataManager>.instance;

				string emptyStr = masterDataManager.GetStaticText( STATIC_TEXT_NONE );
				_musicLevelLabel.text = emptyStr;
				SetStaminaTransform( LiveSelectSceneManager.eEventStatus.Normal );
				_useStaminaLabel.text = emptyStr;

				for( int i = 0 ; i < _musicLevelStar.Length ; i++ )
				{
					_musicLevelStar[i].enabled = false;
				}
				for( int i = 0 ; i < _musicLevelSmallStar.Length ; i++ )
				{
					_musicLevelSmallStar[i].enabled = false;
				}
				if( _liveSelectType != eLiveSelectType.Tour )
				{
					_liveCampaignStaminaIcon.gameObject.SetActive( false );
				}
				return;
			}

			int musicLevel = (int)liveDetailData.GetMusicLevel();
			_musicLevelLabel.text = musicLevel.ToString();

			// For these live ids only the level text is replaced; the stars below still use
			// musicLevel.
			if (LiveUtils.IsPinyaRequestLiveId((int)liveDetailData.GetLiveDataId()))
			{
				_musicLevelLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0146);
			}

			// The dictionary indexer throws if the live id is not in master data.
			MasterLiveData.LiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)liveDetailData.GetLiveDataId()];
			
			// Layout and stamina text per case. MasterPlus shows a fixed string, Atapon shows the
			// event cost, Tour shows the note count, and otherwise the original stamina is shown.
			// SetCampaignData gets the current stamina for the campaign icon.
			if ( _frameState == eFrameStatus.MasterPlus ) 
			{
				SetStaminaTransform( LiveSelectSceneManager.eEventStatus.Normal );
				_useStaminaLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.LiveCommon, INDEX_STR_MASTER_PLUS_USE_STAMINA_TEXT );
				// The label is not moved here, because SetCampaignData skips the move in
				// MasterPlus.
				SetCampaignData( (int)liveDetailData.GetStamina(), false );
			}
			else if( (int)masterLiveData.eventType == (int)EventDefine.eEventType.Atapon ) 
			{
				SetStaminaTransform( LiveSelectSceneManager.eEventStatus.Atapon );
				// Without atapon user data the label keeps its previous text.
				if( SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData != null )
				{
					WorkAtaponUserData.AtaponUserData  ataponSelectData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
					MasterAtaponDetail.AtaponDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponDetail.GetAtaponDetail( (int)ataponSelectData.eventId , (int)liveDetailData.GetId() );
					_useStaminaLabel.text = detailData.costValue.ToString();
				}
				// true keeps the label in place while the campaign icon shows the cost.
				SetCampaignData( (int)liveDetailData.GetStamina(), true );
			}
			else if( _liveSelectType == eLiveSelectType.Tour )
			{
				SetStaminaTransform( LiveSelectSceneManager.eEventStatus.Normal );
				// In Tour the stamina label shows the note count, and no campaign icon is set.
				_useStaminaLabel.text = liveDetailData.notesNumber.ToString();
			}
			else 
			{
				SetStaminaTransform( LiveSelectSceneManager.eEventStatus.Normal );
				_useStaminaLabel.text = liveDetailData.GetOriginalStamina().ToString();
				SetCampaignData( (int)liveDetailData.GetStamina() );
			}

			// Saved before the rehearsal placeholder so the real value can be restored.
			_backUpUseStaminaLabel = _useStaminaLabel.text;
			if ( SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal ) 
			{
				_useStaminaLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Idle0064 );
			}
			
			// Worked example, level 13 with 5 per big star. Slot 0: 13/5 > 0, so the star is on
			// and 8 remains. Slot 1: 8/5 > 0, so on, and 3 remains. Slot 2: 3/5 is 0, so this slot
			// is off, the small-star parent moves here and small stars 0–2 turn on. Every later
			// slot is off. A level of 10 leaves 0, so no small stars show.
			int num = musicLevel;
			bool isSmallStarMode = true;

			// Small stars are only ever enabled in the loop below, so they are all cleared first.
			for (int i = 0; i < _musicLevelSmallStar.Length; i++)
			{
				_musicLevelSmallStar[i].enabled = false;
			}

			for (int i = 0; i < _musicLevelStar.Length; i++)
			{
				if ( isSmallStarMode )
				{
					if (Mathf.Floor(num / BIG_STAR_LEVEL) > 0)
					{
						num -= BIG_STAR_LEVEL;
						_musicLevelStar[i].enabled = true;
					}
					else
					{
						isSmallStarMode = false;
						_musicLevelStar[i].enabled = false;
						_musicLevelSmallStarParent.transform.localPosition = _musicLevelStar[i].transform.localPosition;
						for (int j = 0; j < _musicLevelSmallStar.Length; j++)
						{
							if (j <= num - 1)
							{
								_musicLevelSmallStar[j].enabled = true;
							}
						}
					}
				}
				else
				{
					_musicLevelStar[i].enabled = false;
				}
			}
		}

		/// <summary>
		/// true saves the current stamina text and shows the placeholder. false restores the saved
		/// text, but only when it is non-empty.
		/// </summary>
		public void SetRehearsalMode( bool bSwitch )
		{
			if( bSwitch )
			{
				_backUpUseStaminaLabel = _useStaminaLabel.text;
				_useStaminaLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Idle0064 );
			}
			else
			{
				if( !string.IsNullOrEmpty( _backUpUseStaminaLabel ) )
				{
					_useStaminaLabel.text = _backUpUseStaminaLabel;
				}
			}
		}

		/// <summary>Master plusのセット</summary>
		public void UpdateMasterPlusData()
		{
			// No-op unless in MasterPlus with a known end time; writes the remaining time until
			// that end.
			if( _frameState != eFrameStatus.MasterPlus || _masterPlusEndDate < 0 )
			{
				return;
			}
			_masterPlusPeriodText.text = TimeUtil.GetRestTimeString( _masterPlusEndDate );
		}
		/// <summary>MasterPlus詳細ボタンCallback設定</summary>
		public void SetMasterPlusDetailButtonCallback( EventDelegate callback )
		{
			// Cleared first so exactly one callback remains.
			_masterPlusDetailButton.onClick.Clear();
			_masterPlusDetailButton.onClick.Add( callback );
		}
		public void SetMasterPlusDetailButtonCollider( bool enable )
		{
			// The collider is optional; a null reference is skipped.
			if( _masterPlusDetailButtonCollider != null )
			{
				_masterPlusDetailButtonCollider.enabled = enable;
			}
		}
		/// <summary>
		/// Same frame choice as SetLiveDetailData, but with no Tour checks on _masterPlusObj. Level
		/// and stamina always show the placeholder. liveData must be non-null because its event
		/// type picks the layout.
		/// </summary>
		public void SetMVModeData( WorkLiveData.LiveData liveData , LiveSelectJacketManager.eDataType nowDataType, bool isExistEventMasterPlus )
		{
			_preFrameState = _frameState;

			if( nowDataType == LiveSelectJacketManager.eDataType.Event && isExistEventMasterPlus )
			{
				_frameState = eFrameStatus.EventMasterPlus;
				_masterPlusObj.SetActive( false );
				if( _musicFrame.spriteName != EVENT_MASTER_PLUS_MUSIC_FRAME_NAME )
				{
					_musicFrame.spriteName = EVENT_MASTER_PLUS_MUSIC_FRAME_NAME;
				}
			}
			else if( nowDataType == LiveSelectJacketManager.eDataType.MasterPlus )
			{
				_frameState = eFrameStatus.MasterPlus;
				_masterPlusObj.SetActive( true );
				if( _musicFrame.spriteName != NOMRAL_MUSIC_FRAME_NAME )
				{
					_musicFrame.spriteName = NOMRAL_MUSIC_FRAME_NAME;
				}
			}
			else
			{
				_frameState = eFrameStatus.Normal;
				_masterPlusObj.SetActive( false );
				if( _musicFrame.spriteName != NOMRAL_MUSIC_FRAME_NAME )
				{
					_musicFrame.spriteName = NOMRAL_MUSIC_FRAME_NAME;
				}
			}

			_musicLevelLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Idle0064 );
			_useStaminaLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Idle0064 );
			for( int i = 0 ; i < _musicLevelStar.Length ; i++ )
			{
				_musicLevelStar[i].enabled = false;
			}

			for( int i = 0 ; i < _musicLevelSmallStar.Length ; i++ )
			{
				_musicLevelSmallStar[i].enabled = false;
			}

			if ( liveData.GetEventType() == (int)EventDefine.eEventType.Atapon ) 
			{
				SetStaminaTransform( LiveSelectSceneManager.eEventStatus.Atapon );
			}
			else 
			{
				SetStaminaTransform( LiveSelectSceneManager.eEventStatus.Normal );
			}
			if( _liveSelectType != eLiveSelectType.Tour )
			{
				_liveCampaignStaminaIcon.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// Hides the stamina campaign icon, then, if such a campaign is active, shows it with cost.
		/// The stamina label moves left to make room, except when isNotUseStamina is true or in
		/// MasterPlus.
		/// </summary>
		public void SetCampaignData( int cost , bool isNotUseStamina = false )
		{
			_liveCampaignStaminaIcon.gameObject.SetActive( false );
			if( _activeStaminaCampaign )
			{
				Vector3 pos = _useStaminaLabel.transform.localPosition;
				pos.x = STAMINA_POS_X;

				_liveCampaignStaminaIcon.gameObject.SetActive( true );
				_liveCampaignStaminaText.text = cost.ToString();

				//文字が重なるタイミングでスタミナキャンペーンのアイコンと数値を表示
				pos.x = BONUS_STAMINA_POS_X;
				if( !isNotUseStamina &&
				    _frameState != eFrameStatus.MasterPlus )
				{
					_useStaminaLabel.transform.localPosition = pos;
				}
			}
		}

		/// <summary>
		/// Resets the fade timer and index, hides the frame, then appends one sprite per recognised
		/// active daily campaign. If any were added, the frame is shown with the first one. Init
		/// clears the list before calling this.
		/// </summary>
		public void SetCampaignList() 
		{
			_alphaAnimeTimer = 0.0f;
			_campaignIndex = 0;

			_liveCampaignFrame.gameObject.SetActive( false );

			MasterCampaign masterCampaign = SingletonMonoBehaviour<MasterDataManager>.instance.masterCampaign;
			List<MasterCampaign.Campaign> dailyCampaigns = masterCampaign.GetActiveDailyCampaignDataList();
			if ( dailyCampaigns.Count > 0 ) 
			{
				foreach ( MasterCampaign.Campaign data in dailyCampaigns ) 
				{
					string filename = null;
					// Campaign types not listed add nothing.
					switch( (eCampaignType)(int)data.type ) 
					{
					case eCampaignType.GetGameMoneyUp100:		//100%
					case eCampaignType.GetGameMoneyUp250:		//250%
						// Both money rates share one sprite, which is added only once.
						if ( !_campaignSpriteList.Contains(SPR_NAME_MONEY_BONUS) ) 
						{
							filename = SPR_NAME_MONEY_BONUS;
						}
						break;
					case eCampaignType.GetUserExpUp:
						filename = SPR_NAME_EXP_BONUS;
						break;
					case eCampaignType.GetMemberLovePointUp:
						filename = SPR_NAME_HEART_BONUS;
						break;
					case eCampaignType.GetFanPointUp:
						filename = SPR_NAME_FAN_BONUS;
						break;
					//事前予約スタミナ回復
					case eCampaignType.StaminaRegeneration:
						filename = SPR_NAME_STAMINA_BONUS;
						//事前予約スタミナ回復は持ち日のみで取得をする。
						_activeStaminaCampaign = true;
						break;
					}
			
					if (filename != null) 
					{
						_campaignSpriteList.Add( filename );
					}
				}

				// The frame stays hidden when no campaign matched.
				if( _campaignSpriteList.Count > 0 )
				{
					_liveCampaignFrame.gameObject.SetActive( true );
					SetCampaignIcon( _campaignIndex );
				}
			}
		}

		/// <summary>
		/// aponイベントなどの際にレイアウトを変更する
		/// </summary>
		/// <param name="eventStatus">Event status.</param>
		private void SetStaminaTransform( LiveSelectSceneManager.eEventStatus eventStatus )
		{
			// Skips work when the layout, the frame state and the force flag are all unchanged. A
			// Tour call returns before the flag is cleared, so the flag stays set.
			if( _nowEventStatus == eventStatus &&
			    _preFrameState == _frameState &&
			    _isForceSetStaminaTransform == false )
			{
				return;
			}

			if( _liveSelectType == eLiveSelectType.Tour )
			{
				return;
			}

			_isForceSetStaminaTransform = false;
			_nowEventStatus = eventStatus;

			// MasterPlus takes the Atapon layout but uses its own title sprite from the LiveSelect
			// atlas.
			if ( _frameState == eFrameStatus.MasterPlus ) 
			{
				eventStatus = LiveSelectSceneManager.eEventStatus.Atapon;
				UIAtlas uiAtlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas( "Atlas/Scene/LiveSelect/LiveSelect" );
				// If the atlas is missing the title sprite is left unchanged, but the frame sprite
				// and positions are still applied.
				if( uiAtlas != null )
				{
					_staminaSpriteTitle.atlas = uiAtlas;
					_staminaSpriteTitle.spriteName = MASTER_PLUS_STAMINA_TEXT_NAME;
				}
				_staminaSpriteFrame.spriteName = EVENT_STAMINA_FRAME_NAME;
			}
			else if( eventStatus == LiveSelectSceneManager.eEventStatus.Atapon )
			{
				UIAtlas uiAtlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas( "Atlas/Atapon/AtaponCommon" );
				if( uiAtlas != null )
				{
					_staminaSpriteTitle.atlas = uiAtlas;
					_staminaSpriteTitle.spriteName = ATAPON_STAMINA_TEXT_NAME;
				}
				_staminaSpriteFrame.spriteName = EVENT_STAMINA_FRAME_NAME;
			}
			else
			{
				UIAtlas uiAtlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas( "Atlas/Scene/LiveSelect/LiveSelect" );
				if( uiAtlas != null )
				{
					_staminaSpriteTitle.atlas = uiAtlas;
					_staminaSpriteTitle.spriteName = NORMAL_STAMINA_TEXT_NAME;
				}
				_staminaSpriteFrame.spriteName = NOMRAL_STAMINA_FRAME_NAME;
			}

			// Resized after the sprite names change.
			ResourcesManager.ResizeUISprite(_staminaSpriteTitle);
			ResourcesManager.ResizeUISprite(_staminaSpriteFrame);

			// Uses eventStatus as possibly replaced by the MasterPlus branch.
			StaminaTransformInfo info = _staminaTransformDictionary[ eventStatus ];
			_staminaSpriteTitle.gameObject.transform.localPosition = info.titleSpritePos;
			_staminaSpriteFrame.gameObject.transform.localPosition = info.framePos;
			_staminaSpriteLine.width = info.lineWidth;
			_staminaSpriteLine.gameObject.transform.localPosition = info.linePos;
			_useStaminaLabel.gameObject.transform.localPosition = info.textPos;
		}

		public void PlayOutAnime()
		{
			// Already out: the animation is not restarted.
			if ( _posState == ePosStatus.Out ) 
			{
				return;
			}
			_posState = ePosStatus.Out;

			_viewInOutAnime.PlayOutAnimation( true );
		}

		public void PlayInAnime()
		{
			// Already in: the animation is not restarted.
			if ( _posState == ePosStatus.In ) 
			{
				return;
			}
			_posState = ePosStatus.In;
			
			_viewInOutAnime.PlayInAnimation( true );
		}

		void Update()
		{
			// No campaign cycling in Tour.
			if( _liveSelectType == eLiveSelectType.Tour )
			{
				return;
			}

			// With one sprite the frame stays static. With 3 sprites the index moves 0→1 at 3.1 s,
			// 1→2 at 6.2 s and back to 0 at 9.3 s.
			if( _campaignSpriteList.Count > 1 )
			{
				_alphaAnimeTimer += Time.deltaTime;

				_liveCampaignFrame.alpha = _campaignIconAnime.Evaluate( _alphaAnimeTimer );

				if( _alphaAnimeTimer >= END_DECREASE_TIME )
				{
					_campaignIndex++;
					if( _campaignIndex >= _campaignSpriteList.Count )
					{
						_campaignIndex = 0;
					}
					SetCampaignIcon( _campaignIndex );
					// Reset to 0 rather than decremented, so overshoot past 3.1 s is dropped.
					_alphaAnimeTimer = 0.0f;
				}
			}
		}

		public enum eFrameStatus
		{
			Normal = 0,
			EventMasterPlus,
			MasterPlus
		}

		public enum eLiveSelectType
		{
			Normal = 0,
			Tour
		}

		private enum ePosStatus
		{
			In = 0,
			Out
		}

		/// <summary>
		/// true rebuilds the campaign list only when the frame is currently hidden. false hides the
		/// frame and the stamina campaign icon.
		/// </summary>
		public void SetCampaignIconActive( bool isActive )
		{
			if( isActive == true )
			{
				//Lsmに戻ってきたときのみキャンペーンリストを更新する。
				if( _liveCampaignFrame.gameObject.activeSelf == true )
				{
					return;
				}
				SetCampaignList();
			}
			else
			{
				_liveCampaignFrame.gameObject.SetActive( false );

				_liveCampaignStaminaIcon.gameObject.SetActive( false );
			}
		}

		private void SetCampaignIcon( int index )
		{
			if( _liveSelectType == eLiveSelectType.Tour )
			{
				//持ち時では取得無し
				return;
			}

			// An out-of-range index hides the frame instead of showing a sprite.
			if( index < 0 ||
			    _campaignSpriteList.Count <= index )
			{
				_liveCampaignFrame.gameObject.SetActive( false );
				return;
			}
			_liveCampaignFrame.spriteName = _campaignSpriteList[ index ]; 
		}
	}
}
