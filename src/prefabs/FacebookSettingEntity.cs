/*
 * Settings row that shows whether the user has a Facebook login and, if not, links one. It fetches
 * an access token, sends it with AddCredentialsFacebook, then shows a success dialog and
 * refreshes. Colors and texts also follow User changes.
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
    public class FacebookSettingEntity : MonoBehaviour 
    {
        public Color buttonColorOn, buttonColorOff;
        public Text labelText, buttonText;
        public Image buttonImage;

        void OnEnable () 
        {
            User.Changed += OnUserChanged;
        }

        void OnDisable()
        {
            User.Changed -= OnUserChanged;
        }

        void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            Refresh();
        }


        void Refresh()
        {
            buttonImage.color = Models.user.hasFacebook ? buttonColorOn : buttonColorOff;
            buttonText.text = Models.user.hasFacebook ? 
                Models.i18n.Get("connected") : Models.i18n.Get("connect");
            labelText.text = Models.i18n.Get("setting_facebook");
        }

        public void OnButtonClicked( )
        {
            // Clicks do nothing once the account is connected.
            if (!Models.user.hasFacebook)
            {
                FacebookHelper.GetAccessToken(delegate(string accessToken) {
                    // A null or empty token ends the flow without any request.
                    if (!string.IsNullOrEmpty(accessToken))
                    {
                        new AddCredentialsFacebook(accessToken).Run(delegate(DefaultResult obj) {
                            Dialog.Show(
                                Models.i18n.Get ("addFacebookCredentialsSuccessfulTitle"), Models.i18n.Get ("addFacebookCredentialsSuccessfulText"),
                                Models.i18n.Get ("ok")
                                );
                            // Updates the row directly in the result callback rather than waiting
                            // for a User change.
                            Refresh();
                        });
                    }
                });
            }
        }
    }
}
