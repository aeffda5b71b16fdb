/*
 * Request body for AddUserTipsTask: checked TIPS ids and the first-load flag.
 */
namespace Stage
{
	public class AddUserTipsParam : BaseParam
	{
		public int[] tips_id_list;
		public int get_tips;

		public AddUserTipsParam()
		{
		}
	}
}
