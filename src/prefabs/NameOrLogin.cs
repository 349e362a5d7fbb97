using mercApp.core.actions;
using mercApp.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// The window of a user without a name: a free name is taken as the user's name, a name that
    /// belongs to an account with credentials leads to its login, and the login button opens it at once.
    /// </summary>
    public class NameOrLogin : FullscreenWindow
    {
        public InputField nameInput;

        private void Awake()
        {
            nameInput.keyboardType = TouchScreenKeyboardType.Default;
            nameInput.shouldHideMobileInput = true;
        }

        public void OnNameClicked()
        {
            var name = nameInput.text;
            new CheckNameExists(name).Run(result =>
            {
                if (result.nameExists && result.credentialsExist)
                    UiController.overlay.ShowFullscreen("loginWithCredentials");
                else if (result.nameExists)
                    Dialog.Show(Models.i18n.Get("nameExistsDialogTitle"), Models.i18n.Get("nameExistsDialogText"), Models.i18n.Get("ok"));
                else
                    new ModifyUser("name", name).Run(a => UiController.overlay.HideFullscreen());
            });
        }

        public void OnLoginClicked()
        {
            UiController.overlay.ShowFullscreen("loginWithCredentials");
        }
    }
}
