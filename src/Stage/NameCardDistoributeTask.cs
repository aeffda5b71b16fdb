/*
 * Sends a single name card id for distribution; the reply is checked only by the base parse, and
 * nothing local changes.
 */
using System;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ネームカード配布API
	/// </summary>
	public class NameCardDistoributeTask : BaseTask {
		
		public NameCardDistoributeTask(){
			type		= ApiType.Type.NameCardDistribute;
		}

		public void SetParameter(string nameCardId) {
			NameCardDistoributeTaskParam param = new NameCardDistoributeTaskParam();
			param.name_card_id = nameCardId;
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


		public class NameCardDistoributeTaskParam : BaseParam {
			public string name_card_id;
		}
	}
}
