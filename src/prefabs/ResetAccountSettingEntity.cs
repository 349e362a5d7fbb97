/*
 * Settings row for resetting the account. Its texts follow localization changes, and a click asks
 * for confirmation before running ResetUser, which starts a Refresh action when it completes.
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
    public class ResetAccountSettingEntity : MonoBehaviour 
    {
        public Text labelText, buttonText;
        public Image buttonImage;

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
            buttonText.text = Models.i18n.Get("reset");
            labelText.text = Models.i18n.Get("setting_reset");
        }

        public void OnButtonClicked( )
        {
            Dialog.Show(
                Models.i18n.Get ("resetAccountDialogTitle"), Models.i18n.Get ("resetAccountDialogText"),
                Models.i18n.Get ("resetAccount"),
                delegate(Dialog dlg) {
                        // Refresh here is an action class with Run, not this component's private
                        // Refresh method. It starts only inside ResetUser's result callback.
                        new ResetUser().Run(delegate(DefaultResult obj) {
                        new Refresh().Run();
                    });                
                },
                Models.i18n.Get ("cancel")
            );
        }
    }
}
