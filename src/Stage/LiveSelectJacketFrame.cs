/*
 * Draws one jacket frame on the live-select screen and swaps its contents behind an alpha fade.
 * Init must run first, after liveSelectType is set: it configures the tween, builds the solo-music
 * list and creates the Caravan or Tour text animation. SetLiveDetailData and SetMVData pick the
 * frame sprite, PRP text, reward, solo and event decorations for a live or an MV. The
 * WithFadeAnime methods store the data in a reusable EventDelegate, fade out, and on tween finish
 * apply the data, wait FRAME_IN_WAIT_TIME and fade back in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class LiveSelectJacketFrame : MonoBehaviour
	{
		/// <summary>
		/// Last fade direction requested; PlayFadeOut and PlayFadeIn return early when already in
		/// their state, and ResetFadeState sets None so the next call of either runs.
		/// </summary>
		public enum eStatus {
			None,
			FadeIn,
			FadeOut
		};

		public const float	ANIME_TIME						 = 0.15f;		// アニメーション時間
		public const float	FRAME_IN_WAIT_TIME				 = 0.1f;		// 遷移が始まる前に待機する時間
		/// <summary>
		/// Two-digit zero-padded live type, e.g. type 3 gives "frame_jacket_03"; used for normal
		/// lives whose PRP flag is USABLE.
		/// </summary>
		public const string	JACKET_FRAME_NAME				 = "frame_jacket_{0:00}";
		/// <summary>
		/// Same padding with a "_2" suffix, e.g. type 3 gives "frame_jacket_03_2"; used when the
		/// PRP flag is not USABLE.
		/// </summary>
		public const string JACKET_FRAME_NOT_PRP_NAME		 = "frame_jacket_{0:00}_2";
		public const string JACKET_FRAME_NAME_PINYA_REQUEST  = "frame_jacket_12";
		public const string JACKET_FRAME_MASTER_PLUS_NAME	 = "frame_jacket_11";
		public const string JACKET_FRAME_MASTER_PLUS_NOT_PRP_NAME	 = "frame_jacket_10";
		/// <summary>
		/// D2 pads like {0:00}, e.g. type 3 gives "text_jacket_03"; shown in the type icon for Tour
		/// and master plus frames.
		/// </summary>
		public const string JACKET_FRAME_TYPE_IMAGE_NAME	 = "text_jacket_{0:D2}";
		public const string MV_JACKET_FRAME_NAME			 = "frame_jacket_09";
		public const string NONE_REWARD_SPRITE_NAME			 = "icon_trophy_05_05";
		/// <summary>
		/// A reward value of 2 gives "icon_trophy_05_02"; a zero reward uses
		/// NONE_REWARD_SPRITE_NAME instead.
		/// </summary>
		public const string REWARD_SPRITE_NAME				 = "icon_trophy_05_{0:00}";
		public const string SOLO_ICON_SPRITE_NAME			 = "icon_soro_01";
		public const string ANOTHER_ICON_SPRITE_NAME		 = "icon_event_01";
		public const string CARAVAN_RIBBON_NAME				 = "ev_200_icon_ribbon_top_02";
		public const string ANIME_CARAVAN_JACKET_TEXT		 = "Anime/Event/Caravan/pf_fl_eve_selectJacketText_00";
		public const string ANIME_TOUR_JACKET_TEXT			 = "Anime/Event/tour/pf_fl_eve_selectJacketTextTour_00";
		/// <summary>
		/// The solo icon's panel gets a higher sorting order than the event animation's offset.
		/// </summary>
		public const int ANIME_CARAVAN_SORT_ORDER				 = 2950;
		public const int CARAVAN_SOLOICON_SORT_ORDER			 = 2960;
		public const string ANIME_FADE_IN_NAME					 = "fade_in";
		public const string ANIME_FADE_OUT_NAME					 = "fade_out";
		/// <summary>
		/// Tour frame, e.g. type 3 gives "frame_jacket_03_3"; resolved from the Tour atlas that
		/// Init assigns to the frame sprite.
		/// </summary>
		public const string JACKET_FRAME_TOUR_NAME					 = "frame_jacket_{0:00}_3";


		[SerializeField] private UIWidget	_widget			= null;		// UIウィジェット
		[SerializeField] private TweenAlpha _tweenAlpha		= null;		// アルファ値の変更をするやつ
		[SerializeField] private UISprite	_frameSprite	= null;		// フレーム用のスプライト
		[SerializeField] private UISprite	_newIcon		= null;		// NEWアイコン
		[SerializeField] private GameObject _downloadRibbon = null;		// ダウンロードリボン
		[SerializeField] private UISprite	_soloIcon		= null;		// ソロアイコン
		[SerializeField] private GameObject _parentObject	= null;		// 親オブジェクト
		[SerializeField] private UISprite	_scoreTextSprite	= null;		// スコア報酬表示用スプライト
		[SerializeField] private UISprite	_comboTextSprite	= null;		// コンボ報酬表示用スプライト
		[SerializeField] private UISprite	_clearNumberTextSprite	= null;		// クリア数報酬表示用スプライト
		[SerializeField] private UILabel	_prpText		= null;		// PRP表示用テキスト
		[SerializeField] private UISprite	_eventRibbonSprite = null;	// イベント用リボンスプライト
		[SerializeField] private GameObject	_eventImageSprite = null;	// イベント用画像スプライト
		[SerializeField] private UISprite _jacketTypeIconSprite = null; //ジャケットタイプのアイコン
		[SerializeField] private GameObject _musicNumObjParent = null; //ツアーの曲番号用オブジェクトのParent
		[SerializeField] private UISprite[] _musicNumSpriteArray = null; //ツアーの曲番号

		/// <summary>
		/// MV_ positions sit lower (y -22) than the normal ones (y 6.33); they are used for MV
		/// entries and for frames without PRP text.
		/// </summary>
		private readonly Vector3 MV_ANOTHER_POSITION		= new Vector3( 73.2f, -22.0f, 0.0f );
		private readonly Vector3 NORMAL_ANOTHER_POSITION	= new Vector3( 73.2f, 6.33f, 0.0f );
		private readonly Vector3 MV_SOLO_POSITION			= new Vector3( 85.2f, -22.0f, 0.0f );
		private readonly Vector3 NORMAL_SOLO_POSITION		= new Vector3( 85.2f, 6.33f, 0.0f );
		/// <summary>
		/// Moving the event image to x 9999 hides its animation while its object stays active.
		/// </summary>
		private readonly Vector3 CARAVAN_ANIME_OUT_POSITION		= new Vector3( 9999.0f, 0.0f, 0.0f );
		/// <summary>
		/// Indexed by a live's position in the tour detail, so only positions 0 to 2 have a sprite.
		/// </summary>
		public readonly string[] MUSIC_NUM_SPRITE_NAME		= {"ev_500_icon_04", "ev_500_icon_05", "ev_500_icon_06"};

		/// <summary>
		/// Init and SetLiveDetailData branch on the Tour value, so this must be set before Init.
		/// </summary>
		private LiveSelectJacketManager.eLiveSelectType 	_liveSelectType;

		private eStatus			_status;
		/// <summary>
		/// Both delegates are created in Init, bound by method name; their first parameter is
		/// overwritten with the data before each fade-out.
		/// </summary>
		private EventDelegate	_finishInAnime;
		private EventDelegate	_finishMVInAnime;

		// ソロアイコンが表示されるライブ目録
		private List<int> _soloLiveList;
		/// <summary>
		/// Filled only by the Tour branch of Init; read only when the frame is in Tour mode and no
		/// Caravan event is running.
		/// </summary>
		private List<int> _trendLiveList;

		/// <summary>
		/// Set by the WithFadeAnime methods and cleared by Init and NotSetLiveDetailData; the
		/// finish callbacks apply data only while it is true, but fade back in either way.
		/// </summary>
		private bool _isSetLiveData;

		/// <summary>
		/// Compared with the live's type; the ALL value matches every type.
		/// </summary>
		private int _caravanBonusType;

		private MelvefenPlayer _caravanImagePlayer;
		private MelvefenPlayer _tourImagePlayer;
		/// <summary>
		/// Event image position captured in Init, restored when the Caravan text is shown after
		/// having been moved off-screen.
		/// </summary>
		private Vector3 _caravanImagePosition;
		private readonly Vector3 TOUR_ANIME_POSITION = new Vector3(-30.0f, 5.0f, 0.0f);

		/// <summary>
		/// Stays null until the first SetLiveDetailData; SetTourMusicNumSprite hides the tour
		/// numbers while it is null.
		/// </summary>
		private WorkLiveDetailData.LiveDetailData _nowLiveDatailData;

		public LiveSelectJacketManager.eLiveSelectType liveSelectType
		{
			set { _liveSelectType = value; }
		}

		/// <summary>
		/// The tween goes from alpha 1 to 0 over ANIME_TIME, so PlayForward fades out and
		/// PlayReverse fades in.
		/// </summary>
		public void Init()
		{
			_tweenAlpha.duration		 = ANIME_TIME;
			_tweenAlpha.animationCurve	 = AnimationCurve.EaseInOut( 0.0f, 0.0f, 1.0f, 1.0f );
			_tweenAlpha.to				 = 0.0f;
			_tweenAlpha.from			 = 1.0f;
			_status						 = eStatus.None;
			_finishInAnime				 = new EventDelegate( this, "FinishInAnime" );
			_finishMVInAnime			 = new EventDelegate( this, "FinishMVInAnime" );
			_isSetLiveData				 = false;

			WorkUnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
			WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			_soloLiveList = new List<int>();
			// Unit IDs 1 to GetUnitMaxNum are read directly from the dictionary. Counting slots
			// down from 4, the first zero serial ends the scan for that unit, so slot 0's card is
			// checked only when slots 4 to 1 are all non-zero.
			for( int i = 1; i <= StageUtil.GetUnitMaxNum(); i++ )
			{
				WorkUnitData.UnitData unit = unitData.dictionary[i];
				for( int j = 4; j >= 0; j-- )
				{
					if( unit.GetUnitSerial( j ) == 0 )
					{
						break;
					}

					if( j == 0 && cardData.ContainsSerialId( unit.GetUnitSerial( j ) ) )
					{
						WorkCardData.CardData card = cardData.GetCardDataWithSerial( unit.GetUnitSerial( j ) );
						// Zero solo values are skipped and duplicates are kept out; the list is
						// later matched against music IDs.
						if( card.GetSoloValue() != 0 && !_soloLiveList.Contains( card.GetSoloValue() ) )
						{
							_soloLiveList.Add( card.GetSoloValue() );
						}
					}
				}
			}

			_frameSprite.gameObject.SetActive( false );
			_frameSprite.gameObject.SetActive( true );

			// イベント時のイベントリボンを設定
			if( SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() == LiveSelectSceneManager.eEventStatus.Caravan )
			{
				UIAtlas atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Caravan/CaravanCommon");
				if( atlas != null ) 
				{
					// Ribbon sprite is only changed if the Caravan atlas was found.
					_eventRibbonSprite.atlas	= atlas;
					_eventRibbonSprite.spriteName = CARAVAN_RIBBON_NAME;
				}

				// ジャケットの切り替えアニメーションを生成＆取得
				GameObject effectObj = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( ANIME_CARAVAN_JACKET_TEXT, true ) ) as GameObject;
				// A missing player is added and set to isOneShot false before Init("MOT_root"); a
				// player already on the prefab keeps its own setting.
				_caravanImagePlayer = effectObj.GetComponent<MelvefenPlayer>();
				if( _caravanImagePlayer == null )
				{
					_caravanImagePlayer = effectObj.AddComponent<MelvefenPlayer>();
					_caravanImagePlayer.isOneShot = false;
				}
				_caravanImagePlayer.Init( "MOT_root" );
				_caravanImagePlayer.sortOffset = ANIME_CARAVAN_SORT_ORDER;

				// Parenting under the event image means moving that object moves the animation
				// with it.
				GameObjectUtility.SetTransformParent( effectObj, _eventImageSprite.transform );
				// Captured after parenting, before any off-screen move made by SetLiveDetailData.
				_caravanImagePosition = _eventImageSprite.transform.localPosition;

				_eventImageSprite.gameObject.SetActive( true );

				// A panel on the solo icon, with a sorting order above the animation's sort
				// offset.
				UIPanel panel = _soloIcon.gameObject.AddComponent<UIPanel>();
				panel.sortingOrder = CARAVAN_SOLOICON_SORT_ORDER;

				WorkCaravanUserData.CaravanUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.caravanUserData.caravanUserData;
				_caravanBonusType = (int)userData.bonusMusicType;
			}
			else if (_liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				// ジャケットの切り替えアニメーションを生成＆取得
				GameObject effectObj = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( ANIME_TOUR_JACKET_TEXT, true ) ) as GameObject;
				_tourImagePlayer = effectObj.GetComponent<MelvefenPlayer>();
				
				if( _tourImagePlayer == null )
				{
					_tourImagePlayer = effectObj.AddComponent<MelvefenPlayer>();
					_tourImagePlayer.isOneShot = false;
				}
				_tourImagePlayer.Init( "MOT_root" );
				_tourImagePlayer.sortOffset = ANIME_CARAVAN_SORT_ORDER;

				GameObjectUtility.SetTransformParent( effectObj, _eventImageSprite.transform );
				
				// Frame sprite switches to the Tour atlas so the "_3" tour frame names resolve;
				// unlike the Caravan ribbon, no null check is made.
				UIAtlas atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Tour/Tour");
				_frameSprite.atlas		= atlas;

				_eventImageSprite.transform.localPosition = TOUR_ANIME_POSITION;
				_eventImageSprite.gameObject.SetActive( true );

				UIPanel panel = _soloIcon.gameObject.AddComponent<UIPanel>();
				panel.sortingOrder = CARAVAN_SOLOICON_SORT_ORDER;

				WorkTourUserData.TourUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
				// Live IDs that get the trend animation for the current tour event.
				_trendLiveList = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourTrendLive.GetTrendList((int)userData.eventId);

				_musicNumObjParent.SetActive(true);
			}
		}

		// このオブジェクトのSetLiveDetailDataが呼ばれないようにする
		public void NotSetLiveDetailData()
		{
			_isSetLiveData = false;
		}

		// Defaultに状態を戻す
		public void ResetFadeState()
		{
			_status = eStatus.None;
		}

		// フェードアウト
		public void PlayFadeOut( bool isNonDataToNonData = false )
		{
			// Starting from the current alpha lets an interrupted fade-in turn around without a
			// jump, e.g. at alpha 0.6 the tween runs 0.6 to 0. A true isNonDataToNonData skips the
			// event animation's fade-out.
			if( _status == eStatus.FadeOut ) { return; }
			_status = eStatus.FadeOut;
			_tweenAlpha.from	 = _widget.color.a;
			_tweenAlpha.PlayForward();

			if( ! isNonDataToNonData )
			{
				if( _caravanImagePlayer != null )
				{
					_caravanImagePlayer.Play( ANIME_FADE_OUT_NAME );
				}
				else if( _tourImagePlayer != null )
				{
					_tourImagePlayer.Play( ANIME_FADE_OUT_NAME );
				}
			}
		}

		// フェードイン
		public void PlayFadeIn()
		{
			if( _status == eStatus.FadeIn ) { return; }
			// Resetting from to 1 undoes the lower start PlayFadeOut may have set, so PlayReverse
			// always ends fully opaque.
			_tweenAlpha.from = 1.0f;
			_status = eStatus.FadeIn;
			_tweenAlpha.PlayReverse();

			if( _caravanImagePlayer != null )
			{
				_caravanImagePlayer.Play( ANIME_FADE_IN_NAME );
			}
			else if( _tourImagePlayer != null )
			{
				_tourImagePlayer.Play( ANIME_FADE_IN_NAME );
			}
		}

		// フェードインアニメーションが途中なのに動いている状態を強制停止する
		public void ForceFinishFadeIn()
		{
			// Alpha stays wherever the tween stopped, and _status remains FadeIn.
			_tweenAlpha.enabled = false;
		}
		
		// フレームにライブ詳細の情報を貼り付ける
		public void SetLiveDetailData( WorkLiveDetailData.LiveDetailData liveDetailData )
		{
			// Stored first so SetTourMusicNumSprite, called just below for Tour, sees the new
			// data.
			_nowLiveDatailData = liveDetailData;

			WorkLiveData.LiveData liveData;
			if (_liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				liveData = WorkDataUtil.GetTourLiveData(liveDetailData.GetLiveDataId());
				SetTourMusicNumSprite();
			}
			else
			{
				liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[liveDetailData.GetLiveDataId()];
			}
			
			Vector3 soloPos = NORMAL_SOLO_POSITION;
			bool isMasterPlus = false;
			// For difficulty type 5, NORMAL event lives always count as master plus; other lives
			// do only when the LiveSelect atlas holds the master plus frame.
			if (liveDetailData != null && liveDetailData.GetDifficultyType() == 5 )
			{
				if( liveData.GetEventType() == (int)MasterLiveData.EventType.NORMAL )
				{
					isMasterPlus = true;
				}
				else
				{
					UIAtlas atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Scene/LiveSelect/LiveSelect");
					// 画像が登録されているかどうかで判定する.
					if( atlas.GetSprite( JACKET_FRAME_MASTER_PLUS_NAME ) != null )
					{
						isMasterPlus = true;
					}
				}
			}

			// Frame choice order is Tour, master plus, Pinya request, then normal, e.g. a Tour
			// live never gets a master plus frame. Frames without PRP text move the solo icon to
			// MV_SOLO_POSITION.
			if (_liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				_jacketTypeIconSprite.gameObject.SetActive( true );
				NGUISurpport.ChangeSprite( _frameSprite, string.Format( JACKET_FRAME_TOUR_NAME, (int)liveData.GetType() ), true );
				NGUISurpport.ChangeSprite( _jacketTypeIconSprite, string.Format( JACKET_FRAME_TYPE_IMAGE_NAME, (int)liveData.GetType() ), true );
				_prpText.gameObject.SetActive( false );
			}
			else if( isMasterPlus )
			{
				_jacketTypeIconSprite.gameObject.SetActive( true );
				if( liveData.GetPrpFlag() == (int)MasterLiveData.PrpFlag.USABLE )
				{
					NGUISurpport.ChangeSprite( _frameSprite, JACKET_FRAME_MASTER_PLUS_NAME, true );
					NGUISurpport.ChangeSprite( _jacketTypeIconSprite, string.Format( JACKET_FRAME_TYPE_IMAGE_NAME, (int)liveData.GetType() ), true );
					_prpText.gameObject.SetActive( true );
					_prpText.text = liveDetailData.prp.ToString();
				}
				else
				{
					NGUISurpport.ChangeSprite( _frameSprite, JACKET_FRAME_MASTER_PLUS_NOT_PRP_NAME, true );
					NGUISurpport.ChangeSprite( _jacketTypeIconSprite, string.Format( JACKET_FRAME_TYPE_IMAGE_NAME, (int)liveData.GetType() ), true );
					_prpText.gameObject.SetActive( false );
					soloPos = MV_SOLO_POSITION;
				}
			}
			// SIF2 ピーニャ依頼ライブのフレームを表示する対応
			else if( LiveUtils.IsPinyaRequestLiveId( liveData.GetId() ) )
			{
				NGUISurpport.ChangeSprite( _frameSprite, JACKET_FRAME_NAME_PINYA_REQUEST, true );
				_jacketTypeIconSprite.gameObject.SetActive( false );
				_prpText.gameObject.SetActive( false );
			}
			else
			{
				_jacketTypeIconSprite.gameObject.SetActive( false );
				if( liveData.GetPrpFlag() == (int)MasterLiveData.PrpFlag.USABLE )
				{
					NGUISurpport.ChangeSprite( _frameSprite, string.Format( JACKET_FRAME_NAME, (int)liveData.GetType() ), true );
					_prpText.gameObject.SetActive( true );
					_prpText.text = liveDetailData.prp.ToString();
				}
				else
				{
					NGUISurpport.ChangeSprite( _frameSprite, string.Format( JACKET_FRAME_NOT_PRP_NAME, (int)liveData.GetType() ), true );
					_prpText.gameObject.SetActive( false );
					soloPos = MV_SOLO_POSITION;
				}
			}
			
			// イベント時のリボンを設定
			bool isEventText = false;
			// In a Caravan event, the ribbon hides only for a NORMAL live at difficulty type 5
			// when the first open Caravan event does not enable master plus. The text animation
			// shows when the bonus type matches the live's type or is ALL and the ribbon is shown;
			// otherwise it moves off-screen.
			if( SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() == LiveSelectSceneManager.eEventStatus.Caravan )
			{
				ObscuredInt type = liveData.GetType();
				bool isShowMaster = true;
				// 通常のマスターライブだったらMasterPLS対象外なのでリボンを変更する
				if( liveData.GetEventType() == (int)MasterLiveData.EventType.NORMAL && liveDetailData.GetDifficultyType() == 5 )
				{
					List<int> openEvemtList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventIdTypeList( EventDefine.eEventType.Caravan );
					
					if( openEvemtList != null && openEvemtList.Count > 0 )
					{
						int eventId = openEvemtList[0];
						MasterEventData.EventData eventData =  SingletonMonoBehaviour<MasterDataManager>.instance.masterEventData.Get( eventId );
						if(eventData != null)
						{
							isShowMaster = (eventData.masterPlusSupport == (int)MasterEventData.Support.ENABLE);
						}
					}
				}

				if(  isShowMaster )
				{
					_eventRibbonSprite.gameObject.SetActive( true );
				}
				else
				{
					_eventRibbonSprite.gameObject.SetActive( false );
				}

				if( _caravanBonusType == type || _caravanBonusType == (int)Jacket.MusicType.ALL )
				{
					if( isShowMaster )
					{
						_eventImageSprite.transform.localPosition = _caravanImagePosition;
						isEventText = true;
					}
					else
					{
						// The animation is hidden by moving it off-screen (x = 9999) instead of
						// deactivating it, so its MelvefenPlayer keeps running and can respond to
						// the next fade calls.
						_eventImageSprite.transform.localPosition = CARAVAN_ANIME_OUT_POSITION;
					}
				}
				else
				{
					_eventImageSprite.transform.localPosition = CARAVAN_ANIME_OUT_POSITION;
				}
			}
			else if (_liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				// Tour lives on the trend list get the animation at its tour position; others have
				// it moved off-screen.
				if (_trendLiveList.Contains(liveData.GetId()))
				{
					_eventImageSprite.transform.localPosition = TOUR_ANIME_POSITION;
					isEventText = true;
				}
				else
				{
					_eventImageSprite.transform.localPosition = CARAVAN_ANIME_OUT_POSITION;
				}
			}
			else
			{
				// Outside events, ribbon and animation objects are deactivated rather than moved.
				_eventRibbonSprite.gameObject.SetActive( false );
				_eventImageSprite.gameObject.SetActive( false );
			}

			// The NEW icon hides once a live has been played, and always in Tour; Tour also hides
			// the three reward sprites, which still get sprite names below.
			if( liveDetailData.playNumber > 0 || _liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				_newIcon.gameObject.SetActive( false );

				// ツアーは星アイコンはExceedランクのみの為非表示
				if (_liveSelectType == LiveSelectJacketManager.eLiveSelectType.Tour)
				{
					_scoreTextSprite.gameObject.SetActive( false );
					_comboTextSprite.gameObject.SetActive( false );
					_clearNumberTextSprite.gameObject.SetActive( false );
				}
			}
			else
			{
				_newIcon.gameObject.SetActive( true );
			}

			// Each reward picks its sprite the same way: zero gives the no-reward trophy, any
			// other value is formatted into REWARD_SPRITE_NAME.
			int score = liveDetailData.maxScoreReward;
			if( score == 0 ) 
			{
				NGUISurpport.ChangeSprite( _scoreTextSprite, NONE_REWARD_SPRITE_NAME, true );
			} 
			else 
			{
				NGUISurpport.ChangeSprite( _scoreTextSprite, string.Format( REWARD_SPRITE_NAME, score ), true );
			}

			int combo = liveDetailData.maxComboReward;
			if( combo == 0 ) 
			{
				NGUISurpport.ChangeSprite( _comboTextSprite, NONE_REWARD_SPRITE_NAME, true );
			} else {
				NGUISurpport.ChangeSprite( _comboTextSprite, string.Format( REWARD_SPRITE_NAME, combo ), true );
			}

			int clearNumber = liveDetailData.maxClearNumberReward;
			if( clearNumber == 0 )
			{
				NGUISurpport.ChangeSprite( _clearNumberTextSprite, NONE_REWARD_SPRITE_NAME, true );
			}
			else
			{
				NGUISurpport.ChangeSprite( _clearNumberTextSprite, string.Format( REWARD_SPRITE_NAME, clearNumber ), true );
			}

			// Solo or ANOTHER icon is shown only when no event text is shown; solo wins over
			// ANOTHER, and ANOTHER's height follows the PRP flag.
			if( ! isEventText )
			{
				if (_soloLiveList.Contains(liveData.GetMusicId()))
				{
					_soloIcon.spriteName = SOLO_ICON_SPRITE_NAME;
					SetSoloIcon( true );
					_soloIcon.gameObject.transform.localPosition = soloPos;
				}
				else if( liveData.GetSoundType() == (int)Jacket.SoundType.ANOTHER )
				{
					_soloIcon.spriteName = ANOTHER_ICON_SPRITE_NAME;
					SetSoloIcon( true );
					if( liveData.GetPrpFlag() == (int)MasterLiveData.PrpFlag.USABLE )
					{
						_soloIcon.gameObject.transform.localPosition = NORMAL_ANOTHER_POSITION;
					}
					else
					{
						_soloIcon.gameObject.transform.localPosition = MV_ANOTHER_POSITION;
					}
				}
				else
				{
					SetSoloIcon( false );
				}
			}
			else
			{
				SetSoloIcon( false );
			}

			// 走行時間のあるジャケットとそうでないジャケットで表示非表示を切り替える。
			_parentObject.SetActive( true );

			// SIF2 ピーニャ依頼ライブの対応 
			// ピーニャ依頼ライブも表示非表示を変更
			if( LiveUtils.IsPinyaRequestLiveId( liveData.GetId() ) )
			{
				_newIcon.gameObject.SetActive( false );
				_parentObject.SetActive( false );
			}
		}

		// MVデータの情報を貼り付ける
		public void SetMVData( WorkLiveData.LiveData liveData )
		{
			// MV frame with icons at MV positions; the NEW icon, PRP text and type icon are left
			// as the previous data set them, and _parentObject is hidden.
			NGUISurpport.ChangeSprite( _frameSprite, MV_JACKET_FRAME_NAME, true );

			if (_soloLiveList.Contains(liveData.GetMusicId()))
			{
				_soloIcon.spriteName = SOLO_ICON_SPRITE_NAME;
				SetSoloIcon( true );
				_soloIcon.gameObject.transform.localPosition = MV_SOLO_POSITION;
			}
			else if( liveData.GetSoundType() == (int)Jacket.SoundType.ANOTHER )
			{
				_soloIcon.spriteName = ANOTHER_ICON_SPRITE_NAME;
				SetSoloIcon( true );
				_soloIcon.gameObject.transform.localPosition = MV_ANOTHER_POSITION; 
			}
			else
			{
				SetSoloIcon( false );
			}

			// In a Caravan event the ribbon is hidden and the animation moved off-screen.
			if( SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() == LiveSelectSceneManager.eEventStatus.Caravan )
			{
				_eventRibbonSprite.gameObject.SetActive( false );
				_eventImageSprite.transform.localPosition = CARAVAN_ANIME_OUT_POSITION;
			}
			_parentObject.SetActive( false );
		}

		// フェードアウトアニメーションを行ってからデータを張り付けます
		public void SetDataWithFadeAnime( WorkLiveDetailData.LiveDetailData liveDetailData )
		{
			 // The same delegate object is reused, so a second call during a running fade-out,
			 // where PlayFadeOut returns early, only replaces the value and the pending finish
			 // applies the latest data.
			 _finishInAnime.parameters[0].value = liveDetailData;
			_isSetLiveData = true;
			_tweenAlpha.SetOnFinished( _finishInAnime );
			
			PlayFadeOut( false );
		}

		// フェードアウトアニメーションを行ってからデータを張り付けます
		public void SetMVDataWithFadeAnime( WorkLiveData.LiveData liveData )
		{
			 // Same flow as SetDataWithFadeAnime, finishing through FinishMVInAnime.
			 _finishMVInAnime.parameters[0].value = liveData;
			_tweenAlpha.SetOnFinished( _finishMVInAnime );
			_isSetLiveData = true;
			
			PlayFadeOut( false );
		}

		/// <summary>
		/// Tour music numbers depend on whether the download ribbon is active, so they are
		/// refreshed here.
		/// </summary>
		public void SetDownloadRibbon(bool enable)
		{			
			_downloadRibbon.SetActive( enable );

			SetTourMusicNumSprite();
		}


		/// <summary>
		/// Finds each position in the current tour detail, taken from TempData, whose liveDetailId
		/// matches this frame's live, scanning from the last position down, and fills number slots
		/// in order. E.g. matches at positions 2 and 0 give slot 0 "ev_500_icon_06" and slot 1
		/// "ev_500_icon_04", and the remaining slots are hidden.
		/// </summary>
		public void SetTourMusicNumSprite()
		{
			if (_liveSelectType != LiveSelectJacketManager.eLiveSelectType.Tour)
			{
				return;
			}

			if (_nowLiveDatailData == null || _downloadRibbon.activeSelf)
			{
				//楽曲未ダウンロードの場合か、ライブ詳細データが無い場合は非表示
				_musicNumObjParent.SetActive(false);
				return ;
			}
			else
			{
				//楽曲ダウンロード済みなら曲番号を表示
				_musicNumObjParent.SetActive(true);
			}

			TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			//検索用のカウントを0にしておく
			int searchCount = 0;
			WorkTourLiveDetailData tourLiveDetail = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData;
			// An unknown tour detail ID returns with the number parent active and the slot sprites
			// unchanged.
			if (!tourLiveDetail.dictionary.ContainsKey(temp._tourDetailId))
			{
				return ;
			}

			WorkTourLiveDetailData.TourLiveDetailData data = tourLiveDetail.dictionary[temp._tourDetailId];

			for ( int i = data.GetLiveNum() - 1; i >= 0; i--)
			{
				if (!data.liveDictionary.ContainsKey(i))
				{
					continue;
				}
				WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData live = data.liveDictionary[i];

				if (live.liveDetailId == _nowLiveDatailData.GetId())
				{
					//TourLiveDetailDataにある楽曲と一致している場合
					//上記のi(ライブ順の配列順と同じ)をもとに画像をjacket枠に貼る
					_musicNumSpriteArray[searchCount].spriteName = MUSIC_NUM_SPRITE_NAME[i];
					//一度非アクティブにしてから再度アクティブにする
					_musicNumSpriteArray[searchCount].gameObject.SetActive(false);
					_musicNumSpriteArray[searchCount].gameObject.SetActive(true);
					
					//表示した枠の数を1つ進める
					searchCount++;
				}
			}

			//検索番号をSearchCountで指定し、配列分ループ
			for ( int j = searchCount; j < _musicNumSpriteArray.Length; j++)
			{
				//SearchCountの枠から.Lengthである余った枠をすべて非表示にする
				_musicNumSpriteArray[j].gameObject.SetActive(false);
			}
		}
		
		// SoloIconの表示を行う
		public void SetSoloIcon( bool enable )
		{
			// Only toggles visibility; callers set the sprite name and position.
			_soloIcon.gameObject.SetActive( enable );
		}
		
		/// <summary>
		/// Removing the callback first keeps the later fade-in finish of the same tween from
		/// reapplying data.
		/// </summary>
		private void FinishInAnime( WorkLiveDetailData.LiveDetailData liveDetailData )
		{
			_tweenAlpha.RemoveOnFinished( _finishInAnime );
			
			if( _isSetLiveData )
			{
				SetLiveDetailData( liveDetailData );
			}
			
			StartCoroutine( WaitFadeIn() );
		}
		
		/// <summary>
		/// MV counterpart of FinishInAnime, using the MV delegate and SetMVData.
		/// </summary>
		private void FinishMVInAnime( WorkLiveData.LiveData liveData )
		{
			_tweenAlpha.RemoveOnFinished( _finishMVInAnime );
			
			if( _isSetLiveData )
			{
				SetMVData( liveData );
			}
			
			StartCoroutine( WaitFadeIn() );
		}
		
		/// <summary>
		/// WaitForSeconds uses scaled time, so the pause before the fade-in follows Time.timeScale.
		/// </summary>
		private IEnumerator WaitFadeIn()
		{
			yield return new WaitForSeconds( FRAME_IN_WAIT_TIME );
			
			PlayFadeIn();
		}

	}
}
