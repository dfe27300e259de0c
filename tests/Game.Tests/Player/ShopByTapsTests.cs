using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using AppServer;
using PlayerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>
    /// The machine shop and the options by taps alone, played as a command script on the player's own touch screen
    /// with frames stepped fast: what the screen shows, and the balance the app server keeps.
    /// </summary>
    public sealed class ShopByTapsTests : PlayerTest
    {
        const string Hub = "PlayerSceneMainNew/";
        const string Shop = Hub + "uiBuyMachine/";
        static readonly string Roller = Shop + "TabBuyMachineFrame/ScrollView/Grid/" + ((int)eMachineType.RollerBattler).ToString("0000");

        /// <summary>The script's commands applied between frames stepped fast; the screens it printed, in order.</summary>
        static string[] Play(params string[] script)
        {
            StringWriter output = new StringWriter();
            TouchScreen touch = new TouchScreen(new StringReader(string.Join("\n", script)), output);
            Assert.True(PlayerLoopHost.RunUntil(() => { touch.Apply(); return touch.Done; }, 3000));
            // every tap found its object, and each screen is one entry
            Assert.DoesNotContain("Player: click", output.ToString());
            return output.ToString().Split("Player: screen at frame ")[1..];
        }

        static string Label(string path, string text)
        {
            return "  " + path + ": label \"" + text + "\"\n";
        }

        /// <summary>The balance on the app server.</summary>
        static int ServerGold()
        {
            BBCommon.gold_num = -1;
            AppServerManager.instance.UserMoneyGet();
            Assert.True(PlayerLoopHost.RunUntil(() => BBCommon.gold_num >= 0, 600));
            return BBCommon.gold_num;
        }

        [Fact]
        public void TooLittleGoldBuysNothing_ADayLaterTheLoginBonusAndTheSavedGoldBuyTheMachine_OptionsAndBack()
        {
            // a saved player past two levels, registered on this start: the roller battler is for sale, with no gold
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
            GlobalData.Instance.sPlayerName = "Shopper";
            GlobalData.Instance.AdvanceGameLevel();
            GlobalData.Instance.AdvanceGameLevel();
            GlobalData.Instance.SaveUserData();
            int price = MySetting.GetMachinePrice(eMachineType.RollerBattler);
            using (StartAndWaitForTheTitle(out _))
            {
                string[] screens = Play(
                    "click " + Hub + "rootMenu/ButtonGarage",
                    "click " + Roller + "/ButtonBg",
                    "click " + Shop + "ButtonDecision",
                    "wait 30",
                    "screen");
                Assert.Contains(Label(Shop + "Msg2/Label", LocalizedDataManager.GetText("sys23")), screens[0]);
                Assert.Contains(Label(Roller + "/Label", price + "gold"), screens[0]);
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", "0 gold"), screens[0]);
                Assert.Equal(0, ServerGold());
            }

            // the server's saved state a day later, with the machine's price saved up
            string state = Path.ChangeExtension(PlayerPrefs.FilePath, ".appserver.json");
            JsonNode saved = JsonNode.Parse(File.ReadAllText(state));
            JsonNode user = saved["users"][0];
            user["gold"] = user["gold"].GetValue<int>() + price;
            user["lastLoginDay"] = user["lastLoginDay"].GetValue<DateTime>().AddDays(-1);
            File.WriteAllText(state, saved.ToJsonString());

            using (StartAndWaitForTheTitle(out _))
            {
                // the day's first login: the login bonus's 50 gold on top, its window closed by a tap; then the purchase
                string[] screens = Play(
                    "screen",
                    "click " + Hub + "uiLoginBonus/ButtonExit",
                    "click " + Hub + "rootMenu/ButtonGarage",
                    "click " + Roller + "/ButtonBg",
                    "click " + Shop + "ButtonDecision");
                Assert.Contains("  " + Hub + "uiLoginBonus/ButtonExit: button\n", screens[0]);
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", (price + 50) + " gold"), screens[0]);
                Assert.True(PlayerLoopHost.RunUntil(() => GlobalData.Instance.GetMachineState(eMachineType.RollerBattler) == eShopItemState.Have, 600));

                // the machine is owned, the header and the server hold the rest; then the options scene and back
                screens = Play(
                    "screen",
                    "click " + Shop + "ButtonReturn",
                    "click " + Hub + "rootMenu/ButtonSet",
                    "wait 200",
                    "screen",
                    "click OptionSceneMain/Menu/ButtonBack",
                    "wait 200",
                    "screen");
                Assert.Contains(Label(Roller + "/Label", "[FE0000]" + LocalizedDataManager.GetText("sys21") + "[-]"), screens[0]);
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", "50 gold"), screens[0]);
                Assert.DoesNotContain("uiLoginBonus", screens[0]);
                Assert.Equal(50, ServerGold());
                Assert.Contains(Label("OptionSceneMain/Menu/LabelPlayerName", "Shopper"), screens[1]);
                Assert.Contains("  " + Hub + "rootMenu/ButtonSet: button\n", screens[2]);
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", "50 gold"), screens[2]);
            }
        }
    }
}
