/*
 * Holds a battle target: a sector ID, a profile, a string-to-int unit table and a skin name. All
 * are set once in the constructor and are read-only from outside.
 */
using mercApp.models.profiles;
using System.Collections.Generic;

namespace battle {
	public sealed class BattleTargetModel {
		public BattleTargetModel(
			int sectorID,
			IProfile profile,
			Dictionary<string, int> units,
			string skin
			) {
				
			this.sectorID    = sectorID;
			this.profile     = profile;
			this.units       = units;
			this.skin        = skin;
		}
		
		public int sectorID { get; private set; }
		
		public IProfile profile { get; private set; }
		
		public Dictionary<string, int> units { get; private set; }
		
		public string skin { get; private set; }
		
	}
}
