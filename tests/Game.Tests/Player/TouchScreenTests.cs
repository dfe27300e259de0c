/*
 * Starts the player with a saved, named profile and waits until the hub header exists and the
 * app-server login has finished. It then feeds a TouchScreen one script through a StringReader and
 * runs 30 frames with it. The test checks both the text that the screen command writes to the
 * StringWriter and the scene objects that the click and type commands changed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using AppServer;
using PlayerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>The player's touch screen: a command script read as the start reads standard input, applied between the player's frames.</summary>
    public sealed class TouchScreenTests : PlayerTest
    {
        [Fact]
        public void ScreenShowsTheHeader_ClickRunsTheButton_TypeSetsTheInput_AMissingPathIsOneLine()
        {
            // a player who has played before, with a name: the title goes to the hub with its header
            GlobalData.Instance.Dispose();
            // Resetting both singletons first means the name and level saved below make up the
            // whole profile, so the title goes to the hub.
            SaveDataManager.Instance.Dispose();
            GlobalData.Instance.sPlayerName = "Tester";
            GlobalData.Instance.iGameLevel = 1;
            GlobalData.Instance.SaveUserData();

            using (UnityPlayer player = UnityPlayer.Start())
            {
                GameObject header = null;
                // RunUntil steps at most 1200 frames. Both the header and the login are needed
                // before the pop-up controller is read and the ad button is tapped.
                Assert.True(PlayerLoopHost.RunUntil(() =>
                {
                    header = GameObject.Find("PlayerSceneMainNew/uiHeader");
                    return header != null && AppServerManager.instance.isLoggedIn;
                }, 1200));
                UI.UIPopMsgWindowController popMsg = header.GetComponent<UI.UIHeaderMenuController>().uiPopMsgWindow;
                string noRuby = LocalizedDataManager.GetText("sys54");
                // The message starts out different from sys54, so the later equality shows that
                // the tap set it.
                Assert.NotEqual(noRuby, popMsg.Msg);

                StringWriter output = new StringWriter();
                TouchScreen touch = new TouchScreen(new StringReader(string.Join("\n",
                    "screen",
                    "click PlayerSceneMainNew/uiHeader/WindowLife/ButtonAdReleased",
                    "type PlayerSceneMainNew/IF_CreateRoomName Room 1",
                    "click PlayerSceneMainNew/uiHeader/NoSuchButton",
                    "wait 2",
                    "screen")), output);
                // All six commands have to be applied within these 30 frames, which is what
                // touch.Done asserts.
                player.Run(30, CancellationToken.None, touch);
                Assert.True(touch.Done);

                string printed = output.ToString();
                Assert.Contains("  PlayerSceneMainNew/uiHeader/WindowName/Label: label \"Tester\"\n", printed);
                Assert.Contains("  PlayerSceneMainNew/uiHeader/WindowLife/ButtonAdReleased: button\n", printed);
                // with no ruby the header's ad button says so in the message pop-up
                Assert.Equal(noRuby, popMsg.Msg);
                Assert.True(popMsg.gameObject.activeSelf);
                Assert.Equal("Room 1", GameObject.Find("PlayerSceneMainNew/IF_CreateRoomName").GetComponent<InputField>().text);
                // A missing path gives exactly one output line naming it, and the script goes on
                // to the commands after it.
                Assert.Single(printed.Split('\n'), line => line.Contains("NoSuchButton"));
                // Each screen command writes one "screen at frame" header, so two screen commands
                // give two headers.
                Assert.Equal(2, Regex.Matches(printed, "Player: screen at frame").Count);
            }
        }
    }
}
