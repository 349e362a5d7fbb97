using mercApp.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// One cost of an upgrade: an amount of wares, red while the town has less, or a duration.
    /// </summary>
    public class UpgradeResource : MonoBehaviour
    {
        public Text value;

        public void SetValues(int needed, int available)
        {
            value.text = Utilities.ShortNum(needed);
            value.color = needed > available ? Color.red : Color.white;
        }

        public void SetTime(int seconds)
        {
            value.text = Utilities.FormatTime(seconds);
            value.color = Color.white;
        }
    }
}
