/*
 * Sends a single purchase receipt string in a payment request.
 */
using mercApp.models;

namespace mercApp.core.actions {
	public class PayMicrosoftPayment : AbstractUpdate<DefaultResult> {
		public PayMicrosoftPayment(string receipt) 
			: base("payApplePayment") {
			AddField("receipt", receipt);
		}
	}
}
