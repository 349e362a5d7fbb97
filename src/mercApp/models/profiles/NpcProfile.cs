/*
 * NPC profile whose name and image are fixed and whose setters discard values; only faction is
 * stored, and Accept passes this profile to the view's Visit.
 */
namespace mercApp.models.profiles {
	public class NpcProfile : IProfile, INpcProfile {
		public string name { get { return Models.i18n.Get("npc"); } set {} }
		public string image { get { return "1.1.1"; } set {} }
		public string faction { get; set; }

		public void Accept(IProfileView view) {
			view.Visit(this);
		}
	}
}
