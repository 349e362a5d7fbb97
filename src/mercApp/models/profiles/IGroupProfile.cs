/*
 * A group's profile: the shared name and image plus its id and tag.
 */
namespace mercApp.models.profiles {
	public interface IGroupProfile : IProfile {
		int groupID { get; set; }
		string tag { get; set; }
	}
}
