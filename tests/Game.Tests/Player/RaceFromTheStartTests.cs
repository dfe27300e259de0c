using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AppServer;
using PlayerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>
    /// A new player from the start: the name, the tutorial (scene 7), then from my room through the stage select into a
    /// solo race (scene 2) to the goal, the prize, and back to scene 1, by the calls the buttons make and taps on the
    /// race's own buttons.
    /// </summary>
    public sealed class RaceFromTheStartTests : IDisposable
    {
        readonly string m_folder = Path.Combine(Path.GetTempPath(), "race-start-" + Guid.NewGuid().ToString("N"));
        readonly string m_previousPrefsPath = PlayerPrefs.FilePath;
        readonly string m_previousUrl = Config.urlBase;

        public RaceFromTheStartTests()
        {
            PlayerPrefs.FilePath = Path.Combine(m_folder, "PlayerPrefs.json");
        }

        public void Dispose()
        {
            PlayerLoopHost.Reset();
            Config.urlBase = m_previousUrl;
            PlayerPrefs.FilePath = m_previousPrefsPath;
            Directory.Delete(m_folder, true);
        }

        static bool Frames(Func<bool> until, int seconds)
        {
            return PlayerLoopHost.RunUntil(until, seconds * 60);
        }

        static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary> The hub of scene 1 once it waits for a tap. </summary>
        static PlayerSceneMainNew Hub()
        {
            PlayerSceneMainNew hub = null;
            Assert.True(Frames(() => (hub = UnityEngine.Object.FindObjectOfType<PlayerSceneMainNew>()) != null
                && Field<object>(hub, "currentState").ToString() == "Wait", 30));
            return hub;
        }

        static void Tap(string path)
        {
            GameObject.Find(path).SendMessage("OnClick");
            PlayerLoopHost.StepFrame();
        }

        [Fact]
        public void ANewPlayerPlaysTheTutorialThenASoloRaceToTheGoalAndThePrizeReachesTheSaveAndTheAppServer()
        {
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
            using (UnityPlayer.Start())
            {
                // The name, then the tutorial.
                PlayerSceneMainNew hub = Hub();
                Assert.True(SaveDataManager.Instance.IsFirstPlay());
                Field<UILabel>(hub, "L_PlayerName").text = "Mogu";
                hub.OnTouch_PlayerName();
                GameSceneMain_Tutorial tutorial = null;
                Assert.True(Frames(() => (tutorial = UnityEngine.Object.FindObjectOfType<GameSceneMain_Tutorial>()) != null, 10));
                GameObject flow = Field<GameObject>(tutorial, "GameFlow");
                Assert.True(Frames(() => flow.activeInHierarchy, 5));
                for (int i = 0; i < 10; i++)
                    Tap("GameFlow/Panel/ButtonNext");
                GameSceneData data = GameSceneData.Instance;
                Assert.True(Frames(() => data.isReadyToStart && !data.player.isLock, 20));
                UI.UITutorialPartsController parts = Field<UI.UITutorialPartsController>(tutorial, "uiTutorialPartsCtrl");
                Assert.True(Frames(() => { data.player.UpKeyMotionOnUpdate(); return parts.IsShowOK(); }, 20));
                Assert.True(Frames(() => !parts.IsShowOK(), 5));
                Assert.True(Frames(() => { data.player.DownKeyMotionOnUpate(); return parts.IsShowOK(); }, 20));
                Assert.True(Frames(() => flow.activeSelf, 5));
                for (int i = 0; i < 3; i++)
                    Tap("GameFlow/Panel/ButtonNext");
                for (int i = 0; i < 10; i++)
                    Tap("Tutorial/ButtonNext");

                // From my room: offline, the first course, the machine, start.
                hub = Hub();
                Assert.Equal(1000, GlobalData.Instance.iGameLevel);
                hub.OnTouch_Offline();
                hub.OnTouch_CourseSelectDecide();
                hub.OnTouch_Start();
                GameSceneMain race = null;
                Assert.True(Frames(() => (race = UnityEngine.Object.FindObjectOfType<GameSceneMain>()) != null, 10));
                data = GameSceneData.Instance;
                Assert.True(Frames(() => data.isReadyToStart && !data.player.isLock, 20));
                float start = data.player.transform.position.x;
                Assert.Equal(4, data.allCharacters.Count);

                // The cars run from the start to the goal; the goal screen lists the finishers.
                int gold = GlobalData.Instance.iGold;
                Assert.True(Frames(() => GameObject.Find("Goal(Clone)") != null, 120));
                Assert.True(data.player.transform.position.x > data.goalPositionX && data.goalPositionX > start);
                Assert.True(Frames(() => data.rankingModels.Count == 4, 60));
                PlayerLoopHost.RunFrames(4 * 60);
                string own = "Record-Scroll/Grid/TimeRecord-" + data.rankingModels.FindIndex(r => r.isOwnPlayer) + "/Label/";
                Assert.Contains("Mogu", GameObject.Find(own + "Name").GetComponent<UILabel>().text);
                Assert.NotEmpty(GameObject.Find(own + "Gold").GetComponent<UILabel>().text);
                int coins = data.coinProperty.Value;
                Tap("Goal(Clone)/Button-Ok");

                // Level 1000's story after a race, then the winnings count up to the prize, and back to scene 1.
                flow = Field<GameObject>(race, "GameFlow");
                Assert.True(Frames(() => flow.activeSelf, 5));
                while (flow.activeSelf)
                    Tap("GameFlow/Panel/ButtonNext");
                GameObject winnings = Field<GameObject>(race, "PrizeWinning");
                Assert.True(winnings.activeSelf);
                int prize = winnings.GetComponent<UI.UIWinningsController>().PrizeGold;
                Assert.True(prize > 0);
                Assert.Equal(gold + coins + prize, GlobalData.Instance.iGold);
                hub = Hub();

                // The gold is in the save and on the app server.
                UserData saved;
                Assert.True(SaveDataManager.Instance.LoadUserData(out saved));
                Assert.Equal(gold + coins + prize, saved.iGold);
                BBCommon.gold_num = -1;
                AppServerManager.instance.UserMoneyGet();
                Assert.True(Frames(() => BBCommon.gold_num == GlobalData.Instance.iGold, 10));
            }
        }
    }
}
