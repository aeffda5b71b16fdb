/*
 * Requests the card list of one card storage and merges it into the local card and storage data.
 * SetParameter keeps the storage id so that Parse can clear that storage's list first. Parse then
 * enters every returned card into the storage that its protect value points to. Cards not yet
 * known locally are created in full, while known cards only get their storage index refreshed.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberCardStorageCardListParam : BaseParam
	{
		public int serial_id;
	}
	
	public class MemberCardStorageCardListTask : BaseTask
	{
		private int _storageId;
		
		public MemberCardStorageCardListTask()
		{
			type = ApiType.Type.MemberCardStorageCardList;
		}
		
		/// <param name='storageId'>
		/// Storage identifier.
		/// </param>
		public void SetParameter(int storageId)
		{
			MemberCardStorageCardListParam param = new MemberCardStorageCardListParam();
			param.serial_id = storageId;
			_storageId = storageId;
			
			Params = param;
		}
		
		
		protected override int Parse()
		{
			int result = base.Parse();
			
			if (result != 1) {
				return result;
			}
			
			WorkCardData workCardData = WorkDataManager.instance.cardData;
			// Clearing first means that cards no longer returned drop out of this storage's list
			// before entries are added again.
			WorkCardStorage.CardStorage storage = WorkDataManager.instance.cardStorage.GetCardStorage(_storageId);
			storage.ClearList();
			
			JsonData cardStorageCardList = ResponseData ["data"]["storage_card_list"];
			for (int i=0; i<cardStorageCardList.Count; i++) {
				JsonData cardItem = cardStorageCardList[i];
				int serialId = (int)cardItem["serial_id"];
				if (!workCardData.ContainsSerialId(serialId)) {
					WorkCardData.CardData data = workCardData.AddCardData((int)cardItem["serial_id"]);
					data.SetCardId((int)cardItem["card_id"]);
					data.step = (int)cardItem["step"];
					data.exp = (int)cardItem["exp"];
					data.love = (int)cardItem["love"];
					data.SetLiveSkillLevel((int)cardItem["skill_level"]);
					
					int protect = (int)cardItem["protect"];
					// The protect value packs two things: bit 0 is the protect flag and the tens
					// part is the storage index. For example, 31 gives protected and storage 3,
					// and 20 gives unprotected and storage 2.
					int protectFlag = protect & 0x1;
					data.isProtect = protectFlag == 1;
					
					int cardStorageIndex = (int)Mathf.Floor(protect / 10f);
					data.cardStorageIndex = cardStorageIndex;
					
					SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(cardStorageIndex).EnterStorage(serialId);
				} else {
					// Known cards keep their other fields and their protect flag; only the storage
					// index and the storage entry are updated.
					WorkCardData.CardData data = workCardData.GetCardDataWithSerial(serialId);
					int protect = (int)cardItem["protect"];
					int cardStorageIndex = (int)Mathf.Floor(protect / 10f);
					data.cardStorageIndex = cardStorageIndex;
					SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(cardStorageIndex).EnterStorage(serialId);
				}
			}
			
			
			return result;
		}
	}
}
