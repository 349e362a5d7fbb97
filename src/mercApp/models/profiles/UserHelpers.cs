/*
 * Extension helpers for user profiles that read shared state in Models: the current user,
 * constants and translations. DisplayProfile opens the profile window, using the cached current
 * user when the ID matches and otherwise fetching the user first.
 */
using prefabs;

namespace mercApp.models.profiles {
	public static class UserHelpers {
		public static bool IsMyUser(this IUserProfile user) {
			return user.userID == Models.user.userID;
		}
		
		public static UnityEngine.Sprite RankIcon(this IUserProfile user) {
			return Models.con.GetRankSprite(user.rank);
		}
		
		public static string RankText(this IUserProfile user) {
			// The key is built from the rank, e.g. rank 3 gives "rank_3".
			return Models.i18n.Get(string.Format("rank_{0}", user.rank));
		}
		
		public static string GroupText(this IUserProfile user) {
			return user.group == null ?
				Models.i18n.Get("profile.noGroup") :
				user.group.GroupText();
		}


		public static void DisplayProfile(this IUserProfile user) {
			DisplayProfile(user.userID);
		}

		/// <summary>
		/// IDs of zero or below open nothing.
		/// </summary>
		public static void DisplayProfile(int userID) {
			if(userID <= 0)
				return;

			if(Models.user.userID == userID) {
				ShowProfileWindow(Models.user);
				
				return;
			}

			// The window opens only from the GetUser callback, with the user it returns.
			new mercApp.core.actions.GetUser(userID).Run(
				(result) => { ShowProfileWindow(result.user); }
			);
		}

		public static void ShowProfileWindow(IUserProfileable user) {
			Window.Show<ProfilePage>("profile.view", (wc) => {
				wc.SetUser(user);
			});
		}
	}
}
