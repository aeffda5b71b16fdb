/*
 * Request body holding up to 20 serials of the cards to sell.
 */
using UnityEngine;

namespace Stage
{
	public class MemberSellTaskParam : BaseParam
	{
		public int[] serial_ids = new int[20];
	}
}
