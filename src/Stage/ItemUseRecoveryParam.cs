/*
 * Request body for ItemUseRecoveryTask; own_num is the held count.
 */
namespace Stage
{
	public class ItemUseRecoveryParam : BaseParam
	{
		public int item_id;
		public int use_num;
		public int own_num;	//所持数チェック用
	}
}
