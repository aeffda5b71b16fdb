/*
 * Fills the popup that confirms shortening a room item's level-up with jewels, and lays it out by
 * state. Init caches the managers, sets the fixed texts and hides the label that names the other
 * item. The caller may set fromOtherItem and call SetItemName; Reset then turns the remaining
 * seconds into a jewel cost and compares it with the player's jewels. SetUserJewel picks one of
 * four states, which indexes the layout arrays for the "Top" and "Center" children and for the
 * height that callers read.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupLevelupShortenConfirm : MonoBehaviour {
		/// <summary>
		/// The first four values index the four-entry layout arrays below; MAX is out of range for
		/// them. ENOUGH is another name for NORMAL.
		/// </summary>
		public enum eType {
			NORMAL,
			WARNING,
			OTHER_NORMAL,		//! 表記別
			OTHER_WARNING,
			MAX,
			ENOUGH = NORMAL,
		}
		
		private const string TEXT_JEWEL = "{0}";	
		private const string OBJ_TOP = "Top";
		private const string OBJ_CENTER = "Center";
		
		private MasterDataManager		_masterDataManager;
		private int						_roomItemId;
		private WorkDataManager			_workDataManager;
		private float					_popupHeight;
		private eType					_type;
		/// <summary>
		/// This is read only when SetUserJewel runs, so it must be set before Reset to get the
		/// OTHER states.
		/// </summary>
		private bool					_fromOtherItem = false;
		
		[SerializeField] private UILabel	_labelSubText;	
		[SerializeField] private UILabel	_labelBeforeJewel;
		[SerializeField] private UILabel	_labelAfterJewel;
		[SerializeField] private GameObject	_spriteArrow;		//!< 左右の矢印
		[SerializeField] private GameObject	_warning;
		[SerializeField] private UILabel	_labelTitle;
		[SerializeField] private UILabel	_labelWarning;
		[SerializeField] private UILabel	_labelFromOtherItem;
		
		/// <summary>
		/// Each array is indexed by eType: NORMAL, WARNING, OTHER_NORMAL, OTHER_WARNING.
		/// </summary>
		private float[] POPUP_HEIGHT 			= new float[]{ 320, 360, 380, 440 };
		private float[] TOP_POSITION			= new float[]{ 0f, 20f, 27f, 56};
		private float[] CENTER_POSITION			= new float[]{ 0f, 20f, -40f ,-11f};
		private float[] LABEL_OTHER_ITEM_POSITION = new float[]{ 0f, 0f, 80f ,108f};
		public float popupHeight { get{ return _popupHeight; } }
		public eType type{ get{ return _type; } }
		public bool fromOtherItem { get{ return _fromOtherItem; } set {_fromOtherItem = value;} }

		//! 初期化設定
		/*!
		\return void
		*/
		public void Init()
		{
			_workDataManager = WorkDataManager.instance;
			_masterDataManager = MasterDataManager.instance;

			_labelTitle.text   = _masterDataManager.GetStaticText(StaticText.TextId.Room0062);
			_labelWarning.text = _masterDataManager.GetStaticText(StaticText.TextId.Common0010);//"足りません";
			_labelFromOtherItem.gameObject.SetActive(false);
		}

		/// <summary>
		/// 値を更新
		/// </summary>
		/// <param name="remainTime">Remain time.</param>
		public void Reset(int remainTime)
		{
			// The label is hidden again here, and SetLabelFromOther shows it only for the two
			// OTHER states.
			_labelFromOtherItem.gameObject.SetActive (false);

			//ねこ石使用数を取得
			int useJewel = CalcUseJewelNum( remainTime ) * GameDefine.ROOM_SPEED_UP_JEWEL;
			
			//本文Text
			SetSubText( useJewel );
			//ねこ石
			SetUserJewel( (int)_workDataManager.userData.userData.GetJewelCount(), useJewel );
		}

		public void SetItemName(int itemId)
		{
			this._roomItemId = itemId;
			MasterRoomItem.RoomItem itemMasterData = RoomUtil.GetRoomItemConsiderationChangeItem( _roomItemId );
			_labelFromOtherItem.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0092), itemMasterData.name);
		}

		/*!
		\brief 使用するねこ石の数計算
		 @ remainTime 残り時間
		\return ねこ石使用数
		 */
		private int CalcUseJewelNum( int remainTime )
		{
			// The division is between integers and truncates before the float cast, then one is
			// added. Any time under one step costs 1, and exactly two steps costs 3.
			return Mathf.FloorToInt((float)(remainTime / GameDefine.ROOM_SPEED_UP_TIME)) + 1;
		}
	
		/*!
		\brief 本文Text設定
		 @ useJewelNum ねこ石使用数
		\return void
		 */
		private void SetSubText( int useJewelNum )
		{
			_labelSubText.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0063), useJewelNum );
		}
		
		/*!
		\brief ねこ石使用数設定
		 @ userJewel 保有ねこ石数
		 @ useJewelNum ねこ石使用数
		\return void
		 */
		private void SetUserJewel( int userJewel, int useJewelNum )
		{
			//ねこ石使用可能
			if( userJewel >= useJewelNum ){
				_labelAfterJewel.gameObject.SetActive(true);
				
				_spriteArrow.SetActive(true);
				
				_labelBeforeJewel.text = string.Format( TEXT_JEWEL, userJewel );
				_labelAfterJewel.text = string.Format( TEXT_JEWEL, userJewel - useJewelNum );
				
				_warning.SetActive( false );
				
				if( _fromOtherItem ){
					_type = eType.OTHER_NORMAL;
					SetLabelFromOther();
				}
				else{
					_type = eType.NORMAL;
				}
			}else{ //!< ねこ石不足
				_labelAfterJewel.gameObject.SetActive(false);
				_spriteArrow.SetActive(false);
				
				_labelBeforeJewel.text = string.Format( TEXT_JEWEL, userJewel );
				
				_warning.SetActive( true );

				if( _fromOtherItem ){
					_type = eType.OTHER_WARNING;
					SetLabelFromOther();
				}
				else{
					_type = eType.WARNING;
				}
			}
			
			// Copying through a Vector2 keeps x and sets y from the array for the chosen state,
			// and writing it back sets z to 0.
			Vector2 topPos = base.gameObject.transform.FindChild(OBJ_TOP).localPosition;
			topPos.y = TOP_POSITION[(int)_type];
			base.gameObject.transform.FindChild(OBJ_TOP).localPosition = topPos;
			
			Vector2 centerPos = base.gameObject.transform.FindChild(OBJ_CENTER).localPosition;
			centerPos.y = CENTER_POSITION[(int)_type];
			base.gameObject.transform.FindChild(OBJ_CENTER).localPosition = centerPos;
			
			_popupHeight = POPUP_HEIGHT[(int)_type];
			
		}

		private void SetLabelFromOther()
		{
			Vector2 labelOtherPos = _labelFromOtherItem.gameObject.transform.localPosition;
			// The y position comes from LABEL_OTHER_ITEM_POSITION for the current state, so _type
			// must be set before this is called.
			labelOtherPos.y = LABEL_OTHER_ITEM_POSITION[(int)_type];
			_labelFromOtherItem.gameObject.transform.localPosition = labelOtherPos;
			_labelFromOtherItem.gameObject.SetActive(true);
		}

	}
}
