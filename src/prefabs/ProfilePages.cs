/*
 * Holds the user whose profile is shown and passes refreshes on to the profile and medals pages.
 * For the own user it follows user and group change events, which redraw the pages; for anyone
 * else it draws once in SetUser.
 */
using UnityEngine;

using mercApp.core;
using mercApp.models;
using mercApp.models.profiles;

namespace prefabs
{
	public class ProfilePages : PageCollection
	{
		private IUserProfileable _user;
		public ProfilePage _profile;
		public MedalsPage _medals;

		public IUserProfileable user { get { return _user; } }
		#region Construction / Destruction

		private void OnDisable () {
			if (_user.IsMyUser()) {
				ChangeEventSource<User>.Changed -= OnUserChanged;
				ChangeEventSource<Group>.Changed -= OnGroupChanged;
			}
		}

		#endregion

		public void SetUser(IUserProfileable user) {
			_user = user;
			// Removing the handlers first keeps a single subscription per event when SetUser is
			// called again for the own user.
			if (_user != null && _user.IsMyUser()) {
				ChangeEventSource<User>.Changed -= OnUserChanged;
				ChangeEventSource<Group>.Changed -= OnGroupChanged;
			}
			if (_user.IsMyUser()) {
				ChangeEventSource<User>.Changed += OnUserChanged;
				ChangeEventSource<Group>.Changed += OnGroupChanged;
			} else {
				RefreshUser();
				RefreshGroup();
			}
		}
		
		public void OnUserChanged(object sender, ChangedArgs<User> args) {
			// The held user is replaced by the new record before redrawing.
			_user = args.Now;
			RefreshUser();
			RefreshGroup();
		}
		public void OnGroupChanged(object sender, ChangedArgs<Group> args) {
			// Group changes carrying no group are ignored; the user's changes redraw the box.
			if (args.Now == null) return;
			RefreshGroup();
		}
		
		private void RefreshUser() {
			_profile.RefreshUser();
			_medals.RefreshUser();
		}
		private void RefreshGroup() {
			_profile.RefreshGroup();
		}
	}
}
