/*
 * Request body for updating items: item id and count pairs, plus a present flag.
 */
namespace Stage
{
	public class UpdateItemListParam : BaseParam
	{
		public ItemData[] update_item_list;
		public bool is_present;
		public class ItemData
		{
			public int item_id;
			public int num;
		}
	}

}
