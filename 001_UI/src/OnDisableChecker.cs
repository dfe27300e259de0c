/*
 * Logs the object's name each time this component is disabled, to trace deactivation.
 */
using UnityEngine;

public class OnDisableChecker : MonoBehaviour
{
	private void OnDisable()
	{
		Debug.Log("OnDisable(): " + this.name);
	}
}
