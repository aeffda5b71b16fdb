/*
 * Fills the store purchase-complete popup for a room item. Init must run first, because it caches
 * the MasterDataManager that SetSubText uses and sets the title. Reset stores the item id and
 * level, resolves the item through RoomUtil.GetRoomItemConsiderationChangeItem, and sets the name,
 * thumbnail, price and sub text from it.
 */
namespace Stage
{
	using UnityEngine;

	public class RoomPopupStoreConclude : MonoBehaviour
	{
		private const string	TEXT_MONEY					= "{0}";
		/// <summary>
		/// The id is zero-padded to six digits and followed by the level: id 42 at level 3 gives
		/// "000042_3".
		/// </summary>
		private const string	THUMBNAIL_NAME				= "{0:000000}_{1}";

		private MasterDataManager	_masterDataManager		= null;
		private int					_roomItemId;
		private int					_roomItemLevel;

		[SerializeField]
		private UISprite			_thumbnail				= null;
		[SerializeField]
		private UILabel				_labelMoney				= null;
		[SerializeField]
		private UILabel				_labelRoomItemName		= null;
		[SerializeField]
		private UILabel				_labelSubText			= null;
		[SerializeField]
		private UILabel				_labelTitle				= null;

		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			//共通の文言これだけ初期化で設定する
			_labelTitle.text = _masterDataManager.GetStaticText( StaticText.TextId.Room0050 );
		}

		public void Reset( int roomItemId, int roomItemlevel )
		{
			_roomItemId		= roomItemId;
			_roomItemLevel	= roomItemlevel;
			MasterRoomItem.RoomItem roomItem = RoomUtil.GetRoomItemConsiderationChangeItem( _roomItemId );

			SetRoomItemName( roomItem );
			SetThumbnail();
			SetPrice( roomItem );
			SetSubText( roomItem.name );
		}

		/// <summary>
		/// アイテム名セットを行う。
		/// </summary>
		private void SetRoomItemName( MasterRoomItem.RoomItem masterRoomItem )
		{
			_labelRoomItemName.text = masterRoomItem.name;
		}

		/// <summary>
		/// サムネイルのセットを行う。
		/// </summary>
		private void SetThumbnail()
		{
			// The item is resolved again from the stored id. The sprite name therefore uses the
			// resolved item's id, which may differ from the id passed to Reset.
			MasterRoomItem.RoomItem roomItem = RoomUtil.GetRoomItemConsiderationChangeItem( _roomItemId );

			//リソースの不都合でオブジェクトのチェック処理を通っていないので、ここで確認している
			RoomResourceManager roomResourceManager = SingletonMonoBehaviour<RoomResourceManager>.instance;
			// The atlas is looked up by the item's image group. If that group is not in the
			// dictionary, the indexer throws KeyNotFoundException.
			_thumbnail.atlas		= roomResourceManager.roomItemThumbnailDic[roomItem.imageGroup];
			_thumbnail.spriteName	= string.Format( THUMBNAIL_NAME, (int)roomItem.id, _roomItemLevel );
			ResourcesManager.ResizeUISprite( _thumbnail );
		}

		/// <summary>
		/// 値段のセットを行う。
		/// </summary>
		private void SetPrice( MasterRoomItem.RoomItem masterRoomItem )
		{
			_labelMoney.text	= string.Format( TEXT_MONEY, masterRoomItem.costItemNum );
		}

		/// <summary>
		/// サブテキストのセットを行う。
		/// </summary>
		private void SetSubText(  string name )
		{
			// The Room0051 text is used as a format string, with the item name filling {0}.
			_labelSubText.text	= string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Room0051 ), name );
		}
	}
}
