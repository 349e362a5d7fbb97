/*
 * Page listing the player's battles. Each time it is enabled it requests the battle list and
 * replaces the rows. When a row is clicked, it closes itself and starts showing that battle.
 */
using UnityEngine;
using mercApp.core.actions;
using System.Collections.Generic;
using System.Linq;
using mercApp.core;
using mercApp.models;
using battle;
using scene;

namespace prefabs {

    public class BattleReportsPage : Page {

        public GameObject battleEntryPrefab;
        public GameObject layoutContainer;

        public override string GetTitle() {
            return Models.i18n.Get("battleReports");
        }

        void OnEnable() {
            new GetBattles().Run(result => {
                FillList(result.battles);
            });
        }

        private void FillList(List<GetBattles.BattleEntry> battles) {
            // Remove old entries
            foreach (GameObject go in layoutContainer.Children().ToList()) {
                Destroy(go);
            }

            // Add new entries
            foreach (var battle in battles) {
                var battleEntryObj = layoutContainer.AddInstance(battleEntryPrefab);
                var battleEntry = battleEntryObj.GetComponent<BattleEntry>();
                battleEntry.SetData(this, battle);
            }
        }

        public void OnBattleClicked(BattleEntry battleEntry) {
            Close();

            // The battle is shown as Persistent, plus Map when the map object is active and NoMap
            // otherwise.
            BattleReturnFlag returnTo = BattleReturnFlag.Persistent | (GameController.instance.map.activeSelf ? BattleReturnFlag.Map : BattleReturnFlag.NoMap);
            GameController.instance.GetBattleController().ShowBattlePlay(battleEntry.battleID, returnTo);
        }

    }

}
