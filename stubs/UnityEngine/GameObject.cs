// Stands in for UnityEngine.GameObject: hierarchy node with tag, active state and components.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal readonly RectTransform tr;
		internal bool self = true, keep;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			// Every GameObject gets a RectTransform here; in Unity a new GameObject has a plain
			// Transform.
			tr = new RectTransform { go = this };
			comps.Add(tr);
			EngineLoop.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr._parent == null || tr._parent.go.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (self == value) return;
			self = value;
			EngineLoop.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return EngineLoop.Add(this, componentType, 0); }

		public T GetComponent<T>() {
			foreach (var c in comps) if (c is T r) return r;
			return default(T);
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) {
			var a = GetComponentsInChildren<T>(includeInactive);
			return a.Length > 0 ? a[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> into, bool all) {
			if (!all && !activeInHierarchy) return;
			foreach (var c in comps) if (c is T r) into.Add(r);
			foreach (var k in tr.kids) k.go.Collect(into, all);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = tr; t != null; t = t._parent)
				if (t.go.activeInHierarchy) foreach (var c in t.go.comps) if (c is T r) return r;
			return default(T);
		}

		public void SendMessage(string methodName) {
			foreach (var c in comps.ToArray()) if (c is MonoBehaviour) EngineLoop.Send(c, methodName);
		}

		/// <summary>
		/// Matches the whole name only, with no path lookup across '/' as in Unity.
		/// </summary>
		public static GameObject Find(string name) { return EngineLoop.objects.Find(g => g.name == name && g.activeInHierarchy); }
		/// <summary>
		/// An undefined tag gives null here; Unity throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return EngineLoop.objects.Find(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
	}
}
