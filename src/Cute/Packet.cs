namespace Cute
{
	/// <summary>
	/// Result codes of the application server that callers compare with a task's result code.
	/// </summary>
	public class Packet
	{
		public enum ErrorCode
		{
			/// <summary>
			/// The spent jewels did not match the shop's cost.
			/// </summary>
			BUY_COST_ID_MATCH_ERROR = 0,	// guess: no number in the code; no server code is 0

			/// <summary>
			/// Not enough jewels, tickets or medals: 2051 (LiveDefine.ERROR_CODE_NOT_ENOUGH_MONEY,
			/// GachaSelectDefine.ApiError.RC_NOT_ENOUGH_ERROR).
			/// </summary>
			JEWEL_NOT_ENOUGH = 2051,
			SCOUTED_SCOUT_NOT_ENOUGH = 2051,
		}
	}
}
