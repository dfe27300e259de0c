/// <summary>
/// The game's shared enums. Numbers are what the saves, the data files and the inspector tables hold, so each
/// value below is the one the code pins down (array indexes, casts from ints, stored ints); the rest keep their
/// declaration order.
/// </summary>

/// <summary> Terrain kinds; the int is the index into a character's terrain speed table (tsms). error is a sentinel. </summary>
public enum eTerrain { none, suna, tsuchi, nendo, magma, error }

/// <summary> Machine ids 1..8 (CharacterData0001..0008, MachineParamList ids); the "no machine" value has three spellings. </summary>
public enum eMachineType
{
	NONE = 0, No_Machine = NONE, Nothing = NONE,
	TwinDrillStar = 1, Mogu = 2, WoodyWonder = 3, KongBattler = 4, SingleDriller = 5, Takoashi = 6, RollerBattler = 7, ShellBall = 8,
	MAX = 9,
}

/// <summary> Colour slots 1..7 of a machine; Color00 is the NPC marker colour, Color01 the first slot. </summary>
public enum eMachineColor { Color00 = 0, Color01 = 1, Blue = 1, Red = 2, Purple = 3, Gold = 4, Green = 5, Black = 6, White = 7 }

/// <summary> The default colour slots: Blue for every machine but Takoashi, whose owned default is slot 7. </summary>
public enum eMachineColorType { Blue = 1, Beige = 7 }

/// <summary> Shop state as stored; the UI codes "0", "1", "2" are Unlocked, Have, Locked. Revert keeps the table's default. </summary>
public enum eShopItemState { Unlocked = 0, Have = 1, Locked = 2, Revert = 3 }

/// <summary> The machine state that PlayerSceneMainNew compares with GetMachineState. </summary>
public static class eMachineState
{
	public const eShopItemState Lock = eShopItemState.Locked;
}

/// <summary> Game levels as stored in UserData.iLevel: multiples of GlobalData.NPCMachineIDOffset. </summary>
public enum eGameLevel { Lv0 = 0, Lv1 = 1000, Lv2 = 2000, Lv3 = 3000, Lv4 = 4000, Lv5 = 5000, LV5 = Lv5 }

/// <summary> Sound effects. 5..22 are the engine sounds (SoundManager.StopAllEngineSE); 48..50 are the three sand sounds. </summary>
public enum eSoundEffect
{
	ID002_Touch = 0, ID004_CountDown = 1, ID005_Goal = 2, ID008_Dig_Dirt = 3, ID008_Dig_Clay = 4,
	ID008_Dig_Magma = 23, ID010_Dive = 24, ID012_MissileLaunch = 25, ID013_MissileHit = 26, ID014_NetLaunch = 27,
	ID015_NetCaptured = 28, ID017_Big = 29, ID018_Thundered = 30, ID019_Crash = 31, ID022_GetTreasure = 32,
	ID023_RouletteStart = 33, ID024_RouletteEnd = 34, ID025_GetCoin = 35, ID026_DropItem = 36, ID028_Ambulance = 37,
	ID029_GetBonus = 38, ID031_CannotLockon = 39,
	ID048_sand_1 = 48, ID049_sand_2 = 49, ID050_sand_3 = 50,
}

public enum eBGM { ID001_Home, ID002_Main }

public enum eFx
{
	none, fx_hit_2, fx_get_1, fx_get_2, fx_get_3, fx_get_5, fx_get_6, fx_missile_1, fx_missile_2, fx_missile_4,
	fx_break_kaseki1, fx_break_kaseki2, fx_break_kaseki3, fx_slip_1, fx_slip_2, fx_smoke_1, fx_dig_1, fx_dig_2, fx_dig_3, fx_dig_4,
}

public enum eUI { none, game_marker, game_start, game_main_hud, game_slot, game_wipewindow, game_userinput, game_goal, game_pit }

/// <summary> Map objects: category bits (mask4category) and type bits; the map data stores the int (obstacles are 0x200 | n). </summary>
public enum eMapObject
{
	none = 0, item = 0x100, obstacle = 0x200, reservel = 0x400, treasure = 0x800, bonus = 0x1000,
	mask4category = 0xFF00, Mask4Type = mask4category,
	item_one = item | 1, item_two = item | 2, item_three = item | 3, item_six = item | 6,
	obstacle_one = obstacle | 1, obstacle_two = obstacle | 2, obstacle_three = obstacle | 3, obstacle_four = obstacle | 4,
	obstacle_eight = obstacle | 8, obstacle_nine = obstacle | 9, obstacle_ten = obstacle | 10, obstacle_eleven = obstacle | 11,
	reserve_one = reservel | 1, treasure_one = treasure | 1, treasure_two = treasure | 2,
}

/// <summary> Gear box: the int is the number of gears (0 for the automatic). </summary>
public enum eGearType { auto = 0, gear_3 = 3, gear_5 = 5 }

/// <summary> Engine kind carried in the character data (e); nothing reads it. </summary>
public enum eEngineType { }

public enum eGroundType { none, castle }

/// <summary> Race items: the ids 0 thunder, 1 missile, 2 dash, 3 net, 4 inert, 5 giant; none is no result. </summary>
public enum eRaceItem { none = -1, Thunder = 0 }

/// <summary> The NPCs' items, same ids as eRaceItem; Empty is id 0 (NPC_DEFAULT_ITEM_TALBE). </summary>
public enum eItem { Empty = 0, Thunder = 0, Missile = 1, Nitro = 2, Net = 3, Big = 5 }

/// <summary> Contiguous from 0: UIAspectAdjuster tries them in this order. </summary>
public enum eAspectRatio { Unknown, ratio16_9, ratio16_10, ratio4_3, ratio2_1 }

public enum eAdsType { UnityAds, Maio }

/// <summary> The debug dropdown's index, in this order; 0 picks the ad network by language. </summary>
public enum eAdsSelect { Language, Force_UnityAds, Force_Maio }

/// <summary> Log levels as bit patterns; LogLevelConv maps them to 0..5 by their highest bit. </summary>
public enum eLogLevel : byte { NONE = 0x00, Err = 0x01, Warn = 0x03, Msg = 0x07, Verbose = 0x0F, ALL = 0x1F }

/// <summary> Contiguous from 0: the saved levels are indexed by it. </summary>
public enum eLogCategory { Game }

public enum eGameFlowType { GameFlow, Tutorial }

public enum eSpine { none, Thunder }

public enum eMachine { A, D, N }

/// <summary> Player status in the room; only the names travel (player parameter "s"). </summary>
public enum PlayerStatus { og, ig }

/// <summary> Build indexes of the scenes the result screen returns to (the numbering of SceneManagerWrapper.SCENE). </summary>
public enum SceneIndex
{
	MachineSelect = (int)SceneManagerWrapper.SCENE.MachineSelect,
	RoomSelect = (int)SceneManagerWrapper.SCENE.RoomSelect,
}
