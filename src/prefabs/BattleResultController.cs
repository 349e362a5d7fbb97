/*
 * Shows a battle's outcome: loot amounts, the number of rescued units and a victory or defeat
 * voice. SetData stores the winner flag that OnEnable reads, so SetData has to run before the
 * window is activated. FeedbackController does this when it queues the window.
 */
using mercApp;
using mercApp.core;
using mercApp.models;
using mercApp.models.types;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class BattleResultController : FullscreenWindow
    {
        public GameObject wares;
        public GameObject food;
        public Text foodText;
        public GameObject buildingMat;
        public Text buildingMatText;
        public GameObject fuel;
        public Text fuelText;
        public GameObject ammo;
        public Text ammoText;
        public Text rescued;

        private bool _isWinner;

        /// <summary>
        /// _isWinner starts false, so enabling before any SetData call plays the defeat voice.
        /// </summary>
        private void OnEnable()
        {
            if (_isWinner)
                SoundController.PlaySound(Sound.VOICE_VICTORY);
            else
                SoundController.PlaySound(Sound.VOICE_DEFEAT);
        }

        public void SetData(bool isWinner, Ware loot, int medEvac)
        {
            _isWinner = isWinner;

            // Every battle result completes the map tutorial step, whether the battle was won or
            // lost.
            mercApp.tutorial.Tutorial.MapStep().Complete();

            if (loot == null)
            {
                wares.SetActive(false);
            }
            else
            {
                wares.SetActive(true);

                foodText.text = Utilities.ShortNum(loot.food);
                buildingMatText.text = Utilities.ShortNum(loot.buildingMat);
                fuelText.text = Utilities.ShortNum(loot.fuel);
                ammoText.text = Utilities.ShortNum(loot.ammo);
            }

            // The text is filled in even when hidden. For example, medEvac 0 hides the line, but
            // the string is still built with num = 0.
            rescued.gameObject.SetActive(medEvac > 0);
            rescued.text = Models.i18n.Get("battle.result.medEvac.text", "num", medEvac);
        }
    }
}
