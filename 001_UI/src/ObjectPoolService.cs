/*
 * Pools GameObjects per prefab, keyed by the prefab's instance ID, and keeps a separate pool of
 * generated mesh chunks under the fixed MOGUMOGU_KEY in the same dictionary.
 * ReSpawnGameObjectFromPrefab hands out a pooled object or instantiates a new one, and
 * ReleaseGameObject returns it by deactivating it and parenting it under this service. Prefab
 * pools treat an object as free when its parent is this transform, while the chunk pool treats one
 * as free when it is inactive in the hierarchy. Objects stay in their lists until OnDestroy
 * releases them all and empties the dictionary.
 */
using System.Linq;
using UnityEngine;

public sealed class ObjectPoolService : SceneSingletonMonoBehaviour<ObjectPoolService>
{
	const int MOGUMOGU_KEY = 1234567;

	public static bool isLog = false;

	/// <summary>
	/// オブジェクトプールのディクショナリ
	/// </summary>
	readonly System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GameObject>> PooledDicitnary = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GameObject>>();

	private ObjectPoolService()
	{
	}

	/// <summary>
	/// ゲームオブジェクトをPrefabから取得する。
	/// </summary>
	/// <param name="prefab"></param>
	/// <param name="isSetActive"></param>
	/// <returns></returns>
	public GameObject ReSpawnGameObjectFromPrefab(GameObject prefab, bool isSetActive = true)
	{
		//プールされているゲームオブジェクトは再利用する。
		int keyId = prefab.GetInstanceID();
		System.Collections.Generic.List<GameObject> currentList = null;
		GameObject poolObject = null;
		// The first request for a prefab creates its empty list, so later calls and
		// ReleaseGameObjects(prefab) find it.
		if (!PooledDicitnary.TryGetValue(keyId, out currentList))
		{
			PooledDicitnary.Add(keyId, new System.Collections.Generic.List<GameObject>());
			currentList = PooledDicitnary[keyId];
		}

		//ゲームオブジェクトの移し変えと有効化などを行う。
		int maxCount = currentList.Count;
		for (int listIndex = 0; listIndex < maxCount; listIndex++)
		{
			poolObject = currentList[listIndex];
			// Being parented under the pool is the only sign that an object is free. A handed-out
			// object is unparented, so one that a caller has reparented elsewhere is not picked
			// here until it is released.
			if (poolObject.transform.parent == this.transform)
			{
				//pop
				poolObject.transform.SetParent(null, false);
				poolObject.SetActive(isSetActive);
				poolObject.transform.Reset();
				//push
				currentList.Remove(poolObject);
				currentList.Add(poolObject);
				//return
				return poolObject;
			}
		}

		//プールされているゲームオブジェクトがなければプールにインスタンスを押し込める。

		prefab.SetActive(false);

		//新しくインスタンスをプールに押し込む。
		poolObject = Instantiate(prefab, Vector3.zero, Quaternion.identity);
		// The prefab was deactivated before Instantiate, so the clone starts inactive and becomes
		// active here only if isSetActive is true. The prefab itself stays inactive.
		poolObject.SetActive(isSetActive);
		poolObject.transform.Reset();

		if (isLog)
		{
			Debug.LogWarning($"instantiated in object pool {poolObject.name}");
		}

		// New instances join the list already in use and become free only after ReleaseGameObject
		// reparents them.
		currentList.Add(poolObject);
		return poolObject;
	}

	/// <summary>
	/// ゲームオブジェクトを解放する
	/// </summary>
	public void ReleaseGameObject(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		// Deactivation happens even when the reparenting below is skipped, so a released object is
		// always inactive.
		go.SetActive(false);

		//親オブジェクトが破壊されている場合は親オブジェクトを変更しない。
		if (instance != null)
		{
			go.transform.SetParent(this.transform, false);
		}
	}

	/// <summary>
	/// Returns every object made from this prefab to the pool, including ones still in use. For a
	/// prefab that has never been spawned, it does nothing.
	/// </summary>
	public void ReleaseGameObjects(GameObject prefab)
	{
		int keyId = prefab.GetInstanceID();
		System.Collections.Generic.List<GameObject> currentList = null;
		if (!PooledDicitnary.TryGetValue(keyId, out currentList))
		{
			return;
		}

		int maxCount = currentList.Count;
		for (int listIndex = 0; listIndex < maxCount; listIndex++)
		{
			ReleaseGameObject(currentList[listIndex]);
		}
	}

	/// <summary>
	/// Passes each object from every list, including chunks, to ReleaseGameObject.
	/// </summary>
	public void ReleaseGameObjects()
	{
		PooledDicitnary.Values

			.SelectMany(list => list)
			.Do(go =>
			{
				ReleaseGameObject(go);
			});
	}

