/*
 * Rejects name card requests by id. Ids the server reports as rejected are removed from TempData's
 * cached list, and their count is stored in _successNameCardIdCount. Unlike deletion, the stored
 * card total is not changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Stage
{
	/// <summary>
	/// ネームカード否認API
	/// </summary>
	public class NameCardDenyTask : BaseTask {
		
		public NameCardDenyTask(){
			type		= ApiType.Type.NameCardDeny;
		}

		public void SetParameter(string[] nameCardIds) {
			NameCardDenyTaskParam param = new NameCardDenyTaskParam();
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
			
			//拒絶成功したネームカードの削除処理
			if (data.Keys.Contains("success_name_card_ids"))
			{
				JsonData successList = data["success_name_card_ids"];
				for (int i = 0; i < successList.Count; i++) 
				{
					// Matching is by exact string equality between the response value and
					// _nameCardId.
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
				// This counts the response list, which may differ from the number of entries
				// actually removed locally.
				tempData.nameCardTempData._successNameCardIdCount = successList.Count;
			}
			
			return result;
		}

		public class NameCardDenyTaskParam : BaseParam {
			public string[] name_card_ids;
		}
	}
}
