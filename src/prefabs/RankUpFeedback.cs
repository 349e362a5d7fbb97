using mercApp.models;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs
{
    /// <summary>
    /// Shows a rank-up notice with the new rank's sprite, its localized name and the player's name.
    /// The voice plays whenever it is enabled.
    /// </summary>
    public class RankUpFeedback : MonoBehaviour
    {
        public Image rankIcon;
        public Text header;
        public Text text;

        private void OnEnable()
        {
            SoundController.PlaySound(Sound.VOICE_GOT_IT);
        }

        public void SetData(int newRank)
        {
            rankIcon.sprite = Models.con.GetRankSprite(newRank);
            header.text = Models.i18n.Get("rankUp.header", "rank", Models.i18n.Get("rank_" + newRank));
            text.text = Models.i18n.Get("rankUp.message", "name", Models.user.name);
            // The panel activates itself here, so OnEnable's voice can fire as soon as the data is
            // set.
            gameObject.SetActive(true);
        }
    }
}
