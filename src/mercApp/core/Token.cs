using System;
using UnityEngine;

namespace mercApp.core {

	/// <summary>
	/// The device's token for the server: a GUID made on first use and kept in PlayerPrefs.
	/// </summary>
	public class Token {
		private const string KEY = "token";

		private readonly string _value;

		public Token() {
			if (!PlayerPrefs.HasKey(KEY)) {
				PlayerPrefs.SetString(KEY, Guid.NewGuid().ToString("N"));
				PlayerPrefs.Save();
			}
			_value = PlayerPrefs.GetString(KEY);
		}

		public override string ToString() {
			return _value;
		}
	}

}
