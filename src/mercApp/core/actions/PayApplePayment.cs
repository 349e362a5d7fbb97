/*
 * Sends an Apple purchase receipt string to the server.
 */
namespace mercApp.core.actions {
	public class PayApplePayment : AbstractUpdate<DefaultResult> {
		public PayApplePayment(string receipt) 
			: base("payApplePayment") {
			AddField("receipt", receipt);
		}
	}
}
