/*
 * Holds the game's tuning numbers, asset paths, network keys and the built-in machine and color
 * catalogs, and provides lookups over those catalogs. Path constants are built by joining a few
 * private folder prefixes. Runtime paths therefore stay relative to a Resources folder, while the
 * RelativeToProject variants carry the full Assets/Resources prefix. MachineParamList holds one
 * row of strings per machine. MachineColorList holds one row per machine, and each color entry
 * packs several fields joined by COLORPARAM_DELIMITER. The lookups parse each row's first string
 * as an integer machine ID, return null or 0 when no row matches, and read prices from the fixed
 * field indexes declared alongside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static and never instantiated, so every member is read as MySetting.Name. Const members are
/// copied into calling code when it compiles, so changing one needs a rebuild of every caller.
/// Static readonly members are read at run time. For the Dictionary, arrays and Lists, readonly
/// fixes only the reference, so callers can still add, remove or edit entries.
/// </summary>
public static class MySetting
{
    /// <summary>
    /// Plain text tag read as an exact string. Being const, every caller built against it holds its
    /// own copy of "v1.0".
    /// </summary>
    public const string NormerelNetworkVersion = "v1.0";

	/// <summary>
	/// Upper bound in seconds on how long a dash charge can build; 0.625 s is five eighths of a
	/// second.
	/// </summary>
	public const float MaxDashDuration = 0.625f;//最大ダッシュ溜め時間[sec]
    /// <summary>
    /// Factor on the normal rotation speed while dashing: a base speed of 2 would become 2 × 3.5 =
    /// 7.
    /// </summary>
    public const float DashSpeedMultiplier = 3.5f;//ダッシュ時の通常回転速度乗数
    /// <summary>
    /// Scales the time spent dashing when a mini dash fires instead of a full one; at 0.2, a dash
    /// that would last 1 s lasts 0.2 s.
    /// </summary>
    public const float MiniDashDurationMultiplier = 0.2f;//ミニダッシュ発動時の、ダッシュ中にかかる時間の乗数
    /// <summary>
    /// HP lost when stamina runs out, and also the base that MiniDashHpDecreaseMultiplier scales.
    /// </summary>
    public const float StaminaHpDecrease = 1f;//スタミナが無くなった時に減る体力
    /// <summary>
    /// By its definition, a mini dash costs StaminaHpDecrease × 20, which is 1 × 20 = 20 HP with
    /// the current values, so editing StaminaHpDecrease also changes the mini dash cost.
    /// </summary>
    public const float MiniDashHpDecreaseMultiplier = 20f;//ミニダッシュした時減る体力の、スタミナが尽きた時減る体力に対しての乗数
    /// <summary>
    /// HP removed by magma, kept as a float so fractional amounts such as 1.2 can add up.
    /// </summary>
    public const float MagmaDamage = 1.2f;//マグマダメージ[HP]
    /// <summary>
    /// HP removed when sinking into the ground, slightly above MagmaDamage (1.3 against 1.2).
    /// </summary>
    public const float GroundDamage = 1.3f;//地面へめり込んだときのダメージ[HP]
    /// <summary>
    /// Seconds that the going-backwards state lasts once entered.
    /// </summary>
    public const float GoBackDuration = 2f;//逆走状態継続時間[sec]
    /// <summary>
    /// Distance tied to the going-backwards state, measured toward the goal.
    /// </summary>
    public const float GoBackDistance = 20f;//ゴールへの距離(逆走距離)
    /// <summary>
    /// Seconds of recovery after falling into a pit.
    /// </summary>
    public const float PitInRecoveryTime = 5f;//穴に落ちたときの回復時間[sec]
    /// <summary>
    /// Seconds spent in the big state.
    /// </summary>
    public const float BigTime = 7f;//ビッグになる時間[sec]
    /// <summary>
    /// Seconds over which the thunder strikes occur.
    /// </summary>
    public const float ThunderTime = 6f;//サンダーの雷が発生する時間[sec]
    /// <summary>
    /// Same value as MaxPlayerCount (8), but the two are separate constants, so changing one leaves
    /// the other as it is.
    /// </summary>
    public const int SelectablePlayerCount = 8; // 選択可能人数
    /// <summary> スタートから停止までの時間[sec] </summary>
	public const float StopInterval = 6f;
    /// <summary>
    /// Vertical gap between characters at the start. Eight characters in one column would span 7
    /// gaps, 7 × 3.5 = 24.5 units.
    /// </summary>
    public const float CharacterYIntervalOnStart = 3.5f;//スタート時のキャラクターのY座標間隔
    /// <summary>
    /// Zero-based index, so 2 refers to the third player.
    /// </summary>
    public const int PlayerIndexOnStartChecker = 2; // スタート地点を基準に表示するプレイヤーのインデックス

    /// <summary>
    /// Seconds after a wipe starts before its window is hidden. At 2 s this comes well before
    /// WipeWindowTimeOut (10 s) is reached.
    /// </summary>
    public const float SecondsWipeWindowHideAfter = 2f;	// ワイプ実行から何秒後に実行ウィンドウを隠すか
    /// <summary>
    /// Seconds before waiting on the wipe window ends.
    /// </summary>
    public const float WipeWindowTimeOut = 10f; // タイムアウト時間(秒

    //
    //アイテムドロップ確率
    //
    public const float ItemDropRatio = 0.8f;

    //
    //地面
    //
    public const float TerrainTopBorder = 42f; // 地面が最も高い場所

    //
    //お邪魔
    //
    public const float NetTimePlacedOnTerrain = 30f; // 地面に設置される存在時間(秒
    /// <summary>
    /// Seconds that a net keeps its slowdown active.
    /// </summary>
    public const float NetSpeedDecreaseTime = 3f; // 減速時間(秒
    /// <summary>
    /// Speed is multiplied by 0.3 while slowed, so a speed of 10 drops to 3 for
    /// NetSpeedDecreaseTime seconds.
    /// </summary>
    public const float NetSpeedDecreaseMultiplier = 0.3f; // 減速時に適用する速度乗数

    //
    //Effect dynamic system template
    //
    /// <summary> キャラクター煙模様に用いるコルーチンの待機時間(秒) </summary>
    public const float CharacterSmokeInterval = 0.1f;
    /// <summary> ミサイル煙模様に用いるコルーチンの待機時間(秒) </summary>
    public const float MissileSmokeInterval = 0.1f;

    //
    //地形に対応した硬さ
    //
    public static readonly Dictionary<eTerrain, eFx> Terrain2DiggigFx = new Dictionary<eTerrain, eFx>() { { eTerrain.suna, eFx.fx_dig_1 }, { eTerrain.tsuchi, eFx.fx_dig_2 }, { eTerrain.nendo, eFx.fx_dig_3 }, { eTerrain.magma, eFx.fx_dig_4 } };

    //
    // パス(master)
    //
    public const string __Resources__PathOnlyRelativeToProject = "Assets/__Resources__/Materials/";
    /// <summary>
    /// Folder relative to a Resources folder, with no Assets prefix; Unity's Resources.Load takes
    /// paths in this form. Every runtime prefab path below starts from it.
    /// </summary>
    private const string PrefabPathOnly = "Prefabs/";
    /// <summary> スプライトアトラスアセット(on realtime) </summary>
    private const string AtlasPathOnly = "AtlasOnRealTime/";
    /// <summary>
    /// Resources-relative JSON folder that every runtime JSON path in this class is built on.
    /// </summary>
    private const string JsonPathOnly = "Json/";
    #region Relative To Project
    /// <summary>
    /// The same prefab folder written from the project root. Only the RelativeToProject prefab
    /// paths build on it, and being private it is reached through those.
    /// </summary>
    private const string PrefabPathOnlyRelativeToProject = "Assets/Resources/Prefabs/"; // (非公開)
    /// <summary>
    /// Project-root form of the JSON folder, used only by the RelativeToProject JSON paths.
    /// </summary>
    private const string JsonPathOnlyRelativeToProject = "Assets/Resources/Json/"; // (非公開)
    #endregion

    //
    // パス(file)
    //
    /// <summary> マーカー用アトラスアセットの実行時ロードパス </summary>
    public const string AtlasMarkerPath = AtlasPathOnly + "MarkerAtlasNew";
    /// <summary> アイテム用アトラスアセットの実行時ロードパス </summary>
    public const string AtlasItemPath = AtlasPathOnly + "ItemiconAtlas";
    /// <summary> ドロップアイテム用アトラスアセットの実行時ロードパス </summary>
    public const string AtlasDropItemPath = AtlasPathOnly + "DropItem";
    /// <summary> HUD用マシンマーカースプライト名のフォーマット </summary>
    public const string HudMachineSpriteNameFormat = "marker_{0}_{1}";
    /// <summary> ドロップアイテムのスプライト名のフォーマット </summary>
    public const string DropItemSpriteNameFormat = "drop_{0}";
    /// <summary> キャラクター情報に関するJSONファイルへのフォーマット </summary>
	public const string CharacterJson = "CharacterData{0:0000}.json";
    /// <summary>
    /// Bare file name shared by the Resources-relative, project-relative and URL camera paths, so
    /// renaming it moves all three together.
    /// </summary>
    public const string CameraJson = "CameraData.json";
    /// <summary>
    /// Bare file name reused by both LocalizedTextJsonPath and LocalizedTextJsonURL.
    /// </summary>
    public const string LocalizedTextJson = "LocalizedText.json";
    /// <summary> カメラ情報に関するJSONファイルへのパス </summary>
    public const string CameraJsonPath = JsonPathOnly + CameraJson;
    /// <summary>
    /// Joined at compile time into "Json/" followed by the LocalizedTextJson file name.
    /// </summary>
    public const string LocalizedTextJsonPath = JsonPathOnly + LocalizedTextJson;
    /// <summary>
    /// Format string: string.Format with 12 gives "Json/CharacterData0012.json". The {0:0000}
    /// specifier pads every ID to at least four digits.
    /// </summary>
    public const string CharacterJsonPathFormat = JsonPathOnly + CharacterJson;
    /// <summary>
    /// Two-digit pad: 5 gives "Json/TreasureSlot05.json", while 123 still prints all three digits.
    /// </summary>
    public const string TreasureSlotJsonPathFormat = JsonPathOnly + "TreasureSlot{0:00}.json";
    /// <summary>
    /// Four-digit pad like the character format: 7 gives "Json/MapObjectData0007.json".
    /// </summary>
    public const string MapObjectJsonPathFormat = JsonPathOnly + "MapObjectData{0:0000}.json";
    /// <summary>
    /// Same slot numbering as TreasureSlotJsonPathFormat with "_Thunder" before the extension, so
    /// slot 5 gives "Json/TreasureSlot05_Thunder.json".
    /// </summary>
    public const string TreasureSlotWithThunderJsonPathFormat = JsonPathOnly + "TreasureSlot{0:00}_Thunder.json";
	#region Relative To Project
    /// <summary>
    /// Resolves to "Assets/Resources/Json/CameraData.json".
    /// </summary>
    public const string CameraJsonPathRelativeToProject = JsonPathOnlyRelativeToProject + CameraJson; // カメラ情報に関するJSONファイルへのパス
	/// <summary>
	/// Formatting with 3 gives "Assets/Resources/Json/CharacterData0003.json".
	/// </summary>
	public const string CharacterJsonPathFormatRelativeToProject = JsonPathOnlyRelativeToProject + CharacterJson; // キャラクター情報に関するJSONファイルへのフォーマット
    /// <summary>
    /// Project-root twin of TreasureSlotJsonPathFormat, with the same two-digit slot pad.
    /// </summary>
    public const string TereasureSlotJsonPathFormatRelativeToProject = JsonPathOnlyRelativeToProject + "TreasureSlot{0:00}.json";
    /// <summary>
    /// Project-root twin of MapObjectJsonPathFormat, with the same four-digit pad.
    /// </summary>
    public const string MapObjectJsonPathFormatRelativeToProject = JsonPathOnlyRelativeToProject + "MapObjectData{0:0000}.json";
    /// <summary>
    /// Holds no {0} placeholder, so string.Format leaves it unchanged and it names a single file.
    /// </summary>
    public const string PlayerDistanceJsonPathFormatRelativeToProject = JsonPathOnlyRelativeToProject + "PlayerDistanceData.json";
    /// <summary>
    /// Also free of placeholders, so it names one fixed file despite the Format suffix.
    /// </summary>
    public const string MiscJsonPathFormatRelativeToProject = JsonPathOnlyRelativeToProject + "Misc.json";
	#endregion

    //
    // パス(runtime loadable)
    //
    #region Machines
    public const string GameEntryCharacterPath = PrefabPathOnly + "Machines/GameEntryCharacter";
    /// <summary>
    /// Resources-relative prefab path without an extension, the form Resources.Load expects.
    /// </summary>
    public const string PCharacterPath = PrefabPathOnly + "Machines/PCharacter";
    /// <summary>
    /// Sibling of PCharacterPath in the same Machines folder.
    /// </summary>
    public const string NPCharacterPath = PrefabPathOnly + "Machines/NPCharacter";
    /// <summary>
    /// Ends with a slash, so callers append a prefab name directly.
    /// </summary>
    public const string FbxPrefabPathOnly = PrefabPathOnly + "Machines/FBXPrefab/";
	#endregion

    #region Ui
    /// <summary>
    /// Resolves to "Prefabs/UI/", and UISubPathOnly nests under it.
    /// </summary>
    public const string UIPathOnly = PrefabPathOnly + "UI/";
    /// <summary>
    /// Resolves to "Prefabs/UI/SubUI/", so changing UIPathOnly moves this folder too.
    /// </summary>
    public const string UISubPathOnly = UIPathOnly + "SubUI/";
    #endregion

    #region Terrain[s]
    /// <summary>
    /// Format: 3 gives "Prefabs/Terrains/Terrain0003", with a four-digit pad and no extension.
    /// </summary>
    public const string TerrainPathFormat = PrefabPathOnly + "Terrains/Terrain{0:0000}";
	#endregion

    #region MapObject
    /// <summary>
    /// Trailing-slash folder; MapObjectsPathOnlyRelativeToProject is its project-root twin.
    /// </summary>
    public const string MapObjectsPathOnly = PrefabPathOnly + "MapObjects/";
	#endregion

	#region Fx
	/// <summary>
	/// Runtime Fx folder; FxPathOnlyRelativeToProject names the same folder from the project root.
	/// </summary>
	public const string FxPathOnly = PrefabPathOnly + "Fx/";
	#endregion

	#region MapParts(Formerly known as "Anas")
	/// <summary>
	/// Runtime folder for the Ana prefabs, with a trailing slash for appending names.
	/// </summary>
	public const string AnaPathOnly = PrefabPathOnly + "Ana/";
	#endregion

	#region Oob
	/// <summary>
	/// Runtime folder for the Others prefabs, with a trailing slash for appending names.
	/// </summary>
	public const string OthersPathOnly = PrefabPathOnly + "Others/";
	#endregion

    #region Relative To Project
    //
    // パス(プロジェクト相対)
    //
    public const string MapObjectsPathOnlyRelativeToProject = PrefabPathOnlyRelativeToProject + "MapObjects/";
	/// <summary>
	/// Resolves to "Assets/Resources/Prefabs/Fx/". The "Fx/" part is written separately here and in
	/// FxPathOnly, so both must be edited together when renaming the folder.
	/// </summary>
	public const string FxPathOnlyRelativeToProject = PrefabPathOnlyRelativeToProject + "Fx/";
	/// <summary>
	/// Project-root twin of AnaPathOnly; the "Ana/" part is likewise written twice.
	/// </summary>
	public const string AnaPathOnlyRelativeToProject = PrefabPathOnlyRelativeToProject + "Ana/";
	/// <summary>
	/// Project-root twin of OthersPathOnly; the "Others/" part is likewise written twice.
	/// </summary>
	public const string OthersPathOnlyRelativeToProject = PrefabPathOnlyRelativeToProject + "Others/";
    #endregion

    //
    // ゲーム
    //
    /// <summary> ゲームで使用する最大人数 </summary>
    public const int MaxPlayerCount = 8;
    /// <summary> ゴール後にキャラクターをロックする距離 </summary>
    public const float CharacterLockDistanceAfterGoal = 75f;

    //
    //ルームCustomProperty
    //
    public const string RoomKeyName = "rn";	// 表示名
    /// <summary>
    /// Room property key for the password. Like RoomKeyName, RoomKeyCourse and RoomKeyTime, it must
    /// be distinct from the other keys and identical on every client that reads the room.
    /// </summary>
    public const string RoomKeyPassword = "pw";	// パスワード
    /// <summary>
    /// Room property key naming the course being played.
    /// </summary>
    public const string RoomKeyCourse = "rc";	// 遊ぶコース
    /// <summary>
    /// Room property key for the time value.
    /// </summary>
    public const string RoomKeyTime = "t";	// タイム

    //
    //プレイヤーの状態
    //
    public const string PlayerKeyStatus = "s";

    #region Objects (Master)
    /// <summary> サウンドマネージャのプレハブへのパス(Resources からの相対パス) </summary>
    public const string SoundManagerPath = PrefabPathOnly + "Sound/SoundManager";
    /// <summary> サーバーマネージャのプレハブへのパス </summary>
    public const string ServerManagerPath = PrefabPathOnly + "Server/AppServerManager";
    /// <summary> スパインハンドラのプレハブへのパス </summary>
    public const string SpineHandlerPath = "Spine/SpineHandler";
    #endregion

    #region Json Url Section
    /// <summary> 外部アセットとして配信されるJSONファイルが置かれているURL </summary>
    public const string JsonURL = "http://data.example/mmgg/json/";
    /// <summary> 外部アセットとして配信されるキャラクター情報に関するJSONファイルへのフォーマット </summary>
    public const string CharacterJsonURL = JsonURL + CharacterJson;
    /// <summary> 外部アセットとして配信されるカメラ情報に関するJSONファイルへのパス </summary>
    public const string CameraJsonURL = JsonURL + CameraJson;
    /// <summary> 外部アセットとして配信されるシフトレバー(0速)に関するJSONファイルへのパス </summary>
    public const string Gear0JsonURL = JsonURL + "Gear0.json";
    /// <summary> 外部アセットとして配信されるシフトレバー(3速)に関するJSONファイルへのパス </summary>
    public const string Gear3JsonURL = JsonURL + "Gear3.json";
    /// <summary> 外部アセットとして配信されるシフトレバー(5速)に関するJSONファイルへのパス </summary>
    public const string Gear5JsonURL = JsonURL + "Gear5.json";
    public const string GearAccelTerrainAdjJsonURL = JsonURL + "GearChisouPenalty.json";
    public const string GearAccelSpeedAdjJsonURL = JsonURL + "GearSpeedPenalty.json";
    /// <summary> 外部アセットとして配信される 言語情報に関するJSON へのURL </summary>
    public const string LocalizedTextJsonURL = JsonURL + LocalizedTextJson;
	#endregion

	#region Misc
	// フィールド上で音が鳴り始める距離の二乗
	public const float DigSoundPlaySqrDistance = 36f / 6f;
	//SE同時再生限界数
	public const int MaxSEReuseCount = 4;
    /// <summary>
    /// Value of 1.4 named for a camera zoom ping-pong.
    /// </summary>
    public const float CamSpeedZoomPingpongValue = 1.4f;
    /// <summary>
    /// Upper end of the tachometer scale, 8000.
    /// </summary>
    public const float TacoMeterMax = 8000f;
    /// <summary> エンジン音ピッチ最大値 </summary>
    public const float EngineSEPitchMax = 1f;
    /// <summary> 雷SEを鳴らすイメージになるピッチしきい値(EngineSEPitchMax x SEPitchThunderedScale) </summary>
    public const float SEPitchThunderedScale = 2.0f;
    /// <summary>
    /// Angle pair for the tachometer: x is 90 and y is -50, so the two ends lie 140 degrees apart.
    /// </summary>
    public static readonly Vector2 TacoMeterAngleMinMax = new Vector2(90, -50);
    /// <summary>
    /// Bound of 0.09 on a change of the normalized tachometer value.
    /// </summary>
    public const float TacoMeterNormalizedValMaxDelta = 0.09f;
    /// <summary> NPC用マシンID始点 </summary>
    public const int NPCMachineIDStart = 1000;
	#endregion

	#region TitleMenu
	//サービス
	public const string Service_URL = "http://company.example/mogmog/service.html";
	//プライバシーポリシー
	public const string PrivacyPolicy_URL = "http://company.example/privacy.html";
	//サポート
	public const string Support_URL = "https://support.example/contact/";
	#endregion

	#region ホワイトホール
	// この距離以下にサンダーを設置
	public const float AddThunderToSlotDistance = 200f;
    #endregion

    #region [MyRoomUI] 対戦関係
    /// <summary>
    /// Fixed room name "_FREE_" for free battle rooms.
    /// </summary>
    public const string sFreeBattleDefaultRoomName = "_FREE_";
    /// <summary>
    /// Countdown seconds before a normal match.
    /// </summary>
    public const float CountDownTime = 3f;
    /// <summary>
    /// Free battle waits ten times as long as a normal match, 30 s against 3 s.
    /// </summary>
    public const float CountDownTime_FreeBattle = 30f;
    // コース選択に共有する基準
    public static readonly int[] SelectableCouse_Short = { 0, 2, 4, 6 };
    /// <summary>
    /// Course indexes for the normal set continue the even sequence of the short set (0 to 6, then
    /// 8 to 14), so the two arrays share no index.
    /// </summary>
    public static readonly int[] SelectableCouse_Normal = { 8, 10, 12, 14 };
	#endregion

	#region Item(Cosmetics)
	//
	//アイテムの初期値
	//
	public const float DefaultItemZ = -5f; // zソート用
    /// <summary>
    /// Seconds a missile lives before timing out.
    /// </summary>
    public const float DefaultMissileTimeout = 8.5f; // ミサイル生存時間(秒

    //
    //マシンの初期値
    //
    public const int DefaultMachineID = (int)eMachineType.Mogu;
    /// <summary>
    /// Cast to int at compile time like DefaultMachineID, so this int matches the enum member as
    /// compiled.
    /// </summary>
    public const int DefaultMachineColor = (int)eMachineColorType.Blue;

    //
    //表示の色定義
    //
    public static readonly Color DisableMulColor = new Color(0.2f, 0.2f, 0.2f);

    //
    //フェードアウト速度
    //
    public const float FadeSpeed = 1f;
	#endregion

	#region [TreasureSlot => GameLevel] レベル関係
	/// <summary>
	/// Highest level, stored as the int value of eGameLevel.LV5.
	/// </summary>
	public const int GameLevelMax = (int)eGameLevel.LV5; // Lv.5まで
    /// <summary>
    /// 1 × 30 × 24 × 60 × 60 = 2,592,000 seconds, thirty days, which fits easily in an int.
    /// </summary>
    public const int AdFreeTimeSpanSec = 1 * 30 * 24 * 60 * 60; // 広告を時間を無効化した場合の有効時間[sec]
    /// <summary>
    /// Two hints per level tag, so three tags would need six hints.
    /// </summary>
    public const int TipsPerLevel = 2; // レベルタグ ひとつあたりのヒント情報数

    // Lv5に必要な時間
    public static readonly TimeSpan Lv5UnlockTimeRecord = new TimeSpan(0, 6, 0);
    #endregion

 #region OnGUIデバッグメッセージ
    /// <summary> OnGUIで記載するフォントサイズ </summary>
    public const int OnGUIFontSize = 42;
    /// <summary>
    /// Seconds each entry in the debug damage log stays on screen.
    /// </summary>
    public const float DebugDamageLogShowingTime = 15.0f; // デバッグログリストに記載された記録を表示する秒数
	#endregion

	/// <summary>
	/// Environment.NewLine is "\r\n" on Windows and "\n" on other platforms, so text built with it
	/// differs by platform. Because it is a run-time value, it cannot be const.
	/// </summary>
	public static readonly string NewLine = Environment.NewLine;
    #region UnityAnalytics
    /// <summary>
    /// Analytics event names are static readonly rather than const, so they cannot appear in switch
    /// case labels or attribute arguments.
    /// </summary>
    public static readonly string UnityAnalyticsEventName_LevelUp = "LevelUp";
    public static readonly string UnityAnalyticsEventName_BuyRuby = "BuyRuby";
    public static readonly string UnityAnalyticsEventName_BuyGold = "BuyGold";
    public static readonly string UnityAnalyticsEventName_BuyMachine = "BuyMachine";
    public static readonly string UnityAnalyticsEventName_BuyColor = "BuyColor";
    public static readonly string UnityAnalyticsEventName_AdUnlock = "AdUnlock";
    /// <summary>
    /// Host and Guest are separate event names, so hosting and joining are reported apart.
    /// </summary>
    public static readonly string UnityAnalyticsEventName_Host = "Host";
    public static readonly string UnityAnalyticsEventName_Guest = "Guest";
    /// <summary>
    /// Free battle gets its own event name, separate from Host and Guest.
    /// </summary>
    public static readonly string UnityAnalyticsEventName_FreeBattle = "FreeBattle";

    // ※ (以下tag名) 以下、ジェネリック式アナリティクスのタグ名コレクション
    /// <summary> レベル情報ログ差異時のタグ名 </summary>
    public static readonly string LogBaseAnalyticsTagName_Level = "Level";
    /// <summary> ルビー情報ログ差異時のタグ名 </summary>
    public static readonly string LogBaseAnalyticsTagName_Ruby = "Ruby";
    /// <summary> ゴールド情報ログ差異時のタグ名 </summary>
    public static readonly string LogBaseAnalyticsTagName_Gold = "Gold";
    #endregion

    #region Cosmetics Json Elements
    /// <summary> アンロック状態 </summary>
    public const string STATE_UNLOCKED = "0";

    /// <summary> 選択可能 </summary>
    public const string STATE_HAVE = "1";

    /// <summary> ロック状態 </summary>
    public const string STATE_LOCKED = "2";

    /// <summary> マシンID変更用書式 </summary>
    public const string MACHINEID_FORMAT = "0000";

    /// <summary>
    /// Separator inside each color entry of MachineColorList. The fields are color number, state,
    /// icon name, a name such as body_04red, price and three more numbers, for example
    /// "6|0|mc6|body_06black|750000|57|55|52".
    /// </summary>
    public const char COLORPARAM_DELIMITER = '|';
    /// <summary>
    /// Index of the machine ID inside a MachineParamList row. The ID is stored zero-padded with
    /// MACHINEID_FORMAT, so 3 becomes "0003".
    /// </summary>
    public const int MACHINEPARAM_KEY_ID = 0;
    /// <summary>
    /// Index 9 of each MachineParamList row holds one of the STATE_ strings. In the built-in table
    /// the first row is STATE_HAVE and the other seven are STATE_LOCKED.
    /// </summary>
    public const int MACHINEPARAM_KEY_STATE = 9;
    /// <summary>
    /// Index 10 holds the price string that GetMachinePrice reads; a row needs all 11 fields for
    /// this index to exist.
    /// </summary>
    public const int MACHINEPARAM_KEY_PRICE = 10;
    /// <summary>
    /// Index of the machine ID inside a MachineColorList row. Index 1 holds the preview icon, and
    /// the packed color entries start at index 2.
    /// </summary>
    public const int COLORPARAM_KEY_ID = 0;
    /// <summary>
    /// Position of the color number after splitting a color entry on COLORPARAM_DELIMITER;
    /// GetColorPrice matches the requested color against it.
    /// </summary>
    public const int COLORPARAM_STRDATA_COLOR_IDX = 0;
    /// <summary>
    /// Position of the STATE_ string within a split color entry.
    /// </summary>
    public const int COLORPARAM_STRDATA_STATE_IDX = 1;
    /// <summary>
    /// Position of the price within a split color entry, read by GetColorPrice.
    /// </summary>
    public const int COLORPARAM_STRDATA_PRICE_IDX = 4;

    /// <summary>
    /// Price string for every built-in machine row, parsed to 1000000 by GetMachinePrice.
    /// </summary>
    public const string MACHINE_PRICE = "1000000";
    /// <summary>
    /// Regular color price, 500000.
    /// </summary>
    public const string COLOR_PRICE = "500000";
    /// <summary>
    /// Higher color price, 750000, used by some color entries in place of COLOR_PRICE.
    /// </summary>
    public const string COLOR_SPECIAL_PRICE = "750000";

    /// <summary>
    /// マシンIDをキーとした、マシン情報のリスト
    /// ※リストの構成
    /// 0:マシンID 1~6:パラメータ 7:iconName 8:markerName 9:State 10:price
    /// </summary>
    public static readonly List<List<string>> MachineParamList = new List<List<string>>
    {
        new List<string>{
             ((int)eMachineType.Mogu).ToString(MACHINEID_FORMAT),
             "1",
             "3",
             "2",
             "1",
             "3",
             "1",
             "mn2",
             "mg1",
             STATE_HAVE,
             MACHINE_PRICE,},

        new List<string>{
             ((int)eMachineType.RollerBattler).ToString(MACHINEID_FORMAT),
             "1",
             "1",
             "1",
             "3",
             "1",
             "3",
             "mn7",
             "mg3",
             STATE_LOCKED,
             MACHINE_PRICE,},

        new List<string>{
             ((int)eMachineType.SingleDriller).ToString(MACHINEID_FORMAT),
             "2",
             "2",
             "2",
             "2",
             "2",
             "1",
             "mn5",
             "mg3",
             STATE_LOCKED,
             MACHINE_PRICE,},

        new List<string>{
             ((int)eMachineType.TwinDrillStar).ToString(MACHINEID_FORMAT),
             "3",
             "1",
             "1",
             "3",
             "1",
             "2",
             "mn1",
             "mg5",
             STATE_LOCKED,
             MACHINE_PRICE,},

        new List<string>{
             ((int)eMachineType.KongBattler).ToString(MACHINEID_FORMAT),
             "2",
             "1",
             "1",
             "3",
             "2",
             "2",
             "mn4",
             "mg1",
             STATE_LOCKED,
             MACHINE_PRICE,},

        new List<string>{
             ((int)eMachineType.Takoashi).ToString(MACHINEID_FORMAT),
             "3",
             "1",
             "3",
             "1",
             "3",
             "1",
             "mn6",
             "mg5",
             STATE_LOCKED,
             MACHINE_PRICE,},

        new List<string>{
             ((int)eMachineType.ShellBall).ToString(MACHINEID_FORMAT),
             "1",
             "3",
             "3",
             "1",
             "3",
             "1",
             "mn8",
             "mg3",
             STATE_LOCKED,
             MACHINE_PRICE,},

        new List<string>{
             ((int)eMachineType.WoodyWonder).ToString(MACHINEID_FORMAT),
             "2",
             "2",
             "1",
             "2",
             "2",
             "2",
             "mn3",
             "mg1",
             STATE_LOCKED,
             MACHINE_PRICE,}

    };

    /// <summary>
    /// マシンカラーごとの価格などのリスト
    /// ※リストの構成（JSON からこの順に値が代入されているはず）
    /// ※引数 機体ID、プレビュー用アイコン名、色1、色1・・・
    /// </summary>
    public static readonly List<List<string>> MachineColorList = new List<List<string>>
    {
        new List<string>{
            ((int)eMachineType.Mogu).ToString(MACHINEID_FORMAT),
            "mn2",
            "1"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc1"
            + COLORPARAM_DELIMITER
            + "body_04red"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "57"
            + COLORPARAM_DELIMITER
            + "44",

            "2"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc2"
            + COLORPARAM_DELIMITER
            + "body_02blue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "36"
            + COLORPARAM_DELIMITER
            + "247"
            + COLORPARAM_DELIMITER
            + "254",

            "3"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc3"
            + COLORPARAM_DELIMITER
            + "body_01pink"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "219"
            + COLORPARAM_DELIMITER
            + "159"
            + COLORPARAM_DELIMITER
            + "221",

            "4"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc4"
            + COLORPARAM_DELIMITER
            + "body_01yellow"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "193"
            + COLORPARAM_DELIMITER
            + "53",

            "5"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc5"
            + COLORPARAM_DELIMITER
            + "body_05green"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "79"
            + COLORPARAM_DELIMITER
            + "237"
            + COLORPARAM_DELIMITER
            + "60",

            "6"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc6"
            + COLORPARAM_DELIMITER
            + "body_06black"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "57"
            + COLORPARAM_DELIMITER
            + "55"
            + COLORPARAM_DELIMITER
            + "52",

            "7"
            +COLORPARAM_DELIMITER
            +STATE_UNLOCKED
            +COLORPARAM_DELIMITER
            +"mc7"
            +COLORPARAM_DELIMITER
            +"body_06white"
            +COLORPARAM_DELIMITER
            +COLOR_SPECIAL_PRICE
            +COLORPARAM_DELIMITER
            +"255"
            +COLORPARAM_DELIMITER
            +"255"
            +COLORPARAM_DELIMITER
            +"255",},

        new List<string>{
            ((int)eMachineType.RollerBattler).ToString(MACHINEID_FORMAT),
            "mn7",
            "1"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc2"
            + COLORPARAM_DELIMITER
            + "RollerBattler_01blue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "13"
            + COLORPARAM_DELIMITER
            + "232"
            + COLORPARAM_DELIMITER
            + "228",
            "2"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc8"
            + COLORPARAM_DELIMITER
            + "RollerBattler_02deepblue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "48"
            + COLORPARAM_DELIMITER
            + "114"
            + COLORPARAM_DELIMITER
            + "198",
            "3"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc1"
            + COLORPARAM_DELIMITER
            + "RollerBattler_03red"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "135"
            + COLORPARAM_DELIMITER
            + "24"
            + COLORPARAM_DELIMITER
            + "29",
            "4"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc4"
            + COLORPARAM_DELIMITER
            + "RollerBattler_04yellow"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "182"
            + COLORPARAM_DELIMITER
            + "128"
            + COLORPARAM_DELIMITER
            + "71",
            "5"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc5"
            + COLORPARAM_DELIMITER
            + "RollerBattler_05green"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "50"
            + COLORPARAM_DELIMITER
            + "126"
            + COLORPARAM_DELIMITER
            + "32",
            "6"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc6"
            + COLORPARAM_DELIMITER
            + "RollerBattler_06black"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "46"
            + COLORPARAM_DELIMITER
            + "50"
            + COLORPARAM_DELIMITER
            + "41",
            "7"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc9"
            + COLORPARAM_DELIMITER
            + "RollerBattler_07beige"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "209"
            + COLORPARAM_DELIMITER
            + "198"
            + COLORPARAM_DELIMITER
            + "201"
        },

        new List<string>{
            ((int)eMachineType.WoodyWonder).ToString(MACHINEID_FORMAT),
            "mn3",
            "1"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc10"
            + COLORPARAM_DELIMITER
            + "tex_01brown"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "166"
            + COLORPARAM_DELIMITER
            + "118"
            + COLORPARAM_DELIMITER
            + "35",
            "2"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc7"
            + COLORPARAM_DELIMITER
            + "tex_02white"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "222"
            + COLORPARAM_DELIMITER
            + "209"
            + COLORPARAM_DELIMITER
            + "176"
        },

        new List<string>{
            ((int)eMachineType.Takoashi).ToString(MACHINEID_FORMAT),
            "mn6",
            "7"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc9"
            + COLORPARAM_DELIMITER
            + "Takoashi_07beige"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "197"
            + COLORPARAM_DELIMITER
            + "187"
            + COLORPARAM_DELIMITER
            + "156",
            "1"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc10"
            + COLORPARAM_DELIMITER
            + "multileg_01brown"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "206"
            + COLORPARAM_DELIMITER
            + "58"
            + COLORPARAM_DELIMITER
            + "8",
            "2"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc2"
            + COLORPARAM_DELIMITER
            + "multileg_02blue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "32"
            + COLORPARAM_DELIMITER
            + "232"
            + COLORPARAM_DELIMITER
            + "198",
            "3"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc8"
            + COLORPARAM_DELIMITER
            + "multileg_03deep-blue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "40"
            + COLORPARAM_DELIMITER
            + "148"
            + COLORPARAM_DELIMITER
            + "217",
            "4"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc4"
            + COLORPARAM_DELIMITER
            + "multileg_04yellow"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "222"
            + COLORPARAM_DELIMITER
            + "54",
            "5"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc5"
            + COLORPARAM_DELIMITER
            + "multileg_05green"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "65"
            + COLORPARAM_DELIMITER
            + "136"
            + COLORPARAM_DELIMITER
            + "3",
            "6"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc6"
            + COLORPARAM_DELIMITER
            + "multileg_06black"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "45"
            + COLORPARAM_DELIMITER
            + "47"
            + COLORPARAM_DELIMITER
            + "45"
        },

        new List<string>{
            ((int)eMachineType.TwinDrillStar).ToString(MACHINEID_FORMAT),
            "mn1",
            "1"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc4"
            + COLORPARAM_DELIMITER
            + "TwinDrillStar_01yellow"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "199"
            + COLORPARAM_DELIMITER
            + "6",
            "2"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc2"
            + COLORPARAM_DELIMITER
            + "TwinDrillStar_02blue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "94"
            + COLORPARAM_DELIMITER
            + "208"
            + COLORPARAM_DELIMITER
            + "184",
            "3"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc11"
            + COLORPARAM_DELIMITER
            + "TwinDrillStar_03pueple"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "149"
            + COLORPARAM_DELIMITER
            + "83"
            + COLORPARAM_DELIMITER
            + "204",
            "4"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc1"
            + COLORPARAM_DELIMITER
            + "TwinDrillStar_04red"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "198"
            + COLORPARAM_DELIMITER
            + "80"
            + COLORPARAM_DELIMITER
            + "108",
            "5"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc10"
            + COLORPARAM_DELIMITER
            + "TwinDrillStar_05brown"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "189"
            + COLORPARAM_DELIMITER
            + "114"
            + COLORPARAM_DELIMITER
            + "82",
            "6"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc6"
            + COLORPARAM_DELIMITER
            + "TwinDrillStar_06black"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "36"
            + COLORPARAM_DELIMITER
            + "36"
            + COLORPARAM_DELIMITER
            + "36",
            "7"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc9"
            + COLORPARAM_DELIMITER
            + "TwinDrillStar_07beige"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "224"
            + COLORPARAM_DELIMITER
            + "219"
            + COLORPARAM_DELIMITER
            + "212"
        },

        new List<string>{
            ((int)eMachineType.KongBattler).ToString(MACHINEID_FORMAT),
            "mn4",
            "1"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc6"
            + COLORPARAM_DELIMITER
            + "KongBattler_06black"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "57"
            + COLORPARAM_DELIMITER
            + "48"
            + COLORPARAM_DELIMITER
            + "37",
            "2"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc2"
            + COLORPARAM_DELIMITER
            + "KongBattler_02blue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "117"
            + COLORPARAM_DELIMITER
            + "210"
            + COLORPARAM_DELIMITER
            + "150",
            "3"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc11"
            + COLORPARAM_DELIMITER
            + "KongBattler_03pueple"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "147"
            + COLORPARAM_DELIMITER
            + "114"
            + COLORPARAM_DELIMITER
            + "149",
            "4"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc1"
            + COLORPARAM_DELIMITER
            + "KongBattler_04red"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "23"
            + COLORPARAM_DELIMITER
            + "11",
            "5"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc5"
            + COLORPARAM_DELIMITER
            + "KongBattler_05green"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "122"
            + COLORPARAM_DELIMITER
            + "137"
            + COLORPARAM_DELIMITER
            + "58",
            "6"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc4"
            + COLORPARAM_DELIMITER
            + "KongBattler_01yellow"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "182"
            + COLORPARAM_DELIMITER
            + "10",
            "7"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc9"
            + COLORPARAM_DELIMITER
            + "KongBattler_07beige"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "225"
            + COLORPARAM_DELIMITER
            + "209"
        },

        new List<string>{
            ((int)eMachineType.SingleDriller).ToString(MACHINEID_FORMAT),
            "mn5",
            "1"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc12"
            + COLORPARAM_DELIMITER
            + "SingleDriller_01orenge"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "112"
            + COLORPARAM_DELIMITER
            + "3",
            "2"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc2"
            + COLORPARAM_DELIMITER
            + "SingleDriller_02blue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "15"
            + COLORPARAM_DELIMITER
            + "194"
            + COLORPARAM_DELIMITER
            + "255",
            "3"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc11"
            + COLORPARAM_DELIMITER
            + "SingleDriller_03pueple"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "65"
            + COLORPARAM_DELIMITER
            + "57"
            + COLORPARAM_DELIMITER
            + "188",
            "4"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc4"
            + COLORPARAM_DELIMITER
            + "SingleDriller_04yellow"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "238"
            + COLORPARAM_DELIMITER
            + "12",
            "5"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc5"
            + COLORPARAM_DELIMITER
            + "SingleDriller_05green"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "48"
            + COLORPARAM_DELIMITER
            + "118"
            + COLORPARAM_DELIMITER
            + "51",
            "6"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc6"
            + COLORPARAM_DELIMITER
            + "SingleDriller_06black"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "86"
            + COLORPARAM_DELIMITER
            + "73"
            + COLORPARAM_DELIMITER
            + "46",
            "7"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc9"
            + COLORPARAM_DELIMITER
            + "SingleDriller_07beige"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "217"
            + COLORPARAM_DELIMITER
            + "189"
            + COLORPARAM_DELIMITER
            + "136"
        },

        new List<string>{
            ((int)eMachineType.ShellBall).ToString(MACHINEID_FORMAT),
            "mn8",
            "1"
            + COLORPARAM_DELIMITER
            + STATE_HAVE
            + COLORPARAM_DELIMITER
            + "mc5"
            + COLORPARAM_DELIMITER
            + "shellball_01green"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "131"
            + COLORPARAM_DELIMITER
            + "176"
            + COLORPARAM_DELIMITER
            + "33",
            "2"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc2"
            + COLORPARAM_DELIMITER
            + "shellball_02blue"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "39"
            + COLORPARAM_DELIMITER
            + "123"
            + COLORPARAM_DELIMITER
            + "188",
            "3"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc11"
            + COLORPARAM_DELIMITER
            + "shellball_03pueple"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "116"
            + COLORPARAM_DELIMITER
            + "80"
            + COLORPARAM_DELIMITER
            + "149",
            "4"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc4"
            + COLORPARAM_DELIMITER
            + "shellball_04yellow"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "255"
            + COLORPARAM_DELIMITER
            + "201"
            + COLORPARAM_DELIMITER
            + "47",
            "5"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc10"
            + COLORPARAM_DELIMITER
            + "shellball_05brown"
            + COLORPARAM_DELIMITER
            + COLOR_PRICE
            + COLORPARAM_DELIMITER
            + "148"
            + COLORPARAM_DELIMITER
            + "61"
            + COLORPARAM_DELIMITER
            + "37",
            "6"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc6"
            + COLORPARAM_DELIMITER
            + "shellball_06black"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "52"
            + COLORPARAM_DELIMITER
            + "43"
            + COLORPARAM_DELIMITER
            + "31",
            "7"
            + COLORPARAM_DELIMITER
            + STATE_UNLOCKED
            + COLORPARAM_DELIMITER
            + "mc9"
            + COLORPARAM_DELIMITER
            + "shellball_07beige"
            + COLORPARAM_DELIMITER
            + COLOR_SPECIAL_PRICE
            + COLORPARAM_DELIMITER
            + "205"
            + COLORPARAM_DELIMITER
            + "173"
            + COLORPARAM_DELIMITER
            + "120"
        }

    };

    /// <summary> 指定されたマシンのパラメータリストを返す </summary>
    public static List<string> GetMachineParam(int i_iMachineType)
    {
        // Parses each row's first string as an integer until one equals the requested ID, so
        // "0003" matches 3. List.Find returns null when no row matches, and a row whose first
        // string is not a number throws FormatException when reached.
        return MachineParamList.Find(d => Convert.ToInt32(d[0]) == i_iMachineType);
    }

    /// <summary> 指定されたマシンのパラメータリストを返す </summary>
    public static List<string> GetMachineParam(eMachineType i_eMachineType)
    {
        // Casts the enum to its int value and reuses the integer lookup.
        return GetMachineParam((int)i_eMachineType);
    }

    /// <summary> 指定されたマシンの価格を返す </summary>
    public static int GetMachinePrice(int i_iMachineType)
    {
        // Fallback returned when no row exists for the machine.
        int iPrice = 0;
        // Searches MachineParamList only.
        var list = GetMachineParam(i_iMachineType);

        // A missing machine yields 0 instead of an exception.
        if (list == null) { return iPrice; }

        // Reads index 10. For every built-in row that is MACHINE_PRICE, so the result is 1000000.
        // A row shorter than 11 fields would throw ArgumentOutOfRangeException here.
        return Convert.ToInt32(list[MACHINEPARAM_KEY_PRICE]);
    }

    /// <summary> 指定されたマシンの価格を返す </summary>
    public static int GetMachinePrice(eMachineType i_eMachineType)
    {
        // Enum overload forwarding to the integer version.
        return GetMachinePrice((int)i_eMachineType);
    }

    /// <summary> 指定されたマシンのカラー情報のリストを返す </summary>
    public static List<string> GetMachineColorParam(List<List<string>> i_ParamList, int i_iMachineType)
    {
        // Same ID match as GetMachineParam, but over a caller-supplied list laid out like
        // MachineColorList; returns null when nothing matches.
        return i_ParamList.Find(d => Convert.ToInt32(d[0]) == i_iMachineType);
    }

    /// <summary> 指定されたマシンのカラー情報のリストを返す </summary>
    /// <param name="i_ParamList"> 指定されたマシンのカラー情報を探すリスト </param>
    /// <param name="i_eMachineType"> 探したいマシンの種類 </param>
    /// <returns> 指定されたマシンのカラー情報のリスト </returns>
    public static List<string> GetMachineColorParam(List<List<string>> i_ParamList, eMachineType i_eMachineType)
    {
        // Casts the enum and forwards to the integer search over the given list.
        return GetMachineColorParam(i_ParamList, (int)i_eMachineType);
    }

    /// <summary> 指定されたマシンのカラー情報のリストを返す </summary>
    public static List<string> GetMachineColorParam(int i_iMachineType)
    {
        // Uses the built-in MachineColorList as the list to search.
        return GetMachineColorParam(MachineColorList, i_iMachineType);
    }

    /// <summary> 指定されたマシンのカラー情報のリストを返す </summary>
    public static List<string> GetMachineColorParam(eMachineType i_eMachineType)
    {
        // Enum form of the built-in color lookup.
        return GetMachineColorParam((int)i_eMachineType);
    }

    /// <summary> 指定されたマシンのカラー情報のリストのインデックスを返す </summary>
    public static int FindMachineColorParamIndex(List<List<string>> i_ParamList, int i_iMachineType)
    {
        // Same ID match, but returns the row position. List.FindIndex gives -1 when no row
        // matches, so check the result before indexing with it.
        return i_ParamList.FindIndex(d => Convert.ToInt32(d[0]) == i_iMachineType);
    }

    /// <summary> 指定されたマシンのカラー情報のリストのインデックスを返す </summary>
    /// <param name="i_ParamList"> 指定されたマシンのカラー情報を探すリスト </param>
    /// <param name="i_eMachineType"> 探したいマシンの種類 </param>
    /// <returns> 指定されたマシンのカラー情報のリストのインデックス </returns>
    public static int FindMachineColorParamIndex(List<List<string>> i_ParamList, eMachineType i_eMachineType)
    {
        // Casts the enum and forwards to the integer index search.
        return FindMachineColorParamIndex(i_ParamList, (int)i_eMachineType);
    }

    /// <summary> 指定されたマシンのカラーの価格を返す </summary>
    public static int GetColorPrice(int i_iMachineType, int i_iMachineColor)
    {
        // Stays 0 when either the machine or the color is not found.
        int iPrice = 0;
        // Searches the built-in MachineColorList, not a list passed in.
        var list = GetMachineColorParam(i_iMachineType);

        if (list == null) { return iPrice; }

        // Walks every string of the row, including the ID at index 0 and the icon name at index 1.
        foreach (string StrData in list)
        {
            // The ID and icon strings contain no delimiter, so only packed color entries reach the
            // split.
            if (StrData.Contains(COLORPARAM_DELIMITER.ToString()))
            {
                // For "3|0|mc3|body_01pink|500000|219|159|221" this yields eight parts.
                var data = StrData.Split(COLORPARAM_DELIMITER);

                // Parses part 0; in the example above, color 3 matches a request for 3.
                if (Convert.ToInt32(data[COLORPARAM_STRDATA_COLOR_IDX]) == i_iMachineColor)
                {
                    // Part 4 is the price, 500000 in the example.
                    iPrice = Convert.ToInt32(data[COLORPARAM_STRDATA_PRICE_IDX]);
                    // Stops at the first matching color number, so a duplicate number later in the
                    // row is never read.
                    break;
                }
            }
        }

        // Either the matched price or the 0 fallback.
        return iPrice;
    }

    /// <summary> 指定されたマシンのデフォルトカラー情報を返す </summary>
    public static int GetDefaultColor(eMachineType i_eMachineType)
    {
        // Blue is the result for every machine the switch does not name.
        int iColor = (int)eMachineColorType.Blue;

        // Takoashi is the only case; every other value, including NONE and MAX, keeps Blue.
        switch (i_eMachineType)
        {
            case eMachineType.Takoashi:
                // Takoashi's color row is the only one that opens with entry "7", a beige name
                // marked STATE_HAVE, where the other rows open with "1".
                iColor = (int)eMachineColorType.Beige;
                break;
        }

        // Equals DefaultMachineColor for every machine except Takoashi.
        return iColor;
    }
    #endregion
}
