using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Race
{
	/// <summary> What the engine reports as the cars drive: their contacts, the ground its +z ray finds under them, an item's hit. </summary>
	public sealed class ContactTests
	{
		/// <summary> The first course (terrain 1010, its strata and map objects) with the player's car an automatic. </summary>
		static RaceScene FirstCourse(int npcCount)
		{
			RaceScene race = new RaceScene();
			GlobalData.Instance.CurrentSelectCourse = 0;
			GlobalData.Instance.iMachineType = (int)eMachineType.Mogu;
			race.Start(npcCount);
			race.Go();
			return race;
		}

		[Fact]
		public void ACoinTheCarDrivesThroughCountsOnceAndIsGone()
		{
			using (RaceScene race = FirstCourse(1))
			{
				race.Npcs[0].isLock = true;
				PCharacter player = race.Player;
				// The car's lane (23) passes over the course's first coin, at (100, 24), placed as the camera comes near.
				MO coin = null;
				Assert.True(PlayerLoopHost.RunUntil(() => (coin = Object.FindObjectsOfType<MO>().FirstOrDefault(m => m.transform.position.x == 100f)) != null, 20 * 60, 1 / 60f));
				Assert.True(PlayerLoopHost.RunUntil(() => player.transform.position.x > 105f, 20 * 60, 1 / 60f));

				// All three of the car's circles met it, but the first contact took it away.
				Assert.Equal(1, race.Data.coinProperty.Value);
				Assert.False(coin.gameObject.activeInHierarchy);
				Assert.Equal("0001", GameObject.Find("Play(Clone)/Label-getcoin").GetComponent<UILabel>().text);
				Assert.False(player.actorComponent.modelEventPhysics.IsColliding);
			}
		}

		[Fact]
		public void TheGroundUnderTheCarSetsItsTopSpeedAndMagmaBurnsItsHp()
		{
			using (RaceScene race = FirstCourse(0))
			{
				PCharacter player = race.Player;
				Actor actor = player.actorComponent;
				// The automatic's top speed 30 times its row's ratio for the stratum the car is in.
				foreach (var (x, y, ground, ratio) in new[] { (0f, 26.5f, eTerrain.nendo, 0.5f), (0f, 20f, eTerrain.tsuchi, 0.7f), (0f, 16.5f, eTerrain.suna, 0.9f), (520f, 16.5f, eTerrain.magma, 0.6f), (520f, 10f, eTerrain.none, 1f) })
				{
					if (x > player.transform.position.x)
						player.transform.SetXPos(x);
					player.transform.SetYPos(y);
					PlayerLoopHost.RunFrames(30, 1 / 60f);
					Assert.Equal(ground, player.nowTerrainProperty.Value);
					Assert.Equal(30f * ratio, actor.pureMeterPerSecondXchisouMultiplier, 3);

					if (ground == eTerrain.magma)
					{
						float hp = player.currentHPProperty.Value;
						PlayerLoopHost.RunFrames(10, 1 / 60f);
						Assert.True(hp - player.currentHPProperty.Value >= 10 * MySetting.MagmaDamage - 0.001f);
					}
				}
			}
		}

		[Fact]
		public void ACarHeldUpPastTheSurfaceLeavesTheGroundAndGravityBringsItBackOntoIt()
		{
			using (RaceScene race = new RaceScene())
			{
				race.Start(0);
				race.Go();
				PCharacter player = race.Player;
				Actor actor = player.actorComponent;
				// Up held until the car jumps out above the ground line (42), then let go.
				Assert.True(PlayerLoopHost.RunUntil(() => { player.UpKeyMotionOnUpdate(); return actor.isJumping; }, 20 * 60, 1 / 60f));
				float top = 0f;
				Assert.True(PlayerLoopHost.RunUntil(() => { top = Mathf.Max(top, player.transform.position.y); return actor.isOnGround; }, 3 * 60, 1 / 60f));

				// It flew above the surface and now rests on it, touching the ground line.
				Assert.True(top > 45f);
				Assert.Equal(42.25f, player.transform.position.y, 2);
			}
		}

		[Fact]
		public void ACarDrivenIntoAPipeComesOutAtTheRedPipeOfTheCoursesPairedMap()
		{
			using (RaceScene race = FirstCourse(0))
			{
				PCharacter player = race.Player;
				// Placed in its lane just before the course's first pipe, at (450, 30), the car drives into it.
				player.transform.SetXPos(430f);
				Assert.True(PlayerLoopHost.RunUntil(() => player.mapId != 0, 20 * 60, 1 / 60f));

				// It is on the paired map, at that map's red pipe nearest the pipe it took (the car is alone), not
				// at the start line.
				Assert.Equal(1, RaceScene.Get<int>(race.Main, "mapModelsIndex"));
				Assert.Equal(1, player.mapId);
				Assert.InRange(player.modelCenterTransform.position.x, 600f, 601f);
				Assert.Equal(30f, player.modelCenterTransform.position.y, 3);
			}
		}

		[Fact]
		public void ThePitPastItsDistanceOpensThePitScreenForTheCarThatReachesItAndItsLimitTimeCountsDown()
		{
			using (RaceScene race = FirstCourse(0))
			{
				PCharacter player = race.Player;
				// Past the first appearing distance (300) a pit hangs ahead of and above the car, which reaches it.
				player.transform.SetXPos(301f);
				EmergencyPit pit = null;
				Assert.True(PlayerLoopHost.RunUntil(() => (pit = Object.FindObjectOfType<EmergencyPit>()) != null, 60, 1 / 60f));
				pit.Collider2dEvent.SendMessage("OnTriggerEnter2D", player.actorComponent.modelEventPhysics.mycollider);
				PlayerLoopHost.StepFrame(1 / 60f);
				Assert.True(player.isLock);
				UILabel limitTime = GameObject.Find("UI Root/Pitin(Clone)/Label-LimitTime/Label-Time").GetComponent<UILabel>();
				Assert.Equal("00:00:05", limitTime.text);

				// One second off the five each second, down to none.
				PlayerLoopHost.RunFrames(2 * 60 + 1, 1 / 60f);
				Assert.Equal("00:00:03", limitTime.text);
				PlayerLoopHost.RunFrames(4 * 60, 1 / 60f);
				Assert.Equal("00:00:00", limitTime.text);
			}
		}

		[Fact]
		public void AMissileFromTheHudFliesToTheCarAheadHitsItAndHalvesItsSpeed()
		{
			using (RaceScene race = new RaceScene())
			{
				race.Start(1);
				race.Go();
				NPCharacter npc = race.Npcs[0];
				foreach (eItem item in new[] { eItem.Missile, eItem.Nitro, eItem.Net, eItem.Big })
					npc.RemoveItem(item);
				// The opening box's item gives way to a missile; the NPC drives 20 ahead.
				Assert.True(PlayerLoopHost.RunUntil(() => race.Data.itemList.Count == 1, 8 * 60, 1 / 60f));
				race.Data.RemoveItem(race.Data.itemList[0]);
				race.Data.AddItem((int)eItem.Missile);
				npc.transform.SetXPos(race.Player.transform.position.x + 20f);
				PlayerLoopHost.StepFrame(1 / 60f);

				RaceScene.Tap("UI Root/Play(Clone)/ItemMenu-Scroll/Grid/item-001");
				Assert.Empty(race.Data.itemList);
				// It flies until it hits something and goes back to the pool.
				Missile01 missile = Object.FindObjectOfType<Missile01>();
				float hp = 0f, speed = 0f;
				Assert.True(PlayerLoopHost.RunUntil(() =>
				{
					if (!missile.gameObject.activeInHierarchy)
						return true;
					hp = npc.currentHPProperty.Value;
					speed = npc.actorComponent.currentSpeed;
					return false;
				}, 3 * 60, 1 / 60f));

				Assert.True(speed > 0f);
				Assert.InRange(npc.actorComponent.currentSpeed, speed * 0.5f - 0.5f, speed * 0.5f + 0.5f);
				Assert.True(npc.currentHPProperty.Value <= hp - missile.attack * 100f / npc.defence);
			}
		}
	}
}
