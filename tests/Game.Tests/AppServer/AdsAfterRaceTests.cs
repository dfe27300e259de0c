using System;
using AppServer;
using AppServerStandIn;
using Game.Tests.Race;
using UnityEngine;
using Xunit;

namespace Game.Tests.AppServer
{
    /// <summary>
    /// After a race, past level 4000 and with no ad-free date, the goal screen offers an ad (Unity Ads, or maio for
    /// Japanese): a finished one pays the full prize, a declined one half; the payout reaches the app server.
    /// </summary>
    public sealed class AdsAfterRaceTests : IDisposable
    {
        const int Coins = 7;
        // second place, solo (the race's solo table)
        const int Prize = 200;

        readonly string m_previousUrl = Config.urlBase;
        readonly StandInAppServer m_server = new StandInAppServer();

        public AdsAfterRaceTests()
        {
            m_server.Start();
            Config.urlBase = m_server.BaseUrl;
        }

        public void Dispose()
        {
            m_server.Stop();
            Config.urlBase = m_previousUrl;
        }

        /// <summary>Races to second place with an ad ready in the language's network, answers the ad offer, and
        /// hands back the gold gained here once the payout was made.</summary>
        int RaceAndAnswerTheAd(SystemLanguage language, bool watch)
        {
            using (RaceScene race = new RaceScene())
            {
                bool? loggedIn = null;
                AppServerManager manager = AppServerManager.instance;
                manager.Reset();
                manager.StartCoroutine(manager.UserRegistOrLogin(result => loggedIn = result == 0));
                Assert.True(PlayerLoopHost.RunUntil(() => loggedIn.HasValue, 3000));
                Assert.True(loggedIn.Value);

                GlobalData data = GlobalData.Instance;
                data.iGameLevel = 5000;
                data.iLanguage = (int)language;

                race.Start();
                race.Go();
                GameObject offer = RaceScene.Get<GameObject>(race.Main, "PopSelectWindow");
                race.Data.coinProperty.Value = Coins;
                race.Npcs[0].transform.SetXPos(race.Data.goalPositionX + 1f);
                PlayerLoopHost.RunFrames(10, 1 / 60f);
                race.Player.transform.SetXPos(race.Data.goalPositionX + 1f);
                PlayerLoopHost.RunFrames(10, 1 / 60f);
                GameObject.Find("Goal(Clone)/Button-Ok").SendMessage("OnClick");
                Assert.True(offer.activeSelf);
                Assert.Equal(0, data.iGold);

                GameObject.Find("PopSelectWindow/PanelSelect2/" + (watch ? "ButtonYes" : "ButtonNo")).SendMessage("OnClick");
                Assert.True(PlayerLoopHost.RunUntil(() => race.LoadedScene == 1, 600));
                BBCommon.gold_num = -1;
                manager.UserMoneyGet();
                Assert.True(PlayerLoopHost.RunUntil(() => BBCommon.gold_num == data.iGold, 600));
                return data.iGold;
            }
        }

        [Fact]
        public void AFinishedAdPaysTheFullPrizeAndADeclinedOneHalf()
        {
            Assert.Equal(Coins + Prize, RaceAndAnswerTheAd(SystemLanguage.English, true));
            Assert.Equal(Coins + Prize, RaceAndAnswerTheAd(SystemLanguage.Japanese, true));
            Assert.Equal(Coins + Prize / 2, RaceAndAnswerTheAd(SystemLanguage.English, false));
        }
    }
}
