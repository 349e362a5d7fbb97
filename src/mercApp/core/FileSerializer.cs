/*
 * Load returns null both when the file is missing and when its text can't be read or parsed,
 * logging the reason only in the second case. Save overwrites the file with the object's JSON.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace mercApp.core {

	/// <summary>
	/// Keeps one object as JSON in a file under Application.persistentDataPath.
	/// </summary>
	public class FileSerializer<T> where T : class {

		public T Load(string fileName) {
			string path = GetPath(fileName);
			if (!File.Exists(path)) {
				return null;
			}
			try {
				return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
			} catch (Exception e) {
				Debug.Log("cannot read " + fileName + ": " + e.Message);
				return null;
			}
		}

		public void Save(string fileName, T obj) {
			File.WriteAllText(GetPath(fileName), JsonConvert.SerializeObject(obj));
		}

		private static string GetPath(string fileName) {
			return Path.Combine(Application.persistentDataPath, fileName);
		}
	}

}
