// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Touches, mouse, keys and buttons as a run feeds them (SetTouches, SetMouse, SetKey,
	/// SetButton). What is fed takes effect at the start of the next frame and stays until
	/// changed; GetMouseButtonDown/Up and GetKeyDown compare that frame with the one before.
	/// </summary>
	public static class Input
	{
		static Touch[] s_fedTouches = new Touch[0];
		static Vector3 s_fedMouse;
		static readonly bool[] s_fedButtons = new bool[3];
		static readonly HashSet<KeyCode> s_fedKeys = new HashSet<KeyCode>();
		static readonly HashSet<string> s_fedVirtual = new HashSet<string>();

		static Touch[] s_touches = new Touch[0];
		static Vector3 s_mouse;
		static readonly bool[] s_buttons = new bool[3];
		static readonly bool[] s_prevButtons = new bool[3];
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_prevKeys = new HashSet<KeyCode>();
		static readonly HashSet<string> s_virtual = new HashSet<string>();

		// ---- feeding (for the Player and tests) ----

		/// <summary>The touches of the coming frames (each with its phase, position, fingerId...).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_fedTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		/// <summary>Moves the mouse to the screen point and presses or releases button 0.</summary>
		public static void SetMouse(Vector2 position, bool pressed)
		{
			s_fedMouse = position;
			s_fedButtons[0] = pressed;
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed) s_fedKeys.Add(key);
			else s_fedKeys.Remove(key);
		}

		/// <summary>Holds or releases a virtual button ("Fire1", "Fire2"...).</summary>
		public static void SetButton(string buttonName, bool pressed)
		{
			if (pressed) s_fedVirtual.Add(buttonName);
			else s_fedVirtual.Remove(buttonName);
		}

		/// <summary>Types into the open on-screen keyboard and, with done, closes it (canceled or not).</summary>
		public static void SetKeyboard(string text, bool done, bool canceled)
		{
			var kb = TouchScreenKeyboard.s_current;
			if (kb == null) return;
			kb.text = text;
			if (done) {
				kb.m_done = !canceled;
				kb.m_canceled = canceled;
				kb.active = false;
			}
		}

		internal static void BeginFrame()
		{
			s_touches = s_fedTouches;
			s_mouse = s_fedMouse;
			for (int i = 0; i < s_buttons.Length; i++) {
				s_prevButtons[i] = s_buttons[i];
				s_buttons[i] = s_fedButtons[i];
			}
			s_prevKeys.Clear();
			s_prevKeys.UnionWith(s_keys);
			s_keys.Clear();
			s_keys.UnionWith(s_fedKeys);
			s_virtual.Clear();
			s_virtual.UnionWith(s_fedVirtual);
		}

		internal static void Reset()
		{
			s_fedTouches = s_touches = new Touch[0];
			s_fedMouse = s_mouse = Vector3.zero;
			for (int i = 0; i < s_buttons.Length; i++) s_fedButtons[i] = s_buttons[i] = s_prevButtons[i] = false;
			s_fedKeys.Clear();
			s_keys.Clear();
			s_prevKeys.Clear();
			s_fedVirtual.Clear();
			s_virtual.Clear();
			TouchScreenKeyboard.s_current = null;
		}

		// ---- reading (Unity's API) ----

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static Vector3 mousePosition { get { return s_mouse; } }

		public static bool GetMouseButton(int button) { return s_buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return s_buttons[button] && !s_prevButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_buttons[button] && s_prevButtons[button]; }

		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_prevKeys.Contains(key); }
		public static bool GetButton(string buttonName) { return s_virtual.Contains(buttonName); }
	}

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7
	}

	/// <summary>The on-screen keyboard: keeps its text; a run types and closes it with Input.SetKeyboard.</summary>
	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_current;
		internal bool m_done;
		internal bool m_canceled;

		TouchScreenKeyboard(string text)
		{
			this.text = text ?? string.Empty;
			active = true;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			s_current = new TouchScreenKeyboard(text);
			return s_current;
		}

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get { return m_done; } }
		public bool wasCanceled { get { return m_canceled; } }
	}
}
