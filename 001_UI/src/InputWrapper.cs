using UnityEngine;

public static class InputWrapper
{
	/// <summary> The screen position of touch index, or -Vector3.one when there is no such touch. </summary>
	public static Vector3 GetTouchScreenPosition(int index)
	{
		if (index < 0 || index >= Input.touchCount)
		{
			return -Vector3.one;
		}
		return Input.GetTouch(index).position;
	}
}
