// Stands in for UnityEngine.UI and UnityEngine.Events: UI components as plain holders of their values and events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase {
		internal readonly List<System.Delegate> calls = new List<System.Delegate>();
		public void RemoveAllListeners() { calls.Clear(); }
	}
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		/// <summary>
		/// Only listeners added from code are called here, whereas Unity's UnityEvent also calls
		/// persistent listeners set in the Inspector, which this stub cannot hold.
		/// </summary>
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
	}
	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
	}

	public class Image : MaskableGraphic {
		public Sprite sprite { get; set; }
	}

	public class Selectable : UIBehaviour {
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class InputField : Selectable {
		public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
		public class OnChangeEvent : UnityEvent<string> { }
		string _text = "";
		public string text {
			get { return _text; }
			set { value = value ?? ""; if (_text == value) return; _text = value; onValueChanged.Invoke(value); }
		}
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public bool isFocused { get; internal set; }
		public InputType inputType { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public bool shouldHideMobileInput { get; set; }
	}

	public class Slider : Selectable {
		public class SliderEvent : UnityEvent<float> { }
		float _value, _min, _max = 1;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get { return _min; } set { _min = value; this.value = _value; } }
		public float maxValue { get { return _max; } set { _max = value; this.value = _value; } }
		public float value {
			get { return _value; }
			// There is no wholeNumbers rounding here, unlike Unity's Slider, which rounds the
			// clamped value when wholeNumbers is on.
			set { value = Mathf.Clamp(value, _min, _max); if (_value == value) return; _value = value; onValueChanged.Invoke(value); }
		}
	}

	public class Scrollbar : Selectable {
		public int numberOfSteps { get; set; }
	}

	public class ScrollRect : UIBehaviour { }

	public abstract class LayoutGroup : UIBehaviour { }
	public class GridLayoutGroup : LayoutGroup {
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
	}
}
