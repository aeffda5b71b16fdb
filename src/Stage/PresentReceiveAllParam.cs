/*
 * Carries time, reward-type, attribute and rarity filters plus an order flag.
 */
namespace Stage
{
		public class PresentReceiveAllParam : BaseParam
		{
			public int time_filter;
			public int type_filter;
			public int attr_info;
			public int rare_info;
			public int desc_flag;
		}
}
