/*
 * Holds a response header and shop lineup array, with private setters.
 */
using UnityEngine;

namespace Cute
{
	public class PaymentItemListResponse
	{
        public PaymentItemListResponse()
        {
        }
		public Header data_headers { get; private set; }
        public MasterShopLineup[] data { get; private set; }
	}
}
