// Stands in for UnityEngine.Transform and RectTransform: parent/children, local and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal readonly List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return kids.Count; } }

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Transform GetChild(int index) { return kids[index]; }
		public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }
		public Transform Find(string name) {
			var t = this;
			foreach (var s in name.Split('/')) if ((t = t.kids.Find(k => k.name == s)) == null) return null;
			return t;
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays) {
			var pos = position;
			var rot = rotation;
			Detach();
			if (parent != null) Attach(parent);
			// Only position and rotation are put back, so localScale keeps its old value, whereas
			// Unity also adjusts the local scale to keep the world scale.
			if (worldPositionStays) { position = pos; rotation = rot; }
			EngineLoop.Refresh(go);
		}
		internal void Detach() { _parent?.kids.Remove(this); _parent = null; }
		internal void Attach(Transform parent) { _parent = parent; parent.kids.Add(this); }

		public Vector3 TransformPoint(Vector3 position) {
			var w = localRotation * Vector3.Scale(localScale, position) + localPosition;
			return _parent == null ? w : _parent.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 position) {
			var l = Quaternion.Inverse(localRotation) * ((_parent == null ? position : _parent.InverseTransformPoint(position)) - localPosition);
			return new Vector3(l.x / localScale.x, l.y / localScale.y, l.z / localScale.z);
		}
		public void Translate(float x, float y, float z) { Translate(x, y, z, Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) {
			var v = new Vector3(x, y, z);
			position += relativeTo == Space.World ? v : rotation * v;
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

		internal virtual void CopyFrom(Transform t) {
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		/// <summary>
		/// Unity measures anchoredPosition from the anchors and pivot, but this stub reads and
		/// writes localPosition's x and y.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// This rect is centred whatever the pivot is, whereas Unity offsets rect by the pivot.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

		internal override void CopyFrom(Transform t) {
			base.CopyFrom(t);
			sizeDelta = ((RectTransform)t).sizeDelta;
		}
	}
}
