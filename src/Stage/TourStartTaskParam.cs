/*
 * Request body for TourStartTask. live_unit_set_list starts with three slots, and each entry
 * starts with five main-member serials and five dress types. Back-member arrays are sized by the
 * caller, and the caller resizes the list to the tour's live count.
 */
namespace Stage
{
	public class TourStartTaskParam : BaseParam
	{
		public int event_id;
		public int tour_detail_id;
		public int live_start_token;
		public int client_state;
		public int live_step;
		public int live_setting;
		public int live_play_mode;
		public int use_live_item_id;
		public int start_life;
		public TourStartTaskParam.LiveUnitSetList[] live_unit_set_list = new TourStartTaskParam.LiveUnitSetList[3];
		public class LiveUnitSetList
		{
			public int live_detail_id;
			public int unit_id;
			public int[] backmember_serial_ids;
			public int[] mainmember_serial_ids = new int[5];
			public int[] mainmember_dress_types = new int[5];
		}
	}
}
