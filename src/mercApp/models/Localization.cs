/*
 * Stores localized texts for the device language in a file named by the locale's two-letter code,
 * and looks them up by key. A missing key returns "#key", and placeholders written as &&name&& are
 * filled from name/value argument pairs.
 */
using mercApp.core;

using System;
using System.Collections;
using System.Text;

using UnityEngine;

namespace mercApp.models
{
	[Serializable]
	public sealed class Localization
		: ChangeEventSource<Localization>
	{

		/// <summary>
		/// For a German locale this becomes "i18n_de.data".
		/// </summary>
		const string SERIALIZATION_FILE_TEMPLATE = "i18n_{0}.data";


		public int version;

		public Hashtable texts;


		public static Localization TryReadFromFile() {
			string filename = string.Format(SERIALIZATION_FILE_TEMPLATE, App.Locale.TwoLetterISOLanguageName);
			Localization result = new FileSerializer<Localization>().Load(filename);

			if (result == null) {
				return null;
			}

			Debug.Log("loaded i18n at version " + result.version);
			return result;
		}

		public void SaveToFile() {
			string filename = string.Format(SERIALIZATION_FILE_TEMPLATE, App.Locale.TwoLetterISOLanguageName);
			new FileSerializer<Localization>().Save(filename, this);
		}

		public string Get(string key) {
			// A missing key or a value that isn't a string returns "#" plus the key.
			return texts[key] as string ?? string.Format("#{0}", key);
		}

		public string Get(string key, params object[] args) {
			string value = texts[key] as string;

			if (value == null) {
				return string.Format("#{0}", key);
			}

			StringBuilder builder = new StringBuilder(value);
			// Arguments alternate between name and value; ("stageNum", 5) replaces every
			// "&&stageNum&&" with "5".
			for (int i = 0, count = args.Length; i < count; i += 2) {
				builder.Replace(string.Format("&&{0}&&", args[i]), args[i + 1].ToString());
			}

			return builder.ToString();
		}

	}

}
