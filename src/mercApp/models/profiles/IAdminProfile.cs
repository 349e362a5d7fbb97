/*
 * Adds nothing to IProfile; it gives IProfileView its own Visit overload.
 */
namespace mercApp.models.profiles {
	public interface IAdminProfile : IProfile {
	}
}
