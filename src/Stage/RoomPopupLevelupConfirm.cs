/*
 * Builds the popup that confirms a room item's level-up and sizes it to fit. Init caches the
 * master and work data managers and sets the title. Reset then fills the thumbnail, the level
 * labels, the item name, the build time, the money, the effect lines and the condition text.
 * SetUseMoney chooses _type from the player's money and rank, and SetItemEffectDesc uses that
 * _type to pick its row of _adjValue, so it must run after SetUseMoney. Both methods write
 * _popupHeight and the container position, and the later call wins. Callers read type and
 * popupHeight afterwards to lay out the popup.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupLevelupConfirm : MonoBehaviour {
		/// <summary>
		/// NORMAL and WARNING double as indexes into _adjValue, which has exactly two rows, so MAX
		/// is not a valid index.
		/// </summary>
		public enum eType {
			NORMAL,
			WARNING, 	//!< 警告あり
			MAX,
		}

		/// <summary>
		/// This is the shape of the local routine that fills one column of up to three effect
		/// labels and their rule lines for a given level, recording each line's format and value in
		/// the two string arrays.
		/// </summary>
		public delegate void delSetDesc(int level, UILabel[] label, UISprite[] line, string[] strBases, string[] strValues);

		private const string THUMBNAIL_NAME = "{0:000000}_{1}";

		private const StaticText.TextId	LEVELUP_TEXT				= StaticText.TextId.Room0014;					//!< 置物のレベルup
		private const StaticText.TextId	WARNING_TEXT_MONEY			= StaticText.TextId.Room0103;					//!< 所持金が足りません
		private const StaticText.TextId	WARNING_TEXT_RANK			= StaticText.TextId.Room0110;					//!< ランクが足りません
		private const StaticText.TextId	WARNING_TEXT_RANK_MONEY		= StaticText.TextId.Room0111;					//!< ランクも所持金も足りません
		private const StaticText.TextId	CONDITION_TEXT				= StaticText.TextId.Room0112;					//!< 建築に必要なランク
		
		private const string TEXT_MONEY = "{0}";
	
		private const int	MAX_EFFECT_COUNT	= 3;		//!< 効果表示最大数
		
		private const float	AFTER_DESC_POS_Y	= -113f; //!< アップ後効果UI開始Y座標
		private const float	LINE_HEIGHT			= 35f;	 //!< 罫線UI 高さ

		private MasterDataManager		_masterDataManager;
		private WorkDataManager			_workDataManager;
		private int						_roomItemId;
		private int						_roomItemLevel;
		private eType					_type;

		/// <summary>
		/// This is first set from _adjValue in SetUseMoney, then overwritten in SetItemEffectDesc
		/// with the extra height that the effect lines need.
		/// </summary>
		private float					_popupHeight;

		[SerializeField] private UIWidget	_wgtContainer;			
		[SerializeField] private UILabel	_labelBeforeMoney;
		[SerializeField] private UILabel	_labelAfterMoney;
		[SerializeField] private UILabel	_labelTime;
		[SerializeField] private UILabel	_labelSubText;	
		[SerializeField] private GameObject	_warning;
		[SerializeField] private UILabel	_warningLabel;
		[SerializeField] private UILabel	_labelTitle;
		[SerializeField] private GameObject	_objAfterEffectDesc;			//!< アップ後の効果表記Object
		[SerializeField] private UILabel[]	_lbBeforeEffect;				//!< アップ前の効果表該当UILabel
		[SerializeField] private UISprite[]	_sprBeforeLine;					//!< アップ前の罫線UISprite
		[SerializeField] private UILabel[]	_lbAfterEffect;					//!< アップ後の効果表該当UILabel
		[SerializeField] private UISprite[]	_sprAfterLine;					//!< アップ後の罫線UISprite
		[SerializeField] private UITexture	_thumbnailTex;
		[SerializeField] private UILabel	_levelupCondition;				//!< レベルアップ条件
		[SerializeField] private UILabel	_levelupBefore;					//!< レベルアップ前
		[SerializeField] private UILabel	_levelupAfter;					//!< レベルアップ後

		private class AdjustValue
		{
			public float popup_height	{ get; set; }
			public float widget_offset_y{ get; set; }
			public float warning_offset_y{ get; set; }
			
		}

		/// <summary>
		/// These are layout rows indexed by _type: row 0 is for no warning and row 1 for a shown
		/// warning. SetItemEffectDesc rewrites warning_offset_y in place, so a changed value stays
		/// in effect for later Resets.
		/// </summary>
		private readonly AdjustValue[] _adjValue = new AdjustValue[]
		{
			new AdjustValue{
					popup_height	= 450,
					widget_offset_y = 250,
					warning_offset_y= -170,
			},
			new AdjustValue{
					popup_height	= 490,
					widget_offset_y = 270,
					warning_offset_y= -245,
			},
		};

		public eType type{ get{ return _type; } }
		public float popupHeight { get{ return _popupHeight; } }

		//! 初期化設定
		/*!
		\return void
		*/
		public void Init()
		{
			_masterDataManager = MasterDataManager.instance;
			_workDataManager = WorkDataManager.instance;
			
			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0056);
		}
		
		/// <summary>
		/// 値を更新
		/// </summary>
		/// <param name="roomItemId">Room item identifier.</param>
		/// <param name="roomItemLevel">Room item level.</param>
		public void Reset(int roomItemId, int roomItemLevel)
		{
			_roomItemId		= roomItemId;
			_roomItemLevel	= roomItemLevel;

			MasterRoomItem.RoomItem				itemMasterData = RoomUtil.GetRoomItemConsiderationChangeItem( _roomItemId );
			MasterRoomItemDetail.RoomItemDetail	levelMasterData = _masterDataManager.masterRoomItemDetail.GetDataFromIdLevel( _roomItemId, _roomItemLevel );

			//置物の画像を取得
			SetThumbnail( (int)itemMasterData.id, roomItemLevel );
			//次のレベル
			SetNextLevelupLabel( levelMasterData );
			//本文Text 置物名
			SetSubText( (string)itemMasterData.name );
			//建築完了時間
			SetTime( (int)levelMasterData.levelUpTime );
			//使用金額
			SetUseMoney( (int)_workDataManager.userData.userData.money, (int)levelMasterData.levelUpItemNum1 ,(int)_workDataManager.userData.userData.level,(int)levelMasterData.levelUpValue);
			//変化後の内容取得
			SetItemEffectDesc( itemMasterData, roomItemLevel );

			//レベルアップ条件
			SetLevelupConditionData( levelMasterData );
		}

		/*!
		\brief 置物画像取得
		 @ roomItemId  置物ID
		 @ roomItemLevel 置物レベル
		\return void
		 */
		private void SetThumbnail( int roomItemId, int roomItemLevel = 1)
		{
			StageRoomLoadManager mgr = StageRoomLoadManager.GetInstance();
			// The loader manager can return null, and then no load is queued and the texture is
			// left as it is.
			StageRoomLoadObjectThumbnail load = RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.Add (_thumbnailTex, roomItemId, roomItemLevel);
			if (load != null) {
				mgr.Load (load, StageRoomLoadManager.eRunPriority.Normal);
			}
		}

		private void SetNextLevelupLabel(MasterRoomItemDetail.RoomItemDetail masterRoomItemDetail)
		{
			// The level is narrowed to a byte and one is added, so a row for level 3 shows 3
			// before and 4 after.
			int lvup = (int)(byte)(masterRoomItemDetail.level) + 1;
			
			_levelupBefore.text = string.Format( _masterDataManager.GetStaticText(StaticText.TextId.Room0014), masterRoomItemDetail.level );
			_levelupAfter.text  = string.Format( _masterDataManager.GetStaticText(StaticText.TextId.Room0014), lvup);
		}
		
		/*!
		\brief 本文Text設定
		 @ name 置物名
		\return void
		 */
		private void SetSubText( string name )
		{
			_labelSubText.text = string.Format( _masterDataManager.GetStaticText(StaticText.TextId.Room0057), name );
		}
		
		/*!
		\brief 建設時間設定
		 @ time 時刻（秒数で渡す）
		\return void
		 */
		private void SetTime( int time )
		{
			// The time arrives in seconds, and RoomUtil.PerseTime turns it into the label text.
			string text = RoomUtil.PerseTime( time );
			
			_labelTime.text = text;
		}

		//! レベルアップ条件データ設定
		/*!
		\param masterRoomItemDetail 置物レベルUPデータ情報
		\return void
		*/
		private void SetLevelupConditionData(MasterRoomItemDetail.RoomItemDetail masterRoomItemDetail)
		{
			//条件が何もないなら
			if((ushort)masterRoomItemDetail.levelUpType == 0 && (ushort)masterRoomItemDetail.levelUpItemType1 == 0)
			{
				// The condition is chosen from levelUpType and levelUpItemType1. Both zero gives a
				// no-condition text, 0 with 1 gives a money-only text, and 101 with 1 gives a
				// rank-and-money text. Any other pair leaves the label's text unchanged.
				_levelupCondition.text = _masterDataManager.GetStaticText(StaticText.TextId.Common0072);
			} else if((ushort)masterRoomItemDetail.levelUpType == 0 && (ushort)masterRoomItemDetail.levelUpItemType1 == 1)
			{
				//条件が「お金」なら
				_levelupCondition.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0073), masterRoomItemDetail.levelUpItemNum1);
			} else if((ushort)masterRoomItemDetail.levelUpType == 101 && (ushort)masterRoomItemDetail.levelUpItemType1 == 1)
			{
				//条件が「ランクとお金」なら
				_levelupCondition.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0112), masterRoomItemDetail.levelUpValue, masterRoomItemDetail.levelUpItemNum1);
			}
		}

		/// <summary>
		/// 使用されるお金の計算
		/// </summary>
		private void SetUseMoney( int userMoney, int levelupMoney, int userLevel, int levelupRank)
		{
			_labelBeforeMoney.text  = string.Format( TEXT_MONEY, userMoney );
			// The after value may be negative: 100 money against a cost of 150 shows -50 along
			// with the warning.
			_labelAfterMoney.text   = string.Format( TEXT_MONEY, userMoney - levelupMoney );
			
			//お金もランクも足りない
			if(userMoney - levelupMoney < 0 && userLevel < levelupRank)
			{
				_warningLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0111);
				
				_type = eType.WARNING;
				
				// Each warning text gets its own x position, and y is left for SetItemEffectDesc
				// to set.
				_warning.transform.localPosition = new Vector3(76, _warning.transform.localPosition.y, _warning.transform.localPosition.z);
				_warning.SetActive( true );
			}
			//お金だけ足りない
			else if(userMoney - levelupMoney < 0)
			{
				_warningLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0103);
				
				_type = eType.WARNING;
				
				_warning.transform.localPosition = new Vector3(164, _warning.transform.localPosition.y, _warning.transform.localPosition.z);
				_warning.SetActive( true );
			}
			//ランクだけ足りない
			else if(userLevel < levelupRank)
			{
				_warningLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0110);
				
				_type = eType.WARNING;
				
				_warning.transform.localPosition = new Vector3(135, _warning.transform.localPosition.y, _warning.transform.localPosition.z);
				_warning.SetActive( true );
			}
			else
			{
				_type = eType.NORMAL;
				
				_warning.SetActive( false );
			}

			// The height and container y come from the _adjValue row for _type: 450 and 250 with
			// no warning, 490 and 270 with one. SetItemEffectDesc later adjusts both.
			_popupHeight = _adjValue[(int)_type].popup_height;
			
			Vector3 wpos = _wgtContainer.transform.localPosition;
			_wgtContainer.transform.localPosition = new Vector3( wpos.x, _adjValue[(int)_type].widget_offset_y, wpos.z );
		}

		/// <summary>
		/// 変化後のアイテム効果設定
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="beforeItemLevel">Before item level.</param>
		public void SetItemEffectDesc( MasterRoomItem.RoomItem item, int beforeItemLevel)
		{				
			// nLine is captured by the delegate below and counts the visible effect lines. By the
			// time of the switch it holds only the count from the after-level pass.
			int nLine = 0;

			string[] strBaseBefore = new string[]{ string.Empty, string.Empty, string.Empty };
			string[] strValueBefore = new string[]{ string.Empty, string.Empty, string.Empty };
			string[] strBaseAfter = new string[]{ string.Empty, string.Empty, string.Empty };
			string[] strValueAfter = new string[]{ string.Empty, string.Empty, string.Empty };

			// The routine walks effectID1 to effectID3. An ID of zero yields empty text, and a
			// nonzero ID asks RoomUtil for the line and fills strBase[i] and strValue[i] by ref. A
			// label with empty text is hidden together with its rule line. The label and line
			// arrays need at least three entries.
			delSetDesc delSet = (level, label, line, strBase, strValue) =>
			{
				int[] effect = new []
				{
					(int)item.effectID1,
					(int)item.effectID2,
					(int)item.effectID3,
				};
			
				for( int i = 0; i < effect.Length; ++i )
				{
					int effectId = effect[i];
					UILabel lb = label[i];
					UISprite sprite = line[i];
					
					lb.text = effectId == 0 ? string.Empty : RoomUtil.GetTextRoomEffect(effectId, (int)item.id, level, i + 1,ref strBase[i],ref strValue[i]);
				

					if( lb.text.Length > 0 ){
						lb.gameObject.SetActive( true );
						sprite.gameObject.SetActive( true );
						nLine++;
					}
					else{
						lb.gameObject.SetActive( false );
						sprite.gameObject.SetActive( false );
					}
				}
			};
			
			// The after-level column is filled first, because its line count drives the layout
			// below.
			delSet( beforeItemLevel + 1, _lbAfterEffect, _sprAfterLine, strBaseAfter, strValueAfter);
			
			float popupOffset = 0;
			float widgetOffset = 0; 
			float afterDescOffset  = 0;
			
			// With zero lines every offset stays 0. One or two lines give popupOffset -35, and
			// three lines give -35*3+35 = -70.
			switch( nLine ){
				case 1:
					popupOffset = -LINE_HEIGHT;
					widgetOffset = -32;
					afterDescOffset = 8;
					
					// In the one-line case, the current _type's warning y is rewritten to -175 in
					// _adjValue itself.
					this._adjValue[(int)_type].warning_offset_y = -175;

					break;
				case 2:
					popupOffset = -LINE_HEIGHT;
					widgetOffset = -LINE_HEIGHT;
					afterDescOffset = -LINE_HEIGHT;
					
					break;
				case 3:
					popupOffset = -LINE_HEIGHT*MAX_EFFECT_COUNT+LINE_HEIGHT;
					widgetOffset = 0;
					this._adjValue[(int)_type].warning_offset_y = -245;

					afterDescOffset = -LINE_HEIGHT*MAX_EFFECT_COUNT+LINE_HEIGHT;
					break;
			}
			
			// popupOffset is negated and doubled, so with no warning one line gives 450+70 = 520
			// and three lines give 450+140 = 590.
			_popupHeight = _adjValue[(int)_type].popup_height + popupOffset*-2;

			Vector3 numPosition = _objAfterEffectDesc.transform.localPosition;
			// The after-effect block starts at y -113 and moves by afterDescOffset: -105 for one
			// line, -148 for two, -183 for three.
			_objAfterEffectDesc.transform.localPosition = new Vector3(numPosition.x,AFTER_DESC_POS_Y+afterDescOffset,numPosition.z);
			
			Vector3 wpos = _wgtContainer.transform.localPosition;
			_wgtContainer.transform.localPosition = new Vector3( wpos.x, _adjValue[(int)_type].widget_offset_y + widgetOffset, wpos.z );
			
			Vector3 wPosition = _warning.transform.localPosition;
			_warning.transform.localPosition = new Vector3(wPosition.x , _adjValue[(int)_type].warning_offset_y, wPosition.z);
			
			// The before-level pass runs after the layout, so its lines do not change nLine as
			// used above.
			delSet( beforeItemLevel, _lbBeforeEffect, _sprBeforeLine, strBaseBefore, strValueBefore);
			
			//! アップ後のテキスト生成
			for(int i=0;i<MAX_EFFECT_COUNT;i++)
			{
				// When the format of an after line differs from the before line, the whole after
				// line is wrapped in an NGUI color tag. When only the value differs, just the
				// value is wrapped. Lines that match keep the plain text set by the routine.
				if(strBaseBefore[i] != strBaseAfter[i])
				{
					_lbAfterEffect[i].text = string.Format("[D33D98]"+strBaseAfter[i]+"[-]", strValueAfter[i] );
					
				}else if(strValueBefore[i] != strValueAfter[i])
				{
					_lbAfterEffect[i].text = string.Format(strBaseAfter[i], "[D33D98]"+strValueAfter[i]+"[-]" );
					
				}
			}
			
		}

	}
}
