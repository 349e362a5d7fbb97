/*
 * Tab showing the group's map mission totals and a per-member table, redrawn from the group's map
 * stats on each Group change event while it is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using mercApp;
using mercApp.core;
using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {

    public class GroupMissionPage : TabPage {

        public Text totalRatio;
        public Text totalProgress;
        public Slider totalProgressBar;
        public Text totalOps;
        public Text totalMembers;
        public GameObject memberStatsContainer;
        public GameObject memberStatsPrefab;
        public GameObject memberStatsScroller;

        public override string GetTitle() {
            return Models.i18n.Get("group.mission.pageTitle");
        }

        public override bool IsEnabled() {
            return Models.group != null;
        }

        void OnEnable() {
            ChangeEventSource<Group>.Changed += OnGroupChanged;
        }

        void OnDisable() {
            ChangeEventSource<Group>.Changed -= OnGroupChanged;
        }

        private void OnGroupChanged(object sender, ChangedArgs<Group> e) {
            // A change to a null group is ignored, and the old figures stay shown.
            if (e.Now == null) return;
            Refresh(e.Now.groupMapStats);
        }

        private void Refresh(Group.GroupMapStats stats) {
            // P2 shows a ratio of 0.1234 as 12.34 percent, and the bar receives the same ratio
            // scaled by 100, here 12.34.
            totalRatio.text = stats.totalKilledRatio.ToString("P2");
            totalProgress.text = stats.totalKilled.ToString() + " / " + stats.total.ToString();
            totalProgressBar.value = stats.totalKilledRatio * 100f;
            totalOps.text = stats.totalOps.ToString();
            totalMembers.text = stats.totalMembers.ToString();

            CreateMemberStatsList(stats.members);
        }

        private void CreateMemberStatsList(List<Group.GroupMapStats.MemberStats> memberStats) {
            ClearMemberStats();
            // Members are listed by kills, highest first.
            memberStats = memberStats.OrderByDescending(x => x.killed).ToList();
            foreach (var stats in memberStats) {
                MemberStatsItem statsItem = memberStatsContainer.AddInstance<MemberStatsItem>(memberStatsPrefab);
                statsItem.Init(stats);
            }

            // More than five rows turn on the scrollbar with one step per scroll position, so
            // eight members give 8 - 4 = 4 steps; five or fewer hide it and use a single step.
            memberStatsScroller.SetActive(memberStats.Count > 5);
            memberStatsScroller.GetComponent<Scrollbar>().numberOfSteps = memberStats.Count > 5 ? memberStats.Count - 4 : 1;
        }

        private void ClearMemberStats() {
            // Rows from the previous refresh are destroyed before the new ones are added.
            foreach(Transform child in memberStatsContainer.transform) {
                Destroy(child.gameObject);
            }
        }

    }
}
