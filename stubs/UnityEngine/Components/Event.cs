// Stand-in for UnityEngine.Event (IMGUI events): there is no IMGUI, so the current event is a blank layout event.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		DragUpdated = 9,
		DragPerform = 10,
		Ignore = 11,
		Used = 12,
		ValidateCommand = 13,
		ExecuteCommand = 14,
		DragExited = 15,
		ContextClick = 16
	}

	[System.Flags]
	public enum EventModifiers
	{
		None = 0,
		Shift = 1,
		Control = 2,
		Alt = 4,
		Command = 8,
		Numeric = 16,
		CapsLock = 32,
		FunctionKey = 64
	}

	public sealed class Event
	{
		static Event s_Current;

		public Event()
		{
			type = EventType.Layout;
		}

		public static Event current
		{
			// Never null in this stub: the first read creates a blank Layout event, whereas Unity
			// gives null when no GUI event is being processed.
			get { return s_Current ?? (s_Current = new Event()); }
			set { s_Current = value; }
		}

		public EventType type { get; set; }
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }
		public int clickCount { get; set; }
		public char character { get; set; }
		public KeyCode keyCode { get; set; }
		public EventModifiers modifiers { get; set; }
		public string commandName { get; set; }

		public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
		public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
		public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
		public bool command { get { return (modifiers & EventModifiers.Command) != 0; } }

		public bool isMouse
		{
			get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag || type == EventType.ScrollWheel; }
		}

		public bool isKey
		{
			get { return type == EventType.KeyDown || type == EventType.KeyUp; }
		}

		public void Use()
		{
			type = EventType.Used;
		}
	}
}
