/*
 * Fills a purchase-result popup for one room item. Init caches the master data manager and sets
 * the title, and it must run before Reset, because SetSubText reads that manager. Reset stores the
 * type and item id and moves the popup vertically by type. It then resolves the item record
 * through RoomUtil and writes that record's name, thumbnail, price and a sub text chosen by type.
 */
using UnityEngine;

namespace Stage
{
	public class GalleryPopupBuyConclude : MonoBehaviour
	{
		public enum eType
		{
			SET = 0,	// 設置
			STORE ,		// 収納
		}
		private const string TEXT_MONEY = "{0}";
		private const string THUMBNAIL_NAME  = "{0:000000}_{1}";

		private MasterDataManager _masterDataManager;

		private int 		_roomItemId;
		private eType		_type;

		[SerializeField]
		private UITexture					_thumbnailTex;
		[SerializeField]
		private UILabel						_labelMoney;
		[SerializeField]
		private UILabel						_labelRoomItemName;
		[SerializeField]
		private UILabel						_labelSubText;
		[SerializeField]
		private UILabel						_labelTitle;

		// 初期化
		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			// タイトル
			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0044);
		}

		// リセット
		public void Reset( eType type, int roomItemId )
		{
			_roomItemId = roomItemId;
			_type = type;

			// Only y changes: SET sits at -20 and STORE at -10, while x and z keep their current
			// local values.
			Vector3 pos = gameObject.transform.localPosition;
			if( _type == eType.SET ){
				pos.y = -20.0f;
			}
			else{
				pos.y = -10.0f;
			}
			gameObject.transform.localPosition = pos;
			
			// Every label below reads from this resolved record, and the thumbnail uses the
			// record's own id rather than _roomItemId.
			MasterRoomItem.RoomItem itemDefault = RoomUtil.GetRoomItemConsiderationChangeItem( _roomItemId );

			// ルームアイテム名
			SetRoomItemName( itemDefault );
			// 画像
			SetThumbnail( (int)itemDefault.id );
			// 値段
			SetPrice( itemDefault );
			// サブテキスト
			SetSubText( itemDefault.name );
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
			// Add may return null; in that case nothing is queued and this method leaves the
			// texture untouched.
			if( load != null ){
				loader.Load( load, StageRoomLoadManager.eRunPriority.Normal );
			}
		}

		private void SetPrice( MasterRoomItem.RoomItem masterRoomItem )
		{
			_labelMoney.text = string.Format( TEXT_MONEY, masterRoomItem.costItemNum );
		}

		private void SetSubText( string name )
		{
			// The static text serves as a format string with the item name as {0}. _type must
			// already be set by Reset.
			if( _type == eType.SET ){
				_labelSubText.text = string.Format( _masterDataManager.GetStaticText(StaticText.TextId.Room0047), name );
			}
			else if( _type == eType.STORE ){
				_labelSubText.text = string.Format( _masterDataManager.GetStaticText(StaticText.TextId.Room0045), name );
			}
		}
	}
}
