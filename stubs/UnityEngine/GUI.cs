// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle; Unity engine core), used by debug
// overlays: nothing is drawn. The frame loop calls OnGUI once a frame (PlayerLoopHost); the buttons and labels
// drawn in that pass are kept for the touch screen (PlayerLoopHost.GUIDrawn), and a button it presses
// (PlayerLoopHost.PressGUIButton) is clicked in the next pass: its GUILayout.Button call returns true.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public sealed partial class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	public partial class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
	}

	public partial class GUILayoutOption
	{
	}

	public partial class GUILayout
	{
		// The controls drawn in the pass under way and in the last one: (text, true for a button).
		static List<KeyValuePair<string, bool>> s_Drawing = new List<KeyValuePair<string, bool>>();
		internal static List<KeyValuePair<string, bool>> s_Drawn = new List<KeyValuePair<string, bool>>();
		// The text of the button pressed for the next pass, or null.
		internal static string s_Pressed;

		public static void Label(string text, params GUILayoutOption[] options)
		{
			s_Drawing.Add(new KeyValuePair<string, bool>(text, false));
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			s_Drawing.Add(new KeyValuePair<string, bool>(text, true));
			if (s_Pressed != text)
				return false;
			s_Pressed = null;
			return true;
		}

		// The pass is over: its controls are what is on the screen, and a press it did not draw is dropped.
		internal static void EndPass()
		{
			s_Drawn = s_Drawing;
			s_Drawing = new List<KeyValuePair<string, bool>>();
			s_Pressed = null;
		}
	}
}
