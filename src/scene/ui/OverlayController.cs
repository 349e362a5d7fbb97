/*
 * Holds inspector references to the overlay UI parts and passes calls on to them. Shop and build
 * pages play the window-open sound before showing a page, and the fullscreen methods hand straight
 * to the fullscreen controller. On enable, it registers the feedback events once the UI is
 * initialized. On each User change with a non-empty name, it adds the welcome tutorial step to the
 * feedback and shows it.
 */
using UnityEngine;

using mercApp.models;
using mercApp.tutorial;
using prefabs;
using scene.ui;

namespace scene.ui
{
    public class OverlayController : MonoBehaviour
    {
        public prefabs.LoadingIndicator loadingIndicator;

        public Dialog dialog;
        
        public prefabs.Shop shop;
        public prefabs.Build build;

        public prefabs.FullscreenWindowController fullscreenWindow;

        public prefabs.FeedbackController feedback;

        public prefabs.SectorLiberation sectorLiberation;        

        public prefabs.ClanSectorLiberation clanSectorLiberation;

        public prefabs.BattleResultController battleVictory;
        public prefabs.BattleResultController battleDefeat;

        private void OnEnable()
        {           
            // Runs at once when the UI is already initialized, otherwise when initialization
            // happens.
            UiController.InitializedEvent += () =>
            {
                feedback.RegisterEvents();               
            };

            ChangeEventSource<User>.Changed += OnUserChangedEvent;            
        }

        private void OnUserChangedEvent(object sender, ChangedArgs<User> e)
        {
            // Fires on every User change with a non-empty name. Whether a repeat shows again is
            // left to the feedback and the step.
            if (!string.IsNullOrEmpty(e.Now.name)) feedback.AddTutorialStep(Tutorial.WelcomeStep()).Show();            
        }

        public void ShowShop(string pageTag)
        {
            scene.audio.SoundController.PlaySound(scene.audio.Sound.WINDOW_OPEN);
            shop.ShowPage(pageTag);
        }

        public void ShowBuild(string pageTag)
        {
            scene.audio.SoundController.PlaySound(scene.audio.Sound.WINDOW_OPEN);
            build.ShowPage(pageTag);
        }

        #region FULLSCREENWINDOW
        public void ShowFullscreen<T>(string tag, FullscreenWindowController.FullscreenWindowInit<T> fullscreenWindowInit) where T : FullscreenWindow
        {
            fullscreenWindow.Show<T>(tag, fullscreenWindowInit);
        }

        public void ShowFullscreen(string tag)
        {
            fullscreenWindow.Show(tag);
        }

        public void HideFullscreen()
        {
            
            fullscreenWindow.Hide();
        }
        #endregion
    }
}
