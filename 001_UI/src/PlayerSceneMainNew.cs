/*
 * Runs the home screen that comes before play starts. Start fills the course and machine
 * dropdowns, wires UI events, starts the home BGM if none is playing and runs TitleSequene. That
 * coroutine registers or logs in, shows the ground and the first menu, fades the cover image away,
 * waits for login when API calls are allowed, then idles while currentState is Wait. Menu buttons
 * swap sub-menus through ShowMenu, which also places, hides or destroys the preview character.
 * Leaving the scene means setting nextScene and moving currentState off Wait so the coroutine
 * fades back in and loads that scene; network buttons instead load scene 3 from their connect
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using PelnoTia;
using AlneTec;

using AppServer;
using UI;

public class PlayerSceneMainNew : PlayerAndGameEntrySceneBase
{
	/// <summary>
	/// Reference to camera's background image
	/// </summary>
	[SerializeField]
	private Image FadeImage;

	/// <summary>
	/// Switched to globalData.currentBGGround once, in ShowGround, at the start of TitleSequene.
	/// </summary>
	[SerializeField]
	private GroundManager groundManager;

	[SerializeField]
	private GameObject scrollGround;       // 地面 (バグ防止用にルート以外では非表示に)  

	[SerializeField]
	private GameObject rootMenu;

	[SerializeField]
	private GameObject createRoomMenu;

	[SerializeField]
	private GameObject joinRoomMenu;

	[SerializeField]
	private GameObject courseSelectMenu;

	[SerializeField]
	private GameObject colorSelectMenu;

	[SerializeField]
	private GameObject firstPlayMenu;

	[SerializeField]
	private GameObject openBetaNotice;

	[SerializeField]
	private GameObject buyColorMenu;

	/// <summary>
	/// The create-room handler reads the text of the UILabel fields below, not these InputFields.
	/// </summary>
	[SerializeField]
	private InputField IF_CreateRoomName;

	[SerializeField]
	private InputField IF_CreateRoomPassword;

	[SerializeField]
	private UILabel L_CreateRoomName;

	[SerializeField]
	private UILabel L_CreateRoomPassword;

	/// <summary>
	/// OnTouch_JoinRoom reads the text of the UILabel fields below, not these InputFields.
	/// </summary>
	[SerializeField]
	private InputField IF_JoinRoomName;

	[SerializeField]
	private InputField IF_JoinRoomPassword;

	[SerializeField]
	private UILabel L_JoinRoomName;

	[SerializeField]
	private UILabel L_JoinRoomPassword;

	/// <summary>
	/// OnTouch_PlayerName reads L_PlayerName's text, not this InputField.
	/// </summary>
	[SerializeField]
	private InputField IF_PlayerName;

	[SerializeField]
	private UILabel L_PlayerName;

	/// <summary>
	/// Option index n stands for course n * 2, because only every second map model is listed; the
	/// decide and course-button handlers multiply by 2 to get the course back.
	/// </summary>
	[SerializeField]
	private Dropdown DD_CouseSelect;

	/// <summary>
	/// Holds machine type minus one: option 0 is machine 1, option 7 is machine 8.
	/// </summary>
	[SerializeField]
	private Dropdown DD_MachineSelect;

	[SerializeField]
	private Text TXT_MachineParams1;

	[SerializeField]
	private Text TXT_MachineParams2;

	/// <summary>
	/// Supplies the MapModels list that the course dropdown is built from.
	/// </summary>
	[SerializeField]
	private DebugSetting debugSettingComponent;

	/// <summary>
	/// Hidden by ShowMenu during FirstPlay, Tutorial, CourseSelect, MachineSelect and ColorSelect;
	/// redrawn after login, name changes and purchases.
	/// </summary>
	[SerializeField]
	private UIHeaderMenuController uiHeader;

	[SerializeField]
	private UITutorialController uiTutorial;

	[SerializeField]
	private UIGameFlowController uiGameFlow;

	[SerializeField]
	private UIBuyRubyController uiBuyRuby;

	[SerializeField]
	private UIPopSelectWindowController uiPopSelectWindow;

	[SerializeField]
	private UIPopMsgWindowController uiPopMsgWindow;

	[SerializeField]
	private UILoginBonusController uiLoginBonus;

	[SerializeField]
	private UIMachineSelectController uiMachineSelect;

	[SerializeField]
	private UIBuyMachineSelectController uiBuyMachine;

	/// <summary>
	/// ロック用フラグ
	/// </summary>
	private bool isLock;

	/// <summary>
	/// 立体駐車場のキャラクター
	/// </summary>
	private GameEntryCharacter entryCharaPrefab;

	/// <summary>
	/// Keep track the last created/selected Gameentry character
	/// </summary>
	private GameEntryCharacter lastGameEntryCharacter;

	/// <summary>
	/// Current state of scene
	/// </summary>
	private PlayerAndGameEntrySceneBase.State currentState;

	/// <summary>
	/// Reference to current camera's background alpha
	/// </summary>
	private float currentAlpha = 1.0f;

	/// <summary>
	/// Scene index loaded at the end of TitleSequene. Handlers set it to 0, 1, 2, 6 or 7 just
	/// before they move currentState out of Wait.
	/// </summary>
	private int nextScene = 1; // select mode : 1

	/// <summary>
	/// Current sub menu
	/// </summary>
	private Menu currentMenu;

	/// <summary>
	/// Each value matches one panel that ShowMenu turns on. Every other panel in the list is turned
	/// off.
	/// </summary>
	private enum Menu
	{
		Root,
		CreateRoom,
		JoinRoom,
		CourseSelect,
		MachineSelect,
		ColorSelect,
		FirstPlay,
		Tutorial,
		BuyColor,
		BuyMachine,
		BuyRuby,
		GameFlow,
	}

	/// <summary>
	/// グローバルデータ
	/// </summary>
	private GlobalData globalData;

	// BGM,SE再生用
	SoundManager soundManager;

	private static System.Action<long, string> si;

	/// <summary>
	/// globalData must be fetched before the dropdown setup, because SetupMachineSelectDropdown
	/// reads globalData. The BGM check lets music that is already playing continue instead of
	/// restarting.
	/// </summary>
	private void Start()
	{
		globalData = GlobalData.Instance;
		soundManager = SoundManager.Instance;

		this.CheckPrerequisite();
		this.SetupCourseSelectDropdown();
		this.SetupMachineSelectDropdown();
		this.SetupUICallback();
		if (!soundManager.IsPlayingBGM()) {
			soundManager.PlayBGM(eBGM.ID001_Home, true);
		}

		this.StartCoroutine(this.TitleSequene());
	}

	private void SetupCourseSelectDropdown()
	{
		DD_CouseSelect.ClearOptions();

		List<string> options = new List<string>();
		// Keeps map models whose index is even (0, 2, 4, …). With six models this gives three
		// options, labelled by their terrainAndMapObjectsNumber.
		foreach (var mapModel in System.Linq.Enumerable.Where(debugSettingComponent.MapModels, (m, i) => i % 2 == 0)) {
			options.Add(mapModel.terrainAndMapObjectsNumber.ToString());
		}
		DD_CouseSelect.AddOptions(options);

		// デフォルトのセレクトを maps.json と合わせる
		DD_CouseSelect.value = 0;
	}

	private void SetupMachineSelectDropdown()
	{
		DD_MachineSelect.ClearOptions();

		// オプションを作成する
		var options = new List<string>();
		CharacterModel model;
		// Builds one option for each machine type from 1 to 8. A non-empty debug JSON string for
		// that type takes priority. Otherwise the file is loaded by number; for example, i = 3
		// loads "Json/CharacterData0003.json".
		for (int i = 1; i <= 8; i++) {
			// JSON から CharacterModel を作る 
			if (globalData.DebugJsonURLMachineParams.ContainsKey(i) && !string.IsNullOrEmpty(globalData.DebugJsonURLMachineParams[i])) {
				model = JsonUtility.FromJson<CharacterModel>(globalData.DebugJsonURLMachineParams[i]);
			} else {
				model = JsonUtilityWrapper.LoadFromJson<CharacterModel>(string.Format("Json/CharacterData{0:0000}.json", i));
			}
			// For example, machine 3 is labelled "No.3:" followed by its description.
			options.Add("No." + i + ":" + model.description);
		}
		DD_MachineSelect.AddOptions(options);

		// 選んでたキャラを維持
		DD_MachineSelect.value = globalData.iMachineType - 1;
	}

	private void SetupUICallback()
	{
		// Skipping and finishing the tutorial both go to the same handler. OnDisable removes both
		// listeners.
		this.uiTutorial.onClickSkip.AddListener(OnSkipOrEndTutorial);
		this.uiTutorial.onEndTutorial.AddListener(OnSkipOrEndTutorial);
		// This is the first-play route to the tutorial stage. OnSkipOrEndTutorial later replaces
		// it with OnEndGameFlow, so the same panel can end in two ways.
		this.uiGameFlow.onEnd.AddListener(OnEndFirstPlay);
		this.uiBuyRuby.onBuyGold.AddListener(OnBuyGold);
		// Lends this scene's popup windows to the header so it can show its own messages.
		this.uiHeader.uiPopSelectWindow = this.uiPopSelectWindow;
		this.uiHeader.uiPopMsgWindow = this.uiPopMsgWindow;
	}

	private void CheckPrerequisite()
	{
	}

	private void ShowGround()
	{
		this.groundManager.Switch(this.globalData.currentBGGround);
	}

	/// <summary>
	/// Reuses the existing preview if there is one: it is moved to the position for the current
	/// menu, re-enabled and its idle animation restarted. Otherwise a new preview is built through
	/// CreateMachineSelectModel.
	/// </summary>
	private void ShowMachine()
	{
		if (this.lastGameEntryCharacter != null) {
			this.lastGameEntryCharacter.transform.position = this.GetCharaPos();
			this.lastGameEntryCharacter.gameObject.SetActive(true);
			Animator animator = this.lastGameEntryCharacter.fbxObj.GetComponent<Animator>();
			if (animator != null) {
				animator.CrossFade("idle", 0f); // 直前のアニメーション情報を破棄し、新規のアニメーションを再生
			}
		} else {
			this.CreateMachineSelectModel();
		}
	}

	private void ShowMenu(Menu inMenu)
	{
		// Must be set before the switch below, because ShowMachine calls GetCharaPos, which picks
		// its position from currentMenu.
		this.currentMenu = inMenu;

		this.rootMenu.SetActive(inMenu == Menu.Root);
		this.createRoomMenu.SetActive(inMenu == Menu.CreateRoom);
		this.joinRoomMenu.SetActive(inMenu == Menu.JoinRoom);
		this.courseSelectMenu.SetActive(inMenu == Menu.CourseSelect);
		this.uiMachineSelect.gameObject.SetActive(inMenu == Menu.MachineSelect);
		this.colorSelectMenu.SetActive(inMenu == Menu.ColorSelect);
		this.firstPlayMenu.SetActive(inMenu == Menu.FirstPlay);
		this.buyColorMenu.SetActive(inMenu == Menu.BuyColor);
		this.uiBuyMachine.gameObject.SetActive(inMenu == Menu.BuyMachine);
		this.uiTutorial.gameObject.SetActive(inMenu == Menu.Tutorial);
		this.uiGameFlow.gameObject.SetActive(inMenu == Menu.GameFlow);
		this.uiBuyRuby.gameObject.SetActive(inMenu == Menu.BuyRuby);
		this.uiHeader.gameObject.SetActive(inMenu != Menu.FirstPlay && inMenu != Menu.Tutorial && inMenu != Menu.CourseSelect && inMenu != Menu.MachineSelect && inMenu != Menu.ColorSelect);
		this.scrollGround.SetActive(inMenu != Menu.Tutorial);    // チュートリアル画像表示中だけは背景を非表示に

		switch (inMenu)
		{
			// Root destroys the preview, corrects the machine and colour to ones the player has,
			// then syncs the dropdown (type 1 becomes value 0).
			case Menu.Root:
				// ここに来た時点でキャラとかいないはず (野良キャラは消える)
				if (this.lastGameEntryCharacter != null)
				{
					Destroy(this.lastGameEntryCharacter.gameObject);
				}
				this.globalData.CorrectCurrentMachineAndColorIfNotHave();
				this.DD_MachineSelect.value = this.globalData.iMachineType - 1;
				break;
			// These menus hide the preview but keep it, so returning to a select menu can show it
			// again without rebuilding it.
			case Menu.CourseSelect:
			case Menu.BuyRuby:
				// ルートから背景は続くので、猫だけ消す
				if (this.lastGameEntryCharacter != null) {
					this.lastGameEntryCharacter.gameObject.SetActive(false);
				}
				break;
			// Select menus correct the current machine and colour to owned ones first. The buy
			// menus below only reset to the default colour, so they can preview machines the
			// player does not own.
			case Menu.MachineSelect:
				this.globalData.CorrectCurrentMachineAndColorIfNotHave();
				this.ShowMachine();
				this.uiMachineSelect.Redraw();
				break;
			case Menu.ColorSelect:
				this.globalData.CorrectCurrentMachineAndColorIfNotHave();
				this.ShowMachine();
				break;
			case Menu.BuyMachine:
				this.globalData.SetDefaultColor();
				this.ShowMachine();
				this.uiBuyMachine.Redraw();
				break;
			case Menu.BuyColor:
				this.globalData.SetDefaultColor();
				this.ShowMachine();
				break;
		}
	}

	/// <summary>
	/// The close button only hides the popup. It sets no other state.
	/// </summary>
	private void ShowPreregistGiftWindow()
	{
		this.uiPopMsgWindow.Msg = LocalizedDataManager.GetText("sys61");	// 事前登録ギフト発行しました
		this.uiPopMsgWindow.onButtonClose = () => {
			this.uiPopMsgWindow.gameObject.SetActive(false);
		};
		this.uiPopMsgWindow.gameObject.SetActive(true);
	}

	/// <summary>
	/// Stops early when register/login calls are not allowed. On success it shows the gift popup
	/// when preregist_bonus is non-empty. The error callback is empty, so failures show nothing.
	/// </summary>
	private void UserRegist()
	{
		if( !globalData.bCanCallRegistOrLoginAPI) { return; }

		AppServerManager.instance.UserRegist( (model) =>
		{
			if (!string.IsNullOrEmpty(model.preregist_bonus)) {
				ShowPreregistGiftWindow();
			}
		},(resCode, errMessage) =>
		{
		});
	}

	/// <summary>
	/// On success this may show the gift popup and the login bonus window. It then copies ruby,
	/// gold and ad-free expiry from the server into globalData, saves and uploads them, redraws the
	/// header if it is visible and sends analytics tags.
	/// </summary>
	private void UserLogin()
	{
		if (!globalData.bCanCallRegistOrLoginAPI) { return; }

		AppServerManager.instance.UserLogin( (model) =>
		{
			// 事前登録ギフト発行チェック
			if (!string.IsNullOrEmpty(model.preregist_bonus)) {
				ShowPreregistGiftWindow();
			}

			// ログインボーナスのチェック
			if (model.login_bonus_gold_num > 0) {
				this.uiLoginBonus.DayCount = model.login_bonus_day_count;
				this.uiLoginBonus.Period = model.login_bonus_end_date;
				this.uiLoginBonus.onClose = () => {
					this.uiLoginBonus.gameObject.SetActive(false);
				};
				this.uiLoginBonus.gameObject.SetActive(true);
			}

			//　モデルを使って永続化場所に現在持ち金、アンロック情報を保存。
			globalData.iRuby_Free = model.ruby_free_num;
			globalData.iRuby_Paid = model.ruby_paid_num;
			globalData.iGold = model.gold_num;
			globalData.sAdFreeExpireDateUTC = model.adunlock_date;
			globalData.SaveAndUploadUserData();
			//　保存したらヘッダーを更新
			if (this.uiHeader.gameObject.activeSelf) {
				this.uiHeader.Redraw();
			}

			LogPush.SetTag(MySetting.LogBaseAnalyticsTagName_Ruby, globalData.iRuby);
			LogPush.SetTag(MySetting.LogBaseAnalyticsTagName_Gold, globalData.iGold);
		},(resCode, errMessage) =>
		{
			// Only code 903 gets a response. Yes resets the server manager, deletes all saved
			// data, reloads from PlayerPrefs and returns to the title scene. No only closes the
			// dialog.
			if (resCode == 903) {
				// 他機種でユーザ登録済み、本端末でユーザ情報を引き継いでないとき
				this.uiPopSelectWindow.Pattern = 2;
				this.uiPopSelectWindow.WindowType = UIPopSelectWindowView.eWindowType.Normal;
				this.uiPopSelectWindow.WindowWidth = 950;
				this.uiPopSelectWindow.Msg = LocalizedDataManager.GetText("sys60");
				this.uiPopSelectWindow.onButtonYes = () => {
					AppServerManager.instance.Reset();
					SaveDataManager.Instance.DeleteAllData();
					this.globalData.LoadAll(SaveDataManager.eStoreMethod.PlayerPrefs);
					this.uiPopSelectWindow.gameObject.SetActive(false);
					this.OnTouch_BackToTitle();
				};
				this.uiPopSelectWindow.onButtonNo = () => {
					this.uiPopSelectWindow.gameObject.SetActive(false);
				};
				this.uiPopSelectWindow.gameObject.SetActive(true);
			}
		});
	}

	/// <summary>
	/// Initializes BBCommon only once. It then logs in when a user is already registered on this
	/// device and registers otherwise.
	/// </summary>
	private void UserRegistOrLogin()
	{
		if( !globalData.bCanCallRegistOrLoginAPI) { return; }

		if (!BBCommon.isInitialized) {
			BBCommon.Initialize(Config.appVersion, Config.userType, Config.appFaceTypeID);
		}
		if (BBCommon.IsUserRegistered()) {
			this.UserLogin();
		} else {
			this.UserRegist();
		}
	}

	/// <summary>
	/// 初プレイはチュートリアルへ
	/// 2回目以降はガワ判定からのタイトル
	/// </summary>
	/// <returns></returns>
	private IEnumerator TitleSequene()
	{
		this.UserRegistOrLogin();
		this.ShowGround();
		yield return null;

		// First play opens the FirstPlay menu, whose game-flow end leads to the tutorial stage.
		// Otherwise the Root menu opens.
		if (SaveDataManager.Instance.IsFirstPlay())
		{
			this.ShowMenu(Menu.FirstPlay);
		}
		else
		{
			this.ShowMenu(Menu.Root);
		}

		// While this state is set, the touch handlers only set currentAlpha to 0. That ends the
		// FadeOut loop on its next check, so the fade is skipped instead of the button acting.
		this.currentState = State.FadeIn;
		yield return this.StartCoroutine(this.FadeOut(FadeImage));

		// メッセージサーバー通信中
		if( globalData.bCanCallAPI)
		{
			// Checks isLoggedIn again every API_WAIT_SEC seconds and only moves on once it is
			// true.
			WaitForSeconds _Wait = new WaitForSeconds(AppServerManager.API_WAIT_SEC);
			while( !AppServerManager.instance.isLoggedIn)
			{
				yield return _Wait;
			}
		}

		// Handlers leave this loop by setting currentState to FadeOut. Any value other than Wait
		// ends it.
		this.currentState = State.Wait;
		while (this.currentState == State.Wait)
		{
			yield return null;
		}
		// The cover is faded back in before the scene changes, so the switch happens behind an
		// opaque image.
		yield return this.StartCoroutine(this.FadeIn(FadeImage));
		SceneManagerWrapper.LoadScene(this.nextScene);
	}

	/// <summary>
	/// Changes only the alpha channel and keeps the image's RGB.
	/// </summary>
	private void SetBGAlpha(Image inImage, float inAlpha)
	{
		inImage.color = new Color(inImage.color.r, inImage.color.g, inImage.color.b, inAlpha);
	}

	/// <summary>
	/// Starts from the shared currentAlpha, so it picks up wherever the last fade stopped. Alpha
	/// rises by deltaTime each frame, going from 0 to 1 in about one second; at 60 fps each step is
	/// about 0.017. The final call makes sure it ends at exactly 1.
	/// </summary>
	private IEnumerator FadeIn(Image inImage)
	{
		while (this.currentAlpha < 1.0f)
		{
			this.SetBGAlpha(inImage, this.currentAlpha);
			this.currentAlpha = Mathf.Min(this.currentAlpha + (1.0f * Time.deltaTime), 1.0f);
			yield return null;
		}
		this.SetBGAlpha(inImage, 1.0f);
	}

	/// <summary>
	/// The reverse of FadeIn: it lowers the shared currentAlpha by deltaTime each frame and pins it
	/// at exactly 0 at the end.
	/// </summary>
	private IEnumerator FadeOut(Image inImage)
	{
		while (this.currentAlpha > 0.0f)
		{
			this.SetBGAlpha(inImage, this.currentAlpha);
			this.currentAlpha = Mathf.Max(this.currentAlpha - (1.0f * Time.deltaTime), 0.0f);
			yield return null;
		}
		this.SetBGAlpha(inImage, 0.0f);
	}

	#region Click

	/// <summary>
	/// [旧TITLEメニュー画面経由]オフラインボタン押下時処理
	/// </summary>
	public void OnTouch_OldMenu()
	{
		// A press during the opening fade only skips the fade, so a second press is needed to
		// leave for scene 1.
		if (this.currentState == State.FadeIn)
		{
			this.currentAlpha = 0.0f;
		}
		else
		{
			this.currentState = State.FadeOut;
			this.nextScene = 1;
		}
	}

	/// <summary>
	/// [旧TITLEメニュー画面経由]タイトルへ戻るボタン押下時処理
	/// </summary>
	public void OnTouch_BackToTitle()
	{
		if (this.currentState == State.FadeIn)
		{
			this.currentAlpha = 0.0f;
		}
		else
		{
			// Destory newest machine created
			if (this.lastGameEntryCharacter != null)
			{
				// Destroys the preview and clears isLoggedIn before asking for scene 0.
				Destroy(this.lastGameEntryCharacter.gameObject);
			}
			this.currentState = State.FadeOut;
			this.nextScene = 0;
			AppServerManager.instance.isLoggedIn = false;
		}
	}

	/// <summary>
	/// オフラインボタン押下時処理
	/// </summary>
	public void OnTouch_Offline()
	{
		// Stays in this scene: it switches to offline single play, disconnects and opens course
		// selection.
		if( !GlobalData.bHasNetworkConnection) { return; }

		if (this.currentState == State.FadeIn)
		{
			this.currentAlpha = 0.0f;
		}
		else
		{
			this.globalData.CorrectCurrentMachineAndColorIfNotHave();
			this.globalData.isOfflineSinglePlayMode = true;
			NetworkService.Instance.Disconnect(null);
			this.ShowMenu(Menu.CourseSelect);
		}
	}

	/// <summary>
	/// 設定ボタン押下時処理
	/// </summary>
	public void OnTouch_Option()
	{
		if (this.currentState == State.FadeIn)
		{
			this.currentAlpha = 0.0f;
		}
		else
		{
			this.currentState = State.FadeOut;
			this.nextScene = 6;
		}
	}

	/// <summary>
	/// ロビー作成ボタン押下時処理
	/// </summary>
	public void OnTouch_Host()
	{
		// Only opens the create-room form; the room is made later by OnTouch_CreateRoom.
		if( !GlobalData.bHasNetworkConnection) { return; }

		this.globalData.CorrectCurrentMachineAndColorIfNotHave();
		this.globalData.isOfflineSinglePlayMode = false;
		this.ShowMenu(Menu.CreateRoom);
	}
	
	public void OnTouch_CreateRoom()
	{
		this.globalData.isOfflineSinglePlayMode = false;
		this.globalData.isFreeBattle = false;
		this.CreateRoom(this.L_CreateRoomName.text, this.L_CreateRoomPassword.text);
	}

	private void CreateRoom( string inRoomName, string inPassword)
	{
		// isLock blocks repeat presses until the connect callback runs. The early return below
		// clears it as well.
		if( isLock) { return; }
		isLock = true;

		string roomName = inRoomName;
		string roomPassword = inPassword;

		if( !this.globalData.isFreeBattle)
		{
			// 通常ルームで「ルーム名」欄にフリーバトル専用ルーム名が入ってきたら、作成を阻止
			// ※ 通常ルーム作成経由でルーム名が上書きされるケースを防ぐ
			if (roomName.Equals(this.globalData.sFreeBattleRoomName))
			{
				isLock = false;
				return;
			}
		}

		if (NetworkService.isConnect && NormerelNetwork.inRoom)
		{
			// Creating a room while already in one throws instead of leaving that room.
			throw new UnityException("already in the room " + NormerelNetwork.room.name);
		}

		// The player name is set before connecting, so the network layer has it when the room is
		// entered.
		NormerelNetwork.playerName = this.globalData.sPlayerName;

		// コネクト確立後にコールバックを呼び出す
		NetworkService.Instance.Connect( (isconnected) => 
		{
			isLock = false;
			if (!isconnected)
			{
				this.uiPopMsgWindow.Msg = LocalizedDataManager.GetText("err1");		//　「サーバ接続に失敗しました。再度ルームの作成を行ってください。」
				this.uiPopMsgWindow.onButtonClose = () => {
					this.uiPopMsgWindow.gameObject.SetActive(false);
				};
				this.uiPopMsgWindow.gameObject.SetActive(true);
				return;
			}

			//部屋を探して入る
			if( this.globalData.isFreeBattle)
			{
				// オープンで「フリーバトル用ルーム名」のルームを探して指定する

				string freeBattleRoomName = this.FindJoinableFreeBattleRoomName();
				// When no open room with the base name is found, new names are tried: first the
				// base name, then base+"0", base+"1" and so on. For example, if a closed room
				// holds the base name and another closed room holds base+"0", base+"1" is used.
				if( freeBattleRoomName.IsNullOrEmpty())
				{
					// 使用可能なフリーバトルが見つからなかった
					// フリーバトルのベース名を使用する
					freeBattleRoomName = this.globalData.sFreeBattleRoomName;

					// ベースルーム名が新規にちゃんと作れるか探す
					int accessor = 0;
					while( !this.IsAvailableRoomName(freeBattleRoomName))
					{
						freeBattleRoomName = this.globalData.sFreeBattleRoomName + accessor;
						accessor++;
					}
				}

				// Free battle creates no room here. The chosen name and password are stored for
				// the next scene, and scene 3 joins or creates the room.
				roomName = freeBattleRoomName;

				// 次シーンに必要な参加キー変数に設定
				NetworkService.Instance.RoomName = roomName;
				NetworkService.Instance.RoomPassword = roomPassword;

				Analytics.CustomEvent(MySetting.UnityAnalyticsEventName_FreeBattle);

				SceneManagerWrapper.LoadScene(3);	// GameEntryScene に遷移
			}
			else
			{
				// 通常のルームを作成する
				NetworkService.Instance.CreateRoom(roomName, roomPassword, 
					(bool success) => {
						if( success) 
						{
							Analytics.CustomEvent(MySetting.UnityAnalyticsEventName_Host);

							SceneManagerWrapper.LoadScene(3);	// GameEntryScene に遷移
						}
						else 
						{
							this.uiPopMsgWindow.Msg = LocalizedDataManager.GetText("err3");		// 「ルームは既に存在します、入室してください。」
							this.uiPopMsgWindow.onButtonClose = () => {
								this.uiPopMsgWindow.gameObject.SetActive(false);
							};
							this.uiPopMsgWindow.gameObject.SetActive(true);
						}
					}
				);
			}
		});
	}

	/// <summary>
	/// （ポート開放専用サーバの呼え出し）利用可能な既存のフリーバトルルームを探す
	/// 
	/// 利用可能とは、
	/// ルーム名の頭文字が同じである	&&
	/// オープンである
	/// </summary>
	/// <returns>利用可能なフリーバトルルームがあればその名前、無ければ null で帰す</returns>
	private string FindJoinableFreeBattleRoomName()
	{
		// Returns the first open room whose name starts with the free-battle base name, in the
		// order GetRoomData lists them, or null if there is none.
		string usingRoomName = null;

		PelnoTia.RoomData[] roomData = NormerelNetwork.GetRoomData();
		foreach (RoomData data in roomData)
		{
			if (data.name.StartsWith(this.globalData.sFreeBattleRoomName))
			{
				// ルーム名の先頭文字が一致する場合

				// 非公開なら見向きもしない
				if (data.open)
				{
					usingRoomName = data.name;
					break;
				}
			}
		}
		return usingRoomName;
	}

	/// <summary>
	/// （ポート開放専用サーバの呼え出し）引数指定のルーム名が作成可能かを返す
	/// 
	/// 同名ルームで Open でなければ、作成不可
	/// </summary>
	/// <param name="inRoomName">作れるか調べたいルーム名</param>
	/// <returns>指定のルーム名が作成可能な場合は true、作成不可能は false</returns>
	private bool IsAvailableRoomName(string inRoomName)
	{
		// A name is blocked only if a room with exactly that name exists and is closed. A name
		// with no room, or one whose room is open, counts as available.
		bool retAvailable = true;

		RoomData[] roomData = NormerelNetwork.GetRoomData();
		foreach (RoomData data in roomData)
		{
			// ルーム名同一で Open でなければ、作成不可とする（作成不可＝false を返す）
			if ((data.name == inRoomName) && !data.open)
			{
				retAvailable = false;
				break;
			}
		}
		return retAvailable;
	}

	/// <summary>
	/// ゲストボタン押下時処理
	/// </summary>
	public void OnTouch_Guest()
	{
		// Clears isFreeBattle as well, so the shared join path treats the room as a normal one.
		if( !GlobalData.bHasNetworkConnection) { return; }

		this.globalData.CorrectCurrentMachineAndColorIfNotHave();
		this.globalData.isOfflineSinglePlayMode = false;
		this.globalData.isFreeBattle = false;
		this.ShowMenu(Menu.JoinRoom);
	}

	public void OnTouch_JoinRoom()
	{
		if (isLock)
		{
			return;
		}
		isLock = true;

		string roomName = L_JoinRoomName.text;
		string roomPassword = L_JoinRoomPassword.text;

		// Only an exact match with the free-battle base name is rejected.
		if ( roomName.Equals(this.globalData.sFreeBattleRoomName))
		{
			// フリーバトル専用ルーム名は使わせない
			isLock = false;
			return;
		}

		if (NetworkService.isConnect && NormerelNetwork.inRoom)
		{
			throw new UnityException("already in the room " + NormerelNetwork.room.name);
		}
		NormerelNetwork.playerName = globalData.sPlayerName;

		NetworkService.Instance.Connect( (isconnected) => 
		{
			// The lock is cleared whether the connection worked or not, so the player can try
			// again after an error.
			isLock = false;
			if (!isconnected)
			{
				this.uiPopMsgWindow.Msg = LocalizedDataManager.GetText("err1");
				this.uiPopMsgWindow.onButtonClose = () => {
					this.uiPopMsgWindow.gameObject.SetActive(false);
				};
				this.uiPopMsgWindow.gameObject.SetActive(true);
				return;
			}

			//次シーンに必要な参加キー変数にセットしておき、部屋への参加はシーン遷移後にまかせる
			NetworkService.Instance.RoomName = roomName;
			NetworkService.Instance.RoomPassword = roomPassword;				

			Analytics.CustomEvent(MySetting.UnityAnalyticsEventName_Guest);
	
			SceneManagerWrapper.LoadScene(3);	// GameEntryScene に遷移
		});
	}

	public void OnTouch_FreeBattle()
	{
		// Free battle skips the room form. The base name is passed as both room name and password,
		// and CreateRoom replaces the name once it has connected.
		if( !GlobalData.bHasNetworkConnection) { return; }

		this.globalData.CorrectCurrentMachineAndColorIfNotHave();
		this.globalData.isOfflineSinglePlayMode = false;
		this.globalData.isFreeBattle = true;

		// 空き部屋があればそこに合流、無ければフリーバトル用ルームを作成して合流
		this.CreateRoom( this.globalData.sFreeBattleRoomName, this.globalData.sFreeBattleRoomName);
	}
	
	/// <summary>
	/// コース選択の画面でDecideボタンを押したらキャラ選択画面へ
	/// </summary>
	public void OnTouch_CourseSelectDecide()
	{
		// For example, option 2 becomes course 4, matching the even-index filter used to build the
		// dropdown.
		this.globalData.CurrentSelectCourse = this.DD_CouseSelect.value * 2;
		this.ShowMenu(Menu.MachineSelect);
	}
	
	/// <summary>
	/// プレイヤー名ボタン押下時処理
	/// </summary>
	public void OnTouch_PlayerName()
	{
		// An empty name is ignored, and the player stays on the first-play screen.
		if (string.IsNullOrEmpty(L_PlayerName.text))
		{
			return;
		}
		
		// 名前を保存（Headerにも反映）
		this.globalData.sPlayerName = L_PlayerName.text;
        // Saves to PlayerPrefs before going to the tutorial stage, so the name is kept after the
        // scene change.
        globalData.SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);
		if (this.uiHeader.gameObject.activeSelf) {
			this.uiHeader.Redraw();
		}

		// チュートリアルへ
		this.GoToTutorialStage();
	}
	#endregion

	private void CreateMachineSelectModel()
	{
		// Sets the static hook before any preview is instantiated below. The handler destroys the
		// previous preview, stores the new one and greys it out if its machine is locked. It then
		// restarts idle and adjusts height and angle. OnDisable clears the hook.
		GameEntryCharacter.onAdded = delegate (GameEntryCharacter chara) {
			if (this.lastGameEntryCharacter != null) {
				Destroy(this.lastGameEntryCharacter.gameObject); // 以前のを削除
			}
			this.lastGameEntryCharacter = chara;
			if (this.globalData.GetMachineState(this.lastGameEntryCharacter.machineId) == eMachineState.Lock) {
				this.lastGameEntryCharacter.SetMachineColorLocked();
			}

			//ここで再度アニメーションを動作させる
			Animator anim = chara.fbxObj.GetComponent<Animator>();
			if (anim != null) {
				anim.CrossFade("idle", 0f); // 直前のアニメーション情報を破棄し、新規のアニメーションを再生
			}

			// キャラの高さと角度の設置を調整
			AdjustGameEntryCharacter(chara);
		};

		// キャラ選択アプリ + 台 を作る
		this.entryCharaPrefab = ResourcesWrapper.Load<GameEntryCharacter>("Prefabs/Machines/GameEntryCharacter");

		// 選んでたキャラを維持
		this.DD_MachineSelect.value = this.globalData.iMachineType - 1;
		// OnValueChanged_MachineSelect does nothing while entryCharaPrefab is null, so previews
		// only appear once this method has loaded the prefab.
		this.OnValueChanged_MachineSelect(DD_MachineSelect);
	}

	/// <summary>
	/// Buy menus use the buy position and every other menu uses the select position. A 4:3 screen
	/// overrides only the x coordinate.
	/// </summary>
	private Vector3 GetCharaPos()
	{
		Vector3 retVector = Vector3.zero;
		if (this.currentMenu == Menu.BuyMachine || this.currentMenu == Menu.BuyColor) {
			retVector = ModelBuyCharaPos;
		} else {
			retVector = ModelSelectCharaPos;
		}

		if (UIAspectAdjuster.GetAspectRatio() == eAspectRatio.ratio4_3) {
			retVector.x = ModelCharaPosXAspect4_3;
		}
		return retVector;
	}

	private bool IsInSoloPlayMenu()
	{
		bool retIsSoloPlayMenu = false;
		// Only course, machine and colour selection count as solo-play menus.
		if (this.currentMenu == Menu.MachineSelect || this.currentMenu == Menu.ColorSelect || this.currentMenu == Menu.CourseSelect) {
			retIsSoloPlayMenu = true;
		}
		return retIsSoloPlayMenu;
	}

	public void OnTouch_Start()
	{
		// 1人用メニュー以外ではタッチは無効
		if (!this.IsInSoloPlayMenu()) {
			return;
		}
		this.OnTouch_MachineSelectDecide();
	}

	/// <summary>
	/// 選択したキャラを保存してステージへ
	/// </summary>
	public void OnTouch_MachineSelectDecide()
	{
		// Converts the 0-based dropdown value into the 1-based machine type; value 0 saves machine
		// 1. It then asks for scene 2.
		int selectedMachineType = this.DD_MachineSelect.value + 1;
		Debug.Log("SelectedMachine: " + selectedMachineType);

		// 選択したキャラを保存
		this.globalData.iMachineType = selectedMachineType;
		
		// 遷移先決定
		this.currentState = State.FadeOut;
		this.nextScene = 2;
	}

	public void OnTouch_MachineSelectTab()
	{
		this.ShowMenu(Menu.MachineSelect);
	}

	public void OnTouch_MachineButton(int inMachineID)
	{
		// Pressing the machine that is already selected changes nothing. Otherwise the colour is
		// reset to that machine's default and a new preview is spawned.
		if (this.globalData.iMachineType == inMachineID) {
			return;
		}
		this.globalData.SetDefaultColor(inMachineID);
		this.DD_MachineSelect.value = inMachineID - 1;
		this.OnValueChanged_MachineSelect(DD_MachineSelect);
	}

	public void OnTouch_CouseSelectTab()
	{
		// This tab reuses the back handler, which opens course selection.
		this.OnTouch_MachineSelectBack();
	}

	public void OnTouch_CourseButton(int inCourseID)
	{
		Debug.Log("SelectedCourse: " + inCourseID);
		this.DD_CouseSelect.value = inCourseID;

		// Applies the same doubling as the course dropdown to the button's course ID.
		this.globalData.CurrentSelectCourse = this.DD_CouseSelect.value * 2;
	}

	public void OnTouch_ColorSelectTab()
	{
		this.ShowMenu(Menu.ColorSelect);
	}

	public void OnTouch_ColorButton(int inColorID)
	{
		Debug.Log("OnTouch_ColorButton: " + inColorID);
		// Stores the colour and recolours the current preview in place, without spawning a new
		// one.
		this.globalData.iMachineColor = inColorID;
		if (this.lastGameEntryCharacter != null) {
			this.lastGameEntryCharacter.ChangeColor((eMachineColor)inColorID);
		}
	}

	public void OnTouch_MachineSelectBack()
	{
		this.ShowMenu(Menu.CourseSelect);
	}

	public void OnTouch_Back()
	{
		this.ShowMenu(Menu.Root);
	}

	public void OnTouch_Help()
	{
		// チュートリアル(写真説明)
		this.StartCoroutine(this.StartPictureTutorial());
	}

	/// <summary>
	/// チュートリアル
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartPictureTutorial()
	{
		// The menu swap happens while the cover is opaque, so the player never sees both panels.
		yield return this.StartCoroutine(this.FadeIn(FadeImage));
		this.ShowMenu(Menu.Tutorial);
		yield return this.StartCoroutine(this.FadeOut(FadeImage));
	}

	public void OnValueChanged_MachineSelect(Dropdown i_Dropdown)
	{
		if (this.entryCharaPrefab == null) { return; }

		// Updates the saved machine type and spawns a preview at twice normal scale. The onAdded
		// handler set in CreateMachineSelectModel destroys the preview it replaces.
		int selectedMachineType = i_Dropdown.value + 1;
		this.globalData.iMachineType = selectedMachineType;
		GameEntryCharacter character = Instantiate(this.entryCharaPrefab, this.GetCharaPos(), ModelSelectCharaRot);
		character.gameObject.transform.localScale = new Vector3(2, 2, 2);
	}
	
	public void OnSkipOrEndTutorial()
	{
		// Sets up the game-flow panel for the post-tutorial message, with message range 6 to 6.
		this.uiGameFlow.Type = eGameFlowType.GameFlow;
		this.uiGameFlow.Level = 1;
		this.uiGameFlow.Rank = 0;
		this.uiGameFlow.Msg = 6;
		this.uiGameFlow.MsgEnd = 6;
		// Removing all listeners also drops OnEndFirstPlay, so this game flow returns to Root
		// instead of starting the tutorial stage.
		this.uiGameFlow.onEnd.RemoveAllListeners();
		this.uiGameFlow.onEnd.AddListener(OnEndGameFlow);
		// Turning the panel off first makes ShowMenu's activation a fresh enable, even if the
		// panel was already visible.
		this.uiGameFlow.gameObject.SetActive(false);
		this.ShowMenu(Menu.GameFlow);
	}

	public void OnSkipOrEndPictureShowTutorial()
	{
		this.StartCoroutine(this.SkipOrEndPictureShowTutorial());
	}

	/// <summary>
	/// チュートリアル中止・終了
	/// </summary>
	/// <returns></returns>
	private IEnumerator SkipOrEndPictureShowTutorial()
	{
		// Uses the same fade-in, swap, fade-out order as StartPictureTutorial, but returns to
		// Root.
		yield return this.StartCoroutine(this.FadeIn(FadeImage));
		this.ShowMenu(Menu.Root);
		yield return this.StartCoroutine(this.FadeOut(FadeImage));
	}

	public void OnEndFirstPlay()
	{
		this.GoToTutorialStage();
	}

	private void GoToTutorialStage()
	{
		// The tutorial stage is offline: the network connection is dropped and scene 7 is
		// requested.
		this.globalData.isOfflineSinglePlayMode = true;
		NetworkService.Instance.Disconnect(null);
		this.currentState = State.FadeOut;
		this.nextScene = 7;
	}

	/// <summary>
	/// ゲームフロー終了
	/// </summary>
	public void OnEndGameFlow()
	{
		this.ShowMenu(Menu.Root);
	}

	public void OnBuyGold()
	{
		// Redraws the header so its currency figures match after a purchase.
		if (this.uiHeader != null)
		{
			this.uiHeader.Redraw();
		}
	}

	public void OnBuyMachine()
	{
		if (this.uiHeader != null)
		{
			this.uiHeader.Redraw();
		}
	}

	public void OnBuyColor()
	{
		if (this.uiHeader != null)
		{
			this.uiHeader.Redraw();
		}
	}

	public void OnTouch_OpenBetaNotice()
	{
	}

	public void OnTouch_BuyColor()
	{
		this.ShowMenu(Menu.BuyColor);
	}

	public void OnTouch_BuyMachine()
	{
		this.ShowMenu(Menu.BuyMachine);
	}

	public void OnTouch_BuyRuby()
	{
		this.ShowMenu(Menu.BuyRuby);
	}

	private void OnDisable()
	{
		// Clears the static hook so no later GameEntryCharacter calls a handler of this scene.
		// RemoveAllListeners on onEnd clears whichever end handler was last set.
		GameEntryCharacter.onAdded = null;
		this.uiTutorial.onClickSkip.RemoveListener(OnSkipOrEndTutorial);
		this.uiTutorial.onEndTutorial.RemoveListener(OnSkipOrEndTutorial);
		this.uiGameFlow.onEnd.RemoveAllListeners();
		this.uiBuyRuby.onBuyGold.RemoveListener(OnBuyGold);
	}
}
