namespace Stage
{
	/// <summary>
	/// The tour event's ranking page. It pages and shows its ranking as the producer fan ranking
	/// does; TourRankingTask fills it.
	/// </summary>
	public class TourRanking : ProducerFanRanking
	{
	}
}
