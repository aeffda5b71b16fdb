/*
 * Request fields for a ranking page: month flag and page number.
 */
namespace Stage
{
		public class ProducerRankingTaskParam : BaseParam
		{
			public int back_mo_flag;
			public int page;
		}
}
