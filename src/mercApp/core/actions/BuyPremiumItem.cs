/*
 * Sends buyPremiumItem for a premium item type present in Models.con; once the server accepts it,
 * reports the user, the item and its coin price to analytics.
 */
using System;
using Analytics = UnityEngine.Analytics.Analytics;

namespace mercApp.core.actions {

	public sealed class BuyPremiumItem : AbstractUpdate<DefaultResult> {

		/// <summary>
		/// Remembered so OnSuccess can look the item up again.
		/// </summary>
		private string _boughtItem;
		
		public BuyPremiumItem(string type) : base("buyPremiumItem") {
			if(!models.Models.con.premiumItems.ContainsKey(type)) {
				throw new ArgumentException("type = " + type);
			}
			_boughtItem = type;
			AddField("type", type);
		}

		protected override void OnSuccess(DefaultResult result) {
			var item = models.Models.con.premiumItems[_boughtItem];
			Analytics.CustomEvent(
				"buyPremiumItem",
				new System.Collections.Generic.Dictionary<string, object> {
					{ "userID", models.Models.user.userID },
					{ "itemType", _boughtItem },
					{ "coins", item.coin }
				}
			);
		}
	}

}
