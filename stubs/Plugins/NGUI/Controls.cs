// Stand-in for NGUI's controls (NGUI-style widgets, third-party Unity library, global namespace): buttons, toggles,
// inputs, popup lists and bars as value holders. Nothing is drawn and there is no pointer input: a click is the
// OnClick message (SendMessage("OnClick")), which UIButton answers by running onClick unless it is disabled.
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
}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
	// Shown while the value is empty.
	public string defaultText = string.Empty;
	// The PlayerPrefs key the value would be kept under.
	public string savedAs = string.Empty;
}

public class UIPopupList : MonoBehaviour
{
	public string value;
}

// A bar whose value runs from 0 to 1.
public class UIProgressBar : MonoBehaviour
{
	[SerializeField]
	float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : UIProgressBar
{
}
