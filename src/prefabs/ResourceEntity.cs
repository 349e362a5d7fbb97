using mercApp.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// One amount of wares, such as a sector's loot.
    /// </summary>
    public class ResourceEntity : MonoBehaviour
    {
        public Text value;

        public void SetValue(int amount)
        {
            value.text = Utilities.ShortNum(amount);
        }
    }
}
