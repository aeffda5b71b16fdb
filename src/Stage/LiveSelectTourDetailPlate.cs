/*
 * Tour detail panel. The left side shows one live's difficulty ribbon, type icon, name, summed
 * level and trend marker, and the right side shows a unit's total tour appeal and five card
 * thumbnails. Init must run first, because it captions the change buttons and builds the five card
 * icons that SetRightPanelData later fills. SetLeftPanelData caches the live and its detail, and
 * SetRightPanelData reads both caches for the appeal lookup. Button clicks go to whatever
 * EventDelegate the owner passes to the two SetCallBack methods.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	//--------------------------------------------------------------------------------
	/*!
	 *	@class LiveSelectTourDetailPlate
	 *	@brief ツアー詳細パネル
	 */
	public class LiveSelectTourDetailPlate : MonoBehaviour
	{
		//===== 定数定義 =====
		private const	string	PLAYABLE_FRAME_SPRITE			= "frame_part_04";					// 遊べる曲背景のスプライト名
		private const	string	NOT_PLAYABLE_FRAME_SPRITE	= "frame_part_03";					// 遊べない曲背景のスプライト名

		// 曲タイプアイコンのパス
		private const string MUSIC_ICON_PATH					= "icon_type_{0:00}";
		// 難易度リボンのパス
		private const string DIFFICULTY_RIBBON_PATH		= "icon_live_difficulty_{0:00}";
		/// <summary>
		/// The {0:00} formats above pad to two digits, so difficulty 3 gives
		/// icon_live_difficulty_03. MASTER_PLUS skips the format and always uses this fixed name.
		/// </summary>
		private const string MASTER_PLUS_RIBBON_PATH	= "icon_live_difficulty_06";
	
		private	const	StaticText.TextId	STATIC_TEXT_ATTENTION	= StaticText.TextId.LiveSelect0007;
		/// <summary>
		/// Ids in the EventTour string category for the captions of the music-change and
		/// unit-change buttons, read in Init.
		/// </summary>
		private const int MASTER_STRING_MUSIC = 177;
		private const int MASTER_STRING_UNIT = 181;

		//--------------------------------------------------------------------------------
		// delegate宣言
		public delegate void CallbackChangeMusicFunc();


		public CallbackChangeMusicFunc				CallbackChangeMusic;
		int															_index;

		//===== SerializeField =====
		[SerializeField] StageButton2D	_musicChangeButton;
		[SerializeField] StageButton2D	_unitChangeButton;
		[SerializeField] UITexture			_jacketTexture;
		[SerializeField] UISprite				_difficultyRibbon;
		[SerializeField] UILabel				_musicNameText;
		[SerializeField] UILabel				_musicLevelText;
		[SerializeField] UISprite				_musicTypeIcon;
		[SerializeField] GameObject[]		_cardFrameObject;
		[SerializeField] UILabel				_totalAppealText;
		[SerializeField] GameObject			_cardIconObject;
		[SerializeField] UISprite				_trendSprite;
		[SerializeField] UILabel				_musicChangeText;
		[SerializeField] UILabel        _unitChangeText;
		[SerializeField] GameObject     _RightLineObject;

		MasterLiveData.LiveData					_masterLiveData;									// 表示用ライブデータ
		MasterLiveDetail.LiveDetail			_masterLiveDetailData;						// 表示用ライブ難易度詳細データ
		int															_selectIndex;											// 選択中のindex

		LiveCharacterParam[]						_characterParams	= new LiveCharacterParam[5];
		/// <summary>
		/// Holds the icons that Init creates, in frame order, so entry i sits under
		/// _cardFrameObject[i] and SetRightPanelData addresses each slot by that position.
		/// </summary>
		private List<GameObject>				_cardIconObjecttList = new List<GameObject>();

		public int  		index		{ get{ return _index; }				set{ _index = value; } }
		public int			selectIndex	{ get{ return _selectIndex; }	set{ _selectIndex = value; } }

		//--------------------------------------------------------------------------------
		/*!
		 *	@brief  初期化
		 */ 
		public void Init()
		{
			MasterString mstr = MasterDataManager.instance.masterString;
			_musicChangeText.text = mstr.GetText( MasterString.eCategory.EventTour, MASTER_STRING_MUSIC );
			_unitChangeText.text = mstr.GetText( MasterString.eCategory.EventTour, MASTER_STRING_UNIT );

			_index = 0;
			gameObject.transform.localScale = Vector3.one;
			
			//  カードアイコンの作成(５つ)
			for( int i = 0; i < 5; ++i )
			{
				_characterParams[ i ] = new LiveCharacterParam();
			}

			// Needs at least five entries in _cardFrameObject. Each icon is a copy of the
			// _cardIconObject template with every part hidden. Running Init again appends five
			// more icons, but SetRightPanelData only touches entries 0 to 4.
			for( int i = 0; i < 5; ++i )
			{
				GameObject iconObj = NGUITools.AddChild( _cardFrameObject[ i ], _cardIconObject );
				_cardIconObjecttList.Add( iconObj );
				CardIcon iconScript = iconObj.GetComponent<CardIcon>();
				iconScript.SetActiveAll( false );
				iconScript.SetCardFrame( 1 );				// カードフレームはランダムを表示したままとする
			}
		}//public void Init()

		//--------------------------------------------------------------------------------
		/*!
		 *	@brief  コールバックファンクション設定（曲ボタン）
		 *	@param	callBackDelegate	コールバック
		 */
		public void SetCallBackMusicChangeFunc( EventDelegate callBackDelegate )
		{
			_musicChangeButton.onClick.Add( callBackDelegate );
		}//public void SetCallBackMusicChangeFunc( EventDelegate callBackDelegate )
		
		//--------------------------------------------------------------------------------
		/*!
		 *	@brief  コールバックファンクション設定（ユニットボタン）
		 *	@param	callBackDelegate	コールバック
		 */
		public void SetCallBackUnitChangePlateFunc( EventDelegate callBackDelegate )
		{
			_unitChangeButton.onClick.Add( callBackDelegate );			// ユニット変更用コールバック
		}//public void SetCallBackUnitChangePlateFunc( EventDelegate callBackDelegate )

		//--------------------------------------------------------------------------------
		/*!
		 *	@brief	ジャケットデータ設定
		 */
		public void SetJacketData( Texture2D texture )
		{
			_jacketTexture.mainTexture = texture;
		}// public void SetJacketData( Texture2D texture )

		//--------------------------------------------------------------------------------
		/*!
		 *	@brief	左側パネルデータ設定
		 */
		public void SetLeftPanelData(MasterLiveDetail.LiveDetail liveDetailData, bool trendFlag )
		{
			_masterLiveDetailData = liveDetailData;

			var masterDataManager = MasterDataManager.instance;

			// The live is found through the detail's liveDataId and the music through the live's
			// musicDataId; the live is cached for SetRightPanelData.
			var liveData	= masterDataManager.masterLiveData.Get( (int)liveDetailData.liveDataId );
			_masterLiveData  = liveData;
			var music		= masterDataManager.masterMusicData.dictionary[ (int)liveData.musicDataId ];
			// The displayed level is the sum of the three detail levels; for example, vocal 10,
			// dance 12 and visual 8 show as 30.
			var totalLv	= (int)liveDetailData.levelVocal + (int)liveDetailData.levelDance + (int)liveDetailData.levelVisual;
			// 難易度設定
			if( (int)liveDetailData.difficultyType == (int)LiveDifficultyType.MASTER_PLUS )
			{
				NGUISurpport.ChangeSprite( _difficultyRibbon, MASTER_PLUS_RIBBON_PATH, true );
			}
			else
			{
				NGUISurpport.ChangeSprite( _difficultyRibbon, string.Format(DIFFICULTY_RIBBON_PATH, (int)liveDetailData.difficultyType ), true );
			}
			// The type icon uses the same two-digit padding, so live type 2 loads icon_type_02.
			// The live type also selects the name format in LiveDefine.MUSIC_NAME_STR.
			NGUISurpport.ChangeSprite( _musicTypeIcon,	string.Format(MUSIC_ICON_PATH, (int)liveData.type ),	true );
			_musicNameText.text	= string.Format( LiveDefine.MUSIC_NAME_STR[ (int)liveData.type ], music.GetMusicName() );
			_musicLevelText.text = totalLv.ToString();

			if( trendFlag )
			{ _trendSprite.gameObject.SetActive( true ); }
			else
			{ _trendSprite.gameObject.SetActive( false ); }

		}// public void SetLeftPanelData(MasterLiveDetail.LiveDetail liveDetailData, bool trendFlag )

		//--------------------------------------------------------------------------------
		/*!
		 *	@brief	右側パネルデータ設定
		 */
		public void SetRightPanelData( int unitNum )
		{
			var workDataManager = WorkDataManager.instance;
			_totalAppealText.gameObject.SetActive( true );
			_RightLineObject.SetActive( true );
			// アピール値
			int liveType = 0;
			int liveDataId = 0;
			// If SetLeftPanelData has not run, both caches are null and the appeal lookup gets 0
			// for the live type and 0 for the detail id.
			if( _masterLiveData != null )
			{
				liveType = (int)_masterLiveData.type;
			}
			if( _masterLiveDetailData != null )
			{
				liveDataId = (int)_masterLiveDetailData.id;
			}
			// Appeal is requested as the Tour event's Total parameter for this unit and converted
			// to int for display.
			int totalAppeal = (int)WorkDataUtil.GetBasicParameter( unitNum, liveType, liveDataId, EventDefine.eEventType.Tour, EventDefine.eEventParameterType.Total );
			_totalAppealText.text = "" + totalAppeal;

			// カードアイコン
			WorkUnitData workUnitData = workDataManager.unitData;
			WorkCardData workCardData = workDataManager.cardData;
			// If the unit id is not in the work unit data, the thumbnails are left untouched and
			// keep whatever they showed before.
			if( workUnitData.dictionary.ContainsKey( unitNum ) )
			{
				WorkUnitData.UnitData unitData = workUnitData.dictionary[ unitNum ];
				for( int i = 0; i < 5; ++i )
				{
					// Empty slots and unknown serials have their texture cleared.
					if( workCardData.ContainsSerialId( (int)unitData.GetUnitSerial( i ) ) )
					{
						WorkCardData.CardData cardDat = workCardData.GetCardDataWithSerial( (int)unitData.GetUnitSerial( i ) );
						// The card id fills both six-digit fields, so card 1234 loads
						// Card/001234/card/card_001234_s.
						Texture2D tex = ResourcesManager.instance.LoadObject<Texture2D>( string.Format("Card/{0:000000}/card/card_{0:000000}_s", cardDat.GetCardId() ), true, false );
						// If loading returns null, the slot keeps its previous texture, unlike the
						// unknown-serial branch below, which clears it.
						if( tex != null )
						{
							CardIcon iconScript = _cardIconObjecttList[ i ].GetComponent<CardIcon>();
							iconScript.SetTexture( tex );
						}
					}
					else
					{
						_cardIconObjecttList[ i ].GetComponent<CardIcon>().SetTexture( null );
					}
				}
			}
		}// public void SetRightPanelData( int unitNum )
	}
}
