using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Menu of the building selected in the town; each of its buttons opens one of the building's
    /// pages and closes the menu, so the two don't overlap.
    /// </summary>
    public class BuildingMenu : MonoBehaviour
    {
        public Text title;
        /// <summary>
        /// Opens the building's own page; only the lab, barracks and defense have one.
        /// </summary>
        public GameObject pageButton;

        private string _type;

        public void Show(string buildingType)
        {
            _type = buildingType;
            title.text = Models.i18n.Get(string.Format("building.{0}.name", buildingType));
            pageButton.SetActive(GetPageTag() != null);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnUpgradeButtonClick()
        {
            Hide();
            Window.Show<BuildingUpgradePage>("buildingUpgrade", page => page.type = _type);
        }

        public void OnPageButtonClick()
        {
            Hide();
            Window.Show(GetPageTag());
        }

        /// <summary>
        /// The recruit pages are tagged with their building's type, which picks their unit class.
        /// </summary>
        private string GetPageTag()
        {
            switch (_type)
            {
                case "lab": return "research";
                case "barracks":
                case "defense": return _type;
                default: return null;
            }
        }
    }
}
