/*
 * Spawns pooled missiles by eMissile key and sets their source, target, scale, homing mode and
 * timeout. Their hit and timeout callbacks go to static listeners, and the missile is then
 * returned to the pool. Shoot goes through the instance set in Awake; OnDestroy clears that
 * instance and both static callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MissileHandler : MonoBehaviour
{
	#region Static Fields
	private static MissileHandler instance;
    /// <summary>
    /// Static listeners invoked with the missile just before it is released to the pool.
    /// </summary>
    public static Action<EntityMissile> onHit;
    public static Action<EntityMissile> onTimedOut;
	#endregion
	
	#region Editor Fields
    [System.Serializable]
    private class Model
    {
        public eMissile mXX;
        public GameObject prefab;
    }

    public enum eMissile
    {
        none = 0,
        m01 = 1,
    }
	
	[SerializeField]
	private Model[] models = new Model[0];
    #endregion


    private GameObject myPrefab;
	private ObjectPoolService objectPoolService;
	private Dictionary<eMissile, GameObject> eMissile2Prefab = new Dictionary<eMissile, GameObject>();

    void Awake()
    {
        objectPoolService = SceneSingletonMonoBehaviour<ObjectPoolService>.Instance;
        // Builds the key-to-prefab map; two models with the same key make ToDictionary throw.
        eMissile2Prefab = models.Do((Model m) => {}).ToDictionary(
			                        model => model.mXX,
			                        model => model.prefab);
		instance = this;
    }

	void OnDestroy()
	{
        eMissile2Prefab = null;
		onTimedOut = null;
		onHit = null;
		instance = null;
	}

	public static EntityMissile Shoot(eMissile mXX,
                                      Vector3 direction,
                                      EntityCharacter srcEntitycharacter,
                                      EntityCharacter dstEntitycharacter,
                                      float multiplier)
	{
		return instance.intenralShoot(mXX, direction, srcEntitycharacter, dstEntitycharacter, multiplier);  
	}

	public static void Clear()
	{
		if (instance != null)
		{
			instance.internalClear();
		}
	}

	private EntityMissile intenralShoot(eMissile mXX,
                                        Vector2 direction2d,
                                        EntityCharacter srcEntitycharacter,
                                        EntityCharacter dstEntitycharacter,
                                        float multiplier)
	{
		// An unregistered key throws a UnityException instead of returning null.
		if (!eMissile2Prefab.TryGetValue(mXX, out myPrefab))
		{
			throw new UnityException(mXX + "not found");
		}

		// Spawned with false and activated only at the end, after its characters, callbacks,
		// homing and timeout are set.
		var missile = objectPoolService.ReSpawnGameObjectFromPrefab(myPrefab, false).GetComponent<EntityMissile>();
        missile.transform.SetParent(transform, false);
        missile.transform.localScale = Vector3.one * multiplier;

		missile.srcEntityCharacter = srcEntitycharacter;
        missile.dstEntityCharacter = dstEntitycharacter;

		missile.onHit = () => OnHit(missile);
		missile.onTimedOutOrDestinationOrSrcOut = () => OnTimedOutOrDestinationOrSrcOut(missile);

        GameSceneData gameSceneData = GameSceneData.Instance;
        // The last character in orderedCharacters counts as the top one; the list must be
        // non-empty or this index throws.
        EntityCharacter topCharacter = gameSceneData.orderedCharacters[gameSceneData.orderedCharacters.Count-1];
        bool srcIsTopCharacter = topCharacter == srcEntitycharacter;

        // Homing is turned off when the source has isBack set, has z above 0, or is the top
        // character. The fixed angle comes from the source's Rigidbody2D velocity with y negated,
        // or 0 when it has no Rigidbody2D. Example: velocity (1, 1) gives Atan2(-1, 1) = -45
        // degrees.
        if (srcEntitycharacter.isBack || srcEntitycharacter.transform.position.z > 0f || srcIsTopCharacter)
        {
            float angle = 0f;
            Rigidbody2D rb = srcEntitycharacter.transform.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                angle = Mathf.Atan2(-rb.velocity.y, rb.velocity.x) * Mathf.Rad2Deg;
            }
            (missile as Missile01).DisableHoming(angle);
        }
        else
        {
            (missile as Missile01).EnableHoming();
        }
        // Missiles from the top character time out after 4.25, half the 8.5 used for every other
        // source.
        if (srcIsTopCharacter)
        {
            (missile as Missile01).timeOut = 4.25;
        }
        else
        {
            (missile as Missile01).timeOut = 8.5;
        }

		missile.gameObject.SetActive(true);

		return missile;
	}

	private void internalClear()
	{
		foreach (var kvp in eMissile2Prefab)
		{
			objectPoolService.ReleaseGameObjects(kvp.Value);
		}
	}

	private void OnHit(EntityMissile missile)
	{
		// Copying the delegate first means a listener removed during the call cannot make it null
		// between the check and the call.
		Action<EntityMissile> temp = onHit;
		if (temp != null)
		{
			temp(missile);
		}
		objectPoolService.ReleaseGameObject(missile.gameObject);
	}

	private void OnTimedOutOrDestinationOrSrcOut(EntityMissile missile)
	{
		Action<EntityMissile> temp = onTimedOut;
		if (temp != null)
		{
			temp(missile);
		}
		objectPoolService.ReleaseGameObject(missile.gameObject);
	}
}
