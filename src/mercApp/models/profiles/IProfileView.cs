/*
 * A visitor with one Visit per profile interface, called back through IProfile.Accept.
 */
namespace mercApp.models.profiles {
	public interface IProfileView {
		void Visit(IUserProfile profile);
		void Visit(INpcProfile profile);
		void Visit(IGroupProfile profile);
		void Visit(IAdminProfile profile);
	}
}
