using System;
using System.IO;
using System.Linq;
using AppServer;
using PlayerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>
    /// A new player from the start, by taps alone (the player's touch screen): the name, the tutorial race (scene 7) with
    /// the pad held up and down, then from my room through the stage select into a solo race (scene 2) to the goal, the
    /// prize, and back to scene 1 with the gold in the header, the save and the app server.
    /// </summary>
    public sealed class RaceFromTheStartTests : PlayerTest
    {
        const string Flow = "click GameSceneMain/GameFlow/Panel/ButtonNext\nwait 2\n";
        const string Pad = "\"UI Root/UserInput(Clone)/CrossPadAuto/SteeringRoot/";

        static readonly string Script = string.Concat(
            "wait 200\ntype PlayerSceneMainNew/firstPlayMenu/Input Mogu\nclick PlayerSceneMainNew/firstPlayMenu/ButtonDecision\nwait 200\n",
            string.Concat(Enumerable.Repeat(Flow, 10)),
            "wait 300\nhold " + Pad + "UpButton\" 160\nwait 120\nhold " + Pad + "DownButton\" 400\nwait 120\n",
            string.Concat(Enumerable.Repeat(Flow, 3)),
            "wait 30\n",
            string.Concat(Enumerable.Repeat("click GameSceneMain/Tutorial/ButtonNext\nwait 2\n", 10)),
            "wait 300\nscreen\n",
            "click PlayerSceneMainNew/rootMenu/Button3\nwait 30\n",
            "click PlayerSceneMainNew/courseSelectMenu/TabStageFrame/ScrollView/Grid/1010/ButtonStageImg\n",
            "click PlayerSceneMainNew/courseSelectMenu/ButtonStart\nwait 4200\nscreen\n",
            "click \"UI Root/Goal(Clone)/Button-Ok\"\nwait 60\n",
            string.Concat(Enumerable.Repeat(Flow, 10)),
            "wait 600\nscreen\n");

        [Fact]
        public void ANewPlayerPlaysTheTutorialThenASoloRaceToTheGoalByTaps_ThePrizeReachesTheHeaderTheSaveAndTheAppServer()
        {
            using (StartAfresh())
            {
                StringWriter output = new StringWriter();
                TouchScreen touch = new TouchScreen(new StringReader(Script), output);
                Assert.True(PlayerLoopHost.RunUntil(() =>
                {
                    touch.Apply();
                    return touch.Done;
                }, 8000));
                string[] screens = output.ToString().Split("Player: screen at frame");
                Assert.Equal(4, screens.Length);
                Assert.DoesNotContain("no such object", screens[0]);

                // After the tutorial, my room.
                Assert.Contains("PlayerSceneMainNew/uiHeader/WindowName/Label: label \"Mogu\"", screens[1]);
                Assert.Contains("PlayerSceneMainNew/uiHeader/WindowMoney/Label: label \"0 gold\"", screens[1]);

                // The goal screen ranks the four cars, the player among them with a prize.
                Assert.Contains("/TimeRecord-3/Label/Name", screens[2]);
                string own = screens[2].Split('\n').Single(l => l.Contains("/Label/Name\": label \"[6EFFF6]Mogu\""));
                string row = own.Substring(0, own.IndexOf("/Label/Name"));
                string gold = screens[2].Split('\n').Single(l => l.StartsWith(row + "/Label/Gold\":")).Split("]")[1];
                int prize = int.Parse(gold.Substring(0, gold.IndexOf("gold")));
                Assert.True(prize > 0);

                // Back in my room, the prize is the gold shown, saved and on the app server.
                Assert.Contains("PlayerSceneMainNew/uiHeader/WindowMoney/Label: label \"" + prize + " gold\"", screens[3]);
                UserData saved;
                Assert.True(SaveDataManager.Instance.LoadUserData(out saved));
                Assert.Equal(prize, saved.iGold);
                BBCommon.gold_num = -1;
                AppServerManager.instance.UserMoneyGet();
                Assert.True(PlayerLoopHost.RunUntil(() => BBCommon.gold_num == prize, 600));
            }
        }
    }
}
