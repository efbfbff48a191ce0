using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The player's input, one typed line at a time, and what the screen shows.
	/// </summary>
	public static class Commands
	{
		public static void Run(string line)
		{
			string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0])
			{
				case "frames":
					GameHost.RunFrames(int.Parse(words[1]));
					break;
				case "wait":
					GameHost.RunFrames(Mathf.CeilToInt(Number(words[1]) / EngineLoop.FrameStep));
					break;
				case "click":
					UICamera.Click(Seen(Uncovered(Find(Rest(words)))));
					GameHost.RunFrame();
					break;
				case "press":
					GameObject pressed = Seen(Uncovered(Find(Rest(words))));
					UICamera.Press(pressed, true);
					GameHost.RunFrame();
					UICamera.Press(pressed, false);
					GameHost.RunFrame();
					break;
				case "drag":
					string[] drag = Rest(words).Split(' ');
					Drag(Find(drag[0]), new Vector2(Number(drag[1]), Number(drag[2])));
					break;
				case "key":
					Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					break;
				case "back":
					Key(KeyCode.Escape);
					break;
				case "swipe":
					Swipe(words[1]);
					break;
				case "draw":
					Draw(Array.ConvertAll(Rest(words).Split(' '), Point));
					break;
				case "tap":
					float x;
					if (float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
					{
						Tap(new Vector2(x, Number(words[2])), null);
					}
					else
					{
						Tap(OnScreen(Seen(Find(words[1]))), words.Length > 2 ? Seen(Find(words[2])) : null);
					}
					break;
				case "button":
					Input.PressButton(Rest(words));
					GameHost.RunFrame();
					break;
				case "axis":
					string[] axis = Rest(words).Split(' ');
					Input.SetAxis(axis[0], Number(axis[1]));
					GameHost.RunFrame();
					break;
				case "input":
					string[] input = Rest(words).Split(new[] { ' ' }, 2);
					Find(input[0]).GetComponent<UIInput>().value = input.Length > 1 ? input[1] : string.Empty;
					GameHost.RunFrame();
					break;
				case "reach":
					GameObject reached = Find(Rest(words));
					Contact(reached, "OnTriggerEnter");
					GameHost.RunFrame();
					Contact(reached, "OnTriggerExit");
					GameHost.RunFrame();
					break;
				case "enter":
					Contact(Find(Rest(words)), "OnTriggerEnter");
					GameHost.RunFrame();
					break;
				case "leave":
					Contact(Find(Rest(words)), "OnTriggerExit");
					GameHost.RunFrame();
					break;
				case "state":
					PlayerMotor.Get.GetComponent<Animator>().CrossFade(Rest(words), 0.2f);
					GameHost.RunFrame();
					break;
				case "curve":
					string[] curve = Rest(words).Split(' ');
					Find(curve[0]).GetComponentInChildren<Animator>().SetFloat(curve[1], Number(curve[2]));
					GameHost.RunFrame();
					break;
				case "screen":
					Console.Write(Screen());
					break;
				case "tree":
					Console.Write(Tree());
					break;
				case "help":
					Console.WriteLine("see README");
					break;
				default:
					throw new ArgumentException("unknown command " + words[0]);
			}
		}

		private static string Rest(string[] words)
		{
			return string.Join(" ", words, 1, words.Length - 1);
		}

		private static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A finger pressed and lifted at that point, with NGUI's press and release on the widget
		/// under it when one is named.
		/// </summary>
		private static void Tap(Vector2 at, GameObject widget)
		{
			foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
			{
				Input.SetTouches(NewTouch(at, phase));
				if (widget != null)
				{
					UICamera.Press(widget, phase == TouchPhase.Began);
				}
				GameHost.RunFrame();
			}
			Input.SetTouches();
		}

		/// <summary>
		/// Where an object shows on the screen through the camera of its scene root (the map's
		/// markers through the map camera), else the main camera.
		/// </summary>
		private static Vector2 OnScreen(GameObject target)
		{
			Camera camera = target.transform.root.GetComponentInChildren<Camera>();
			return (camera != null ? camera : Camera.main).WorldToScreenPoint(target.transform.position);
		}

		/// <summary>
		/// The runner's colliders meet the object's trigger: as the engine does, each side's
		/// scripts get the other's collider.
		/// </summary>
		private static void Contact(GameObject reached, string message)
		{
			// An object with no collider of its own is reached at the first one under it.
			if (reached.collider == null)
			{
				Collider under = reached.GetComponentInChildren<Collider>();
				if (under == null)
				{
					throw new ArgumentException(reached.name + " has no active collider");
				}
				reached = under.gameObject;
			}
			foreach (Collider runner in PlayerMotor.Get.GetComponentsInChildren<Collider>())
			{
				reached.SendMessage(message, runner, SendMessageOptions.DontRequireReceiver);
				runner.SendMessage(message, reached.collider, SendMessageOptions.DontRequireReceiver);
			}
		}

		private static void Key(KeyCode key)
		{
			Input.SetKey(key, true);
			GameHost.RunFrame();
			Input.SetKey(key, false);
			GameHost.RunFrame();
		}

		private static void Touch(Vector2 position, TouchPhase phase)
		{
			Input.SetTouches(NewTouch(position, phase));
			GameHost.RunFrame();
		}

		/// <summary>
		/// A finger pressed on the object at the middle of the screen, moved by delta and lifted:
		/// the touches of those frames, with NGUI's press, drag and release on the object.
		/// </summary>
		private static void Drag(GameObject go, Vector2 delta)
		{
			Vector2 from = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
			Input.SetTouches(NewTouch(from, TouchPhase.Began));
			UICamera.Press(go, true);
			GameHost.RunFrame();
			Input.SetTouches(NewTouch(from + delta, TouchPhase.Moved));
			UICamera.Drag(go, delta);
			GameHost.RunFrame();
			Input.SetTouches(NewTouch(from + delta, TouchPhase.Ended));
			UICamera.Press(go, false);
			GameHost.RunFrame();
		}

		private static UnityEngine.Touch NewTouch(Vector2 position, TouchPhase phase)
		{
			UnityEngine.Touch touch = new UnityEngine.Touch();
			touch.fingerId = 0;
			touch.position = position;
			touch.phase = phase;
			touch.tapCount = 1;
			return touch;
		}

		private static void Swipe(string direction)
		{
			Vector2 from = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
			Vector2 step;
			switch (direction)
			{
				case "left": step = new Vector2(-1f, 0f); break;
				case "right": step = new Vector2(1f, 0f); break;
				case "up": step = new Vector2(0f, 1f); break;
				default: step = new Vector2(0f, -1f); break;
			}
			step *= UnityEngine.Screen.height / 8f;
			Draw(new[] { from, from + step * 3 });
		}

		/// <summary>
		/// A finger drawn through screen points, three touches a segment.
		/// </summary>
		private static void Draw(Vector2[] points)
		{
			Vector2 last = points[0];
			Touch(last, TouchPhase.Began);
			for (int i = 1; i < points.Length; i++)
			{
				Vector2 next = points[i];
				for (int j = 1; j <= 3; j++)
				{
					Touch(last + (next - last) * (j / 3f), TouchPhase.Moved);
				}
				last = next;
			}
			Touch(last, TouchPhase.Ended);
			Input.SetTouches();
			GameHost.RunFrame();
		}

		/// <summary>
		/// A typed point in screen heights from the bottom left corner (x,y): "draw 0.3,0.7 0.5,0.3
		/// 0.7,0.7" draws a V.
		/// </summary>
		private static Vector2 Point(string point)
		{
			string[] xy = point.Split(',');
			return new Vector2(Number(xy[0]), Number(xy[1])) * UnityEngine.Screen.height;
		}

		/// <summary>
		/// While a window is shown, the fader lies under the active one and takes the taps on every
		/// panel drawn below it: the windows under the active one and the HUDs. A panel inside a
		/// window is drawn with it.
		/// </summary>
		private static GameObject Uncovered(GameObject target)
		{
			ScreenFader fader = (ScreenFader)UnityEngine.Object.FindObjectOfType(typeof(ScreenFader));
			if (fader != null && Depth(target.transform) < fader.GetComponent<UIPanel>().depth)
			{
				throw new ArgumentException(target.name + " lies under the fader of the window " + WindowManager.Get.activeWindow.name);
			}
			return target;
		}

		/// <summary>
		/// NGUI's raycast skips what the player can't see: the target's widget (a button's own, else
		/// its background's) or, without one, the rect it lies in, drawn at about no alpha.
		/// </summary>
		private static GameObject Seen(GameObject target)
		{
			if (!Visible(target))
			{
				throw new ArgumentException(target.name + " is hidden: its widget is drawn at alpha 0");
			}
			return target;
		}

		private static bool Visible(GameObject go)
		{
			UIRect rect = go.GetComponent<UIWidget>();
			if (rect == null && go.GetComponent<UIButton>() != null)
			{
				rect = go.GetComponent<UIButton>().tweenTarget.GetComponent<UIWidget>();
			}
			if (rect == null)
			{
				rect = NGUITools.FindInParents<UIRect>(go);
			}
			return rect == null || rect.finalAlpha >= 0.001f;
		}

		private static int Depth(Transform t)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			int depth = panel != null ? panel.depth : 0;
			return t.parent == null ? depth : Mathf.Max(depth, Depth(t.parent));
		}

		/// <summary>
		/// The active object with that name or path ("Window/Panel/Button"); a button may also be
		/// named by its label's text.
		/// </summary>
		public static GameObject Find(string name)
		{
			GameObject byLabel = null;
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (Path(t) == name || Path(t).EndsWith("/" + name) || t.name == name)
					{
						return t.gameObject;
					}
					UILabel label = t.GetComponent<UILabel>();
					if (byLabel == null && label != null && label.text == name)
					{
						UIButton button = NGUITools.FindInParents<UIButton>(t.gameObject);
						byLabel = button != null ? button.gameObject : t.gameObject;
					}
				}
			}
			if (byLabel != null)
			{
				return byLabel;
			}
			throw new ArgumentException("no active object " + name);
		}

		private static string Path(Transform t)
		{
			return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}

		/// <summary>
		/// What the player sees: the active windows and panels with their labels, buttons and
		/// values.
		/// </summary>
		public static string Screen()
		{
			StringBuilder text = new StringBuilder();
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				foreach (UIWidget widget in root.GetComponentsInChildren<UIWidget>())
				{
					UILabel label = widget as UILabel;
					if (label != null && !string.IsNullOrEmpty(label.text) && Visible(label.gameObject))
					{
						text.Append(Path(label.transform)).Append(": \"").Append(label.text).Append("\"\n");
					}
				}
				foreach (UIButton button in root.GetComponentsInChildren<UIButton>())
				{
					if (!Visible(button.gameObject))
					{
						continue;
					}
					text.Append(Path(button.transform)).Append(button.isEnabled ? " [button]\n" : " [button, disabled]\n");
				}
				foreach (UIInput input in root.GetComponentsInChildren<UIInput>())
				{
					if (!Visible(input.gameObject))
					{
						continue;
					}
					text.Append(Path(input.transform)).Append(" [input] \"").Append(input.value).Append("\"\n");
				}
			}
			return text.ToString();
		}

		/// <summary>
		/// Every active object with its scripts.
		/// </summary>
		public static string Tree()
		{
			StringBuilder text = new StringBuilder();
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					List<string> names = new List<string>();
					foreach (Component c in t.GetComponents<Component>())
					{
						if (!(c is Transform))
						{
							names.Add(c.GetType().Name);
						}
					}
					text.Append(Path(t)).Append(" (").Append(string.Join(", ", names)).Append(")\n");
				}
			}
			return text.ToString();
		}
	}
}
