namespace battle {
	/// <summary>
	/// The side a unit or position belongs to, seen from the player.
	/// </summary>
	public enum BattlePartyType {
		OWN,
		OPPONENT
	}
}
