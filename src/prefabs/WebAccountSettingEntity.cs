/*
 * Settings row for a web account: its color and texts show whether the user has an email login,
 * and they update on user or localization changes.
 */
using UnityEngine;
using UnityEngine.UI;
using mercApp.models;
using mercApp.models.types;
using scene.ui;
using mercApp.core.actions;
using Facebook.Unity;
using mercApp.core;
namespace prefabs
{
    public class WebAccountSettingEntity : MonoBehaviour 
    {
        public Color buttonColorOn, buttonColorOff;
        public Text labelText, buttonText;
        public Image buttonImage;

        void OnEnable () 
        {
            // Both subscriptions are removed in OnDisable, so a disabled row stops refreshing.
            Localization.Changed += OnLocalizationChanged;
            User.Changed += OnUserChanged;
        }

        void OnDisable()
        {
            Localization.Changed -= OnLocalizationChanged;
            User.Changed -= OnUserChanged;
        }

        void OnLocalizationChanged(object sender, ChangedArgs<Localization> e)
        {
            Refresh();
        }

        void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            Refresh();
        }

        void Refresh()
        {
            buttonImage.color = Models.user.hasEmail ? buttonColorOn : buttonColorOff;
            buttonText.text = Models.user.hasEmail ? Models.i18n.Get("connected") : Models.i18n.Get("connect");
            labelText.text = Models.i18n.Get("setting_webAccount");
        }

        public void OnButtonClicked( )
        {
            // When no email login exists, a click opens the fullscreen "addCredentials" view; once
            // one exists, clicks do nothing.
            if (!Models.user.hasEmail)
            {
                UiController.overlay.ShowFullscreen("addCredentials");
            }
        }
    }
}
