/*
 * Sends a request to give an item to the card in a slot and stores the outcome for the room
 * screen. SetParameter packs the slot, item, use count and held count, the birthday flag as 0 or
 * 1, and a bulk flag taken from TempData. On success Parse reads only the keys present in the
 * reply. It sets item counts, records the state and the before and after love values, and writes
 * the new love to the card. It always replaces the room data's givePresentData with the new result
 * object.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

namespace Stage
{
    //-----------------------------------------------------------------------
	// 家族可愛がる（肉球）
    //-----------------------------------------------------------------------
    /// <summary>
    /// [API] 家族を可愛がる（肉球）.
    /// </summary>
	public class RoomGivePresentTask : BaseTask
    {
        public class RoomGivePresentTaskParam : BaseParam
        {
			public int serial_id; // スロットID
			public int item_id; // アイテムID
			public int use_num; // 使用数
			public int item_num; // 所持数
			public int birthday_flag; // 誕生日フラグ
			public int bulk_present_flag; // 肉球一括あげるフラグ
		}

		//==============================================================
		// public functions
		public RoomGivePresentTask()
		{
			type	= ApiType.Type.RoomGivePresent;
		}
		
		/// <summary>
		/// [パラメータ指定] 肉球をあげる
		/// </summary>
		/// <param name="cardSerialID">スロットID.</param>
		/// <param name="itemId">アイテムID.</param>
		/// <param name="useNum">使用数.</param>
		/// <param name="itemNum">所持数.</param>
		/// <param name="birthdayFlag">誕生日フラグ.</param>
		public void SetParameter( int cardSerialID, int itemId, int useNum, int itemNum, bool birthdayFlag )
		{
			// Each call builds a new parameter object, so values from an earlier call are not
			// carried over.
			var param = new RoomGivePresentTaskParam();

			// パラメータ設定
			// スロットID
			param.serial_id = cardSerialID;
			// アイテムID
			param.item_id = itemId;
			// 使用数
			param.use_num = useNum;
			// 所持数
			param.item_num = itemNum;
			// 誕生日フラグ
			param.birthday_flag = birthdayFlag ? 1 : 0;
			// 肉球を一括あげる演出フラグ
            param.bulk_present_flag = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomSomeGiftProcState;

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
				return rslt;
			}

			JsonData data = ResponseData[ "data" ];
			// A fresh result object is built on each reply, so fields whose keys are missing keep
			// their defaults rather than values from an earlier reply.
			WorkRoomGivePresentData train = new WorkRoomGivePresentData();

			// 状態チェック
			ICollection<string> rsponseheaderkey = data.Keys;
			// アイテムリスト
			if( rsponseheaderkey.Contains( "item_list" ) )
			{

				// Each item element is mapped onto RoomGivePresentItemParam and its number is
				// written into the shared item data through Set.
				var itemList = data[ "item_list" ];
				WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
				for( int count = 0; count < itemList.Count; ++count )
				{
					var indivItemList = itemList[ count ];
					var param = JsonMapper.ToObject<RoomGivePresentItemParam>( JsonMapper.ToJson( indivItemList ) );
					itemData.Set( param.item_id, param.number );
				}

			}

			// 状態
			if( rsponseheaderkey.Contains( "state" ) )
			{

				// 状態
				int state = data[ "state" ].ToInt();
				// The state is copied into the result only when the key exists.
				train.state = state;

			}
			
			// 愛情度
			if( rsponseheaderkey.Contains( "love_list" ) )
			{

				// 愛情LIST
				var loveList		= data[ "love_list" ];
				// Clamp caps the loop at one entry: a list of 3 gives 1, and an empty list gives
				// 0, so no love update happens.
				int loveMax			= Mathf.Clamp( loveList.Count, 0, 1 );// 一つ以上にはならないはずなので上限を1にする

				// 上限値の分だけ適用する
				for (int count = 0; count < loveMax; count += 1)
				{

					// 愛情度情報取得
					var serverLove = loveList[ count ];
					var loveParam = new RoomGivePresentLoveParam();
					loveParam.serial_id = serverLove[ "serial_id" ].ToInt();
					loveParam.before_love = serverLove[ "before_love" ].ToInt();
					loveParam.after_love = serverLove[ "after_love" ].ToInt();
					loveParam.max_love_flag = serverLove[ "max_love_flag" ].ToInt();

					// デッキカードの愛情度更新
					WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( loveParam.serial_id );
					// The card looked up by the reply's serial_id gets after_love, and the same
					// before and after values go into the result.
					cardData.love = loveParam.after_love;

					train.before_love = loveParam.before_love;
					train.after_love = loveParam.after_love;

				}

			}

			// Stored even when none of the optional keys were present, so readers get a default
			// result.
			SingletonMonoBehaviour<WorkDataManager>.instance.roomData.givePresentData = train;

			return rslt; 
		}

	}
}
