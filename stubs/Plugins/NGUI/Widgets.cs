// Stand-in for NGUI's widgets (NGUI-style widgets, third-party Unity library, global namespace): labels, sprites,
// panels, the root and the UI camera. Nothing is drawn; they hold the values the game sets and reads.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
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
	// The stand-in's fixed design height of the UI, in virtual pixels.
	const int DesignHeight = 720;

	public int minimumHeight = 320;

	public int activeHeight { get { return DesignHeight; } }
}
