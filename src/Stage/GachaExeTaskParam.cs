/*
 * Request body for GachaExeTask, filled by its SetParameter.
 */
namespace Stage
{
	public class GachaExeTaskParam : BaseParam
	{
		public int gacha_id;
		public int number;
		public int draw_type;
		public int own_num;
		public int load_source_gacha_id;
	}
}
