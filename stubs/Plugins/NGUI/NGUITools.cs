// Stand-in for NGUITools (NGUI-style widgets, third-party Unity library, global namespace): the helpers the game calls.
using UnityEngine;

public static class NGUITools
{
	// A copy of the prefab under the parent, named as the prefab (no "(Clone)"), at its origin with scale 1, on the
	// parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject child = prefab != null ? Object.Instantiate(prefab) : new GameObject();
		if (prefab != null)
			child.name = prefab.name;
		if (parent != null)
		{
			child.transform.SetParent(parent.transform, false);
			child.layer = parent.layer;
		}
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one;
		return child;
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null)
			Object.DestroyImmediate(obj);
	}
}
