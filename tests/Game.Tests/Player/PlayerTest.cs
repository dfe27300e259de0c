using System;
using System.IO;
using System.Reflection;
using AppServer;
using PlayerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>A test of the start: the player's PlayerPrefs file in a folder of the test's own; the frame loop and the settings are put back at the end.</summary>
    public abstract class PlayerTest : IDisposable
    {
        protected readonly string m_folder = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        readonly string m_previousPrefsPath = PlayerPrefs.FilePath;
        readonly string m_previousUrl = Config.urlBase;

        protected PlayerTest()
        {
            PlayerPrefs.FilePath = Path.Combine(m_folder, "PlayerPrefs.json");
        }

        public virtual void Dispose()
        {
            PlayerLoopHost.Reset();
            Config.urlBase = m_previousUrl;
            PlayerPrefs.FilePath = m_previousPrefsPath;
            Directory.Delete(m_folder, true);
        }

        /// <summary>A start of the player with the game's stores afresh, as in a new process; opened through the link given, if any, on scene 1 or the one given.</summary>
        protected static UnityPlayer StartAfresh(string url = "", int scene = 1)
        {
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
            return UnityPlayer.Start(scene, url);
        }

        /// <summary>A start afresh, run until the title sequence waits for taps.</summary>
        protected static UnityPlayer StartAndWaitForTheTitle(out PlayerSceneMainNew hub, string url = "")
        {
            UnityPlayer player = StartAfresh(url);
            FieldInfo state = typeof(PlayerSceneMainNew).GetField("currentState", BindingFlags.Instance | BindingFlags.NonPublic);
            PlayerSceneMainNew main = null;
            Assert.True(PlayerLoopHost.RunUntil(() => (main = UnityEngine.Object.FindObjectOfType<PlayerSceneMainNew>()) != null
                && state.GetValue(main).ToString() == "Wait", 3000));
            hub = main;
            return player;
        }

        /// <summary>The script's commands applied between frames stepped fast; the screens it printed, in order.</summary>
        protected static string[] Play(params string[] script)
        {
            StringWriter output = new StringWriter();
            TouchScreen touch = new TouchScreen(new StringReader(string.Join("\n", script)), output);
            Assert.True(PlayerLoopHost.RunUntil(() => { touch.Apply(); return touch.Done; }, 7000));
            // every tap found its object, and each screen is one entry
            Assert.DoesNotContain("Player: click", output.ToString());
            return output.ToString().Split("Player: screen at frame ")[1..];
        }

        protected static string Label(string path, string text)
        {
            return "  " + path + ": label \"" + text + "\"\n";
        }

        /// <summary>The balance on the app server.</summary>
        protected static int ServerGold()
        {
            BBCommon.gold_num = -1;
            AppServerManager.instance.UserMoneyGet();
            Assert.True(PlayerLoopHost.RunUntil(() => BBCommon.gold_num >= 0, 600));
            return BBCommon.gold_num;
        }

        /// <summary>A saved player of that name, past that many levels, not yet registered.</summary>
        protected static void SavePlayer(string name, int levels)
        {
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
            GlobalData.Instance.sPlayerName = name;
            for (int i = 0; i < levels; i++)
                GlobalData.Instance.AdvanceGameLevel();
            GlobalData.Instance.SaveUserData();
        }
    }
}
