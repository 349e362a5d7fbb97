/*
 * Any profile has a name and image and hands itself to a view through Accept.
 */
namespace mercApp.models.profiles {
	public interface IProfile {
		string name { get; set; }
		string image { get; set; }
		void Accept(IProfileView view);
	}
}
