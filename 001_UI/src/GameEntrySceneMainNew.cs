/*
 * Connects the player to a network room, lets them choose a course, machine and color, shows the
 * room's characters, and counts down before loading the race scene. Start joins a room or waits up
 * to 15 seconds for one, then launches TitleSequene. TitleSequene fades the screen in, loops while
 * currentState is Wait, then fades out, destroys the preview machine and loads nextScene.
 * StartCountdown ends that loop by setting currentState to FadeOut, and it is started either by
 * Update or by the free-battle check inside the loop. Characters reported through the static
 * GameEntryCharacter.onAdded and onRemoved callbacks are kept in addedCharacters and laid out by
 * arrageCharactersInfo according to currentMenu, while room custom parameters carry the course
 * ("rc"), remaining time ("t") and each player's status ("s").
 */
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using EUtility;
using PelnoTia;
using AlneTec;
using RCCWrapper;
using UI;

public class GameEntrySceneMainNew : PlayerAndGameEntrySceneBase
{
    /// <summary>
    /// Screens that ShowMenu switches between; NetworkError activates none of the four menu objects
    /// and only hides BGScroll.
    /// </summary>
    private enum Menu
    {
        CourseSelect,
        MachineSelect,
        ColorSelect,
        OnlineRoom,
        NetworkError
    }

    [SerializeField]
    private Canvas mainCanvas;
    [SerializeField]
    private Image FadeImage;
    [SerializeField]
    private Image LoadingImage;
    [SerializeField]
    private GroundManager groundManager;

    [SerializeField]
    private GameObject OnlineRoomBGImage;

    [SerializeField]
    private GameObject courseSelectMenu;
    [SerializeField]
    private GameObject machineSelectMenu;
    [SerializeField]
    private GameObject colorSelectMenu;
    [SerializeField]
    private GameObject onlineRoomMenu;
    [SerializeField]
    private GameObject machineSelectBackButton;
    [SerializeField]
    private GameObject onlineRoomStartButton;

    [SerializeField]
    private Dropdown DD_CouseSelect;
    [SerializeField]
    private Dropdown DD_MachineSelect;
    [SerializeField]
    private Text TXT_MachineParams1;
    [SerializeField]
    private Text TXT_MachineParams2;

    [SerializeField]
    private GameObject courseSelectTabInMachineSelect;
    [SerializeField]
    private GameObject courseSelectTabInColorSelect;

    [SerializeField]
    private GameObject BGScroll;
    [SerializeField]
    private GameObject countdownTimer;

    [SerializeField]
    private UIWaitingRoomController uiWaitingRoomController;
    [SerializeField]
    private UINowLoadingController uiNowLoadingController;
    [SerializeField]
    private UIPopMsgWindowController uiPopMsgWindow;

    [SerializeField]
    private DebugSetting debugSettingComponent;

    /// <summary>
    /// Set once the start is committed. Update checks it so StartCountdown starts only once after
    /// the room closes, and StartCountdown uses it to choose a 3- or 30-second start and to stop
    /// sending "t" updates.
    /// </summary>
    private bool isGameStarting = false;

    /// <summary>
    /// Filled in Start and toggled by OnlineRoomActive, so ShowMenu has nothing to swap until Start
    /// has added the ground, scroll and room background.
    /// </summary>
    private List<GameObject> onlineRoomOffElements = new List<GameObject>();
    private List<GameObject> onlineRoomOnElements = new List<GameObject>();

    /// <summary>
    /// Acts as a run-once guard for CreateMachineSelectModel: once loaded, later calls return
    /// without spawning another preview.
    /// </summary>
    private GameEntryCharacter entryCharaPrefab;

    /// <summary>
    /// Local preview machine created through NormerelNetwork.Instantiate; it is replaced whenever
    /// the machine changes and destroyed through the network before the scene loads.
    /// </summary>
    private GameObject lastGameEntryCharacter;

    /// <summary>
    /// Shared by FadeIn and FadeOut so each continues from where the other stopped; it starts at 1
    /// so the scene opens fully covered.
    /// </summary>
    private float currentAlpha = 1.0f;

    private Coroutine countdownCoroutine;

    /// <summary>
    /// Scene index loaded at the end of TitleSequene; StartCountdown changes it to 2.
    /// </summary>
    private int nextScene = 1;

    private GlobalData globalData;

