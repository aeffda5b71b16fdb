/*
 * Request body for TourTopLoadTask; resend_flag is 1 for a resend and 0 otherwise.
 */
namespace Stage
{
	public class TourTopLoadTaskParam : BaseParam
	{
		public int resend_flag;
	}
}
