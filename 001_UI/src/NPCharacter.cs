/*
 * Drives a computer-controlled racer on the host or in offline play. Outside code feeds it survey
 * flags and coordinates (SetSurvey), camera distance (SetHostCamera), ranking (SetRanking) and
 * start timing (SetParameter), and ManagedUpdate turns these into actor.Move calls through an
 * integer state machine once per frame. Decisions in Running and the avoid states are spaced out
 * by TickCounter against a rank-dependent Reaction time, while WaitCounter counts down fixed
 * pauses for start, dash, damage and clash. Flags are looked up in the 256-entry BehaviorTable,
 * and AvoidanceMachine applies the same lookup to players, other NPCs and ground, reporting
 * whether it switched state so callers stop at the first source that does. Held items sit in a
 * private list filled at start and spent by DecideUseItem on timers and a table-driven
 * pseudo-random sequence, and most EntityCharacter overrides reach the base class only when
 * offline or hosting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelnoTia;
using AlneTec;

/// <summary>
/// NPC用（不用になりました）設定
/// デバッグ指揮者Bot用に残してあります
/// </summary>
public class NPCharacter : EntityCharacter
{
    /*Implementation*/
    /*定数宣言 - CONSTANT--------------------------------------------------------------------
     */
    //－ＮＰＣの自動制御に使用する距離単位定数
    private const float START_LINE = ( 0f );                                                    //スタート地点Ｙ座標
    private const float GOAL_LINE = ( 2500f );                                                  //ゴール地点Ｙ座標
    private const float REACTION_TIME = 0.1f;                                                   //デフォルトの反応時間 0.1(60Hz) 
    /// <summary>
    /// Heights compared with transform.position.y. In the Running straight branch, a y above
    /// HEIGHT_MAXUPPER (39.5) forces AvoidDown and one below HEIGHT_MAXLOWER (5.5) forces AvoidUp.
    /// Elsewhere, upward avoidance is refused once y exceeds HEIGHT_UPPER (36) and downward
    /// avoidance once y is under HEIGHT_LOWER (9), and the NPC goes straight instead.
    /// </summary>
    private const float HEIGHT_MAXUPPER = 39.5f;   //センター線～ゴール上壁
    private const float HEIGHT_UPPER = 36f; //センター線～ゴール中壁
    private const float HEIGHT_CENTER = 22.5f;    //センター線位置
    private const float HEIGHT_LOWER = 9f;    //センター線～コース中壁
    private const float HEIGHT_MAXLOWER = 5.5f;   //センター線～コース下
    /// <summary>
    /// Both are compared with HostCameraLength from SetHostCamera, and both checks also need
    /// PlayerCounter to equal 1. Beyond 75 with a positive DirectionTable entry the NPC stops in
    /// StopWait; beyond 25 with a negative entry it goes to ChaseWarp.
    /// </summary>
    private const float HOST_PRECEDRANGE = 75f;    //プレイヤーとの距離
    private const float HOST_FOLLOWRANGE = 25f;    //プレイヤーとの距離
    /// <summary>
    /// AvoidUp and AvoidDown end once AvoidMeterCounter, the path length covered since the
    /// avoidance began, goes past this value. For example, at 0.5 units per frame the seventh frame
    /// brings it to 3.5 and the NPC returns to Running.
    /// </summary>
    private const float AVOIDANCE_METER = 3.0f;    //通常座標系と合わせて３メートルでスラローム回避モード解除
    /// <summary>
    /// Half-width of the y band in which an obstacle counts as level with the NPC. Inside it,
    /// behaviour value 3 picks up or down by a Random8 draw instead of moving away from the
    /// obstacle.
    /// </summary>
    private const float HEIGHT_RANGE = 0.5f;
    /// <summary>
    /// Distance from the surveyed object position within which Running sends the NPC into
    /// DamageDelay by itself, once InvalidCounter has run out.
    /// </summary>
    private const float DAMAGE_RADIUS = 2.5f;
    private const float END_OF_LINE = ( 3f );                                                   //マップ終端
    //－アイテムの自動使用に使う定数
    public const int USE_ITEM_INSTANT_PROB = 128;       // NPCが即使用するアイテムの確率
    public const int USE_ITEM_INSTANT_NEED_NUM = 1;
    /// <summary>
    /// DecideUseItem waits until at least USE_ITEM_ELAPSED_TIME seconds have passed since the last
    /// used item and USE_ITEM_INTERVAL seconds since the last attempt. USE_ITEM_PROB and
    /// USE_ITEM_PROB_FINAL are thresholds for two successive Random8(256) draws; each draw passes
    /// when it is below its threshold.
    /// </summary>
    private const float USE_ITEM_ELAPSED_TIME = 5.0f;
    private const float USE_ITEM_INTERVAL = 1.0f;
    private const int USE_ITEM_PROB = 192;    //７５％
    private const int USE_ITEM_PROB_FINAL = 128;
    /// <summary>
    /// Zero serves two roles: it is the reset value for the counters, and it is the line
    /// WaitCounter must fall below for a timed wait to end. Because WaitCounter is set to
    /// UNDEFINED_FLOAT plus n and then lowered by deltaTime, a wait lasts about n seconds.
    /// </summary>
    private const float UNDEFINED_FLOAT = ( 0f );


    /*変数宣言 - VARIABLE--------------------------------------------------------------------
     */
    //－ステートマシン実装定義
    private enum States
    {
        /// <summary>
        /// StateNumber holds these values as an int. Initial leads to DoNothing and then Running.
        /// Running branches to AvoidUp or AvoidDown, StopWait, ChaseWarp, DashingDelay then
        /// Dashing, or DamageDelay, while Damaged and Clash force DamageDelay or ClashDelay from
        /// outside. Each of these paths ends back in Running.
        /// </summary>
        Initial,                    //0
        DoNothing,                  //1

        Running,                    //2
        AvoidUp,                    //3
        AvoidDown,                  //4
        StopWait,                   //5

        ChaseWarp,                  //6

        DashingDelay,               //7
        Dashing,                    //8

        DamageDelay,                //9
        DamageWait,                 //10

        ClashDelay,                 //11
        ClashWait,                  //12

        Reserve,                    //13
    }
    /// <summary>
    /// Holds the current state as an int from States and starts at Initial. Every transition in
    /// this class also zeroes TickCounter, so the new state measures its time from entry.
    /// </summary>
    private int StateNumber = 0;
    private float TimeCounter = 0f;                                 //更新時間（エンジンに依存：定次元更新0.06秒）
    /// <summary>
    /// Seconds accumulated since the last decision. Running and the avoid states act once it
    /// reaches Reaction and then subtract Reaction instead of zeroing it, so leftover time carries
    /// over. StopWait and ChaseWarp use it with a one-second step.
    /// </summary>
    private float TickCounter = 0f;                                 //定時間に依存する処理のカウンター(60Fps 0.017秒更新)
    /// <summary>
    /// Countdown in seconds, lowered by deltaTime at the end of each ManagedUpdate. Initial,
    /// DoNothing, DashingDelay, Dashing and the damage and clash states each wait for it to go
    /// below zero. SetParameter gives its first value.
    /// </summary>
    private float WaitCounter = 0f;                                 //待機時間
    //－ゲームシーケンスを進行させるNPCRegulatorスクリプト参照
    private NPCRegulator _NPCRegulator = null;
    //－それぞれの判定用
    private float Initiation = 0f;                                  //Initial：スタートラインから飛び出す時間
    /// <summary>
    /// Survey results written by SetSurvey. Only the low eight bits of each flag are used, as an
    /// index into BehaviorTable. The X and Y values give the position of the detected player, NPC
    /// or object.
    /// </summary>
    private int PlayersRangeFlag = 0;                               //Running：範囲内にプレイヤーがいるか
    private float PlayersRangeX = 0f;
    private float PlayersRangeY = 0f;
    private int NPCsRangeFlag = 0;                                  //Running：範囲内に他のＮＰＣがいるか
    private float NPCsRangeX = 0f;
    private float NPCsRangeY = 0f;
    private int ObjectsRangeFlag = 0;                               //Running：範囲内にオブジェクトがあるか
    private float ObjectsRangeX = 0f;
    private float ObjectsRangeY = 0f;
    /// <summary>
    /// Ground flag from SetSurvey. It is looked up through BehaviorTable like the player and NPC
    /// flags, as the third check in the Running straight branch.
    /// </summary>
    private int StratumFlag = 0;                                    //Running：地面の材質
    /// <summary>
    /// Position in DataRandom8 for Random8. It is serialized, so it shows in the inspector, and
    /// SetParameter overwrites it. Its absolute value modulo 256 is the index, so a negative seed
    /// still reads a valid entry.
    /// </summary>
    [SerializeField]
    private int Random8Counter = 0;                                 //配分加算用
    /// <summary>
    /// Index into DirectionTable, set by SetHostCamera. A value outside 0 to 8 would throw when
    /// Running, StopWait or ChaseWarp reads the table.
    /// </summary>
    private int HostCameraSimpleDirection = 0;
    private float HostCameraLength = 0f;
    //－パフォーマンス調査用
    private int RecognitionCounter1 = 0;
    private int RecognitionCounter2 = 0;
    /// <summary>
    /// Highest actor.lastPureMeterPerSecondXchisouMultiplier seen so far, kept up to date by
    /// ManagedUpdate on each frame.
    /// </summary>
    private float MaxMeterPerSecond = 0f;                           //理論速度の実験最高値
    /// <summary>
    /// Position from the previous frame. Outside Initial, ManagedUpdate adds the distance from here
    /// to AvoidMeterCounter and then updates it. The Initial exit sets it first, so the first
    /// measured step is not taken from the origin.
    /// </summary>
    private float BeforePositionX = 0f;                             //直前のＮＰＣ位置Ｘ
    private float BeforePositionY = 0f;                             //直前のＮＰＣ位置Ｙ
    /// <summary>
    /// Distance travelled since the last avoidance started. It is reset to zero on each switch into
    /// AvoidUp or AvoidDown, including a repeat switch in the same direction that AvoidanceMachine
    /// finds while already avoiding.
    /// </summary>
    private float AvoidMeterCounter = 0f;                           //メートルカウンター（Up,Donw）
    /// <summary>
    /// Extra seconds of pause added to the next DamageWait or ClashWait, then cleared.
    /// JudgeDominance raises it by one each time another NPC with a larger x touches this one.
    /// </summary>
    private float Dominance = 0f;                                   //衝突優位
    /// <summary>
    /// Value passed as player to SetRanking. The stop-and-wait branch and the chase branch both
    /// require it to be 1.
    /// </summary>
    private int PlayerCounter = 0;
    /// <summary>
    /// Total and rank passed to SetRanking, both zero until then. CurrentRanking returns them, and
    /// the rear ranks use them to build up DashCounter.
    /// </summary>
    private int TotalCounter = 0;                                   //実質の残り人数
    private int RankingCounter = 0;
    /// <summary>
    /// Seconds left before the close-object check in Running may fire again. It is set to 3 when a
    /// damage or clash wait ends and lowered on every frame, so it is negative most of the time.
    /// </summary>
    private float InvalidCounter = 0f;                              //無視時間
    /// <summary>
    /// Debug switches. DBG_NO_STOPWAIT keeps the first-placed NPC from stopping when far ahead,
    /// DBG_REACTION_TIME_IS_SAME makes SetRanking keep Reaction at 0.1, and DBG_NO_BEHIND_RANK_DASH
    /// stops the rear ranks from building up DashCounter. Because they are static, each switch
    /// applies to every NPC at once.
    /// </summary>
    public static bool DBG_NO_STOPWAIT = false;
    public static bool DBG_REACTION_TIME_IS_SAME = false;
    public static bool DBG_NO_BEHIND_RANK_DASH = false;
    /// <summary>
    /// Seconds of catch-up credit. It grows only for the last three ranks while in Running,
    /// AvoidUp, AvoidDown or ChaseWarp, and above 3 it lets the NPC enter DashingDelay. Dashing
    /// sets it back to zero.
    /// </summary>
    private float DashCounter = 0f;

    //－Ａｉｔｅｍ
    private readonly static int[] NPC_DEFAULT_ITEM_TALBE = new int[]
    {
        //透明キノコ(ItemID =0 )の数
        (int)eItem.Empty, (int)eItem.Empty, (int)eItem.Empty, (int)eItem.Empty,
        //ガタガタ縮みキノコ(ItemID =5 )の数
        (int)eItem.Big, 
        //ミサイル,バウンドミサイル
        (int)eItem.Missile,
        //泡ネット(ItemID =3 )
        (int)eItem.Net,
        //ニトロ(ItemID =2 )
        (int)eItem.Nitro       
    };

    //－スクリプト宣言
    private List<int> npcItemList;
    /// <summary>
    /// UseItemElapsedTime counts seconds since the last used item and is reset in Start and on each
    /// use. UseItemInterval counts seconds since the last item attempt. Both grow at the end of
    /// ManagedUpdate.
    /// </summary>
    private float UseItemElapsedTime = 0f;
    private float UseItemInterval = 0f;

    //－ＣＯＭライジャマー対策　現在はＭＡＳＴＥＲも使用中（今後は廃止の方向）
    private float Reaction = REACTION_TIME;

    //－ランダム８ビット配分
    private int[] DataRandom8 = new int[]
    {
        077, 152, 027, 196, 147, 188, 047, 094, 243, 163, 120, 213, 127, 033, 125, 197,
        007, 124, 167, 115, 211, 208, 148, 009, 065, 045, 056, 034, 068, 111, 245, 176,
        031, 037, 006, 020, 089, 144, 240, 092, 055, 253, 123, 129, 165, 242, 220, 057,
        180, 046, 063, 153, 064, 117, 170, 075, 255, 199, 025, 066, 250, 017, 032, 215,
        013, 054, 138, 179, 022, 118, 248, 041, 091, 229, 128, 040, 187, 104, 135, 174,
        224, 238, 200, 175, 221, 019, 028, 050, 015, 184, 149, 132, 107, 002, 192, 207,
        116, 249, 086, 232, 030, 244, 150, 181, 076, 099, 205, 074, 169, 072, 001, 219,
        051, 216, 146, 109, 004, 252, 018, 204, 110, 177, 172, 096, 083, 191, 060, 139,
        246, 226, 016, 141, 189, 185, 159, 235, 234, 090, 103, 162, 198, 239, 237, 156,
        095, 223, 178, 183, 182, 042, 053, 085, 122, 160, 251, 228, 029, 203, 106, 052,
        209, 190, 071, 112, 014, 136, 100, 186, 119, 157, 241, 082, 008, 067, 043, 036,
        171, 137, 166, 000, 201, 080, 023, 193, 093, 038, 155, 121, 164, 133, 151, 206,
        113, 062, 168, 126, 218, 069, 236, 105, 088, 073, 097, 195, 010, 233, 130, 217,
        024, 108, 059, 079, 078, 194, 012, 039, 154, 049, 058, 114, 098, 140, 021, 210,
        214, 011, 230, 044, 142, 061, 134, 084, 102, 131, 081, 070, 035, 202, 227, 048,
        087, 143, 145, 212, 231, 254, 161, 225, 005, 003, 158, 026, 173, 101, 222, 247,
    };

    /// ＯＮ･ＯＦＦ３ 方向
    /*
         0 7 1
         3 4 5
         2 6 8
    */
    //－汎用ステート ( state , onoff , onoff )
    //　－onoff , onoff ( 0 = な sp0,sp4. 1 = 上 sp2,sp4. 2 = 下 sp3,sp4 )
    //　－ステート ( -1 = 待ち , 0 = 直進 , 1 = 上 , 2 = 上 , 3 = 各時に応じて上下 , 4 = 下 , 5 = 下 , ... )
    private int[] BehaviorTable = new int[]
    {
        0, 4 , 4 , 4 ,
        3 , 3 , 5 , 5 ,
        2 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        2 , 0 , 0 , 0 ,
        3 , 3 , 4 , 4 ,
        2 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        2 , 0 , 0 , 0 ,
        3 , 3 , 5 , 5 ,
        2 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        2 , 0 , 0 , 0 ,
        3 , 3 , 4 , 4 ,
        2 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 5 , 5 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 4 , 4 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 5 , 5 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 4 , 4 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        4 , 4 , 4 , 4 ,
        3 , 3 , 5 , 5 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 4 , 4 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 5 , 5 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 4 , 4 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 5 , 5 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 4 , 4 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 5 , 5 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,

        0 , 0 , 0 , 0 ,
        3 , 3 , 4 , 4 ,
        0 , 0 , 0 , 0 ,
        1 ,
        2 , -1 , -1 ,
    };
    /// <summary>
    /// Indexed by HostCameraSimpleDirection in the 3x3 layout drawn above. Only index 7 gives a
    /// positive value, which selects the stop-when-far-ahead branch, and only index 3 gives a
    /// negative one, which selects the chase branch; every other index gives 0 and plain running.
    /// BehaviorTable above holds 16 groups of 16 entries, so any flag masked to 0 to 255 is a valid
    /// index.
    /// </summary>
    private int[] DirectionTable = new int[]
    {
        0 , 0 , 0 ,
        -1,0,0,
        0 , 1 , 0 ,
    };

    /*メソッド宣言 - METHOD--------------------------------------------------------------------
     */
    //－角度マジック群
    private float ClipDirection360( float direction ) {
        // Wraps by a single 360 only, so only inputs from -360 up to but not including 720 end
        // inside 0 to 360. For example, -30 gives 330 and 370 gives 10, but 730 gives 370.
        if( direction < 0f ) {
            return 360f + direction;
        }
        return ( direction >= 360f )? direction - 360f : direction;
    }
    private float ClipDirection180( float direction ) {
        // Maps an angle to the range -180 up to but not including 180 by shifting it through the 0
        // to 360 range. For example, 270 becomes 450, then 90, then -90, and 180 becomes -180.
        direction = ClipDirection360( direction );
        direction += 180f;
        if( direction >= 360f ) {
            direction = direction - 360f;
        }
        return direction - 180f;
    }
    private float GetDirection( float x1 , float y1 , float x2 , float y2 ) {
        // Bearing in degrees from the first point to the second, measured clockwise from +y, and
        // 57.29578 converts radians to degrees. A second point straight above gives atan2 of -π/2,
        // so 180 + 180 = 360, which wraps to 0. One straight to the right gives atan2 of π, so -90
        // + 180 = 90. Coincident points return 0.
        if( ( x2 - x1 == 0f && y2 - y1 == 0f ) ) {
            return 0f;
        }
        return ClipDirection360( ( 1.5707964f - Mathf.Atan2( y1 - y2 , x1 - x2 ) ) * 57.29578f + 180f );
    }
    private float GetLength( float x1 , float y1 , float x2 , float y2 ) {
        return Mathf.Sqrt( ( x1 - x2 ) * ( x1 - x2 ) + ( y1 - y2 ) * ( y1 - y2 ) );
    }
    private int Random8( int result ) {
        // Deterministic draw: it reads DataRandom8 at the counter's absolute value modulo 256,
        // advances the counter and returns the entry modulo result. For a non-negative seed the
        // sequence repeats every 256 calls and depends only on the seed from SetParameter. result
        // must not be 0, because integer modulo by zero throws.
        var data = DataRandom8[ Mathf.Abs( Random8Counter ) % 256 ];
        Random8Counter++;
        return data % result;
    }
    //－パラメーター更新　初期値用
    public void SetParameter( int random , float wait , float initiation ) {
        // Sets the start schedule. random seeds Random8, wait is how long Initial holds the NPC,
        // and initiation is how long DoNothing holds it afterwards. With wait 0.5 and initiation
        // 1.2, the NPC starts moving straight after about 0.5 s and enters Running about 1.2 s
        // later. Without this call both waits are zero, and Running begins within a few frames.
        Random8Counter = random;
        WaitCounter = wait;
        Initiation = initiation;
    }
    //－衝突対象の有無と位置を更新
    public void SetSurvey(
        int playersrangeflag , float playerx , float playery ,
        int npcsrangeflag , float npcx , float npcy ,
        int objectsrangeflag , float objectx , float objecty ,
        int stratumflag
        ) {
        // Overwrites every survey value on each call and queues nothing, so ManagedUpdate only
        // ever sees the latest survey. Running treats object coordinates of exactly 0 as no object
        // for its close-range damage check.
        PlayersRangeFlag = playersrangeflag;
        PlayersRangeX = playerx;
        PlayersRangeY = playery;
        NPCsRangeFlag = npcsrangeflag;
        NPCsRangeX = npcx;
        NPCsRangeY = npcy;
        ObjectsRangeFlag = objectsrangeflag;
        ObjectsRangeX = objectx;
        ObjectsRangeY = objecty;
        StratumFlag = stratumflag;
        return;
    }
    //－プレイヤー位置から距離判定
    public void SetHostCamera( int simpledirection , float direction , float length ) {
        // Only the simple direction and the length are kept. The simple direction selects a
        // DirectionTable entry, and the length is compared with HOST_PRECEDRANGE and
        // HOST_FOLLOWRANGE.
        HostCameraSimpleDirection = simpledirection;
        HostCameraLength = length;
    }
    //－ＮＰＣとの衝突優位
    public void JudgeDominance( float x , float y ) {
        // Called by another NPC from its OnCollisionEnter2D, passing that NPC's position. When the
        // other NPC is further along x, this NPC gains one second of extra pause for its next
        // damage or clash wait.
        if( x > transform.position.x ) { Dominance += 1; }
        return;
    }
    #region 生成時のアイテムセット用

    /// <summary>
    /// アイテムをセットする
    /// </summary>
    public void InitItem()
    {
        // Replaces any existing list, so items held before are dropped. GetItem, HasItem,
        // HasItemNum, RemoveItem and DropItem all need this list to exist, and Start creates it
        // through this method.
        npcItemList = new List<int>();

        // アイテム最初に持つ
        int rand = NPC_DEFAULT_ITEM_TALBE[UnityEngine.Random.Range(0, NPC_DEFAULT_ITEM_TALBE.Length)];

        if (rand != 0)
        {
            // The pick goes through GetItem, which records it only when offline or hosting.
            GetItem(rand);
        }
    }
    #endregion

    //--------------------------------------------------------------------------------
    #region EntityCharacter系のメソッドのオーバーライド

    /// <summary>
    /// エンティティを移動させる
    /// </summary>
    /// <param name="newposition">転送先座標</param>
    /// <param name="mapIndex">地形インデックス</param>
    public override void MapChanged(Vector3 newposition, int mapIndex)
    {
        // Forwarded to EntityCharacter only when offline or hosting; a connected client ignores
        // the call. The same test guards the other overrides below, so their effects happen only
        // where the AI runs.
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            base.MapChanged(newposition, mapIndex);
        }
    }

    /// <summary>
    /// 攻撃
    /// </summary>    
    public override bool Shoot()
    {
        // On a connected client the shot is refused and false is returned; otherwise the result of
        // the base class is passed on. UseItem reaches this for the Missile item.
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            return base.Shoot();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// ジャイアント
    /// </summary>    
    public override bool Giant()
    {
        // Same gate as Shoot. UseItem reaches this for the Big item.
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            return base.Giant();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// ダメージ処理
    /// </summary>
    /// <param name="attack">渡されてくる攻撃力</param>
    public override void Damaged(float attack, bool i_bNPCCollide = false)
    {
        // The base class always receives false for the collision flag, so the NPC-contact case is
        // handled only by the branch below.
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            base.Damaged(attack, false);
        }

        // Contact with another NPC halves current speed at most once every 6 seconds, tracked by
        // lastClashTime, and leaves the state machine alone. For example, hits at 10 s and 13 s
        // give one halving, and a further hit at 16.5 s gives another.
        if (i_bNPCCollide)
        {
            if ((Time.time > (lastClashTime + 6.0f)))
            {
                actor.ChangeSpeedSuddenly(actor.currentSpeed * 0.5f);

                lastClashTime = Time.time;
            }
            return;
        }

        // Any other damage stops the actor and enters DamageDelay with a 1 second wait.
        // ManagedUpdate then adds a second wait of 1 plus Dominance before returning to Running.
        // The state is set on clients too, but their ManagedUpdate returns before it reaches the
        // state machine.
        actor.Move(Actor.MovingMotion.Stay, false);
        this.WaitCounter = UNDEFINED_FLOAT + 1f;
        this.TickCounter = UNDEFINED_FLOAT;
        this.TimeCounter = UNDEFINED_FLOAT;
        StateNumber = (int)States.DamageDelay;
    }

    /// <summary>
    /// キノコを使用する処理
    /// </summary>
    public override void Pressed()
    {
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            base.Pressed();
        }
    }

    /// <summary>
    /// 他のキャラと衝突したとき
    /// </summary>
    /// <param name="i_bReduceSpeed">本体の最大速度を0.75倍にする (本体から見て進行方向に近いときovertakeを代わりに実行する)</param>
    public override void Clash(bool i_bReduceSpeed)
    {
        // As in Damaged, the base call is limited to the host but the local state change is not.
        // The NPC stops, waits 1 second in ClashDelay and then 7 seconds plus Dominance in
        // ClashWait. With Dominance 2 that is 1 + 9 seconds before Running resumes.
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            base.Clash(i_bReduceSpeed);
        }

        actor.Move(Actor.MovingMotion.Stay, false);
        WaitCounter = UNDEFINED_FLOAT + 1f;
        TickCounter = UNDEFINED_FLOAT;
        TimeCounter = UNDEFINED_FLOAT;
        StateNumber = (int)States.ClashDelay;
    }

    /// <summary>
    /// ダッシュ状態にする
    /// </summary>
    /// <param name="duration">ダッシュ状態になる秒数</param>
    public override bool Dash(float duration)
    {
        // Reached from UseItem for Nitro and from DashingDelay, both with
        // MySetting.MaxDashDuration. A connected client gets false and no dash.
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            return base.Dash(duration);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// ＨＰ[自動回復]
    /// </summary>
    public override void HPRecover(float ratio2max)
    {
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            base.HPRecover(ratio2max);
        }
        return;
    }

    /// <summary>
    /// 捕獲網を使用
    /// </summary>
    public override bool UseNet()
    {
        // UseItem reaches this for the Net item; a connected client gets false.
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            return base.UseNet();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 最高速度を変える
    /// </summary>
    /// <param name="multiplier">最高速度を倍率で変える値</param>
    public override void SetMaxSpeedMultiplier(float multiplier)
    {
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            base.SetMaxSpeedMultiplier(multiplier);
        }
    }

    /// <summary>
    /// 捕獲ネットに捕獲された時
    /// </summary>
    /// <param name="multiplier"></param>
    /// <param name="capturedDuration"></param>
    public override void CapturedByNet(float multiplier, float capturedDuration)
    {
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            base.CapturedByNet(multiplier, capturedDuration);
        }
    }

    public override void GetItem(int itemid)
    {
        // Items are recorded only on the host or offline, so a client's list stays as InitItem
        // left it. The same id may be added more than once.
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            npcItemList.Add(itemid);
        }
    }

    public override int HasItemNum()
    {
        // Counts list entries, so duplicate ids are counted separately.
        return npcItemList.Count;
    }

    /// <summary>
    /// ゴールしたとき
    /// </summary>
    public override void DoGoal()
    {
        if ((!NetworkService.isConnect) || AlneTec.NormerelNetwork.isHost)
        {
            base.DoGoal();
        }
    }

    /// <summary>
    /// ステージ地形ごとにキャラが受けるHP減少処理
    /// </summary>
    public override void HPDecreaseOnUpdate(eTerrain terrainEnum)
    {
        //スレーブは何もしない
        if (NetworkService.isConnect && !AlneTec.NormerelNetwork.isHost)
            return;

        // When actor.isMoreThanEqualGround holds and isStayProperty is not true, HP drops by 1.3
        // times Cycle2DDN.Handler.GetDamageRatio() per call. No HP is taken when Cycle2DDN.Handler
        // is null, but the flash runs either way, and the effect is created only if it is not
        // present yet.
        if (actor.isMoreThanEqualGround && (true != isStayProperty.Value))
        {
            FxHandler.CreateIfNotCreated(eFx.fx_slip_2, modelCenterTransform);
            if (null != Cycle2DDN.Handler)
            {
                currentHp -= 1.3f * Cycle2DDN.Handler.GetDamageRatio();
            }

            DamageFlash();
        }

        // Magma costs a flat 1.2 HP per call unless globalData.bDebugInvincible is set. The effect
        // and the flash still appear when it is set.
        if (terrainEnum == eTerrain.magma)
        {
            // 泥に入った時の（パーティクル）エフェクト表示
            FxHandler.CreateIfNotCreated(eFx.fx_slip_1, modelCenterTransform);

            if (!globalData.bDebugInvincible)
            {
                currentHp -= 1.2f;
            }

            DamageFlash();
        }

        // ズンドコダッシュのダメージ
        if ((staminaDistance - prevStaminaDistance) > stamina)
        {
            // Fires when the distance covered since prevStaminaDistance exceeds stamina; it takes
            // 1 HP and moves the mark to the current distance. With stamina 100 and the mark at 0,
            // reaching 101 costs 1 HP, and the next charge comes only after passing 201.
            currentHp -= 1.0f;
            prevStaminaDistance = staminaDistance;
        }
    }

    public override void DropItem(EntityCharacter srcEntityCharacter)
    {
        // スレーブは何もしない
        if (NetworkService.isConnect && !AlneTec.NormerelNetwork.isHost)
        {
            return;
        }

        List<int> itemStr = this.npcItemList;

        int dropitem = -1;
        float rnd = UnityEngine.Random.value;
        if (itemStr.Count() > 0)
        {
            // Picks one held item with a total chance of 80%: probShot is 0.8 divided by the item
            // count, and the first slot whose cumulative share exceeds the roll is taken. With two
            // items probShot is 0.4, so a roll of 0.3 drops the first, 0.55 the second and 0.85
            // nothing. An empty list drops nothing.
            float probShot = (UnityEngine.Mathf.Clamp01(0.8f)) / itemStr.Count();

            for (int i = 0; i < itemStr.Count(); ++i)
            {
                if (probShot * (i + 1) > rnd)
                {
                    dropitem = itemStr[i];
                    break;
                }
            }
        }

        // Offline, the drop runs locally; when connected it is sent as an RPC to all peers, using
        // the view id of srcEntityCharacter in both cases.
        if (dropitem != -1)
        {
            if (!NetworkService.isConnect)
            {
                RPCDropItem(srcEntityCharacter.normerelView.viewID, dropitem);
            }
            else
            {
                base.normerelView.RPC("RPCDropItem", NormerelTargets.All, srcEntityCharacter.normerelView.viewID, dropitem);
            }
        }
    }

    #endregion
    //－プレイヤーとの衝突優位を計算する
    private void OnCollisionEnter2D( Collision2D other ) {
        // Each NPC notifies the NPC it touched and passes its own position, so both sides of a
        // contact run JudgeDominance on each other. Only the one with the smaller x gains a
        // second, and with equal x neither does. The touched object must carry NPCharacter itself,
        // because only the tag is checked, and Awake tags every child transform of an NPC as
        // "NPC".
        if( other.gameObject.tag == "NPC" ) {
            other.gameObject.GetComponent<NPCharacter>().JudgeDominance( transform.position.x , transform.position.y );
        }
    }
    private void OnCollisionExit2D( Collision2D other ) {
    }
    //－自分の順位を設定する
    public void SetRanking( int player , int total , int ranking ) {
        PlayerCounter = player;
        TotalCounter = total;
        RankingCounter = ranking;
        // Leading ranks react more slowly: rank 1 waits 0.3 s between decisions, rank 4 waits 0.15
        // s, and rank 5 onward or any unknown rank waits 0.1 s. With the debug switch set, every
        // rank uses 0.1 s.
        if( DBG_REACTION_TIME_IS_SAME == false ) {
            switch( RankingCounter ) {
            case 1: Reaction = 0.3f;break;
            case 2: Reaction = 0.25f; break;
            case 3: Reaction = 0.2f; break;
            case 4: Reaction = 0.15f; break;
            case 5: Reaction = REACTION_TIME; break;
            case 6: Reaction = REACTION_TIME; break;
            case 7: Reaction = REACTION_TIME; break;
            case 8: Reaction = REACTION_TIME; break;
            default: Reaction = REACTION_TIME; break;
            }
        }else {
            Reaction = REACTION_TIME;
        }
        return;
    }

    
    //－アイテム使用判定
    private void DecideUseItem()
    {
        // 所定時間に達していない
        if (UseItemElapsedTime < USE_ITEM_ELAPSED_TIME)
            return;

        // 未発動時間が足りない
        if (UseItemInterval < USE_ITEM_INTERVAL)
            return;

        // The interval restarts on every attempt that passes the two gates, whether or not an item
        // is used, so after the first 5 seconds an item is tried at most once per second. This
        // method is called only from Running, on frames without a decision.
        UseItemInterval = 0f;

        // 順位ゲット
        int nRank = 0;
        int nMax = 0;
        // Rank and total come from SetRanking. Before that call both are 0, which makes nRank
        // equal nMax and takes the last-place choice.
        CurrentRanking(out nRank, out nMax);

        // Thunder remains the choice when no branch below picks a held item, which happens when
        // the first draw passes but the second fails or when none of the listed items is held.
        // RemoveItem leaves the list alone when Thunder is not held.
        eItem Prob = eItem.Thunder; // ガタガタ縮みは渡してもいい

        // アイテムを取得していて
        // まだ取得してないアイテムのランクだった場合
        // 最初に持っているアイテムが該当していれば使用する

        // 3/4の確率	
        if (( Random8(256) ) < USE_ITEM_PROB)
        {
            // 1/2の確率
            if ((Random8(256)) < USE_ITEM_PROB_FINAL)
            {
                // 1位なら
                if (nRank == 1)
                {
                    // 縮みキノコ
                    if (HasItem((int)eItem.Big))
                    {
                        // The leader prefers Big, then Net. A lone racer, rank 1 of 1, takes this
                        // branch before the last-place test.
                        Prob = eItem.Big;
                    }
                    // または捕獲ネット
                    else if (HasItem((int)eItem.Net))
                    {
                        Prob = eItem.Net;
                    }
                }
                // 最下位なら
                else if (nRank == nMax)
                {
                    // ニトロ
                    if (HasItem((int)eItem.Nitro))
                    {
                        // Last place prefers Nitro, then Missile.
                        Prob = eItem.Nitro;
                    }
                    // 誘導ミサイル
                    else if (HasItem((int)eItem.Missile))
                    {
                        Prob = eItem.Missile;
                    }
                }
                else
                {
                    // 捕獲ネット
                    if (HasItem((int)eItem.Net))
                    {
                        // Middle ranks try Net, then Missile, then Big.
                        Prob = eItem.Net;
                    }
                    
                    // 誘導ミサイル
                    else if (HasItem((int)eItem.Missile))
                    {
                        Prob = eItem.Missile;
                    }

                    // 縮みキノコ
                    else if (HasItem((int)eItem.Big))
                    {
                        Prob = eItem.Big;
                    }
                }
            }

            // 使用する
            if (Prob != eItem.Empty)
            {
                // One copy is removed before acting, so the item is spent even when the action
                // returns false, for example on a client. UseItemElapsedTime then restarts the 5
                // second wait.
                RemoveItem(Prob);
                UseItem(Prob);

                // カウンタリセット
                UseItemElapsedTime = 0f;
            }
        }
    }

    //－アイテム使わせてみた
    public void UseItem(eItem p_UseItem)
    {
        bool bResult = false;
        // Maps an item to its action, and each action is an override above that acts only offline
        // or on the host. Items without a case do nothing, and the held list is not touched here.
        switch(p_UseItem)
        {
            case eItem.Thunder:
                {
                    bResult = Thunder();
                    break;
                }
            case eItem.Missile:
                {
                    bResult = Shoot();
                    break;
                }
            case eItem.Nitro:
                {
                    bResult = Dash(MySetting.MaxDashDuration);
                    break;
                }
            case eItem.Net:
                {
                    bResult = UseNet();
                    break;
                }
            case eItem.Big:
                {
                    bResult = Giant();
                    break;
                }
        }
    }

    //－アイテムを消す
    public void RemoveItem(eItem itemid)
    {
        // List.Remove drops only the first matching entry, so each call spends one of several
        // copies.
        if ( npcItemList.Contains ( (int)itemid ) )
            npcItemList.Remove ( (int)itemid );
    }

    #region キャラクター情報提供系
    public override bool HasItem( int inItemID ) {
        foreach (int item in npcItemList) {
            if (item == inItemID) {
                return true;
            }
        }
        return false;
    }
    public override bool HasNoItem( int inItemID ) {
        return !HasItem( inItemID );
    }
    public void CurrentRanking( out int p_nCurrentRanking , out int p_nCharNum ) {
        p_nCurrentRanking = RankingCounter;
        p_nCharNum        = TotalCounter;
    }
    #endregion

    //－回避処理
    private bool AvoidanceMachine( int flag , float x , float y ) {
        // Reacts to one survey source: the flag picks a BehaviorTable value and the coordinates
        // give the obstacle's position. It returns true only when StateNumber changed, so callers
        // stop at the first source that switches state. Re-entering the current avoid state
        // returns false but still zeroes AvoidMeterCounter, and the straight moves here override
        // any earlier move made this frame.
        RecognitionCounter2++;

        var beforestate = StateNumber;
        // The index must be 0 to 255, so callers mask flags with byte.MaxValue. For example, flag
        // 0x104 masks to 4, whose entry is 3. Values 1 and 2 behave the same here, and so do 4 and
        // 5.
        switch( BehaviorTable[ flag ] ) {
        // Both -1 and 0 just keep the NPC going straight without changing state.
        case -1: //動かない
            actor.Move( Actor.MovingMotion.Straight , false );
            break;


        case 0: //直進
            actor.Move( Actor.MovingMotion.Straight , false );
            break;
        case 1:
            // Upward avoidance, unless the NPC is already above HEIGHT_UPPER; in that case it goes
            // straight and the state is unchanged.
            if( transform.position.y > HEIGHT_UPPER ) {
                actor.Move( Actor.MovingMotion.Straight , false );
            }else {
                actor.Move( Actor.MovingMotion.Upward , false );
                AvoidMeterCounter = 0f;
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.AvoidUp;
            }
            break;
        case 2:
            if( transform.position.y > HEIGHT_UPPER ) {
                actor.Move( Actor.MovingMotion.Straight , false );
            }else {
                actor.Move( Actor.MovingMotion.Upward , false );
                AvoidMeterCounter = 0f;
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.AvoidUp;
            }
            break;
        case 3:
            // When the obstacle is level, within HEIGHT_RANGE in y, a Random8 draw above 127 tries
            // up and otherwise down. When it is not level, the NPC moves away from it: above the
            // obstacle it goes up, below it goes down. For own y 20 and obstacle y 15 it enters
            // AvoidUp; for y 20.2 against 20 the draw decides.
            if( Mathf.Abs( transform.position.y - y ) < HEIGHT_RANGE ) {
                if( Random8( 256 ) > 127 ) {
                    if( transform.position.y > HEIGHT_UPPER ) {
                        actor.Move( Actor.MovingMotion.Straight , false );
                    }else {
                        actor.Move( Actor.MovingMotion.Upward , false );
                        AvoidMeterCounter = 0f;
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.AvoidUp;
                    }
                }else {
                    if( transform.position.y < HEIGHT_LOWER ) {
                        actor.Move( Actor.MovingMotion.Straight , false );
                    }else {
                        actor.Move( Actor.MovingMotion.Downward , false );
                        AvoidMeterCounter = 0f;
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.AvoidDown;
                    }
                }
            }else {
                if( transform.position.y > y ) {
                    if( transform.position.y > HEIGHT_UPPER ) {
                        actor.Move( Actor.MovingMotion.Straight , false );
                    }else {
                        actor.Move( Actor.MovingMotion.Upward , false );
                        AvoidMeterCounter = 0f;
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.AvoidUp;
                    }
                }else {
                    if( transform.position.y < HEIGHT_LOWER ) {
                        actor.Move( Actor.MovingMotion.Straight , false );
                    }else {
                        actor.Move( Actor.MovingMotion.Downward , false );
                        AvoidMeterCounter = 0f;
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.AvoidDown;
                    }
                }
            }
            break;
        case 4:
            // Downward avoidance, unless the NPC is already below HEIGHT_LOWER.
            if( transform.position.y < HEIGHT_LOWER ) {
                actor.Move( Actor.MovingMotion.Straight , false );
            }else {
                actor.Move( Actor.MovingMotion.Downward , false );
                AvoidMeterCounter = 0f;
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.AvoidDown;
            }
            break;
        case 5:
            if( transform.position.y < HEIGHT_LOWER ) {
                actor.Move( Actor.MovingMotion.Straight , false );
            }else {
                actor.Move( Actor.MovingMotion.Downward , false );
                AvoidMeterCounter = 0f;
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.AvoidDown;
            }
            break;

        default:
            break;
        }
        
        if( beforestate != StateNumber ) 
            return true;
        
        return false;
    }

    //－シーケンス開始用関数
    protected override void Awake() {//何故かＳｔａｒｔじゃない・・・
        // base.Awake runs first. Every transform in the hierarchy, the root included, is then
        // tagged "NPC", which OnCollisionEnter2D of other NPCs relies on. Finally the NPC is moved
        // under the object tagged NPCharacterRoot when one exists.
        base.Awake();
        var trs = transform.GetComponentsInChildren<Transform>();
        foreach( var t in trs ) {
            t.tag = "NPC";
        }
        var charactersGo = GameObject.FindWithTag( "NPCharacterRoot" );
        if( charactersGo != null ) {
            transform.SetParent( charactersGo.transform );
        }
    }
    protected override IEnumerator Start()
    {
        // The base Start coroutine is awaited first. Then the colour is fixed to Color00 and
        // pushed to every MaterialChanger below this object.
        yield return StartCoroutine(base.Start());
        machineColor = eMachineColor.Color00;

        foreach (var mc in this.GetComponentsInChildren<MaterialChanger>())
        {
            mc.ChangeMaterial(machineColor);
        }


        GameObject charactersGo = null;
        // Polls once per frame until GameSceneMain/Characters exists. Until then _NPCRegulator and
        // the item list are still null, so anything that needs them has to wait for Start to
        // finish.
        while (true)
        {
            charactersGo = GameObject.Find("GameSceneMain/Characters");

            if (charactersGo != null)
            {
                break;
            }

            yield return null;
        }

        // GetComponent returns null if that object has no NPCRegulator. _NPCRegulator is used only
        // for the debug message written on entering StopWait.
        _NPCRegulator = charactersGo.GetComponent<NPCRegulator>();

        InitItem();
        this.UseItemElapsedTime = UNDEFINED_FLOAT;
    }
    public override bool ManagedUpdate()
    {

        // Connected clients return false without touching any state, and so does the host when the
        // base update returns false. true means this frame's AI step ran.
        if( NetworkService.isConnect && !AlneTec.NormerelNetwork.isHost )
        {
            return false;
        }

        if ( !base.ManagedUpdate() )
            return false;

        Vector3 _Position = this.gameObject.transform.position;
        
        if( MaxMeterPerSecond < actor.lastPureMeterPerSecondXchisouMultiplier ) {
            MaxMeterPerSecond = actor.lastPureMeterPerSecondXchisouMultiplier;
        }
        
        // Outside Initial, the distance moved since the last frame is added to AvoidMeterCounter.
        // While in Initial the NPC has not started, and BeforePosition is not set yet.
        if( StateNumber != 0 ) {
            AvoidMeterCounter += GetLength( _Position.x , _Position.y , BeforePositionX , BeforePositionY );
            BeforePositionX = _Position.x;
            BeforePositionY = _Position.y;
        }

        switch( StateNumber ) {
        // Waits for the SetParameter wait to expire, then starts moving straight and hands over to
        // DoNothing with Initiation as the new wait.
        case (int)States.Initial:
            if( WaitCounter < UNDEFINED_FLOAT ) {
                BeforePositionX = _Position.x;
                BeforePositionY = _Position.y;
                actor.Move( Actor.MovingMotion.Straight , false );
                WaitCounter = Initiation;
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.DoNothing;
            }
            break;


        // The straight move begun in Initial continues until the Initiation wait runs out.
        case (int)States.DoNothing:
            if( WaitCounter < UNDEFINED_FLOAT ) {
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.Running;
            }
            break;


        case (int)States.Running:
            //リアクション(0.1秒)
            if( this.TickCounter >= Reaction ) {
                this.TickCounter -= Reaction;

                //回避行動
                RecognitionCounter1++;
                // The object flag selects the main behaviour. -1 goes straight, 0 runs the
                // open-track logic with the camera checks and the player, NPC and ground lookups,
                // 1 and 2 climb, 3 sidesteps by the object's y, and 4 and 5 descend. When its own
                // height already blocks the move, each non-zero case checks players and NPCs
                // through AvoidanceMachine instead.
                switch( BehaviorTable[ ObjectsRangeFlag & byte.MaxValue ] ) {
                case -1: //対象なし
                    actor.Move( Actor.MovingMotion.Straight , false );
                    break;
                case 0: //足場の種類判定
                    //２号ライン最終直線命令
                    if( DirectionTable[ HostCameraSimpleDirection ] > 0 ) {
                        if( HostCameraLength > HOST_PRECEDRANGE && PlayerCounter == 1 && DBG_NO_STOPWAIT == false ) {
                            actor.Move( Actor.MovingMotion.Stay , false );
                            TickCounter = UNDEFINED_FLOAT;
                            TimeCounter = UNDEFINED_FLOAT;
                            _NPCRegulator.DebugConsole( this.name , "States.StopWait " + this.transform.position );
                            StateNumber = (int)States.StopWait;
                        }else {
                            // Outside the course band the NPC is steered back before any
                            // avoidance: above 39.5 it goes down, below 5.5 it goes up.
                            if( ( transform.position.y > HEIGHT_MAXUPPER ) ) {
                                actor.Move( Actor.MovingMotion.Downward , false );
                                AvoidMeterCounter = 0f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.AvoidDown;
                            }else if( ( transform.position.y < HEIGHT_MAXLOWER ) ) {
                                actor.Move( Actor.MovingMotion.Upward , false );
                                AvoidMeterCounter = 0f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.AvoidUp;
                            }else {
                                // Sources are checked in the order players, NPCs, ground, and the
                                // first one that changes state ends the decision.
                                if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                                if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                                if( AvoidanceMachine( StratumFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;

                                // Nothing forced a turn, so the NPC goes straight. With more than
                                // 3 seconds of DashCounter credit it also starts the one-second
                                // DashingDelay.
                                actor.Move( Actor.MovingMotion.Straight , false );
                                if( DashCounter > 3f ) {
                                    this.WaitCounter = UNDEFINED_FLOAT + 1f;
                                    this.TickCounter = UNDEFINED_FLOAT;
                                    this.TimeCounter = UNDEFINED_FLOAT;
                                    StateNumber = (int)States.DashingDelay;
                                }
                            }
                        }
                    // ２号ライン追いかける命令
                    }else if( DirectionTable[ HostCameraSimpleDirection ] < 0 ) {
                        // With a negative entry, a first-placed NPC more than 25 from the camera
                        // goes to ChaseWarp, which keeps it going straight and checks once per
                        // second.
                        if( HostCameraLength > HOST_FOLLOWRANGE && PlayerCounter == 1 ) {
                            actor.Move( Actor.MovingMotion.Straight , false );
                            TickCounter = UNDEFINED_FLOAT;
                            TimeCounter = UNDEFINED_FLOAT;
                            StateNumber = (int)States.ChaseWarp;
                        }else {
                            if( ( transform.position.y > HEIGHT_MAXUPPER ) ) {
                                actor.Move( Actor.MovingMotion.Downward , false );
                                AvoidMeterCounter = 0f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.AvoidDown;
                            }else if( ( transform.position.y < HEIGHT_MAXLOWER ) ) {
                                actor.Move( Actor.MovingMotion.Upward , false );
                                AvoidMeterCounter = 0f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.AvoidUp;
                            }else {
                                if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                                if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                                if( AvoidanceMachine( StratumFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;

                                actor.Move( Actor.MovingMotion.Straight , false );
                                if( DashCounter > 3f ) {
                                    this.WaitCounter = UNDEFINED_FLOAT + 1f;
                                    this.TickCounter = UNDEFINED_FLOAT;
                                    this.TimeCounter = UNDEFINED_FLOAT;
                                    StateNumber = (int)States.DashingDelay;
                                }
                            }
                        }
                    }else {
                        // With a zero entry, the same band and avoidance steps run without any
                        // camera check.
                        if( ( transform.position.y > HEIGHT_MAXUPPER ) ) {
                            actor.Move( Actor.MovingMotion.Downward , false );
                            AvoidMeterCounter = 0f;
                            this.TickCounter = UNDEFINED_FLOAT;
                            this.TimeCounter = UNDEFINED_FLOAT;
                            StateNumber = (int)States.AvoidDown;
                        }else if( ( transform.position.y < HEIGHT_MAXLOWER ) ) {
                            actor.Move( Actor.MovingMotion.Upward , false );
                            AvoidMeterCounter = 0f;
                            this.TickCounter = UNDEFINED_FLOAT;
                            this.TimeCounter = UNDEFINED_FLOAT;
                            StateNumber = (int)States.AvoidUp;
                        }else {
                            if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                            if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                            if( AvoidanceMachine( StratumFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;

                            actor.Move( Actor.MovingMotion.Straight , false );
                            if( DashCounter > 3f ) {
                                this.WaitCounter = UNDEFINED_FLOAT + 1f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.DashingDelay;
                            }
                        }
                    }
                    break;
                case 1: //足上に有り
                    if( transform.position.y > HEIGHT_UPPER ) {
                        if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                        if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                        actor.Move( Actor.MovingMotion.Straight , false );
                    }else {
                        actor.Move( Actor.MovingMotion.Upward , false );
                        AvoidMeterCounter = 0f;
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.AvoidUp;
                    }
                    break;
                case 2:
                    if( transform.position.y > HEIGHT_UPPER ) {
                        if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                        if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                        actor.Move( Actor.MovingMotion.Straight , false );
                    }else {
                        actor.Move( Actor.MovingMotion.Upward , false );
                        AvoidMeterCounter = 0f;
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.AvoidUp;
                    }
                    break;
                case 3: //足下に有り
                    // Same split as value 3 in AvoidanceMachine, but using the surveyed object's
                    // y. When height already blocks the move, players and NPCs are checked
                    // instead, and otherwise the NPC goes straight.
                    if( Mathf.Abs( transform.position.y - ObjectsRangeY ) < HEIGHT_RANGE ) {
                        if( Random8( 256 ) > 127 ) {
                            if( transform.position.y > HEIGHT_UPPER ) {
                                if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                                if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                                actor.Move( Actor.MovingMotion.Straight , false );
                            }else {
                                actor.Move( Actor.MovingMotion.Upward , false );
                                AvoidMeterCounter = 0f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.AvoidUp;
                            }
                        }else {
                            if( transform.position.y < HEIGHT_LOWER ) {
                                if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                                if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                                actor.Move( Actor.MovingMotion.Straight , false );
                            }else {
                                actor.Move( Actor.MovingMotion.Downward , false );
                                AvoidMeterCounter = 0f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.AvoidDown;
                            }
                        }
                    }else {
                        if( transform.position.y > ObjectsRangeY ) {
                            if( transform.position.y > HEIGHT_UPPER ) {
                                if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                                if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                                actor.Move( Actor.MovingMotion.Straight , false );
                            }else {
                                actor.Move( Actor.MovingMotion.Upward , false );
                                AvoidMeterCounter = 0f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.AvoidUp;
                            }
                        }else {
                            if( transform.position.y < HEIGHT_LOWER ) {
                                if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                                if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                                actor.Move( Actor.MovingMotion.Straight , false );
                            }else {
                                actor.Move( Actor.MovingMotion.Downward , false );
                                AvoidMeterCounter = 0f;
                                this.TickCounter = UNDEFINED_FLOAT;
                                this.TimeCounter = UNDEFINED_FLOAT;
                                StateNumber = (int)States.AvoidDown;
                            }
                        }
                    }
                    break;
                case 4:
                    if( transform.position.y < HEIGHT_LOWER ) {
                        if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                        if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                        actor.Move( Actor.MovingMotion.Straight , false );
                    }else {
                        actor.Move( Actor.MovingMotion.Downward , false );
                        AvoidMeterCounter = 0f;
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.AvoidDown;
                    }
                    break;
                case 5:
                    if( transform.position.y < HEIGHT_LOWER ) {
                        if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                        if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                        actor.Move( Actor.MovingMotion.Straight , false );
                    }else {
                        actor.Move( Actor.MovingMotion.Downward , false );
                        AvoidMeterCounter = 0f;
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.AvoidDown;
                    }
                    break;

                default:
                    break;
                }
            }else {
                // Between decisions the NPC keeps going straight, and only these frames consider
                // items.
                actor.Move( Actor.MovingMotion.Straight , false );
                DecideUseItem();
            }

            // 無限ブーメラン対策
            if ((InvalidCounter < UNDEFINED_FLOAT) && (ObjectsRangeX != UNDEFINED_FLOAT) && (ObjectsRangeY != UNDEFINED_FLOAT)) // 止まることでブーメランの判定が外れるので
            {
                // Once InvalidCounter is negative and a surveyed object position is set, with
                // neither coordinate 0, being within 2.5 of it sends the NPC into DamageDelay.
                // This runs on every Running frame, decision or not. The 3 seconds of
                // InvalidCounter set after recovery keep it from firing again at once.
                if (GetLength(
                    this.transform.position.x, this.transform.position.y,
                    ObjectsRangeX, ObjectsRangeY) < DAMAGE_RADIUS)
                {
                    actor.Move(Actor.MovingMotion.Stay, false);
                    this.WaitCounter = UNDEFINED_FLOAT + 1.0f;
                    this.TickCounter = UNDEFINED_FLOAT;
                    this.TimeCounter = UNDEFINED_FLOAT;
                    StateNumber = (int)States.DamageDelay;
                }
            }
            break;

        case (int)States.AvoidUp:
            // Avoidance ends after more than 3 units of travel. Until then each decision re-checks
            // players, NPCs and the object flag. A switch to AvoidDown ends the step; otherwise
            // the climb continues, and any trigger in the same direction restarts the 3 unit
            // count.
            if( AvoidMeterCounter > AVOIDANCE_METER ) {
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.Running;
            }else if( this.TickCounter >= Reaction ) {
                this.TickCounter -= Reaction;

                //↓中間部分上昇処理
                if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                if( AvoidanceMachine( ObjectsRangeFlag & byte.MaxValue , ObjectsRangeX , ObjectsRangeY ) == true ) break;

                actor.Move( Actor.MovingMotion.Upward , false );
            }
            break;

        case (int)States.AvoidDown:
            // Mirror of AvoidUp: only a switch to AvoidUp ends the step early.
            if( AvoidMeterCounter > AVOIDANCE_METER ) {
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.Running;
            }else if( this.TickCounter >= Reaction ) {
                this.TickCounter -= Reaction;

                //↓中間部分下降処理
                if( AvoidanceMachine( PlayersRangeFlag & byte.MaxValue , PlayersRangeX , PlayersRangeY ) == true ) break;
                if( AvoidanceMachine( NPCsRangeFlag & byte.MaxValue , NPCsRangeX , NPCsRangeY ) == true ) break;
                if( AvoidanceMachine( ObjectsRangeFlag & byte.MaxValue , ObjectsRangeX , ObjectsRangeY ) == true ) break;

                actor.Move( Actor.MovingMotion.Downward , false );
            }
            break;


        case (int)States.StopWait:
            // StopWait keeps the NPC in place and re-checks once per second. It resumes Running
            // when the camera entry is no longer positive or the distance is 75 or less.
            if( this.TickCounter >= 1f ) {
                this.TickCounter -= 1f;
                if( DirectionTable[ HostCameraSimpleDirection ] > 0 ) {
                    if( HostCameraLength > HOST_PRECEDRANGE ) {

                    }else {
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.Running;
                    }
                }else {
                    this.TickCounter = UNDEFINED_FLOAT;
                    this.TimeCounter = UNDEFINED_FLOAT;
                    StateNumber = (int)States.Running;
                }
            }else {
                actor.Move( Actor.MovingMotion.Stay , false );
            }
            break;


        case (int)States.ChaseWarp:
            // ChaseWarp keeps the NPC going straight and checks once per second. While the camera
            // entry stays negative and the distance stays over 25, it waits for DashCounter to
            // pass 3 and then dashes; otherwise it returns to Running.
            if( this.TickCounter >= 1f ) {
                this.TickCounter -= 1f;
                if( DirectionTable[ HostCameraSimpleDirection ] < 0 ) {
                    if( HostCameraLength > HOST_FOLLOWRANGE ) {
                        if( DashCounter > 3f ) {
                            this.WaitCounter = UNDEFINED_FLOAT + 1f;
                            this.TickCounter = UNDEFINED_FLOAT;
                            this.TimeCounter = UNDEFINED_FLOAT;
                            StateNumber = (int)States.DashingDelay;
                        }
                    }else {
                        this.TickCounter = UNDEFINED_FLOAT;
                        this.TimeCounter = UNDEFINED_FLOAT;
                        StateNumber = (int)States.Running;
                    }
                }else {
                    this.TickCounter = UNDEFINED_FLOAT;
                    this.TimeCounter = UNDEFINED_FLOAT;
                    StateNumber = (int)States.Running;
                }
            }else {
                actor.Move( Actor.MovingMotion.Straight , false );
            }
            break;


        case (int)States.DashingDelay:
            if( WaitCounter < UNDEFINED_FLOAT ) {
                // The dash length here matches the one used for the Nitro item. The following 3
                // second wait keeps Running from re-deciding during the dash.
                Dash( MySetting.MaxDashDuration );
                WaitCounter = UNDEFINED_FLOAT + 3f;
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.Dashing;
            }
            break;


        case (int)States.Dashing:
            // After the 3 second wait, the dash credit is spent by zeroing DashCounter.
            if( WaitCounter < UNDEFINED_FLOAT ) {
                actor.Move( Actor.MovingMotion.Straight , false );
                this.DashCounter = UNDEFINED_FLOAT;
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.Running;
            }
            break;

        case (int)States.DamageDelay:
            // Two-stage pause: first the 1 second entry wait, then 1 second plus Dominance in
            // DamageWait. Dominance is consumed here, so contacts counted during the pause carry
            // over to the next one.
            if (WaitCounter < UNDEFINED_FLOAT)
            {
                WaitCounter = UNDEFINED_FLOAT + 1.0f + Dominance;
                Dominance = 0f;
                TickCounter = UNDEFINED_FLOAT;
                TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.DamageWait;
            }
            break;
        case (int)States.DamageWait:
            if ( WaitCounter < UNDEFINED_FLOAT )
            {
                TickCounter = UNDEFINED_FLOAT;
                TimeCounter = UNDEFINED_FLOAT;
                // Gives three seconds of immunity from the close-object check in Running.
                InvalidCounter = 3f;
                StateNumber = (int)States.Running;
            }
            break;

        case (int)States.ClashDelay:
            if( WaitCounter < UNDEFINED_FLOAT ) {
                //停止時間に衝突優位を足す
                //停止時間を足して経過させる
                WaitCounter = UNDEFINED_FLOAT + 7f + Dominance;
                Dominance = 0f;
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                StateNumber = (int)States.ClashWait;
            }
            break;
        case (int)States.ClashWait:
            if( WaitCounter < UNDEFINED_FLOAT ) {
                this.TickCounter = UNDEFINED_FLOAT;
                this.TimeCounter = UNDEFINED_FLOAT;
                InvalidCounter = 3f;
                StateNumber = (int)States.Running;
            }
            break;


        default:
            break;
        }

        // While moving in Running, AvoidUp, AvoidDown or ChaseWarp, and with both ranking values
        // known, last place gains 1 credit per second, second-last 0.75 and third-last 0.5. With 8
        // racers, rank 7 passes 3 after about 4 seconds. Other ranks keep whatever credit they
        // already have.
        if (( StateNumber == (int)States.Running )
            || ( StateNumber == (int)States.AvoidUp )
            || ( StateNumber == (int)States.AvoidDown )
            || ( StateNumber == (int)States.ChaseWarp )) {
            if( DBG_NO_BEHIND_RANK_DASH == false && TotalCounter != 0 && RankingCounter != 0 ) {
                if( TotalCounter == RankingCounter ) {
                    this.DashCounter += Time.deltaTime * 1f;
                }else if( TotalCounter - 1 == RankingCounter ) {
                    this.DashCounter += Time.deltaTime * 0.75f;
                }else if( TotalCounter - 2 == RankingCounter ) {
                    this.DashCounter += Time.deltaTime * 0.5f;
                }
            }
        }
        
        //カウンターはここで各種カウント
        InvalidCounter -= Time.deltaTime;
        // All timers advance after the state logic, so a state entered this frame sees its
        // counters move once before its next check. A wait of n seconds therefore ends on the
        // first frame after more than n seconds have passed.
        this.WaitCounter -= Time.deltaTime;
        this.TickCounter += Time.deltaTime;
        this.TimeCounter += Time.deltaTime;

        // アイテム使用系
        this.UseItemElapsedTime += Time.deltaTime;
        this.UseItemInterval += Time.deltaTime;

        return true;
    }
}
