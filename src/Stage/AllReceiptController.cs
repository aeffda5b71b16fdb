namespace Stage {
	/// <summary>
	/// 全受け取りコントローラー.
	/// </summary>
	public class AllReceiptController
	{
		/// <summary>
		/// 全受け取りエラー.
		/// </summary>
		public enum eAllReceiptError
		{
			RECEIPT_ERROR_RECEIPT_NONE	= 0,	/**< 受け取りなし. */
			RECEIPT_ERROR_STOREHOUSE_FULL	= 1,	/**< 倉庫フル. */
			/// <summary>
			/// Errors are bit positions in receiptErrorFlag, so several can be set together.
			/// </summary>
			RECEIPT_ERROR_OVER_FLOW		= 2,	/**< 倉庫フル. */
			RECEIPT_ERROR_GET_ITEM		= 3,	/**< 特殊アイテムGET. */
			RECEIPT_ERROR_LV_UP			= 4,	/**< Lvアップ. */
		}
		

		public int receiptCount
		{
			get
			{
				return _receiptCount;
			}
		}
		public int receiptErrorFlag
		{
			get
			{
				return _receiptErrorFlag;
			}
		}
		private int _receiptCount;
		private int _storehouseFreespace;
		private int _receiptErrorFlag;
		private RoomItemManager _roomItemManager;
		private RoomResourceDownloadManager _roomResourceManager;
		private RoomDataManager _roomDataManager;

		/// <summary>
		/// Initializes a new instance of the <see cref="AllReceiptController"/> class.
		/// </summary>
		public AllReceiptController()
		{
			_roomItemManager	= RoomSingleton<RoomItemManager>.instance;
			_roomResourceManager = RoomResourceDownloadManager.instance;
			_roomDataManager	= RoomSingleton<RoomDataManager>.instance;
		}

		/// <summary>
		/// 全受け取り.
		/// </summary>
		/// <param name="floor">If set to <c>true</c> floor.</param>
		/// <param name="wall">If set to <c>true</c> wall.</param>
		/// <param name="effect">If set to <c>true</c> effect.</param>
		public void AllReceipt( bool floor, bool wall, bool effect )
		{
			Init();
			// A full storehouse stops the run before any target is gathered. The flag holds only
			// this bit.
			if( _storehouseFreespace == 0 )
			{
				_receiptErrorFlag = 1 << ( int )eAllReceiptError.RECEIPT_ERROR_STOREHOUSE_FULL;
				return;
			}
			// OR-ed in so that the flags from gathering targets are kept with any overflow flags
			// set later.
			_receiptErrorFlag |= _roomItemManager.UpdateAllReceiptTarget( floor, wall, effect );
			var list = _roomItemManager.allReceiptTarget;
			list.ForEach( target =>
			{
				Receipt( target.Key );
			} );
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Init()
		{
			_receiptCount		= 0;
			// Free space is taken once, before any item is received. _receiptCount then counts it
			// down.
			_storehouseFreespace	= _roomDataManager.storeHouseItemMax - _roomDataManager.GetRoomItemCountOfStoreHouseData();
			_receiptErrorFlag	= 0;
		}

		/// <summary>
		/// 受け取り.
		/// </summary>
		private void Receipt( int index )
		{
			// When space runs out, the overflow bit is set and the target is skipped. The loop
			// still visits every remaining target, and each of them is skipped too.
			if( _storehouseFreespace - _receiptCount < 1 )
			{
				_receiptErrorFlag |= 1 << ( int )eAllReceiptError.RECEIPT_ERROR_OVER_FLOW;
				return;
			}
			var item = _roomItemManager.GetRoomItem( index );
			if( item != null )
			{
				// The update is flagged and the item's download resource is released before the
				// item leaves the room.
				_roomDataManager.SetUpdateApiEnable( item.itemType );
				_roomResourceManager.RemoveDownLoadRoomItemResource( item.itemID, item.level );
				_roomItemManager.ReceiptItem( index, true );
				_receiptCount++;
			}
		}
	}
}
