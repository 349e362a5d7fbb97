using System.Linq;
using mercApp.core;
using mercApp.core.serverEvent;
using mercApp.models;
using scene.audio;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Shown when the player's map is cleared: the map's battle statistics and its rewards.
    /// FeedbackController.Next closes it.
    /// </summary>
    public class SectorLiberation : FullscreenWindow
    {
        public Text iteration;
        public Text killed;
        public Text lost;
        public Text ops;
        public Text duration;
        public Text rewards;

        private void OnEnable()
        {
            SoundController.PlaySound(Sound.VOICE_CLEAR);
        }

        public void OnClearMapEvent(ClearMapEvent e)
        {
            var stats = e.townMapStats;

            iteration.text = stats.iteration.ToString();
            killed.text = stats.killed.ToString("N0");
            lost.text = stats.lost.ToString("N0");
            ops.text = stats.ops.ToString("N0");
            duration.text = Utilities.FormatTime(stats.duration);
            // One line per reward, e.g. "1.50k food".
            rewards.text = string.Join("\n", stats.rewards.Select(r => Utilities.ShortNum(r.Value) + " " + Models.i18n.Get(r.Key)).ToArray());
        }
    }
}
