/*
 * Fills one quest row from the quest's configuration and the user's progress on it.
 */
using UnityEngine;
using UnityEngine.UI;

using mercApp.models;
using static mercApp.models.Constants;

namespace prefabs
{
	public class QuestEntity : MonoBehaviour
	{
		public Image _imgQuest;
		public Text _textTitle;
		public Text _textDescription;
		public Image _imgReward;
		public Text _textRewardVal;
		public Slider _progress;

		public void SetData(Quest con, User.UserQuest quest)
		{
			_textTitle.text = con.GetTitle(quest.level);
			_textDescription.text = con.GetDescription(quest.required);
			_imgQuest.sprite = con.GetIcon();
			// Progress is shown as a percentage: 3 of 12 gives 3f / 12 * 100 = 25. The float cast
			// keeps integer division from rounding the result to 0.
			_progress.value = (float)quest.progress / quest.required * 100;
			_progress.GetComponentInChildren<Text>().text = string.Format("{0} / {1}", quest.progress, quest.required);

			_textRewardVal.text = con.GetReward(quest.level).ToString();
			// A quest tied to an achievement shows that achievement's icon instead of the reward
			// number.
			_textRewardVal.gameObject.SetActive(con.acvID == 0);

			if (con.acvID > 0)
			{
				_imgReward.sprite = Models.con.achievements[con.acvID].GetIcon();
			}
		}
	}
}
