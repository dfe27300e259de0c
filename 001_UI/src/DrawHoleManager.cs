/*
 * Spawns pooled hole objects along the paths of registered transforms, placing one each time a
 * transform has moved more than its type's interval. It also places single holes on demand through
 * OneShot. Each hole is grown, held for a time looked up by the terrain that onHoleAdded reports,
 * then shrunk and returned to the pool by a DOTween sequence. Every sequence is tagged with one
 * id, so ClearHoles can end them all. Positions are shifted by the hole camera's local y offset so
 * that holes and hit tests line up with that camera.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class DrawHoleManager : MonoBehaviour
{
    [Serializable]
    public class HoleDurationModel
    {
        /// <summary>
        /// Entries for eTerrain.error are skipped in DebugSetUpFields. A duplicate terrain makes
        /// Dictionary.Add throw.
        /// </summary>
        public eTerrain terrainEnum;
        public float duration;
    }
    
    public enum DrawHoleType
    {
        none,
        character,
        missile
    }

    [Serializable]
    private class PrefabsModel
    {
        public DrawHoleType type;
        /// <summary>
        /// This is the distance a transform must move, measured against the position where its last
        /// hole was placed, before another hole is spawned.
        /// </summary>
        public float interval;
        public GameObject[] prefabs;
    }

    private class HolePointTransformModel
    {
        public Transform transform;
        public Vector3 prevPosition;
        /// <summary>
        /// This starts at 0 and is advanced before each spawn, so the first hole uses prefab 1 %
        /// length. With one prefab that is index 0.
        /// </summary>
        public int currentIndex;
        public PrefabsModel prefabsModel;
        public Transform multiplierTransform;
    }

    /// <summary>
    /// タイル型ゲームのジェム用 nullを返すとエラー
    /// </summary>
    public Func<Transform, eTerrain> onHoleAdded;

    private const float bugFixMultipier = 1.5f;
    
    [SerializeField]
    private PrefabsModel[] prefabsModels;

    [SerializeField]
    private GameObject oneShotPrefab;
    
    [Header("BaseTime * (ana's prefab index + 1) is appear or disappear time")]
    [SerializeField]
    private float holeDisappearingBaseTime;
    [SerializeField]
    private float holeAppearingBaseTime;
    
    [SerializeField]
    private bool DbgHideHole;
    
    private string tweenId;
    
    public void DebugSetUpFields(HoleDurationModel[] durationModels)
    {
        foreach (var model in durationModels)
        {
            if(model.terrainEnum == eTerrain.error)
                continue;
            
            terrain2DurationDictionary.Add(model.terrainEnum, model.duration);
        }
    }
    
    private readonly Dictionary<eTerrain, float> terrain2DurationDictionary = new Dictionary<eTerrain, float>();
    private readonly Dictionary<DrawHoleType, PrefabsModel> drawHoleType2prefabsModelDictionary = new Dictionary<DrawHoleType, PrefabsModel>();

    private readonly List<HolePointTransformModel> holePointTransformModels = new List<HolePointTransformModel>();

    public bool IsHit(Vector3 actorHolePoint)
    {
        actorHolePoint.y += cacheHoleCamLocalPosy;
        // The offset point is tested against 2D colliders. The result converts to true when any
        // collider overlaps it.
        return Physics2D.OverlapPoint(actorHolePoint);
    }
    
    public void AddTransform(Transform trans, DrawHoleType type, Transform multiplierTransform)
    {
        PrefabsModel prefabsModel = null;
        // An unregistered type throws, and that includes none, because Awake never registers it.
        if (!drawHoleType2prefabsModelDictionary.TryGetValue(type, out prefabsModel))
            throw new UnityException("type = " + type);
        
        // A transform can be registered only once; a second call logs a warning and changes
        // nothing.
        if (holePointTransformModels.Find(m => m.transform == trans) != null)
        {
            Debug.LogWarning(trans.name + " is already added on DrawHoleManager");
            return;
        }
        var model = new HolePointTransformModel
        {
            transform = trans,
            prevPosition = trans.position,
            prefabsModel = prefabsModel,
            multiplierTransform = multiplierTransform
        };
        holePointTransformModels.Add(model);
    }

    public void RemoveTransform(Transform trans)
    {
        // An unregistered transform gives null, and removing null leaves the list unchanged.
        var model = holePointTransformModels.Find(m => m.transform.Equals(trans));
        holePointTransformModels.Remove(model);
    }

    public void ClearHoles()
    {
        foreach (var prefabsModel in prefabsModels)
        {
            var i = prefabsModel.prefabs.Length;
            while (--i >= 0)
            {
                // Each prefab's pooled instances are released through the pool service, then every
                // tagged sequence is killed with completion.
                cacheObjectPoolService.ReleaseGameObjects(prefabsModel.prefabs[i]);
            }
        }
        
        DOTween.Kill(tweenId, true);
    }

    public void OneShot(Transform at, float additionalMultiplier)
    {
        //Shot_playerはcharacterをアタッチしているが、hitはリリースされない。
        var shotPlayer = cacheObjectPoolService.ReSpawnGameObjectFromPrefab(oneShotPrefab, true);
        shotPlayer.layer = gameObject.layer;
        shotPlayer.transform.SetParent(transform, false);
            
        // The hole starts at zero scale so the sequence can grow it in.
        shotPlayer.transform.localScale = Vector3.zero;
        var nozzlePos = at.position;
        nozzlePos.y += cacheHoleCamLocalPosy;
        nozzlePos.z = 0f;
        shotPlayer.transform.position = nozzlePos;
        
        if(onHoleAdded != null)
            terrain2DurationDictionary.TryGetValue(onHoleAdded(shotPlayer.transform), out cacheDurationTime);
        
        //穴あけ上げるために背景に追加するが、このままだと生きたまますぐ背景から除去され判定なしになってしまう。
        BugFixSequence(shotPlayer, at.localScale.x * additionalMultiplier, cacheDurationTime, holeDisappearingBaseTime * 4);
    }
    
    #region CacheVariables
    private ObjectPoolService cacheObjectPoolService;
    
    private float cacheHoleCamLocalPosy;

    private HolePointTransformModel cacheHolePointTransformModel;
    private Vector3 cacheHolepos;
    private float cacheInterval;
    private PrefabsModel cachePrefabsModel;

    private float cacheDurationTime;
    private GameObject cacheHoleObject;
    #endregion

    #region Cacheing
    private void Awake()
    {
        var holeCamera = GameObject.FindGameObjectWithTag("DiggingHoleCamera").GetComponent<Camera>();
        cacheHoleCamLocalPosy = holeCamera.transform.localPosition.y;
        
        cacheObjectPoolService = SceneSingletonMonoBehaviour<ObjectPoolService>.Instance;
        
        foreach (var prefabsModel in prefabsModels)
        {
            if(prefabsModel.type == DrawHoleType.none)
                continue;
            
            // A duplicate type in prefabsModels makes Add throw.
            drawHoleType2prefabsModelDictionary.Add(prefabsModel.type, prefabsModel);
        }
        
        tweenId = GetType().Name;
    }

    private void OnDestroy()
    {
        ClearHoles();
        holePointTransformModels.Clear();
        drawHoleType2prefabsModelDictionary.Clear();
        terrain2DurationDictionary.Clear();

    }

    private void Update()
    {
        // The loop runs backwards over the registered transforms.
        for (var i = holePointTransformModels.Count; --i >= 0; )
        {
            cacheHolePointTransformModel = holePointTransformModels[i];
            cachePrefabsModel = cacheHolePointTransformModel.prefabsModel;
            cacheHolepos = cacheHolePointTransformModel.transform.position;
            cacheHolepos.y += cacheHoleCamLocalPosy;
            cacheHolepos.z = 0f;

            cacheInterval = cachePrefabsModel.interval;

            // Squared distances are compared, so no square root is needed. For example, with an
            // interval of 0.5 the threshold is 0.25, and a move of (0.3, 0.4) gives 0.09 + 0.16 =
            // 0.25, which is not greater, so no hole is spawned.
            var m1 = cacheHolepos.x - cacheHolePointTransformModel.prevPosition.x;
            m1 *= m1;

            var m2 = cacheHolepos.y - cacheHolePointTransformModel.prevPosition.y;
            m2 *= m2;

            if (m1 + m2 > cacheInterval * cacheInterval)
            {
                cacheHolePointTransformModel.currentIndex = (cacheHolePointTransformModel.currentIndex + 1) % cachePrefabsModel.prefabs.Length;
                cacheHoleObject = cacheObjectPoolService.ReSpawnGameObjectFromPrefab(cachePrefabsModel.prefabs[cacheHolePointTransformModel.currentIndex], true);
                cacheHoleObject.layer = gameObject.layer;
                cacheHoleObject.transform.SetParent(transform, false);
                cacheHoleObject.transform.localScale = Vector3.zero;
                cacheHoleObject.transform.position = cacheHolepos;

                if(onHoleAdded != null)
                    terrain2DurationDictionary.TryGetValue(onHoleAdded(cacheHoleObject.transform), out cacheDurationTime);
                
                // The scale is 1.5 times the multiplier transform's x scale. The shrink time is
                // the base time × (index + 1), so later prefabs in the cycle fade more slowly.
                BugFixSequence(cacheHoleObject, bugFixMultipier * cacheHolePointTransformModel.multiplierTransform.localScale.x, cacheDurationTime, holeDisappearingBaseTime * (cacheHolePointTransformModel.currentIndex + 1));

                // The offset position is stored so the next distance is measured from the last
                // hole.
                cacheHolePointTransformModel.prevPosition = cacheHolepos;
            }
        }
    }

    private void BugFixSequence(GameObject holeobj, float scale, float durationTime, float eraseTime)
    {
        // The sequence grows the hole over holeAppearingBaseTime, holds it for durationTime,
        // shrinks it over eraseTime, and then returns it to the pool.
        DOTween.Sequence()
            .Append(holeobj.transform.DOScale(Vector3.one * scale, holeAppearingBaseTime))
            .AppendInterval(durationTime)
            .Append(holeobj.transform.DOScale(Vector3.zero, eraseTime))
            .OnComplete(() =>
            {
                cacheObjectPoolService.ReleaseGameObject(holeobj.gameObject);
            })
            .Play()
            .SetId(tweenId);
    }
    #endregion
}
