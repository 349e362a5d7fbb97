using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// One unmet requirement: the icon and name of what must reach the given level first.
    /// </summary>
    public abstract class ARequirement : MonoBehaviour
    {
        public Image icon;
        public Text text;

        public abstract void SetData(string type, int level);

        protected void SetData(Sprite sprite, string name, int level)
        {
            icon.sprite = sprite;
            text.text = name + " " + Models.i18n.Get("titleLevel") + " " + level;
        }
    }
}
