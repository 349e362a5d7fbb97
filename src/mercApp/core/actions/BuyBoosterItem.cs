/*
 * Sends buyBoosterItem for a booster type and a charge count, then logs the purchase to analytics
 * on success.
 */
using System;
using Analytics = UnityEngine.Analytics.Analytics;

namespace mercApp.core.actions {

	public sealed class BuyBoosterItem : AbstractUpdate<DefaultResult> {

		private string _boughtItem;
		/// <summary>
		/// Kept only for the analytics event.
		/// </summary>
		private int _num;

		public BuyBoosterItem(String type, int num) : base("buyBoosterItem") {
			if(!models.Models.con.boosterItems.ContainsKey(type)) {
				throw new ArgumentException("type = " + type);
			}
			_boughtItem = type;
			_num = num;
			AddField("type", type);
			AddField("charges", num);
		}

		/// <summary>
		/// coins is the item's coin value from constants as stored, not multiplied by the charges.
		/// </summary>
		protected override void OnSuccess(DefaultResult result) {
			var item = models.Models.con.boosterItems[_boughtItem];
			Analytics.CustomEvent(
				"buyBoosterItem",
				new System.Collections.Generic.Dictionary<string, object> {
					{ "userID", models.Models.user.userID },
					{ "itemType", _boughtItem },
					{ "charges", _num },
					{ "coins", item.coin }
				}
			);
		}

	}

}
