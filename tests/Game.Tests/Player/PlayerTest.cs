using System;
using System.IO;
using AppServer;
using UnityEngine;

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
    }
}
