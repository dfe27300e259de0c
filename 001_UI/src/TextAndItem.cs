using UnityEngine;

/// <summary>
/// The +/- popup of an item passing between two cars: shows the item's sprite.
/// </summary>
public class TextAndItem : MonoBehaviour
{
	[SerializeField]
	SpriteRenderer itemRenderer;

	public Sprite item
	{
		get { return itemRenderer != null ? itemRenderer.sprite : null; }
		set { if (itemRenderer != null) { itemRenderer.sprite = value; } }
	}
}
