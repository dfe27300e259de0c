using UnityEngine;

/// <summary>
/// A scrolling background row (see MultiChildSpritesScroll) whose blocks each take a sprite drawn at random from
/// the set when they go round.
/// </summary>
public class RandomSpriteScroll : MultiChildSpritesScroll
{
	[SerializeField]
	Sprite[] sprites;

	protected override void OnWrapped(Transform child)
	{
		SpriteRenderer spriteRenderer = child.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null && sprites != null && sprites.Length > 0)
		{
			spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
		}
	}
}
