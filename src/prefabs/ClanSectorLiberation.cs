using mercApp.core;
using mercApp.core.serverEvent;
using mercApp.models;
using scene.audio;
using scene.ui;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Shown when the clan's map is cleared: the clan's totals, the time it took and its three
    /// best members.
    /// </summary>
    public class ClanSectorLiberation : FullscreenWindow
    {
        public Text duration;
        public Text killed;
        public Text lost;
        public Text ops;
        public Text members;
        public MemberStatsItem[] bestMembers;

        private void OnEnable()
        {
            SoundController.PlaySound(Sound.VOICE_CLEAR);
        }

        public void OnClearClanEvent(ClearClanEvent e)
        {
            var stats = e.groupMapStats;

            duration.text = Utilities.FormatTime(e.GetDuration());
            killed.text = stats.totalKilled.ToString("N0") + " / " + stats.total.ToString("N0");
            lost.text = stats.totalLost.ToString("N0");
            ops.text = stats.totalOps.ToString("N0");
            members.text = stats.totalMembers.ToString();

            var best = stats.FirstThree();
            for (int i = 0; i < bestMembers.Length; i++)
            {
                var m = i < best.Count ? best[i] : null;
                // The event's rows are not linked to members; the player's group holds them.
                if (m != null && m.member == null && Models.group != null)
                    Models.group.members.TryGetValue(m.userID, out m.member);
                bestMembers[i].gameObject.SetActive(m != null && m.member != null);
                if (m != null && m.member != null) bestMembers[i].Init(m);
            }
        }

        /// <summary>
        /// FeedbackController.Next closes only the map's liberation window, so this one closes
        /// itself and then lets the queue go on.
        /// </summary>
        public void OnCloseClicked()
        {
            UiController.overlay.HideFullscreen();
            UiController.overlay.feedback.Next();
        }
    }
}
