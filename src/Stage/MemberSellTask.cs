/*
 * Sells cards by sending their positive serials. On success, the cards are deleted locally,
 * add_gold is added to the user's money and price is kept on the task. The header and the money
 * display are then refreshed.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberSellTask : BaseTask
	{
		private int _price;
		private int _addMoney;
		private int[] _serialIds = new int[20];



		public MemberSellTask ()
		{
			type = ApiType.Type.MemberSell;
		}

		public int price {
			get {
				return this._price;
			}
			set {
				this._price = value;
			}
		}

		public int addMoney {
			get {
				return this._addMoney;
			}
			set {
				this._addMoney = value;
			}
		}
		public void SetParameter (int[] serialIds)
		{
			MemberSellTaskParam param = new MemberSellTaskParam ();
			int count = 0;
			for (int i=0; i<serialIds.Length; i++) {
				if (serialIds [i] > 0) {
					param.serial_ids [count] = serialIds [i];
					count++;
				}
			}
			
			// The caller's array is stored by reference, and its sold entries are zeroed in Parse.
			_serialIds = serialIds;
			System.Array.Resize (ref param.serial_ids, count);
			
			Params = param;
		}
		
		protected override int Parse ()
		{
			int result = base.Parse ();
			
			if (result != 1) {
				return result;
			}
			
			JsonData resultData = ResponseData ["data"];
			
			WorkCardData workCardData = WorkDataManager.instance.cardData;
			
			for (int i=0; i<_serialIds.Length; i++) {
				if (_serialIds [i] > 0) {
					workCardData.DeleteCardData (_serialIds [i]);
					_serialIds [i] = 0;
				}
			}
			// 獲得ゴールドを計算する
			WorkUserData.UserData userData = WorkDataManager.instance.userData.userData;
			// The new balance is local money plus add_gold, so 1000 plus 250 gives 1250; no total
			// balance is read from the response.
			this.addMoney = resultData["add_gold"].ToInt();
			int getGold = userData.money + this.addMoney;
			userData.money = getGold;
			this.price = resultData["price"].ToInt();
			// Money is written before both refresh calls, so they show the updated amount.
			SingletonMonoBehaviour<SceneManager>.instance.SetHeaderUserDataUpdate ();
			// 所持金の更新
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();
				
			return result;
		}
	}
}
