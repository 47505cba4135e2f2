// Stand-in for the Unity engine's input: Input, KeyCode, Event and EventType, read from InputDevice.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		X = 120,
	}

	// The lower-case names are the ones the game spells.
	public enum EventType
	{
		mouseDown = 0,
		mouseUp = 1,
		mouseDrag = 3,
	}

	public sealed class Event
	{
		public static Event current { get; internal set; }

		public EventType type;
		// GUI coordinates: y grows downwards from the top of the screen.
		public Vector2 mousePosition;
	}

	public sealed class Input
	{
		public static bool GetKeyDown(KeyCode key) { return InputDevice.keys.Down(key); }

		public static bool GetMouseButton(int button) { return InputDevice.mouseButtons.Held(button); }
		public static bool GetMouseButtonDown(int button) { return InputDevice.mouseButtons.Down(button); }
		public static Vector3 mousePosition { get { return InputDevice.mousePosition; } }

		public static bool GetButton(string name) { return InputDevice.buttons.Held(name); }
		public static bool GetButtonDown(string name) { return InputDevice.buttons.Down(name); }
		public static bool GetButtonUp(string name) { return InputDevice.buttons.Up(name); }

		public static float GetAxis(string name)
		{
			float value;
			return InputDevice.axes.TryGetValue(name, out value) ? value : 0f;
		}
	}

	/// <summary>
	/// The device behind Input: the player's commands and tests set keys, buttons, axes and the
	/// mouse here. Changes of keys, buttons and mouse buttons take effect at the start of the next
	/// frame, so GetKeyDown / GetKeyUp (and the button and mouse forms) are true for exactly one
	/// frame. Axes and the mouse position take effect at once.
	/// </summary>
	public static class InputDevice
	{
		internal static readonly Switches<KeyCode> keys = new Switches<KeyCode>();
		internal static readonly Switches<string> buttons = new Switches<string>();
		internal static readonly Switches<int> mouseButtons = new Switches<int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector3 mousePosition;
		// GUI events queued per coming frame; the engine hands the first batch to OnGUI.
		static readonly Queue<List<Event>> pendingGui = new Queue<List<Event>>();
		internal static List<Event> guiEvents = new List<Event>();

		public static void PressKeyOneFrame(KeyCode key) { keys.PressOneFrame(key); }
		public static void SetButton(string name, bool down) { buttons.Set(name, down); }
		public static void SetAxis(string name, float value) { axes[name] = value; }

		/// <summary>
		/// A drag with the left mouse button over the coming frames: the button goes down at
		/// <paramref name="from"/>, moves to <paramref name="to"/> in <paramref name="frames"/> equal
		/// steps (one a frame) and is released the frame after. Each frame gets its GUI event
		/// (mouseDown, mouseDrag ..., mouseUp) for OnGUI.
		/// </summary>
		public static void Drag(Vector2 from, Vector2 to, int frames = 1)
		{
			if (frames < 1) frames = 1;
			Enqueue(EventType.mouseDown, from);
			for (int i = 1; i <= frames; i++)
				Enqueue(EventType.mouseDrag, from + (to - from) * ((float)i / frames));
			Enqueue(EventType.mouseUp, to);
		}

		static void Enqueue(EventType type, Vector2 screen)
		{
			var e = new Event { type = type, mousePosition = new Vector2(screen.x, Screen.height - screen.y) };
			pendingGui.Enqueue(new List<Event> { e });
		}

		/// <summary>Releases everything and forgets queued changes.</summary>
		public static void Reset()
		{
			keys.Clear(); buttons.Clear(); mouseButtons.Clear(); axes.Clear();
			mousePosition = Vector3.zero;
			pendingGui.Clear();
			guiEvents = new List<Event>();
		}

		/// <summary>Called by the engine at the start of each frame, before any script runs.</summary>
		internal static void NextFrame()
		{
			keys.NextFrame(); buttons.NextFrame(); mouseButtons.NextFrame();
			guiEvents = pendingGui.Count > 0 ? pendingGui.Dequeue() : new List<Event>();
			foreach (var e in guiEvents)
			{
				mousePosition = new Vector3(e.mousePosition.x, Screen.height - e.mousePosition.y, 0);
				if (e.type == EventType.mouseDown) mouseButtons.Apply(0, true);
				if (e.type == EventType.mouseUp) mouseButtons.Apply(0, false);
			}
		}
	}

	/// <summary>Held / pressed-this-frame / released-this-frame state of a set of switches.</summary>
	internal sealed class Switches<T>
	{
		readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>();
		readonly List<KeyValuePair<T, bool>> pending = new List<KeyValuePair<T, bool>>();
		readonly List<T> releaseNext = new List<T>();

		public bool Held(T id) { return held.Contains(id); }
		public bool Down(T id) { return down.Contains(id); }
		public bool Up(T id) { return up.Contains(id); }

		public void Set(T id, bool on) { pending.Add(new KeyValuePair<T, bool>(id, on)); }

		public void PressOneFrame(T id)
		{
			Set(id, true);
			Set(id, false);
		}

		public void NextFrame()
		{
			down.Clear(); up.Clear();
			foreach (var id in releaseNext) Apply(id, false);
			releaseNext.Clear();
			// A press and a release queued for the same frame: the press shows this frame and the
			// release the next one.
			var todo = new List<KeyValuePair<T, bool>>(pending);
			pending.Clear();
			foreach (var p in todo)
			{
				if (!p.Value && down.Contains(p.Key)) releaseNext.Add(p.Key);
				else Apply(p.Key, p.Value);
			}
		}

		public void Apply(T id, bool on)
		{
			if (on && held.Add(id)) down.Add(id);
			if (!on && held.Remove(id)) up.Add(id);
		}

		public void Clear() { held.Clear(); down.Clear(); up.Clear(); pending.Clear(); releaseNext.Clear(); }
	}
}
