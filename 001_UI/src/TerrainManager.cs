/*
 * Drives the 2D map built from the Terrain2D children of this object. Awake collects the active
 * children, assigns their physics layers, sorts them left to right, records the map bounds and
 * starts the MyUpdate coroutine. Each frame that coroutine starts terrains entering a window
 * around the camera, drops terrains left behind and updates the rest. Start forwards each
 * terrain's chunk-added and chunk-released callbacks to this manager's events, tagged with the
 * eTerrain looked up from the GameObject tag, the same table TerrainEnum uses to report the
 * terrain at a point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// 地形管理クラス。
/// </summary>
public class TerrainManager : MonoBehaviour {
    /// <summary>
    /// 地表（画面下側）。
    /// </summary>
    public Terrain2D bottom = null;
    /// <summary>
    /// 最上層（画面上側）。
    /// </summary>
    public Terrain2D top = null;

    /// <summary>
    /// 地形が生成された際にコールされるイベント。
    /// </summary>
    public Action<eTerrain, GameObject, Terrain2D> onNewChunkAdded;

    /// <summary>
    /// 地形が破棄された際にコールされるイベント。
    /// </summary>
    public Action<eTerrain, GameObject> onChunkDeleted;

    private const float HitDistance = 50f;
    private const int MAxRaycastResultCount = 10;

    /// <summary>
    /// Only these four tags map to a terrain; a lookup with any other tag throws
    /// KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<string, eTerrain> Tag2TerrainEnumTable;

    private List<Terrain2D> terrain2Ds = new List<Terrain2D>();
    /// <summary>
    /// Terrains updated each frame, kept in the order MyUpdate activated them.
    /// </summary>
    private readonly List<Terrain2D> updateTerrain2Ds = new List<Terrain2D>();
    private float camWidth;
    private UnityEngine.Camera mainCam;

    private eTerrain cacheTerrainenum;
    private int cacheResultsCount;
    private float cacheNearestPositionZ;
    /// <summary>
    /// Preallocated so the linecast does not allocate; hits beyond ten are dropped.
    /// </summary>
    private RaycastHit2D[] cacheRaycastHit2Ds = new RaycastHit2D[MAxRaycastResultCount];
    private Transform cacheNearestTransform;
    private RaycastHit cacheHitInfo;
    private int count;



    public float highestPosition
    {
        get; private set;
    }
    public float bottompos
    {
        get; private set;
    }
    public float leftPoint
    {
        get; private set;
    }


    static TerrainManager() {
        Tag2TerrainEnumTable = new Dictionary<string, eTerrain>() {
            { "Magma", eTerrain.magma },
            { "Nendo", eTerrain.nendo },
            { "Suna", eTerrain.suna },
            { "Tsuchi", eTerrain.tsuchi }
        };
    }

    /// <summary>
    /// SortingLayerRayTest
    /// </summary>
    /// <param name="position"></param>
    public eTerrain TerrainEnum(Vector3 position) {
        // The ray runs along +z from the point with no distance limit, so the first collider in
        // depth decides the terrain, and a miss gives none.
        if (!Physics.Raycast(position, Vector3.forward, out cacheHitInfo, Mathf.Infinity, ~(1 << 24))) {//~の後ろのカッコは、24レイヤーの判定を無視する指定です。
            return eTerrain.none;
        }

        // The hit object's tag must be one of the table keys or this throws.
        return Tag2TerrainEnumTable[cacheHitInfo.transform.tag];
    }

    /// <summary>
    /// cloud分離しなくてもよいようにした。
    /// </summary>
    /// <param name="position"></param>
    public eTerrain TerrainEnum_old(Vector3 position) {
        // Only layer 10 is tested, over 50 units straight up from the point.
        cacheResultsCount = Physics2D.LinecastNonAlloc(position, position + Vector3.up * HitDistance, cacheRaycastHit2Ds, 1 << 10);//SortingLayer10番,~(1<<24)は間違い

        if (cacheResultsCount <= 0) {
            return eTerrain.none;
        }

        // Starting at infinity lets any hit replace it, so the loop keeps the hit with the
        // smallest z.
        cacheNearestPositionZ = Mathf.Infinity;
        if (count > 30) {
            Debug.Log("start");
        }
        for (int i = cacheResultsCount - 1; i >= 0; i--) {
            if (count > 30) {
                Debug.Log(cacheRaycastHit2Ds[i].transform.parent.name + ", " + cacheRaycastHit2Ds[i].transform.position.z);
            }
            // 壁は1個だけ跨ぐがサブチャンクの端に来ると2個跨ぐはずなので
            if (cacheNearestPositionZ > cacheRaycastHit2Ds[i].transform.position.z) {//0.001と0等よくあったからFLTMAXな！
                cacheNearestPositionZ = cacheRaycastHit2Ds[i].transform.position.z;
                cacheNearestTransform = cacheRaycastHit2Ds[i].transform;
            }
        }

        if (count > 30) {
            count = 0;
        }
        return Tag2TerrainEnumTable[cacheNearestTransform.tag];
    }


    /// <summary>
    /// プレイヤーが最高峰より高度が高いか。
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public bool IsCloseOrAboveGround(Vector3 position) {
        return position.y >= highestPosition;
    }

	public void EditoreGetTereainData()
    {
        // Recomputes the same bounds Awake sets, from the current top and bottom transforms.
        highestPosition = top.transform.position.y + top.maxCurveHeight;
        bottompos = bottom.transform.position.y;
        leftPoint = top.transform.position.x;
    }

    void Awake() {
        mainCam = Camera.main;
        // Visible width of an orthographic camera; for example, size 5 and aspect 16:9 give 10 ×
        // 1.78 ≈ 17.8 units.
        camWidth = mainCam.orthographicSize * 2f * mainCam.aspect;

        Terrain2D terrain2d;
        foreach (Transform terrainChild in transform) {
            terrain2d = terrainChild.GetComponent<Terrain2D>();
            // Missing or inactive children are left out of every later step, including event
            // wiring and updates.
            if (terrain2d == null || !terrain2d.isActiveAndEnabled) {
                continue;
            }

            // magmaのみレイヤーを別に変更した
            if (terrain2d.tag == "Magma") {
                terrain2d.gameObject.layer = 20;//レイヤー20に設定
            }
            else {
				terrain2d.gameObject.layer = 10;//レイヤー10に設定
			}

            // OnAwake runs here for each kept terrain, while OnStart waits until MyUpdate brings
            // it into range.
            terrain2d.OnAwake();
            terrain2Ds.Add(terrain2d);
        }

        // 上下左右の境界。
        top.CreateAnotherEdgeCollider(9);
        bottom.CreateAnotherEdgeCollider(11);


        // MyUpdate relies on this ascending order, because it stops at the first terrain past the
        // right border and never goes back before its saved index.
        terrain2Ds = this.terrain2Ds.OrderBy(t=>t.transform.position.x).ToList();
        //配列を　posiの昇順に

        highestPosition = top.transform.position.y + top.maxCurveHeight;
        bottompos = bottom.transform.position.y;//マップの底
        leftPoint = top.transform.position.x;
        StartCoroutine(MyUpdate());
    }

    void Start() {
        // イベントの設定。
        foreach (var terrain2d in terrain2Ds) {
            // Terrains on layer 11 get no chunk events.
            if (terrain2d.gameObject.layer == 11) {
                continue;
            }

            try {
                // terrainEnum is declared inside the loop, so each lambda captures the value for
                // its own terrain.
                var terrainEnum = Tag2TerrainEnumTable[terrain2d.gameObject.tag];
                terrain2d.onNewChunkAdded = (terrain2d1, chunkobj) => onNewChunkAdded.Call(terrainEnum, chunkobj, terrain2d1);
                terrain2d.onChunkReleased = chunkobj => onChunkDeleted.Call(terrainEnum, chunkobj);
            }
            catch (Exception e) {
                // A tag missing from the table surfaces here as a UnityException that names the
                // object.
                throw new UnityException("tag is not set on " + terrain2d.gameObject.name + ", ex:" + e.Message);
            }
        }
    }

    /// <summary>
    /// OnUpdate相当責任を持つ。
    /// </summary>
    /// <returns></returns>
    private IEnumerator MyUpdate() {
        int lastAddedTerrain2DIndex = -1;

        while (true) {
           
            // Example: a camera at x 100 with width 20 gives a right border of 160 and a left
            // border of 0, so the window reaches further behind the camera than ahead of it.
            float rightBorder = mainCam.transform.position.x + camWidth * 3;
            float leftBorder = mainCam.transform.position.x - camWidth * 5;

            // 必要な地形を追加。
            for (int i = lastAddedTerrain2DIndex + 1; i < terrain2Ds.Count; i++) {
                var t = terrain2Ds[i];
                if (t.transform.position.x >= rightBorder) {
                    break;
                }
                if (!updateTerrain2Ds.Contains(t)) {
                    t.OnStart();
                    updateTerrain2Ds.Add(t);
                }

                lastAddedTerrain2DIndex = i;
            }

            // 不要な地形を整理。
            for (int i = updateTerrain2Ds.Count - 1; i >= 0; i--) {
                var t = updateTerrain2Ds[i];
                // Uses the terrain's far control point, so a terrain is dropped only once its far
                // end is behind the left border; dropped terrains are never re-added because the
                // index has moved past them.
                if (t.transform.position.x + t.GetFarControlPoint().x < leftBorder) {
                    updateTerrain2Ds.Remove(t);
                }
            }

            //地形更新
            for (int i = updateTerrain2Ds.Count - 1; i >= 0; i--) {
                updateTerrain2Ds[i].OnUpdate();
            }

            // Resumes on the next frame, so the loop runs once per frame for as long as the
            // coroutine lives.
            yield return null;
        }
    }


    void OnDestroy() {
        // Stopping the coroutine first ensures no OnUpdate reaches a terrain after its
        // WillDestroy.
        StopAllCoroutines();
        foreach (var terrain2d in terrain2Ds) {
            terrain2d.WillDestroy();
        }
        terrain2Ds.Clear();
        onNewChunkAdded = null;
        onChunkDeleted = null;
    }
}
