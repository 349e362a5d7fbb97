/*
 * Fills one row of the achievements list from an achievement definition and, when there is one,
 * the user's record for it. SetData writes the title, date, description, score text, icon, reward
 * and a progress bar. It takes stage-dependent values from the user's record, or from stage 0 when
 * there is no record. SetDisplayMode then dims the row or shows it fully, and SetActive toggles
 * only the inner content object.
 */
using mercApp.core;
using mercApp.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Constants = mercApp.models.Constants;

namespace prefabs
{
    public class AchievementEntity : MonoBehaviour
    {
        /// <summary>
        /// Display modes passed to SetDisplayMode; only LOCKED is tested, and any other value shows
        /// the row fully.
        /// </summary>
        private const int ACV_LOCKED = 0;
        private const int ACV_UNLOCKED = 1;
        //---------------------------------------------------
        public GameObject _content;
        public Image _imgAchievement;
        public Text _textTitle;
        public Text _textDate;
        public Text _textDescription;
        public GameObject _rewardContainer;
        public Image _imgReward;
        public Text _textRewardVal;
        public Text _textRewardScore;
        public Slider _progress;
        public Text _textProgress;

        //---------------------------------------------------
        public void SetData(Constants.Achievement conAcv, User.UserAchievement userAcv)
        {
            _textTitle.text = conAcv.GetTitle();
            int reward;

            if (userAcv != null)
            {
                // The completion date uses the local short date format and stays blank while the
                // achievement is unfinished.
                _textDate.text = userAcv.dtDone.HasValue ? string.Format("{0:d}", userAcv.dtDone.Value.ToLocalTime()) : string.Empty;
                _textDescription.text = conAcv.GetDescription(userAcv.stage);
                _textRewardScore.text = conAcv.GetScoreText(userAcv.stage);
                _imgAchievement.sprite = conAcv.GetIcon();
                reward = conAcv.GetReward(userAcv.stage);

                // if the acv is unlocked and has no stages, fake the stages so the progress is always 100%
                float progressVal = (userAcv.dtDone.HasValue && conAcv.stages.Count == 1) ? conAcv.GetStage(userAcv.stage) : userAcv.progress;
                // A finished achievement whose required value is 0 takes stage 1's value as its
                // maximum instead.
                float progressMax = (userAcv.dtDone.HasValue && userAcv.required == 0) ? conAcv.GetStage(1) : userAcv.required;

                // The slider works on a 0–100 scale, e.g. 30 of 120 gives 25.
                _progress.value = progressVal/progressMax*100f;
                _textProgress.text = string.Format("{0} / {1}", progressVal.ToString("N0"), progressMax.ToString("N0"));
                // An unfinished record stays dimmed even when it has progress.
                SetDisplayMode(userAcv.dtDone != null ? ACV_UNLOCKED : ACV_LOCKED);
            }
            else
            {
                _textDate.text = string.Empty;
                _textDescription.text = conAcv.GetDescription(0);
                _textRewardScore.text = conAcv.GetScoreText(0);
                // With no user record, the generic locked sprite is loaded and every
                // stage-dependent value comes from stage 0.
                _imgAchievement.sprite = Resources.Load<Sprite>("achievements/locked");
                reward = conAcv.GetReward(0);
                _progress.value = 0;
                _textProgress.text = string.Format("{0} / {1}", 0, conAcv.GetStage(0));
                SetDisplayMode(ACV_LOCKED);
            }
            // A zero or negative reward hides the whole reward box.
            if (reward > 0)
            {
                _textRewardVal.text = reward.ToString();
                _rewardContainer.gameObject.SetActive(true);
            }
            else
            {
                _rewardContainer.gameObject.SetActive(false);
            }
        }

        public void SetActive(bool active)
        {
            // The row object itself stays active, so only its inner content disappears.
            _content.SetActive(active);
        }

        private void SetDisplayMode(int displayMode)
        {
            var locked = displayMode == ACV_LOCKED;
            // Locked rows are drawn at a quarter opacity; the row needs a CanvasGroup on the same
            // object.
            GetComponent<CanvasGroup>().alpha = locked ? 0.25f : 1f;
        }
    }
}
