/*
 * Request body for TourRankingTask, holding the ranking type and the page number to fetch.
 */
namespace Stage
{
	public class TourRankingTaskParam : BaseParam
	{
		public int ranking_type;
		public int page;
	}
}
