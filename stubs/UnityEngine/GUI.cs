// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle; Unity engine core), used only by
// debug overlays: nothing is drawn and no button is ever clicked. The frame loop does not call OnGUI.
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
		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
	}
}
