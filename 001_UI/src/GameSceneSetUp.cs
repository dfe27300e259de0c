using UnityEngine;

/// <summary>
/// The race scene's set-up (scenes 2 and 7): GameSceneMain requires it, so it sits on the same object and wakes
/// first. It fills this race's GameSceneData (the machine and the online flag chosen in the lobby, the gear tables,
/// the catch-up and pit data, the sprite atlases), hands the course table, the opponents and the prize tables to
/// GameSceneMain and the hole durations to the DrawHoleManager, and drops the race data when the scene ends.
/// </summary>
public class GameSceneSetUp : MonoBehaviour
{
	[SerializeField]
	int[] npcNos = { 1, 2, 3 };
	[SerializeField]
	bool isDisableSpawn;
	/// <summary> By course number: each course, then the map its pipes lead to (the course's own terrain and map objects, so
	/// that map has the red pipes a car comes out at and the pipes back). </summary>
	[SerializeField]
	MapModel[] mapModels =
	{
		new MapModel(eGroundType.castle, 1010, 1000, false), new MapModel(eGroundType.castle, 1010, 1000, false),
		new MapModel(eGroundType.castle, 1010, 1200, false), new MapModel(eGroundType.castle, 1010, 1200, false),
		new MapModel(eGroundType.castle, 1010, 1400, false), new MapModel(eGroundType.castle, 1010, 1400, false),
		new MapModel(eGroundType.castle, 1010, 1600, false), new MapModel(eGroundType.castle, 1010, 1600, false),
		new MapModel(eGroundType.castle, 1010, 2000, false), new MapModel(eGroundType.castle, 1010, 2000, false),
		new MapModel(eGroundType.castle, 1010, 2200, false), new MapModel(eGroundType.castle, 1010, 2200, false),
		new MapModel(eGroundType.castle, 1010, 2400, false), new MapModel(eGroundType.castle, 1010, 2400, false),
		new MapModel(eGroundType.castle, 1010, 2600, true), new MapModel(eGroundType.castle, 1010, 2600, true),
	};
	/// <summary> Gold by finishing place, for a solo race and an online one. </summary>
	[SerializeField]
	int[] goalPrizeCoinSolo = { 300, 200, 150, 100, 80, 60, 40, 20 };
	[SerializeField]
	int[] goalPrizeCoinMulti = { 500, 300, 200, 150, 100, 80, 60, 40 };
	/// <summary> Gold for the win that raises the level, by the level reached (1..5). </summary>
	[SerializeField]
	int[] goalFirstPrizeCoin = { 1000, 1500, 2000, 3000, 5000 };
	[SerializeField]
	DrawHoleManager.HoleDurationModel[] holeDurations =
	{
		new DrawHoleManager.HoleDurationModel { terrainEnum = eTerrain.suna, duration = 3f },
		new DrawHoleManager.HoleDurationModel { terrainEnum = eTerrain.tsuchi, duration = 5f },
		new DrawHoleManager.HoleDurationModel { terrainEnum = eTerrain.nendo, duration = 8f },
		new DrawHoleManager.HoleDurationModel { terrainEnum = eTerrain.magma, duration = 2f },
	};

	void Awake()
	{
		GlobalData globalData = GlobalData.Instance;
		GameSceneData gameData = GameSceneData.Instance;
		gameData.selectedMachineId = globalData.iMachineType;
		gameData.isOfflineSinglePlayMode = globalData.isOfflineSinglePlayMode;
		gameData.automodels = LoadGearTable<GearMaxSpeedRatioModel>(globalData.DebugJsonURLGear0Params, "Json/Gear0.json");
		gameData.gear3models = LoadGearTable<GearMaxSpeedRatioModel>(globalData.DebugJsonURLGear3Params, "Json/Gear3.json");
		gameData.gear5models = LoadGearTable<GearMaxSpeedRatioModel>(globalData.DebugJsonURLGear5Params, "Json/Gear5.json");
		gameData.gearSpeedPenaltyModels = LoadGearTable<GearSpeedPenaltyModel>(globalData.DebugJsonURLGearAccelSpeedAdjParams, "Json/GearSpeedPenalty.json");
		gameData.gearChisouPenaltyModels = LoadGearTable<GearChisouPenltyModel>(globalData.DebugJsonURLGearAccelTerrainAdjParams, "Json/GearChisouPenalty.json");
		gameData.playerDistanceModel = JsonUtilityWrapper.LoadFromJson<PlayerDistanceModel>("Json/PlayerDistanceData.json");
		gameData.pitBoundModel = JsonUtilityWrapper.LoadFromJson<MiscModels>("Json/Misc.json").pitBoundModel;
		gameData.hudMarkerSpriteLoader = new SpriteLoader(MySetting.AtlasMarkerPath);
		gameData.itemSpriteLoader = new SpriteLoader(MySetting.AtlasItemPath);
		gameData.dropItemSpriteLoader = new SpriteLoader(MySetting.AtlasDropItemPath);

		GameSceneMain main = GetComponent<GameSceneMain>();
		main.DebugSetUpField(npcNos, isDisableSpawn, mapModels, goalPrizeCoinSolo, goalPrizeCoinMulti, goalFirstPrizeCoin);
		main.DrawHoleManager.DebugSetUpFields(holeDurations);
	}

	void OnDestroy()
	{
		GameSceneData.Instance.Dispose();
	}

	/// <summary> The downloaded text when there is one, else the data file. </summary>
	static T[] LoadGearTable<T>(string downloadedJson, string path)
	{
		GearTable<T> table = string.IsNullOrEmpty(downloadedJson)
			? JsonUtilityWrapper.LoadFromJson<GearTable<T>>(path)
			: JsonUtility.FromJson<GearTable<T>>(downloadedJson);
		return table == null ? null : table.models;
	}
}
