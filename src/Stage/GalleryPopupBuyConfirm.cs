/*
 * Fills the purchase confirmation popup for a room item in four variants: set or store, each with
 * or without a warning. Init caches the master and work data managers and sets the title. Reset
 * picks the popup height and the vertical offset from tables indexed by the type, then resolves
 * the item record. It fills the name, thumbnail, price and sub text, the player's money before and
 * after the price, and the warning block. Callers can read popupHeight after Reset to size the
 * frame.
 */
using UnityEngine;

namespace Stage
{
	public class GalleryPopupBuyConfirm : MonoBehaviour
	{
		public enum eType
		{
			SET = 0,	// 設置
			STORE ,		// 収納
			SET_WARNING ,	// 設置（警告あり）
			STORE_WARNING ,	// 収納（警告あり）
			/// <summary>
			/// MAX is not a valid argument to Reset: the tables below hold four entries, so index 4
			/// would fall outside them.
			/// </summary>
			MAX
		}
		private const string TEXT_MONEY = "{0}";
		private const string THUMBNAIL_NAME  = "{0:000000}_{1}";

		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;

		private int 		_roomItemId;
		private eType		_type;
		/// <summary>
		/// Both tables are indexed by (int)eType, so their order must match the enum. Warning
		/// variants get a taller popup (590 instead of 550) and contents raised by 20.
		/// </summary>
		float[] POPUP_HEIGHT = new float[] { 550.0f, 550.0f, 590.0f, 590.0f };
		float[] CONTENTS_POSITION = new float[] { 0.0f, 0.0f, 20.0f, 20.0f };
		private float		_popupHeight;
		public float popupHeight { get { return _popupHeight; } }

		[SerializeField]
		private UITexture					_thumbnailTex;
		[SerializeField]
		private UILabel						_labelMoney;
		[SerializeField]
		private UILabel						_labelRoomItemName;
		[SerializeField]
		private UILabel						_labelSubText;
		[SerializeField]
		private UILabel						_labelBeforeMoney;
		[SerializeField]
		private UILabel						_labelAfterMoney;

		[SerializeField]
		private GameObject	_warning;
		[SerializeField]
		private UILabel		_warningLabel;

		[SerializeField]
		private UILabel						_labelTitle;

		// 初期化
		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			// タイトル
			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0042);
		}

		// リセット
		public void Reset( eType type, int roomItemId  )
		{
			_roomItemId = roomItemId;
			_type = type;
			_popupHeight = POPUP_HEIGHT[ (int)_type ];

			// Reading into a Vector2 keeps x and y; assigning it back converts to a Vector3 with z
			// set to 0.
			Vector2 pos = gameObject.transform.localPosition;
			pos.y = CONTENTS_POSITION[ (int)_type ];
			gameObject.transform.localPosition = pos;
			
			MasterRoomItem.RoomItem itemDefault = RoomUtil.GetRoomItemConsiderationChangeItem( _roomItemId );

			// ルームアイテム名
			SetRoomItemName( itemDefault );
			// 画像
			SetThumbnail( (int)itemDefault.id );
			// 値段
			SetPrice( itemDefault );
			// サブテキスト
			SetSubText( itemDefault.name );

			// 所持金
			SetUserMoney( (int)_workDataManager.userData.userData.money, (int)itemDefault.costItemNum );

			SetWarning();
		}

		 private void SetRoomItemName( MasterRoomItem.RoomItem masterRoomItem )
		{
			_labelRoomItemName.text = masterRoomItem.name;
		}

		private void SetThumbnail( int roomItemId )
		{
			StageRoomLoadManager loader = StageRoomLoadManager.GetInstance();

			// ロード
			StageRoomLoadObjectThumbnail load = StageRoomLoadObjectThumbnailManager.instance.Add( _thumbnailTex, roomItemId, 1 );
			if( load != null ){
				loader.Load( load, StageRoomLoadManager.eRunPriority.Normal );
			}
		}

		private void SetPrice( MasterRoomItem.RoomItem masterRoomItem )
		{
			_labelMoney.text = string.Format( TEXT_MONEY, masterRoomItem.costItemNum );
		}

		private void SetUserMoney( int userMoney, int price )
		{
			_labelBeforeMoney.text = string.Format( TEXT_MONEY, userMoney );
			_labelAfterMoney.text = string.Format( TEXT_MONEY, ( userMoney - price ) );
		}

		private void SetSubText( string name )
		{
			// Set variants share one format string and store variants another, each with the item
			// name as {0}. MAX matches neither and leaves the label as it was.
			if( _type == eType.SET || _type == eType.SET_WARNING ){
				_labelSubText.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0046), name );
			}
			else if( _type == eType.STORE || _type == eType.STORE_WARNING ){
				_labelSubText.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0043), name );
			}
		}

		private void SetWarning()
		{
			// The warning object is toggled in both branches, so a later Reset with a non-warning
			// type hides a warning shown by an earlier one.
			if( ( _type == eType.SET_WARNING ) || ( _type == eType.STORE_WARNING ) ){
				_warningLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Room0074 );
				_warning.SetActive( true );
			}else{
				_warning.SetActive( false );
			}
		}
	}
}
