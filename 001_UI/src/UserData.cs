/*
 * Serializable player profile holding level, currencies, language, the selected mecha and shop
 * colour states, plus device and app info read from Unity when the object is created.
 */
using UnityEngine;
using AppServer;
using System;

[System.Serializable]
public class UserData
{
    public int iDataVer;
    public int iLevel;
    public int iHintNo;
    public int iGold;
    public int iRuby_Paid;
    public int iRuby_Free;

    public string sName = string.Empty;
    public int iLang = 10;
    /// <summary>
    /// Defaults to DateTime.MinValue formatted as text.
    /// </summary>
    public string sAdFreeExpireDateUTC = AppServer.BBCommon.DateString(DateTime.MinValue, "yyyy-MM-dd HH:mm:ss");
	
	public int iMechaType = 2;
	public int iMechaColor = 1;
	public MechaState MechaState = new MechaState();
	
    public ColorState ColorState = new ColorState();
	
    public string OS = SystemInfo.operatingSystem;
    public string Device = SystemInfo.deviceModel;
    public string AppVer = Application.version;
}
