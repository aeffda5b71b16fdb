/*
 * Request parameter fields for a load call, covering tutorial, live selection, view times and load
 * state.
 */
using UnityEngine;

namespace Stage
{
	public class LoadTaskParam : BaseParam
	{
		public int tutorial_flag;

		public int live_detail_id;
		public int live_setting;
		public int live_state;

		public long friend_view_time;
		public long name_card_view_time;

		public int load_state;
	}
}
