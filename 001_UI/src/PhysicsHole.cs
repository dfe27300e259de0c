using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ground segment of PhysicsHoleManager: a solid width × height block from its position whose polygon collider
/// has a round hole for each cut dug into it. A cut within distanceThreshold of a kept one adds nothing, a refill
/// drops the holes whose centre it covers, and the collider is rebuilt in the manager's turn (OnUpdate).
/// </summary>
[RequireComponent(typeof(PolygonCollider2D))]
public class PhysicsHole : MonoBehaviour
{
	float distanceThreshold;
	int holeVerticesCount;
	float width;
	float height;
	/// <summary> Local centre (x, y) and radius (z) of each hole. </summary>
	readonly List<Vector3> holes = new List<Vector3>();
	bool isDirty;

	public void Init(float distanceThreshold, int holeVerticesCount, float width, float height)
	{
		this.distanceThreshold = distanceThreshold;
		this.holeVerticesCount = holeVerticesCount;
		this.width = width;
		this.height = height;
		ClearHole();
	}

	public void MakeHoleOnUpdate(Vector3 worldPosition, float radius)
	{
		Vector2 centre = transform.InverseTransformPoint(worldPosition);
		if (holes.Exists(h => ((Vector2)h - centre).magnitude < distanceThreshold))
		{
			return;
		}
		holes.Add(new Vector3(centre.x, centre.y, radius));
		isDirty = true;
	}

	public void FillHoleOnUpdate(Vector3 worldPosition, float radius)
	{
		Vector2 centre = transform.InverseTransformPoint(worldPosition);
		isDirty |= holes.RemoveAll(h => ((Vector2)h - centre).magnitude <= radius) > 0;
	}

	/// <summary> Solid again, as from Init. </summary>
	public void ClearHole()
	{
		holes.Clear();
		isDirty = true;
	}

	public void OnUpdate()
	{
		if (!isDirty)
		{
			return;
		}
		isDirty = false;
		PolygonCollider2D polygon = GetComponent<PolygonCollider2D>();
		polygon.pathCount = 1 + holes.Count;
		polygon.SetPath(0, new[] { new Vector2(0f, 0f), new Vector2(width, 0f), new Vector2(width, height), new Vector2(0f, height) });
		for (int i = 0; i < holes.Count; i++)
		{
			Vector2[] outline = new Vector2[holeVerticesCount];
			for (int v = 0; v < holeVerticesCount; v++)
			{
				float angle = 2f * Mathf.PI * v / holeVerticesCount;
				outline[v] = new Vector2(holes[i].x + holes[i].z * Mathf.Cos(angle), holes[i].y + holes[i].z * Mathf.Sin(angle));
			}
			polygon.SetPath(i + 1, outline);
		}
	}

	/// <summary> The segment after this one in the list, or null. </summary>
	public PhysicsHole GetNextFrom(List<PhysicsHole> physicsHoles)
	{
		int index = physicsHoles.IndexOf(this);
		return index >= 0 && index + 1 < physicsHoles.Count ? physicsHoles[index + 1] : null;
	}

	/// <summary> The segment before this one in the list, or null. </summary>
	public PhysicsHole GetPrevFrom(List<PhysicsHole> physicsHoles)
	{
		int index = physicsHoles.IndexOf(this);
		return index > 0 ? physicsHoles[index - 1] : null;
	}
}
