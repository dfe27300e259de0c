using UnityEngine;

/// <summary>
/// The course table the scenes hold: pairs of entries (a course and its alternate map), indexed by the course number.
/// </summary>
public class DebugSetting : MonoBehaviour
{
	public MapModel[] MapModels;
}
