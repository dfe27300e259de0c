using UnityEngine;

/// <summary>
/// A background row (the children, each with a SpriteRenderer) that scrolls left while enabled; a child that
/// leaves on the left goes round to the right end with a sprite drawn at random from the set.
/// </summary>
public class RandomSpriteScroll : MonoBehaviour
{
	[SerializeField]
	Sprite[] sprites;

	[SerializeField]
	float speed = 1f;

	[SerializeField]
	float blockWidth = 1f;

	void Update()
	{
		int count = transform.childCount;
		foreach (Transform child in transform)
		{
			child.SetLocalXPos(child.localPosition.x - speed * Time.deltaTime);
			if (child.localPosition.x < -blockWidth)
			{
				child.SetLocalXPos(child.localPosition.x + blockWidth * count);
				SpriteRenderer spriteRenderer = child.GetComponent<SpriteRenderer>();
				if (spriteRenderer != null && sprites != null && sprites.Length > 0)
				{
					spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
				}
			}
		}
	}
}
