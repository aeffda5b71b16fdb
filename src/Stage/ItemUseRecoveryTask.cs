/*
 * Uses a stamina recovery item through the server and applies the result locally. SetParameter
 * records the item id and held count, which Parse relies on. Parse reports the pre-use item count
 * and stamina to the constructor's callback, then takes stamina and heal time from the response,
 * subtracts the used count and re-registers the stamina notification.
 */
using System;
using LitJson;

namespace Stage
{
	public class ItemUseRecoveryTask : BaseTask
	{
		
		//労力回復アイテムを使用した後、スタミナ状態も含めた状態を引数で渡す
		public ItemUseRecoveryTask( System.Action<int,int> callback )
		{
			CallbackBeforeItemData = callback;
			this.type = ApiType.Type.ItemUseRecovery;
			_itemId = 0;
		}
		
		public void SetParameter( int item_id, int use_num )
		{
			ItemUseRecoveryParam param = new ItemUseRecoveryParam();
			param.item_id = item_id;
			param.use_num = use_num;
			
			// 0 is sent when the player holds none of the item.
			param.own_num = 0;
			
			if( SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey( item_id ) )
			{
				param.own_num = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[ item_id ].num;
			}
			
			_itemId = item_id;
			this.Params = param;
		}
		
		override protected int Parse()
		{
			int ret = base.Parse();
			if ( ret != (int)GameDefine.RESULT_API_PARSE.OK ) return ret;
			
			SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina = true;
			
			WorkUserData.UserData wkUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			// The item is looked up by the id remembered in SetParameter, so SetParameter must run
			// first with an item present in the dictionary.
			WorkItemData.ItemData wkItemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[ _itemId ];
			
			// The callback runs before the writes below so it sees the values from before
			// recovery.
			if( CallbackBeforeItemData != null )
			{
				//コールバック呼んで回復前のスタミナとアイテム数を教えてBー
				CallbackBeforeItemData( wkItemData.num, wkUserData.GetStamina() );
			}
			
			
			//回復されたスタミナを格納
			int staminaTmp;
			long recoveryTimeTmp;

			staminaTmp = ResponseData["data"]["stamina"].ToInt();
			recoveryTimeTmp = ResponseData["data"]["stamina_heal_time"].ToLong();

			wkUserData.recoveryTime	= recoveryTimeTmp;
			wkUserData.stamina			= staminaTmp;
			
			//アイテム数を減らす処理
			wkItemData.num -= ResponseData["data"]["use_num"].ToInt();
			
			//回復しきるまでのプッシュ通知を再登録
			SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationStamina();
			
			return ret;
		}
		
		private Action<int,int> CallbackBeforeItemData;	//回復する前の状態を取得
		
		private int _itemId;
	}
}
