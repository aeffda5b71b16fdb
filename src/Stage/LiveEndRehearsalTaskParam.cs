/*
 * Request body for ending a rehearsal: live detail id, play results and skill log values, filled
 * by LiveEndRehearsalTask.SetParameter.
 */
namespace Stage
{
	public class LiveEndRehearsalTaskParam : BaseParam
	{
		public class LiveDatas
		{
			public int score;

			public int combo;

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

		public int live_detail_id;

		/// <summary>
		/// Created up front so SetParameter can assign the nested fields directly.
		/// </summary>
		public LiveDatas live_datas = new LiveDatas();

		public LogParams log_params = new LogParams();
	}
}
