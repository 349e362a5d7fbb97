using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// The button of one tab of a PageCollection; a click selects its tab.
    /// </summary>
    public class TabButton : Button
    {
        public Image icon;

        public void RegisterTarget(PageCollection.Tab tab)
        {
            onClick.AddListener(tab.OnTabClick);
        }

        /// <summary>
        /// The selected tab can't be clicked again.
        /// </summary>
        public void SetActive(bool selected)
        {
            interactable = !selected;
        }
    }
}
