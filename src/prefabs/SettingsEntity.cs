/*
 * Toggle row for one named setting. OnEnable looks the setting up by settingName and listens for
 * changes to it and to the localization, and Refresh shows on or off with the matching color.
 */
using UnityEngine;
using UnityEngine.UI;

using scene.ui;

using mercApp;
using mercApp.core;
using mercApp.models;
using mercApp.models.types;

using Facebook.Unity;
using scene.audio;

namespace prefabs
{
	public class SettingsEntity : MonoBehaviour 
	{
        public Color buttonColorOn, buttonColorOff;

        public string settingName;

        public Text labelText, buttonText;
        public Image buttonImage;
        private Settings _setting;

		void OnEnable () 
		{
            // settingName must be set before enabling, since it picks the entry that OnDisable
            // later unsubscribes from.
            _setting = Settings.instance[settingName];
            _setting.Changed += OnSettingChanged;
			Localization.Changed += OnLocalizationChanged;
		}

        void OnDisable()
        {
            _setting.Changed -= OnSettingChanged;
            Localization.Changed -= OnLocalizationChanged;
        }

        void OnLocalizationChanged(object sender, ChangedArgs<Localization> e)
        {
            Refresh();
        }

        void OnSettingChanged(object sender, Settings.SettingChangedEvent e)
        {
            Refresh();
        }

		void Refresh()
		{
			var enabled = _setting.IsEnabled();
            buttonImage.color = enabled ? buttonColorOn : buttonColorOff;
			buttonText.text = enabled ? Models.i18n.Get("on") : Models.i18n.Get("off");
			// The label key is built from the name, so a setting named "sound" reads the
			// "setting_sound" text.
			labelText.text = Models.i18n.Get("setting_"+settingName);
		}

        public void OnButtonClicked( )
		{

            // Nothing is refreshed here; the view updates only when the setting's Changed event
            // fires.
            _setting.ToogleValue();

		}

	}
}
