using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One layer of a course's terrain: a chain of cubic Bézier curves (control points 3n + 1, local to the transform,
/// x rising) built as mesh chunks from the object pool, with this terrain's layer and tag, around the camera; chunks
/// far behind go back to the pool. Points missing ahead are generated from the terrain's seed and the curve's index
/// alone, so a course comes out the same on every run and every client.
/// </summary>
public class Terrain2D : MonoBehaviour
{
	/// <summary> A curve of the chain, built as one pooled chunk object ("Chunk" with the child "Mesh"). </summary>
	public class Chunk
	{
		public int controlPointIndex;
		public GameObject gameObject;
	}

	/// <summary> The body under the curve: its depth, whether it ends on one flat line, and its material. </summary>
	[Serializable]
	public class FrontModel
	{
		public float height = 10f;
		public bool flatBotttom;
		public Material sahredMaterial;
	}

	/// <summary> Line segments per curve in the meshes and the edge colliders. </summary>
	const int CurveSegments = 8;

	/// <summary> Upper bound of the generated points above the transform. </summary>
	public float maxCurveHeight = 8f;

	public Action<Terrain2D, GameObject> onNewChunkAdded;
	public Action<GameObject> onChunkReleased;

	/// <summary> The course's seed: the same seed gives the same curves. </summary>
	[SerializeField]
	protected int seed;
	[SerializeField]
	protected float minCurveWidth = 20f;
	[SerializeField]
	protected float maxCurveWidth = 40f;
	[SerializeField]
	protected List<Vector3> controlPoints = new List<Vector3>();
	/// <summary> The renderer of the top edge strip (art). </summary>
	[SerializeField]
	protected Renderer cap;
	[SerializeField]
	protected FrontModel front = new FrontModel();

	protected readonly List<Chunk> chunks = new List<Chunk>();
	protected Camera myCamera;
	protected float cameraWidth;
	protected float cacheLeftBorder;
	protected float cacheRightBorder;

	readonly List<EdgeCollider2D> edgeColliders = new List<EdgeCollider2D>();
	int nextCurveIndex;
	float flatBottomY;

	public List<Vector3> ControlPoints { get { return controlPoints; } }

	public virtual void OnAwake()
	{
		myCamera = Camera.main;
		cameraWidth = myCamera.orthographicSize * 2f * myCamera.aspect;
	}

	/// <summary> Builds the curves in view. </summary>
	public virtual void OnStart()
	{
		OnUpdate();
	}

	/// <summary> Adds the curves that come within two camera widths ahead and releases those as far behind. </summary>
	public void OnUpdate()
	{
		UpdateBorders();
		bool changed = false;
		while (true)
		{
			GenerateControlPointsForChunk(nextCurveIndex);
			if (transform.position.x + controlPoints[nextCurveIndex].x > cacheRightBorder)
			{
				break;
			}
			if (transform.position.x + controlPoints[nextCurveIndex + 3].x < cacheLeftBorder)
			{
				nextCurveIndex += 3;
				continue;
			}
			AddCurve(nextCurveIndex);
		}
		while (chunks.Count > 0 && transform.position.x + controlPoints[chunks[0].controlPointIndex + 3].x < cacheLeftBorder)
		{
			ReleaseChunk(chunks[0]);
			changed = true;
		}
		if (changed)
		{
			UpdateEdgeColliders();
		}
	}

	public void WillDestroy()
	{
		while (chunks.Count > 0)
		{
			ReleaseChunk(chunks[0]);
		}
	}

	/// <summary> The last control point, local to the transform. </summary>
	public Vector3 GetFarControlPoint()
	{
		return controlPoints[controlPoints.Count - 1];
	}

	/// <summary> The point at t (0..1) of the curve that starts at the control point, in world space. </summary>
	public Vector3 GetPoint(int curveStartIndex, float t)
	{
		return transform.TransformPoint(Bezier(curveStartIndex, t));
	}

	/// <summary> A child with an edge collider along the built curves, on the layer. </summary>
	public void CreateAnotherEdgeCollider(int layer)
	{
		GameObject edge = new GameObject("EdgeCollider");
		edge.layer = layer;
		edge.transform.SetParent(transform, false);
		edgeColliders.Add(edge.AddComponent<EdgeCollider2D>());
		UpdateEdgeColliders();
	}

	/// <summary> Releases every chunk and every point but the first, to build the curves again. </summary>
	public virtual void ResetPreviewCurves()
	{
		WillDestroy();
		if (controlPoints.Count > 1)
		{
			controlPoints.RemoveRange(1, controlPoints.Count - 1);
		}
		nextCurveIndex = 0;
		flatBottomY = 0f;
	}

	/// <summary>
	/// Makes sure the curve that starts at the index has its points: each missing curve gets a width between the
	/// bounds and an end height up to maxCurveHeight, drawn from the seed and its start index; its handles lie level,
	/// so the chain joins smoothly and stays within its height bounds.
	/// </summary>
	protected virtual void GenerateControlPointsForChunk(int controlPointsIndex)
	{
		if (controlPoints.Count == 0)
		{
			controlPoints.Add(Vector3.zero);
		}
		while (controlPoints.Count < controlPointsIndex + 4)
		{
			int start = controlPoints.Count - 1;
			System.Random random = new System.Random(unchecked(seed * 7919 + start));
			Vector3 p0 = controlPoints[start];
			float width = Mathf.Lerp(minCurveWidth, maxCurveWidth, (float)random.NextDouble());
			Vector3 p3 = new Vector3(p0.x + width, maxCurveHeight * (float)random.NextDouble(), 0f);
			controlPoints.Add(p0 + new Vector3(width / 3f, 0f, 0f));
			controlPoints.Add(p3 - new Vector3(width / 3f, 0f, 0f));
			controlPoints.Add(p3);
		}
	}

