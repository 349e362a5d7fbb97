/*
 * Fixed admin profile: the name comes from localization, the image is constant, and both setters
 * discard assigned values.
 */
namespace mercApp.models.profiles {
    public class AdminProfile : IAdminProfile {
        
        public void Accept(IProfileView view) {
            view.Visit(this);
        }

        public string name {
            get { return Models.i18n.Get("admin"); }
            set { }
        }

        public string image {
            get { return "1.1.1"; }
            set { }
        }
    }
}
