using UnityEngine;

/// <summary>
/// The root of an effect prefab that FxHandler places, follows (virtualParent) and pools once it has played:
/// it plays for duration seconds from each activation, or until stopped when duration is 0.
/// </summary>
public class Effects : MonoBehaviour
{
	public Transform virtualParent;
	public eFx fxEnum;

	[SerializeField]
	float duration;

	float startTime;

	void OnEnable()
	{
		startTime = Time.time;
	}

	public bool isAlive()
	{
		return duration <= 0f || Time.time - startTime < duration;
	}
}
