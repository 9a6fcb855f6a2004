// Stand-in for Unity's UI (UnityEngine.UI) and the events it uses (UnityEngine.Events): only the
// members that the scripts and the example call. Nothing is drawn; a click is onClick.Invoke().
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction ();

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener (UnityAction call) {
			listeners.Add(call);
		}

		public void Invoke () {
			foreach (UnityAction call in listeners.ToArray()) {
				call();
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = string.Empty;
	}

	public class Button : Component {
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Slider : Component {
		public float value, maxValue;
	}
}
