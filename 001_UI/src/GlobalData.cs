/*
 * A lazily created singleton that holds per-session flags and wraps three persisted records (user,
 * option and debug data) behind properties. The first Instance access creates the object, stores
 * SaveDataManager and loads all three records from PlayerPrefs. Each load replaces a null result
 * with a fresh record, so the properties can read them. The class also spends rubies paid-first,
 * keeps the ad-free expiry as a UTC string, steps the game level in multiples of
 * NPCMachineIDOffset while unlocking machines, and rewrites color parameter strings with the shop
 * state. Dispose clears the static, so the next access builds and reloads a new instance.
 */
using UnityEngine;
using System.Collections.Generic;




public class GlobalData : Disposable {


    /// <summary>
    /// Assigned only inside the Instance getter, before LoadAll. Every Save and Load method below
    /// depends on it.
    /// </summary>
    static SaveDataManager    saveDataManager      = null;

    public bool             isOfflineSinglePlayMode = true;
    public bool             isFreeBattle;

    public eGroundType      currentBGGround = eGroundType.castle;

    public int              CurrentSelectCourse;

    /// <summary>
    /// Integer division pairs the courses. Courses 0 and 1 give 0, and courses 2 and 3 give 1.
    /// </summary>
    public int              NormalizedCurrentSelectCourse
    {
        get { return CurrentSelectCourse / 2; }
    }

    public bool             bMuteEngineSE = false;

    public bool             bMuteDiggingSE  = false;

    public bool             bDebugPauseGame = false;

    public bool             bNoJump = false;

    UserData                m_UserData;
    OptionData              m_OptionData;

    private GlobalData()
    {
    }

    /// <summary>
    /// Restores only the session fields to their declared defaults. The user, option and debug
    /// records are left as they are.
    /// </summary>
    public void Reset()
    {
        isOfflineSinglePlayMode = true;
        isFreeBattle = false;
        CurrentSelectCourse = 0;
        currentBGGround = eGroundType.castle;
        bMuteEngineSE = false;
        bMuteDiggingSE = false;
        bDebugPauseGame = false;
        bNoJump = false;
    }

    /// <summary>
    /// This is true for carrier data and for a local network alike. It says that a network is
    /// reachable, not that a server answers.
    /// </summary>
    public static bool bHasNetworkConnection
    {
        get { return (Application.internetReachability != NetworkReachability.NotReachable); }
    }

    /// <summary>
    /// This needs a login, while the registration variant below needs no login, so at most one of
    /// the two is true at a time. Both also honour the debug bNoServerAccess switch.
    /// </summary>
    public bool bCanCallAPI
    {
        get { return (!bNoServerAccess && bHasNetworkConnection && AppServerManager.instance.isLoggedIn); }
    }

    public bool bCanCallRegistOrLoginAPI
    {
        get { return (!bNoServerAccess && bHasNetworkConnection && !AppServerManager.instance.isLoggedIn); }
    }

    public string sPlayerName
    {
        get { return m_UserData.sName; }
        set { m_UserData.sName = value; }
    }

    public int iGameLevel
    {
        get { return m_UserData.iLevel; }
        set { m_UserData.iLevel = value; }
    }

    public int iHintNo
    {
        get { return m_UserData.iHintNo; }
        set { m_UserData.iHintNo = value; }
    }

    public int iGold
    {
        get { return m_UserData.iGold; }
        set { m_UserData.iGold = value; }
    }

    public int iRuby_Paid
    {
        get { return m_UserData.iRuby_Paid; }
        set { m_UserData.iRuby_Paid = value; }
    }

    public int iRuby_Free
    {
        get { return m_UserData.iRuby_Free; }
        set { m_UserData.iRuby_Free = value; }
    }

    /// <summary>
    /// Read-only sum of free and paid rubies. Spending goes through UseRuby.
    /// </summary>
    public int iRuby
    {
        get { return (m_UserData.iRuby_Free + m_UserData.iRuby_Paid); }
    }

