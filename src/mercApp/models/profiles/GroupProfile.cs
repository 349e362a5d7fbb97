/*
 * Group profile with settable name, image, ID, tag, boss name and member count; Accept calls the
 * view's Visit overload for GroupProfile.
 */
namespace mercApp.models.profiles {
    public class GroupProfile : IGroupProfile {

        public string name { get; set; }

        public string image { get; set; }

        public void Accept(IProfileView view) {
            view.Visit(this);
        }

        public int groupID { get; set; }

        public string tag { get; set; }

        public string bossName { get; set; }

        public int numMembers { get; set; }
    }
}
