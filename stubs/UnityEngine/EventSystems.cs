// Stands in for UnityEngine.EventSystems: UIBehaviour, the EventSystem (no UI raycasts here) and pointer data.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		/// <summary>
		/// Never set here, so always null; Unity's EventSystem tracks the selected UI object.
		/// </summary>
		public GameObject currentSelectedGameObject { get; private set; }
		public bool IsPointerOverGameObject() { return false; }
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }
	}

	public abstract class BaseEventData {
		protected BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult { }
}
