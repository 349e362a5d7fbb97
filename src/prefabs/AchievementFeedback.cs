/*
 * A popup for a reached achievement. Enabling it plays the got-it voice. SetData fills in the icon
 * and title, then the description, reward and score text for the achievement's current stage, all
 * taken from its constants entry. The reward is grouped by the current culture, for example 1,500.
 */
using mercApp.models.types;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs
{
    public class AchievementFeedback : MonoBehaviour
    {
        public Image icon;
        public Text header;
        public Text description;
        public Text rewardText;
        public Text scoreText;

        private void OnEnable()
        {
            SoundController.PlaySound(Sound.VOICE_GOT_IT);
        }

        public void SetData(Achievement achievement)
        {
            var con = achievement.GetCon();

            icon.sprite = con.GetIcon();
            header.text = con.GetTitle();
            description.text = con.GetDescription(achievement.stage);
            rewardText.text = con.GetReward(achievement.stage).ToString("N0");
            scoreText.text = con.GetScoreText(achievement.stage);
        }
    }
}
