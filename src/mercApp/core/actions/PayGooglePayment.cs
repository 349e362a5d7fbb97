/*
 * Sends a Google Play purchase's receipt JSON and its signature together in one request.
 */
using mercApp.models;

namespace mercApp.core.actions {
	public class PayGooglePayment : AbstractUpdate<DefaultResult> {
		public PayGooglePayment(string receiptJsonString, string signature) 
			: base("payGooglePayment") {
			AddField("receiptJsonString", receiptJsonString);
			AddField("signature", signature);
		}
	}
}
