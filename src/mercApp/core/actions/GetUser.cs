/*
 * Requests one user's profile by ID and reads it into a UserProfileModel.
 */
using mercApp.models.profiles;

namespace mercApp.core.actions {
	public sealed class GetUser : AbstractUpdate<GetUser.Result> {
		public GetUser(int userID) : base("getUser") {
			AddField("userID", userID);
		}

		public class Result : DefaultResult {
			public prefabs.UserProfileModel user;
		}
	}
}
