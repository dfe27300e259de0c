// Stand-in for UnityEngine.UI (Unity module): Text, Image, Button with its ColorBlock, Toggle, Slider,
// InputField and Dropdown with its options. Nothing is drawn: they hold the values the game sets. Their
// events are bound in scenes (a layout's persistent calls) or by code: a click (OnPointerClick, as the event
// system sends it) runs a Button's onClick and flips a Toggle; a Toggle's, Slider's or Dropdown's
// onValueChanged runs when its value changes; a Slider's value stays in its range. A Dropdown keeps its caption
// on the selected option's text when its value or options change, as Unity's does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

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
		[Serializable]
		public partial class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled)
				onClick.Invoke();
		}
	}

	public partial class Toggle : Selectable
	{
		[Serializable]
		public partial class ToggleEvent : UnityEvent<bool>
		{
		}

		bool m_IsOn = true;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled)
				isOn = !isOn;
		}
	}

	public partial class Slider : Selectable
	{
		[Serializable]
		public partial class SliderEvent : UnityEvent<float>
		{
		}

		float m_Value;
		// Its range (the scene's minimum and maximum): the value stays inside it.
		[SerializeField]
		float m_MinValue = 0f;
		[SerializeField]
		float m_MaxValue = 1f;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public virtual float value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_Value == value)
					return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public partial class InputField : Selectable
	{
		// onValueChanged runs when the text changes; onEndEdit, with the text, when the typing ends (the player's
		// touch screen ends it after typing, as Enter does).
		[Serializable]
		public partial class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public partial class SubmitEvent : UnityEvent<string>
		{
		}

		string m_Text = "";

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value)
					return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public partial class Dropdown : Selectable
	{
		[Serializable]
		public partial class OptionData
		{
			public OptionData(string text) { this.text = text; }

			public string text { get; set; }
		}

		[Serializable]
		public partial class DropdownEvent : UnityEvent<int>
		{
		}

		readonly List<OptionData> m_Options = new List<OptionData>();
		Text m_CaptionText;
		int m_Value;

		public List<OptionData> options { get { return m_Options; } }

		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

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

		// Ignored while there are no options or when unchanged; else clamped to the options, shown and told.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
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
