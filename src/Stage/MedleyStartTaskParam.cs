/*
 * Request fields for the medley start call, all filled by MedleyStartTask.SetParameter.
 */
namespace Stage
{
	//------------------------------------------------------------
	/**
	 * @brief   メドレースタートパラメータ
	 */
	//------------------------------------------------------------
	public class MedleyStartTaskParam : BaseParam
	{
		public int live_start_token;
		public int difficulty_type;
		public int client_state;
		public int medley_step;
		public int get_effect_info;
	}
}
