/*
 * Raises an idol's four potential values by using items. SetParameter sends the requested
 * increases and the item list, and keeps the id and the items. On success, Parse writes the
 * server's after values into the character data and lowers the local count of each used item.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberPotentialUpTask : BaseTask
	{
		private int _charaId;
		private MemberPotentialUseItemInfo[] _useItem;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MemberPotentialUpTask ()
		{
			type = ApiType.Type.MemberPotentialUp;
		}
		
		/// <param name="charaId">アイドルID</param>
		/// <param name="addVocalLevel">増加Vo値</param>
		/// <param name="addDanceLevel">増加Da値</param>
		/// <param name="addVisualLevel">増加Vi値</param>
		/// <param name="addLifeLevel">増加Li値</param>
		public void SetParameter (int charaId, int addVocalLevel, int addDanceLevel, int addVisualLevel, int addLifeLevel, 
			MemberPotentialUseItemInfo[] useItemInfo)
		{
			_charaId = charaId;
			// The item array is shared with the request and walked in Parse, so it must not be
			// null.
			_useItem = useItemInfo;
			
			MemberPotentialUpTaskParam param = new MemberPotentialUpTaskParam ();
			param.chara_id = charaId;
			param.add_param_1 = addVocalLevel;
			param.add_param_2 = addDanceLevel;
			param.add_param_3 = addVisualLevel;
			param.add_param_4 = addLifeLevel;
			param.item_list = useItemInfo;
			
			Params = param;
		}
		
		/// <summary>
		/// レスポンスのパラメータ
		/// </summary>
		/// <returns>処理結果</returns>
		protected override int Parse ()
		{
			// タスク完了処理
			int result = base.Parse ();
			
			// 失敗したら返す
			if (result != 1) {
				return result;
			}
			
			// 作業用メモリ
			WorkCharaData workCharaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
			
			// 更新後の潜在能力値
			int potenVocalLevel = ResponseData["data"]["after_param_1"].ToInt();
			int potenDanceLevel = ResponseData["data"]["after_param_2"].ToInt();
			int potenVisualLevel = ResponseData["data"]["after_param_3"].ToInt();
			int potenLifeLevel = ResponseData["data"]["after_param_4"].ToInt();
			
			// The absolute after_param values from the response are stored, not the increases that
			// were sent.
			workCharaData.SetCharaPotential(_charaId, potenVocalLevel, potenDanceLevel, potenVisualLevel, potenLifeLevel);
			

			// 指定したカードの強化にアイテムを使った場合、ワーク領域のアイテム所持数も更新する
			for (int i=0; i<_useItem.Length; i++) {
				int itemId = _useItem[i].id;
				WorkItemData.ItemData itemData = null;
				// TryGetValue leaves itemData null for an id not held locally, and such items are
				// skipped.
				SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.TryGetValue(itemId, out itemData);
				
				// 該当データなし（≒所持アイテム数0）を弾く
				if (itemData != null) {
					// The count drops by the amount used, so num 10 with number 3 leaves 7; the
					// result is not clamped at zero.
					itemData.num -= _useItem[i].number;
				}
			}
			
			return result;
		}
	}
}
