/*
 * Shows one region medal as the region's localized name and icon, with the icon faded to 20%
 * opacity when the medal is locked.
 */
using UnityEngine;
using mercApp.models;
using UnityEngine.UI;

namespace prefabs
{
    public class Medal : MonoBehaviour
    {
        public Text _region;
        public Image _icon;

        public void SetData(int region, bool unlocked)
        {
            _region.text = Models.i18n.Get("map.region." + region);
            _icon.sprite = Resources.Load<Sprite>("map/profile/" + region);
            // Requires a CanvasGroup on the icon's object.
            _icon.GetComponent<CanvasGroup>().alpha = unlocked ? 1 : 0.2f;
        }
    }
}