	protected void AddCurve(int controlPointIndex)
	{
		Chunk chunk = CreateChunk();
		chunk.controlPointIndex = controlPointIndex;
		chunks.Add(chunk);
		nextCurveIndex = controlPointIndex + 3;
		AssignMesh2Chunk(controlPointIndex, Createmesh(controlPointIndex), front.sahredMaterial);
		if (UpdateHeight(controlPointIndex))
		{
			UpdateAllPreviewChunkmeshes();
		}
		UpdateEdgeColliders();
		onNewChunkAdded.Call(this, chunk.gameObject);
	}

	/// <summary> A pooled chunk under this terrain, its mesh on the terrain's layer and tag (the +z rays read them). </summary>
	protected Chunk CreateChunk()
	{
		GameObject chunkObject = ObjectPoolService.Instance.ReSpawnChunkObject();
		chunkObject.transform.SetParent(transform, false);
		GameObject meshObject = chunkObject.transform.Find("Mesh").gameObject;
		meshObject.layer = gameObject.layer;
		meshObject.tag = tag;
		return new Chunk
		{
			controlPointIndex = chunks.Count == 0 ? 0 : chunks[chunks.Count - 1].controlPointIndex + 3,
			gameObject = chunkObject,
		};
	}

	/// <summary> The curve as a strip from its points down to the front's bottom. </summary>
	protected Mesh Createmesh(int controlPointIndex)
	{
		Vector3[] vertices = new Vector3[(CurveSegments + 1) * 2];
		int[] triangles = new int[CurveSegments * 6];
		for (int s = 0; s <= CurveSegments; s++)
		{
			Vector3 top = Bezier(controlPointIndex, (float)s / CurveSegments);
			vertices[s * 2] = top;
			vertices[s * 2 + 1] = new Vector3(top.x, front.flatBotttom ? flatBottomY : top.y - front.height, top.z);
			if (s < CurveSegments)
			{
				int v = s * 2;
				Array.Copy(new[] { v, v + 2, v + 1, v + 1, v + 2, v + 3 }, 0, triangles, s * 6, 6);
			}
		}
		return new Mesh { name = "Curve" + controlPointIndex, vertices = vertices, triangles = triangles };
	}

	protected void AssignMesh2Chunk(int controlPointIndex, Mesh mesh, Material material)
	{
		Chunk chunk = chunks.Find(c => c.controlPointIndex == controlPointIndex);
		if (chunk == null)
		{
			return;
		}
		Transform meshTransform = chunk.gameObject.transform.Find("Mesh");
		meshTransform.GetComponent<MeshFilter>().sharedMesh = mesh;
		meshTransform.GetComponent<MeshRenderer>().sharedMaterial = material;
		meshTransform.GetComponent<MeshCollider>().sharedMesh = mesh;
	}

	/// <summary> The generated joints are smooth already, so no handle mode is enforced: -1, no chunk to rebuild. </summary>
	protected int EnforceMode(int controlPointIndex)
	{
		return -1;
	}

	/// <summary> The curve (chunk) number of a control point. </summary>
	protected int GetChunkIndex(int controlPointIndex)
	{
		return controlPointIndex / 3;
	}

	/// <summary> Lowers the flat bottom to the curve's lowest point less the front's height; true when a flat bottom moved. </summary>
	protected bool UpdateHeight(int controlPointIndex)
	{
		float lowest = float.MaxValue;
		for (int i = controlPointIndex; i <= controlPointIndex + 3; i++)
		{
			lowest = Mathf.Min(lowest, controlPoints[i].y - front.height);
		}
		if (lowest >= flatBottomY)
		{
			return false;
		}
		flatBottomY = lowest;
		return front.flatBotttom;
	}

	protected void UpdateAllPreviewChunkmeshes()
	{
		foreach (Chunk chunk in chunks)
		{
			AssignMesh2Chunk(chunk.controlPointIndex, Createmesh(chunk.controlPointIndex), front.sahredMaterial);
		}
	}

	void UpdateBorders()
	{
		cacheLeftBorder = myCamera.transform.position.x - cameraWidth * 2;
		cacheRightBorder = myCamera.transform.position.x + cameraWidth * 2;
	}

	void ReleaseChunk(Chunk chunk)
	{
		chunks.Remove(chunk);
		onChunkReleased.Call(chunk.gameObject);
		ObjectPoolService.Instance.ReleaseChunkObject(chunk.gameObject);
	}

	void UpdateEdgeColliders()
	{
		if (edgeColliders.Count == 0)
		{
			return;
		}
		List<Vector2> points = new List<Vector2>();
		foreach (Chunk chunk in chunks)
		{
			for (int s = points.Count == 0 ? 0 : 1; s <= CurveSegments; s++)
			{
				points.Add(Bezier(chunk.controlPointIndex, (float)s / CurveSegments));
			}
		}
		foreach (EdgeCollider2D edge in edgeColliders)
		{
			edge.points = points.ToArray();
		}
	}

	Vector3 Bezier(int i, float t)
	{
		float u = 1f - t;
		return u * u * u * controlPoints[i] + 3f * u * u * t * controlPoints[i + 1] + 3f * u * t * t * controlPoints[i + 2] + t * t * t * controlPoints[i + 3];
	}
}
