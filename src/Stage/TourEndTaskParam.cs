/*
 * Request body for ending a tour live. It identifies the tour detail, step and start token, and
 * carries the play result counts and the skill log data. The nested result and log objects are
 * created with the parameter, so callers can fill them directly.
 */
namespace Stage
{
	public class TourEndTaskParam : BaseParam
	{
		public int tour_detail_id;
		public int live_step;
		public int live_start_token;
		public int client_state;
		public TourEndTaskParam.LiveDatas live_datas = new TourEndTaskParam.LiveDatas();
		public TourEndTaskParam.LogParams log_params = new TourEndTaskParam.LogParams();
		public class LiveDatas
		{
			public int life;
			public int score;
			public int combo;
			public int max_combo;
			public int perfect;
			public int great;
			public int nice;
			public int bad;
			public int miss;
		}
		public class LogParams
		{
			public int skill_seed;
			public int[] skill_appear_array;
		}
	}
}
