/*
 * Fills a completed-quest panel from the quest's definition and plays the orders voice when shown.
 * The reward is either a number or an achievement icon.
 */
using mercApp.models.types;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;
using Quest = mercApp.models.User.UserQuest;

namespace prefabs
{
    public class QuestFeedback : MonoBehaviour
    {
        public Image icon;
        public Text header;
        public Text description;
        public Text rewardText;
        public Text rewardSpacer;
        public Image rewardIcon;

        private void OnEnable()
        {
            SoundController.PlaySound(Sound.VOICE_ORDERS);
        }

        public void SetData(Quest quest)
        {
            var dbquest = quest.GetCon();

            icon.sprite = dbquest.GetIcon();

            header.text = dbquest.GetTitle(quest.level);
            description.text = dbquest.GetDescription(quest.required);

            // With acvID 0, the reward number is formatted with group separators, for example
            // 12500 becomes "12,500", depending on culture. Otherwise only the icon is set, and
            // the text and spacer keep their prefab state.
            if (dbquest.acvID == 0) // if prize for completing quest is goldy
            {
                rewardText.text = dbquest.GetReward(quest.level).ToString("N0");
                rewardText.gameObject.SetActive(true);
                rewardSpacer.gameObject.SetActive(true);
            }
                // if prize for completing quest is an achievement
            else rewardIcon.sprite = Achievement.GetAcvCon(dbquest.acvID).GetIcon();
        }
    }
}
