/*
 * Loads a terrain's placed map objects from JSON, sorts them into 50-unit buckets along x, and
 * streams each bucket in and out of the scene through the object pool as the main camera moves.
 * LoadModel fills objectModelsArray. DeployFirstObjects and then OnUpdate spawn a bucket once the
 * camera nears it and release buckets that have fallen behind. Spawned MO components are tracked
 * per bucket in index2GameObjects, and a collision goes through the base class's Collided, which
 * calls ReleaseMapObject to return one object to the pool. LoadModel only adds to
 * redDocanPositions, so Clear, which resets that list, both progress indices and every tracked
 * object, has to run before another terrain is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class EditableMapObjectManager : EntityMapObjectManager
{
    /// <summary>
    /// Width in world units of one bucket: an object at x 120 falls in bucket 120 / 50 = 2.
    /// </summary>
    private const int MeterInUnit = 50;

    [Serializable]
    class ForMapObjectEnum2PrefabNameModel
    {
        public eMapObject mapObjectEnum;
        public string prefabName;
    }
    /// <summary>
    /// Filled in the inspector. Awake turns it into mapObjectEnum2Prefabs, dropping entries whose
    /// enum is none or whose prefab name is empty.
    /// </summary>
    [SerializeField]
    ForMapObjectEnum2PrefabNameModel[] forMapObjectEnum2PrefabNameModels = null;
    
    /// <summary>
    /// One list per bucket, indexed by floor(x) / 50, and a slot stays null when no model falls in
    /// it. A null array means nothing is loaded, and CreateObjects and DeleteObjects then return at
    /// once.
    /// </summary>
    public List<MapObjectModel.ObjectModel>[] objectModelsArray;
    /// <summary>
    /// Positions of every obstacle_two model gathered by LoadModel, handed out through
    /// MapObjectManagerSwitcher.GetRedDocanPositions.
    /// </summary>
    public readonly List<Vector3> redDocanPositions = new List<Vector3>();
    /// <summary>
    /// A key exists only from CreateObjects until DeleteObjects or Clear, so its presence is what
    /// stops a bucket from being spawned twice.
    /// </summary>
    private readonly Dictionary<int, List<MO>> index2GameObjects = new Dictionary<int, List<MO>>();
    private Dictionary<eMapObject, GameObject> mapObjectEnum2Prefabs;

    private ObjectPoolService myObjectPoolService;
    private Camera myMainCam;
    /// <summary>
    /// Highest bucket index already passed to CreateObjects, or -1 before any spawn.
    /// </summary>
    private int lastRenderedObjectModelIndex = -1;
    /// <summary>
    /// Highest bucket index already passed to DeleteObjects, or -1 before any deletion.
    /// </summary>
    private int lastDeletedObjectModelIndex = -1;

    /// <summary>
    /// Bonus items spawned so far. Clear calls ClearSubItems on each before emptying the list.
    /// </summary>
    private readonly List<MOBonusItem> bugFixBonusItems = new List<MOBonusItem>();

    /// <summary>
    /// False once an index at or past the last bucket has been recorded, and also false when
    /// nothing is loaded. The switcher allows random generation only while this is false.
    /// </summary>
    public bool StillHasNotGeneratedEditPoint 
    { get { return objectModelsArray != null && lastRenderedObjectModelIndex < objectModelsArray.Length; } }
    /// <summary>
    /// Turns true once DeleteObjects has recorded an index at or past the last bucket. After that
    /// the switcher stops calling OnUpdate.
    /// </summary>
    public bool HasDeletedEverything
    { get { return objectModelsArray != null && lastDeletedObjectModelIndex >= objectModelsArray.Length; } }

    public void LoadModel(int terrainid)
    {
        // Terrain id 101 loads nothing, which leaves objectModelsArray null so the other methods
        // stay idle.
        if (terrainid == 101) return;

        string p = string.Format("Json/MapObjectData{0:0000}.json", terrainid);
        MapObjectModel mapObjectModels = JsonUtilityWrapper.LoadFromJson<MapObjectModel>(p);
        // A result equal to the type's default is treated as a failed load, and no buckets are
        // built.
        if (mapObjectModels.Equals(default(MapObjectModel))) return;

        // ロードされたオブジェクトモデルを、要素数の決まった配列にセットする
        objectModelsArray = new List<MapObjectModel.ObjectModel>[Mathf.FloorToInt(mapObjectModels.farPosition.x) / MeterInUnit + 1];
        // The array above is sized from farPosition.x: a far x of 730 gives 730 / 50 + 1 = 15
        // buckets, numbered 0 to 14.
        foreach (var objectModel in mapObjectModels.objectModels)
        {
            int arrayIndex = Mathf.FloorToInt(objectModel.position.x) / MeterInUnit;
            // C# integer division truncates toward zero, so x = -10 still lands in bucket 0. Only
            // x of -50 or less gives a negative index and is skipped.
            if (arrayIndex < 0) continue;

            if (objectModelsArray[arrayIndex] == null)
                objectModelsArray[arrayIndex] = new List<MapObjectModel.ObjectModel>();

            objectModelsArray[arrayIndex].Add(objectModel);

            // reddocan positionを保存
            if (objectModel.mapObjectEnum == eMapObject.obstacle_two)
                redDocanPositions.Add(objectModel.position);
        }
    }

    public void DeployFirstObjects()
    {
        // Adding 50 before the division puts the index one bucket ahead of the camera. Camera x
        // 120 gives 170 / 50 = 3, so bucket 2 is spawned here and OnUpdate spawns bucket 3 on its
        // first call.
        int arrayIndex = Mathf.FloorToInt(myMainCam.transform.position.x + MeterInUnit) / MeterInUnit;
        CreateObjects(arrayIndex - 1);
        lastRenderedObjectModelIndex = arrayIndex - 1;
    }

    public void Clear()
    {
        // Each bucket list is emptied and then the array is dropped, so the null checks in
        // CreateObjects and DeleteObjects return early until the next LoadModel.
        if (objectModelsArray != null)
            foreach (var o in objectModelsArray)
                if (o != null)
                    o.Clear();
        objectModelsArray = null;

        // Through the Do extension, every tracked object goes back to the pool and each bucket
        // list is emptied before the dictionary itself is cleared.
        index2GameObjects.Select(kvp => kvp.Value).Do(golist =>
        {
            foreach (var go in golist)
                myObjectPoolService.ReleaseGameObject(go.gameObject); 
            golist.Clear();
        });
        index2GameObjects.Clear();
        // Both indices go back to -1, so the two progress properties start fresh for the next
        // load.
        lastRenderedObjectModelIndex = lastDeletedObjectModelIndex = -1;

        // bug fix
        foreach (var bonus in bugFixBonusItems) bonus.ClearSubItems();
        bugFixBonusItems.Clear();
        redDocanPositions.Clear();
    }

    /// <summary>
    /// indexのエディットポイントからの配置オブジェクトを生成する
    /// </summary>
    private void CreateObjects(int index)
    {
        if (objectModelsArray == null) return;

        // indexが、終点を超えていないかのチェック
        if (index >= objectModelsArray.Length)
        {
            // Past the last bucket nothing is spawned. Recording the index here is what turns
            // StillHasNotGeneratedEditPoint false.
            Debug.Log("not CreateMapObject(" + index + ")");
            lastRenderedObjectModelIndex = index;
            return;
        }

        // エディットポイントの一つのレベル分のオブジェクト群
        List<MapObjectModel.ObjectModel> models = objectModelsArray[index];

        // A bucket that already has a key is left as it is, so a repeated call for the same index
        // spawns nothing.
        if (index2GameObjects.ContainsKey(index))
        {
            Debug.LogWarning(index + " is already contained");
            return;
        }
        // The key is added even when the bucket has no models, so DeleteObjects later finds and
        // removes it.
        index2GameObjects.Add(index, new List<MO>());

        // プールから入ったりオブジェクトを生成する
        if (models != null)
        {
            GameObject go = null;
            foreach (var model in models)
            {
                // An enum with no mapping, or one mapped to a null prefab, is logged and skipped,
                // and the rest of the bucket still spawns.
                if (!mapObjectEnum2Prefabs.TryGetValue(model.mapObjectEnum, out go))
                {
                    Debug.LogError(model.mapObjectEnum + " does not exist!");
                    continue;
                }

                if (go == null)
                {
                    Debug.LogError(model.mapObjectEnum + "'s preafb does not exist!");
                    continue;
                }

                // The pooled instance is parented without keeping its world pose. The model's
                // world position, z rotation and scalex are then applied, with scalex used on all
                // three axes.
                go = myObjectPoolService.ReSpawnGameObjectFromPrefab(go);
                go.transform.SetParent(transform, false);

                go.transform.position = model.position;
                go.transform.SetEulerZ(model.eulerz);
                go.transform.localScale = Vector3.one * model.scalex;

                MO mo = go.GetComponent<MO>();
                // Collided and belongingIndex let the base class route a hit back to
                // ReleaseMapObject, which finds the bucket by belongingIndex. isReleasing is reset
                // so a reused instance can blink again on its next hit.
                mo.onCollided = Collided;
                mo.belongingIndex = index;
                mo.isReleasing = false;

                index2GameObjects[index].Add(mo);

                // はちまーけっとみたいな動作をするボーナス項目はデバック時に見えなくなるのでその対策
                if (model.mapObjectEnum.GetCategory() == eMapObject.bonus)
                {
                    bugFixBonusItems.Add((MOBonusItem)mo);
                }
            }

        }
    }

    /// <summary>
    /// indexからの距離が0以下（画面外に出る）とき利用
    /// enabled = falseさせ、再利用のためにQueueに入れておく
    /// </summary>
    private void DeleteObjects(int index)
    {
        if (objectModelsArray == null) return;

        if (index >= objectModelsArray.Length)
        {
            Debug.Log("not DeleteMapObject(" + index + ")");
            lastDeletedObjectModelIndex = index;
            return;
        }

        List<MO> golist = null;
        // With no key, either the bucket was never spawned because the camera skipped past it, or
        // it is already gone. Only the index is recorded.
        if (!index2GameObjects.TryGetValue(index, out golist))
        {
            lastDeletedObjectModelIndex = index;
            return;
        }

        foreach (var go in golist)
            myObjectPoolService.ReleaseGameObject(go.gameObject);

        // キーはリストが空の状態でしか削除しない
        index2GameObjects[index].Clear();
        index2GameObjects.Remove(index);
    }

    protected override void ReleaseMapObject(MO mapObject)
    {
        List<MO> golist = null;
        // The bucket is gone once DeleteObjects has released its objects, so an object whose blink
        // ends after that is not released a second time.
        if(!index2GameObjects.TryGetValue(mapObject.belongingIndex, out golist))
        {
            return;
        }

        // プールに戻す
        myObjectPoolService.ReleaseGameObject(mapObject.gameObject);
        // Taking it out of the bucket list keeps DeleteObjects and Clear from releasing it again.
        golist.Remove(mapObject);
    }

    private void Awake()
    {
        myObjectPoolService = SceneSingletonMonoBehaviour<ObjectPoolService>.Instance;
        // Camera.main is cached once, so DeployFirstObjects and OnUpdate follow whichever camera
        // was main at Awake.
        myMainCam = Camera.main;

        // ToDictionary throws if a kept enum appears twice. A loaded prefab that comes back null
        // stays in the dictionary as a null value, which CreateObjects logs and skips.
        mapObjectEnum2Prefabs = forMapObjectEnum2PrefabNameModels
            .Where(m => m.mapObjectEnum != eMapObject.none)
            .Where(m => !string.IsNullOrEmpty(m.prefabName))
            .ToDictionary(m => m.mapObjectEnum, m => ResourcesWrapper.Load<GameObject>("Prefabs/MapObjects/" + m.prefabName));
    }

    public void OnUpdate()
    {
        // Camera x 260 gives 310 / 50 = 6, so bucket 6 is spawned once 6 exceeds the last rendered
        // index.
        int arrayIndex = Mathf.FloorToInt(myMainCam.transform.position.x + MeterInUnit) / MeterInUnit;

        if (arrayIndex > lastRenderedObjectModelIndex)
        {
            CreateObjects(arrayIndex);
            lastRenderedObjectModelIndex = arrayIndex;
        }

        // Deletion lags 100 units behind the camera: camera x 260 gives cut 160, so bucket 160 /
        // 50 = 3 is released. Nothing is deleted until the camera passes x 100.
        int cutPosition = Mathf.FloorToInt(myMainCam.transform.position.x - (float)MeterInUnit * 2);
        if (cutPosition > 0)
        {
            arrayIndex = cutPosition / MeterInUnit;
            if (lastDeletedObjectModelIndex < arrayIndex)
            {
                // Only the single bucket at the computed index is deleted in each call.
                DeleteObjects(arrayIndex);
                lastDeletedObjectModelIndex = arrayIndex;
            }
        }
    }

    private void OnDestroy()
    {
        // Returns every tracked object to the pool when the manager is destroyed.
        Clear();
    }
}
