/*
 * Spawns pooled effects by eFx key, either at a fixed point or attached to a Transform, and tracks
 * every spawned Effects so it can be stopped or recycled. Static calls go through the instance
 * assigned in Start, so before Start and after OnDestroy they return null or do nothing. Each
 * LateUpdate releases effects that are no longer alive and moves attached ones to their target's x
 * and y at the handler's z. For each Transform, a list of eFx filled by CreateIfNotCreated blocks
 * a repeat of the same effect on that target until the effect is stopped or expires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class FxHandler : UnityEngine.MonoBehaviour
{
    [System.Serializable]
    private class Model
    {
        public eFx fxEnum;
        public GameObject prefab;
    }

    #region Editor Fields
    [SerializeField]
    private Model[] models;
    #endregion

    private static FxHandler instance;
    private ObjectPoolService objectPoolService;
    private readonly List<Effects> effectsList = new List<Effects>();
    /// <summary>
    /// For each target Transform, the eFx values created through CreateIfNotCreated that are still
    /// counted as active.
    /// </summary>
    private readonly Dictionary<Transform, List<eFx>> duplicatePreventTrans2eFxs = new Dictionary<Transform, List<eFx>>();
    /// <summary>
    /// Shared out-parameter for dictionary lookups in the duplicate helpers; it holds whichever
    /// list was fetched last.
    /// </summary>
    private List<eFx> myFxEnums;
    private Vector3 cachePosition;
    private Effects cacheEffects;
    private Dictionary<eFx, GameObject> enum2PrefabDictionary = new Dictionary<eFx, GameObject>();

    public static GameObject Create(eFx fxEnum, Transform on, float scale = 1f)
    {
        if (instance == null || on == null)
        {
            return null;
        }
        return instance.insternalCreate(fxEnum, on, scale);
    }

    public static GameObject Create(eFx fxEnum, Vector3 position, float scale = 1f)
    {
        if (instance == null)
        {
            return null;
        }
        return instance.internalCreate(fxEnum, position, scale);
    }

    /// <summary>
    /// Returns null without spawning when the same eFx is already recorded for this Transform; the
    /// record is added before the spawn.
    /// </summary>
    public static GameObject CreateIfNotCreated(eFx fxEnum, Transform on, float scale = 1f)
    {
        if (instance == null || on == null)
        {
            return null;
        }
        if (instance.AlreadyDuplicateList(fxEnum, on))
        {
            return null;
        }
        instance.AddDuplicateList(on, fxEnum);
        return instance.insternalCreate(fxEnum, on, scale);
    }

    public static void Clear()
    {
        if (instance != null)
        {
            instance.internalClear();
        }
    }

    public static void Stop(eFx fxEnum, Transform on)
    {
        if (instance != null && on != null)
        {
            instance.internalStop(fxEnum, on);
        }
    }
    
    public static void Stop(Transform on)
    {
        if (instance != null && on != null)
        {
            instance.internalStop(on);
        }
    }

    /// <summary>
    /// Releases every tracked effect whose parent is the given Transform, then drops that
    /// Transform's whole duplicate record. ToArray snapshots the matches so the removals do not
    /// disturb the query.
    /// </summary>
    void internalStop(Transform on)
    {
        if (effectsList == null)
        {
            return;
        }

        var list = effectsList.Where(ps => ps != null && ps.transform.parent == on).ToArray();
        foreach (var ps in list)
        {
            objectPoolService.ReleaseGameObject(ps.gameObject);
            effectsList.Remove(ps);
        }
        RemoveDuplicateList(on);

    }

    /// <summary>
    /// Stops only the first tracked match for this eFx and Transform, and removes just that eFx
    /// from the duplicate record.
    /// </summary>
    void internalStop(eFx fxEnum, Transform on)
    {
        if (effectsList == null)
        {
            return;
        }

        var list = effectsList.Find(ps => ps != null && ps.transform.parent == on && ps.fxEnum == fxEnum);
        if (list == null)
        {
            return;
        }

        effectsList.Remove(list);
        objectPoolService.ReleaseGameObject(list.gameObject);
        RemoveDuplicateList(fxEnum, on);
    }

    /// <summary>
    /// Position-based effects are parented to the handler and get no virtualParent, so LateUpdate
    /// never moves them.
    /// </summary>
    GameObject internalCreate(eFx fxEnum, Vector3 position, float scale)
    {
        GameObject tmp = null;
        if (!enum2PrefabDictionary.TryGetValue(fxEnum, out tmp))
        {
            return null;
        }
        GameObject obj = objectPoolService.ReSpawnGameObjectFromPrefab(tmp, true);
        Effects newObj = obj.GetComponent<Effects>();

        newObj.transform.parent = transform;
        Set2DPosition(ref newObj, position);
        newObj.transform.localScale = Vector3.one * scale;
        newObj.virtualParent = null;
        newObj.fxEnum = fxEnum;
        effectsList.Add(newObj);

        return newObj.gameObject;
    }

    /// <summary>
    /// Transform-based effects are parented to the target and also store it as virtualParent, which
    /// LateUpdate uses to keep them at the target's x and y.
    /// </summary>
    GameObject insternalCreate(eFx fxEnum, Transform on, float scale)
    {
        GameObject tmp = null;
        if (!enum2PrefabDictionary.TryGetValue(fxEnum, out tmp))
        {
            return null;
        }

        GameObject obj = objectPoolService.ReSpawnGameObjectFromPrefab(tmp, true);
        Effects newObj = obj.GetComponent<Effects>();

        newObj.transform.SetParent(on);
        Set2DPosition(ref newObj, on.position);
        newObj.transform.localScale = Vector3.one * scale;
        newObj.virtualParent = on;
        newObj.fxEnum = fxEnum;

        effectsList.Add(newObj);

        return newObj.gameObject;
    }
    
    /// <summary>
    /// Asks the pool to release objects for every registered prefab, then forgets all tracked
    /// effects and duplicate records.
    /// </summary>
    void internalClear()
    {
        foreach (GameObject value in enum2PrefabDictionary.Values)
        {
            objectPoolService.ReleaseGameObjects(value);
        }
        effectsList.Clear();
        ClearDuplicateList();
    }

    /// <summary>
    /// Copies only x and y from the parent position; z comes from the handler, so every effect sits
    /// on the handler's depth plane, and rotation is reset to identity. Example: a target at (3, 4,
    /// 9) under a handler at z -2 puts the effect at (3, 4, -2).
    /// </summary>
    void Set2DPosition(ref Effects effects, Vector3 parentPosition)
    {
        cachePosition.x = parentPosition.x;
        cachePosition.y = parentPosition.y;
        cachePosition.z = transform.position.z;
        effects.transform.position = cachePosition;
        effects.transform.rotation = Quaternion.identity;
    }

    private bool AlreadyDuplicateList(eFx fxEnum, Transform on)
    {
        if (!duplicatePreventTrans2eFxs.TryGetValue(on, out myFxEnums))
        {
            return false;
        }
        return myFxEnums.Contains(fxEnum);
    }

    private void AddDuplicateList(Transform on, eFx fxEnum)
    {
        if (!duplicatePreventTrans2eFxs.TryGetValue(on, out myFxEnums))
        {
            duplicatePreventTrans2eFxs.Add(on, new List<eFx>());
            duplicatePreventTrans2eFxs[on].Add(fxEnum);
        }
        else
        {
            if (myFxEnums.Contains(fxEnum))
            {
                Debug.LogWarning("Should not com here!");
            }
            myFxEnums.Add(fxEnum);
        }
    }

    private void RemoveDuplicateList(Transform on)
    {
        if (duplicatePreventTrans2eFxs.ContainsKey(on))
        {
            duplicatePreventTrans2eFxs[on].Clear();
            duplicatePreventTrans2eFxs.Remove(on);
        }
    }

    private void RemoveDuplicateList(eFx fxEnum, Transform on)
    {
        if (on != null && duplicatePreventTrans2eFxs.ContainsKey(on))
        {
            duplicatePreventTrans2eFxs[on].Remove(fxEnum);
        }
    }

    private void ClearDuplicateList()
    {
        duplicatePreventTrans2eFxs.Do(kvp => kvp.Value.Clear());
        duplicatePreventTrans2eFxs.Clear();
    }

    void Awake()
    {
        // Entries with eFx.none or a missing prefab are skipped; two entries with the same eFx
        // make ToDictionary throw.
        enum2PrefabDictionary = models.Where(model=>model.fxEnum != eFx.none && model.prefab != null).ToDictionary(
            model => model.fxEnum, 
            model => model.prefab);

        objectPoolService = SceneSingletonMonoBehaviour<ObjectPoolService>.Instance;
    }

    void Start()
    {
        instance = this;
    }

    void LateUpdate()
    {
        int num = effectsList.Count;
        // Walks the list from the end so RemoveAt does not shift entries that are still to be
        // visited; with 3 entries it visits indexes 2, 1, then 0.
        while (--num >= 0)
        {
            cacheEffects = effectsList[num];
            if (cacheEffects != null && !cacheEffects.isAlive())
            {
                // Clears the duplicate record for this effect so CreateIfNotCreated can spawn it
                // again on the same target.
                RemoveDuplicateList(cacheEffects.fxEnum, cacheEffects.virtualParent);
                objectPoolService.ReleaseGameObject(cacheEffects.gameObject);
                effectsList.RemoveAt(num);
            }
            else if (cacheEffects.virtualParent != null)
            {
                Set2DPosition(ref cacheEffects, cacheEffects.virtualParent.position);
            }
        }
    }

    void OnDestroy()
    {
        internalClear();
        enum2PrefabDictionary.Clear();
        instance = null;
    }
}
