/*
 * Spawns the NPC characters in a column below the start position, unlocks them, and every frame
 * updates their speed and HP from the terrain under them until they cross the goal. In a network
 * session only the host spawns, unlocks, repositions or updates them. DebugSetUpField supplies
 * npcNos, which is null until then, along with the spawn switch and the goal x. Awake finds the
 * NPC root by tag, loads the NPC prefab and locates the Start transform under the parent.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// NPCを管理する。
/// タグはインスペクタで確認すべし。
/// </summary>
public class NPCSpawnerManager : MonoBehaviour
{
    [SerializeField]
    private TerrainManagerSwitcher terrainManagerSwitcher = null;

    private GameObject prefabNPCharacter = null;
    /// <summary>
    /// Per-NPC setting numbers. Each NPC's machine ID is its entry plus an area offset.
    /// </summary>
    private int[] npcNos = null;
    private bool isDisableSpawn = false;

    private Transform npCharacterRoot = null;
    private Transform startPositionTransform = null;

    private float goalPositionX = 0;

    private NPCharacter cacheCharacter = null;

    public int npcCount
    {
        get
        {
            return npcNos == null ? 0 : npcNos.Count();
        }
    }

    public void  DebugSetUpField(int[] npcNos, bool isDisableSpawn, float goalPositionX)
    {
        this.npcNos = npcNos;
        this.isDisableSpawn = isDisableSpawn;
        this.goalPositionX = goalPositionX;
    }

    /// <summary>
    /// デバッグ用
    /// </summary>
    public void DebugResetPosition(int mapIndex)
    {
        if (isDisableSpawn) { return; }
        // Non-host clients return here and leave NPC state to the host.
        if (NetworkService.isConnect && !AlneTec.NormerelNetwork.isHost) return;

        GameObject player = GameObject.FindWithTag("Player");
        foreach (Transform child in npCharacterRoot)
        {
            // Each NPC is moved to a random point within 8 units of the player.
            child.GetComponent<NPCharacter>().MapChanged(player.transform.position + (Vector3)Random.insideUnitCircle * 8f, mapIndex);
        }
    }

    /// <summary>
    /// 生成を行う。
    /// 開始位置を基準に下へsetting.csvの設定のだけ並ぶ
    /// ネットワークの時はマスタークライアントのゲーム画面のみで生成する
    /// </summary>
    public void SpawnOnStartPosition()
    {
        if (isDisableSpawn) { return; }
        if (NetworkService.isConnect && !AlneTec.NormerelNetwork.isHost) return;

        // The first group holds at most two NPCs, and fewer when npcNos is shorter.
        int forcePosTimerCountMax = Mathf.Min(2, npcNos.Count());

        NPCharacter cacheNpCharacter = null;
        System.Action<Vector3, int> spawn = (Vector3 position, int index) =>
        {
            // CSVの読み込む行を決定する。
            int offset = 0;
            int areaValue = GlobalData.Instance.NormalizedCurrentSelectCourse;
            int stageValue = GlobalData.Instance.iGameLevel;

            // Below stage 4000, areas 0, 5 and 6 add 100, 200 and 300. Stage 4000 in area 7 adds
            // 400, and any other case adds 0. For example, entry 3 in area 5 at stage 1000 gives
            // machine ID 203.
            if (stageValue < 4000)
            {
                switch (areaValue)
                {
                    case 0:
                        offset = 100;
                        break;
                    case 5:
                        offset = 200;
                        break;
                    case 6:
                        offset = 300;
                        break;
                }
            }
            else if (stageValue == 4000 && areaValue == 7)// col-7
            {
                offset = 400;
            }
            
         
            int useIndexInSetting = npcNos[index] + offset;

            // Offline, the prefab is instantiated locally under the NPC root with identity
            // rotation. Online, the host creates a network scene object rotated 90 degrees about y
            // and passes the machine ID and name as instantiation data.
            if (!NetworkService.isConnect)
            {
                cacheNpCharacter = Instantiate(prefabNPCharacter, position, Quaternion.identity, npCharacterRoot).GetComponent<NPCharacter>();
                cacheNpCharacter.machineId = useIndexInSetting;
                cacheNpCharacter.name = "NPC" + index;
            }
            else
            {
                cacheNpCharacter = AlneTec.NormerelNetwork.InstantiateSceneObject(
                  "Prefabs/Machines/NPCharacter",
                  position,
                  Quaternion.Euler(0, 90, 0),
                  0,
                  new[] { (object)useIndexInSetting, "NPC" + index }
               ).GetComponent<NPCharacter>();
            }

            // Every spawned NPC starts locked until UnLockAll.
            cacheNpCharacter.isLock = true;
        };

        // The first group starts one interval below Start. With interval 2 and Start y 0, NPCs 0
        // and 1 sit at y -2 and -4.
        Vector3 pos = startPositionTransform.position;
        pos.y -= MySetting.CharacterYIntervalOnStart;

        Vector3 spawnPos = pos;
        for (int i = 0; i < forcePosTimerCountMax; i++)
        {
            spawnPos = pos;
            spawnPos.y -= i * MySetting.CharacterYIntervalOnStart;

            // 絶対に当たって出ていくスポーン。
            spawn.Invoke(spawnPos, i);
        }

        // The second group begins below the player slots: one interval offline, otherwise
        // playerCount intervals, then forcePosTimerCountMax + 1 more.
        pos = startPositionTransform.position;
        pos.y -= GameSceneData.Instance.isOfflineSinglePlayMode
            ? MySetting.CharacterYIntervalOnStart
            : AlneTec.NormerelNetwork.room.playerCount * MySetting.CharacterYIntervalOnStart;

        // スレスレの所に後で生成するためにNPCCharacterを移動させる。
        pos.y -= (forcePosTimerCountMax + 1) * MySetting.CharacterYIntervalOnStart;

        // Continuing the example offline with two NPCs in the first group, the start point is 0 -
        // 2 - 3 × 2 = -8, so NPCs 2 and 3 sit at y -8 and -10.
        for (int i = forcePosTimerCountMax; i < npcNos.Count(); i++)
        {
            spawnPos = pos;
            spawnPos.y -= (i - forcePosTimerCountMax) * MySetting.CharacterYIntervalOnStart;
            spawn.Invoke(spawnPos, i);
        }
    }

    public void UnLockAll()
    {
        if (NetworkService.isConnect && !AlneTec.NormerelNetwork.isHost) return;
        foreach (Transform child in npCharacterRoot)
        {
            child.GetComponent<NPCharacter>().isLock = false;
        }
    }

    public void OnUpdate()
    {
        if (NetworkService.isConnect && !AlneTec.NormerelNetwork.isHost) return;

        int count = npCharacterRoot.childCount;
        // Children are visited from the last index down to 0.
        while (--count >= 0)
        {
            cacheCharacter = npCharacterRoot.GetChild(count).GetComponent<NPCharacter>();

            // An NPC that has reached the goal is skipped. Otherwise crossing goalPositionX calls
            // DoGoal once and skips its speed and HP update for that frame.
            if (cacheCharacter.isGoal)
                continue;

            // ゴールを超えたか
            if (!cacheCharacter.isGoal &&
                goalPositionX < cacheCharacter.transform.position.x)
            {
                cacheCharacter.DoGoal();
                continue;
            }

            // 地形の取得は地形の左上から。
            Vector3 terrainPos = cacheCharacter.holeHitPointTransform.position;
            // The sample point is moved 20 units down in z from the hole-hit point before the
            // terrain lookup.
            terrainPos.z -= 20;

            eTerrain terrainEnum = terrainManagerSwitcher.currentManager.TerrainEnum(terrainPos);

            // Speed and HP both come from the same terrain type sampled this frame.
            cacheCharacter.CalculateMeterPerSecondOnUpdate(terrainEnum);
            cacheCharacter.HPDecreaseOnUpdate(terrainEnum);
        }
    }

    void Awake()
    {
        npCharacterRoot = GameObject.FindWithTag("NPCharacterRoot").transform;
        prefabNPCharacter = ResourcesWrapper.Load<GameObject>("Prefabs/Machines/NPCharacter");
        // Start is found by a path relative to this object's parent, so the parent must hold
        // MapObjects/Positions/Start.
        startPositionTransform = transform.parent.Find("MapObjects/Positions/Start");
    }
}
