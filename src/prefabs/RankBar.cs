/*
 * Keeps a rank icon and a progress slider in step with the user, refreshing on User change events
 * while the component is enabled.
 */
using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class RankBar : MonoBehaviour
    {
        public Slider slider;
        public Image image;
        //---------------------------------------------------
        private void OnEnable()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }
        //---------------------------------------------------

        private void OnUserChanged(object sender, ChangedArgs<User> args)
        {
            var oldUser = args.Old;
            var newUser = args.Now;
            // The first event, with no previous user, always refreshes; later events refresh only
            // when rank points differ.
            if (oldUser != null && oldUser.rankPoints == newUser.rankPoints)
            {
                return;
            }

            Refresh();
        }


        private void Refresh()
        {
            // Values come from Models.user rather than from the event's new snapshot.
            var user = Models.user;
            image.sprite = Models.con.GetRankSprite(user.rank);
            // Assumes the slider range matches the scale of rankProgress.
            slider.value = user.rankProgress;
        }
        //---------------------------------------------------
    }
}
