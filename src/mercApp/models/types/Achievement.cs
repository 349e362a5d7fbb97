/*
 * Stored achievement progress; its constant data is looked up by acvID in Models.con.achievements.
 */
namespace mercApp.models.types {
	public class Achievement {
		public int acvID;
		public int stage;

		public Constants.Achievement GetCon() { return Models.con.achievements[acvID]; }
		public static Constants.Achievement GetAcvCon(int acvID) { return Models.con.achievements[acvID]; }
	}
}