    /// <summary>
    /// Returns the total after spending. A count of zero or less, or one above the total, changes
    /// nothing, so a caller can compare the result with the earlier total to see whether spending
    /// happened. Example: with 3 paid and 10 free, spending 5 takes all 3 paid and 2 free and
    /// returns 8.
    /// </summary>
    public int UseRuby(int i_iUseNum)
    {
        if (i_iUseNum <= 0)
        {
            return iRuby;
        }

        if (iRuby < i_iUseNum)
        {
            // ルビーが足りない場合は消費しないで今のルビー数を返す
            return iRuby;
        }

        // iUse holds the amount still owed after each pool is drawn from.
        int iUse = i_iUseNum;

        // 有料ルビーから優先して減らす
        if (iRuby_Paid > 0)
        {
            int iUsePaid = Mathf.Min(iRuby_Paid, iUse);
            iRuby_Paid -= iUsePaid;
            iUse -= iUsePaid;
        }

        // 有料ルビーで支払えない場合は無料ルビーを減らす
        if (iUse > 0)
        {
            // The total was checked above, so the remainder is never more than the free balance
            // here, and the Min never leaves part of the cost unpaid.
            int iUseFree = Mathf.Min(iRuby_Free, iUse);
            iRuby_Free -= iUseFree;
        }

        return iRuby;
    }

    public int iMachineType
    {
        get { return m_UserData.iMechaType; }
        set { m_UserData.iMechaType = value; }
    }

    public int iMachineColor
    {
        get { return m_UserData.iMechaColor; }
        set { m_UserData.iMechaColor = value; }
    }

    public int iLanguage
    {
        get { return m_UserData.iLang; }
        set { m_UserData.iLang = value; }
    }

    //    AmazonLoginの有効期限が取れるようにするまで自分で有効期限切れを表現する
    public string sAdFreeExpireDateUTC
    {
        get { return m_UserData.sAdFreeExpireDateUTC; }
        set { m_UserData.sAdFreeExpireDateUTC = value; }
    }

    public string sAdFreeExpireDateLocal
    {
        // Formats the local-time value with the same pattern that the UTC string is stored in.
        get { return AppServer.BBCommon.DateString(AdFreeExpireDateLocal, "yyyy-MM-dd HH:mm:ss"); }
    }

    /// <summary>
    /// Parses the stored UTC string with BBCommon, using that same pattern.
    /// </summary>
    public System.DateTime AdFreeExpireDateUTC
    {
        get { return AppServer.BBCommon.ToDateTime(sAdFreeExpireDateUTC, "yyyy-MM-dd HH:mm:ss"); }
    }

