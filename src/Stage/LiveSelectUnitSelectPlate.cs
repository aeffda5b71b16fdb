/*
 * One plate in the unit selection popup. It shows a unit's five card icons with attribute bonus
 * marks, its bonus-adjusted total appeal, HP and leader skill text, and on Tour screens the
 * numbers of the songs the unit is assigned to. Init must be called first with the owning popup,
 * because it builds the icons that SetData fills and stores the parent used by the press and
 * select handlers. SetData builds the display from work data for one unit id and remembers that id
 * for those handlers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	// ユニット編成選択プレート
	public class LiveSelectUnitSelectPlate : MonoBehaviour
	{
		private const int   CARD_TEXTURE_DEPTH	= 200;
		private const int   MV_ADJUST_POSITION_Y = -10;

		private const string TYPE_BONUS_ICON_NAME		= "icon_live_type_{0:D2}";
		private const string CARD_FRAME_NAME_NORMAL = "frame_card_xs";
		private const string CARD_FRAME_NAME_MV			= "frame_card_s";
		
		[SerializeField]	GameObject	_cardIconPrefab;					// カードアイコンのプレハブ
		[SerializeField]	GameObject	_cardIconRoot;
		[SerializeField]	GameObject[]	_cardIconObjects;					// カードアイコンの表示場所
		[SerializeField]  UISprite[]  _appealBonusIcon;
		[SerializeField]  UILabel   _unitNameLabel;
		[SerializeField]  GameObject  _hpRootObject;
		[SerializeField]  UILabel   _hpLabel;
		[SerializeField]  GameObject  _appealRootObject;
		[SerializeField]  UILabel   _totalAppealLabel;
		[SerializeField]  GameObject  _skillRootObject;
		[SerializeField]  UILabel   _leaderSkillLabel;
		[SerializeField]	GameObject	_notMemberFull;
		[SerializeField]	UISprite[]	_musicNumSprites;
		[SerializeField]  StageButton2D _selectButton;					// 選択ボタン

		LiveSelectUnitSelectPopup	_parentPopup;
		CardIcon[]									_cardIcons = new CardIcon[5];
		/// <summary>
		/// Indexed by a live's position within the tour, not by sprite slot, so position 0 always
		/// uses the first name.
		/// </summary>
		private readonly string[]		MUSIC_NUM_SPRITE_NAME = new string[]
		{
			"ev_500_icon_04",
			"ev_500_icon_05",
			"ev_500_icon_06",
		};
		LiveUnitParam						_unitParam = new LiveUnitParam();
		List<int>								_unitSerialList = new List<int>();
		/// <summary>
		/// Unit shown by the plate. It is 1 until the first SetData, and the card and select
		/// handlers read it at press time.
		/// </summary>
		int											_unitId = 1;

		private enum eCardSize
		{
			Normal,				// ノーマルサイズのカード
			MV,						// MVサイズのカード
		}

		// 初期化処理
		public void Init( LiveSelectUnitSelectPopup parent_popup )
		{
			_parentPopup = parent_popup;

			CreateCardIcon();
		}

		private void CreateCardIcon()
		{
			for( int i = 0; i < _cardIcons.Length; ++i )
			{
				GameObject obj = NGUITools.AddChild( _cardIconObjects[ i ], _cardIconPrefab );
				obj.transform.localPosition = Vector3.zero;
				_cardIcons[ i ] = obj.GetComponent<CardIcon>();
				_cardIcons[ i ].SetActiveAll( false );
				// Only slot 0 auto-blinks and gets ActiveStarRankIcon, but the HideStarRankIcon
				// that follows runs for every slot, slot 0 included.
				if( i == 0 )
				{
					_cardIcons[ i ].isAutoBlink = true;
					_cardIcons[ i ].ActiveStarRankIcon();
				}
				else
				{
					_cardIcons[ i ].isAutoBlink = false;
				}
				// ランク演出非表示に設定
				_cardIcons[ i ].HideStarRankIcon();
				// シリアルIDをここで入れておくと詳細確認時にカードシリアルで検索ができる
				_cardIcons[ i ].serialId = 1;
				_cardIcons[ i ].cardIndex = i;

				// テクスチャーのデフォルト深度を設定
				_cardIcons[ i ].SetTextureDepth( CARD_TEXTURE_DEPTH );

				// 押されたときのアクションを設定
				_cardIcons[ i ].CallbackOnPress = ( ( int index, int serialId )=>
						{
						// The handler reads _unitId at press time, so it follows the most recent
						// SetData. It ignores its serialId argument, looks the card up from the
						// unit's slot, and opens card info only when that slot holds a nonzero
						// serial.
						WorkUnitData.UnitData unit_data = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[ _unitId ];
						if( (int)unit_data.GetUnitSerial(index) != 0 )
						{
						_parentPopup.popupManager.OpenCardInfoPopup( SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( (int)unit_data.GetUnitSerial( index ) ), false, true, false );
						}
						});
			}
		}

		// ユニット選択プレートの表示設定
		public void SetData( int unit_id, System.Collections.Generic.Dictionary<int,Texture2D> card_icon_textures, LiveSelectParty.eLiveStatus live_status, WorkLiveData.LiveData live_data )
		{
			var workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			var unit_data = workDataManager.unitData.dictionary[ unit_id ];

			// ボーナス設定用に曲のタイプを受け取る
			int liveType = 0;
			bool normalAppealBonusFlag = false;
			// Medley takes its bonus type from TempData. Mv hides the status sections, shifts the
			// layout and leaves liveType at 0. Any other status uses the live's own type, and a
			// NORMAL live marks every card for a bonus icon.
			switch( live_status )
			{
				case LiveSelectParty.eLiveStatus.Medley:
					liveType = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyType;
					break;
				case LiveSelectParty.eLiveStatus.Mv:
					SetActiveStatusObjects( false );
					AdjustPositionMV();
					break;
				default:
					liveType = (int)live_data.GetType();
					if( liveType == (int)MasterLiveData.Type.NORMAL )
					{
						normalAppealBonusFlag = true;
					}
					break;
			}

			// そのユニットの編成が不完全でないか、完全かのフラグ
			bool fullFlag = true;

			for( int i = 0; i < 5; ++i )
			{
				var serial = (int)unit_data.GetUnitSerial( i );
				var card_data = workDataManager.cardData.GetCardDataWithSerial( serial );

				// Serial 0 is an empty slot: it clears the full flag and shows the texture stored
				// under key 0 of card_icon_textures, so that dictionary needs a 0 entry as well as
				// one per card id in the unit.
				if( serial == 0 )
				{
					fullFlag = false;
					_cardIcons[ i ].HideStarRankIcon();
					_cardIcons[ i ].SetTexture( card_icon_textures[ 0 ] );
					_appealBonusIcon[ i ].gameObject.SetActive( false );
				}
				else
				{
					// カードアイコン
					_cardIcons[ i ].SetTexture( card_icon_textures[ (int)card_data.GetCardId() ] );

					// カードランク設定
					if( i == 0 )
					{
						_cardIcons[ i ].SetStarRank( card_data, CardIcon.eCardFrameSize.SIZE_XS );
					}

					// アピールボーナス
					if( (int)card_data.GetAttribute() == liveType
					 || normalAppealBonusFlag )
					{
						_appealBonusIcon[ i ].gameObject.SetActive( true );
						// The icon shows the card's own attribute; for example, attribute 2 loads
						// icon_live_type_02. It appears when that attribute equals liveType, or on
						// every filled slot when the live is NORMAL.
						NGUISurpport.ChangeSprite( _appealBonusIcon[ i ], string.Format( TYPE_BONUS_ICON_NAME, (int)card_data.GetAttribute() ), true );
					}
					// そうでない場合は
					else
					{
						_appealBonusIcon[ i ].gameObject.SetActive( false );
					}
				}
			}

			// メンバーフルの表示設定
			SetActiveNotMemberFull( !fullFlag );

			// ユニット名設定
			SetUnitName( (string)unit_data.unitName );

			// 編成情報作成
			_unitSerialList.Clear();
			// The five serials, zeros included, go to CalcTotalUnitParamWithBonus along with
			// liveType cast to an attribute type; the HP and appeal shown next come from the
			// filled _unitParam.
			for( int i = 0; i < 5; ++i )
			{
				_unitSerialList.Add( (int)unit_data.GetUnitSerial( i ) );
			}
			// ボーナスありの合計アピール値計算
			WorkDataUtil.CalcTotalUnitParamWithBonus( ref _unitParam, _unitSerialList, unit_id, live_status, (GameDefine.eAttributeType)liveType );

			// アピール値設定
			SetTotalAppeal( _unitParam.totalAppeal );

			// HP設定
			SetHp( _unitParam.hp );

			// リーダースキル設定
			var leader_serial = (int)unit_data.GetUnitSerial( 0 );
			var card = workDataManager.cardData.GetCardDataWithSerial( leader_serial );
			// !fullFlag is tested first, so when any slot is empty the leader's card data is never
			// dereferenced and the fixed static text is shown instead.
			if( !fullFlag || card.leaderSkillData == null )
			{
				SetLeaderSkill( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Idle0064 ) );
			}
			else
			{
				SetLeaderSkill( (string)card.leaderSkillData.GetExplain() );
			}

			// ツアー用の曲番号スプライト
			SetMusicNumSprite( unit_id, live_status );

			_unitId = unit_id;

			// Turning the object off and on runs OnDisable and OnEnable on its components if it
			// was already active, and leaves it active either way.
			this.gameObject.SetActive( false );
			this.gameObject.SetActive( true );
		}

		private void SetMusicNumSprite( int unit_id, LiveSelectParty.eLiveStatus live_status )
		{
			if( live_status != LiveSelectParty.eLiveStatus.Tour )
			{
				return;
			}

			for( int i = 0; i < _musicNumSprites.Length; ++i )
			{
				if( _musicNumSprites[ i ] == null )
				{
					continue;
				}
				_musicNumSprites[ i ].gameObject.SetActive( false );
			}

			var temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			var work = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData;

			if( !work.dictionary.ContainsKey( (int)temp._tourDetailId ) )
			{
				return;
			}
			var workTourLiveDetailData = work.dictionary[ (int)temp._tourDetailId ];

			int sprite_index = 0;
			// Lives are scanned in position order, and each one that uses this unit fills the next
			// free sprite. For example, a unit used for lives 0 and 2 shows the first and third
			// names in sprites 0 and 1, and the loop below hides the rest.
			for( int i = 0; i < (int)workTourLiveDetailData.GetLiveNum(); ++i )
			{
				if( !workTourLiveDetailData.liveDictionary.ContainsKey( i ) )
				{
					continue;
				}
				var workLiveMusicUnitData = workTourLiveDetailData.liveDictionary[ i ];

				if( (int)workLiveMusicUnitData.unitId == unit_id )
				{
					_musicNumSprites[ sprite_index ].spriteName = MUSIC_NUM_SPRITE_NAME[ i ];
					_musicNumSprites[ sprite_index ].gameObject.SetActive( false );
					_musicNumSprites[ sprite_index ].gameObject.SetActive( true );

					++sprite_index;
				}
			}

			for( int i = sprite_index; i < _musicNumSprites.Length; ++i )
			{
				_musicNumSprites[ i ].gameObject.SetActive( false );
			}
		}

		// ユニット名ラベルにテキストを設定
		public void SetUnitName( string unitName )
		{
			_unitNameLabel.text = unitName;
		}

		// HPラベルにテキストを設定
		public void SetHp( int hp )
		{
			_hpLabel.text = "" + hp;
		}

		// アピール値ラベルにテキストを設定
		public void SetTotalAppeal( int totalAppeal )
		{
			_totalAppealLabel.text = "" + totalAppeal;
		}

		// リーダースキルラベルにテキストを設定
		public void SetLeaderSkill( string skillText )
		{
			_leaderSkillLabel.text = skillText;
		}

		// メンバーフルの表示状態を設定
		public void SetActiveNotMemberFull( bool isActive )
		{
			_notMemberFull.SetActive( isActive );
		}

		// 選択ボタンが押されたときの処理(ボタンのイベントに設定)
		public void OnClickSelectButton()
		{
			// Passes the unit id from the latest SetData, or 1 if SetData has not run, to the
			// popup manager.
			_parentPopup.popupManager.DecideUnit( _unitId );
		}

		// MVでは表示しない要素の表示・非表示
		private void SetActiveStatusObjects( bool is_active )
		{
			_hpRootObject.SetActive( is_active );
			_appealRootObject.SetActive( is_active );
			_skillRootObject.SetActive( is_active );
			for( int i = 0; i < _appealBonusIcon.Length; ++i )
			{
				if( _appealBonusIcon[ i ] == null )
				{
					continue;
				}
				_appealBonusIcon[ i ].gameObject.SetActive( is_active );
			}
		}

		/// <summary>
		/// Only y changes; the card root and the select button keep their x and z values.
		/// </summary>
		private void AdjustPositionMV()
		{
			var tmp = _cardIconRoot.transform.localPosition;
			tmp.y = MV_ADJUST_POSITION_Y;
			_cardIconRoot.transform.localPosition = tmp;

			tmp = _selectButton.transform.localPosition;
			tmp.y = MV_ADJUST_POSITION_Y;
			_selectButton.transform.localPosition = tmp;
		}
	}
}
