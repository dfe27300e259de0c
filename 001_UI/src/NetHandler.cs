/*
 * Spawns pooled nets in two modes. UseNet places a scaled gameplay net at a point; it catches
 * characters and is recycled after a timer or a hit. PlaceNetAsFx makes a visual net that follows
 * a Transform each frame until UnPlaceNetAsFx. Both modes keep their subscription in
 * net.disposable so ResetNet can stop it before pooling.
 */
using UnityEngine;
using UniRx;
using System;

public class NetHandler : PelnoTia.MonoBehaviour
{
	#region Editor Fields
	[SerializeField]
	private GameObject prefabNet;
	#endregion

	private static NetHandler instance;
	private ObjectPoolService objectPoolService;

	/// <summary>
	/// Throws when no handler exists, while the PlaceNetAsFx and UnPlaceNetAsFx calls just return
	/// null or do nothing.
	/// </summary>
	public static Net UseNet(EntityCharacter srcEntityCharacter, Vector3 position, float multiplier)
	{
		if (instance == null)
		{
			throw new UnityException("instance == null");
		}
        return instance.internalUseNet(srcEntityCharacter, position, multiplier);
	}

	public static Net PlaceNetAsFx(Transform on)
	{
		if (instance != null)
		{
			return instance.internalPlaceNet(on);
		}
		return null;
	}

	public static void UnPlaceNetAsFx(Net net)
	{
		if (instance != null)
		{
			instance.internalUnPlaceNet(net);
		}
	}

	private Net internalPlaceNet(Transform on)
	{
		var net = objectPoolService.ReSpawnGameObjectFromPrefab(prefabNet, true).GetComponent<Net>();

		net.disposable = Observable.EveryUpdate()
			.Subscribe(_ =>
				{
					if (net != null && on != null)
					{
						net.transform.position = on.position;
					}
				});

		return net;
	}

	private void internalUnPlaceNet(Net net)
	{
		if (net != null)
		{
			ResetNet(net);
		}
	}

    private Net internalUseNet(EntityCharacter srcEntityCharacter, Vector3 position, float multiplier)
	{
		var net = objectPoolService.ReSpawnGameObjectFromPrefab(prefabNet, true).GetComponent<Net>();
        net.srcEntityCharacter = srcEntityCharacter;
		net.transform.parent = transform;
        net.transform.localScale = Vector3.one * multiplier;
        // Only x and y come from the caller; z is fixed at -5.
        net.transform.position = new Vector3(position.x, position.y, -5f);

        net.disposable = Observable.Timer(TimeSpan.FromSeconds(MySetting.NetTimePlacedOnTerrain))
			.Subscribe(_ => ResetNet(net));

		net.onHit = (Collider2D c) =>
			{
				FilterOnHit(net, c);
			};

		return net;
	}

	/// <summary>
	/// Disposing the subscription and clearing onHit before release stops a pooled net from being
	/// moved or reset again by its previous use.
	/// </summary>
	private void ResetNet(Net net)
	{
		net.disposable.SafeDispose();
		net.onHit = null;
		objectPoolService.ReleaseGameObject(net.gameObject);
	}

	public static Action<Net, EntityCharacter> onHitCharacter;
    /// <summary>
    /// Hits on the net's own source are ignored by comparing the collider's parent with the
    /// source's modelCenterTransform. A character tag sends the EntityCharacter found on the
    /// collider's grandparent to onHitCharacter and then recycles the net.
    /// </summary>
    private void FilterOnHit(Net net, Collider2D collider2d)
	{
        if (net.srcEntityCharacter.modelCenterTransform.Equals(collider2d.transform.parent))
		{
            return;
		}

        if (collider2d.gameObject.tag == "NetworkPlayer" ||
            collider2d.gameObject.tag == "NPC" ||
            collider2d.gameObject.tag == "Player")
		{
            onHitCharacter.Call(net, collider2d.transform.parent.parent.gameObject.GetComponent<EntityCharacter>());
			ResetNet(net);
        }
        if (collider2d.gameObject.tag == "Missile")
        {
            Debug.Log("missile hit");
        }
	}

	void Awake()
	{
		objectPoolService = SceneSingletonMonoBehaviour<ObjectPoolService>.Instance;
		instance = this;
	}

	void OnDestroy()
	{
		objectPoolService.ReleaseGameObjects(prefabNet);
		instance = null;
	}
}
