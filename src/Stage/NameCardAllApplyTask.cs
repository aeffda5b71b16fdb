/*
 * Sends the pending apply and exchanged id lists held in TempData as one bulk name card request;
 * the reply needs nothing beyond the base result check.
 */
using System;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ネームカード全員申請API
	/// </summary>
	public class NameCardAllApplyTask : BaseTask {
		
		public NameCardAllApplyTask(){
			type		= ApiType.Type.NameCardAllApply;
		}

		public void SetParameter() {
			TempData.NameCardAllApply nameCardAllApply = SingletonMonoBehaviour<TempData>.instance.nameCardAllApply;

			// ToArray copies the lists, so later changes to TempData do not alter the prepared
			// request.
			int[] tempApplyIds = nameCardAllApply._applyIdList.ToArray();
			int[] tempExchangedIds = nameCardAllApply._exchangedIdList.ToArray();

			NameCardAllApplyTaskParam param = new NameCardAllApplyTaskParam();

			param.apply_ids = tempApplyIds;
			param.exchanged_ids = tempExchangedIds;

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

			return result;
		}

		public class NameCardAllApplyTaskParam : BaseParam {
			public int[] apply_ids;
			public int[] exchanged_ids;
		}
	}
}
