/*
 * Turns server events into on-screen notices and shows them one at a time. Small panels are
 * created under queueContainer, queued in arrival order, and moved one by one into showContainer.
 * Fullscreen windows such as battle results and sector liberation go into a second queue that Show
 * and Next always drain first. RegisterEvents has to run before any handler fires, and each extra
 * call subscribes every handler again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mercApp;
using mercApp.core;
using mercApp.core.serverEvent;
using mercApp.models;
using mercApp.models.types;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;

namespace prefabs
{
    public class FeedbackController : MonoBehaviour
    {
        public GameObject underAttackFeedbackPrefab;
        public GameObject messageFeedbackPrefab;
        public GameObject questFeedbackPrefab;
        public GameObject achievementFeedbackPrefab;
        public GameObject rankUpFeedbackPrefab;
        public GameObject unlockResearchFeedbackPrefab;
        public GameObject tutorialFeedbackPrefab;

        public GameObject showContainer;
        public GameObject queueContainer;

        /// <summary>
        /// Panels wait here in arrival order. Each one stays a child of queueContainer until it is
        /// moved into showContainer.
        /// </summary>
        private Queue<Transform> _feedbackQueue = new Queue<Transform>();
        /// <summary>
        /// Shared overlay windows, already filled with event data. The same instance can appear
        /// more than once.
        /// </summary>
        private Queue<FullscreenWindow> _fullscreenQueue = new Queue<FullscreenWindow>();

        public void RegisterEvents()
        {
            ServerEvent<QuestEvent>.On += OnQuestEvent;
            ServerEvent<AchievementEvent>.On += OnAchievementEvent;
            ServerEvent<RankUpEvent>.On += OnRankUpEvent;

            ServerEvent<ClearMapEvent>.On += OnClearMapEvent;
            ServerEvent<ClearClanEvent>.On += OnClearClanEvent;

            ServerEvent<BattleEndEvent>.On += OnBattleEndEvent;
            ServerEvent<BattleStartEvent>.On += OnBattleStartEvent;

            ServerEvent<HasBeenAttackedEvent>.On += OnHasBeenAttackedEvent;
            ServerEvent<UnlockResearchEvent>.On += OnUnlockResearchEvent;

            ServerEvent<GroupJoinedEvent>.On += OnGroupJoinedEvent;
            ServerEvent<DeleteGroupEvent>.On += OnDeleteGroupEvent;
            ServerEvent<DismissedFromGroupEvent>.On += OnDismissedFromGroupEvent;
        }

        private void Enqueue(Transform feedback)
        {
            _feedbackQueue.Enqueue(feedback);
        }

        private void EnqueueFullscreen(FullscreenWindow win)
        {
            _fullscreenQueue.Enqueue(win);
        }

        /// <summary>
        /// Starts the display when nothing is on show. It never destroys the current panel, which
        /// is left to Next.
        /// </summary>
        public void Show()
        {
            if (showContainer.transform.childCount > 0)
            {
                // A panel sitting in showContainer while this object is inactive was moved in but
                // never seen, so it is treated as an error instead of silently waiting.
                if (!gameObject.activeSelf) throw new ApplicationException("Feedback contains an unshown message!");
                return;
            }

            if (_feedbackQueue.Count == 0 && _fullscreenQueue.Count == 0) // no feedback left hide
            {
                gameObject.SetActive(false);
                return;
            }

            if (_fullscreenQueue.Count > 0)
            {
                NextFullscreen();
                return;
            }

            // Moving the panel under showContainer and then activating this object makes it
            // visible. Only one child is kept there at a time.
            _feedbackQueue.Dequeue().SetParent(showContainer.transform); // otherwise show next feedback
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Advances after the user dismisses the current notice. Fullscreen windows still waiting
        /// pre-empt the panel queue.
        /// </summary>
        public void Next()
        {
            if (_fullscreenQueue.Count > 0)
            {
                NextFullscreen();
                return;
            }

            // If a sector liberation window is open, it is closed before the next panel. Other
            // fullscreen windows stay open.
            if (UiController.overlay != null)
                switch (UiController.overlay.fullscreenWindow.activeTag)
                {
                    case "sectorLiberation":
                        UiController.overlay.HideFullscreen();
                        break;
                }

            // Only the first child is destroyed, which is enough because Show and Next place a
            // single panel at a time.
            if (showContainer.transform.childCount > 0)
                Destroy(showContainer.transform.GetChild(0).gameObject); // first destroy existing transform

            if (_feedbackQueue.Count == 0) // if nothing left hide window
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            _feedbackQueue.Dequeue().SetParent(showContainer.transform); // show next feedback
        }

        /// <summary>
        /// Shows the next fullscreen window. If any sector liberation window is queued, it wins and
        /// the whole queue is dropped. For example, [battleVictory, sectorLiberation] shows
        /// sectorLiberation and discards battleVictory.
        /// </summary>
        private void NextFullscreen()
        {
            if (showContainer.transform.childCount > 0)
                Destroy(showContainer.transform.GetChild(0).gameObject);

            var win = _fullscreenQueue.FirstOrDefault(e => e.GetType() == typeof (SectorLiberation) || e.GetType() == typeof (ClanSectorLiberation));
            if (win == null)
            {
                win = _fullscreenQueue.Dequeue();
            }
            else
            {
                // FirstOrDefault does not remove the window it finds, so clearing the queue also
                // removes the chosen one.
                _fullscreenQueue.Clear();
            }

            win.Show();
        }

        /// <summary>
        /// The callback runs when the panel is enabled on display, not now. The handlers below rely
        /// on this for their sounds and state changes.
        /// </summary>
        public void AddFeedbackMessage(string message, Callback callback = null)
        {
            var feedback = queueContainer.AddInstance<MessageFeedback>(messageFeedbackPrefab);
            feedback.SetData(message, callback);

            Enqueue(feedback.transform);
        }

        /// <summary>
        /// Queues a tutorial step and then, recursively, its successors in chain order. A completed
        /// step, or one whose Init returns false, stops the chain there. Returns this so calls can
        /// be chained.
        /// </summary>
        public FeedbackController AddTutorialStep(mercApp.tutorial.ATutorialStep step)
        {
            if (step.IsCompleted()) return this;

            if (!step.Init())
                return this;

            var feedback = queueContainer.AddInstance<TutorialFeedback>(tutorialFeedbackPrefab);

            feedback.SetData(step);

            Enqueue(feedback.transform);

            var successor = step.GetSuccessor();
            if (successor != null) AddTutorialStep(successor);

            return this;
        }

        public void OnQuestEvent(QuestEvent e)
        {
            var feedback = queueContainer.AddInstance<QuestFeedback>(questFeedbackPrefab);

            feedback.SetData(e.quest);
            Enqueue(feedback.transform);
        }

        public void OnAchievementEvent(AchievementEvent e)
        {
            var feedback = queueContainer.AddInstance<AchievementFeedback>(achievementFeedbackPrefab);

            feedback.SetData(e.achievement);
            Enqueue(feedback.transform);
        }

        public void OnRankUpEvent(RankUpEvent e)
        {
            var feedback = queueContainer.AddInstance<RankUpFeedback>(rankUpFeedbackPrefab);

            feedback.SetData(e.newRank);
            Enqueue(feedback.transform);
        }

        /// <summary>
        /// The overlay's single liberation window is updated before it is queued. A second event
        /// updates the same instance again.
        /// </summary>
        public void OnClearMapEvent(ClearMapEvent e)
        {
            var win = UiController.overlay.sectorLiberation;
            win.OnClearMapEvent(e);
            EnqueueFullscreen(win);
        }

        public void OnClearClanEvent(ClearClanEvent e)
        {
            var win = UiController.overlay.clanSectorLiberation;
            win.OnClearClanEvent(e);
            EnqueueFullscreen(win);
        }

        public void OnBattleEndEvent(BattleEndEvent e)
        {
            // The window is picked by result, but SetData still receives the flag, which decides
            // the voice played on enable.
            var win = e.battleEnd.isWinner ? UiController.overlay.battleVictory : UiController.overlay.battleDefeat;

            win.SetData(e.battleEnd.isWinner, e.battleEnd.loot, e.battleEnd.medEvac);
            EnqueueFullscreen(win);
        }

        public void OnBattleStartEvent(BattleStartEvent e)
        {
            // Battles that have already ended by server time get no warning.
            if (e.battleStart.dtEnd <= App.ServerNow) return;

            var feedback = queueContainer.AddInstance<UnderAttackFeedback>(underAttackFeedbackPrefab);

            feedback.SetData(e.battleStart.battleID);
            Enqueue(feedback.transform);
        }

        public void OnHasBeenAttackedEvent(HasBeenAttackedEvent e)
        {
            // The rank name comes from the key "rank_" plus the numeric rank, for example rank_3.
            var rankName = Models.i18n.Get("rank_" + Models.user.rank);

            AddFeedbackMessage(Models.i18n.Get("hasBeenAttackedMessage", "rankname", rankName), () =>
            {
                SoundController.PlaySound(Sound.VOICE_UNDER_ATTACK);
            });
        }

        public void OnUnlockResearchEvent(UnlockResearchEvent e)
        {
            var feedback = queueContainer.AddInstance<UnlockResearchFeedback>(unlockResearchFeedbackPrefab);

            feedback.SetData(Models.con.research[e.type]);
            Enqueue(feedback.transform);
        }

        public void OnGroupJoinedEvent(GroupJoinedEvent e)
        {
            var title = Models.i18n.Get("group.joined.message", "name", e.groupText);

            AddFeedbackMessage(title, () =>
            {
                SoundController.PlaySound(Sound.NEW_MESSAGE);
            });
        }

        public void OnDeleteGroupEvent(DeleteGroupEvent e)
        {
            var title = Models.i18n.Get("group.deleted.message", "name", e.groupText);

            // Group state is cleared only when the message is actually shown, not when the event
            // arrives.
            AddFeedbackMessage(title, () =>
            {
                SoundController.PlaySound(Sound.NEW_MESSAGE);

                Group.SetData(null);
                Models.user.group = null;
                GroupViewPage._group = null;
            });
        }

        public void OnDismissedFromGroupEvent(DismissedFromGroupEvent e)
        {
            var title = Models.i18n.Get("group.dismissed.message", "name", e.groupText);

            AddFeedbackMessage(title, () =>
            {
                SoundController.PlaySound(Sound.NEW_MESSAGE);

                // Clears the group in the same three places as the delete handler, when the
                // message appears.
                Group.SetData(null);
                Models.user.group = null;
                GroupViewPage._group = null;
            });
        }

        /// <summary>
        /// A callback with no arguments, run by MessageFeedback each time it is enabled.
        /// </summary>
        public delegate void Callback();
    }
}
