using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Action button of the upgrade, research and recruit pages; COINS marks an action paid in
    /// coins by showing the coin icon.
    /// </summary>
    public class UpgradeButton : Button
    {
        public enum Style { DEFAULT, COINS }

        public Text label;
        public GameObject coinIcon;

        public void SetLabel(string text)
        {
            label.text = text;
        }

        public void SetStyle(Style style)
        {
            coinIcon.SetActive(style == Style.COINS);
        }
    }
}
