/*
 * The detailed user profile, adding profile text, latest achievements, friend status, a boss flag
 * and iteration to IUserProfile.
 */
using System.Collections.Generic;

namespace mercApp.models.profiles {
	public interface IUserProfileable : IUserProfile {
		string profileText { get; set; }
		List<types.Achievement> latestAchievements { get; set; }
		string friendStatus { get; set; }
		bool isGroupBoss { get; set; }
		int iteration { get; set; }
	}
}
