/*
 * Buys a room music item and reports the player's new gold total through a callback. SetParameter
 * stores the callback and builds the payload, including the storage diff flag taken from the room
 * temp state. Parse, on an OK result, reads gold from data and passes it to the callback.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Stage
{
	public class RoomBuyMusicTask : BaseTask
	{
		/// <summary>
		/// 各パラメータ設定
		/// </summary>
		public class RoomBuyMusicTaskParam : BaseParam
		{
			public int room_item_id;
			public int storage_diff_enabled;
		}

		private Action<int> _buyMusicCallback;
		
		public RoomBuyMusicTask()
		{
			type = ApiType.Type.RoomBuyMusic;
		}
		
		public void SetParameter(int roomItemId,Action<int> callback)
		{
			_buyMusicCallback = callback;
			var userParam = new RoomBuyMusicTaskParam();
			userParam.room_item_id = roomItemId;
			userParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
			Params = userParam;
		}
		
		/// <summary>
		/// 戻り値をパースする
		/// </summary>
		/// <returns>レスポンスコード</returns>
		protected override int Parse()
		{
			int resultCode = base.Parse();
			//レスポンスコードが正常
			if (resultCode == network.GlobalDefine.RESULT_CODE_OK)
			{
				JsonData data = ResponseData["data"];
				int money = data["gold"].ToInt();
				// The callback is optional; when it is null, the gold value is read and dropped,
				// and local money is not updated here.
				if (_buyMusicCallback != null){
					_buyMusicCallback(money);
				}
			}

			return resultCode;
		}
	}
}
