/*
 * Carries the id of the single present to receive.
 */
namespace Stage
{
		public class PresentReceiveParam : BaseParam
		{
			public long present_id;
		}
}
