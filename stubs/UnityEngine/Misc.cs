// Stands in for Unity's scene-side components and assets: Camera, Physics, Animator, AudioSource, AudioMixer,
// renderers, meshes, materials, shaders, sprites, NavMeshAgent and CanvasGroup (holders of what is set on them).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public sealed class Sprite : Object { }
	public class Mesh : Object { }
	public class Shader : Object {
		/// <summary>
		/// Never null here: any name gives a new Shader, while Unity returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object {
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
	}

	public struct RaycastHit {
		public Transform transform { get; internal set; }
	}

	// No physics: a ray hits only the object that the host last tapped, while it is active.
	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit { transform = EngineLoop.tapped };
			return EngineLoop.tapped && EngineLoop.tapped.gameObject.activeInHierarchy;
		}
	}

	// A pinhole camera over Screen's size, enough for consistent screen/world conversions.
	public sealed class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60;
		public static Camera main {
			get {
				foreach (var g in EngineLoop.objects)
					if (g.tag == "MainCamera" && g.activeInHierarchy) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		float focal { get { return Screen.height / 2 / (float)Math.Tan(fieldOfView * Math.PI / 360); } }
		public Vector3 WorldToScreenPoint(Vector3 position) {
			var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(Screen.width / 2 + l.x * focal / l.z, Screen.height / 2 + l.y * focal / l.z, l.z);
		}
		public Ray ScreenPointToRay(Vector3 position) {
			var d = new Vector3((position.x - Screen.width / 2) / focal, (position.y - Screen.height / 2) / focal, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Animator : Behaviour {
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();
		/// <summary>
		/// Ids from this hash need not equal Unity's for the same name.
		/// </summary>
		public static int StringToHash(string name) { int h = 17; foreach (var c in name) h = h * 31 + c; return h; }
		public void SetBool(int id, bool value) { bools[id] = value; }
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public sealed class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Stays true until Stop; in Unity it turns false once the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Renderer : Component {
		public Material[] materials { get; set; } = { new Material() };
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
	}
	public class SkinnedMeshRenderer : Renderer { }
	public sealed class MeshFilter : Component {
		public Mesh mesh { get; set; }
	}

	public sealed class CanvasGroup : Behaviour {
		public float alpha { get; set; } = 1;
	}

	// Walks its transform straight towards the destination at speed each frame.
	public sealed class NavMeshAgent : Behaviour {
		Vector3 destination;
		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool hasPath { get; private set; }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0; } }
		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		public void ResetPath() { hasPath = false; }

		/// <summary>
		/// Ignores stoppingDistance and goes all the way to the destination; Unity's agent stops
		/// within stoppingDistance.
		/// </summary>
		internal void Move(float dt) {
			if (!hasPath || !isActiveAndEnabled || dying) return;
			var d = destination - transform.position;
			transform.position = d.magnitude <= speed * dt ? destination : transform.position + d.normalized * (speed * dt);
		}
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}
