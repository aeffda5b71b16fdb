/*
 * Request fields for the medley unit-setting call, filled by MedleySetUnitTask.SetParameter.
 */
namespace Stage
{
	//------------------------------------------------------------
	/**
	 * @brief   メドレースタンバイ編成パラメータ
	 */
	//------------------------------------------------------------
	public class MedleySetUnitTaskParam : BaseParam
	{
		public int live_setting;
		public int unit_id;
		public int client_state;
		public int medley_step;
		public int live_start_token;
		public int live_play_mode;
		public int[] mainmember_serial_ids;
		/// <summary>
		/// Length follows the supporter count, while the two main member arrays are always five
		/// long.
		/// </summary>
		public int[] backmember_serial_ids;
		public int[] mainmember_dress_types;
	}

}//namespace Stage
