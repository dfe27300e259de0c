// Stand-in for UnityEngine.UI (Unity module): Text, Image, Button with its ColorBlock, Toggle, Slider,
// InputField and Dropdown with its options. Nothing is drawn and their UI events are wired in scenes (not
// here): they hold the values the game sets. A Dropdown keeps its caption on the selected option's text
// when its value or options change, as Unity's does.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public partial class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public partial class Text : Graphic
	{
		public virtual string text { get; set; } = "";
	}

	public partial class Image : Graphic
	{
	}

	[Serializable]
	public partial struct ColorBlock
	{
		public Color normalColor;
	}

	public partial class Selectable : MonoBehaviour
	{
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
	}

	public partial class Button : Selectable
	{
	}

	public partial class Toggle : Selectable
	{
		public bool isOn { get; set; } = true;
	}

	public partial class Slider : Selectable
	{
		public virtual float value { get; set; }
	}

	public partial class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public partial class Dropdown : Selectable
	{
		[Serializable]
		public partial class OptionData
		{
			public OptionData(string text) { this.text = text; }

			public string text { get; set; }
		}

		readonly List<OptionData> m_Options = new List<OptionData>();
		Text m_CaptionText;
		int m_Value;

		public List<OptionData> options { get { return m_Options; } }

		// The label showing the selection: a child "Label" made on first use, as the scene's template has.
		public Text captionText
		{
			get
			{
				if (m_CaptionText == null)
				{
					GameObject label = new GameObject("Label");
					label.transform.SetParent(transform, false);
					m_CaptionText = label.AddComponent<Text>();
				}
				return m_CaptionText;
			}
			set { m_CaptionText = value; }
		}

		// Ignored while there are no options or when unchanged; else clamped to the options and shown.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				RefreshShownValue();
			}
		}

		public void RefreshShownValue()
		{
			captionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : "";
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
				m_Options.Add(new OptionData(option));
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}
	}
}
