/*
 * Warns that the player's base is under attack. Opening the battle returns afterwards to the map
 * if it was visible, otherwise to the base. It then advances the feedback queue.
 */
using mercApp.core;
using mercApp.models;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using battle;

namespace prefabs
{
    public class UnderAttackFeedback : MonoBehaviour
    {
        public Text text;
        public Button next;

        private int _battleID;

        private void OnEnable()
        {
            SoundController.PlaySound(Sound.VOICE_UNDER_ATTACK);
        }

        public void SetData(int battleID)
        {
            _battleID = battleID;
            text.text = Models.i18n.Get("attackWarning.text.warning", "rankName", Models.i18n.Get("rank_" + Models.user.rank));
        }

        public void ShowBattle()
        {
            // The map's own active flag decides the return screen.
            var returnFlag = GameController.instance.map.activeSelf ? BattleReturnFlag.Map : BattleReturnFlag.Base;

            GameController.instance.GetBattleController().ShowBattlePlay(_battleID, returnFlag);
            // Advancing after opening the battle destroys this panel and shows the next notice.
            UiController.overlay.feedback.Next();
        }
    }
}
