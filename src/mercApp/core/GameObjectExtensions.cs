using System.Collections.Generic;
using UnityEngine;

namespace mercApp.core {

	/// <summary>
	/// Child helpers for GameObjects (and for a component's GameObject).
	/// </summary>
	public static class GameObjectExtensions {

		/// <summary>
		/// The direct children, taken at the time of the call.
		/// </summary>
		public static IEnumerable<GameObject> Children(this GameObject parent) {
			var children = new List<GameObject>();
			foreach (Transform child in parent.transform) {
				children.Add(child.gameObject);
			}
			return children;
		}

		/// <summary>
		/// Clones the prefab and puts the clone under parent as its last child.
		/// </summary>
		public static GameObject AddInstance(this GameObject parent, GameObject prefab) {
			var instance = Object.Instantiate(prefab);
			instance.transform.SetParent(parent.transform, false);
			return instance;
		}

		public static T AddInstance<T>(this GameObject parent, GameObject prefab) where T : Component {
			return parent.AddInstance(prefab).GetComponent<T>();
		}

		public static T AddInstance<T>(this Component parent, GameObject prefab) where T : Component {
			return parent.gameObject.AddInstance<T>(prefab);
		}
	}

}
