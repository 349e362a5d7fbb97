/*
 * Sends addFriend with the userID taken from the given profile.
 */
using mercApp.models.profiles;

namespace mercApp.core.actions {
	public sealed class AddFriend : AbstractUpdate<DefaultResult> {

		public AddFriend(IUserProfile user) : base("addFriend") {
			AddField("userID", user.userID);
		}

	}

}
