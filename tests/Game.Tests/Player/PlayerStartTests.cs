using System;
using System.IO;
using System.Reflection;
using System.Threading;
using AppServer;
using PlayerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>The start as the README runs it: the player stand-in with its servers, for a bounded number of frames, twice.</summary>
    public sealed class PlayerStartTests : PlayerTest
    {
        const int Frames = 240;

        /// <summary>One run of the player; the game's stores start afresh, as in a new process.</summary>
        static void Run()
        {
            using (UnityPlayer player = StartAfresh())
            {
                Assert.Equal(Frames, player.Run(Frames, CancellationToken.None));
                PlayerSceneMainNew hub = UnityEngine.Object.FindObjectOfType<PlayerSceneMainNew>();
                object state = typeof(PlayerSceneMainNew).GetField("currentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hub);
                Assert.Equal("Wait", state.ToString());
                Assert.True(AppServerManager.instance.isLoggedIn);
            }
        }

        [Fact]
        public void TheTitleSequenceRegistersAndReachesMyRoom_TheNextRunLogsTheSavedPlayerIn()
        {
            Run();
            string userId = PlayerPrefs.GetString("BBNBase_kUserID");
            Assert.False(string.IsNullOrEmpty(userId));
            Assert.True(BBCommon.IsUserRegistered());

            // the next run knows the player only from the saved files: its app server starts from the saved state
            Run();
            Assert.Equal(userId, PlayerPrefs.GetString("BBNBase_kUserID"));
            Assert.Contains("\"users\":[{\"userId\":\"" + userId + "\"", File.ReadAllText(Path.Combine(m_folder, "PlayerPrefs.appserver.json")));
        }
    }
}
