/*
 * Sends name card ids to accept and reconciles the cached name card list with the reply. Ids
 * listed in success_name_card_ids and delete_name_card_ids are removed from TempData's list by
 * string comparison. The sizes of the success, delete and failed lists are stored in
 * nameCardTempData for later use. Any list absent from the response leaves its count as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Stage
{
	/// <summary>
	/// ネームカード許可API
	/// </summary>
	public class NameCardAcceptTask : BaseTask {
		
		public NameCardAcceptTask(){
			type		= ApiType.Type.NameCardAccept;
		}

		public void SetParameter(string[] nameCardIds) {
			NameCardAcceptTaskParam param = new NameCardAcceptTaskParam();
			param.name_card_ids = nameCardIds;
			Params	= param;
		}
		
		/// <summary>
		/// レスポンスデータをパースする
		/// </summary>
		protected override int Parse() {
			int result = base.Parse ();
			if (result != 1) {
				return result;
			}


			JsonData data = ResponseData["data"];
			TempData tempData = SingletonMonoBehaviour<TempData>.instance;

			List<TempData.NameCardListTempData> nameCardlistTempList = tempData.nameCardListTempList;

			//許可成功したネームカードの削除処理
			if (data.Keys.Contains("success_name_card_ids"))
			{
				JsonData successList = data["success_name_card_ids"];
				for (int i = 0; i < successList.Count; i++) 
				{
					// Ids are compared as strings, so the JSON value's ToString form must equal
					// _nameCardId exactly.
					string nameCardId = successList[i].ToString();

					for (int j = 0; j < nameCardlistTempList.Count; j++) 
					{
						TempData.NameCardListTempData tempNameCardData = nameCardlistTempList[j];

						if (nameCardId == tempNameCardData._nameCardId)
						{
							nameCardlistTempList.RemoveAt(j);
                        }
					}
				}
				// The count is the size of the response list, not the number of cached entries
				// actually removed.
				tempData.nameCardTempData._successNameCardIdCount = successList.Count;
			}

			
			//失敗状態のネームカードの削除処理
			if (data.Keys.Contains("delete_name_card_ids"))
			{
				JsonData deleteList = data["delete_name_card_ids"];
				for (int i = 0; i < deleteList.Count; i++) 
				{
					string nameCardId = deleteList[i].ToString();

					for (int j = 0; j < nameCardlistTempList.Count; j++) 
					{
						TempData.NameCardListTempData tempNameCardData = nameCardlistTempList[j];

						if (nameCardId == tempNameCardData._nameCardId)
						{
							nameCardlistTempList.RemoveAt(j);
						}
					}
				}
				tempData.nameCardTempData._deleteNameCardIdCount = deleteList.Count;
			}

			//許可に失敗したネームカードの個数確認
			if (data.Keys.Contains("failed_name_card_ids"))
			{
				// Failed ids are only counted; their entries stay in the cached list.
				JsonData failedCount = data["failed_name_card_ids"];
				tempData.nameCardTempData._failedNameCardIdCount = failedCount.Count;
			}

			return result;
		}

		public class NameCardAcceptTaskParam : BaseParam {
			public string[] name_card_ids;
		}
	}
}
