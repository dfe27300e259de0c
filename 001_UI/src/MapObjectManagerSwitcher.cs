/*
 * Stands in front of a random and an editable map object manager. It forwards their hit callbacks
 * through its own four actions and reloads the editable layout when the terrain changes. Random
 * generation is allowed only once the editable layout has no buckets left to spawn. Update drives
 * the editable manager every frame until it has deleted past its last bucket.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapObjectManagerSwitcher : MonoBehaviour
{
    public Action<MO> onHitObstacle, onHitReserve, onGetItem, onGetTreasure;
    [SerializeField]
    private RandomMapObjectManager randomMapObjectManager;
    [SerializeField]
    public EditableMapObjectManager editableMapObjectManager;

    public void Switch(int terrainId)
    {
        // Both managers are cleared before loading, so objects and red docan positions from the
        // previous terrain are gone.
        randomMapObjectManager.Clear();
        editableMapObjectManager.Clear();
        editableMapObjectManager.LoadModel(terrainId);
    }

    public void GenerateRandomObjects(RandomMapObjectManager.Parameter parameter)
    {
        // Random objects are generated only when no edited bucket is waiting to spawn, which also
        // holds when no layout is loaded.
        if (!editableMapObjectManager.StillHasNotGeneratedEditPoint)
        {
            randomMapObjectManager.GenerateObjects(parameter);
        }
    }
    public void DeleteRandomObjects(GameObject chunkObj)
    {
        randomMapObjectManager.DeleteObjects(chunkObj);
    }

    /// <summary>
    /// しょーもない依存性なのでごめんなさい。
    /// </summary>
    public List<Vector3> GetRedDocanPositions()
    {
        // An empty list is reported as null. Otherwise the manager's own list is returned.
        return editableMapObjectManager.redDocanPositions.Count == 0 ? null : editableMapObjectManager.redDocanPositions;
    }

    public void Update()
    {
        if (editableMapObjectManager.objectModelsArray != null &&
            !editableMapObjectManager.HasDeletedEverything)
        {
            editableMapObjectManager.OnUpdate();
        }
    }

    private void Awake()
    {
        // pass on the calls to onHitObstacle, onHitReserve, onGetItem, onGetTreasure
        editableMapObjectManager.onGetItem = randomMapObjectManager.onGetItem = (mapobj) => onGetItem.Call(mapobj);
        // The lambdas read this class's fields when they are called, so handlers assigned to
        // onGetItem and the others after Awake are still reached.
        editableMapObjectManager.onHitObstacle = randomMapObjectManager.onHitObstacle = (mapobj) => onHitObstacle.Call(mapobj);
        editableMapObjectManager.onHitReserve = randomMapObjectManager.onHitReserve = (mapobj) => onHitReserve.Call(mapobj);
        editableMapObjectManager.onGetTreasure = randomMapObjectManager.onGetTreasure = (mapobj) => onGetTreasure.Call(mapobj);
    }

    private void OnDestroy()
    {
        // Unhooks the forwarding lambdas so the managers no longer call into this destroyed
        // object.
        randomMapObjectManager.onGetTreasure = randomMapObjectManager.onGetItem = null;
        randomMapObjectManager.onHitObstacle  = randomMapObjectManager.onHitReserve = null;

        editableMapObjectManager.onGetTreasure = editableMapObjectManager.onGetItem = null;
        editableMapObjectManager.onHitObstacle = editableMapObjectManager.onHitReserve = null;
    }
}
