/*
 * Shows one unit type button as selected, unselected or faded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {

    public class UnitSelector : MonoBehaviour {

        public Color iconInactiveColor;
        public Color iconActiveColor;
        public Color backgroundInactiveColor;
        public Color backgroundActiveColor;

        public Image background;
        public Image icon;

        public void Select() {
            background.color = backgroundActiveColor;
            icon.color = iconActiveColor;
        }

        public void Unselect() {
            background.color = backgroundInactiveColor;
            icon.color = iconInactiveColor;
        }

        public void Disable() {
            // Only the alpha changes, to 0.2, so the icon keeps its hue; a later Select or
            // Unselect replaces the whole colour and so drops the fade.
            Color color = icon.color;
            color.a = 0.2f;
            icon.color = color;
        }

    }

}
