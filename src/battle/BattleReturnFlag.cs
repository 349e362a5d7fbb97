using System;

namespace battle {
	/// <summary>
	/// Where a battle view returns to: the map (else the town), and whether the reports open
	/// again. Two sets of names for the same values.
	/// </summary>
	[Flags]
	public enum BattleReturnFlag {
		Base = 0,
		NoMap = Base,
		RETURN_TO_MAP = 1,
		Map = RETURN_TO_MAP,
		OPEN_REPORTS = 2,
		Persistent = OPEN_REPORTS
	}
}
