using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AppServer;
using PlayerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>The hub as the player builds it from its layouts: the title, my room, the machine select and the machine shop, opened by taps.</summary>
    public sealed class HubScreensTests : PlayerTest
    {
        // the hub and the views and controllers of its screens
        static readonly Regex OwnScreens = new Regex(@"at (PlayerSceneMainNew|GameEntryCharacter|UI\.\w+(View|Controller))\.");

        readonly TextWriter m_previousOut = Console.Out;
        readonly StringWriter m_console = new StringWriter();

        public HubScreensTests()
        {
            PlayerLoopHost.Reset();
            Console.SetOut(m_console);
        }

        public override void Dispose()
        {
            Console.SetOut(m_previousOut);
            base.Dispose();
        }

        static void Tap(PlayerSceneMainNew hub, string path)
        {
            hub.transform.Find(path).gameObject.SendMessage("OnClick");
            PlayerLoopHost.RunFrames(2);
        }

        static string Label(PlayerSceneMainNew hub, string path)
        {
            return hub.transform.Find(path).GetComponent<UILabel>().text;
        }

        [Fact]
        public void TheSavedPlayersNameAndGoldShowInMyRoomAndTheMachineScreens()
        {
            // a new player registers and gets the first-play menu; then names themselves, wins gold and passes two levels
            PlayerSceneMainNew hub;
            using (StartAndWaitForTheTitle(out hub))
            {
                Assert.True(hub.transform.Find("firstPlayMenu").gameObject.activeSelf);
                Assert.False(hub.transform.Find("rootMenu").gameObject.activeSelf);
                bool paid = false;
                AppServerManager.instance.UserMoneySet(1500, model => paid = true);
                Assert.True(PlayerLoopHost.RunUntil(() => paid, 3000));
                GlobalData.Instance.sPlayerName = "Hubtester";
                GlobalData.Instance.AdvanceGameLevel();
                GlobalData.Instance.AdvanceGameLevel();
                GlobalData.Instance.SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);
            }

            // the next start logs the saved player in and opens my room, its header showing the name and the server's gold
            using UnityPlayer next = StartAndWaitForTheTitle(out hub);
            Assert.Equal(1500, GlobalData.Instance.iGold);
            Assert.True(hub.transform.Find("rootMenu").gameObject.activeSelf);
            Assert.Equal("Hubtester", Label(hub, "uiHeader/WindowName/Label"));
            Assert.Equal("1500 gold", Label(hub, "uiHeader/WindowMoney/Label"));

            // offline play, then the machine tab of the stage select: the machine select names the machine in use
            Tap(hub, "rootMenu/Button3");
            Tap(hub, "courseSelectMenu/TabStageFrame/TabMachine/ButtonBg");
            Assert.True(hub.transform.Find("uiMachineSelect").gameObject.activeSelf);
            Assert.False(hub.transform.Find("rootMenu").gameObject.activeSelf);
            string inUse = ((int)eMachineType.Mogu).ToString("0000");
            // the one machine owned, and one filler slot beside it however often the list is drawn
            Assert.Equal(2, hub.transform.Find("uiMachineSelect/TabMachineFrame/ScrollView/Grid").childCount);
            Assert.NotNull(hub.transform.Find("uiMachineSelect/TabMachineFrame/ScrollView/Grid/" + inUse));
            Assert.Equal(Label(hub, "uiMachineSelect/TabMachineFrame/ScrollView/Grid/" + inUse + "/Label"), Label(hub, "uiMachineSelect/MoreDetail/LabelName"));
            Assert.NotEqual("", Label(hub, "uiMachineSelect/MoreDetail/LabelName"));

            // back to my room and into the garage: the machine shop prices the machines the two levels unlocked in gold
            Tap(hub, "uiMachineSelect/ButtonReturn");
            Tap(hub, "courseSelectMenu/ButtonReturn");
            Tap(hub, "rootMenu/ButtonGarage");
            Assert.True(hub.transform.Find("uiBuyMachine").gameObject.activeSelf);
            Assert.Equal("1500 gold", Label(hub, "uiHeader/WindowMoney/Label"));
            string unlocked = ((int)eMachineType.RollerBattler).ToString("0000");
            Assert.Equal(MySetting.GetMachinePrice(eMachineType.RollerBattler) + "gold", Label(hub, "uiBuyMachine/TabBuyMachineFrame/ScrollView/Grid/" + unlocked + "/Label"));

            string[] own = Regex.Split(m_console.ToString(), "(?=Exception: )").Where(block => block.StartsWith("Exception: ") && OwnScreens.IsMatch(block)).ToArray();
            Assert.True(own.Length == 0, string.Join("\n", own));
        }
    }
}
