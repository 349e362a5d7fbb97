/*
 * Searches users by name, and each returned entry is a user profile plus a score. The success
 * override does nothing.
 */
using System.Collections.Generic;
using mercApp.models.profiles;
using prefabs;
using scene.ui;
using scene.audio;
using UnityEngine;

namespace mercApp.core.actions {
	public sealed class SearchUser : AbstractUpdate<SearchUser.Result> {
		public SearchUser(string searchTerm) : base("searchUsers") {
			AddField("name", searchTerm);
		}

		protected override void OnSuccess(Result result) {}

		public class UserInfo : mercApp.models.profiles.UserProfile {
			public int score;
		}

		public class Result : DefaultResult {
			public List<UserInfo> users;
		}
	}
}
