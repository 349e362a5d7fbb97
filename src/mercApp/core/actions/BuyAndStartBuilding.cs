/*
 * Sends buyAndStartBuilding for a building type known to Models.con, and records an analytics
 * event on success.
 */
using System;
using Analytics = UnityEngine.Analytics.Analytics;

namespace mercApp.core.actions {

	public sealed class BuyAndStartBuilding : AbstractUpdate<DefaultResult> {

		private string _buildingType;

		public BuyAndStartBuilding(String type) : base("buyAndStartBuilding") {
			if(!models.Models.con.buildings.ContainsKey(type)) {
				throw new ArgumentException("type = " + type);
			}
			_buildingType = type;
			AddField("type", type);
		}

		/// <summary>
		/// Runs after the town model has been replaced, so level is the one the server returned and
		/// targetLevel adds one: level 3 reports 4.
		/// </summary>
		protected override void OnSuccess(DefaultResult result) {
			var building = models.Models.town.buildings[_buildingType];
			Analytics.CustomEvent(
				"buyAndStartBuilding",
				new System.Collections.Generic.Dictionary<string, object> {
					{ "userID", models.Models.user.userID },
					{ "building", _buildingType },
					{ "targetLevel", building.level + 1 }
				}
			);
		}
		
	}

}
