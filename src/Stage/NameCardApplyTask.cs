/*
 * Sends a name card request for a single card id, then stores the other party's name and the apply
 * state from the reply in TempData.nameCardTempState. Each field is written only when its key is
 * present, so an absent key keeps the previous value.
 */
using System;
using UnityEngine;
using LitJson;

namespace Stage
{
	/// <summary>
	/// ネームカード申請API
	/// </summary>
	public class NameCardApplyTask : BaseTask {
		
		public NameCardApplyTask(){
			type		= ApiType.Type.NameCardApply;
		}

		public void SetParameter(string nameCardId, int idType) {
			NameCardApplyTaskParam param = new NameCardApplyTaskParam();
			param.name_card_id = nameCardId;
			// idType is passed through unchanged as viewer_id_flag.
			param.viewer_id_flag = idType;
			Params = param;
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

			//他人のネームカード情報
			if (data.Keys.Contains("name"))
			{
				SingletonMonoBehaviour<TempData>.instance.nameCardTempState._otherName = data["name"].ToString();
			}

			//申請状態を確認
			if (data.Keys.Contains("state"))
			{
				SingletonMonoBehaviour<TempData>.instance.nameCardTempState._applyState = data["state"].ToInt();
			}

			return result;
		}

		public class NameCardApplyTaskParam : BaseParam {
			public string name_card_id;
			public int viewer_id_flag;
		}
	}
}
