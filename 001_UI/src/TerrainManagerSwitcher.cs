/*
 * Keeps one live TerrainManager at a time under this object, replacing it on each Switch. It
 * relays that manager's chunk events through this component's own handlers.
 */
using System;
using UnityEngine;


public class TerrainManagerSwitcher : MonoBehaviour {
    [SerializeField]TerrainStratumData terrainStratumData;
    public TerrainManager currentManager { get; private set;}
    public void Switch(int terrainNo) {
        if (currentManager != null) {
            UnityEngine.Object.Destroy(currentManager.gameObject);
        }
        // Pads the number to four digits, so 12 loads Prefabs/Terrains/Terrain0012 and 12345 loads
        // Terrain12345.
        var m = ResourcesWrapper.Load<TerrainManager>(string.Format("Prefabs/Terrains/Terrain{0:0000}", terrainNo));
        terrainStratumData.Initialize(terrainNo);
        currentManager = Instantiate<TerrainManager>(m, Vector3.zero, Quaternion.identity, transform);
        currentManager.gameObject.SetActive(true);
        // The lambdas read this component's fields only when they fire, so handlers assigned after
        // Switch still receive events.
        currentManager.onNewChunkAdded = (eTerrain a, GameObject b, Terrain2D c) => { this.onNewChunkAdded.Call(a, b, c); };
        currentManager.onChunkDeleted = (eTerrain a, GameObject b) => { this.onChunkDeleted.Call(a, b); };
    }

    public Action<eTerrain, GameObject, Terrain2D> onNewChunkAdded;
    public Action<eTerrain, GameObject> onChunkDeleted;
    void Awake() {}
    void OnDestroy() {
        onNewChunkAdded = null;
        onChunkDeleted = null;
    }
}
