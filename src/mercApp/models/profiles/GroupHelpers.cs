/*
 * Extension helpers for group profiles that compare a group with the player's own group in
 * Models.group. DisplayProfile picks the page to open, using the cached own group or fetching any
 * other group before showing it.
 */
using System.Linq;
using mercApp.core;
using mercApp.core.actions;
using UnityEngine;

namespace mercApp.models.profiles
{
    public static class GroupHelpers
    {
        public static bool IsMyGroup(this IGroupProfile group)
        {
            return Models.group == null ? false : group.groupID == Models.group.groupID;
        }

        public static bool IsBoss(this IGroupProfile group)
        {
            // The boss is read from Models.group, so this is true only for the player's own group
            // when the player leads it.
            return group.IsMyGroup() && Models.group.GetBossID() == Models.user.userID;
        }

        public static string GroupText(this IGroupProfile group)
        {
            // Example: tag AB and name Wolves give "[AB] Wolves"; with no tag the result starts
            // with a space.
            var tag = string.IsNullOrEmpty(group.tag) ? string.Empty : string.Format("[{0}]", group.tag);
            return string.Format("{0} {1}", tag, group.name);
        }

        public static void DisplayProfile(this IGroupProfile group)
        {
            GroupHelpers.DisplayProfile(group.groupID);
        }

        public static bool CanEditGroup(this IGroupProfile group)
        {
            return group.IsBoss();
        }

        public static int GetBossID(this IGroupProfileable group)
        {
            // First throws InvalidOperationException when no member is marked as boss.
            return group.members.Values.First(v => v.boss).userID;
        }

        public static void DisplayProfile(int groupID)
        {
            // Non-positive ids open nothing.
            if (groupID <= 0)
                return;
            // The player's own group is shown from the cached model without a request.
            if (Models.group != null && Models.group.groupID == groupID)
            {
                prefabs.Window.Show<prefabs.GroupViewPage>("group.view", (page) =>
                    {
                        prefabs.GroupViewPage.SetGroup(Models.group);
                    });
            }
            else
            {
                new GetGroup(groupID).Run((result) =>
                {
                    prefabs.Window.Show<prefabs.GroupListPage>("group.list", (page) =>
                        {
                            page.SetGroup(result.group);
                        });
                });
            }
        }
    }
}
