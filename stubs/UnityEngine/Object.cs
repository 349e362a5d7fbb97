// Stands in for UnityEngine.Object: names, the destroyed-is-null test, deferred Destroy, DontDestroyOnLoad, Instantiate.
using System;

namespace UnityEngine {
	public class Object {
		internal bool destroyed, dying;
		string _name = "";

		public string name {
			get { return this is Component c ? c.go.name : _name; }
			set { if (this is Component c) c.go.name = value; else _name = value; }
		}

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object x, Object y) { return Dead(x) ? Dead(y) : !Dead(y) && ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !Dead(exists); }

		internal object Copy() { return MemberwiseClone(); }

		public static void Destroy(Object obj) { if (!Dead(obj) && !EngineLoop.doomed.Contains(obj)) EngineLoop.doomed.Add(obj); }
		/// <summary>
		/// Unity applies DontDestroyOnLoad only to root GameObjects and warns for others, but this
		/// stub sets keep on any GameObject, child or root.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { (target as GameObject ?? ((Component)target).go).keep = true; }
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineLoop.Clone(original, parent); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
