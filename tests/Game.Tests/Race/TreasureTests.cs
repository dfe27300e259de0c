using UnityEngine;
using Xunit;

namespace Game.Tests.Race
{
	/// <summary>
	/// The treasure lottery: a draw over the box's table (Json/TreasureSlot01.json for the red box: thunder 0.05,
	/// giant 0.15, dash 0.25, net 0.25, missile 0.3 once sorted by ratio).
	/// </summary>
	public sealed class TreasureTests
	{
		/// <summary> Seeds the engine's random numbers so that the next value drawn passes the test. </summary>
		static void NextRandomValue(System.Func<float, bool> wanted)
		{
			for (int seed = 0; ; seed++)
			{
				Random.InitState(seed);
				if (wanted(Random.value))
				{
					Random.InitState(seed);
					return;
				}
			}
		}

		/// <summary> The map objects' report of a car touching a treasure box. </summary>
		static void PickUp(RaceScene race, eMapObject box, EntityCharacter by)
		{
			MO treasure = new GameObject("treasure").AddComponent<MO>();
			treasure.mapObjectEnum = box;
			treasure.collider2dEvents = new Collider2DEvent[0];
			treasure.lastCollidedObject = by.actorComponent.modelEventPhysics.gameObject;
			race.MapObjects.onGetTreasure(treasure);
		}

		[Fact]
		public void ThePlayersSlotPaysAfterItRunsRollsPastAHeldThunderAndGivesTheRearmostTheThunderTable()
		{
			using (RaceScene race = new RaceScene())
			{
				race.Start();
				race.Go();
				foreach (EntityCharacter car in race.Data.allCharacters)
					car.actorComponent.isDebugStay = true;

				// The opening box pays one item once its slot has run.
				Assert.Empty(race.Data.itemList);
				Assert.True(PlayerLoopHost.RunUntil(() => race.Data.itemList.Count == 1, 8 * 60, 1 / 60f));
				race.Data.RemoveItem(race.Data.itemList[0]);

				// Holding a thunder, a draw that lands on thunder goes on to the next entry.
				race.Data.AddItem((int)eRaceItem.Thunder);
				NextRandomValue(v => v < 0.05f);
				PickUp(race, eMapObject.treasure_one, race.Player);
				Assert.Single(race.Data.itemList);
				Assert.True(PlayerLoopHost.RunUntil(() => race.Data.itemList.Count == 2, 8 * 60, 1 / 60f));
				Assert.Equal(new[] { 0, 5 }, race.Data.itemList);

				// With no thunder, rearmost, and the leader 200 or more ahead, the draw is over the thunder table
				// (TreasureSlot01_Thunder): 0.8 is a thunder there and a missile in the plain table.
				race.Data.RemoveItem(0);
				race.Data.RemoveItem(5);
				NPCharacter[] npcs = race.Npcs;
				npcs[0].transform.SetXPos(race.Player.transform.position.x + 250f);
				npcs[1].transform.SetXPos(race.Player.transform.position.x + 10f);
				npcs[2].transform.SetXPos(race.Player.transform.position.x + 20f);
				PlayerLoopHost.RunFrames(2, 1 / 60f);
				NextRandomValue(v => v > 0.75f && v < 0.85f);
				PickUp(race, eMapObject.treasure_one, race.Player);
				Assert.True(PlayerLoopHost.RunUntil(() => race.Data.itemList.Count == 1, 8 * 60, 1 / 60f));
				Assert.Equal((int)eRaceItem.Thunder, race.Data.itemList[0]);
			}
		}

		[Fact]
		public void AnNpcDrawsAtOnceWithoutTheSlot()
		{
			using (RaceScene race = new RaceScene())
			{
				race.Start(1);
				race.Go();
				NPCharacter npc = race.Npcs[0];
				npc.isLock = true;
				foreach (eItem item in new[] { eItem.Missile, eItem.Nitro, eItem.Net, eItem.Big })
					npc.RemoveItem(item);
				Assert.Equal(0, npc.HasItemNum());

				NextRandomValue(v => v > 0.5f && v < 0.6f);
				PickUp(race, eMapObject.treasure_one, npc);
				Assert.Equal(1, npc.HasItemNum());
				Assert.True(npc.HasItem((int)eItem.Net));
			}
		}
	}
}
