/*
 * Holds serializable debug switches and tuning values, plus a log level table with one entry per
 * eLogCategory name. ResetLogLevel rebuilds that table at the length of eLogCategory's name list,
 * sets every entry to the Err level, then raises the Game entry to Msg. The constructor calls
 * ResetLogLevel, so a new instance has that table even though the field initializer made an array
 * too.
 */
using UnityEngine;

[System.Serializable]
public class DebugData
{
    public int      iDataVer;

    public int[]    iArrayLogLevel = new int[System.Enum.GetNames(typeof(eLogCategory)).Length];

    public bool     bMissileExplodeOnDigging;

    public bool     bJumpTest;

    public bool     bNoNPC;

    public bool     bNoStraight_FreeBattle = true;
    public bool     bNoStraight_PrivateBattle;

    public bool     bNoAds;

    public bool     bUseReporter;

    public bool     bUseJsonURL = true;
    public bool     bUseProductionAPIServer = true;
    public bool     bDrawPlayController;
    public bool bInvincible;

    public bool bUseInGameDebugMenu;

    public bool bNoIAP;

    public float TurnAngleScale = 1.0f;

    public float IgnoreTouchMachineHeight = 10.0f;

    public float DriveYLength = 20.0f;

    public float FingerSliedeLerpValue = 0.0f;

    public bool bNPCAvoidStratumOnly;
    public bool bNPCNoStopWait = true;

    public bool bNPCSameReactionTime = true;

    public bool bNPCNoBehindRankDash;
    public bool bNPCNoTerrainDamage = true;

    public bool bNoServerAccess;

    public int AdsSelect;

    public string sFreeBattleRoomName = "_FREE_";

    public DebugData()
    {
        ResetLogLevel();
    }

    public void ResetLogLevel()
    {
        // A new array replaces any existing one, so a table of another length is dropped rather
        // than resized.
        iArrayLogLevel = new int[System.Enum.GetNames(typeof(eLogCategory)).Length];
        for (int i = 0; i < System.Enum.GetNames(typeof(eLogCategory)).Length; ++i)
        {
            iArrayLogLevel[i] = LogLevelConv.ToInt(eLogLevel.Err);
        }

        // Indexing by (int)eLogCategory.Game needs the enum's values to run from 0 up to the name
        // count minus one, so that each value lands inside the array.
        iArrayLogLevel[(int)eLogCategory.Game] = LogLevelConv.ToInt(eLogLevel.Msg);
    }
};
