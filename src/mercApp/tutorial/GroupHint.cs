/*
 * Tutorial step about groups. Init completes it and returns false when the player already has a
 * group. Within this class, _text is set only in OnUserChanged, from the localized minimum ranks
 * to create and to join a group. So the text is rebuilt on every User change.
 */
using UnityEngine;

using mercApp.core;
using mercApp.models;

namespace mercApp.tutorial
{
    public class GroupHint : ATutorialStep
    {
        public static string stepName = "group";

        public GroupHint()
        {
            _name = stepName;
            ChangeEventSource<User>.Changed += OnUserChanged;
        }        

        public override bool Init()
        {
            if (Models.group != null)
            {
                Complete();
                return false;
            }
            return true;
        }

        private void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            _text = Models.i18n.Get("tutorial.step.group", "createRank", Models.i18n.Get("rank_" + Group.MIN_RANK_TO_CREATE), "joinRank", Models.i18n.Get("rank_" + Group.MIN_RANK_TO_JOIN));
        }
    }
}
