/*
 * Shows the user's achievements of class "user" as a scrolling list, with three summary sliders
 * for achievements done, stages reached and score. While the page is enabled it listens for User
 * change events. The first event builds one row per achievement in sorted order, and later events
 * refresh the rows that have a user record. Opening the page also marks unread achievements as
 * read. OnScrolling takes a normalized scroll position and shows only the rows near it.
 */
using System.Collections.Generic;
using System.Linq;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class AchievementsPage : Page
    {
        public GameObject achievementPrefab;
        public GameObject contentContainer;
        public Slider progressAcv;
        public Slider progressStages;
        public Slider progressScore;

        /// <summary>
        /// Rows are keyed by achievement ID; the dictionary is empty until the first User change,
        /// which is how OnUserChanged knows to build them.
        /// </summary>
        private Dictionary<int, AchievementEntity> _achievements = new Dictionary<int, AchievementEntity>();

        public override string GetTitle()
        {
            return Models.i18n.Get("achievements");
        }

        private void OnEnable()
        {
            // The read action runs only when unread achievements exist.
            if (Models.user.numUnreadAchievements > 0)
            {
                new MarkAchievementsRead().Run();
            }

            // Rows are not built here but on the next User change event, so the list stays empty
            // until one arrives.
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged(object sender, ChangedArgs<User> args)
        {
            UiController.overlay.loadingIndicator.Show();
            // Rows are built once; later events only update them.
            if (_achievements.Count == 0)
                Init();
            UpdateData();
            UiController.overlay.loadingIndicator.Hide();
        }

        private void Init()
        {
            var index = 0;
            foreach (var acvID in GetSortedAchievementIDs())
            {
                var conAcv = Models.con.achievements[acvID];

                // Definitions of any other class get no row and are skipped before the index
                // counts them.
                if (conAcv.clazz != "user")
                {
                    continue;
                }

                var achievementEntity = contentContainer.AddInstance<AchievementEntity>(achievementPrefab);
                achievementEntity.SetData(conAcv, conAcv.GetUserAchievement());
                // Only the first five rows start with visible content; OnScrolling decides for the
                // rest.
                achievementEntity.SetActive(index++ < 5);
                _achievements.Add(conAcv.acvID, achievementEntity);
            }

            RefreshProgressSummary(Models.user.achievements);
        }

        private void UpdateData()
        {
            // Rows whose achievement has no user record keep what Init set.
            foreach (var acvID in _achievements.Keys)
            {
                var conAcv = Models.con.achievements[acvID];
                var userAcv = conAcv.GetUserAchievement();

                if (userAcv != null)
                {
                    _achievements[acvID].SetData(conAcv, userAcv);
                }
            }

            RefreshProgressSummary(Models.user.achievements);
        }

        public void OnScrolling(Vector2 v)
        {
            var contentHeight = contentContainer.GetComponent<RectTransform>().sizeDelta.y;

            foreach (var achievement in _achievements.Values)
            {
                // Rows map to 1 at the top of the content and toward 0 at the bottom, like a
                // vertical scroll position; e.g. a row at y = -250 in content 1000 high gives
                // 0.75.
                var position = 1-(Mathf.Abs(achievement.transform.localPosition.y/contentHeight));
                // A row is visible within 0.125 below and 0.1 above the scroll value, so the 0.75
                // row shows while v.y lies between 0.65 and 0.875.
                var visible = position > (v.y - 0.125f) && position < (v.y + 0.1f);
                achievement.SetActive(visible);
            }
        }

        /// <summary>
        /// The totals come from all user-class definitions and the values from the user's records;
        /// each slider gets a 0–100 percentage.
        /// </summary>
        private void RefreshProgressSummary(Dictionary<int, User.UserAchievement> userAchievements)
        {
            var acv = new AcvProgress();
            var stages = new AcvProgress();
            var score = new AcvProgress();

            foreach (var con in Models.con.achievements.Values)
            {
                if (con.clazz != "user")
                {
                    continue;
                }

                // total values independent of users progress
                acv.total += 1;
                stages.total += con.stages.Count;
                // The total score uses the score at the last stage index, while the user's share
                // uses the score at the stage reached.
                score.total += con.GetScore(con.stages.Count - 1);

                // user values
                var userAcv = con.GetUserAchievement();

                if (userAcv != null)
                {
                    // handle achvievements
                    if (userAcv.dtDone.HasValue)
                    {
                        acv.value += 1f;
                    }
                    // handle stages
                    stages.value += userAcv.stage;
                    // handle progression
                    score.value += con.GetScore(userAcv.stage);
                }
            }
            // achievements
            progressAcv.value = acv.GetProgress();
            // Labels are optional: text is written only when the slider has a Text child.
            var text = progressAcv.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = string.Format("{0}: {1} / {2}", Models.i18n.Get("acvAchievements"), acv.value, acv.total);
            }

            // stages
            progressStages.value = stages.GetProgress();
            text = progressStages.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = string.Format("{0}: {1} / {2}", Models.i18n.Get("acvStages"), stages.value, stages.total);
            }

            // score
            progressScore.value = score.GetProgress();
            text = progressScore.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = string.Format("{0}: {1} / {2}", Models.i18n.Get("acvScore"), score.value, score.total);
            }
        }

        /// <summary>
        /// Order: finished achievements first, then those the user has started but not finished,
        /// then definitions with no user record; this last group includes every class, and Init
        /// filters it.
        /// </summary>
        private List<int> GetSortedAchievementIDs()
        {

            var items = Models.user.achievements.Keys.Where(key => Models.user.achievements[key].dtDone != null).ToList();
            items.AddRange(Models.user.achievements.Keys.Where(key => Models.user.achievements[key].dtDone == null).ToList());
            items.AddRange(Models.con.achievements.Keys.Where(key => !Models.user.achievements.ContainsKey(key)).ToList());
            return items;
        }

        /// <summary>
        /// Summary accumulator; GetProgress gives a 0–100 percentage, e.g. 3 of 12 gives 25.
        /// </summary>
        private struct AcvProgress
        {
            public float value;
            public float total;

            public float GetProgress()
            {
                return value / total * 100f;
            }
        }

    }
}
