using System;
using System.IO;
using System.Reflection;
using AppServer;
using AppServerStandIn;
using UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests.AppServer
{
    /// <summary>
    /// The app-server jobs through AppServerManager and the screens that call it, against the stand-in app server
    /// in-process. Screens have no prefabs here, so a test presses a button by calling the handler it is wired to.
    /// </summary>
    public sealed class AppServerTests : IDisposable
    {
        const string RubyPack4 = "jp.co.priridex.mmgg.ruby.004";

        readonly string m_prefsPath = Path.Combine(Path.GetTempPath(), "appserver-tests-" + Guid.NewGuid().ToString("N") + ".json");
        readonly string m_previousPrefsPath = PlayerPrefs.FilePath;
        readonly string m_previousUrl = Config.urlBase;
        readonly StandInAppServer m_server = new StandInAppServer();

        public AppServerTests()
        {
            PlayerLoopHost.Reset();
            PlayerPrefs.FilePath = m_prefsPath;
            NewStart();
            m_server.Start();
            Config.urlBase = m_server.BaseUrl;
            // a new device: no identity stored yet
            AppServerManager.instance.Reset();
        }

        public void Dispose()
        {
            PlayerLoopHost.Reset();
            m_server.Stop();
            Config.urlBase = m_previousUrl;
            NewStart();
            PlayerPrefs.FilePath = m_previousPrefsPath;
            File.Delete(m_prefsPath);
        }

        /// <summary>As a new start of the player: the game's stores reload from the saved preferences.</summary>
        static void NewStart()
        {
            PlayerPrefs.Reload();
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
        }

        static void RunUntil(Func<bool> condition)
        {
            Assert.True(PlayerLoopHost.RunUntil(condition, 3000));
        }

        static object Press(object screen, string handler, params object[] args)
        {
            return screen.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(screen, args);
        }

        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static T Screen<T>() where T : Component
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        static int RegistOrLogin()
        {
            int? answer = null;
            AppServerManager manager = AppServerManager.instance;
            manager.StartCoroutine(manager.UserRegistOrLogin(result => answer = result));
            RunUntil(() => answer.HasValue);
            return answer.Value;
        }

        /// <summary>Gold on the server and here, as a race result adds it.</summary>
        static void EarnGold(int gold)
        {
            bool done = false;
            AppServerManager.instance.UserMoneySet(gold, model =>
            {
                GlobalData.Instance.iGold = model.gold_num;
                done = true;
            });
            RunUntil(() => done);
        }

        /// <summary>The ruby tab's view draws into its prefab, which isn't here: this one draws nothing.</summary>
        sealed class BlankRubyView : UIBuyRubyView
        {
            public override void Show(object[] input)
            {
            }

            public override void OnLock()
            {
            }

            public override void OnUnLock()
            {
            }
        }

        /// <summary>The ruby tab, with the store's products known.</summary>
        static UIBuyRubyController RubyTab()
        {
            var screen = new GameObject("UIBuyRubyController");
            screen.AddComponent<BlankRubyView>();
            UIBuyRubyController tab = screen.AddComponent<UIBuyRubyController>();
            RunUntil(() => Field(Field(tab, "purchaserIAP"), "controller") != null);
            return tab;
        }

        /// <summary>Presses "decide" on the ruby tab with the 4-ruby pack chosen; hands back the store's receipt, if any.</summary>
        static string BuyFourRubies(UIBuyRubyController tab)
        {
            Press(tab, "OnButtonRubyClicked_4");
            Press(tab, "OnButtonDecisionClicked");
            var store = (IStoreController)Field(Field(tab, "purchaserIAP"), "controller");
            return store.products.WithID(RubyPack4).receipt;
        }

        /// <summary>
        /// The title's register-or-login step. The title scene's own start (art, sound, menus) is the player's;
        /// here only the scene object with its header exists.
        /// </summary>
        static void Title()
        {
            var title = new GameObject("PlayerSceneMainNew");
            title.SetActive(false);
            PlayerSceneMainNew scene = title.AddComponent<PlayerSceneMainNew>();
            var header = new GameObject("uiHeader");
            header.SetActive(false);
            typeof(PlayerSceneMainNew).GetField("uiHeader", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scene, header.AddComponent<UIHeaderMenuController>());
            typeof(PlayerSceneMainNew).GetField("globalData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scene, GlobalData.Instance);
            Press(scene, "UserRegistOrLogin");
            RunUntil(() => AppServerManager.instance.isLoggedIn);
        }

        [Fact]
        public void FirstRunRegistersAndTheNextLoginOverwritesTheLocalBalances()
        {
            Assert.False(BBCommon.IsUserRegistered());
            Title();
            Assert.True(BBCommon.IsUserRegistered());
            string userId = BBCommon.user_id;
            EarnGold(700);

            // back to the title: the stored identity logs in, and the server's balances replace the local ones
            GlobalData.Instance.iGold = 5;
            GlobalData.Instance.iRuby_Free = 3;
            AppServerManager.instance.isLoggedIn = false;
            Title();
            Assert.Equal(userId, BBCommon.user_id);
            NewStart();
            Assert.Equal(700, GlobalData.Instance.iGold);
            Assert.Equal(0, GlobalData.Instance.iRuby);

            // a token the server doesn't know is refused
            AppServerManager.instance.isLoggedIn = false;
            BBCommon.access_token = "0000";
            Assert.Equal(-1, RegistOrLogin());
            Assert.False(AppServerManager.instance.isLoggedIn);
        }

        [Fact]
        public void BuyingAMachineTakesThePriceOnTheServerAndHereOnlyWhenBothHaveEnoughGold()
        {
            RegistOrLogin();
            int price = MySetting.GetMachinePrice(eMachineType.SingleDriller);
            EarnGold(price + 5);
            UIBuyMachineSelectController shop = Screen<UIBuyMachineSelectController>();

            Press(shop, "OnButtonDecisionClicked", (int)eMachineType.SingleDriller);
            RunUntil(() => GlobalData.Instance.GetMachineState(eMachineType.SingleDriller) == eShopItemState.Have);
            Assert.Equal(5, GlobalData.Instance.iGold);
            EarnGold(0);
            Assert.Equal(5, GlobalData.Instance.iGold);

            // too little here: nothing is asked of the server
            Press(shop, "OnButtonDecisionClicked", (int)eMachineType.ShellBall);
            PlayerLoopHost.RunFrames(20);
            Assert.NotEqual(eShopItemState.Have, GlobalData.Instance.GetMachineState(eMachineType.ShellBall));

            // enough here but not on the server: the server refuses and nothing changes
            GlobalData.Instance.iGold = price * 10;
            Press(shop, "OnButtonDecisionClicked", (int)eMachineType.ShellBall);
            PlayerLoopHost.RunFrames(20);
            Assert.NotEqual(eShopItemState.Have, GlobalData.Instance.GetMachineState(eMachineType.ShellBall));
            Assert.Equal(price * 10, GlobalData.Instance.iGold);
            EarnGold(0);
            Assert.Equal(5, GlobalData.Instance.iGold);
        }

        [Fact]
        public void WithoutRubiesOnTheServerNothingIsCreditedOrExchanged()
        {
            RegistOrLogin();
            UIBuyRubyController tab = RubyTab();

            // the store answers unpaid
            Assert.Null(BuyFourRubies(tab));
            PlayerLoopHost.RunFrames(20);
            Assert.Equal(0, GlobalData.Instance.iRuby);

            // paid in the store, but the server refuses the receipt: nothing is credited
            UnityPurchasing.MarkPaid(RubyPack4);
            Assert.NotNull(BuyFourRubies(tab));
            PlayerLoopHost.RunFrames(20);
            Assert.Equal(0, GlobalData.Instance.iRuby);

            // a ruby counted here that the server doesn't have: the exchange for gold takes the 910 path
            long? refusal = null;
            AppServerManager.instance.UserMoneyGold(1, 1000000, null, (resCode, message) => refusal = resCode);
            RunUntil(() => refusal.HasValue);
            Assert.Equal(910, refusal.Value);
            GlobalData.Instance.iRuby_Free = 1;
            Press(tab, "OnButtonCoinClicked");
            Press(tab, "OnButtonDecisionClicked");
            PlayerLoopHost.RunFrames(20);
            Assert.Equal(1, GlobalData.Instance.iRuby);
            Assert.Equal(0, GlobalData.Instance.iGold);
            EarnGold(0);
            Assert.Equal(0, GlobalData.Instance.iGold);
            Assert.Equal(0, BBCommon.ruby_paid_num + BBCommon.ruby_free_num);
        }

        [Fact]
        public void RubiesBoughtBuyGoldAndAdFreeDays()
        {
            RegistOrLogin();
            UIBuyRubyController tab = RubyTab();
            UnityPurchasing.MarkPaid(RubyPack4);
            m_server.AcceptReceipt(BuyFourRubies(tab), 4);
            RunUntil(() => GlobalData.Instance.iRuby_Paid == 4);

            // one ruby for a million gold
            Press(tab, "OnButtonCoinClicked");
            Press(tab, "OnButtonDecisionClicked");
            RunUntil(() => GlobalData.Instance.iRuby == 3);
            Assert.Equal(1000000, GlobalData.Instance.iGold);

            // the header's "remove ads": confirm, then one ruby for the ad-free date
            UIHeaderMenuController header = Screen<UIHeaderMenuController>();
            header.uiPopSelectWindow = Screen<UIPopSelectWindowController>();
            Assert.False(GlobalData.Instance.IsAdFreeValid());
            Press(header, "OnButtAdReleasedClicked");
            header.uiPopSelectWindow.onButtonYes();
            RunUntil(() => GlobalData.Instance.IsAdFreeValid());
            Assert.Equal(2, GlobalData.Instance.iRuby);
            Assert.Equal(2, BBCommon.ruby_paid_num);
            Assert.True(BBCommon.ToDateTime(GlobalData.Instance.sAdFreeExpireDateUTC) > DateTime.UtcNow.AddDays(1));
        }

        [Fact]
        public void ATransferCodeMovesThePlayerToANewDeviceOnce()
        {
            RegistOrLogin();
            string userId = BBCommon.user_id;
            EarnGold(300);
            string code = null;
            AppServerManager.instance.UserInheritanceGenerate(GlobalData.Instance.GetUserDataJson(), model => code = model.password);
            RunUntil(() => code != null);

            // another device: the code brings the player over under a new token
            string oldToken = BBCommon.access_token;
            bool moved = false;
            AppServerManager.instance.UserInheritance(userId, code, model => moved = true);
            RunUntil(() => moved);
            Assert.Equal(userId, BBCommon.user_id);
            Assert.NotEqual(oldToken, BBCommon.access_token);
            Assert.Equal(0, RegistOrLogin());
            Assert.Equal(300, BBCommon.gold_num);

            // the code is used up
            long? refusal = null;
            AppServerManager.instance.UserInheritance(userId, code, null, (resCode, message) => refusal = resCode);
            RunUntil(() => refusal.HasValue);
            Assert.Equal(902, refusal.Value);
        }
    }
}
