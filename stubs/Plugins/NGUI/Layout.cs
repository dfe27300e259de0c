// Stand-in for NGUI's layout components (NGUI-style widgets, third-party Unity library, global namespace): a grid
// and a wrap content that place their children, and scroll views. Nothing is drawn, so a scroll view has no content
// bounds to move within: Scroll, SetDragAmount and Recenter leave the layout as it is.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Places its children in rows of maxPerLine (0: one row), cellWidth apart, rows below each other.
public class UIGrid : MonoBehaviour
{
	// NGUI's default row height; the game sets only the width.
	const float CellHeight = 200f;

	public float cellWidth = 200f;
	public int maxPerLine;

	public void Reposition()
	{
		int index = 0;
		foreach (Transform child in transform)
		{
			int column = maxPerLine > 0 ? index % maxPerLine : index;
			int row = maxPerLine > 0 ? index / maxPerLine : 0;
			child.localPosition = new Vector3(column * cellWidth, -row * CellHeight, child.localPosition.z);
			index++;
		}
	}
}

// Keeps its children itemSize apart along the scroll axis (horizontal).
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	// Sorts the children by their place along the axis and spaces them again.
	public void SortBasedOnScrollMovement()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
			children.Add(child);
		children = children.OrderBy(child => child.localPosition.x).ToList();
		for (int i = 0; i < children.Count; i++)
			children[i].localPosition = new Vector3(i * itemSize, 0f, children[i].localPosition.z);
	}
}

public class UIScrollView : MonoBehaviour
{
	public void Scroll(float delta)
	{
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public void Recenter()
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
}
