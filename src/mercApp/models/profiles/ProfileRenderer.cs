/*
 * Sends a profile to one of four callbacks, chosen by profile kind, through double dispatch.
 * Render calls the profile's Accept, and Accept calls back the matching Visit overload here. The
 * User, Npc, Group and Admin methods set the callbacks and return this, so they chain. A kind
 * whose callback was never set throws NotImplementedException when it is reached.
 */
using prefabs;

namespace mercApp.models.profiles {
	public class ProfileRenderer : IProfileView {
		public delegate void UserProfileRenderer(IUserProfile profile);
		public delegate void NpcProfileRenderer(INpcProfile profile);
		public delegate void GroupProfileRenderer(IGroupProfile profile);
		public delegate void AdminProfileRenderer(IAdminProfile profile);

		private UserProfileRenderer _userRenderer = (u) => {
			throw new System.NotImplementedException();
		};

		private NpcProfileRenderer _npcRenderer = (n) => {
			throw new System.NotImplementedException();
		};

		private GroupProfileRenderer _groupRenderer = (g) => {
			throw new System.NotImplementedException();
		};

		private AdminProfileRenderer _adminRenderer = (a) => {
			throw new System.NotImplementedException();
		};

		/// <summary>
		/// Replaces any earlier user callback; passing null makes a later user Visit throw
		/// NullReferenceException from Invoke.
		/// </summary>
		public ProfileRenderer User(UserProfileRenderer renderer) {
			_userRenderer = renderer;

			return this;
		}

		public ProfileRenderer Npc(NpcProfileRenderer renderer) {
			_npcRenderer = renderer;

			return this;
		}

		public ProfileRenderer Group(GroupProfileRenderer renderer) {
			_groupRenderer = renderer;

			return this;
		}

		public ProfileRenderer Admin(AdminProfileRenderer renderer) {
			_adminRenderer = renderer;

			return this;
		}

		/// <summary>
		/// Which Visit runs is decided by the profile's own Accept, not by this method.
		/// </summary>
		public void Render(IProfile profile) {
			profile.Accept(this);
		}

		public void Visit(IUserProfile profile) {
			_userRenderer.Invoke(profile);
		}

		public void Visit(INpcProfile profile) {
			_npcRenderer.Invoke(profile);
		}

		public void Visit(IGroupProfile profile) {
			_groupRenderer.Invoke(profile);
		}

		public void Visit(IAdminProfile profile) {
			_adminRenderer.Invoke(profile);
		}
	}
}
