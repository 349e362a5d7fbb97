/*
 * Requests the upgrade of a building type, and a type missing from Models.con.buildings throws
 * ArgumentException in the constructor.
 */
using mercApp.models;
using System;

namespace mercApp.core.actions {
	public sealed class UpgradeBuilding : AbstractUpdate<DefaultResult> {
		public UpgradeBuilding(string type)
			: base("upgradeBuilding") {
			if (!Models.con.buildings.ContainsKey(type))
				throw new ArgumentException("type = " + type);
			AddField("type", type);
		}
	}
}
