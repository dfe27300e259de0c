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
	}
}
