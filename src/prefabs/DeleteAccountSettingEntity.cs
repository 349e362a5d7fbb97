/*
 * Settings row for deleting the account: its texts are set whenever the localization changes, and
 * a click opens a confirmation dialog whose confirm callback runs DeleteUser.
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
    public class DeleteAccountSettingEntity : MonoBehaviour 
    {
        public Text labelText, buttonText;
        public Image buttonImage;

        /// <summary>
        /// Subscribed only while enabled, matched by the removal in OnDisable.
        /// </summary>
        void OnEnable () 
        {
            Localization.Changed += OnLocalizationChanged;
        }

        void OnDisable()
        {
            Localization.Changed -= OnLocalizationChanged;
        }

        void OnLocalizationChanged(object sender, ChangedArgs<Localization> e)
        {
            Refresh();
        }

        void Refresh()
        {
            buttonText.text = Models.i18n.Get("delete");
            labelText.text = Models.i18n.Get("setting_delete");
        }

        public void OnButtonClicked( )
        {
            // Nothing is deleted on click. DeleteUser runs only from the dialog's confirm
            // delegate, and the cancel button gets no callback.
            Dialog.Show(
                Models.i18n.Get ("deleteAccountDialogTitle"), Models.i18n.Get ("deleteAccountDialogText"),
                Models.i18n.Get ("deleteAccount"),
                delegate(Dialog dlg) {
                    new DeleteUser().Run();
                },
                Models.i18n.Get ("cancel")
            );
        }
    }
}
