/*
 * Exposes the text and colour of the label on the child named MogMeter. The label is found once in
 * Awake, so these properties need Awake to have run first.
 */
using UnityEngine;

public class UIHUDMarker : MonoBehaviour 
{
    UILabel label;

	// Use this for initialization
    void Awake ()
    {
        label = transform.Find("MogMeter").GetComponent<UILabel>();
	}

    public string text
    {
        get { return label.text; }
        set { label.text = value; }
    }

    public Color textColor
    {
        get { return label.color; }
        set { label.color = value; }
    }
}
