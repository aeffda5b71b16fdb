/*
 * Fills the popup that confirms cancelling a room item's level-up. Init caches the master data
 * manager and sets the title, and it must run before Reset, which uses that manager. Reset looks
 * up the item and its level row, then writes the item name into the body text and half the
 * level-up cost as the refund.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupLevelupCancelConfirm : MonoBehaviour {

		private const string TEXT_MONEY = "{0}";
		
		[SerializeField] private UILabel	_labelMoney;
		[SerializeField] private UILabel	_labelSubText;
		[SerializeField] private UILabel	_labelTitle;
		
		private MasterDataManager	_masterDataManager;
		
		/// <summary>
		/// Kept from the last Reset; nothing else in this class reads these two fields.
		/// </summary>
		private int		_roomItemId;
		private int		_roomItemLevel;

		//! 初期化設定
		/*!
		\return void
		*/
		public void Init()
		{
			_masterDataManager = MasterDataManager.instance;

			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0058);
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

			SetSubText( (string)itemMasterData.name  );
			SetGetMoney( (int)levelMasterData.levelUpItemNum1 );
		}

		/*!
		\brief 本文Text設定
		 @ name 置物名
		\return void
		 */
		private void SetSubText( string name )
		{
			_labelSubText.text = string.Format( _masterDataManager.GetStaticText(StaticText.TextId.Room0059), name );
		}
		
		/*!
		\brief 返還金額Text設定
		 @ price レベルアップ金額
		\return void
		 */
		private void SetGetMoney( int price )
		{
			// The refund is half of levelUpItemNum1, rounded down: a price of 1001 gives 500.5,
			// which shows as 500.
			_labelMoney.text = string.Format( TEXT_MONEY, Mathf.FloorToInt( price * 0.5f ) );
		}
	}
}
