/*
 * Sends a payment-cancel request for one store product id, and clears Payment.IsPurchasing when
 * the base parse reports result code 1.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
	public class PaymentCancelTask : NetworkTask
	{
		public PaymentCancelTask()
		{
			type = ApiType.Type.PaymentCancel;
		}

		public void SetParameter(string selectedstoreProductId)
		{
			var param = new PaymentStartCancelParams();
			param.payment.product_id = selectedstoreProductId;
			this.Params = param;
		}
		
		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}
			// Only a successful cancel clears the purchasing flag; failure codes leave it set.
			Payment.IsPurchasing = false;
			return resultCode;
		}
	}

	public class PaymentStartCancelParams : PostParams
	{
		public Payment payment = new Payment();

        public class Payment
        {
            public string product_id = string.Empty;
        }
    }
}
