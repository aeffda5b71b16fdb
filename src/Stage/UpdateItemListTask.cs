/*
 * Sends item id and count pairs with a present flag to the update-item-list API. SetParameter must
 * run first to set Params. Parse returns any base result other than 1 unchanged, and on 1 it logs
 * the response as JSON.
 */
namespace Stage
{
	/// <summary>
	/// アイテム更新
	/// </summary>
	public class UpdateItemListTask:BaseTask
	{
		public UpdateItemListTask()
		{
			type = ApiType.Type.UpdateItemList;
		}

		public void SetParameter(UpdateItemListParam.ItemData[] update_item_list, bool is_present)
		{
			UpdateItemListParam param = new UpdateItemListParam();
			param.update_item_list = update_item_list;
			param.is_present = is_present ;
			Params =  param;
		}

		protected override int Parse()
		{
			Debug.Log("UpdateItemListTask.Parse");
			var ret = base.Parse();
			if (ret != 1)
			{
				return ret;
			}

			Debug.Log(ResponseData.ToJson());
			return ret;
		}

	}
}
