// Stand-in for NGUI's widgets (NGUI-style widgets, third-party Unity library, global namespace): labels, sprites,
// panels, the root and the UI camera. Nothing is drawn; they hold the values the game sets and reads.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UIBasicSprite : UIWidget
{
	[SerializeField]
	float m_FillAmount = 1f;

	// The part of the sprite shown, from 0 to 1.
	public float fillAmount
	{
		get { return m_FillAmount; }
		set { m_FillAmount = Mathf.Clamp01(value); }
	}
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIPanel : MonoBehaviour
{
	// Panels of higher depth are drawn over those below.
	public int depth;
}

public class UIRoot : MonoBehaviour
{
	const int MaximumHeight = 1536;

	public int minimumHeight = 320;

	// The height of the UI in virtual pixels: the screen's, kept between the minimum and the maximum.
	public int activeHeight { get { return Mathf.Clamp(Screen.height, minimumHeight, MaximumHeight); } }
}

// The camera that draws the UI and takes its input: the player's touch screen sends its taps through Notify.
public class UICamera : MonoBehaviour
{
	// Gets the events that hit no widget (none come: taps name their object).
	public static GameObject fallThrough;

	// Sends the event (OnClick, ...) to the object's scripts, as a touch on it does; no receiver is fine.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	static UICamera()
	{
		PlayerLoopHost.OnReset += () => fallThrough = null;
	}

	// The Camera of the first active UICamera of the scene, or null.
	public static Camera mainCamera
	{
		get
		{
			UICamera uiCamera = FindObjectOfType<UICamera>();
			return uiCamera != null ? uiCamera.GetComponent<Camera>() : null;
		}
	}
}
