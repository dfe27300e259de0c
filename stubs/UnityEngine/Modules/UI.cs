// Stand-in for UnityEngine.UI (Unity module): Text, Image, Button with its ColorBlock, Toggle, Slider,
// InputField and Dropdown with its options. Nothing is drawn; they hold the values the game sets. Their events
// are set in scenes (persistent calls) or added by code, and fire as Unity's do: a click (OnPointerClick, sent
// by the player's touch screen) invokes a Button's onClick and flips a Toggle; a change of a Toggle's isOn, an
// InputField's text or a Dropdown's value invokes its onValueChanged; an InputField's onEndEdit is invoked by
// whoever ends the editing (the touch screen, after typing). A Dropdown keeps its caption on the selected
// option's text when its value or options change, as Unity's does.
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

	public partial class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public partial class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled)
				m_OnClick.Invoke();
		}
	}

	public partial class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public partial class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		bool m_IsOn = true;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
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
		public virtual float value { get; set; }
	}

	public partial class InputField : Selectable
	{
		[Serializable]
		public partial class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public partial class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		string m_Text = "";
		[SerializeField]
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField]
		SubmitEvent m_OnEndEdit = new SubmitEvent();

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		// Invoked with the text when the editing ends (the user submits).
		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value)
					return;
				m_Text = value;
				m_OnValueChanged.Invoke(m_Text);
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
		[SerializeField]
		DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } }

		// Invoked with the new value when it changes (a pick from the list, or code setting value).
		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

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

		// Ignored while there are no options or when unchanged; else clamped to the options, shown and announced.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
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
