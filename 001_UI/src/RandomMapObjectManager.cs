/*
 * Spawns pooled obstacle prefabs at random around a terrain chunk and remembers them per chunk so
 * they can be returned to the pool together. Awake builds a terrain-to-models table from the
 * inspector array. GenerateObjects rolls each model's probability and records the spawned objects
 * under the chunk they belong to. DeleteObjects, ReleaseMapObject and Clear hand objects back to
 * the ObjectPoolService and drop the bookkeeping, and generation and deletion both do nothing
 * while the component is inactive or disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 動的に生成される MO (エンティティ)。
/// </summary>
public class RandomMapObjectManager : EntityMapObjectManager {
    [Serializable]
    public class ObjectModels {
        public eTerrain terrain;
        /// <summary>
        /// One entry per prefab for this terrain; Awake drops the whole entry if this array is
        /// empty or any prefab in it is null.
        /// </summary>
        public ObjectModel[] obstableModels;
    }

    [Serializable]
    public class ObjectModel {
        public GameObject prefab;
        [Range(0f, 1f)]
        public float probability;
        public float offsety;
    }

    public struct Parameter {
        public eTerrain terrain;
        public Vector3 position;
        public GameObject chunkObject;
    }

    [SerializeField]
    private ObjectModels[] obstacleModelsArray = new ObjectModels[0];

    /// <summary>
    /// Built in Awake and holds at most one model array per terrain.
    /// </summary>
    private Dictionary<eTerrain, ObjectModel[]> terrain2ObjectModelsDictionary;
    /// <summary>
    /// Key is the chunk GameObject; the value holds every pooled object spawned for that chunk that
    /// has not been released yet.
    /// </summary>
    private readonly Dictionary<GameObject, List<GameObject>> chunk2GameObjectsDictionary = new Dictionary<GameObject, List<GameObject>>();
    private ObjectPoolService myObjectPoolService;
    /// <summary>
    /// Scratch field overwritten by TryGetValue on every GenerateObjects call, and left null when
    /// the terrain has no models.
    /// </summary>
    private ObjectModel[] myObjectModels = null;
    private Vector3 myPosition;

    public void Clear() {
        chunk2GameObjectsDictionary.Select(kvp => kvp.Value).Do(itemlist => {
            foreach (var item in itemlist) {
                myObjectPoolService.ReleaseGameObject(item);
            }
            itemlist.Clear();
        });
        chunk2GameObjectsDictionary.Clear();
    }

    public void GenerateObjects(Parameter parameter) {
        if (!isActiveAndEnabled) {
            return;
        }

        // Terrains with no valid models spawn nothing and record nothing.
        if (!terrain2ObjectModelsDictionary.TryGetValue(parameter.terrain, out myObjectModels)) {
            return;
        }

        var objectlist = new List<GameObject>();
        foreach (var obstableMO in myObjectModels) {
            if (UnityEngine.Random.value <= obstableMO.probability) {
                // Example: with a chunk position of (100, 2, 5) and offsety 1.5, x lands between
                // 100 and 110, y is 3.5, and z comes from this manager, so every obstacle shares
                // one depth.
                myPosition = parameter.position;
                myPosition.x = myPosition.x + UnityEngine.Random.Range(0f, 10f);
                myPosition.y += obstableMO.offsety;
                myPosition.z = transform.position.z;

                var obj = myObjectPoolService.ReSpawnGameObjectFromPrefab(obstableMO.prefab, true);
                obj.transform.SetParent(transform, false);
                obj.transform.position = myPosition;
                var mo = obj.GetComponent<MO>();
                // ReleaseMapObject uses this chunk reference to find the list the object must be
                // removed from.
                mo.belongingChunkObject = parameter.chunkObject;
                mo.onCollided = Collided;
                objectlist.Add(obj);
            }
        }
        // A chunk with no spawns gets no entry; Add throws if the same chunk already has one, so a
        // chunk's objects must be deleted before it is generated again.
        if (objectlist.Count > 0) {
            chunk2GameObjectsDictionary.Add(parameter.chunkObject, objectlist);
        }
    }

    /// <summary>
    /// マップチャンクに属する GameObject を削除する。
    /// </summary>
    /// <param name="chunkobj"></param>
    public void DeleteObjects(GameObject chunkobj) {
        if (!isActiveAndEnabled) {
            return;
        }

        List<GameObject> gameobjects = null;
        // Chunks without an entry are ignored.
        if (chunk2GameObjectsDictionary.TryGetValue(chunkobj, out gameobjects)) {
            foreach (var go in gameobjects) {
                myObjectPoolService.ReleaseGameObject(go);
            }
            gameobjects.Clear();
            chunk2GameObjectsDictionary.Remove(chunkobj);
        }
    }

    protected override void ReleaseMapObject(MO mapObject) {
        List<GameObject> objList = null;
        // If the chunk has no list, the object is not returned to the pool and only a warning is
        // logged.
        if (!chunk2GameObjectsDictionary.TryGetValue(mapObject.belongingChunkObject, out objList)) {
            Debug.LogWarning(mapObject.belongingChunkObject + " does not exist!");
            return;
        }
        // 破壊せずにプールに突っ込む。
        myObjectPoolService.ReleaseGameObject(mapObject.gameObject);

        // リストからも消す。
        objList.Remove(mapObject.gameObject);
    }

    private void Awake() {
        myObjectPoolService = SceneSingletonMonoBehaviour<ObjectPoolService>.Instance;

        // データセット。
        terrain2ObjectModelsDictionary = obstacleModelsArray
            .Where(m => m.terrain != eTerrain.none && m.obstableModels.Length != 0 && m.obstableModels.Count(m2 => m2.prefab == null) == 0)
            .ToDictionary(m => m.terrain, m => m.obstableModels)
        ;
    }

    private void OnDestroy() {
        // Returns every tracked object to the pool before the model table is emptied.
        Clear();
        terrain2ObjectModelsDictionary.SafeClear();
    }
}
