/*
 * Holds a user's display name, image, ID, rank and group, and implements the visitor pattern by
 * passing itself to IProfileView.Visit in Accept.
 */
namespace mercApp.models.profiles
{
    public class UserProfile : IProfile, IUserProfile
    {
        public UserProfile() { }

        public string name { get; set; }
        public string image { get; set; }

        public void Accept(IProfileView view)
        {
            view.Visit(this);
        }

        public int userID { get; set; }
        public int rank { get; set; }

        public GroupProfile group { get; set; }
    }
}
