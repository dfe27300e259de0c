using UnityEngine;

/// <summary>
/// The day/night controller that each ground makes; the one alive is Handler, and its ratio scales the NPCs'
/// surface slip damage.
/// </summary>
public class Cycle2DDN : MonoBehaviour
{
	public static Cycle2DDN Handler { get; private set; }

	[SerializeField]
	float damageRatio = 1f;

	void Awake()
	{
		Handler = this;
	}

	void OnDestroy()
	{
		if (Handler == this) { Handler = null; }
	}

	public float GetDamageRatio()
	{
		return damageRatio;
	}
}
