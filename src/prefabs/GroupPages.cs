/*
 * Tab collection for the group pages that updates its tabs on Group change events and shows the
 * group tutorial step on each enable.
 */
using mercApp;
using mercApp.models;
using mercApp.tutorial;
using scene;
using UnityEngine;

namespace prefabs {
    public class GroupPages : PageCollection {

		void OnEnable() {
            ChangeEventSource<Group>.Changed += OnGroupChanged;
            // On enable, the tabs are updated only when the player has no group or has at least
            // the creation rank.
            if (Models.group == null || Models.user.rank >= Group.MIN_RANK_TO_CREATE) {
                UpdateTabs();
            }
            GameController.instance.feedback.AddTutorialStep(Tutorial.GroupStep()).Show();
        }

        void OnDisable() {
            ChangeEventSource<Group>.Changed -= OnGroupChanged;
        }

        private void OnGroupChanged(object sender, ChangedArgs<Group> e) {
            UpdateTabs();
        }

    }
}
