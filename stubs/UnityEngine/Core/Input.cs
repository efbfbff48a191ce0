// Stand-in for UnityEngine.Input, Touch and TouchPhase: the host feeds keys, buttons, axes, mouse and touches; "down" and "up" last one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
			: this()
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			tapCount = 1;
		}
	}

	public sealed class Input
	{
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_ReleaseAfterFrame = new HashSet<KeyCode>();
		static HashSet<string> s_ButtonHeld = new HashSet<string>();
		static HashSet<string> s_ButtonDown = new HashSet<string>();
		static HashSet<string> s_ButtonUp = new HashSet<string>();
		static HashSet<string> s_ButtonRelease = new HashSet<string>();
		static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];
		static bool s_TouchesSet;
		static Queue<Touch[]> s_TouchFrames = new Queue<Touch[]>();
		static Vector3 s_MousePosition;
		static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);
		static bool s_MultiTouchEnabled = true;
		static bool s_SimulateMouseWithTouches = true;

		internal static void Reset()
		{
			s_Held.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_ReleaseAfterFrame.Clear();
			s_ButtonHeld.Clear();
			s_ButtonDown.Clear();
			s_ButtonUp.Clear();
			s_ButtonRelease.Clear();
			s_Axes.Clear();
			s_Touches = new Touch[0];
			s_TouchesSet = false;
			s_TouchFrames.Clear();
			s_MousePosition = Vector3.zero;
			s_Acceleration = new Vector3(0f, 0f, -1f);
		}

		// Stand-in only (host): a key goes down (held until released) or up.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && s_Held.Add(key))
				s_Down.Add(key);
			else if (!pressed && s_Held.Remove(key))
				s_Up.Add(key);
		}

		// Stand-in only (host): a key pressed for the next frame and released after it.
		public static void PressKey(KeyCode key)
		{
			SetKey(key, true);
			s_ReleaseAfterFrame.Add(key);
		}

		// Stand-in only (host): a virtual button ("Left", "Fire1" ...) goes down or up.
		public static void SetButton(string buttonName, bool pressed)
		{
			if (pressed && s_ButtonHeld.Add(buttonName))
				s_ButtonDown.Add(buttonName);
			else if (!pressed && s_ButtonHeld.Remove(buttonName))
				s_ButtonUp.Add(buttonName);
		}

		// Stand-in only (host): a button pressed for the next frame and released after it.
		public static void PressButton(string buttonName)
		{
			SetButton(buttonName, true);
			s_ButtonRelease.Add(buttonName);
		}

		// Stand-in only (host): an axis value ("Horizontal", "Vertical", "Mouse ScrollWheel" ...), kept until changed.
		public static void SetAxis(string axisName, float value)
		{
			s_Axes[axisName] = value;
		}

		// Stand-in only (host): the touches of the next frame.
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = touches ?? new Touch[0];
			s_TouchesSet = true;
		}

		// Stand-in only (host): the touches of each of the coming frames, one array a frame.
		public static void QueueTouchFrames(params Touch[][] frames)
		{
			foreach (Touch[] frame in frames)
				s_TouchFrames.Enqueue(frame ?? new Touch[0]);
		}

		// Stand-in only (host): the mouse position in pixels.
		public static void SetMousePosition(Vector3 position)
		{
			s_MousePosition = position;
		}

		// Stand-in only (host): mouse button 0, 1 or 2 down or up.
		public static void SetMouseButton(int button, bool pressed)
		{
			SetKey(KeyCode.Mouse0 + button, pressed);
		}

		// Stand-in only (host): the accelerometer.
		public static void SetAcceleration(Vector3 value)
		{
			s_Acceleration = value;
		}

		internal static void BeginFrame()
		{
			if (s_TouchFrames.Count > 0)
			{
				s_Touches = s_TouchFrames.Dequeue();
				s_TouchesSet = true;
			}
			if (s_TouchesSet && s_SimulateMouseWithTouches && s_Touches.Length > 0)
			{
				Touch t = s_Touches[0];
				s_MousePosition = new Vector3(t.position.x, t.position.y, 0f);
				if (t.phase == TouchPhase.Began)
					SetKey(KeyCode.Mouse0, true);
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					SetKey(KeyCode.Mouse0, false);
			}
		}

		internal static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			s_ButtonDown.Clear();
			s_ButtonUp.Clear();
			foreach (KeyCode key in s_ReleaseAfterFrame)
				SetKey(key, false);
			s_ReleaseAfterFrame.Clear();
			foreach (string button in s_ButtonRelease)
				SetButton(button, false);
			s_ButtonRelease.Clear();
			if (s_TouchesSet)
			{
				s_Touches = new Touch[0];
				s_TouchesSet = false;
			}
		}

		static KeyCode ParseKey(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.KeypadEnter;
				case "[enter]": return KeyCode.KeypadEnter;
			}
			KeyCode key;
			if (Enum.TryParse(n.Replace(" ", ""), true, out key))
				return key;
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
				return KeyCode.Alpha0 + (n[0] - '0');
			// Keypad names such as "[1]", which Unity maps to keypad keys, reach this throw here.
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static bool GetKey(KeyCode key)
		{
			return s_Held.Contains(key);
		}

		public static bool GetKey(string name)
		{
			return GetKey(ParseKey(name));
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(ParseKey(name));
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		public static bool GetKeyUp(string name)
		{
			return GetKeyUp(ParseKey(name));
		}

		public static bool GetButton(string buttonName)
		{
			// An unknown button just gives false here; Unity throws ArgumentException for a button
			// missing from its input settings.
			return s_ButtonHeld.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return s_ButtonDown.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return s_ButtonUp.Contains(buttonName);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			// Returns the value exactly as the host set it, with no smoothing, and 0 for an
			// unknown axis; Unity eases keyboard axes over time and throws ArgumentException for
			// an axis missing from its input settings.
			return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		public static bool anyKey
		{
			get { return s_Held.Count > 0 || s_ButtonHeld.Count > 0; }
		}

		public static bool anyKeyDown
		{
			get { return s_Down.Count > 0 || s_ButtonDown.Count > 0; }
		}

		public static void ResetInputAxes()
		{
			s_Axes.Clear();
			s_Held.Clear();
			s_Down.Clear();
			s_Up.Clear();
			s_ButtonHeld.Clear();
			s_ButtonDown.Clear();
			s_ButtonUp.Clear();
		}

		public static Touch[] touches
		{
			get { return (Touch[])s_Touches.Clone(); }
		}

		public static int touchCount
		{
			get { return s_Touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool multiTouchEnabled
		{
			get { return s_MultiTouchEnabled; }
			// Only stored here: touches are not cut to one when false, as Unity does.
			set { s_MultiTouchEnabled = value; }
		}

		public static bool simulateMouseWithTouches
		{
			get { return s_SimulateMouseWithTouches; }
			set { s_SimulateMouseWithTouches = value; }
		}

		public static Vector3 acceleration
		{
			get { return s_Acceleration; }
		}
	}
}
