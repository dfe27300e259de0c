// Stand-in for NGUI's controls (NGUI-style widgets, third-party Unity library, global namespace): buttons, toggles,
// inputs, popup lists and bars as value holders. Nothing is drawn and there is no pointer input: a click is the
// OnClick message (UICamera.Notify, sent by the player's touch screen), which UIButton answers by running onClick
// unless it is disabled, and UIToggle by flipping its value. An input shows its value on its label (the default
// text while empty) and runs onChange when the value changes and onSubmit when the typing is submitted; a popup
// list and a bar (scroll bar) run onChange when their value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	[SerializeField]
	bool m_IsEnabled = true;

	// A disabled button ignores clicks.
	public virtual bool isEnabled
	{
		get { return enabled && m_IsEnabled; }
		set { m_IsEnabled = value; }
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	// Shown while pressed and while disabled (nothing is drawn here).
	public Sprite pressedSprite2D;
	public Sprite disabledSprite2D;

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}

// Runs onChange each time its value changes.
public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	bool m_Value;

	public bool value
	{
		get { return m_Value; }
		set
		{
			if (m_Value == value)
				return;
			m_Value = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled)
			value = !value;
	}
}

public class UIInput : MonoBehaviour
{
	// The input being submitted, while onSubmit runs.
	public static UIInput current;

	// Shows the value; with none set, the label on its object or below it (where NGUI's input prefabs have it).
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	string mValue = string.Empty;
	// Shown while the value is empty.
	public string defaultText = string.Empty;
	// The PlayerPrefs key the value would be kept under.
	public string savedAs = string.Empty;

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? string.Empty;
			if (mValue == value)
				return;
			mValue = value;
			if (label == null)
				label = GetComponentInChildren<UILabel>(true);
			if (label != null)
				label.text = string.IsNullOrEmpty(mValue) ? defaultText : mValue;
			EventDelegate.Execute(onChange);
		}
	}

	// The typing is done (Enter): onSubmit runs with current set to this input.
	public void Submit()
	{
		if (!gameObject.activeInHierarchy || current != null)
			return;
		current = this;
		try
		{
			EventDelegate.Execute(onSubmit);
		}
		finally
		{
			current = null;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	// The entries to pick from.
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
				return;
			mSelectedItem = value;
			EventDelegate.Execute(onChange);
		}
	}
}

// A bar whose value runs from 0 to 1; runs onChange each time its value changes.
public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set
		{
			value = Mathf.Clamp01(value);
			if (m_Value == value)
				return;
			m_Value = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIScrollBar : UIProgressBar
{
}
