/*
 * Schedules and cancels device local notifications through the plugin instance; each public method
 * returns early when no instance is available. A notification is identified by its label, so a
 * later cancel reaches it only by rebuilding the same label from the same serial ID or index.
 * Stamina uses one fixed label. Room items use "RI" and delivery boxes and ticket boards use "DB",
 * each followed by the low 16 bits of the serial ID. Guerrilla uses "GU" plus an index. Due times
 * are offsets measured on the server clock and then added to the device's current time.
 * UpdateNotificationSettings reapplies the user's option flags to whatever is already scheduled.
 */
using UnityEngine;

namespace Stage
{
	public class PushNotificationManager : SingletonMonoBehaviour<PushNotificationManager>
	{
		/// <summary>
		/// The values match the trailing argument passed to ScheduleLocalNotification: 1 for
		/// stamina, 2 for room item, 3 for delivery box and ticket board, 4 for guerrilla.
		/// </summary>
		enum eLocalPushTypeId
		{
			EVENT = 0,
			STAMINA,
			ROOMITEM,
			DELBOX,
			GUERRILLA,
		}

		private const string LN_LABEL_STAMINA = "STAMINA";
		private const string LN_LABEL_ROOMITEM = "RI{0:00000}";
		private const string LN_LABEL_DELBOX = "DB{0:00000}";
		private const string LN_LABEL_GUERRILLA = "GU{0:00}";

		/// <summary>
		/// スタミナローカルプッシュリクエスト
		/// </summary>
		public void ReqLocalNotificationStamina()
		{
			int currentStamina = WorkDataManager.instance.userData.userData.GetStamina();
			int maxStamina = (int)WorkDataManager.instance.userData.userData.staminaMax;

			OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}

			// Cancelling comes before the option and full-stamina checks, so turning the option
			// off or reaching the cap also removes a pending notice.
			omotePlugin.CancelLocalNotification(LN_LABEL_STAMINA);

			if (!LocalData.instance.option.isNoticeStamina)
			{
				return ;
			}

			if (currentStamina >= maxStamina)
			{
				return ;
			}

			long recoveryTime = (long)WorkDataManager.instance.userData.userData.recoveryTime;
			int oneStaminaRecoveryTime = GameDefine.STAMINA_RECOVERY_TIME;
			// This is the time left until the next point. For example, if the interval were 300
			// and 1000 seconds had passed since recoveryTime, 1000 % 300 = 100 and sec = 200.
			int sec = oneStaminaRecoveryTime - (int)(TimeUtil.GetServerTimeStamp() - recoveryTime) % oneStaminaRecoveryTime;

			// These are the points still missing after the next one. With current 10 and max 15
			// this gives 4, so 4 * 300 is added for a total of 1400.
			int staminaCount = maxStamina - currentStamina - 1;
			if (staminaCount > 0)
			{
				sec += staminaCount * oneStaminaRecoveryTime;
			}

			// Only the server-side difference carries over; it is added to the device clock.
			System.DateTime date = System.DateTime.Now.AddSeconds(sec);

