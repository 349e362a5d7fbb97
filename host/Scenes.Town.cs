using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The town's pages (building upgrade, research, recruiting, the job list), the prefabs they instantiate,
    // and the pages of the Build overlay, one per building class.
    public static partial class Scenes
    {
        static partial void AddTown()
        {
            var requirement = Prefab<BuildingRequirement>("buildingRequirement").gameObject;
            Page<BuildingUpgradePage>("buildingUpgrade")._requirementPrefab = requirement;

            var research = Page<ResearchPage>("research");
            var icon = Prefab<ResearchIcon>("researchIcon");
            icon.gameObject.AddComponent<Image>();
            icon.levelView = Go(icon.gameObject, "levelView");
            Add<Text>(icon.levelView, "txtLevel");
            research.iconPrefab = icon.gameObject;
            research.requirementBuildingPrefab = requirement;
            research.requirementResearchPrefab = Prefab<ResearchRequirement>("researchRequirement").gameObject;

            // The recruit pages take their unit class from their tag; typing into the amount field clamps it.
            foreach (var tag in new[] { "barracks", "defense" })
            {
                var recruit = Page<RecruitUnitsPage>(tag);
                recruit._inputNum = Add<InputField>(recruit.gameObject, "inputNum");
                recruit._inputNum.onValueChanged.AddListener(s => recruit.OnInputValueChanged());
                recruit._btnShop = Add<Button>(recruit.gameObject, "btnShop");
                recruit._btnShop.gameObject.AddComponent<Image>();
            }

            var nextList = Page<NextListPage>("nextList");
            nextList.contentContainer = Go(nextList.gameObject, "content");
            nextList.contentContainer.AddComponent<GridLayoutGroup>();
            nextList.nextListItemPrefab = Prefab<NextListItem>("nextListItem").gameObject;

            foreach (var tag in new[] { "strategic", "resource", "storage" })
                Go(overlay.build.gameObject, tag, tag, false);
        }
    }
}
