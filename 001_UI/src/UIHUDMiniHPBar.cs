/*
 * Wraps a small bar built from three children found by name in Awake: a sprite whose fill amount
 * is exposed, and two labels for a name and a rank. Awake must run before the setters are used.
 */
using UnityEngine;

public class UIHUDMiniHPBar : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// バー画像
    /// </summary>
    UI2DSprite sprite;        // sprite with fillAmount

    /// <summary>
    /// 敵の名前
    /// </summary>
    UILabel label;            // label over sprite

    /// <summary>
    /// 敵の順位
    /// </summary>
    UILabel rankingLabel;  

    void Awake()
    {
        sprite = transform.Find("Mini-HpBar").GetComponent<UI2DSprite>();
        label = transform.Find("Label-Mini-HpBar").GetComponent<UILabel>();
        rankingLabel = transform.Find("Label-Ranking").GetComponent<UILabel>();
    }

    public string text { set { label.text = value; } }

    /// <summary>
    /// Write-only; the int is shown as its decimal string, so 3 becomes "3".
    /// </summary>
    public int ranking { set { rankingLabel.text = value.ToString(); } }

    public float fillAmount
    {
        get { return sprite.fillAmount; }
        set { sprite.fillAmount = value; }
    }
}
