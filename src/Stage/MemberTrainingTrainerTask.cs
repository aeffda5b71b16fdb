/*
 * Trains a card with trainer items. SetParameter turns the item dictionary into at most 20
 * entries, each with the item id, the count used and the count owned locally. Parse updates exp
 * and skill level and fills trainingTemp the same way as card training. It then subtracts the used
 * items from local item data.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Stage
{
	public class MemberTrainingTrainerTask : BaseTask
	{
		private int _baseSerialId;
		private Dictionary<int, int> _itemList = new Dictionary<int, int>();
		
		public MemberTrainingTrainerTask ()
		{
			type = ApiType.Type.MemberTrainingTrainer;
		}
		
		/// <param name="serialId">鍛えるカードのシリアルID</param>
		/// <param name="itemList">使用する訓練アイテムリスト key=アイテムID, value=アイテム数</param>
		public void SetParameter (int serialId, Dictionary<int,int> itemList)
		{
			WorkItemData workItemData = WorkDataManager.instance.itemData;
			
			MemberTrainingTrainerTaskParam param = new MemberTrainingTrainerTaskParam ();
			param.base_serial_id = serialId;

			int count = 0;
			foreach (KeyValuePair<int, int> item in itemList) {
				// Entries with a zero or negative count are skipped before the limit check, so
				// they take no slot.
				if (item.Value <= 0) {
					continue;
				}
				// Once 20 entries are filled, later items are not sent.
				if (count >= 20) {
					break;
				}
				
				param.item_list[count] = new MemberTrainingTrainerTaskParam.ItemList();
				param.item_list[count].id = item.Key;
				param.item_list[count].number = item.Value;
				// own_num reports 0 for an item id that is missing from local data.
				if (workItemData.dictionary.ContainsKey(item.Key)) {
					param.item_list[count].own_num = (int)workItemData.dictionary[item.Key].num;
				} else {
					param.item_list[count].own_num = 0;
				}
				count++;
			}
			
			_baseSerialId = serialId;
			_itemList = itemList;
			
			// Resize trims the unused null slots, so two valid items leave an array of length two.
			System.Array.Resize (ref param.item_list, count);
			
			Params = param;
		}
		
		protected override int Parse ()
		{
			int result = base.Parse ();
			
			// 失敗したら返す
			if (result != 1) {
				return result;
			}

			TempData.TrainingTempData trainingTempData = SingletonMonoBehaviour<TempData>.instance.trainingTemp;

			JsonData resultData = ResponseData ["data"];
			
			// 訓練中のカードを探す
			WorkCardData workCardData = WorkDataManager.instance.cardData;
			// The gain is after_exp minus this card's exp, which is read before it is overwritten.
			WorkCardData.CardData beforeCardData = workCardData.GetCardDataWithSerial (_baseSerialId);
			
			// レスポンスからステータス系を上書きする
			trainingTempData.getExp = (resultData ["after_exp"].ToInt () - beforeCardData.exp);
			beforeCardData.exp = resultData ["after_exp"].ToInt ();
			beforeCardData.SetLiveSkillLevel (resultData ["after_skill_level"].ToInt ());
			
			// success_type 2 sets successFlag; other values clear it.
			if (resultData ["success_type"].ToInt() == 2) {
				trainingTempData.successFlag = true;
			} else {
				trainingTempData.successFlag = false;
			}
			
			// レスポンスで訓練後のカードのスキルレベルが訓練前のスキルレベルより大きい場合はスキル上昇フラグON
			if( trainingTempData.beforeSkillLevel < resultData["after_skill_level"].ToInt() ) {
				trainingTempData.beforeSkillFlag = true;
			}else{
				trainingTempData.beforeSkillFlag = false;
			}
			
			// 指定したカードの強化にアイテムを使った場合、ワーク領域のアイテム所持数も更新する
			WorkItemData workItemData = WorkDataManager.instance.itemData;
			// Subtraction walks the stored dictionary and skips non-positive counts the same way
			// SetParameter did.
			foreach (KeyValuePair<int, int> item in _itemList) {
				if (item.Value <= 0) {
					continue;
				}
				workItemData.Sub(item.Key, item.Value);
			}
			
			return result;
		}
	}
}
