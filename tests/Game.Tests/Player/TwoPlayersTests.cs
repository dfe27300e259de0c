using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using AppServer;
using AppServerStandIn;
using PelnoTia;
using PlayerStandIn;
using QuanovelServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>Two players on one pair of servers, by taps: A (a process of the built player, as the README starts it) names
    /// itself, reaches level 4 in the debug settings and hosts a room; B (here) joins it by its name; each waiting room shows both.</summary>
    public sealed class TwoPlayersTests : IDisposable
    {
        const string Room = "Room1";

        readonly string m_folder = Path.Combine(Path.GetTempPath(), "two-players-" + Guid.NewGuid().ToString("N"));
        readonly string m_previousPrefsPath = PlayerPrefs.FilePath;
        readonly string m_previousUrl = Config.urlBase;
        readonly string m_previousAddress = QuanovelNetworkSettings.CurrentServerSettings.ServerAddress;
        readonly ushort m_previousPort = QuanovelNetworkSettings.CurrentServerSettings.ServerPort;
        readonly string m_previousAppServerSetting = Environment.GetEnvironmentVariable(UnityPlayer.AppServerSetting);
        readonly string m_previousMultiplayerSetting = Environment.GetEnvironmentVariable(UnityPlayer.MultiplayerServerSetting);
        readonly InProcessServer m_servers = InProcessServer.Start("127.0.0.1", 0);
        readonly StandInAppServer m_appServer = new StandInAppServer();
        Process m_hostProcess;

        public TwoPlayersTests()
        {
            m_appServer.Start();
            Directory.CreateDirectory(m_folder);
            PlayerPrefs.FilePath = Path.Combine(m_folder, "B", "PlayerPrefs.json");
            Environment.SetEnvironmentVariable(UnityPlayer.AppServerSetting, m_appServer.BaseUrl);
            Environment.SetEnvironmentVariable(UnityPlayer.MultiplayerServerSetting, "127.0.0.1:" + m_servers.ResolverPort);
        }

        public void Dispose()
        {
            if (m_hostProcess != null && !m_hostProcess.HasExited)
                m_hostProcess.Kill(true);
            m_hostProcess?.WaitForExit(10000);
            NetworkService.Instance.Disconnect();
            PlayerLoopHost.Reset();
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
            Environment.SetEnvironmentVariable(UnityPlayer.AppServerSetting, m_previousAppServerSetting);
            Environment.SetEnvironmentVariable(UnityPlayer.MultiplayerServerSetting, m_previousMultiplayerSetting);
            QuanovelNetworkSettings.CurrentServerSettings.ServerAddress = m_previousAddress;
            QuanovelNetworkSettings.CurrentServerSettings.ServerPort = m_previousPort;
            Config.urlBase = m_previousUrl;
            PlayerPrefs.FilePath = m_previousPrefsPath;
            m_appServer.Stop();
            m_servers.Dispose();
            Directory.Delete(m_folder, true);
        }

        /// <summary>A run of the built player (player A, its PlayerPrefs under A/) on these servers; its output is collected.</summary>
        Process StartPlayerA(StringBuilder output, int frames, string scene = null)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            start.ArgumentList.Add(frames.ToString());
            if (scene != null)
                start.ArgumentList.Add(scene);
            start.Environment["UNITY_PLAYERPREFS_PATH"] = Path.Combine(m_folder, "A", "PlayerPrefs.json");
            start.Environment[UnityPlayer.AppServerSetting] = m_appServer.BaseUrl;
            start.Environment[UnityPlayer.MultiplayerServerSetting] = "127.0.0.1:" + m_servers.ResolverPort;
            Process process = new Process { StartInfo = start };
            DataReceivedEventHandler collect = (sender, e) =>
            {
                lock (output)
                    output.Append(e.Data).Append('\n');
            };
            process.OutputDataReceived += collect;
            process.ErrorDataReceived += collect;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>Looks at player A's screen until the text is on it.</summary>
        static bool SeenOnScreen(Process player, StringBuilder output, string text, int seconds = 30)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds && !player.HasExited)
            {
                player.StandardInput.WriteLine("screen");
                player.StandardInput.Flush();
                Thread.Sleep(250);
                if (Text(output).Contains(text))
                    return true;
            }
            return false;
        }

        /// <summary>Player B's frames with its taps, a few milliseconds apart (the servers answer meanwhile), until the taps
        /// are done and the condition holds.</summary>
        static bool PlayB(string taps, StringWriter output, Func<bool> until, int seconds = 30)
        {
            TouchScreen touch = new TouchScreen(new StringReader(taps), output);
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                PlayerLoopHost.StepFrame();
                touch.Apply();
                if (touch.Done && until())
                    return true;
                Thread.Sleep(4);
            }
            return false;
        }

        /// <summary>What player A has written so far (its output comes on other threads).</summary>
        static string Text(StringBuilder output)
        {
            lock (output)
                return output.ToString();
        }

        static string Slot(string name)
        {
            return "LabelPlayer: label \"Player 0\\d/" + name + "\"";
        }

        [Fact]
        public void AHostsARoom_BJoinsItByItsName_BothWaitingRoomsShowBoth()
        {
            // player A: a new player gives its name (then the tutorial would start)
            StringBuilder a = new StringBuilder();
            using (Process naming = StartPlayerA(a, 60))
            {
                naming.StandardInput.Write("wait 5\ntype PlayerSceneMainNew/firstPlayMenu/Input Alice\nclick PlayerSceneMainNew/firstPlayMenu/ButtonDecision\n");
                naming.StandardInput.Close();
                Assert.True(naming.WaitForExit(30000), Text(a));
            }
            // next run: the debug settings raise it to level 4 (host and guest open there), back to the title, my room,
            // host, the room's name, create; in the entry scene the course, then the machine
            m_hostProcess = StartPlayerA(a, 3600, "DebugSettings");
            m_hostProcess.StandardInput.Write("wait 2\nclick DebugSettingsMain/Tabs/ButtonUser\nselect DebugSettingsMain/MenuGO_User/DropdownLevel 4\nclick DebugSettingsMain/ButtonBack\n");
            Assert.True(SeenOnScreen(m_hostProcess, a, "PlayerSceneMainNew/rootMenu/Button2: button"), Text(a));
            m_hostProcess.StandardInput.Write("click PlayerSceneMainNew/rootMenu/Button2\nwait 10\ntype PlayerSceneMainNew/createRoomMenu/Window/InputHostName " + Room + "\nclick PlayerSceneMainNew/createRoomMenu/ButtonDecision\n");
            Assert.True(SeenOnScreen(m_hostProcess, a, "GameEntrySceneMainNew/CourseSelectMenu/ButtonDecide: button"), Text(a));
            m_hostProcess.StandardInput.Write("click GameEntrySceneMainNew/CourseSelectMenu/ButtonDecide\n");
            Assert.True(SeenOnScreen(m_hostProcess, a, "GameEntrySceneMainNew/MachineSelectMenu/ButtonDecide: button"), Text(a));
            m_hostProcess.StandardInput.Write("click GameEntrySceneMainNew/MachineSelectMenu/ButtonDecide\n");
            Assert.True(SeenOnScreen(m_hostProcess, a, "Player 01/Alice\""), Text(a));

            // player B, who has played before: my room, guest, the room's name, join; the machine
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
            GlobalData.Instance.sPlayerName = "Bob";
            GlobalData.Instance.iGameLevel = (int)eGameLevel.Lv4;
            GlobalData.Instance.SaveUserData();
            StringWriter b = new StringWriter();
            using (UnityPlayer player = UnityPlayer.Start())
            {
                Assert.True(PlayB("", b, () => GameObject.Find("PlayerSceneMainNew/rootMenu/Button1") != null));
                Assert.True(PlayB("click PlayerSceneMainNew/rootMenu/Button1\nwait 10\ntype PlayerSceneMainNew/joinRoomMenu/Window/InputRoomName " + Room + "\nclick PlayerSceneMainNew/joinRoomMenu/ButtonDecision\n",
                    b, () => GameObject.Find("GameEntrySceneMainNew/MachineSelectMenu/ButtonDecide") != null), b.ToString());
                Assert.True(PlayB("click GameEntrySceneMainNew/MachineSelectMenu/ButtonDecide\nwait 30\nscreen\n", b, () => true), b.ToString());
                Assert.Matches(Slot("Alice"), b.ToString());
                Assert.Matches(Slot("Bob"), b.ToString());

                // A sees B come in
                Assert.True(SeenOnScreen(m_hostProcess, a, "/Bob\""), Text(a));
                Assert.Matches(Slot("Bob"), Text(a));
                Assert.DoesNotContain("Exception", Text(a));
            }
        }
    }
}
