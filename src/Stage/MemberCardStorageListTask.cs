/*
 * Fetches every card storage and registers each one locally with its name, capacity and current
 * card count.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberCardStorageListParam : BaseParam
	{
		
	}
	
	public class MemberCardStorageListTask : BaseTask
	{
		public MemberCardStorageListTask()
		{
			type = ApiType.Type.MemberCardStorageList;
		}
		
		public void SetParameter()
		{
			MemberCardStorageListParam param = new MemberCardStorageListParam();
			Params = param;
		}
		
		protected override int Parse()
		{
			int result = base.Parse();
			
			if (result != 1) {
				return result;
			}
			
			WorkCardStorage workCardStorageData = WorkDataManager.instance.cardStorage;
			
			JsonData resultData = ResponseData ["data"];
			
			JsonData cardStorageList = resultData ["card_storage_list"];
			// If card_storage_list is not an array, nothing is registered and the call still
			// returns success.
			if (cardStorageList.IsArray) {
				for (int i = 0; i < cardStorageList.Count; i++) {
					int serialId = cardStorageList [i] ["serial_id"].ToInt ();
					int currentCardNum = cardStorageList [i] ["current_card_num"].ToInt ();
					int maxCardNum = cardStorageList [i]["max_card_num"].ToInt ();
					string name = cardStorageList [i]["name"].ToString ();
					// memberCount is set through a lookup by serialId right after AddCardStorage,
					// so that call must leave an entry for the id.
					workCardStorageData.AddCardStorage (serialId, name, maxCardNum);
					workCardStorageData.GetCardStorage(serialId).memberCount = currentCardNum;
				}
			}
		
			
			return result;
		}
	}
}
