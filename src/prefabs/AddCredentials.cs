/*
 * Lets the player attach an email address or a Facebook login to their account from a fullscreen
 * window. The email field turns red at four characters or fewer, and the send button uses the same
 * threshold. Each successful server action shows a localized confirmation dialog and then closes
 * the fullscreen overlay.
 */
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class AddCredentials : FullscreenWindow
    {
        public InputField emailInput;

        /// <summary>
        /// Sets up the mobile keyboard once, before the field is first used. The native input line
        /// is hidden so the in-game field shows the text.
        /// </summary>
        private void Awake()
        {
            emailInput.keyboardType = TouchScreenKeyboardType.EmailAddress;
            emailInput.inputType = InputField.InputType.AutoCorrect;
            emailInput.shouldHideMobileInput = true;
        }

        public void OnEmailInputChanged()
        {
            // Any length of 5 or more counts as valid for the button.
            if (emailInput.text.Length <= 4)
                emailInput.GetComponent<Image>().color = Color.red;
            else
                emailInput.GetComponent<Image>().color = Color.white;
        }

        public void OnAddCredentialsClicked()
        {
            // Four characters or fewer does nothing at all, with no message, so the red tint is
            // the only hint.
            if (emailInput.text.Length > 4)
                new mercApp.core.actions.AddCredentials(emailInput.text).Run(a =>
                {
                    Dialog.Show(Models.i18n.Get("addCredentialsSuccessfulTitle"), Models.i18n.Get("addCredentialsSuccessfulText"), Models.i18n.Get("ok"));
                    UiController.overlay.HideFullscreen();
                });
        }

        public void OnAddFacebookCredentialsClicked()
        {
            // An empty or null token, for example from a cancelled login, sends no request and
            // leaves the window open.
            FacebookHelper.GetAccessToken(accessToken =>
            {
                if (!string.IsNullOrEmpty(accessToken))
                {
                    new AddCredentialsFacebook(accessToken).Run(a =>
                    {
                        Dialog.Show(Models.i18n.Get("addFacebookCredentialsSuccessfulTitle"), Models.i18n.Get("addFacebookCredentialsSuccessfulText"), Models.i18n.Get("ok"));
                        UiController.overlay.HideFullscreen();
                    });
                }
            });
        }
    }
}