			omotePlugin.ScheduleLocalNotification(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0126), date, LN_LABEL_STAMINA, LocalNotificationPriority.Normal, 1);
		}

		/// <summary>
		/// 依頼完了までのローカルプッシュリクエスト
		/// </summary>
		/// <param name="item"></param>
		public void ReqLocalNotificationRoomItem(RoomItemBase item)
		{
			if (!LocalData.instance.option.isNoticetRoom)
			{
				return ;
			}

			OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}
			
			// Masking with 65535 keeps the value at or below 65535, so it always fits the
			// five-digit format. The cancel methods apply the same mask.
			string label = string.Format(LN_LABEL_ROOMITEM, item.workItemData._serialID & 65535);

			string text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0127), item.workItemData._masterItem.name);

			// The due time is levelUpTime seconds from the moment of this call, not from a stored
			// start time.
			System.DateTime date = System.DateTime.Now.AddSeconds((int)item.workItemData._masterDetail.levelUpTime);
			omotePlugin.ScheduleLocalNotification(text, date, label, LocalNotificationPriority.Normal, 2);
		}


		/// <summary>
		/// 依頼完了までのローカルプッシュキャンセル
		/// </summary>
		/// <param name="item"></param>
		public void CancelLocalNotificationRoomItem(RoomItemBase item)
		{
			OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}

			string label = string.Format(LN_LABEL_ROOMITEM, item.workItemData._serialID & 65535);
			omotePlugin.CancelLocalNotification(label);
		}


		/// <summary>
		/// 依頼完了までのローカルプッシュキャンセル
		/// </summary>
		/// <param name="serialID"></param>
		public void CancelLocalNotificationRoomItem(int serialID)
		{
			OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}

			string label = string.Format(LN_LABEL_ROOMITEM, serialID & 65535);
			omotePlugin.CancelLocalNotification(label);
		}

		/// <summary>
		/// 宝箱完了までのローカルプッシュリクエスト
		/// </summary>
		/// <param name="deliveryBoxData"></param>
		public void ReqLocalNotificationDeliveryBox(RoomWorkItempDeliveryBoxData deliveryBoxData)
		{
			// Delivery boxes and ticket boards share the DB label format and the same scheduling
			// path.
			ReqLocalNotificationRoomItemCommon(deliveryBoxData._serialID, deliveryBoxData._lastCalcTime);
		}

		/// <summary>
		/// チケット完了までのローカルプッシュリクエスト
		/// </summary>
		/// <param name="ticketBoardData"></param>
		public void ReqLocalNotificationTicketBoard(RoomWorkItempTicketBoardData ticketBoardData)
		{
			ReqLocalNotificationRoomItemCommon(ticketBoardData._serialID, ticketBoardData._lastCalcTime);
		}		

		/// <summary>
		/// 贈り物部屋ローカルプッシュリクエスト
		/// </summary>
		/// <param name="giftData"></param>
		public void ReqLocalNotificationGift(RoomWorkItemGiftData giftData)
		{
		}
		

		/// <summary>
		/// 宝箱完了までのローカルプッシュリクエスト
		/// </summary>
		/// <param name="serialID"></param>
		/// <param name="lastCalcTime"></param>
		private void ReqLocalNotificationRoomItemCommon(int serialID, long lastCalcTime)
		{
			if (!LocalData.instance.option.isNoticetRoom)
			{
				return ;
			}

		    OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}
			

			MasterRoomItemDetail.RoomItemDetail dataDeleBoxDetail = null;
			MasterRoomItem.RoomItem dataItem = null;
			// The current room's items are searched first, then the other room's store; a returned
			// _serialID of -1 means no item was found there.
			RoomItemBase delBox = RoomSingleton<RoomItemManager>.instance.GetRoomItemFromSerialId(serialID);
			if (delBox != null)
			{
				dataItem = delBox.workItemData._masterItem;
				dataDeleBoxDetail = delBox.workItemData._masterDetail;
			}
			else
			{
				RoomWorkTempItemStoreHouseData otherRoomdelBox = RoomSingleton<RoomDataManager>.instance.GetOtherRoomItem(serialID);
				if (otherRoomdelBox._serialID == -1)
				{
					return ;
				}
				dataItem = otherRoomdelBox._masterItem;
				dataDeleBoxDetail = otherRoomdelBox._masterDetail;
			}
			if (dataItem == null || dataDeleBoxDetail == null)
			{
				return ;
			}

			string label = string.Format(LN_LABEL_DELBOX, serialID & 65535);
			string text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0128), dataItem.name);

			// For example, with lastCalcTime 1000 and effect values 60 and 10, the ready stamp is
			// 1000 + 600 = 1600.
			long recoveryStamp = lastCalcTime + ((int)dataDeleBoxDetail.effectValue1 * (int)dataDeleBoxDetail.effectValue2); // 回復したい時間
			// Any earlier notice under this label is removed first. If the item is already ready,
			// the method ends with nothing scheduled.
			omotePlugin.CancelLocalNotification(label);

			if (TimeUtil.GetServerTimeStamp() < recoveryStamp)		// まだ準備中
			{
				// Continuing the example, at server time 1200 the notice is set 400 seconds from
				// the device's current time.
				System.DateTime date = System.DateTime.Now.AddSeconds(recoveryStamp - TimeUtil.GetServerTimeStamp());
				omotePlugin.ScheduleLocalNotification(text, date, label, LocalNotificationPriority.Normal, 3);
			}
		}

		/// <summary>
		/// ローカルプッシュ予約キャンセル
		/// </summary>
		/// <param name="serialID"></param>
		public void CancelLocalNotificationRoomItemCommon(int serialID)
		{
			OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}
			
			// This builds the DB label, so it reaches delivery box and ticket board notices, not
			// the RI ones set by ReqLocalNotificationRoomItem.
			string label = string.Format(LN_LABEL_DELBOX, serialID & 65535);
			omotePlugin.CancelLocalNotification(label);
		}

		/// <summary>
		/// ゲリラガチャローカルプッシュ予約
		/// </summary>
		/// <param name="index"></param>
		public void ReqLocalNotificationGuerrilla(int index, long startStamp)
		{
			if (!LocalData.instance.option.isNoticeGuerrilla)
			{
				return ;
			}

			OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}
			
			string label = string.Format(LN_LABEL_GUERRILLA, index);
			string text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0152);

			// The value is the number of seconds until startStamp on the server clock.
			long startSec = startStamp - TimeUtil.GetServerTimeStamp();

			System.DateTime date = System.DateTime.Now.AddSeconds(startSec);
			
			omotePlugin.ScheduleLocalNotification(text, date, label, LocalNotificationPriority.Normal, 4);
		}

		/// <summary>
		/// ゲリラガチャローカルプッシュ予約キャンセル
		/// </summary>
		/// <param name="maxCount"></param>
		public void CancelAllLocalNotificationGuerrilla(int maxCount)
		{
			OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}
			
			// Only labels GU00 through the index maxCount - 1 are cancelled.
			for (int i=0; i<maxCount; ++i)
			{
				string label = string.Format(LN_LABEL_GUERRILLA, i);
				omotePlugin.CancelLocalNotification(label);
			}
		}
		
		/// <summary>
		/// ローカルプッシュの設定を更新する
		/// 主にルーム関係に対して行う
		/// </summary>
		public void UpdateNotificationSettings()
		{
			OmotePlugin omotePlugin = Cute.OmoteImpl.GetOmotePluginInstance();
			if (omotePlugin == null)
			{
				return ;
			}

			//全てのローカルプッシュ通知を有効・無効にする
			omotePlugin.SetNotificationsEnabled(LocalData.instance.option.isNoticeEvent);
			
			//お部屋系
			if (!LocalData.instance.option.isNoticetRoom)
			{
				// Clearing everything also drops the stamina and guerrilla notices. The stamina
				// notice is requested again at the end, so it returns if its option is on.
				omotePlugin.CancelAllLocalNotification();
			}
			
			//ゲリラガチャ
			if (!LocalData.instance.option.isNoticeGuerrilla)
			{
				// This covers guerrilla indexes 0 to 49.
				CancelAllLocalNotificationGuerrilla(50);
			}
			
			//スタミナ
			ReqLocalNotificationStamina();
		}
	}
}
