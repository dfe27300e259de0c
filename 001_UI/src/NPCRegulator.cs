/*
 * Drives the NPCs from one controller. It keeps lists of players and NPCs reported through
 * OnCharactorAdd and OnCharactorRemove, loads trap positions for the current terrain in Start, and
 * runs a timed state machine in Update. After 3 seconds it gives each NPC random behaviour
 * parameters and waits 4 more seconds. From then on, every 0.1 seconds, it scans each NPC's
 * surroundings and passes the results to the NPC: direction masks for nearby nets and traps,
 * players and other NPCs, a terrain code, the camera bearing and a rank value. When networked,
 * only the host runs any of it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 3-5 NPCの統括スクリプト NPC進行制御
/// </summary>
public class NPCRegulator : ManagedUpdateNormerelBehaviour {

  static readonly bool LOGS_OUTPUT = false;	/// ログの出力 デバッグ用

  /// <summary>
  /// Stages of Update's state machine: Initial hands out NPC parameters, Wait holds, and Survey
  /// runs the periodic scans. StateNumber stores the stage as an int.
  /// </summary>
  enum States {
		Initial,
		Wait,
		Survey,
		Reserve
	};

	/// <summary>
	/// Starts in Initial, and only Update changes it.
	/// </summary>
	private int StateNumber = (int)States.Initial;

	/// <summary>
	/// Seconds spent in the current stage. Initial and Wait compare it against 3 and 4 seconds and
	/// reset it to 0 when they hand over to the next stage.
	/// </summary>
	private float TimeCounter;              /// 時間経過のカウンター
	/// <summary>
	/// Time owed to the survey cadence. Survey subtracts REACTION_TIME only once per Update, so
	/// with frames longer than 0.1 s the surplus carries over, but at most one survey runs per
	/// call.
	/// </summary>
	private float TickCounter;              /// 反応時刻カウンター
	private float WaitCounter;              /// 一時停止カウンター

	/// <summary>
	/// Interval between surveys: with TickCounter at 0.13 the survey runs and 0.03 is kept toward
	/// the next one.
	/// </summary>
	const float REACTION_TIME = 0.1f;		/// NPC反応時間(0.1秒標準)

  /// <summary>
  /// Base detection radii: O for net objects and traps, P for players, N for other NPCs. Each is
  /// scaled per direction sector by the RANGE factors.
  /// </summary>
  const float RADIUS_O = 25.0f;	/// 半径25m
  const float RADIUS_P = 20.0f;	/// 半径20m
  const float RADIUS_N = 15.0f;	/// 半径15m

/// 方角の角度

  const float ANGLE_1 = 0.0f;		   /// 北
  /// <summary>
  /// Compass bearings clockwise from north, as GetDirection returns them. The W values are the
  /// sector edges SimpleDirection tests, so sectors are 60 degrees wide north and south, 45 for the
  /// diagonals and 30 east and west.
  /// </summary>
  const float ANGLE_1W = 30.0f;    /// 北周辺
  const float ANGLE_2 = 60.0f;		 /// 東北
  const float ANGLE_2W = 75.0f;	   /// 東北周辺
  const float ANGLE_3 = 90.0f;		 /// 東
  const float ANGLE_3W = 105.0f;	 /// 東周辺
  const float ANGLE_4 = 120.0f;		 /// 東南
  const float ANGLE_4W = 150.0f;	 /// 東南周辺
  const float ANGLE_5 = 180.0f;		 /// 南
  const float ANGLE_5W = 210.0f;	 /// 南周辺
  const float ANGLE_6 = 240.0f;		 /// 南西
  const float ANGLE_6W = 255.0f;	 /// 南西周辺
  const float ANGLE_7 = 270.0f;		 /// 西
  const float ANGLE_7W = 285.0f;	 /// 西周辺
  const float ANGLE_8 = 300.0f;		 /// 西北
  const float ANGLE_8W = 330.0f;	 /// 西北周辺
  const float ANGLE_9 = 360.0f;		 /// 北

/// 斜め移動時の倍数（3-4および4-6を参照）

  const float RANGE_1 = 0.5f;
  /// <summary>
  /// Indexed by SimpleDirection sector, from 1 (north) to 8 (north-west). A hit counts when the
  /// distance is below radius times factor, so with RADIUS_O at 25 the limits are 12.5 north and
  /// south, 9.475 diagonally and 25 east and west; sector 3 uses the bare radius.
  /// </summary>
  const float RANGE_2 = 0.379f;
  const float RANGE_3 = 1.0f;
  const float RANGE_4 = 0.379f;
  const float RANGE_5 = 0.5f;
  const float RANGE_6 = 0.379f;
  const float RANGE_7 = 1.0f;
  const float RANGE_8 = 0.379f;

  /// <summary>
  /// Bearing GetDirection returns when both points coincide. It equals north, so callers cannot
  /// tell the two cases apart.
  /// </summary>
  const float UNDEFINED_FLOAT = 0.0f;	/// 未定義または無点(0)

	/// <summary>
	/// Its x and y position is used as the camera point whose sector, bearing and distance go to
	/// SetHostCamera.
	/// </summary>
	public GameObject CamerasParent;        /// key5-1プレイヤー制御カメラ
	public GameObject PlayersParent;        /// プレイヤー親のオブジェクト
	public GameObject NPCsParent;           /// NPC親のオブジェクト
  /// <summary>
  /// Only direct children named net(Clone) are collected as avoidance objects, and the list is
  /// rebuilt on each survey.
  /// </summary>
  public GameObject ObjectsParent;        /// NPC回避ギミックの親のオブジェクト
  /// <summary>
  /// Start inspects only the name of its first child to pick the map JSON.
  /// </summary>
  public GameObject TerrainsParent;       /// マップ地形の親のオブジェクト

	/// <summary>
	/// Queried once per NPC per survey for the terrain code that becomes PlayerOnStratum.
	/// </summary>
	public TerrainStratumData terrainStratumData; /// プレイヤー位置からNPC行動制限に必要なデータを管理
	
	/// <summary>
	/// Filled and emptied by OnCharactorAdd and OnCharactorRemove. Entries can be null or
	/// destroyed, so each loop over these lists checks before use.
	/// </summary>
	List<GameObject> PMembers = new List<GameObject>();					                /// プレイヤー配列の参照
	List<GameObject> NPCMembers = new List<GameObject>();		                      /// NPC配列の参照
  List<GameObject> ObjectsMembers = new List<GameObject>();	                    /// 回避ギミック配列の参照

  /// <summary>
  /// Each entry is an {x, y} pair parsed in Start; unlike ObjectsMembers, it is not rebuilt during
  /// play.
  /// </summary>
  List<float[]> AvoidTraps = new List<float[]>();	                              /// 単純な罠リストの参照

  /// <summary>
  /// Recomputed on every survey: PlayerCounter counts live players, TotalCounter counts live
  /// players plus NPCs, and RankingCounter is derived separately for each NPC.
  /// </summary>
  int PlayerCounter;                                                            /// プレイヤー数カウンター
  int TotalCounter;                                                             /// マッチ総数カウンター
  int RankingCounter;                                                           /// NPC順位カウンター

  string FileName = "19700101-000000";                                          /// ログ用のファイル名

  /// <summary>
  /// Set from GlobalData.Instance in Start before SetupDebugSetting reads it. Survey also reads its
  /// stratum-only flag directly.
  /// </summary>
  GlobalData CacheGlobalData;                                                   /// グローバルデータのキャッシュ

	// Staticな乱数テーブル
	static Dictionary<string, int> rn;

  // デバッグ用：プレイヤーに隣接する地形を常時監視するか (地形回避のみのNPC行動向け) key5-5-6-6
  public static bool DBG_AVOID_STRATUM_ONLY = true;

	// オブジェクトの方位を戻す
	private float ClipDirection360(float direction) {
		// Wraps by one turn only: -30 becomes 330 and 370 becomes 10, but -400 or 800 stay out of
		// range. The raw values GetDirection passes in always lie within one turn of the range.
		if (direction < 0) { return ANGLE_9 + direction; }
		else if (direction >= ANGLE_9) { return direction - ANGLE_9; }
		return direction;
	}
	/// <summary>
	/// Shifts a bearing into [-180, 180): 270 becomes 450 after adding 180, wraps to 90, and comes
	/// back as -90.
	/// </summary>
	private float ClipDirection180(float direction) {
		direction = ClipDirection360(direction);
		direction += ANGLE_5;
		if (direction >= ANGLE_9) { direction -= ANGLE_9; }
		return direction - ANGLE_5;
	}
	// 第1、第2ポイントの方位を取得(360度法)
	private float GetDirection(float x1, float y1, float x2, float y2) {
		// Coincident points have no bearing, so UNDEFINED_FLOAT (0) is returned.
		if ((x2 - x1) == 0.0f && (y2 - y1) == 0.0f) { return UNDEFINED_FLOAT; }
		// Bearing from point 1 to point 2, clockwise from +y. A target straight above gives
		// atan2(-1, 0) = -90 degrees, so 90 - (-90) + 180 = 360, which clips to 0. A target to the
		// right gives 90 - 180 + 180 = 90. The raw value lies in [90, 450), so one clip suffices.
		return ClipDirection360((90.0f * Mathf.Deg2Rad - Mathf.Atan2(y1 - y2, x1 - x2)) * Mathf.Rad2Deg + ANGLE_5);
	}

	// 第1、第2ポイントの距離を取得
	private float GetLength(float x1, float y1, float x2, float y2) {
		// Euclidean distance on the x/y plane; z is ignored, as it is in GetDirection.
		return Mathf.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
	}

	// 方位を平面座標の数字へ (0はエラー、1:上、2:右上、3:右、4:右下、5:下、6:左下、7:左、8:左上)
	private int SimpleDirection(float direction) {
		// Sectors are half-open [low, high). North wraps across 0 through the last test, and 0
		// comes back only for values outside [0, 360), such as NaN.
		if (direction >= ANGLE_1 && direction < ANGLE_1W) { return 1; }
		if (direction >= ANGLE_1W && direction < ANGLE_2W) { return 2; }
		if (direction >= ANGLE_2W && direction < ANGLE_3W) {  return 3; }
		if (direction >= ANGLE_3W && direction < ANGLE_4W) { return 4; }
		if (direction >= ANGLE_4W && direction < ANGLE_5W) { return 5; }
		if (direction >= ANGLE_5W && direction < ANGLE_6W) { return 6; }
		if (direction >= ANGLE_6W && direction < ANGLE_7W) { return 7; }
		if (direction >= ANGLE_7W && direction < ANGLE_8W) { return 8; }
		if (direction >= ANGLE_8W && direction < ANGLE_9) { return 1; }
		return 0;
	}

	/// NATIVE デバッグコンソール
	public void DebugConsole(string name, string s) {
	}		

  // デバッグスイッチの反映
  private void SetupDebugSetting() {

    // Without GlobalData, the static flags keep their defaults, including DBG_AVOID_STRATUM_ONLY =
    // true.
    if (CacheGlobalData == null) {
      return;
    }

    // These are statics, so each value is shared by all NPCRegulator and NPCharacter instances.
    DBG_AVOID_STRATUM_ONLY = CacheGlobalData.bDebugNPCAvoidStratumOnly;
    NPCharacter.DBG_NO_STOPWAIT = CacheGlobalData.bDebugNPCNoStopWait;
    NPCharacter.DBG_REACTION_TIME_IS_SAME = CacheGlobalData.bDebugNPCSameReactionTime;
    NPCharacter.DBG_NO_BEHIND_RANK_DASH = CacheGlobalData.bDebugNPCNoBehindRankDash;
  }

	/// 通常のStart
	private void Start() {
		// Must come before SetupDebugSetting, which returns early while the cache is null.
		CacheGlobalData = GlobalData.Instance;
    SetupDebugSetting(); // デバッグ用設定読み込み

    /// 落とし穴読み込み
    string MapObjectText = string.Empty;
    // Positions of the six marker strings found from iCounter. iCounter doubles as the scan
    // cursor, and as -1 when no markers remain.
    int[] iIndex = new int[6];
    int iCounter = 0;
    // Local-time stamp in yyyyMMdd-HHmmss form; each part reads DateTime.Now separately.
    FileName = System.DateTime.Now.Year.ToString("D4")
      + System.DateTime.Now.Month.ToString("D2")
      + System.DateTime.Now.Day.ToString("D2") + "-"
      + System.DateTime.Now.Hour.ToString("D2") + System.DateTime.Now.Minute.ToString("D2") + System.DateTime.Now.Second.ToString("D2");

    /// 地形に合わせて読み込む
    foreach (Transform child in TerrainsParent.transform) {
      // An unlisted name, including the 0100 and 0101 terrains, leaves MapObjectText empty, so no
      // traps are loaded.
      switch (child.name) {
        case "Terrain2010(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData2010").ToString();
          break;
        case "Terrain2020(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData2020").ToString();
          break;
        case "Terrain2030(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData2030").ToString();
          break;
        case "Terrain2040(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData2040").ToString();
          break;
        case "Terrain3000(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData3000").ToString();
          break;
        case "Terrain1007(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData1007").ToString();
          break;
        case "Terrain1010(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData1010").ToString();
          break;
        case "Terrain1020(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData1020").ToString();
          break;
        case "Terrain1030(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData1030").ToString();
          break;
        case "Terrain1040(Clone)":
          MapObjectText = Resources.Load<TextAsset>("Json/MapObjectData1040").ToString();
          break;
        case "Terrain0100(Clone)":
        case "Terrain0101(Clone)":
          break;
      }
      // Exits after the first child, so only TerrainsParent's first child decides the map data.
      break;
    }

    // Each pass finds the earliest of the six markers, then the first x and y fields after it, and
    // stores one trap. The loop ends when no marker or field remains.
    while (true) {
      iIndex[0] = MapObjectText.IndexOf("\"ie\":513,\"p\":", iCounter);
      iIndex[1] = MapObjectText.IndexOf("\"ie\":514,\"p\":", iCounter);
      iIndex[2] = MapObjectText.IndexOf("\"ie\":520,\"p\":", iCounter);
      iIndex[3] = MapObjectText.IndexOf("\"ie\":521,\"p\":", iCounter);
      iIndex[4] = MapObjectText.IndexOf("\"ie\":522,\"p\":", iCounter);
      iIndex[5] = MapObjectText.IndexOf("\"ie\":523,\"p\":", iCounter);
      // No marker is left, and -1 makes the check below break out of the loop.
      if ((iIndex[0] < 0) && (iIndex[1] < 0) && (iIndex[2] < 0) && (iIndex[3] < 0) && (iIndex[4] < 0) && (iIndex[5] < 0)) {
        iCounter = -1;
      } else {
        if (iIndex[0] < 0) {
          // Missing markers are replaced by the largest found position, so they cannot win the Min
          // below. With one marker found at 40 and the rest at -1, all become 40.
          iIndex[0] = Mathf.Max(iIndex);
        }
        if (iIndex[1] < 0) {
          iIndex[1] = Mathf.Max(iIndex);
        }
        if (iIndex[2] < 0) {
          iIndex[2] = Mathf.Max(iIndex);
        }
        if (iIndex[3] < 0) {
          iIndex[3] = Mathf.Max(iIndex);
        }
        if (iIndex[4] < 0) {
          iIndex[4] = Mathf.Max(iIndex);
        }
        if (iIndex[5] < 0) {
          iIndex[5] = Mathf.Max(iIndex);
        }
        iCounter = Mathf.Min(iIndex);
      }
      if (iCounter >= 0) {
        iCounter = MapObjectText.IndexOf("\"x\":", iCounter);
        if (iCounter >= 0) {
          // For the text "x":12.5,"y":-3, the substring between the 4-character key and the next
          // comma gives 12.5, and the same steps give -3 for y. Each value must therefore be
          // directly followed by a comma.
          string x = MapObjectText.Substring(iCounter + 4, MapObjectText.IndexOf(",", iCounter) - iCounter - 4);
          // The cursor stays at the y field, so the next pass looks for markers after it.
          iCounter = MapObjectText.IndexOf("\"y\":", iCounter);
          if (iCounter >= 0) {
            string y = MapObjectText.Substring(iCounter + 4, MapObjectText.IndexOf(",", iCounter) - iCounter - 4);
            // float.Parse uses the invariant culture, so values such as "12.5" read the same
            // under any device locale.
            AvoidTraps.Add(new float[] { float.Parse(x, System.Globalization.CultureInfo.InvariantCulture), float.Parse(y, System.Globalization.CultureInfo.InvariantCulture) });
          } else {
            break;
          }
        } else {
          // A marker without a following x or y field stops the scan and keeps the traps already
          // added.
          break;
        }
      } else {
        break;
      }
    }

  }


  /// NatvieMethod キャラクターが発生したら通知
  public void OnCharactorAdd(EntityCharacter p_Charactor) {
    // Anything that is not a PCharacter counts as an NPC. Adding the same character twice lists it
    // twice, and Remove drops only one occurrence.
    if (p_Charactor is PCharacter) {
      PMembers.Add(p_Charactor.gameObject);
    } else {
      NPCMembers.Add(p_Charactor.gameObject);
    }
  }

  /// NatvieMethod キャラクターが消えたら通知
  public void OnCharactorRemove(EntityCharacter p_Charactor) {
    if (p_Charactor is PCharacter) {
      PMembers.Remove(p_Charactor.gameObject);
    } else {
      NPCMembers.Remove(p_Charactor.gameObject);
    }
  }

  /// 毎フレームの更新処理
	private void Update() {

    // Clients connected to a host skip everything, including the timer updates at the end, so only
    // the host or an offline session advances NPCs.
    if (NetworkService.isConnect && !AlneTec.NormerelNetwork.isHost) {
      return;
    }
    switch (StateNumber) {
			case (int)States.Initial:
				// 初期化時間の経過を得る
				if (TimeCounter > 3.0f) {
					// NPCの行動モードを制御
					for (int i = 0; i < NPCMembers.Count; i++) {
						// The three random values per NPC are drawn once, here. Random.Range(0,
						// 256) returns 0 to 255 because its int form excludes the upper bound.
						if (NPCMembers[i] != null) {
							// 第1引数：行動の乱数で制御
							// 第2引数：余裕の有無を0～100％で制御
							// 第3引数：反応速度遅延を3.0～7.0秒で制御
							NPCMembers[i].GetComponent<NPCharacter>().SetParameter(Random.Range(0, 256)	// 行動の乱数を与える
																																			, Random.Range(0.0f, 1.0f) // 行動の余裕を与える：余裕なしで通常より逸れ、余裕ありだとあまり逸れない
																																			, Random.Range(3.0f, 7.0f) // 反応速度を遅延する：遅延により通常よりずれる
																																			);
						}
					}
					// Resetting makes Wait count its 4 seconds from this moment.
					TimeCounter = 0.0f;
					StateNumber = (int)States.Wait;
				}
				break;
			case (int)States.Wait:
				// プレイヤーの行動幅になるまで待機
				if (TimeCounter > 4.0f) {
					// Zeroing TickCounter drops the time built up during the earlier stages, so
					// the first survey waits a full REACTION_TIME instead of running at once.
					TickCounter = 0.0f;
					TimeCounter = 0.0f;
					StateNumber = (int)States.Survey;
				}
				break;
			case (int)States.Survey:
				// NPCの行動
				if (TickCounter >= REACTION_TIME) {
					TickCounter -= REACTION_TIME;

          // マッチ総数と実プレイヤー数を数える
          PlayerCounter = 0;
          // Null entries are skipped, so the counts cover only characters still present.
          TotalCounter = 0;
          for (int i = 0; i < PMembers.Count; i++) {
            if (PMembers[i] != null) {
              PlayerCounter++;
              TotalCounter++;
            }
          }
          for (int j = 0; j < NPCMembers.Count; j++) {
            if (NPCMembers[j] != null) {
              TotalCounter++;
            }
          }

          // 回避ギミックの参照を得る
          ObjectsMembers.Clear();
          foreach (Transform child in ObjectsParent.transform) {
            switch(child.name) {
              case "net(Clone)":
                ObjectsMembers.Add(child.gameObject);
                break;
            }
          }

          // NPCの配列数で
          for (int iNPCLoop = 0; iNPCLoop < NPCMembers.Count; iNPCLoop++) {
						if (NPCMembers[iNPCLoop] == null) { continue; }

            // 回避ギミック応答テーブルに使う変数のリセット							
						int GimicAvordable = 0;
						// Bitmask of sectors that hold a net object or trap within range, using
						// bit n-1 for sector n (0x01 north through 0x80 north-west). The X/Y pair
						// defaults to the NPC's own position and is overwritten only by an
						// east-sector hit.
						float GimicAvordableX = NPCMembers[iNPCLoop].transform.position.x;
						float GimicAvordableY = NPCMembers[iNPCLoop].transform.position.y;

            // NPCに接近しているギミックを見つける
            for (int i = 0; i < ObjectsMembers.Count; i++) {
              if (ObjectsMembers[i] != null) {
                float dir = GetDirection(
                  NPCMembers[iNPCLoop].transform.position.x,
                  NPCMembers[iNPCLoop].transform.position.y,
                  ObjectsMembers[i].transform.position.x,
                  ObjectsMembers[i].transform.position.y
                );

                float len = GetLength(
                  NPCMembers[iNPCLoop].transform.position.x,
                  NPCMembers[iNPCLoop].transform.position.y,
                  ObjectsMembers[i].transform.position.x,
                  ObjectsMembers[i].transform.position.y
                );

                // Only sector 3 (east) stores coordinates; if several objects lie east within
                // range, the last one in list order wins.
                switch (SimpleDirection(dir)) {
                  case 0:
                    break;
                  case 1:
                    if (len < RADIUS_O * RANGE_1) { GimicAvordable = GimicAvordable | 0x01; }
                    break;
                  case 2:
                    if (len < RADIUS_O * RANGE_2) { GimicAvordable = GimicAvordable | 0x02; }
                    break;
                  case 3:
                    if (len < RADIUS_O) {
                      GimicAvordable = GimicAvordable | 0x04;
                      GimicAvordableX = ObjectsMembers[i].transform.position.x;
                      GimicAvordableY = ObjectsMembers[i].transform.position.y;
                    }
                    break;
                  case 4:
                    if (len < RADIUS_O * RANGE_4) { GimicAvordable = GimicAvordable | 0x08; }
                    break;
                  case 5:
                    if (len < RADIUS_O * RANGE_5) { GimicAvordable = GimicAvordable | 0x10; }
                    break;
                  case 6:
                    if (len < RADIUS_O * RANGE_6) { GimicAvordable = GimicAvordable | 0x20; }
                    break;
                  case 7:
                    if (len < RADIUS_O * RANGE_7) { GimicAvordable = GimicAvordable | 0x40; }
                    break;
                  case 8:
                    if (len < RADIUS_O * RANGE_8) { GimicAvordable = GimicAvordable | 0x80; }
                    break;
                }
              }
            }

            // ギミックは重複し複数ギミックを重ねた場合も考えられるので
            // 静的な判定場所に変数を書き込んでいる

            for (int i = 0; i < AvoidTraps.Count; i++) {
              float dir = GetDirection(
                NPCMembers[iNPCLoop].transform.position.x,
                NPCMembers[iNPCLoop].transform.position.y,
                AvoidTraps[i][0],
                AvoidTraps[i][1]
              );

              float len = GetLength(
                NPCMembers[iNPCLoop].transform.position.x,
                NPCMembers[iNPCLoop].transform.position.y,
                AvoidTraps[i][0],
                AvoidTraps[i][1]
              );

              // Traps are ORed into the same mask as nets, so an east trap checked after an east
              // net replaces the stored coordinates.
              switch (SimpleDirection(dir)) {
                case 0:
                  break;
                case 1:
                  if (len < RADIUS_O * RANGE_1) { GimicAvordable = GimicAvordable | 0x01;}
                  break;
                case 2:
                  if (len < RADIUS_O * RANGE_2) { GimicAvordable = GimicAvordable | 0x02;}
                  break;
                case 3:
                  if (len < RADIUS_O) {
                    GimicAvordable = GimicAvordable | 0x04;
                    GimicAvordableX = AvoidTraps[i][0];
                    GimicAvordableY = AvoidTraps[i][1];
                  }
                  break;
                case 4:
                  if (len < RADIUS_O * RANGE_4) { GimicAvordable = GimicAvordable | 0x08;}
                  break;
                case 5:
                  if (len < RADIUS_O * RANGE_5) { GimicAvordable = GimicAvordable | 0x10;}
                  break;
                case 6:
                  if (len < RADIUS_O * RANGE_6) { GimicAvordable = GimicAvordable | 0x20;}
                  break;
                case 7:
                  if (len < RADIUS_O * RANGE_7) { GimicAvordable = GimicAvordable | 0x40;}										
                  break;
                case 8:
                  if (len < RADIUS_O * RANGE_8) { GimicAvordable = GimicAvordable | 0x80;}
                  break;
              }
            }

            // 以下ギミック回避と同じ構成だが、
            // key5-4はランキングを下げるか、を判定するのが役割のため配列数が少し減る

            /// プレイヤーランキング回避設定
						RankingCounter = TotalCounter;                          // 総参加数から、
            // Same mask layout for players, using RADIUS_P: 10 north and south, 7.58 diagonally,
            // 20 east and west.
            int PlayerAbove = 0;
            float PlayerAboveX = NPCMembers[iNPCLoop].transform.position.x;
            float PlayerAboveY = NPCMembers[iNPCLoop].transform.position.y;
            for (int i = 0; i < PMembers.Count; i++) {
              if (PMembers[i] != null) {
                float dir = GetDirection(
                  NPCMembers[iNPCLoop].transform.position.x,
                  NPCMembers[iNPCLoop].transform.position.y,
                  PMembers[i].transform.position.x,
                  PMembers[i].transform.position.y
                );

                float len = GetLength(
                  NPCMembers[iNPCLoop].transform.position.x,
                  NPCMembers[iNPCLoop].transform.position.y,
                  PMembers[i].transform.position.x,
                  PMembers[i].transform.position.y
                );

                switch (SimpleDirection(dir)){
                  case 0:
                    break;
                  case 1:
                    if (len < RADIUS_P * RANGE_1) { PlayerAbove = PlayerAbove | 0x01; }
                    break;
                  case 2:
                    if (len < RADIUS_P * RANGE_2) { PlayerAbove = PlayerAbove | 0x02; }
                    break;
                  case 3:
                    if (len < RADIUS_P) {
                      PlayerAbove = PlayerAbove | 0x04;
                      PlayerAboveX = PMembers[i].transform.position.x;
                      PlayerAboveY = PMembers[i].transform.position.y;
                    }
                    break;
                  case 4:
                    if (len < RADIUS_P * RANGE_4) { PlayerAbove = PlayerAbove | 0x08; }
                    break;
                  case 5:
                    if (len < RADIUS_P * RANGE_5) { PlayerAbove = PlayerAbove | 0x10; }
                    break;
                  case 6:
                    if (len < RADIUS_P * RANGE_6) { PlayerAbove = PlayerAbove | 0x20; }
                    break;
                  case 7:
                    if (len < RADIUS_P * RANGE_7) { PlayerAbove = PlayerAbove | 0x40; }
                    break;
                  case 8:
                    if (len < RADIUS_P * RANGE_8) { PlayerAbove = PlayerAbove | 0x80; }
                    break;
                }

                // ランキング下げをやるかやらないかを判定するor東西南北しか見てないので
                // 下位の衝突判定幅を上位の下位にする必要がある
                if (NPCMembers[iNPCLoop].transform.position.x > PMembers[i].transform.position.x) {
                  // RankingCounter starts at the total and loses one for each player or other NPC
                  // with a smaller x than this NPC. With 5 characters and 2 of them further left
                  // it ends at 3; an equal x does not count.
                  RankingCounter--;
                }
              }
            }

            /// NPC回避設定
						int NPCAbove = 0;
            // Same layout again with RADIUS_N: 7.5 north and south, 5.685 diagonally, 15 east and
            // west.
            float NPCAboveX = NPCMembers[iNPCLoop].transform.position.x;
            float NPCAboveY = NPCMembers[iNPCLoop].transform.position.y;
            for (int i = 0; i < NPCMembers.Count; i++) {
              // Other NPCs are told apart by transform name, so an NPC sharing this one's name is
              // neither avoided nor counted for ranking.
              if (NPCMembers[i] != null && NPCMembers[iNPCLoop].transform.name != NPCMembers[i].transform.name) {
                float dir = GetDirection(
                  NPCMembers[iNPCLoop].transform.position.x,
                  NPCMembers[iNPCLoop].transform.position.y,
                  NPCMembers[i].transform.position.x,
                  NPCMembers[i].transform.position.y
                );

                float len = GetLength(
                  NPCMembers[iNPCLoop].transform.position.x,
                  NPCMembers[iNPCLoop].transform.position.y,
                  NPCMembers[i].transform.position.x,
                  NPCMembers[i].transform.position.y
                );

                switch (SimpleDirection(dir)){
                  case 0:
                    break;
                  case 1:
                    if (len < RADIUS_N * RANGE_1) { NPCAbove = NPCAbove | 0x01; }
                    break;
                  case 2:
                    if (len < RADIUS_N * RANGE_2) { NPCAbove = NPCAbove | 0x02; }
                    break;
                  case 3:
                    if (len < RADIUS_N) {
                      NPCAbove = NPCAbove | 0x04;
                      NPCAboveX = NPCMembers[i].transform.position.x;
                      NPCAboveY = NPCMembers[i].transform.position.y;
                    }
                    break;
                  case 4:
                    if (len < RADIUS_N * RANGE_4) { NPCAbove = NPCAbove | 0x08; }
                    break;
                  case 5:
                    if (len < RADIUS_N * RANGE_5) { NPCAbove = NPCAbove | 0x10; }
                    break;
                  case 6:
                    if (len < RADIUS_N * RANGE_6) { NPCAbove = NPCAbove | 0x20; }
                    break;
                  case 7:
                    if (len < RADIUS_N * RANGE_7) { NPCAbove = NPCAbove | 0x40; }
                    break;
                  case 8:
                    if (len < RADIUS_N * RANGE_8) { NPCAbove = NPCAbove | 0x80; }
                    break;
                }

                // ランキング下げをやるかやらないかを判定するor東西南北しか見てないので
                // 下位の衝突判定幅を上位の下位にする必要がある
                if (NPCMembers[iNPCLoop].transform.position.x > NPCMembers[i].transform.position.x) {
                  RankingCounter--;
                }
              }
            }

            // 地形判定

						int PlayerOnStratum = 0;
						float px = NPCMembers[iNPCLoop].transform.position.x;
						float py = NPCMembers[iNPCLoop].transform.position.y;
            int iStratumNum;

            // 正確なプレイヤーのいる地形を取得
            // 周囲の地形をもとに回避する地形を決める

            iStratumNum = terrainStratumData.PlayerGetTerrainPixcel(px, py, iNPCLoop);

            // Size passed to OptimalMovestratum together with the NPC position.
            float sizeX = 8.0f;
            float sizeY = 16.0f;

            // Code 1 sets bit 0x8 and code 3 sets bit 0x1. Codes 0 and 2, and any other code,
            // leave PlayerOnStratum at 0.
            switch (terrainStratumData.OptimalMovestratum(px, py, sizeX, sizeY)) {
              case 0:
                PlayerOnStratum = PlayerOnStratum | 0x0;
                break;
              case 1:
                PlayerOnStratum = PlayerOnStratum | 0x8;
                break;
              case 2:
                PlayerOnStratum = PlayerOnStratum | 0x0;
                break;
              case 3:
                PlayerOnStratum = PlayerOnStratum | 0x1;
                break;
            }

            // デバッグスイッチ群による回避先の決定

            if(DBG_AVOID_STRATUM_ONLY) {
              // With the switch on, all three masks are cleared, so only the terrain code steers
              // the NPC; the coordinates sent below then fall back to 0 as well.
              PlayerAbove = 0;    // プレイヤーを回避しない
              GimicAvordable = 0; // マップギミックを回避しない
              NPCAbove = 0;				// NPCを回避しない
            } else if(CacheGlobalData.bDebugNPCAvoidStratumOnly) {
              PlayerAbove = 0;    // プレイヤーを回避しない
              GimicAvordable = 0; // マップギミックを回避しない
              NPCAbove = 0;				// NPCを回避しない
            }

            ///NPC_状態受け渡し処理
            if ((PlayerAbove & 0x04) != 0) {
              if ((NPCAbove & 0x04) != 0) {
                if ((GimicAvordable & 0x04) != 0) {
                  NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetSurvey(PlayerAbove, PlayerAboveX, PlayerAboveY, NPCAbove, NPCAboveX, NPCAboveY, GimicAvordable, GimicAvordableX, GimicAvordableY, PlayerOnStratum);
                } else {
                  NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetSurvey(PlayerAbove, PlayerAboveX, PlayerAboveY, NPCAbove, NPCAboveX, NPCAboveY, GimicAvordable, 0.0f, 0.0f, PlayerOnStratum);
                }
              } else {
                if ((GimicAvordable & 0x04) != 0) {
                  NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetSurvey(PlayerAbove, PlayerAboveX, PlayerAboveY, NPCAbove, 0.0f, 0.0f, GimicAvordable, GimicAvordableX, GimicAvordableY, PlayerOnStratum);
                } else {
                  NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetSurvey(PlayerAbove, PlayerAboveX, PlayerAboveY, NPCAbove, 0.0f, 0.0f, GimicAvordable, 0.0f, 0.0f, PlayerOnStratum);
                }
              }
            } else {
              if ((NPCAbove & 0x04) != 0) {
                if ((GimicAvordable & 0x04) != 0) {
                  NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetSurvey(PlayerAbove, 0.0f, 0.0f, NPCAbove, NPCAboveX, NPCAboveY, GimicAvordable, GimicAvordableX, GimicAvordableY, PlayerOnStratum);
                } else {
                  NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetSurvey(PlayerAbove, 0.0f, 0.0f, NPCAbove, NPCAboveX, NPCAboveY, GimicAvordable, 0.0f, 0.0f, PlayerOnStratum);
                }
              } else {
                if ((GimicAvordable & 0x04) != 0) {
                  NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetSurvey(PlayerAbove, 0.0f, 0.0f, NPCAbove, 0.0f, 0.0f, GimicAvordable, GimicAvordableX, GimicAvordableY, PlayerOnStratum);
                } else {
                  NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetSurvey(PlayerAbove, 0.0f, 0.0f, NPCAbove, 0.0f, 0.0f, GimicAvordable, 0.0f, 0.0f, PlayerOnStratum);
                }
              }
            }

            // OpMain5-1プレイヤー制御カメラへの方角を得て
            float cmdr = GetDirection(
              NPCMembers[iNPCLoop].transform.position.x,
              NPCMembers[iNPCLoop].transform.position.y,
              CamerasParent.transform.position.x,
              CamerasParent.transform.position.y
            );

            // Distance
            float clen = GetLength(
              NPCMembers[iNPCLoop].transform.position.x,
              NPCMembers[iNPCLoop].transform.position.y,
              CamerasParent.transform.position.x,
              CamerasParent.transform.position.y
            );

            // OpMain5-1のカメラ方角と距離
            NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetHostCamera(SimpleDirection(cmdr), cmdr, clen);
            // Passes live players, live total and this NPC's rank value. RankingCounter is reset
            // from TotalCounter for each NPC, so the values never mix between NPCs.
            NPCMembers[iNPCLoop].GetComponent<NPCharacter>().SetRanking(PlayerCounter, TotalCounter, RankingCounter);
					}
				}
				break;
		}
		WaitCounter -= Time.deltaTime;                        // 時間の流れを得る
		// The counters grow after the switch, so a counter zeroed by a stage change already holds
		// this frame's deltaTime when it is next checked.
		TickCounter += Time.deltaTime;                        // 反応時刻の経過時間を得る
		TimeCounter += Time.deltaTime;                        // 総時間の経過時間を得る				
	}
}
