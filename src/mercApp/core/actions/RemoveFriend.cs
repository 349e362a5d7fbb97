/*
 * Removes a friend and sends only the userID from the given profile.
 */
using mercApp.models.profiles;

namespace mercApp.core.actions {
	public sealed class RemoveFriend : AbstractUpdate<DefaultResult> {
		public RemoveFriend(IUserProfile user)
			: base("removeFriend") {
			AddField("userID", user.userID);
		}
	}
}
