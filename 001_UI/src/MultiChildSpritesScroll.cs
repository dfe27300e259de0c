using UnityEngine;

/// <summary>
/// A background row of blocks (the children) that scrolls left while enabled; a block that leaves on the left
/// goes round to the right end of the row.
/// </summary>
public class MultiChildSpritesScroll : MonoBehaviour
{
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
				OnWrapped(child);
			}
		}
	}

	protected virtual void OnWrapped(Transform child)
	{
	}
}
