using System.Linq;
using PelnoTia;
using QuanovelServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Race
{
	/// <summary> The goal screen's payout: the coins picked up plus the prize for the place, from the solo or the online table. </summary>
	public sealed class WinningsTests
	{
		/// <summary> Presses the goal screen's OK, as NGUI does on a tap. </summary>
		static void PressOk()
		{
			GameObject.Find("Goal(Clone)/Button-Ok").SendMessage("OnClick");
		}

		[Fact]
		public void SoloRaceFromSecondPlacePaysCoinsAndTheSoloPrizeThenReturnsToMachineSelect()
		{
			using (RaceScene race = new RaceScene())
			{
				race.Start();
				race.Go();
				GlobalData.Instance.iGold = 1000;
				race.Data.coinProperty.Value = 7;
				race.Npcs[0].transform.SetXPos(race.Data.goalPositionX + 1f);
				PlayerLoopHost.RunFrames(10, 1 / 60f);
				race.Player.transform.SetXPos(race.Data.goalPositionX + 1f);
				PlayerLoopHost.RunFrames(10, 1 / 60f);

				PressOk();
				Assert.Equal(1000 + 7 + 200, GlobalData.Instance.iGold);
				// The winnings screen counts the gold up, then the game goes back.
				Assert.True(PlayerLoopHost.RunUntil(() => race.LoadedScene == 1, 600, 1 / 60f));
				// The race's data went with its scene: the next race starts from none.
				Assert.Equal(0, GameSceneData.Instance.coinProperty.Value);
				Assert.False(GameSceneData.Instance.isReadyToStart);
			}
		}

		[Fact]
		public void OnlineRaceWinPaysTheOnlinePrizeThenReturnsToRoomSelect()
		{
			using (InProcessServer server = InProcessServer.Start())
			using (RaceScene race = new RaceScene())
			{
				QuanovelNetworkSettings.CurrentServerSettings = new ServerSettings { ServerPort = (ushort)server.ResolverPort };
				bool? entered = null;
				NetworkService.Instance.Connect(ok => NetworkService.Instance.CreateRoom("room1", "", done => entered = done));
				Assert.True(PlayerLoopHost.RunUntil(() => entered.HasValue, 3000, 1 / 60f));
				Assert.True(entered.Value);
				GlobalData.Instance.isOfflineSinglePlayMode = false;

				race.Start();
				race.Go();
				Assert.False(race.Data.isOfflineSinglePlayMode);
				GlobalData.Instance.iGold = 1000;
				race.Player.transform.SetXPos(race.Data.goalPositionX + 1f);
				PlayerLoopHost.RunFrames(10, 1 / 60f);

				PressOk();
				Assert.Equal(1000 + 500, GlobalData.Instance.iGold);
				Assert.True(PlayerLoopHost.RunUntil(() => race.LoadedScene == 3, 600, 1 / 60f));
				NetworkService.Instance.Disconnect();
			}
		}
	}
}
