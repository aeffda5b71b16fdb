/*
 * Request body for discarding a started live, filled by LiveDiscardStartTask.SetParameter.
 */
namespace Stage
{
	public class LiveDicardStartParam : BaseParam
	{
		public struct LiveInfo
		{
			public int supporter_id;

			public int unit_id;

			public int supporter_serial_id;

			public int[] backmember_serial_ids;
		}

		public int live_id;

		public int live_detail_id;

		public int event_type;

		public int live_start_token;

		public int live_setting;

		public int live_play_mode;

		public int is_rehearsal;

		/// <summary>
		/// The struct default leaves backmember_serial_ids null when SetParameter finds no source
		/// list.
		/// </summary>
		public LiveInfo live_info = default(LiveInfo);
	}
}