    /// <summary>
    /// Adds the UTC offset in effect right now, not the offset at the expiry moment.
    /// </summary>
    public System.DateTime AdFreeExpireDateLocal
    {
        get
        {
            System.TimeSpan stLocalOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);

            return AdFreeExpireDateUTC + stLocalOffset;
        }
    }

    /// <summary>
    /// Compares in UTC. Ads count as removed up to and including the expiry instant.
    /// </summary>
    public bool IsAdFreeValid()
    {
        bool bIsAdFreeValid = false;

        if (System.DateTime.UtcNow <= AdFreeExpireDateUTC)
        {
            bIsAdFreeValid = true;
        }

        return bIsAdFreeValid;
    }

    /// <summary>
    /// The new expiry comes from BBCommon.After with the given seconds, and it replaces the stored
    /// string outright. The existing expiry is never read, so any ad-free time left is not added
    /// on.
    /// </summary>
    public void ExtendAdFreeExpireDateFromNow(int i_iExtendTimeSpanSec)
    {
        sAdFreeExpireDateUTC = AppServer.BBCommon.DateString(AppServer.BBCommon.After(true, i_iExtendTimeSpanSec), "yyyy-MM-dd HH:mm:ss");
    }

    public bool bMuteBGM
    {
        get { return m_OptionData.bMuteBGM; }
        set { m_OptionData.bMuteBGM = value; }
    }

    public bool bMuteSE
    {
        get { return m_OptionData.bMuteSE; }
        set { m_OptionData.bMuteSE = value; }
    }

    public bool bUseVibration
    {
        get { return m_OptionData.bUseVibration; }
        set { m_OptionData.bUseVibration = value; }
    }

    public bool bInvertUIXAxis
    {
        get { return m_OptionData.bInvertUIXAxis; }
        set { m_OptionData.bInvertUIXAxis = value; }
    }

    public bool bInvertMoveYAxis
    {
        get { return m_OptionData.bInvertMoveYAxis; }
        set { m_OptionData.bInvertMoveYAxis = value; }
    }

    public float fVolBGM
    {
        get { return m_OptionData.fVolBGM; }
        set { m_OptionData.fVolBGM = value; }
    }

    public float fVolSE
    {
        get { return m_OptionData.fVolSE; }
        set { m_OptionData.fVolSE = value; }
    }


    /// <summary>
    /// This property and the debug ones below read m_DebugData, which stays null until
    /// LoadDebugData runs. The Instance getter runs it on creation.
    /// </summary>
    public bool bDebugUseJsonURL
    {
        get { return m_DebugData.bUseJsonURL; }
        set { m_DebugData.bUseJsonURL = value; }
    }

    public bool bDebugMissileExplodeOnDigging
    {
        get { return m_DebugData.bMissileExplodeOnDigging; }
        set { m_DebugData.bMissileExplodeOnDigging = value; }
    }

    public bool bDebugUseReporter
    {
        get { return m_DebugData.bUseReporter; }
        set { m_DebugData.bUseReporter = value; }
    }

    public bool bDebugJumpTest
    {
        get { return m_DebugData.bJumpTest; }
        set { m_DebugData.bJumpTest = value; }
    }

    public bool bDebugDrawPlayController
    {
        get { return m_DebugData.bDrawPlayController; }
        set { m_DebugData.bDrawPlayController = value; }
    }

    public bool bNoNPC
    {
        get { return m_DebugData.bNoNPC; }
        set { m_DebugData.bNoNPC = value; }
    }

    public bool bNoStraight_FreeBattle
    {
        get { return m_DebugData.bNoStraight_FreeBattle; }
        set { m_DebugData.bNoStraight_FreeBattle = value; }
    }

    public bool bNoStraight_PrivateBattle
    {
        get { return m_DebugData.bNoStraight_PrivateBattle; }
        set { m_DebugData.bNoStraight_PrivateBattle = value; }
    }

    /// <summary>
    /// Chooses the free-battle or the private-battle switch according to the current isFreeBattle
    /// session flag.
    /// </summary>
    public bool bNoStraightBattle()
    {
        if (isFreeBattle == true)
        {
            return m_DebugData.bNoStraight_FreeBattle;
        }

        return m_DebugData.bNoStraight_PrivateBattle;
    }

    public bool bNoAds
    {
        get { return m_DebugData.bNoAds; }
        set { m_DebugData.bNoAds = value; }
    }

    public float DebugTurnAngleScale
    {
        get { return m_DebugData.TurnAngleScale; }
        set { m_DebugData.TurnAngleScale = value; }
    }

    public float DebugIgnoreTouchMachineHeight
    {
        get { return m_DebugData.IgnoreTouchMachineHeight; }
        set { m_DebugData.IgnoreTouchMachineHeight = value; }
    }

    public float DebugDriveYLength
    {
        get { return m_DebugData.DriveYLength; }
        set { m_DebugData.DriveYLength = value; }
    }

    public float DebugFingerSliedeLerpValue
    {
        get { return m_DebugData.FingerSliedeLerpValue; }
        set { m_DebugData.FingerSliedeLerpValue = value; }
    }

    public string sFreeBattleRoomName
    {
        get { return m_DebugData.sFreeBattleRoomName; }
        set { m_DebugData.sFreeBattleRoomName = value; }
    }

    public bool bDebugInvincible
    {
        get { return m_DebugData.bInvincible; }
        set { m_DebugData.bInvincible = value; }
    }

    public bool bDebugNPCAvoidStratumOnly
    {
        get { return m_DebugData.bNPCAvoidStratumOnly; }
        set { m_DebugData.bNPCAvoidStratumOnly = value; }
    }

    public bool bDebugNPCNoStopWait
    {
        get { return m_DebugData.bNPCNoStopWait; }
        set { m_DebugData.bNPCNoStopWait = value; }
    }

    public bool bDebugNPCSameReactionTime
    {
        get { return m_DebugData.bNPCSameReactionTime; }
        set { m_DebugData.bNPCSameReactionTime = value; }
    }

    public bool bDebugNPCNoBehindRankDash
    {
        get { return m_DebugData.bNPCNoBehindRankDash; }
        set { m_DebugData.bNPCNoBehindRankDash = value; }
    }

    public bool bNPCNoTerrainDamage
    {
        get { return m_DebugData.bNPCNoTerrainDamage; }
        set { m_DebugData.bNPCNoTerrainDamage = value; }
    }

    public bool bNoServerAccess
    {
        get { return m_DebugData.bNoServerAccess; }
        set { m_DebugData.bNoServerAccess = value; }
    }

    // 引数省略した場合はPlayerPrefsに保存する / 読み込む
    public void SaveAll(SaveDataManager.eStoreMethod i_StoreMethod = SaveDataManager.eStoreMethod.PlayerPrefs)
    {
        // The three records are saved one after another with the same store method. None of them
        // depends on another.
        SaveUserData(i_StoreMethod);
        SaveOptionData(i_StoreMethod);
        SaveDebugData(i_StoreMethod);
    }

    public void LoadAll(SaveDataManager.eStoreMethod i_StoreMethod = SaveDataManager.eStoreMethod.PlayerPrefs)
    {
        LoadUserData(i_StoreMethod);
        LoadOptionData(i_StoreMethod);
        LoadDebugData(i_StoreMethod);
    }

    static GlobalData   instance;

    /// <summary>
    /// The first access pays for the PlayerPrefs load. Later accesses return the same object until
    /// Dispose.
    /// </summary>
    public static GlobalData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GlobalData();

                // This must come before LoadAll, because every load calls through saveDataManager.
                saveDataManager = SaveDataManager.Instance;

                instance.LoadAll( SaveDataManager.eStoreMethod.PlayerPrefs );
            }

            return instance;
        }
    }

    /// <summary>
    /// Dispose does not save. Call SaveAll first to keep changes, because the next Instance access
    /// reloads from PlayerPrefs. The static saveDataManager is kept.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

        instance = null;
    }



    public void SaveUserData(SaveDataManager.eStoreMethod i_StoreMethod = SaveDataManager.eStoreMethod.PlayerPrefs)
    {
        saveDataManager.SaveUserData(m_UserData, i_StoreMethod);
    }

    public void LoadUserData(SaveDataManager.eStoreMethod i_StoreMethod = SaveDataManager.eStoreMethod.PlayerPrefs)
    {
        // The manager hands back the record through an out parameter. A null record falls back to
        // InitUserData, so the properties can always read it.
        saveDataManager.LoadUserData(out m_UserData, i_StoreMethod);

        if (m_UserData == null)
        {
            InitUserData();
        }
    }

    public string GetUserDataJson()
    {
        return JsonUtility.ToJson(m_UserData);
    }

    /// <summary>
    /// Replaces the whole user record without saving it. Call SaveUserData or SaveAndUploadUserData
    /// to persist it. A null parse result falls back to a fresh record, as in LoadUserData.
    /// </summary>
    public void SetUserDataJson(string i_sJsonUserData)
    {
        m_UserData = JsonUtility.FromJson<UserData>(i_sJsonUserData);
        if (m_UserData == null)
        {
            InitUserData();
        }
    }

    /// <summary>
    /// A fresh record takes its language from the device's system language, stored as the
    /// SystemLanguage enum's int value.
    /// </summary>
    void InitUserData()
    {
        m_UserData = new UserData();

        iLanguage = (int)Application.systemLanguage;
    }

    /// <summary>
    /// Always saves locally. The upload goes out only when server access is enabled and the player
    /// is logged in. Network reachability is not checked here, unlike in bCanCallAPI.
    /// </summary>
    public void SaveAndUploadUserData()
    {
        SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);

        if (!bNoServerAccess && AppServerManager.instance.isLoggedIn == true)
        {
            AppServerManager.instance.UserSet(GetUserDataJson());
        }
    }

    public void SaveOptionData(SaveDataManager.eStoreMethod i_StoreMethod = SaveDataManager.eStoreMethod.PlayerPrefs)
    {
        saveDataManager.SaveOptionData(m_OptionData, i_StoreMethod);
    }

    public void LoadOptionData(SaveDataManager.eStoreMethod i_StoreMethod = SaveDataManager.eStoreMethod.PlayerPrefs)
    {
        saveDataManager.LoadOptionData(out m_OptionData, i_StoreMethod);

        if (m_OptionData == null)
        {
            m_OptionData = new OptionData();
        }
    }

    public void SaveDebugData(SaveDataManager.eStoreMethod i_StoreMethod = SaveDataManager.eStoreMethod.PlayerPrefs)
    {
        saveDataManager.SaveDebugData(m_DebugData, i_StoreMethod);
    }

    public void LoadDebugData(SaveDataManager.eStoreMethod i_StoreMethod = SaveDataManager.eStoreMethod.PlayerPrefs)
    {
        saveDataManager.LoadDebugData(out m_DebugData, i_StoreMethod);

        if (m_DebugData == null)
        {
            m_DebugData = new DebugData();
        }
    }

    //--------------------------------
    // プレイヤーレベルによるゲームレベル管理
    //--------------------------------

    public void AdvanceGameLevel()
    {
        // Stored levels are multiples of NPCMachineIDOffset, and each call moves up one step and
        // unlocks that step's machines. For example, 1000 becomes 2000 and unlocks RollerBattler
        // and SingleDriller. At 5000, or at a value that is not a multiple, the level stays as it
        // is.
        switch (iGameLevel)
        {
            case 0:
                iGameLevel = NPCMachineIDOffset;
                break;
            case 1 * NPCMachineIDOffset:
                iGameLevel = 2 * NPCMachineIDOffset;
                // Unlocking sets the shop state to Unlocked, not Have. Owning a machine is a
                // separate state change.
                SetMachineState(eMachineType.RollerBattler, eShopItemState.Unlocked);
                SetMachineState(eMachineType.SingleDriller, eShopItemState.Unlocked);
                break;
            case 2 * NPCMachineIDOffset:
                iGameLevel = 3 * NPCMachineIDOffset;
                SetMachineState(eMachineType.TwinDrillStar, eShopItemState.Unlocked);
                SetMachineState(eMachineType.KongBattler, eShopItemState.Unlocked);
                break;
            case 3 * NPCMachineIDOffset:
                iGameLevel = 4 * NPCMachineIDOffset;
                SetMachineState(eMachineType.Takoashi, eShopItemState.Unlocked);
                SetMachineState(eMachineType.ShellBall, eShopItemState.Unlocked);
                break;
            case 4 * NPCMachineIDOffset:
                iGameLevel = 5 * NPCMachineIDOffset;
                SetMachineState(eMachineType.WoodyWonder, eShopItemState.Unlocked);
                break;
            case 5 * NPCMachineIDOffset:
                break;
        }

        // Runs on every call, even when the level did not change at the top.
        iHintNo = 0;

        // Reports the simplified level after the step, so moving from 1000 to 2000 sends 2.
        ProcAnalytics_LevelUp(SimplifiedGameLevel);
    }

    /// <summary>
    /// Sends the level to Unity Analytics as a custom event and also sets it as a tag on LogPush.
    /// </summary>
    void ProcAnalytics_LevelUp(int i_iPlayerLevel)
    {
        Dictionary<string, object> EventParams = new Dictionary<string, object>();
        EventParams["level"] = i_iPlayerLevel;

        // データサイエンスのやつ
        UnityEngine.Analytics.Analytics.CustomEvent(MySetting.UnityAnalyticsEventName_LevelUp, EventParams);

        // 独自Log基盤のやつ
        // LogBaseにセットする
        LogPush.SetTag(MySetting.LogBaseAnalyticsTagName_Level, i_iPlayerLevel);
    }


    /// <summary>
    /// Maps 0 to 5 onto Lv0 to Lv5. Any other input gives Lv5.
    /// </summary>
    public eGameLevel GetGameLevel(int i_SimplifiedLevel)
    {
        eGameLevel eLevel = eGameLevel.Lv5;

        switch (i_SimplifiedLevel)
        {
            case 0:
                eLevel = eGameLevel.Lv0;
                break;
            case 1:
                eLevel = eGameLevel.Lv1;
                break;
            case 2:
                eLevel = eGameLevel.Lv2;
                break;
            case 3:
                eLevel = eGameLevel.Lv3;
                break;
            case 4:
                eLevel = eGameLevel.Lv4;
                break;
            case 5:
                eLevel = eGameLevel.Lv5;
                break;
        }

        return eLevel;
    }

    public int SimplifiedGameLevel
    {
        get
        {
            // Exact multiples from 0 to 5000 map to 0 to 5, so 3000 gives 3. Any other stored
            // value, such as 1500, gives 5.
            int iSimplifiedGameLevel = 5;
            switch (iGameLevel)
            {
                case 0 * NPCMachineIDOffset:
                    iSimplifiedGameLevel = 0;
                    break;
                case 1 * NPCMachineIDOffset:
                    iSimplifiedGameLevel = 1;
                    break;
                case 2 * NPCMachineIDOffset:
                    iSimplifiedGameLevel = 2;
                    break;
                case 3 * NPCMachineIDOffset:
                    iSimplifiedGameLevel = 3;
                    break;
                case 4 * NPCMachineIDOffset:
                    iSimplifiedGameLevel = 4;
                    break;
                case 5 * NPCMachineIDOffset:
                    iSimplifiedGameLevel = 5;
                    break;
            }

            return iSimplifiedGameLevel;
        }
    }

    /// <summary> The values of SimplifiedGameLevel, as case labels. </summary>
    public static class eSimplifiedGameLevel
    {
        /// <summary>
        /// Lvv holds 5, the same value that SimplifiedGameLevel returns for the top level and for
        /// unmatched levels.
        /// </summary>
        public const int Lv0 = 0, Lv1 = 1, Lv2 = 2, Lv3 = 3, Lv4 = 4, Lvv = 5;
    }

    public void CorrectCurrentMachineAndColorIfNotHave()
    {
        // The machine is corrected first, so the color is then checked against the machine that
        // was kept or picked.
        CorrectCurrentMachineIfNotHave();
        CorrectCurrentColorIfNotHave();
    }

    /// <summary>
    /// If the current machine is not owned, this picks the first owned type in enum value order,
    /// skipping No_Machine and MAX. The color is not touched here.
    /// </summary>
    public void CorrectCurrentMachineIfNotHave()
    {
        if (GetMachineState(iMachineType) == eShopItemState.Have)
        {
            return;
        }

        // This default is kept when no machine at all is owned.
        eMachineType eNewMachinetype = eMachineType.Mogu;
        foreach (eMachineType eType in System.Enum.GetValues(typeof(eMachineType)))
        {
            if (eType == eMachineType.No_Machine || eType == eMachineType.MAX)
            {
                continue;
            }

            if (GetMachineState(eType) == eShopItemState.Have)
            {
                eNewMachinetype = eType;
                break;
            }
        }

        iMachineType = (int)eNewMachinetype;
    }

    public void CorrectCurrentColorIfNotHave()
    {
        CorrectCurrentColorIfNotHave(iMachineType);
    }

    /// <summary>
    /// If the color is not owned for the given machine, this resets it to that machine's default
    /// from MySetting. The enum overload below behaves the same way.
    /// </summary>
    public void CorrectCurrentColorIfNotHave(int i_iMachineType)
    {
        if (GetColorState(i_iMachineType, iMachineColor) == eShopItemState.Have)
        {
            return;
        }

        iMachineColor = MySetting.GetDefaultColor((eMachineType)i_iMachineType);
    }

    public void CorrectCurrentColorIfNotHave(eMachineType i_eMachineType)
    {
        if (GetColorState(i_eMachineType, (eMachineColor)iMachineColor) == eShopItemState.Have)
        {
            return;
        }

        iMachineColor = MySetting.GetDefaultColor(i_eMachineType);
    }

    public void SetDefaultColor()
    {
        SetDefaultColor(iMachineType);
    }

    /// <summary>
    /// Overwrites the color without checking ownership.
    /// </summary>
    public void SetDefaultColor(int i_iMachineType)
    {
        iMachineColor = MySetting.GetDefaultColor((eMachineType)i_iMachineType);
    }

    public eShopItemState GetMachineState(int i_iMachineType)
    {
        return m_UserData.MechaState.GetState(i_iMachineType);
    }

    public eShopItemState GetMachineState(eMachineType i_eMachineType)
    {
        return m_UserData.MechaState.GetState(i_eMachineType);
    }

    public void SetMachineState(eMachineType i_eMachineType, eShopItemState i_eShopState)
    {
        m_UserData.MechaState.SetState(i_eMachineType, i_eShopState);
    }

    public void ResetMachineState()
    {
        m_UserData.MechaState.ResetState();
    }

    public eShopItemState GetColorState(int i_iMachineType, int i_iMachineColor)
    {
        return m_UserData.ColorState.GetState(i_iMachineType, i_iMachineColor);
    }

    public eShopItemState GetColorState(eMachineType i_eMachineType, eMachineColor i_eMachineColor)
    {
        return m_UserData.ColorState.GetState(i_eMachineType, i_eMachineColor);
    }

    public void SetColorState(eMachineType i_eMachineType, eMachineColor i_eMachineColor, eShopItemState i_eShopState)
    {
        m_UserData.ColorState.SetState(i_eMachineType, i_eMachineColor, i_eShopState);
    }

    public void SetColorState(int i_iMachineType, int i_iMachineColor, eShopItemState i_eShopState)
    {
        m_UserData.ColorState.SetState(i_iMachineType, i_iMachineColor, i_eShopState);
    }

    /// <summary>
    /// Returns a list with each machine's color entries rewritten with the player's ownership
    /// state. Machine types that have no entry are skipped.
    /// </summary>
    public List<List<string>> MakeColorList()
    {
        // The copy is shallow, but each entry that is processed is replaced by a new list from
        // MakeColorParam, so the inner lists in MySetting are not changed. Entries that are not
        // processed stay shared.
        List<List<string>> ActualColorList = new List<List<string>>(MySetting.MachineColorList);

        // 持っている色だけリストにする
        foreach (eMachineType eType in System.Enum.GetValues(typeof(eMachineType)))
        {
            // 対象外は処理しない
            if (eType == eMachineType.No_Machine || eType == eMachineType.MAX)
            {
                continue;
            }

            // 処理対象の色リストを取出す
            int iIndex = MySetting.FindMachineColorParamIndex(ActualColorList, eType);

            // 色リストがないものは処理しない
            if (iIndex < 0)
            {
                continue;
            }

            ActualColorList[iIndex] = MakeColorParam(ActualColorList, eType);
        }

        return ActualColorList;
    }

    /// <summary>
    /// Rewrites the '|'-separated entries for one machine. Part 0 is read as the color number, part
    /// 1 is replaced by a code from that color's shop state, and the other parts are kept. Example:
    /// "3|0|x" becomes "3|1|x" when color 3 is owned.
    /// </summary>
    public List<string> MakeColorParam(List<List<string>> i_ParamList, eMachineType i_eMachineType)
    {
        List<string> ActualColorParamList = new List<string>();

        List<string> TypeColorParamList = MySetting.GetMachineColorParam(i_ParamList, i_eMachineType);
        // Sentinel types, and types with no parameter list, give an empty list rather than null.
        if ((i_eMachineType == eMachineType.No_Machine) ||
            (i_eMachineType == eMachineType.MAX) ||
            (TypeColorParamList == null))
        {
            return ActualColorParamList;
        }

        foreach (string ColorParam in TypeColorParamList)
        {
            // Entries without '|' are copied unchanged.
            if (ColorParam.Contains('|'.ToString()))
            {
                // このパラメータについての状態をチェックする
                string ColorParamPart = string.Empty;
                string[] ColorParamParts = ColorParam.Split('|');
                for (int i = 0; i < ColorParamParts.Length; i++)
                {
                    if (i == 1)
                    {
                        // 2番目の部分が色を持っているか持っていないかの指定となるため、ショップの状態から判断する
                        int iColorNo = System.Convert.ToInt32(ColorParamParts[0]);
                        eShopItemState eState = GetColorState((int)i_eMachineType, iColorNo);
                        string StateNo = "0";
                        // Have gives 1, Locked gives 2 and Unlocked gives 0. Any other state keeps
                        // the default 0.
                        switch (eState)
                        {
                            case eShopItemState.Have:
                                StateNo = "1";
                                break;
                            case eShopItemState.Locked:
                                StateNo = "2";
                                break;
                            case eShopItemState.Unlocked:
                                StateNo = "0";
                                break;
                        }
                        ColorParamPart += StateNo;
                    }
                    else
                    {
                        ColorParamPart += ColorParamParts[i];
                    }

                    // A separator goes between parts but not after the last one, so the rebuilt
                    // entry has the same number of parts as the original.
                    if (i < ColorParamParts.Length - 1)
                    {
                        ColorParamPart += '|'.ToString();
                    }
                }

                ActualColorParamList.Add(ColorParamPart);
            }
            else
            {
                ActualColorParamList.Add(ColorParam);
            }
        }

        return ActualColorParamList;
    }

    // NPC車名は NPCMACHINEIDOFFSET を足して管理する
    public const int NPCMachineIDOffset = 1000; 

    // JsonをURLから取得している場合はURLを格納しているのでnullでない値が入る
    public Dictionary<int, string> DebugJsonURLMachineParams = new Dictionary<int, string>();
    public string DebugJsonURLCameraParams = null;

    public string DebugJsonURLGear0Params = null;
    public string DebugJsonURLGear3Params = null;
    public string DebugJsonURLGear5Params = null;

    public string DebugJsonURLGearAccelTerrainAdjParams = null;
    public string DebugJsonURLGearAccelSpeedAdjParams = null;

    /// <summary>
    /// Clears only the machine and camera values. The gear values keep whatever they held.
    /// </summary>
    public void ClearAllJsonURLData()
    {
        DebugJsonURLMachineParams.Clear();
        DebugJsonURLCameraParams = null;
    }

    // Debug 関連
    DebugData               m_DebugData = null;

    /// <summary>
    /// Returns the debug record's own array. Writes to its elements change the debug data directly,
    /// but they reach storage only when SaveDebugData runs.
    /// </summary>
    public int[]            iArrayLogLevel
    {
        get { return m_DebugData.iArrayLogLevel; }
    }

    /// <summary>
    /// Rebuilds the log table through DebugData, with every category at Err and Game at Msg, and
    /// then writes the debug record.
    /// </summary>
    public void ResetLogLevel()
    {
        m_DebugData.ResetLogLevel();

        // JSONファイル抽出の場合はエディタでPlayerPrefsから取得するので保存しておかなければいけない
        SaveDebugData(SaveDataManager.eStoreMethod.PlayerPrefs);
    }

    public int AdsSelect
    {
        get { return m_DebugData.AdsSelect; }
        set { m_DebugData.AdsSelect = value; }
    }

    /// <summary>
    /// The default is UnityAds. Language mode picks Maio only when the stored language equals
    /// Japanese. Force_Maio always picks Maio, and any other AdsSelect value keeps UnityAds.
    /// </summary>
    public eAdsType AdsType()
    {
		eAdsType	adsType = eAdsType.UnityAds;
		switch ( (eAdsSelect)AdsSelect )
		{
			case eAdsSelect.Language:
				if ( iLanguage == (int)SystemLanguage.Japanese )
				{
					adsType = eAdsType.Maio;
				}
				break;
			case eAdsSelect.Force_UnityAds:
				break;
			case eAdsSelect.Force_Maio:
				adsType = eAdsType.Maio;
				break;
		}
		return	adsType;
    }

    public bool bUseProductionAPIServer
    {
        get { return m_DebugData.bUseProductionAPIServer; }
        set { m_DebugData.bUseProductionAPIServer = value; }
    }

    public bool bNoIAP
    {
        get { return m_DebugData.bNoIAP; }
        set { m_DebugData.bNoIAP = value; }
    }

    public bool bUseInGameDebugMenu
    {
        get { return m_DebugData.bUseInGameDebugMenu; }
        set { m_DebugData.bUseInGameDebugMenu = value; }
    }
}