	/// <summary>
	/// Counts by activeInHierarchy, so an active object under an inactive parent counts as
	/// inactive.
	/// </summary>
	public void DebugLogTotalCount()
	{
		var sum = PooledDicitnary.Values.Sum(list => list.Count);

		var active = PooledDicitnary.Values.SelectMany(list => list).Where((go) => go.activeInHierarchy);
		var inactive = PooledDicitnary.Values.SelectMany(list => list).Where((go) => go.activeInHierarchy == false);

		Debug.Log($"active:{active.Count()}, inactive:{inactive.Count()}, sum:{sum}");
	}

	public override string ToString()
	{
		var sum = PooledDicitnary.Values.Sum(list => list.Count);
		var active = PooledDicitnary.Values.SelectMany(list => list).Where((go) => go.activeInHierarchy);
		var inactive = PooledDicitnary.Values.SelectMany(list => list).Where((go) => go.activeInHierarchy == false);

		return $"active:{active.Count()}, inactive:{inactive.Count()}, sum:{sum}";
	}

	void Awake()
	{
	}

	/// <summary>
	/// Objects are released before the lists are cleared. Afterward the service tracks nothing.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		ReleaseGameObjects();
		PooledDicitnary.Values.Do(list =>
		{
			list.Clear();
		});
		PooledDicitnary.Clear();
	}

	/// <summary>
	/// Chunks share the dictionary under MOGUMOGU_KEY and follow their own free rule instead of the
	/// parent check used for prefabs.
	/// </summary>
	public GameObject ReSpawnChunkObject()
	{
		int keyId = MOGUMOGU_KEY;
		System.Collections.Generic.List<GameObject> currentList = null;
		if (!PooledDicitnary.TryGetValue(keyId, out currentList))
		{
			PooledDicitnary.Add(keyId, new System.Collections.Generic.List<GameObject>());
		}

		currentList = PooledDicitnary[keyId];

		int maxCount = currentList.Count;
		GameObject poolObject = null;
		for (int listIndex = 0; listIndex < maxCount; listIndex++)
		{
			poolObject = currentList[listIndex];
			// A chunk is free when inactive. On reuse, its parent is cleared through the parent
			// property, which keeps its world position, and its transform is not reset.
			if (poolObject.activeInHierarchy == false)
			{
				//アクティブじゃないゲームオブジェクトを発見したので取得。
				poolObject.transform.parent = null;
				poolObject.SetActive(true);
				return poolObject;
			}
		}

		//使用できるゲームオブジェクトがなければチャンクゲームオブジェクトを作る。

		GameObject chunkObject = new GameObject();
		// A new chunk is a root named Chunk with one child named Mesh that holds a MeshFilter, a
		// MeshRenderer and a MeshCollider. ReleaseChunkObject finds the child by that name.
		chunkObject.name = "Chunk";
		chunkObject.transform.localPosition = Vector3.zero;
		GameObject meshObject = new GameObject();
		meshObject.name = "Mesh";
		meshObject.transform.SetParent(chunkObject.transform, false);

		meshObject.AddComponent<MeshFilter>();
		var mr = meshObject.AddComponent<MeshRenderer>();
		mr.receiveShadows = false;
		mr.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
		mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		meshObject.AddComponent<MeshCollider>();

		// The chunk is added to the list while active, so it counts as in use until it is
		// released.
		currentList.Add(chunkObject);

		return chunkObject;
	}

	/// <summary>
	/// Requires the child named Mesh. It destroys the shared mesh asset and clears the filter,
	/// material and collider references before returning the chunk to the pool.
	/// </summary>
	public void ReleaseChunkObject(GameObject chunkObject)
	{
		var mesh = chunkObject.transform.Find("Mesh");

		//メッシュを解放
		Destroy(mesh.GetComponent<MeshFilter>().sharedMesh);
		mesh.GetComponent<MeshFilter>().sharedMesh = null;
		mesh.GetComponent<MeshRenderer>().sharedMaterial = null;
		mesh.GetComponent<MeshCollider>().sharedMesh = null;

		//チャンクオブジェクトをプールに返す。
		ReleaseGameObject(chunkObject);
	}

	/// <summary>
	/// Creates the chunk list if it is missing, logs its size, then releases every chunk, whether
	/// in use or not.
	/// </summary>
	public void ReleaseChunkObjects()
	{
		System.Collections.Generic.List<GameObject> currentList = null;
		if (!PooledDicitnary.TryGetValue(MOGUMOGU_KEY, out currentList))
		{
			PooledDicitnary.Add(MOGUMOGU_KEY, new System.Collections.Generic.List<GameObject>());
		}

		currentList = PooledDicitnary[MOGUMOGU_KEY];

		Debug.Log($"PooledDicitnary[MOGUMOGU_KEY].Count = {currentList.Count}");
		foreach (var chunk in currentList)
		{
			ReleaseChunkObject(chunk);
		}
	}
}
