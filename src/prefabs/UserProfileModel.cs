/*
 * User profile record with the extra fields the profile page reads: profile text, latest
 * achievements, friend status, the group-boss flag and iteration.
 */
using UnityEngine;
using System.Collections.Generic;

using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.types;
using mercApp.models.profiles;

namespace prefabs
{
	public class UserProfileModel : UserProfile, IUserProfileable
	{
		public string profileText { get; set; }
		public List<Achievement> latestAchievements { get; set; }
		public string friendStatus { get; set; } //none/confirmed/pending/active
		public bool isGroupBoss { get; set; }
		public int iteration { get; set; }
	}
}