    /// <summary>
    /// Drives the wait loop in TitleSequene; only StartCountdown moves it to FadeOut.
    /// </summary>
    private State currentState;

    private void Awake()
    {
        CheckPrerequisite();
    }

    //Called from Awake
    private void CheckPrerequisite()
    {
    }

    /// <summary>
    /// Runs as a coroutine. The dropdowns are built first because CreateMachineSelectModel, reached
    /// later from TitleSequene, writes DD_MachineSelect.value.
    /// </summary>
    IEnumerator Start()
    {
        globalData = GlobalData.Instance;
        SetupCourseSelectDropdown();
        SetupMachineSelectDropdown();

        // While the online room is shown, the ground and background scroll are hidden and the room
        // background image is shown instead.
        onlineRoomOffElements.Add(groundManager.gameObject);
        onlineRoomOffElements.Add(BGScroll);
        onlineRoomOnElements.Add(OnlineRoomBGImage.gameObject);

        countdownTimer.SetActive(false);

        // Leaves any BGM that is already playing untouched and starts the home track only when
        // nothing is playing.
        if (!SoundManager.Instance.IsPlayingBGM()) SoundManager.Instance.PlayBGM(eBGM.ID001_Home, true);

        // フェードイン用Imageを最前面に持ってくる
        mainCanvas.planeDistance = 4.0f;

        // The callbacks are static, so OnDestroy clears them. Characters that registered before
        // they were set are picked up later by FindExistedChara.
        GameEntryCharacter.onAdded = (chara) =>
        {
            addedCharacters.Add(chara);

            arrageCharactersInfo();
        };

        GameEntryCharacter.onRemoved = (chara) =>
        {
            addedCharacters.Remove(chara);
            arrageCharactersInfo();
        };

        // Outside a room, free battle joins or creates the named room, while other modes join a
        // random one. On failure the popup's only action returns to my room. The result arrives
        // asynchronously, so the loop below polls isInRoom.
        if (!NetworkService.isInRoom)
        {
            var roomName = SceneSingletonNormerelBehaviour<NetworkService>.Instance.RoomName;
            var roomPassword = SceneSingletonNormerelBehaviour<NetworkService>.Instance.RoomPassword;
            if (GlobalData.Instance.isFreeBattle)
            {
                SceneSingletonNormerelBehaviour<NetworkService>.Instance.JoinOrCreateRoom(roomName, roomPassword, success =>
                {
                    if (!success)
                    {
                        uiPopMsgWindow.Msg = LocalizedDataManager.GetText("err4");
                        uiPopMsgWindow.onButtonClose = () =>
                        {
                            uiPopMsgWindow.gameObject.SetActive(false);
                            OnTouch_BackToMyRoom();
                        };
                        uiPopMsgWindow.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                SceneSingletonNormerelBehaviour<NetworkService>.Instance.JoinRandomRoom(roomName, roomPassword, success =>
                {
                    if (!success)
                    {
                        uiPopMsgWindow.Msg = LocalizedDataManager.GetText("err4");
                        uiPopMsgWindow.onButtonClose = () =>
                        {
                            uiPopMsgWindow.gameObject.SetActive(false);
                            OnTouch_BackToMyRoom();
                        };
                        uiPopMsgWindow.gameObject.SetActive(true);
                    }
                });
            }
        }

        // Polls once a second and gives up after more than 15 seconds. Example: checks fall at
        // about 0, 1, … 15 seconds elapsed without breaking, so the break comes on the check at
        // about 16 seconds.
        float start_time = Time.time;
        while (!NetworkService.isInRoom)
        {
            if ((Time.time - start_time) > 15.0f) break;
            yield return new WaitForSeconds(1.0f);
        }
        // The fade image is cleared one frame after the popup appears so the error is visible. The
        // coroutine then ends without starting TitleSequene.
        if (!NetworkService.isInRoom)
        {
            ShowMenu(Menu.NetworkError);
            uiPopMsgWindow.Msg = LocalizedDataManager.GetText("err4");
            uiPopMsgWindow.onButtonClose = () =>
            {
                uiPopMsgWindow.gameObject.SetActive(false);
                OnTouch_BackToMyRoom();
            };
            uiPopMsgWindow.gameObject.SetActive(true);
            yield return null;
            SetBGAlpha(FadeImage, 0.0f);
            yield break;
        }

        // Marks this player's "s" as PlayerStatus.og, which IsAllPlayerReady on other clients
        // counts as ready. Guests and all free-battle players lose the start button and course
        // tabs, so only the host of a non-free room picks the course and starts.
        if (NetworkService.isConnect)
        {
            NormerelNetwork.SetPlayerCustomParameters(new Hashtable() { { "s", PlayerStatus.og.ToString() } });
            if (!NormerelNetwork.isHost || GlobalData.Instance.isFreeBattle)
            {
                onlineRoomStartButton.SetActive(false);

                courseSelectTabInMachineSelect.SetActive(false);
                courseSelectTabInColorSelect.SetActive(false);
            }
        }

        StartCoroutine(TitleSequene());
    }

    /// <summary>
    /// Clears the static callbacks so characters created after this scene is gone no longer reach
    /// this instance's list.
    /// </summary>
    void OnDestroy()
    {
        GameEntryCharacter.onAdded = null;
        GameEntryCharacter.onRemoved = null;
    }

    /// <summary>
    /// Lists only even-indexed map models, so dropdown index n stands for course n*2, which the
    /// course handlers rebuild. Example: with six models, the options come from indices 0, 2 and 4,
    /// and choosing option 2 gives course 4.
    /// </summary>
    private void SetupCourseSelectDropdown()
    {
        DD_CouseSelect.ClearOptions();
        List<string> optionStringList = new List<string>();

        foreach (var model in debugSettingComponent.MapModels.Where((m, i) => i % 2 == 0))
            optionStringList.Add(model.terrainAndMapObjectsNumber.ToString());

        DD_CouseSelect.AddOptions(optionStringList);

        DD_CouseSelect.value = 0;
    }

    /// <summary>
    /// Builds eight options for machines 1 to 8, preferring non-empty debug JSON text held in
    /// GlobalData and otherwise loading a file. Example: i = 3 formats as
    /// "Json/CharacterData0003.json", and its option reads "No.3:" plus the description.
    /// </summary>
    private void SetupMachineSelectDropdown()
    {
        DD_MachineSelect.ClearOptions();
        var globalData = GlobalData.Instance;
        List<string> optionStringList = new List<string>();

        for (int i = 1; i <= 8; ++i)
        {
            CharacterModel characterData;
            if (globalData.DebugJsonURLMachineParams.ContainsKey(i) && !string.IsNullOrEmpty(globalData.DebugJsonURLMachineParams[i]))
            {
                characterData = JsonUtility.FromJson<CharacterModel>(GlobalData.Instance.DebugJsonURLMachineParams[i]);
            }
            else
            {
                characterData = JsonUtilityWrapper.LoadFromJson<CharacterModel>(string.Format("Json/CharacterData{0:0000}.json", i));
            }

            optionStringList.Add("No." + i + ":" + characterData.description);
        }

        DD_MachineSelect.AddOptions(optionStringList);
        // iMachineType is 1-based while the dropdown index is 0-based.
        DD_MachineSelect.value = globalData.iMachineType - 1;
    }

    /// <summary>
    /// Once all players are ready and the room is closed, it starts the countdown a single time.
    /// The room is closed by OnTouch_OnlineRoomStart or by StartCountdown near its end. Because
    /// isGameStarting is set before StartCountdown runs, this path always counts 3 seconds.
    /// </summary>
    void Update()
    {
        //インゲーム畫面から戻ると(他の人がまだいる場合)
        if (NormerelNetwork.room == null)
        {
            return;
        }

        if (IsAllPlayerReady() && NormerelNetwork.room.open == false)
        {
            if (!isGameStarting)
            {
                isGameStarting = true;
                if (countdownCoroutine != null)
                {
                    StopCoroutine(countdownCoroutine);
                }
                countdownCoroutine = StartCoroutine(StartCountdown());
            }
        }
    }

    /// <summary>
    /// Returns false outside a connected room and true at once when bNoStraightBattle holds.
    /// Otherwise it returns true only if every other player's "s" equals PlayerStatus.og. An empty
    /// other-players list counts as ready, and the local player is not checked.
    /// </summary>
    private bool IsAllPlayerReady()
    {
        if (!NetworkService.isConnect || !NormerelNetwork.inRoom)
        {
            return false;
        }

        //フリー対戦の場合
        if (GlobalData.Instance.bNoStraightBattle())
        {
            return true;
        }

        bool isReady = true;

        //すべてのユーザーが準備OKの場合
        foreach (var player in NormerelNetwork.otherPlayersList)
        {
            if ((player.customParameters["s"] != null) && (((string)player.customParameters["s"]) == PlayerStatus.og.ToString()))
            {
                continue;
            }

            isReady = false;
            break;
        }

        return isReady;
    }

    /// <summary>
    /// Counts 3 seconds, or 30 seconds in free battle when nothing has committed the start yet. A
    /// guest takes the host's remaining time from "t", so its countdown lines up with the host's.
    /// </summary>
    private IEnumerator StartCountdown()
    {
        countdownTimer.SetActive(true);
        float countdown_time = 3.0f;
        if (GlobalData.Instance.isFreeBattle && !isGameStarting)
        {
            countdown_time = 30.0f;

            // A failed TryParse leaves countdown_time at 0, so the fallback assigns 30 again.
            if (NetworkService.isConnect && NormerelNetwork.inRoom && !NormerelNetwork.isHost
                && NormerelNetwork.room.customParameters["t"] != null
                && !float.TryParse(NormerelNetwork.room.customParameters["t"].ToString(), out countdown_time))
            {
                countdown_time = 30.0f;
            }
            
        }

        while (countdown_time > 0.0f)
        {

            // Until the start is committed, each tick either commits, once 3 seconds or less
            // remain, or on the host broadcasts the remaining time. Example: counting from 30, the
            // host sends "t" for 30 down to 4 and commits at 3.
            if (!isGameStarting)
            {
                //もう三秒になった場合、
                //ルーム開くのを禁じる
                if (countdown_time <= 3.0f)
                {
                    isGameStarting = true;

                    //ソロ以外、
                    //ホストの場合、
                    //ランダムにコースを選び、
                    //RoomのCustomParametersに追加する
                    if (NetworkService.isConnect && NormerelNetwork.isHost && NormerelNetwork.inRoom)
                    {
                        Hashtable tmpRoomData = new Hashtable();

                        int[] selectCourses = null;

                        if (globalData.IsAdFreeValid())
                        {
                            // Ordering by fresh GUIDs shuffles the list, and Take(1) keeps one
                            // random course. Ad-free users draw from the normal list, others from
                            // the short list; selectCourses[0] needs the chosen list to hold at
                            // least one course.
                            selectCourses = MySetting.SelectableCouse_Normal.OrderBy(i => Guid.NewGuid()).Take(1).ToArray();
                        }
                        else
                        {
                            //広告をみていない場合
                            selectCourses = MySetting.SelectableCouse_Short.OrderBy(i => Guid.NewGuid()).Take(1).ToArray();
                        }

                        Debug.Log("StartCountdown().randomCourse[0] = " + selectCourses[0]);

                        // Uses the same "rc" key that the host's manual course choice writes in
                        // OnTouch_CourseSelectDecide and OnTouch_CourseButton.
                        tmpRoomData["rc"] = selectCourses[0];

                        //セットを反映する
                        NormerelNetwork.room.SetCustomParameters(tmpRoomData);

                        //ルーム開くのを禁じる
                        NormerelNetwork.room.open = false;
                    }
                }
                else
                {
                    // ホストがいる場合、残り時間を他のプレイヤに通知する
                    if (NetworkService.isConnect && NormerelNetwork.isHost && NormerelNetwork.inRoom)
                    {
                        //時間を反映する
                        Hashtable roomData = new Hashtable();
                        // Sent as a string; guests parse it back with float.TryParse in their own
                        // StartCountdown.
                        roomData["t"] = countdown_time.ToString();
                        NormerelNetwork.room.SetCustomParameters(roomData);
                    }
                }
            }

            // The display is set before each one-second wait, so a 3-second run shows 3, 2 and 1,
            // then 0 after the loop.
            uiWaitingRoomController.SetCountdownTime(countdown_time);
            yield return new WaitForSeconds(1.0f);
            countdown_time -= 1.0f;
        }
        uiWaitingRoomController.SetCountdownTime(0.0f);
        // FadeOut ends the wait loop in TitleSequene, which then fades, cleans up and loads scene
        // 2.
        currentState = State.FadeOut;
        nextScene = 2;

        countdownCoroutine = null;
    }

    private void ShowGround()
    {
        groundManager.Switch(GlobalData.Instance.currentBGGround);
    }

    /// <summary>
    /// Read by arrageCharactersInfo to decide whether and where each character is shown.
    /// </summary>
    private Menu currentMenu = Menu.CourseSelect;
    /// <summary>
    /// Activates only the menu object that matches inMenu and swaps the online room background. It
    /// then shows or hides the preview machine for that menu and rearranges the characters.
    /// </summary>
    private void ShowMenu(Menu inMenu)
    {
        currentMenu = inMenu;
        courseSelectMenu.SetActive(inMenu == Menu.CourseSelect);
        machineSelectMenu.SetActive(inMenu == Menu.MachineSelect);
        colorSelectMenu.SetActive(inMenu == Menu.ColorSelect);
        onlineRoomMenu.SetActive(inMenu == Menu.OnlineRoom);
        OnlineRoomActive(inMenu == Menu.OnlineRoom);

        switch (inMenu)
        {
            case Menu.CourseSelect:
                {
                    if (lastGameEntryCharacter != null)
                    {
                        lastGameEntryCharacter.gameObject.SetActive(false);
                    }
                }
                break;
            case Menu.MachineSelect:
                {
                    if (lastGameEntryCharacter != null)
                    {
                        lastGameEntryCharacter.gameObject.SetActive(true);
                    }
                }
                break;
            case Menu.ColorSelect:
                {
                    if (lastGameEntryCharacter != null)
                    {
                        lastGameEntryCharacter.gameObject.SetActive(true);
                    }
                }
                break;
            case Menu.OnlineRoom:
                {
                }
                break;
            case Menu.NetworkError:
                {
                    BGScroll.SafeSetActive(false);
                }
                break;
        }
        arrageCharactersInfo();
    }

    /// <summary>
    /// Kept in join order. arrageCharactersInfo uses each index both as the room grid slot and as
    /// the waiting-room name slot.
    /// </summary>
    private List<GameEntryCharacter> addedCharacters = new List<GameEntryCharacter>();

    /// <summary>
    /// Adds characters already in the scene that registered before the callbacks existed. It only
    /// scans the results when the scene holds more than the list, and it skips entries the list
    /// already has.
    /// </summary>
    void FindExistedChara()
    {
        var objs = FindObjectsOfType<GameEntryCharacter>();
        if (objs.Length > addedCharacters.Count)
        {
            foreach (var obj in objs)
            {
                if (!addedCharacters.Contains(obj))
                {
                    addedCharacters.Add(obj);
                }
            }
        }
    }


    /// <summary>
    /// The first yields give the ground a frame and the characters a second before the menu and
    /// fade start. Guests and free-battle players begin on machine select, others on course select.
    /// The wait loop starts the free-battle countdown itself once two or more players are ready,
    /// because Update only does so after the room closes.
    /// </summary>
    IEnumerator TitleSequene()
    {
        ShowGround();
        yield return null;

        FindExistedChara();
        CreateMachineSelectModel();
        yield return new WaitForSeconds(1.0f);

        // && binds tighter than ||, so this reads as "connected guest" or "free battle".
        if (NetworkService.isConnect && !NormerelNetwork.isHost || GlobalData.Instance.isFreeBattle)
        {
            ShowMenu(Menu.MachineSelect);
        }
        else
        {
            ShowMenu(Menu.CourseSelect);
        }
        currentState = State.FadeIn;
        yield return StartCoroutine(FadeOut(FadeImage));
        currentState = State.Wait;

        while (currentState == State.Wait)
        {
            if (countdownCoroutine == null && GlobalData.Instance.isFreeBattle && !isGameStarting && IsAllPlayerReady() && NormerelNetwork.playerList.Length >= 2)
            {
                countdownCoroutine = StartCoroutine(StartCountdown());
            }
            yield return null;
        }

        yield return StartCoroutine(FadeIn(FadeImage));

        //LineSelect内のキャラ停止
        if (lastGameEntryCharacter != null)
        {
            // The preview machine was made with NormerelNetwork.Instantiate, so it is destroyed
            // through the network and the other clients remove it as well.
            NormerelNetwork.Destroy(lastGameEntryCharacter);
        }

        yield return StartCoroutine(LoadingSequence());

        SceneManagerWrapper.LoadScene(nextScene);
    }

    /// <summary>
    /// Shows the loading UI and hides the fade image. For five seconds it then raises the
    /// percentage by 10 per second, capped at 50, refreshing every 0.1 seconds. Example: at 2.5
    /// seconds the bar reads 25, and it ends at 50 before the scene load begins.
    /// </summary>
    private IEnumerator LoadingSequence()
    {
        uiNowLoadingController.gameObject.SetActive(true);
        yield return null;

        FadeImage.gameObject.SetActive(false);

        float _StartTime = Time.time;
        WaitForSeconds _Wait = new WaitForSeconds(0.1f);
        while (_StartTime + 5.0f > Time.time)
        {
            float _Percent = (Time.time - _StartTime) * 10.0f;
            _Percent = Mathf.Clamp(_Percent, 0.0f, 50.0f);
            uiNowLoadingController.LoadPercentage = _Percent;
            yield return _Wait;
        }
        uiNowLoadingController.LoadPercentage = 50.0f;
    }

    /// <summary>
    /// Keeps the image's RGB and replaces only its alpha.
    /// </summary>
    private void SetBGAlpha(Image inImage, float inAlpha)
    {
        inImage.color = new Color(inImage.color.r, inImage.color.g, inImage.color.b, inAlpha);
    }

    /// <summary>
    /// Raises currentAlpha by one per second from wherever it stands, so covering from 0 takes
    /// about one second; FadeImage follows the same value. If currentAlpha is already 1, only the
    /// final set runs.
    /// </summary>
    IEnumerator FadeIn(Image inImage)
    {
        while (currentAlpha < 1.0f)
        {
            SetBGAlpha(inImage, currentAlpha);
            SetBGAlpha(FadeImage, currentAlpha);
            currentAlpha = Mathf.Min(currentAlpha + 1.0f * Time.deltaTime, 1.0f);
            yield return null;
        }
        SetBGAlpha(inImage, 1.0f);

        yield break;
    }

    /// <summary>
    /// Hides LoadingImage first, then lowers currentAlpha to 0 at one per second, leaving it at 0
    /// for the next FadeIn.
    /// </summary>
    IEnumerator FadeOut(Image inImage)
    {
        SetBGAlpha(LoadingImage, 0.0f);
        while (currentAlpha > 0.0f)
        {
            SetBGAlpha(inImage, currentAlpha);
            currentAlpha = Mathf.Max(currentAlpha - 1.0f * Time.deltaTime, 0.0f);
            yield return null;
        }
        SetBGAlpha(inImage, 0.0f);
    }

    /// <summary>
    /// Dropdown index times two gives the course number, matching the even-index filter in
    /// SetupCourseSelectDropdown. Inside a room, the choice is shared with other players through
    /// "rc".
    /// </summary>
    public void OnTouch_CourseSelectDecide()
    {
        GlobalData.Instance.CurrentSelectCourse = DD_CouseSelect.value * 2;

        if (NormerelNetwork.isConnect && NormerelNetwork.inRoom)
        {
            Hashtable roomData = new Hashtable();
            roomData["rc"] = GlobalData.Instance.CurrentSelectCourse;
            NormerelNetwork.room.SetCustomParameters(roomData);
        }

        CreateMachineSelectModel();

        ShowMenu(Menu.MachineSelect);
    }

    /// <summary>
    /// Only the first call does anything: it loads the prefab and spawns the preview for the stored
    /// machine type through OnTouch_MachineButton. In this class the loaded prefab is only checked
    /// for null.
    /// </summary>
    private void CreateMachineSelectModel()
    {
        if (entryCharaPrefab != null)
        {
            return;
        }
        entryCharaPrefab = ResourcesWrapper.Load<GameEntryCharacter>("Prefabs/Machines/GameEntryCharacter");

        OnTouch_MachineButton(GlobalData.Instance.iMachineType);
    }

    /// <summary>
    /// Starts from ModelSelectCharaPos and replaces only x on 4:3 screens.
    /// </summary>
    private Vector3 GetCharaPos()
    {
        Vector3 _Val = ModelSelectCharaPos;
        if (UIAspectAdjuster.GetAspectRatio() == eAspectRatio.ratio4_3)
        {
            _Val.x = ModelCharaPosXAspect4_3;
        }

        return _Val;
    }

    /// <summary>
    /// Stores the 1-based machine type and moves to the online room; the preview for it was already
    /// spawned by OnValueChanged_MachineSelect.
    /// </summary>
    public void OnTouch_MachineSelectDecide()
    {
        int newMachineType = DD_MachineSelect.value + 1;

        GlobalData.Instance.iMachineType = newMachineType;

        ShowMenu(Menu.OnlineRoom);
    }

    public void OnTouch_MachineSelectBack()
    {
        ShowMenu(Menu.CourseSelect);
    }

    public void OnTouch_Back()
    {
        ShowMenu(Menu.CourseSelect);
    }

    /// <summary>
    /// マイルームへ戻るボタン押下
    /// </summary>
    public void OnTouch_BackToMyRoom()
    {
        SceneSingletonNormerelBehaviour<NetworkService>.Instance.LeaveRoom();
        SceneManagerWrapper.LoadScene(1);
    }

    /// <summary>
    /// オンラインルームから戻るボタン押下
    /// </summary>
    public void OnTouch_OnlineRoomBack()
    {
        ShowMenu(Menu.MachineSelect);
    }

    /// <summary>
    /// マシン選択のDropDownValueChanged
    /// </summary>
    /// <param name="i_Dropdown"></param>
    public void OnValueChanged_MachineSelect(Dropdown i_Dropdown)
    {
        int currentMachineID = i_Dropdown.value + 1;
        GlobalData globalData = GlobalData.Instance;
        globalData.iMachineType = currentMachineID;
        globalData.CorrectCurrentColorIfNotHave();

        if (lastGameEntryCharacter != null)
        {
            NormerelNetwork.Destroy(lastGameEntryCharacter);
        }
        object[] i_arg = { globalData.iMachineType, globalData.sPlayerName, globalData.iMachineColor };
        lastGameEntryCharacter = NormerelNetwork.Instantiate("Prefabs/Machines/GameEntryCharacter", GetCharaPos(), ModelSelectCharaRot, 0, i_arg, false);
    }

    /// <summary>
    /// Places characters in rows of four: column is index % 4 and row is index / 4. Example on a
    /// non-4:3 screen: index 5 gives x = 43 + 11*1 = 54 and y = 127 - 12*1 = 115; on 4:3 the same
    /// index gives x = 47 + 8 = 55.
    /// </summary>
    private Vector3 CalcOnlineRoomCharactterPosition(int i_iCharacterCount)
    {
        Vector3 i_Pos = Vector3.zero;
        float offset_x = 43.0f;
        float offset_diff = 11.0f;
        if (UIAspectAdjuster.GetAspectRatio() == eAspectRatio.ratio4_3)
        {
            offset_x = 47.0f;
            offset_diff = 8.0f;
        }
        i_Pos.x = offset_x + (offset_diff * (i_iCharacterCount % 4));
        i_Pos.y = 127.0f + (-12.0f * (i_iCharacterCount / 4));
        return i_Pos;
    }

    /// <summary>
    /// First removes destroyed entries, walking backwards so RemoveAt skips nothing. In the online
    /// room every character is shown at its grid slot at scale 1. Machine and color select show
    /// only the local character, at the preview position and scale 2, and all other menus hide
    /// every character.
    /// </summary>
    private void arrageCharactersInfo()
    {
        for (int i = addedCharacters.Count - 1; i >= 0; --i)
        {
            var obj = addedCharacters[i];
            if (obj == null || obj.gameObject == null)
            {
                addedCharacters.RemoveAt(i);
            }
        }

        for (int i = 0; i < addedCharacters.Count; ++i)
        {
            var chara = addedCharacters[i];
            if (currentMenu == Menu.OnlineRoom)
            {
                {
                    chara.gameObject.SetActive(true);
                    chara.gameObject.transform.position = CalcOnlineRoomCharactterPosition(i);
                    chara.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }
            else if (currentMenu == Menu.MachineSelect || currentMenu == Menu.ColorSelect)
            {
                if (chara.normerelView != null && chara.normerelView.isMine)
                {
                    chara.gameObject.SetActive(true);
                    chara.gameObject.transform.position = GetCharaPos();
                    chara.gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                }
                else
                {
                    chara.gameObject.SetActive(false);
                }
            }
            else
            {
                chara.gameObject.SetActive(false);
            }

            // Each visible character restarts its idle animation at once, with a zero-length
            // crossfade, and is passed to AdjustGameEntryCharacter.
            if (chara.gameObject.activeSelf)
            {
                var fbxObj = chara.fbxObj;

                if (fbxObj != null)
                {
                    Animator anim = fbxObj.GetComponent<Animator>();
                    if (anim != null)
                    {
                        anim.CrossFade("idle", 0f);
                    }
                }
                AdjustGameEntryCharacter(chara);
            }

            // Name slot i follows list order, and the leftover slots up to index 7 are cleared
            // afterwards.
            if (uiWaitingRoomController != null)
            {
                uiWaitingRoomController.SetPlayerName(i, chara.name);
            }
        }

        if (uiWaitingRoomController != null)
        {
            for (int i = addedCharacters.Count; i < 8; i++)
            {
                uiWaitingRoomController.RemovePlayerName(i);
            }
        }
    }

    /// <summary>
    /// オンラインルーム表示
    /// </summary>
    /// <param name="i_Active"></param>
    private void OnlineRoomActive(bool i_Active)
    {
        if (i_Active)
        {
            foreach (GameObject obj in onlineRoomOffElements)
            { obj.SetActive(false); }
            foreach (GameObject obj in onlineRoomOnElements)
            { obj.SetActive(true); }
        }
        else
        {
            foreach (GameObject obj in onlineRoomOffElements)
            { obj.SetActive(true); }
            foreach (GameObject obj in onlineRoomOnElements)
            { obj.SetActive(false); }
            foreach (var chara in addedCharacters)
            {
                // Assumes every character has a normerelView, unlike arrageCharactersInfo, which
                // checks it for null.
                if (!chara.normerelView.isMine)
                {
                    chara.gameObject.SetActive(false);
                }
                else
                {
                    chara.transform.position = ModelSelectCharaPos;
                }
            }
        }
    }

    /// <summary>
    /// ゲームスタートボタン押下
    /// </summary>
    public void OnTouch_OnlineRoomStart()
    {
        if (NormerelNetwork.playerList.Length <= 1) return;  //２人以上の時だけゲーム開始できるように

        NormerelNetwork.room.open = false;
    }

    /// <summary>
    /// マシン選択タブの激押し
    /// </summary>
    public void OnTouch_MachineSelectTab()
    {
        OnTouch_CourseSelectDecide();
    }

    /// <summary>
    /// マシンボタン
    /// </summary>
    /// <param name="inMachineID"></param>
    public void OnTouch_MachineButton(int inMachineID)
    {
        DD_MachineSelect.value = inMachineID - 1;
        OnValueChanged_MachineSelect(DD_MachineSelect);
    }

    /// <summary>
    /// コース選択タブの激押し
    /// </summary>
    public void OnTouch_CouseSelectTab()
    {
        OnTouch_MachineSelectBack();
    }

    /// <summary>
    /// コースの選択
    /// </summary>
    /// <param name="inCourseID"></param>
    public void OnTouch_CourseButton(int inCourseID)
    {
        Debug.Log("SelectedCourse: " + inCourseID);
        DD_CouseSelect.value = inCourseID;

        GlobalData.Instance.CurrentSelectCourse = DD_CouseSelect.value * 2;

        if (NormerelNetwork.isConnect && NormerelNetwork.inRoom)
        {
            Hashtable roomData = new Hashtable();
            roomData["rc"] = GlobalData.Instance.CurrentSelectCourse;
            NormerelNetwork.room.SetCustomParameters(roomData);
        }
    }

    /// <summary>
    /// カラー選択タブの激押し
    /// </summary>
    public void OnTouch_ColorSelectTab()
    {
        ShowMenu(Menu.ColorSelect);
    }

    /// <summary>
    /// カラーの選択
    /// </summary>
    /// <param name="inColorID"></param>
    public void OnTouch_ColorButton(int inColorID)
    {
        Debug.Log("OnTouch_ColorButton: " + inColorID);
        globalData.iMachineColor = inColorID;
        if (lastGameEntryCharacter != null)
        {
            var gameEntryChara = lastGameEntryCharacter.GetComponentInChildren<GameEntryCharacter>();

            if (gameEntryChara != null)
            {
                gameEntryChara.ChangeColor((eMachineColor)inColorID);
            }
        }
    }
}
