/*
 * Builds the request for receiving gifts from one room slot and, on a successful reply, applies
 * the result to client state. SetParameter fills the request from the caller's slot ID and count,
 * the current room ID and a TempData state. It also keeps the slot ID, so it must run before
 * Parse. Parse rebuilds the delivery-box animation list from item_list using master gift data.
 * When a gift object is returned, it refreshes that slot's gift data and the locally saved
 * receivable entry. It then updates the present count and sets the notification text.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
    //-----------------------------------------------------------------------
    // gift受取
    //-----------------------------------------------------------------------
    /// <summary>
    /// [API] gift受取.
    /// </summary>
    public class RoomGiftReceiveTask : BaseTask
    {
        public class RoomGiftReceiveTaskParam : BaseParam
        {
            public int	room_id;					// [i]ルームID
			public int	serial_id;					// [i]プレゼントスロットID
			public int	get_num;					// [i]取得数
			public int  storage_diff_enabled;
        }
		/// <summary>
		/// Holds the slot ID from SetParameter so that Parse records the receivable entry against
		/// the same slot.
		/// </summary>
		private int			_serialId;

		//==============================================================
		// public functions
		public RoomGiftReceiveTask()
		{
			type	= ApiType.Type.RoomGiftReceive; 
		}
		
		/// <summary>
		/// [シリアルIDと取得数指定] プレゼント受取（ミニギフトを受け取る）
		/// </summary>
		/// <param name="serialID">Serial I.</param>
		/// <param name="getNum">取得数.</param>
		public void SetParameter( int serialID, int getNum )
		{
			var param = new RoomGiftReceiveTaskParam();

            _serialId			= serialID;
			param.room_id		= RoomSingleton<RoomDataManager>.instance.roomId;
            param.serial_id		= serialID;
			param.get_num		= getNum;
            // The current TempData state is cast to int and sent as a plain integer field.
            param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

			Params				= param;
		}

		//==============================================================
		// protected functions
		protected override int Parse()
		{
			// 結果コードチェック
			int rslt = base.Parse();
			if( rslt != RESULT_OK )
			{
				// On any non-OK result the reply is not read and no client state changes.
				return rslt;
			}

			JsonData data			= ResponseData[ "data" ];
			RoomEffectManager manager = RoomSingleton<RoomEffectManager>.instance;
			RoomDeliveryBoxAnime deliveryBoxAnime = manager.deliveryBoxAnime;

			// プレゼント受取
            deliveryBoxAnime.deliveryBoxParamList.Clear();
			// The animation list was cleared just above, so after the loop it holds only this
			// reply's items; an empty item_list leaves it empty.
			JsonData itemList;
			itemList				= data[ "item_list" ];
			MasterRoomItemGift		masterRoomItemGift	= SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemGift;
			// Declared outside the loop so that afterwards it still holds the master entry of the
			// last item, which the gift block uses; with no items it stays null and the
			// receivable-entry step is skipped.
			MasterRoomItemGift.RoomItemGift itemData = null;
            
			for( int count = 0; count < itemList.Count; ++count )
			{
				RoomGiftItemParam	param;
                 // Each element is serialized back to JSON and mapped onto RoomGiftItemParam to
                 // get its id and room_item_id.
                 param			= JsonMapper.ToObject<RoomGiftItemParam>( JsonMapper.ToJson( itemList[count] ) );
				// The master entry matched by both IDs supplies the reward type, reward ID and
				// image for the animation.
				itemData		= masterRoomItemGift.GetWithIdAndRoomItemId( param.id, param.room_item_id );

				// 演出引数作成
                RoomDeliveryBoxAnime.DeliveryBoxParam addParam;
				addParam.type		= RoomDeliveryBoxAnime.eType.Gift;
				// Gift entries always get item ID 0 and are never marked rare; only the reward
				// fields and image come from master data.
				addParam.itemID		= 0;
				addParam.itemRare	= false;
				addParam.reward_type	= ( int )itemData.rewardType;
				addParam.reward_id		= ( int )itemData.rewardId;
				addParam.imageName		= ( string )itemData.image;
				deliveryBoxAnime.AddDeliveryBoxParam( addParam );
			}

			// ルーム家具情報のプレゼント数更新
			if( data[ "gift" ] != null )
			{
				RoomGiftParam giftParam					= JsonMapper.ToObject<RoomGiftParam>( JsonMapper.ToJson( data[ "gift" ] ) );
				// last_time is overwritten with the reply's last_calc_time, so the slot data and
				// the saved entry both use the server's calculation time.
				giftParam.last_time 					= data[ "gift" ][ "last_calc_time" ].ToInt();
				RoomSingleton<RoomDataManager>.instance.AddGiftData( giftParam.serial_id, giftParam.gift_num, giftParam.stock_sec, giftParam.last_time );

				// 新しい[おねだり]仕様に合わせて、受け取り可能情報更新
				LocalData.RoomSaveData roomData	= SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
				// Loaded before the change and saved after, so the edit is made on the current
				// saved data and then persisted.
				roomData.Load();
				if( itemData != null )
					roomData.AddReceivableGiftData( _serialId, ( int )itemData.itemId, ( int )itemData.saveNewId, giftParam.last_time.ToString() );
				roomData.Save();

				// 新しいアイテム通知
				WorkRoomData workRoomData	= SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
				// The flag is false only around CheckFooterNewIcon and restored right after, so
				// only this footer refresh sees it disabled.
				workRoomData.shopNewTimeUpdateEnable	= false;												// 一時的にアイテムNewをオーバーライド
				SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon( Footer.eButtonType.Room );	// 新しいアイテム通知更新
				workRoomData.shopNewTimeUpdateEnable	= true;
			}

			// プレゼント所持数 取得
			int presentCount	= data[ "present_count" ].ToInt();
			// The reply's present_count is passed to AddPresentNumber.
			SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber( presentCount );	// プレゼント所持数更新

			// プレゼント受取の通知テキスト設定
			deliveryBoxAnime.SetWarningText( RoomDeliveryBoxAnime.eErrorMsg.Present );

			return rslt; 
		}
    }
}
