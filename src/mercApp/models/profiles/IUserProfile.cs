/*
 * A user's profile: id, rank and the GroupProfile of the user's group.
 */
namespace mercApp.models.profiles {
	public interface IUserProfile : IProfile {
		int userID { get; set; }
		int rank { get; set; }
		GroupProfile group { get; set; }
	}
}
