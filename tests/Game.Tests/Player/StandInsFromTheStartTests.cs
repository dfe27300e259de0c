/*
 * Each test starts the player from a saved or fresh profile, drives it with a Play command script,
 * and checks the printed screens against localized texts and the server's gold. The login-bonus
 * test sets the server clock setting between starts and relies on Dispose to clear it afterwards.
 * The link test passes a start URL to the start helper instead. The ad test reads the race's
 * finishing place from a printed screen to pick the expected prize.
 */
using System;
using System.Linq;
using AppServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>
    /// What the stand-ins let a user reach from the start: the day's login bonus (the app server stand-in's clock moved
    /// by its setting), the pre-registration gift of a start through a link, and the ad offered after a solo race.
    /// </summary>
    public sealed class StandInsFromTheStartTests : PlayerTest
    {
        const string Hub = "PlayerSceneMainNew/";
        const string Grid = Hub + "uiLoginBonus/ScrollViewLB/Grid/";
        static readonly int[] SoloPrize = { 300, 200, 150, 100 };

        /// <summary>
        /// xUnit disposes each test's instance, so clearing the clock setting before the base
        /// cleanup keeps a moved clock from reaching later tests in the same process, even when an
        /// assertion has failed.
        /// </summary>
        public override void Dispose()
        {
            Environment.SetEnvironmentVariable(StandInAppServer.ClockSetting, null);
            base.Dispose();
        }

        [Fact]
        public void TheDaysFirstLoginShowsTheLoginBonusWithItsDayAndAddsTheGold_AnotherStartThatDayShowsNone()
        {
            SavePlayer("Daily", 1);
            using (StartAndWaitForTheTitle(out _))
            {
                // Before the clock is moved, the first start shows no bonus window, so the later
                // window can only come from the moved clock.
                Assert.DoesNotContain("uiLoginBonus", Play("wait 30", "screen")[0]);
            }

            // From here on, every start in this test reads the clock setting, so this start and
            // the next one both run on the same moved day.
            Environment.SetEnvironmentVariable(StandInAppServer.ClockSetting, "1");
            using (StartAndWaitForTheTitle(out _))
            {
                string[] screens = Play("wait 30", "screen", "click " + Hub + "uiLoginBonus/ButtonExit", "wait 10", "screen");
                // day 1 taken (its row blank), day 2 still to come
                Assert.Contains(Label(Grid + "1/LabelDay", ""), screens[0]);
                // The day label is sys26 with its tag replaced by the day number, so
                // "<tag:string>" becomes "2" for row 2.
                Assert.Contains(Label(Grid + "2/LabelDay", LocalizedDataManager.GetText("sys26").Replace("<tag:string>", "2")), screens[0]);
                // screens[1] is printed after the exit tap and 10 frames, so the header has to
                // show the bonus gold once the window is closed.
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", "50 gold"), screens[1]);
                Assert.DoesNotContain("uiLoginBonus", screens[1]);
                Assert.Equal(50, ServerGold());
            }

            // A third start with the same clock setting counts as the same day, so no window
            // appears and the gold stays at 50 rather than 100.
            using (StartAndWaitForTheTitle(out _))
            {
                string screen = Play("wait 30", "screen")[0];
                Assert.DoesNotContain("uiLoginBonus", screen);
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", "50 gold"), screen);
            }
        }

        [Fact]
        public void AStartThroughALinkWithAPreregistrationIdShowsTheGiftOnce()
        {
            // Both starts use the same link, so the only difference on the second start is that
            // the gift has already been given.
            const string Url = "app://open?y10=R-0042";
            string gift = Label(Hub + "uiPopMsgWindow/PanelClose/Label", LocalizedDataManager.GetText("sys61"));
            // The second argument is the link this start opens with.
            using (StartAndWaitForTheTitle(out _, Url))
            {
                Assert.Contains(gift, Play("wait 30", "screen")[0]);
            }
            using (StartAndWaitForTheTitle(out _, Url))
            {
                Assert.DoesNotContain(gift, Play("wait 30", "screen")[0]);
            }
        }

        [Fact]
        public void AfterASoloRaceTheAdOfferTakenPlaysTheAdAndPaysTheFullPrize()
        {
            // A level-5 save, so the course select from Button3 is open to this player.
            SavePlayer("Viewer", 5);
            using (StartAndWaitForTheTitle(out _))
            {
                // The script gives five screens in order: screens[0] at the goal, [1] with the ad
                // offer, [2] with the prize after the ad is taken, [3] after 600 more frames on
                // the hub. It waits 4200 frames for the race to finish.
                string[] screens = Play(
                    "click " + Hub + "rootMenu/Button3", "wait 30",
                    "click " + Hub + "courseSelectMenu/TabStageFrame/ScrollView/Grid/1010/ButtonStageImg",
                    "click " + Hub + "courseSelectMenu/ButtonStart", "wait 4200",
                    "screen",
                    "click \"UI Root/Goal(Clone)/Button-Ok\"", "wait 60",
                    "screen",
                    "click GameSceneMain/PopSelectWindow/PanelSelect2/ButtonYes", "wait 60",
                    "screen", "wait 600", "screen");
                // the solo race's prize by place (GameSceneSetUp; the player and three NPCs), in full: a declined ad pays half
                string place = screens[0].Split('\n').Single(l => l.Contains("/Label/Num\": label \"[6EFFF6]"));
                // Single throws unless exactly one line shows a place. The character after the
                // colour tag is the place digit, for example '2' minus '1' gives 1, and
                // SoloPrize[1] is 200.
                string prize = SoloPrize[place[place.IndexOf("[6EFFF6]") + 8] - '1'].ToString();

                Assert.Contains(Label("GameSceneMain/PopSelectWindow/PanelSelect2/Label", LocalizedDataManager.GetText("sys47")), screens[1]);
                Assert.Contains(Label("GameSceneMain/PrizeWinning/Panel/Label_Gold", prize), screens[2]);
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", prize + " gold"), screens[3]);
                // The server balance must equal the full prize shown in the header, not half of
                // it.
                Assert.Equal(int.Parse(prize), ServerGold());
            }
        }
    }
}
