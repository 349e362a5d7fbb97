/*
 * Collects a four-digit PIN in a masked numeric field and registers this device with it. The
 * device is then refreshed before a confirmation dialog appears. The field is green only at
 * exactly four characters. Closing returns to the credentials login window.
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
    public class EnterPin : FullscreenWindow
    {
        private const int PIN_LENGTH = 4;

        public InputField pinInput;

        private void Awake()
        {
            pinInput.keyboardType = TouchScreenKeyboardType.NumberPad;
            pinInput.inputType = InputField.InputType.Password;
            pinInput.shouldHideMobileInput = true;
        }

        public void OnPinValueChanged()
        {
            if (pinInput.text.Length == PIN_LENGTH)
                pinInput.GetComponent<Image>().color = Color.green;
            else
                pinInput.GetComponent<Image>().color = Color.red;
        }

        public void OnVerifyCodeClicked()
        {
            if (pinInput.text.Length == PIN_LENGTH)
            {
                // Refresh starts only inside AddDeviceWithPin's callback. The dialog and the close
                // happen after both actions have completed.
                new AddDeviceWithPin(pinInput.text).Run(a =>
                {
                    new Refresh().Run(b =>
                    {
                        Dialog.Show(Models.i18n.Get("addDeviceWithCredentialsDialogTitle"), Models.i18n.Get("addDeviceWithCredentialsDialogText"), Models.i18n.Get("ok"));
                        UiController.overlay.HideFullscreen();
                    });
                });
            }
        }

        public void OnCloseClicked()
        {
            // Closing goes back to the login window instead of just hiding the overlay.
            UiController.overlay.ShowFullscreen("loginWithCredentials");
        }
    }
}
