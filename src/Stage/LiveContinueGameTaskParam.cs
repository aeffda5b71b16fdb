/*
 * Continue request body; only LiveContinueGameTask sets continue_hash.
 */
namespace Stage
{
	public class LiveContinueGameTaskParam : BaseParam
	{
		public int live_detail_id;
		public int notes_number;
		public int total_jewel;
		public int event_type;
		public string continue_hash;
	}
}
