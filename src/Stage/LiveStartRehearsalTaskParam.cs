/*
 * Request body for the rehearsal live start call. LiveStartRehearsalTask.SetParameter fills it and
 * assigns it to Params, with live_info grouping the unit, supporter and member serial ids.
 */
using LitJson;
using Cute;

namespace Stage
{
	public class LiveStartRehearsalTaskParam : BaseParam
	{
		/// <summary>
		/// Both arrays are null in default(LiveInfo) until SetParameter assigns them.
		/// </summary>
		public struct LiveInfo
		{
			public int supporter_id;

			public int unit_id;

			public int supporter_serial_id;

			public int[] mainmember_serial_ids;

			public int[] backmember_serial_ids;
		}

		public int live_id;

		public int live_detail_id;

		public LiveStartRehearsalTaskParam.LiveInfo live_info;

		public int live_start_token;

		public int live_setting;

		public int live_play_mode;

		public int event_atapon_user_bet;

		public int event_atapon_stamina_multiple;

		public int own_num;

		public int guest_reload_count;

		public LiveStartRehearsalTaskParam()
		{
			this.live_id = 0;
			this.live_detail_id = 0;
			this.live_info = default(LiveStartRehearsalTaskParam.LiveInfo);
			this.live_start_token = 0;
			this.live_setting = 0;
			this.live_play_mode = 0;
			this.event_atapon_user_bet = 0;
			this.event_atapon_stamina_multiple = 0;
			this.own_num = 0;
			this.guest_reload_count = 0;
		}
	}
}
