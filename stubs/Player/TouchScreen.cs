// Part of the Unity player stand-in: the device's touch screen and keyboard. The user's taps and typing come as
// commands, one a line (from standard input at the start), read on a thread of their own into a queue so that
// frames never wait for them, and applied in order between frames on the main thread (Apply, after each frame):
//   screen            prints the active objects that carry a button, toggle, input, dropdown, slider or label,
//                     each by its path from its root ("Name#2" is the second child of that name; a path with spaces
//                     is quoted), then the buttons and labels of the last OnGUI pass as GUI/<text>
//   click PATH        taps the object: NGUI's OnClick message (UIButton's onClick, UIToggle's flip, a script's
//                     OnClick) and Unity UI's pointer click (Button's onClick, Toggle's flip, an EventTrigger),
//                     which goes to the first object up from it that takes clicks; on GUI/<text>, the OnGUI button
//                     of that text, whose GUILayout.Button call returns true in the next pass
//   type PATH TEXT    sets the input's value (NGUI UIInput, Unity UI InputField) and submits it, as Enter does
//   select PATH N     picks entry N (from 0) of a Unity UI Dropdown or an NGUI popup list
//   slide PATH VALUE  moves an NGUI bar (scroll bar, 0 to 1) or a Unity UI Slider (its own range) to the value,
//                     which runs its change event as a finger's drag does
//   hold PATH N       holds a finger on the object for N frames, then lifts it: NGUI's press goes to the object,
//                     or past it to the screen's fall-through object (the race pad appears under the finger), and
//                     each frame the touch is on the screen and the engine's ray from it hits the object's collider
//   wait N            runs N frames before the next command
// Empty lines and lines starting with # are skipped. A command on a missing or inactive object, or one the object
// can't take, prints one line and the next command goes on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PlayerStandIn
{
	public sealed class TouchScreen
	{
		// The path of a button or label that OnGUI draws: GUI/<text>.
		const string GUIPrefix = "GUI/";
		readonly ConcurrentQueue<string> m_Lines = new ConcurrentQueue<string>();
		readonly TextWriter m_Output;
		volatile bool m_InputEnded;
		int m_Wait;
		Action m_Lift;

		// Reads the input's lines on a background thread until its end.
		public TouchScreen(TextReader input, TextWriter output)
		{
			m_Output = output;
			Thread reader = new Thread(() => Read(input)) { IsBackground = true, Name = "TouchScreen input" };
			reader.Start();
		}

		// The commands of standard input, written to standard output.
		public static TouchScreen FromConsole()
		{
			return new TouchScreen(Console.In, Console.Out);
		}

		void Read(TextReader input)
		{
			try
			{
				string line;
				while ((line = input.ReadLine()) != null)
					m_Lines.Enqueue(line);
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			m_InputEnded = true;
		}

		// The input has ended and every command of it has been applied, waits included.
		public bool Done { get { return m_InputEnded && m_Lines.IsEmpty && m_Wait == 0 && m_Lift == null; } }

		// Applies the commands that are due after this frame: those read so far, up to a wait.
		public void Apply()
		{
			if (m_Wait > 0 && --m_Wait > 0)
				return;
			if (m_Lift != null)
			{
				Action lift = m_Lift;
				m_Lift = null;
				lift();
			}
			string line;
			while (m_Wait == 0 && m_Lines.TryDequeue(out line))
				Run(line.TrimEnd('\r'));
		}

		void Run(string line)
		{
			string text = line.Trim();
			if (text.Length == 0 || text.StartsWith("#", StringComparison.Ordinal))
				return;
			int space = text.IndexOf(' ');
			string command = space < 0 ? text : text.Substring(0, space);
			string rest = space < 0 ? "" : text.Substring(space + 1).TrimStart();
			try
			{
				switch (command)
				{
					case "screen":
						Screen();
						return;
					case "wait":
						int frames;
						if (int.TryParse(rest, NumberStyles.None, CultureInfo.InvariantCulture, out frames))
							m_Wait = frames;
						else
							Say("wait needs a number of frames: " + line);
						return;
					case "click":
					case "type":
					case "select":
					case "hold":
					case "slide":
						string argument;
						string path = SplitPath(rest, out argument);
						if (command == "click" && path.StartsWith(GUIPrefix, StringComparison.Ordinal))
						{
							if (!PlayerLoopHost.PressGUIButton(path.Substring(GUIPrefix.Length)))
								Say("click " + path + ": no such button");
							return;
						}
						GameObject go = Resolve(path, command, command == "hold");
						if (go == null)
							return;
						if (command == "click")
							Click(go, path);
						else if (command == "type")
							TypeInto(go, path, argument);
						else if (command == "hold")
							Hold(go, path, argument);
						else if (command == "slide")
							Slide(go, path, argument);
						else
							Select(go, path, argument);
						return;
					default:
						Say("unknown command: " + line);
						return;
				}
			}
			catch (Exception e)
			{
				// As in Unity, an exception thrown by a callback is logged and the game goes on.
				Debug.LogException(e);
			}
		}

		void Say(string message)
		{
			m_Output.WriteLine("Player: " + message);
			m_Output.Flush();
		}

		// The path (quoted when it holds spaces) and what follows it after one space.
		static string SplitPath(string rest, out string argument)
		{
			string path;
			if (rest.StartsWith("\"", StringComparison.Ordinal) && rest.IndexOf('"', 1) > 0)
			{
				int close = rest.IndexOf('"', 1);
				path = rest.Substring(1, close - 1);
				rest = rest.Substring(close + 1);
			}
			else
			{
				int space = rest.IndexOf(' ');
				path = space < 0 ? rest : rest.Substring(0, space);
				rest = space < 0 ? "" : rest.Substring(space);
			}
			argument = rest.StartsWith(" ", StringComparison.Ordinal) ? rest.Substring(1) : rest;
			return path;
		}

		// The object at the path, or null after saying that there is none or that it is not active (an object that
		// appears under a finger may be inactive until then).
		GameObject Resolve(string path, string command, bool inactive = false)
		{
			string[] names = path.Split('/');
			Transform at = Pick(Roots(), names[0]);
			for (int i = 1; at != null && i < names.Length; i++)
				at = Pick(at.Cast<Transform>(), names[i]);
			if (at == null)
			{
				Say(command + " " + path + ": no such object");
				return null;
			}
			if (!at.gameObject.activeInHierarchy && !inactive)
			{
				Say(command + " " + path + ": the object is not active");
				return null;
			}
			return at.gameObject;
		}

		// The one of that name ("Name#2": the second of that name).
		static Transform Pick(IEnumerable<Transform> candidates, string name)
		{
			List<Transform> list = candidates.ToList();
			Transform exact = list.FirstOrDefault(t => t.name == name);
			if (exact != null)
				return exact;
			int hash = name.LastIndexOf('#');
			int nth;
			if (hash < 0 || !int.TryParse(name.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth) || nth < 1)
				return null;
			string plain = name.Substring(0, hash);
			return list.Where(t => t.name == plain).Skip(nth - 1).FirstOrDefault();
		}

		// The root objects of the scene that are active, in the order they were made.
		static List<Transform> Roots()
		{
			List<Transform> roots = new List<Transform>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (t.parent == null && !roots.Contains(t))
					roots.Add(t);
			}
			return roots;
		}

		// A touch on the object: NGUI's click message, then Unity UI's pointer click.
		void Click(GameObject go, string path)
		{
			bool taken = Takes(go, "OnClick", Type.EmptyTypes);
			UIButton button = go.GetComponent<UIButton>();
			if (button != null && !button.isEnabled)
				Say("click " + path + ": the button is disabled");
			UICamera.Notify(go, "OnClick", null);
			// Unity UI's event system sends the click to the first object up from the touched one that takes clicks.
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				List<Behaviour> handlers = t.GetComponents<Behaviour>().Where(h => (h is Button || h is Toggle || h is EventTrigger) && h.isActiveAndEnabled).ToList();
				if (handlers.Count == 0)
					continue;
				PointerEventData eventData = new PointerEventData(null);
				foreach (Behaviour handler in handlers)
				{
					if (handler is Button)
						((Button)handler).OnPointerClick(eventData);
					else if (handler is Toggle)
						((Toggle)handler).OnPointerClick(eventData);
					else
						((EventTrigger)handler).OnPointerClick(eventData);
				}
				taken = true;
				break;
			}
			if (!taken)
				Say("click " + path + ": nothing there takes a tap");
		}

		// Whether a script of the object has the message's method (OnClick(), OnPress(bool)), as SendMessage finds it.
		static bool Takes(GameObject go, string message, Type[] parameters)
		{
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			{
				for (Type type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					if (type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null) != null)
						return true;
				}
			}
			return false;
		}

		// A finger down on the object, held there for the frames, then lifted.
		void Hold(GameObject go, string path, string argument)
		{
			int frames;
			if (!int.TryParse(argument.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out frames) || frames < 1)
			{
				Say("hold " + path + " needs a number of frames");
				return;
			}
			GameObject pressed = go.activeInHierarchy && Takes(go, "OnPress", new[] { typeof(bool) }) ? go : UICamera.fallThrough;
			UICamera.Notify(pressed, "OnPress", true);
			if (!go.activeInHierarchy)
			{
				UICamera.Notify(pressed, "OnPress", false);
				Say("hold " + path + ": the object is not active");
				return;
			}
			Camera camera = UICamera.mainCamera;
			Vector3 at = camera != null ? camera.WorldToScreenPoint(go.transform.position) : Vector3.zero;
			Input.SetTouches(new Vector2(at.x, at.y));
			m_Wait = frames;
			m_Lift = () =>
			{
				Input.SetTouches();
				UICamera.Notify(pressed, "OnPress", false);
			};
		}

		// Typing into the input, then Enter.
		void TypeInto(GameObject go, string path, string text)
		{
			UIInput input = go.GetComponent<UIInput>();
			InputField field = go.GetComponent<InputField>();
			if (input == null && field == null)
			{
				Say("type " + path + ": no input there");
				return;
			}
			if (input != null ? !input.enabled : !field.enabled)
			{
				Say("type " + path + ": the input is disabled");
				return;
			}
			if (input != null)
			{
				input.value = text;
				input.Submit();
				return;
			}
			field.text = text;
			field.onEndEdit.Invoke(field.text);
		}

		// Opening the list and picking entry n.
		void Select(GameObject go, string path, string argument)
		{
			Dropdown dropdown = go.GetComponent<Dropdown>();
			UIPopupList popup = go.GetComponent<UIPopupList>();
			if (dropdown == null && popup == null)
			{
				Say("select " + path + ": no dropdown there");
				return;
			}
			int count = dropdown != null ? dropdown.options.Count : popup.items.Count;
			int n;
			if (!int.TryParse(argument.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out n) || n >= count)
			{
				Say("select " + path + ": no entry " + argument.Trim() + " (" + count + " entries)");
				return;
			}
			if (dropdown != null ? !dropdown.enabled : !popup.enabled)
			{
				Say("select " + path + ": the dropdown is disabled");
				return;
			}
			if (dropdown != null)
				dropdown.value = n;
			else
				popup.value = popup.items[n];
		}

		// A finger dragging the bar's or slider's thumb to the value.
		void Slide(GameObject go, string path, string argument)
		{
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			Slider slider = go.GetComponent<Slider>();
			float value;
			if (bar == null && slider == null)
				Say("slide " + path + ": no slider there");
			else if (!float.TryParse(argument.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				Say("slide " + path + " needs a value");
			else if (bar != null ? !bar.enabled : !slider.enabled)
				Say("slide " + path + ": the slider is disabled");
			else if (bar != null)
				bar.value = value;
			else
				slider.value = value;
		}

		// What is on the screen: the active objects with widgets, depth first from each root, then the OnGUI pass's.
		void Screen()
		{
			StringBuilder text = new StringBuilder();
			text.Append("Player: screen at frame ").Append(Time.frameCount).Append('\n');
			List<Transform> roots = Roots();
			foreach (Transform root in roots)
				List(root, Segment(roots, root), text);
			foreach (KeyValuePair<string, bool> drawn in PlayerLoopHost.GUIDrawn)
				text.Append("  ").Append(Shown(GUIPrefix + drawn.Key)).Append(": ").Append(drawn.Value ? "button" : "label " + Quote(drawn.Key)).Append('\n');
			text.Append("Player: end of screen");
			m_Output.WriteLine(text.ToString());
			m_Output.Flush();
		}

		void List(Transform t, string path, StringBuilder text)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			List<string> parts = new List<string>();
			foreach (Component c in t.GetComponents<Component>())
			{
				string part = Describe(c);
				if (part != null)
					parts.Add(part);
			}
			if (parts.Count > 0)
				text.Append("  ").Append(Shown(path)).Append(": ").Append(string.Join(", ", parts)).Append('\n');
			List<Transform> children = t.Cast<Transform>().ToList();
			foreach (Transform child in children)
				List(child, path + "/" + Segment(children, child), text);
		}

		// The path as a command takes it: quoted when it holds spaces.
		static string Shown(string path)
		{
			return path.IndexOf(' ') >= 0 ? "\"" + path + "\"" : path;
		}

		// The name, with "#n" when an earlier sibling has the same name.
		static string Segment(List<Transform> siblings, Transform t)
		{
			int nth = siblings.TakeWhile(s => s != t).Count(s => s.name == t.name) + 1;
			return nth == 1 ? t.name : t.name + "#" + nth;
		}

		static string Describe(Component c)
		{
			Behaviour behaviour = c as Behaviour;
			string off = behaviour != null && !behaviour.enabled ? " (disabled)" : "";
			if (c is UIButton)
				return "button" + (((UIButton)c).isEnabled ? "" : " (disabled)");
			if (c is UIToggle)
				return "toggle " + (((UIToggle)c).value ? "on" : "off") + off;
			if (c is UIInput)
				return "input " + Quote(((UIInput)c).value) + off;
			if (c is UIPopupList)
				return "popup " + Quote(((UIPopupList)c).value) + " of " + Entries(((UIPopupList)c).items) + off;
			if (c is UILabel)
				return off.Length > 0 ? null : "label " + Quote(((UILabel)c).text);
			if (c is UIProgressBar)
				return "slider " + ((UIProgressBar)c).value.ToString(CultureInfo.InvariantCulture) + off;
			if (c is Button)
				return "button" + off;
			if (c is Toggle)
				return "toggle " + (((Toggle)c).isOn ? "on" : "off") + off;
			if (c is InputField)
				return "input " + Quote(((InputField)c).text) + off;
			if (c is Slider)
				return "slider " + ((Slider)c).value.ToString(CultureInfo.InvariantCulture) + off;
			if (c is Dropdown)
				return "dropdown " + ((Dropdown)c).value + " of " + Entries(((Dropdown)c).options.Select(o => o.text)) + off;
			if (c is Text)
				return off.Length > 0 ? null : "label " + Quote(((Text)c).text);
			return null;
		}

		static string Entries(IEnumerable<string> items)
		{
			return "[" + string.Join(", ", items.Select(Quote)) + "]";
		}

		static string Quote(string s)
		{
			if (s == null)
				return "null";
			return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + "\"";
		}
	}
}
