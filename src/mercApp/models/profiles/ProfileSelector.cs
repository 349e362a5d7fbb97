/*
 * Maps a profile to a value of type T by its kind, using the same double dispatch as the renderer
 * but keeping each callback's result. Select calls Accept, the matching Visit stores its
 * callback's return value in _selected, and Select then returns that field. Callbacks are set
 * through the chainable kind methods, and any kind left unset throws NotImplementedException.
 */
namespace mercApp.models.profiles {
	public class ProfileSelector<T> : IProfileView {
		public delegate T UserProfileSelector(IUserProfile profile);
		public delegate T NpcProfileSelector(INpcProfile profile);
		public delegate T GroupProfileSelector(IGroupProfile profile);
		public delegate T AdminProfileSelector(IAdminProfile profile);

		private UserProfileSelector _userSelector = (u) => {
			throw new System.NotImplementedException();
		};

		private NpcProfileSelector _npcSelector = (n) => {
			throw new System.NotImplementedException();
		};

		private GroupProfileSelector _groupSelector = (g) => {
			throw new System.NotImplementedException();
		};

		private AdminProfileSelector _adminSelector = (a) => {
			throw new System.NotImplementedException();
		};

		/// <summary>
		/// Returns this so selectors chain, e.g. new ProfileSelector&lt;string&gt;().User(u =&gt;
		/// "a").Npc(n =&gt; "b").
		/// </summary>
		public ProfileSelector<T> User(UserProfileSelector selector) {
			_userSelector = selector;

			return this;
		}

		public ProfileSelector<T> Npc(NpcProfileSelector selector) {
			_npcSelector = selector;

			return this;
		}

		public ProfileSelector<T> Group(GroupProfileSelector selector) {
			_groupSelector = selector;

			return this;
		}

		public ProfileSelector<T> Admin(AdminProfileSelector selector) {
			_adminSelector = selector;

			return this;
		}

		/// <summary>
		/// Per-instance slot written by Visit and read by Select; if Accept calls no Visit, Select
		/// returns the previous result or default(T).
		/// </summary>
		private T _selected;

		public T Select(IProfile profile) {
			profile.Accept(this);

			return _selected;
		}

		public void Visit(IUserProfile profile) {
			_selected = _userSelector.Invoke(profile);
		}

		public void Visit(INpcProfile profile) {
			_selected = _npcSelector.Invoke(profile);
		}

		public void Visit(IGroupProfile profile) {
			_selected = _groupSelector.Invoke(profile);
		}

		public void Visit(IAdminProfile profile) {
			_selected = _adminSelector.Invoke(profile);
		}
	}
}
