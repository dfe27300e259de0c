using System.IO;
using System.Text.Json.Nodes;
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

        [Fact]
        public void TooLittleGoldBuysNothing_TheSavedGoldBuysTheMachine_OptionsAndBack()
        {
            // a saved player past two levels, registered on this start: the roller battler is for sale, with no gold
            SavePlayer("Shopper", 2);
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

            // the server's saved state with the machine's price saved up
            string state = Path.ChangeExtension(PlayerPrefs.FilePath, ".appserver.json");
            JsonNode saved = JsonNode.Parse(File.ReadAllText(state));
            JsonNode user = saved["users"][0];
            user["gold"] = user["gold"].GetValue<int>() + price;
            File.WriteAllText(state, saved.ToJsonString());

            using (StartAndWaitForTheTitle(out _))
            {
                // the saved gold in the header; then the purchase
                string[] screens = Play(
                    "screen",
                    "click " + Hub + "rootMenu/ButtonGarage",
                    "click " + Roller + "/ButtonBg",
                    "click " + Shop + "ButtonDecision");
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", price + " gold"), screens[0]);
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
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", "0 gold"), screens[0]);
                Assert.Equal(0, ServerGold());
                Assert.Contains(Label("OptionSceneMain/Menu/LabelPlayerName", "Shopper"), screens[1]);
                Assert.Contains("  " + Hub + "rootMenu/ButtonSet: button\n", screens[2]);
                Assert.Contains(Label(Hub + "uiHeader/WindowMoney/Label", "0 gold"), screens[2]);
            }
        }
    }
}
