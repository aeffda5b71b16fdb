/*
 * Deletes name cards by id. On success it drops the returned ids from TempData's cached name card
 * list, records how many were reported deleted, and lowers the stored card total by that count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Stage
{
	/// <summary>
	/// ネームカード削除API
	/// </summary>
	public class NameCardDeleteTask : BaseTask {
		
		public NameCardDeleteTask(){
			type		= ApiType.Type.NameCardDelete;
		}

		public void SetParameter(string[] nameCardIds) {
			NameCardDeleteTaskParam param = new NameCardDeleteTaskParam();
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

			//削除成功したネームカードの削除処理
			if (data.Keys.Contains("success_name_card_ids"))
			{
				JsonData successList = data["success_name_card_ids"];
				for (int i = 0; i < successList.Count; i++) 
				{
					// Matching is by exact string equality between the response value and the
					// cached _nameCardId.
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
				tempData.nameCardTempData._successNameCardIdCount = successList.Count;
				// Uses the response list size, so a reply with 3 ids lowers _nameCardNum by 3
				// whether or not those ids were cached locally.
				tempData.nameCardTempData._nameCardNum -= successList.Count;
			}

			return result;
		}

		public class NameCardDeleteTaskParam : BaseParam {
			public string[] name_card_ids;
		}
	}
}
