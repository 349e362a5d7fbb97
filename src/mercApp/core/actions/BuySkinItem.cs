/*
 * Sends buySkinItem for a skin type found in Models.con.skinItems; when the purchase succeeds,
 * logs an analytics event with the user ID, the item and its coin value.
 */
using System;
using Analytics = UnityEngine.Analytics.Analytics;

namespace mercApp.core.actions {

	public sealed class BuySkinItem : AbstractUpdate<DefaultResult> {

		private string _boughtItem;

		public BuySkinItem(String type) : base("buySkinItem") {
			if(!models.Models.con.skinItems.ContainsKey(type)) {
				throw new ArgumentException("type = " + type);
			}
			_boughtItem = type;
			AddField("type", type);
		}
		
		/// <summary>
		/// The item is read from constants as updated by the reply.
		/// </summary>
		protected override void OnSuccess(DefaultResult result) {
			var item = models.Models.con.skinItems[_boughtItem];
			Analytics.CustomEvent(
                "buySkinItem",
                new System.Collections.Generic.Dictionary<string, object> {
                    { "userID", models.Models.user.userID },
                    { "itemType", _boughtItem },
                    { "coins", item.coin }
                }
            );
		}
	}
}
