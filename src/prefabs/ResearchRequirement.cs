/*
 * A requirement on a research, shown with its icon for the required level and its title.
 */
using mercApp.models;

namespace prefabs
{
    public class ResearchRequirement : ARequirement
    {
        public override void SetData(string type, int level)
        {
            var research = Models.con.research[type];
            SetData(research.GetIcon(level), research.GetTitle(), level);
        }
    }
}
