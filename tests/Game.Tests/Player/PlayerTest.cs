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

        /// <summary>A start of the player with the game's stores afresh, as in a new process.</summary>
        protected static UnityPlayer StartAfresh()
        {
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
            return UnityPlayer.Start();
        }

        /// <summary>A start afresh, run until the title sequence waits for taps.</summary>
        protected static UnityPlayer StartAndWaitForTheTitle(out PlayerSceneMainNew hub)
        {
            UnityPlayer player = StartAfresh();
            FieldInfo state = typeof(PlayerSceneMainNew).GetField("currentState", BindingFlags.Instance | BindingFlags.NonPublic);
            PlayerSceneMainNew main = null;
            Assert.True(PlayerLoopHost.RunUntil(() => (main = UnityEngine.Object.FindObjectOfType<PlayerSceneMainNew>()) != null
                && state.GetValue(main).ToString() == "Wait", 3000));
            hub = main;
            return player;
        }
    }
}
