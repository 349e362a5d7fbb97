// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour, with coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		internal int depth;
		internal bool filled;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
	}

	public class Behaviour : Component {
		internal bool _enabled = true;
		public bool enabled {
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; EngineLoop.Sync(this); }
		}
		public bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, on, started;

		/// <summary>
		/// Starts even when the GameObject is inactive, where Unity logs an error and starts
		/// nothing.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopAllCoroutines() { foreach (var c in EngineLoop.coroutines) if (c.owner == this) c.done = true; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction {
		internal string scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	// A running coroutine: nested IEnumerators run inside it; it resumes once per frame when its wait is over.
	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		float until;
		int frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}

		internal bool ready {
			get {
				if (done || frame == EngineLoop.frame) return false;
				if (wait is WaitForSeconds) return Time.time >= until;
				if (wait is Coroutine c) return c.done;
				return !(wait is AsyncOperation op) || op.isDone;
			}
		}

		internal void Step() {
			frame = EngineLoop.frame;
			while (!done) {
				var e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception x) { Debug.LogError(x); done = true; return; }
				if (!more) {
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				wait = e.Current;
				if (wait is IEnumerator inner) { stack.Push(inner); continue; }
				if (wait is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
		}
	}
}
