/*
 * A requirement on a building, shown with the building's icon and its localized name.
 */
using mercApp.models;

namespace prefabs
{
    public class BuildingRequirement : ARequirement
    {
        public override void SetData(string type, int level)
        {
            SetData(Models.con.buildings[type].icon, Models.i18n.Get(string.Format("building.{0}.name", type)), level);
        }
    }
}
