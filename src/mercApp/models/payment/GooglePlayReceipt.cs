/*
 * Carries a Google Play purchase receipt: its JSON and signature strings.
 */
namespace mercApp.models.payment {
    public class GooglePlayReceipt {

        public string json;
        public string signature;
    }
}
