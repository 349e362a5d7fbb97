/*
 * Starts signing in on another device. It either sends a device PIN for a username or email and
 * opens the PIN entry window, or logs in through Facebook. Text shorter than five characters tints
 * the field red and blocks sending. Closing returns to the nameOrLogin window.
 */
using System;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class LoginWithCredentials : FullscreenWindow
    {
        private const int MIN_LENGTH = 5;

        public InputField usernameOrEmailInput;

        private void Awake()
        {
            usernameOrEmailInput.keyboardType = TouchScreenKeyboardType.Default;
            usernameOrEmailInput.inputType = InputField.InputType.AutoCorrect;
            usernameOrEmailInput.shouldHideMobileInput = true;
        }

        public void OnUsernameOrEmailValueChanged()
        {
            if (usernameOrEmailInput.text.Length < MIN_LENGTH)
                usernameOrEmailInput.GetComponent<Image>().color = Color.red;
            else
                usernameOrEmailInput.GetComponent<Image>().color = Color.white;
        }

        public void OnSendDevicePinClicked()
        {
            // Text under five characters sends nothing and shows no message.
            if (usernameOrEmailInput.text.Length >= MIN_LENGTH)
                new SendDevicePin(usernameOrEmailInput.text).Run(a =>
                {
                    UiController.overlay.ShowFullscreen("enterPin");
                });
        }

        public void OnEnterPinClicked()
        {
            // Lets a player who already has a PIN go straight to entry without requesting a new
            // one.
            UiController.overlay.ShowFullscreen("enterPin");
        }

        public void OnFacebookLoginClicked()
        {
            FacebookHelper.GetAccessToken(accessToken =>
            {
                if (!string.IsNullOrEmpty(accessToken))
                {
                    // The null callback means this window shows no dialog and does not change
                    // itself on success.
                    new AddDeviceWithFacebook(accessToken).Run(null);
                }
            });
        }

        public void OnCloseClicked()
        {
            UiController.overlay.ShowFullscreen("nameOrLogin");
        }
    }
}
