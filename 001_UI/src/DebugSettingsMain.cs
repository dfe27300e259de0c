/*
 * Runs a debug settings screen that mirrors fields of the shared GlobalData singleton into Unity
 * UI controls and writes them back. Start fills the dropdowns from enum values, then
 * UpdateControlValues copies the current data into the controls and only the System panel is
 * shown. Most edits stay in the controls until OnTouch_Back copies them into GlobalData, saves to
 * PlayerPrefs and loads the title scene. Some buttons (gold, ad-free date, log levels, room name)
 * write GlobalData at once. A reset-all request sets a flag that makes OnGUI draw a confirm and a
 * cancel button until one is pressed.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugSettingsMain : MonoBehaviour
{
	// Menu
	private enum eMenu : int {
		System,
		User,
		InGame,
		NPC,
		Server,
		Device
	}

	// Settings
	public Text m_CurrentGold;
	public Text m_CurrentRuby_Free;
	public Text m_CurrentRuby_Paid;
	public Text m_textALONELerpValue;
	public Text m_txtSysLang;
	public Text m_txtAdFreeDate;

	public Text m_txtUserID;
	public Text m_txtUUID;
	public Text m_txtToken;
	public Text m_txtAppVer;
	public Text m_txtOS;
	public Text m_txtModel;
	public Text m_txtiPhoneModel;
	public Text m_txtDeviceName;
	public Text m_txtDeviceType;
	public Text m_txtCPU;
	public Text m_txtMemory;
	public Text m_txtUnityDeviceID;
	public Text m_txtDeepLinkY10;

	public InputField m_TurnAngleScale;
	public InputField m_IgnoreTouchMachineHeight;
	public InputField m_DriveYLength;
	public InputField m_ifFreeBattleRoomName;
	public Slider m_sliderALONELerpValue;
	public Toggle m_toggleDrawController;
	public Toggle m_toggleUseJsonURL;
	public Toggle m_toggleMissileExplodeOnDigging;
	public Toggle m_toggleDebugJumpTest;
	public Toggle m_toggleNoNPC;
	public Toggle m_toggleNoStraight_FreeBattle;
	public Toggle m_toggleNoStraight_PrivateBattle;
	public Toggle m_toggleUseInGameDebugMenu;
	public Toggle m_toggleNoAds;
	public Toggle m_toggleUseReporter;
	public Toggle m_toggleInvincible;

	public Toggle m_toggleNPCAvoidStratumOnly;
	public Toggle m_toggleNPCNoStopWait;
	public Toggle m_toggleNPCSameReactionTime;
	public Toggle m_toggleNPCNoBehindRankDash;
	public Toggle m_toggleNPCNoTerrainDamage;

	public Toggle m_toggleNoServer;
	public Toggle m_toggleNoIAP;
	public Toggle m_toggleUseProServer;

	[SerializeField]
	Dropdown m_ddLangSelect;
	[SerializeField]
	Dropdown m_ddLevelSelect;
	[SerializeField]
	Dropdown m_ddLogCateogry;
	[SerializeField]
	Dropdown m_ddLogLevel;
	[SerializeField]
	Dropdown m_ddAdsSelect;

	/// <summary>
	/// Panels switched by ShowMenu; all six are dereferenced on every switch, so each must be
	/// assigned.
	/// </summary>
	[SerializeField] GameObject MenuGO_System;
	[SerializeField] GameObject MenuGO_User;
	[SerializeField] GameObject MenuGO_InGame;
	[SerializeField] GameObject MenuGO_NPC;
	[SerializeField] GameObject MenuGO_Server;
	[SerializeField] GameObject MenuGO_Device;

	/// <summary>
	/// Set only by OnTouch_ResetAll and cleared by either OnGUI button; while it is true OnGUI
	/// draws the reset confirmation.
	/// </summary>
	private bool m_isConfirmResetAllData = false;

	/// <summary>
	/// Cached in Start; the other methods dereference it, so they rely on Start having run first.
	/// </summary>
	GlobalData globalData;
    /// <summary>
    /// Captured by OnTouch_TestMaio so the thread-pool work queued in OnEndShowMaio can post back
    /// to the capturing thread.
    /// </summary>
    System.Threading.SynchronizationContext context;

	//---------------------------------
	// Use this for initialization

	void Start ()
	{
		globalData = GlobalData.Instance;

		CheckPrerequisite();

		InitValue();

		ShowMenu(eMenu.System);
	}

	void CheckPrerequisite()
	{
	}

	void InitValue()
	{
		// Dropdown: Language
		SetupLangSelectDropdown();
		// Dropdown: Level / mapLevel
		SetupLevelSelectDropdown();

		SetupLogDropdown();

		SetupAdsSelectDropdown();

		// Runs last because it assigns dropdown values as indices into the option lists built by
		// the setup calls above.
		UpdateControlValues();
	}

	void SetupLangSelectDropdown()
	{
		m_ddLangSelect.ClearOptions();
		
		System.Collections.Generic.List<string> sa = new System.Collections.Generic.List<string>();
		// GetValues returns one entry per declared name, so names that share a value give the same
		// ToString text twice. The Contains check keeps each text once, since the list is later
		// searched by text and parsed back with Enum.Parse.
		foreach (var v in System.Enum.GetValues(typeof(SystemLanguage)))
		{
			if (!sa.Contains(v.ToString()))
			{
				sa.Add(v.ToString());
			}
		}

		m_ddLangSelect.AddOptions(sa);
	}

	void SetupLevelSelectDropdown()
	{
		m_ddLevelSelect.ClearOptions();
		System.Collections.Generic.List<string> sa = new System.Collections.Generic.List<string>();
		// Each option's index is its position in GetValues order; SetGameLevel passes that index
		// to GetGameLevel, and UpdateControlValues reads it back from SimplifiedGameLevel.
		foreach (var v in System.Enum.GetValues(typeof(eGameLevel)))
		{
			sa.Add(v.ToString());
		}

		m_ddLevelSelect.AddOptions(sa);
	}

	void SetupLogDropdown()
	{
		SetupLogCategoryDropdown();
		SetupLogLevelDropdown();
	}

	void SetupLogCategoryDropdown()
	{
		m_ddLogCateogry.ClearOptions();
		System.Collections.Generic.List<string> sa = new System.Collections.Generic.List<string>();
		foreach (var v in System.Enum.GetValues(typeof(eLogCategory)))
		{
			sa.Add(v.ToString());
		}

		m_ddLogCateogry.AddOptions(sa);
	}

	void SetupLogLevelDropdown()
	{
		m_ddLogLevel.ClearOptions();
		System.Collections.Generic.List<string> sa = new System.Collections.Generic.List<string>();
		foreach (eLogLevel v in System.Enum.GetValues(typeof(eLogLevel)))
		{
			// ALL is skipped, so it cannot be chosen here; SetLogLevel stores the dropdown index,
			// not the enum value.
			if (v == eLogLevel.ALL)
				continue;

			sa.Add(v.ToString());
		}

		m_ddLogLevel.AddOptions(sa);
	}

	void SetupAdsSelectDropdown()
	{
		m_ddAdsSelect.ClearOptions();
		System.Collections.Generic.List<string> sa = new System.Collections.Generic.List<string>();
		foreach (var v in System.Enum.GetValues(typeof(eAdsSelect)))
		{
			sa.Add(v.ToString());
		}

		m_ddAdsSelect.AddOptions(sa);
	}

	public void UpdateLogLevel()
	{
		// Shows the stored level for the selected category; both dropdown values are used directly
		// as indices into iArrayLogLevel and the options.
		m_ddLogLevel.value = globalData.iArrayLogLevel[m_ddLogCateogry.value];
	}

	public void SetLogLevel()
	{
		// Writes GlobalData at once rather than waiting for SetControlValues; it reaches
		// PlayerPrefs only when OnTouch_Back saves.
		globalData.iArrayLogLevel[m_ddLogCateogry.value] = m_ddLogLevel.value;
	}

	void UpdateGold()
	{
		m_CurrentGold.text = "Current Gold: " + globalData.iGold;
	}

	void UpdateRuby()
	{
		m_CurrentRuby_Free.text = "Current Ruby(Free): " + globalData.iRuby_Free;
		m_CurrentRuby_Paid.text = "Current Ruby(Paid): " + globalData.iRuby_Paid;
	}

	void UpdateAdFree() {
		m_txtAdFreeDate.text = "AdFreeDate: " + globalData.sAdFreeExpireDateLocal;
	}

	void UpdateServerParam() {
		m_txtUserID.text = "user_id: " + AppServer.BBCommon.user_id;
		m_txtUUID.text = "uuid: " + AppServer.BBCommon.uuid;
		m_txtToken.text = "token: " + AppServer.BBCommon.access_token;
		m_txtAppVer.text = "app_ver: " + AppServer.BBCommon.app_version;

		// Also resets the three server toggles from GlobalData, so calling this after login
		// discards unsaved changes to those toggles.
		m_toggleNoServer.isOn = globalData.bNoServerAccess;
		m_toggleNoIAP.isOn = globalData.bNoIAP;
		m_toggleUseProServer.isOn = globalData.bUseProductionAPIServer;
	}

	void UpdteDeviceInfo() {
		m_txtOS.text = "OS: " + SystemInfo.operatingSystem;
		m_txtModel.text = "Model: " + SystemInfo.deviceModel;
		m_txtDeviceName.text = "Device Name: " + SystemInfo.deviceName;
		m_txtDeviceType.text = "Device Type: " + SystemInfo.deviceType.ToString();
		m_txtCPU.text = "CPU: " + SystemInfo.processorType;
		m_txtMemory.text = "Memory: " + SystemInfo.systemMemorySize.ToString();
		m_txtUnityDeviceID.text = "UnityDeviceID: " + SystemInfo.deviceUniqueIdentifier;
	}

	void UpdateDeepLink() {
		string s_DeepLinkText = "DeepLink(予約Top10):";
		string s_DeepLinkValue = "n/a";

		// Shows n/a when GetData returns false; otherwise shows the y10 value.
		if(DeepLink.GetData()) {
			s_DeepLinkValue = DeepLink.GetValue("y10");
		}

		m_txtDeepLinkY10.text = s_DeepLinkText + s_DeepLinkValue;
	}

	/// <summary>
	/// Pulls values from GlobalData into the controls; it runs at start, after the room-name reset
	/// and after reset-all, and overwrites any unsaved edits on the screen.
	/// </summary>
	void UpdateControlValues()
	{
		// from GlobalData
		UpdateGold();
		UpdateRuby();
		UpdateAdFree();

		m_TurnAngleScale.text = globalData.DebugTurnAngleScale.ToString();
		m_IgnoreTouchMachineHeight.text = globalData.DebugIgnoreTouchMachineHeight.ToString();
		m_DriveYLength.text = globalData.DebugDriveYLength.ToString();
		m_ifFreeBattleRoomName.text = globalData.sFreeBattleRoomName;
		m_sliderALONELerpValue.value = globalData.DebugFingerSliedeLerpValue;

		m_toggleDrawController.isOn = globalData.bDebugDrawPlayController;
		m_toggleUseJsonURL.isOn = globalData.bDebugUseJsonURL;
		m_toggleMissileExplodeOnDigging.isOn = globalData.bDebugMissileExplodeOnDigging;
		m_toggleDebugJumpTest.isOn = globalData.bDebugJumpTest;
		m_toggleNoNPC.isOn = globalData.bNoNPC;
		m_toggleNoStraight_FreeBattle.isOn = globalData.bNoStraight_FreeBattle;
		m_toggleNoStraight_PrivateBattle.isOn = globalData.bNoStraight_PrivateBattle;
		m_toggleNoAds.isOn = globalData.bNoAds;
		m_toggleUseReporter.isOn = globalData.bDebugUseReporter;
		m_toggleInvincible.isOn = globalData.bDebugInvincible;
		m_toggleUseInGameDebugMenu.isOn = globalData.bUseInGameDebugMenu;

		m_toggleNPCAvoidStratumOnly.isOn = globalData.bDebugNPCAvoidStratumOnly;
		m_toggleNPCNoStopWait.isOn = globalData.bDebugNPCNoStopWait;
		m_toggleNPCSameReactionTime.isOn = globalData.bDebugNPCSameReactionTime;
		m_toggleNPCNoBehindRankDash.isOn = globalData.bDebugNPCNoBehindRankDash;
		m_toggleNPCNoTerrainDamage.isOn = globalData.bNPCNoTerrainDamage;

		GetSystemLanguage();
		// iLanguage holds a SystemLanguage value; the list built above shows it by name.
		m_ddLangSelect.value = m_ddLangSelect.options.FindIndex(o => o.text == ((SystemLanguage)globalData.iLanguage).ToString());

		// Both stored values are used directly as dropdown indices.
		m_ddLevelSelect.value = globalData.SimplifiedGameLevel;
		m_ddAdsSelect.value = globalData.AdsSelect;

		UpdateServerParam();
		UpdteDeviceInfo();

		UpdateLogLevel();

		UpdateDeepLink();
	}

	public void OnUpdate_SliderALONE()
	{
		// Formats with two decimals, e.g. 0.456 shows as 0.46.
		m_textALONELerpValue.text = m_sliderALONELerpValue.value.ToString("f2");
	}

	void SetControlValues()
	{
		float fOutput;
		// Text that fails to parse leaves the previous value, e.g. "1.5x" fails TryParse and the
		// old scale stays.
		if(float.TryParse(m_TurnAngleScale.text, out fOutput)) { globalData.DebugTurnAngleScale = fOutput; }
		if (float.TryParse(m_IgnoreTouchMachineHeight.text, out fOutput)) { globalData.DebugIgnoreTouchMachineHeight = fOutput; }
		if (float.TryParse(m_DriveYLength.text, out fOutput)) { globalData.DebugDriveYLength = fOutput; }

		globalData.sFreeBattleRoomName = m_ifFreeBattleRoomName.text;

		globalData.DebugFingerSliedeLerpValue = m_sliderALONELerpValue.value;

		globalData.bDebugDrawPlayController = m_toggleDrawController.isOn;
		globalData.bDebugUseJsonURL = m_toggleUseJsonURL.isOn;
		// Turning the option off also calls ClearAllJsonURLData on each save.
		if(!globalData.bDebugUseJsonURL) { globalData.ClearAllJsonURLData(); }
		globalData.bDebugMissileExplodeOnDigging = m_toggleMissileExplodeOnDigging.isOn;
		globalData.bDebugJumpTest = m_toggleDebugJumpTest.isOn;
		globalData.bNoNPC = m_toggleNoNPC.isOn;
		globalData.bNoStraight_FreeBattle = m_toggleNoStraight_FreeBattle.isOn;
		globalData.bNoStraight_PrivateBattle = m_toggleNoStraight_PrivateBattle.isOn;
		globalData.bNoAds = m_toggleNoAds.isOn;
		globalData.bDebugUseReporter = m_toggleUseReporter.isOn;
		globalData.bDebugInvincible = m_toggleInvincible.isOn;
		globalData.bUseInGameDebugMenu = m_toggleUseInGameDebugMenu.isOn;
		
		globalData.bDebugNPCAvoidStratumOnly = m_toggleNPCAvoidStratumOnly.isOn;
		globalData.bDebugNPCNoStopWait = m_toggleNPCNoStopWait.isOn;
		globalData.bDebugNPCSameReactionTime = m_toggleNPCSameReactionTime.isOn;
		globalData.bDebugNPCNoBehindRankDash = m_toggleNPCNoBehindRankDash.isOn;
		globalData.bNPCNoTerrainDamage = m_toggleNPCNoTerrainDamage.isOn;

		globalData.bNoServerAccess = m_toggleNoServer.isOn;
		globalData.bNoIAP = m_toggleNoIAP.isOn;
		globalData.bUseProductionAPIServer = m_toggleUseProServer.isOn;

		// Maps the selected option text back to a SystemLanguage by name; Enum.Parse throws if the
		// text is not an exact enum name, so it relies on the options built in
		// SetupLangSelectDropdown.
		globalData.iLanguage = (int)System.Enum.Parse(typeof(SystemLanguage), m_ddLangSelect.options[m_ddLangSelect.value].text);

		globalData.AdsSelect = m_ddAdsSelect.value;

		// Runs last because it may reset machine state and replay level advances.
		SetGameLevel();
	}

	void SetGameLevel()
	{
		// Returns early when the level is unchanged, so current progress is kept. Otherwise it
		// restarts from 0 and calls AdvanceGameLevel until iGameLevel reaches the target, e.g. a
		// target of 3 takes three calls if each raises the level by one. This also lets a lower
		// level be chosen, since counting always starts from 0.
		int iSetGameLevel = (int)globalData.GetGameLevel(m_ddLevelSelect.value);
		if (globalData.iGameLevel == iSetGameLevel)
			return;

		globalData.iGameLevel = 0;
		globalData.ResetMachineState();
		while (globalData.iGameLevel < iSetGameLevel)
		{
			globalData.AdvanceGameLevel();
		}
	}

	public void OnTouch_ResetCoin() {
		globalData.iGold = 0;
		UpdateGold();
	}

	public void OnTouch_ResetAll() {
		// Only arms the confirmation; the data is wiped in OnGUI once the user confirms.
		m_isConfirmResetAllData = true;
	}

	public void OnTouch_ResetAdFreeDate() {
		// DateTime(0) is 0001-01-01 00:00:00, a date already in the past.
		globalData.sAdFreeExpireDateUTC = AppServer.BBCommon.DateString(new System.DateTime(0), "yyyy-MM-dd HH:mm:ss");
		UpdateAdFree();
	}

	public void OnTouch_SetAdFreeDataAfter24h() {
		// The offset is 86400 seconds, one day; the one-hour variant below passes 3600.
		globalData.sAdFreeExpireDateUTC = AppServer.BBCommon.DateString(AppServer.BBCommon.After(true, 24 * 60 * 60), "yyyy-MM-dd HH:mm:ss");
		UpdateAdFree();
	}

	public void OnTouch_SetAdFreeDataAfter1h() {
		globalData.sAdFreeExpireDateUTC = AppServer.BBCommon.DateString(AppServer.BBCommon.After(true, 60 * 60), "yyyy-MM-dd HH:mm:ss");
		UpdateAdFree();
	}

	public void OnTouch_Back()
	{
		// Save
		SetControlValues();

		// SetControlValues must run first, or the save would store the values from before this
		// screen's edits.
		globalData.SaveAll(SaveDataManager.eStoreMethod.PlayerPrefs);

		// Apply parameters
		DebugService.SetupLogSwitch();

		// If user id was changed, start registration or login to server again.
		AppServerManager.instance.isLoggedIn = false;

		// load title screen.
		SceneManagerWrapper.LoadScene(SceneManagerWrapper.SCENE.TITLE);
	}

	public void OnTouch_SaveJson()
	{
	}

	public void OnTouch_LoadJson()
	{
	}

	public void OnTouch_ResetFreeBattleRoomName()
	{
		// Writes GlobalData directly; UpdateControlValues then refreshes all controls, which also
		// drops other unsaved edits.
		globalData.sFreeBattleRoomName = "_FREE_";	// default
		UpdateControlValues();
	}

	public void OnTouch_TestUnityAds()
	{
		// Returns without a message when no ad is ready; the result callback logs Finished,
		// Skipped or Failed.
		if(!UnityEngine.Advertisements.Advertisement.IsReady())
		{
			return;
		}

		UnityEngine.Advertisements.ShowOptions so = new UnityEngine.Advertisements.ShowOptions();
		so.resultCallback = OnEndUnityAds;

		UnityEngine.Advertisements.Advertisement.Show(so);
	}

	private void OnEndUnityAds(UnityEngine.Advertisements.ShowResult i_Result)
	{
		switch(i_Result)
		{
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log("Finished");
			break;
			
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.Log("Skipped");
			break;
			
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.Log("Failed");
			break;
		}
	}


	public void OnTouch_TestMaio()
	{
		context = System.Threading.SynchronizationContext.Current;

		MaioManager.Show(OnEndShowMaio);
	}

	private void OnEndShowMaio(MaioManager.Result res)
	{
		Debug.Log("OnEndShowAds enter!!: res = " + res);

		// Queues work on a pool thread, which posts a log call back through the captured context
		// rather than logging from the pool thread.
		System.Threading.ThreadPool.QueueUserWorkItem(
			new System.Threading.WaitCallback(
				_ =>
				{
					context.Post(rv => {
			            Debug.Log("OnEndShowMaio Thread end.");
			        }, null);
			    }
			)
		);
		

		Debug.Log("OnEndShowMaio exit!!");
	}


	public void OnTouch_ChangeMenu(string i_sMenuName)
	{
		// Lowercased first, so button arguments match regardless of case; an unknown name only
		// logs a warning and leaves the current panel shown.
		string sMenuName_LowerCase = i_sMenuName.ToLower();

		switch(sMenuName_LowerCase)
		{
		case "system": ShowMenu(eMenu.System); break;
		case "user": ShowMenu(eMenu.User); break;
		case "ingame": ShowMenu(eMenu.InGame); break;
		case "npc": ShowMenu(eMenu.NPC); break;
		case "server": ShowMenu(eMenu.Server); break;
		case "device": ShowMenu(eMenu.Device); break;
		default: Debug.LogWarning("Unknown menu:" + sMenuName_LowerCase); break;
		}
	}

	public void OnTouch_ResetLogLevel()
	{
		globalData.ResetLogLevel();
		UpdateLogLevel();
	}

	public void OnTouch_SetLogMsgAll()
	{
		// Sets one entry per eLogCategory name to Msg, then refreshes the level dropdown for the
		// selected category.
		for(int i = 0; i < System.Enum.GetNames(typeof(eLogCategory)).Length; i++)
		{
			globalData.iArrayLogLevel[i] = LogLevelConv.ToInt(eLogLevel.Msg);
		}
		UpdateLogLevel();
	}

	public void OnTouch_UploadUserData()
	{
		string sUserData = globalData.GetUserDataJson();
		// Sends the whole user data JSON with null callbacks, so nothing on this screen reports
		// the result.
		AppServerManager.instance.UserSet(sUserData, null, null);
	}

	public void OnTouch_Login() {
		// Skips when already logged in; when login finishes the callback refreshes the shown user
		// id, uuid, token and version.
		if(!AppServerManager.instance.isLoggedIn) {
			StartCoroutine(AppServerManager.instance.UserRegistOrLogin((int model) => {
				UpdateServerParam();
			}));
		}
	}

	void GetSystemLanguage()
	{
		// Only displays the OS language; the language dropdown's selection comes from iLanguage,
		// not from this value.
		SystemLanguage iLang = Application.systemLanguage;

		m_txtSysLang.text = "OS言語設定:\n" + iLang.ToString();
	}

	void ShowMenu(eMenu i_eMenu)
	{
		// Each panel is active only when it matches, so exactly one of the six is visible.
		MenuGO_System.SetActive(i_eMenu == eMenu.System);
		MenuGO_User.SetActive(i_eMenu == eMenu.User);
		MenuGO_InGame.SetActive(i_eMenu == eMenu.InGame);
		MenuGO_NPC.SetActive(i_eMenu == eMenu.NPC);
		MenuGO_Server.SetActive(i_eMenu == eMenu.Server);
		MenuGO_Device.SetActive(i_eMenu == eMenu.Device);
	}

	public void OnGUI()
	{
		// OnGUI runs for every GUI event, so the buttons exist only while the flag is set.
		if (!m_isConfirmResetAllData)
			return;
		
		GUIStyle label = GUI.skin.label;
		int fontSize = 48;
		// Changes font sizes on the shared GUI.skin styles, label included because it refers to
		// the same style object, so other immediate-mode GUI drawn with this skin is affected too.
		GUI.skin.button.fontSize = fontSize;
		int buttonSize = fontSize;		// for test
		GUI.skin.box.fontSize = buttonSize;		// for test
		label.fontSize = fontSize;

		if (GUILayout.Button("RESET ALL DATA?"))
		{
			// Clears server state, stored data and in-memory data first, then LoadAll reads
			// PlayerPrefs back after the deletion, and the controls are refreshed from the result.
			AppServerManager.instance.Reset();
			SaveDataManager.Instance.DeleteAllData();
			globalData.Reset();
			globalData.LoadAll(SaveDataManager.eStoreMethod.PlayerPrefs);

			UpdateControlValues();
			m_isConfirmResetAllData = false;
		}

		if (GUILayout.Button("Cancel"))
		{
			m_isConfirmResetAllData = false;
		}
	}
}
