/*
 * Keeps a UI Text in step with the current localization: while enabled, it listens for
 * Localization change events and rewrites the Text with the string for _key, upper-cased when
 * _upperCase is set. Enabling alone doesn't set the text; only a change event does.
 */
using UnityEngine;
using UnityEngine.UI;
using mercApp.models;

namespace mercApp.core {

	public class Translator : MonoBehaviour {

		public string _key;
		public bool _upperCase;

		void OnEnable() {
			ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
		}

		void OnDisable() {
			ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
		}

		void OnLocalizationChanged(object sender, ChangedArgs<Localization> args) {
			Refresh();
		}

		void Refresh() {
			if(Models.i18n == null) return;
			Text text = GetComponent<Text>();
			if(text != null) {
				text.text = _upperCase ? Models.i18n.Get(_key).ToUpper() : Models.i18n.Get(_key);
			}
		}
		
	}

}
