namespace mercApp.models.types {
	public class Quest {
		public int questID; //Relation to Quest Constant entry
		public int level;

		/// <summary>
		/// Throws if questID has no entry in the quests table.
		/// </summary>
		public Constants.Quest GetCon() { return Models.con.quests[questID]; }
	}
}
