using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests.Race
{
	/// <summary> Damage and HP on the player's car as the race wires its contacts. </summary>
	public sealed class DamageTests
	{
		[Fact]
		public void ContactDamageFollowsAttackAndDefenceThunderHalvesHpAndDoublesDamageAndAnEmptyCarIsRefilledInThePit()
		{
			using (RaceScene race = new RaceScene())
			{
				race.Start();
				race.Go();
				PCharacter player = race.Player;
				NPCharacter npc = race.Npcs[0];
				// The NPCs hold still and use no items of their own.
				foreach (NPCharacter other in race.Npcs)
					other.isLock = true;
				Collider2D npcBody = npc.actorComponent.modelEventPhysics.mycollider;
				float perTouch = npc.attack * Time.deltaTime * 100f / player.defence;

				float hp = player.currentHPProperty.Value;
				RaceScene.Touch(player, npcBody);
				Assert.Equal(hp - perTouch, player.currentHPProperty.Value, 4);

				// A locked car's HP does not change.
				player.isLock = true;
				hp = player.currentHPProperty.Value;
				RaceScene.Touch(player, npcBody);
				Assert.Equal(hp, player.currentHPProperty.Value);
				player.isLock = false;

				// Thunder from the NPC strikes the others: HP halves at once and damage doubles until it ends with full HP.
				npc.Thunder();
				Assert.True(player.isThundered);
				Assert.False(npc.isThundered);
				Assert.Equal(hp * 0.5f, player.currentHPProperty.Value, 4);
				hp = player.currentHPProperty.Value;
				RaceScene.Touch(player, npcBody);
				Assert.Equal(hp - 2 * perTouch, player.currentHPProperty.Value, 4);
				Assert.True(PlayerLoopHost.RunUntil(() => !player.isThundered, 10 * 60, 1 / 60f));
				Assert.Equal(player.maxHPProperty.Value, player.currentHPProperty.Value);

				// Crushed by a car: no HP left, the car stops in place until the pit has refilled it.
				GameObject fallen = new GameObject("Car");
				fallen.tag = "Car";
				RaceScene.Touch(player, fallen.AddComponent<CircleCollider2D>());
				Assert.Equal(0f, player.currentHPProperty.Value);
				Assert.True(player.isStayProperty.Value);
				PlayerLoopHost.RunFrames(10, 1 / 60f);
				Assert.Equal(Actor.MovingMotion.Stay, player.actorComponent.currentMovingMotion);
				Assert.Equal(0f, player.rigidbody2d.velocity.x);
				PlayerLoopHost.RunFrames(60, 1 / 60f);
				Assert.Equal(player.maxHPProperty.Value, player.currentHPProperty.Value);
				Assert.False(player.isStayProperty.Value);
				PlayerLoopHost.RunFrames(60, 1 / 60f);
				Assert.True(player.rigidbody2d.velocity.x > 0f);
			}
		}

		[Fact]
		public void AThunderedCarDiggingThroughTheGroundKeepsTheRaceGoing()
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			using (RaceScene race = new RaceScene())
			{
				// Stage 1 and its strata; the car drives in the clay under the surface.
				GlobalData.Instance.CurrentSelectCourse = 0;
				race.Start(1);
				race.Go();
				PCharacter player = race.Player;
				player.transform.SetYPos(26.5f);
				race.Npcs[0].Thunder();
				Assert.True(player.isThundered);
				float hp = player.currentHPProperty.Value;
				float clock = race.Data.gameTimeProperty.Value;
				try
				{
					// Each dig sound raises the pitch of the effect the sound manager plays.
					Console.SetOut(log);
					PlayerLoopHost.RunFrames(180, 1 / 60f);
				}
				finally
				{
					Console.SetOut(console);
				}
				Assert.True(player.isThundered);
				Assert.Equal(eTerrain.nendo, player.nowTerrainProperty.Value);
				Assert.DoesNotContain("Exception", log.ToString());
				Assert.Equal(clock + 3f, race.Data.gameTimeProperty.Value, 1);
				Assert.True(player.currentHPProperty.Value < hp);
			}
		}
	}
}
