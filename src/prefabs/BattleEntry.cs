/*
 * Renders one row of the battle report list: the result card, the opponent, the end time and a
 * coloured result button. A click is reported back to the page along with the battle's id.
 * Opponent details are filled through the profile visitor, so the Visit overload matching a player
 * or NPC opponent runs.
 */
using UnityEngine;
using UnityEngine.UI;
using mercApp.models.profiles;
using mercApp.core.actions;
using mercApp.core;
using mercApp.models;

namespace prefabs {
    public class BattleEntry : MonoBehaviour, IProfileView {

        public Color winColor, loseColor, activeColor;
        public Image stateImage;
        public Logo opponentLogo;
        public Image opponentRankIcon;
        public Text opponentName;
        public Text opponentRankName;
        public Text opponentGroupName;
        public Text timeText;
        public Image stateButtonImage;
        public Text stateButtonText;

        BattleReportsPage _page;
        GetBattles.BattleEntry _battleEntry;

        /// <summary>
        /// Read by the reports page when this row is clicked, to pick which battle to show.
        /// </summary>
        public int battleID {
            get { return _battleEntry.battleID; }
        }

        public void SetData(BattleReportsPage page, GetBattles.BattleEntry battleEntry) {
            _page = page;
            _battleEntry = battleEntry;
            RenderView();
        }

        /// <summary>
        /// Fills the view with the data of the battle entry
        /// </summary>
        private void RenderView() {
            // change stateImage
            stateImage.sprite = GetStateSprite();

            // Display opponent informations
            _battleEntry.opponent.Accept(this);

            // Show time
            System.DateTime localDate = _battleEntry.dtEnd.ToLocalTime();
            // The end time is converted to local time and compared by calendar day with the
            // current local date. A battle that ended today shows only hours and minutes; an older
            // one shows day, month and year as dd.MM.yyyy.
            if (localDate.Day == System.DateTime.Now.Day
                && localDate.Month == System.DateTime.Now.Month
                && localDate.Year == System.DateTime.Now.Year) {
                timeText.text = localDate.ToString("HH:mm");
            } else {
                timeText.text = localDate.ToString("dd.MM.yyyy");
            }

            // Format stateButton
            stateButtonImage.color = GetButtonColor();
            stateButtonText.text = GetButtonText();
        }

        #region IProfileView

        /// <summary>
        /// A player opponent shows rank icon, rank name and group name; they are switched on here
        /// because Visit for an NPC switches them off.
        /// </summary>
        public void Visit(IUserProfile profile) {
            opponentRankIcon.gameObject.SetActive(true);
            opponentRankName.gameObject.SetActive(true);
            opponentGroupName.gameObject.SetActive(true);
            opponentLogo.SetData(profile);
            opponentName.text = profile.name;
            opponentRankIcon.sprite = UserHelpers.RankIcon(profile);
            opponentRankName.text = UserHelpers.RankText(profile);
            opponentGroupName.text = UserHelpers.GroupText(profile);
        }

        public void Visit(INpcProfile profile) {
            opponentRankIcon.gameObject.SetActive(false);
            opponentRankName.gameObject.SetActive(false);
            opponentGroupName.gameObject.SetActive(false);
            opponentName.text = profile.name;
            opponentLogo.SetData(profile);
        }

        /// <summary>
        /// Group and admin opponents change nothing on the row.
        /// </summary>
        public void Visit(IGroupProfile profile) {
        }

        public void Visit(IAdminProfile profile) {
        }

        #endregion

        #region Helper

        private Sprite GetStateSprite() {
            int imageIndex = 0;
            // The clan checks come first; otherwise a clan attack would match the plain attacker
            // cases and get card 1 or 3 instead of 6 or 5. Any pairing not listed, such as a lost
            // defense, keeps card 0.
            if (_battleEntry.isClan && _battleEntry.role == "attacker" && _battleEntry.result == "win") {
                // clan attack featvictcard
                imageIndex = 5;
            } else if (_battleEntry.isClan && _battleEntry.role == "attacker" && _battleEntry.result == "lose") {
                // clan attack featlosscard
                imageIndex = 6;
            } else if (_battleEntry.role == "attacker" && _battleEntry.result == "lose") {
                // attack losscard
                imageIndex = 1;
            } else if (_battleEntry.role == "defender" && _battleEntry.result == "win") {
                // defense victcard
                imageIndex = 2;
            } else if (_battleEntry.role == "attacker" && _battleEntry.result == "win") {
                // attack victcard
                imageIndex = 3;
            } else if (_battleEntry.result == "none") {
                // active
                imageIndex = 4;
            }
            // All sprites sliced from the sheet are loaded, and the one at the chosen index is
            // returned.
            return Resources.LoadAll<Sprite>("battle/reportStates-200x200")[imageIndex];
        }

        private Color GetButtonColor() {
            // Only "win" and "lose" get their own colour; "none" or any other result counts as
            // active, and the button text follows the same rule.
            switch (_battleEntry.result) {
                case "win": return winColor;
                case "lose": return loseColor;
                default: return activeColor;
            }
        }

        private string GetButtonText() {
            switch (_battleEntry.result) {
                case "win": return Models.i18n.Get("win");
                case "lose": return Models.i18n.Get("lose");
                default: return Models.i18n.Get("active");
            }
        }

        #endregion

        #region OnEvent

        public void OnButtonClicked() {
            _page.OnBattleClicked(this);
        }

        #endregion

    }

}
