/*
 * Continue pre-process request fields, without a continue hash.
 */
namespace Stage
{
	public class LiveContinuePreProcessTaskParam : BaseParam
	{
		public int live_detail_id;
		public int notes_number;
		public int total_jewel;
		public int event_type;
	}
}
