// Stand-in for the engine's UI, events, analytics and scene management namespaces, and for the
// MotionBlur standard asset: plain data and listeners, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) {
				Guard(() => call());
			}
		}

		// A listener's exception is printed and the others still run.
		internal static void Guard(Action call)
		{
			try {
				call();
			} catch (Exception e) {
				Debug.LogError(e);
			}
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray()) {
				UnityEvent.Guard(() => call(arg0));
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public sealed class Text : Graphic
	{
		public string text = "";
	}

	public sealed class Image : Graphic { }

	public sealed class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public sealed class Toggle : Behaviour
	{
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;

		// Setting a new value tells the listeners.
		public bool isOn {
			get { return on; }
			set {
				if (on != value) {
					on = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true;
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// Prints the event name and its key=value pairs to standard output and returns nothing,
		/// unlike Unity, which sends the event to its analytics service and returns an
		/// AnalyticsResult.
		/// </summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, object> pair in eventData) {
				pairs.Add(pair.Key + "=" + pair.Value);
			}
			Console.WriteLine("[analytics] " + customEventName + " " + string.Join(" ", pairs));
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Has no members here, unlike Unity's SceneManager, which loads and queries scenes.
	/// </summary>
	public static class SceneManager { }
}

namespace UnityStandardAssets.ImageEffects
{
	public sealed class MotionBlur : UnityEngine.MonoBehaviour
	{
		public float blurAmount;
	}
}
