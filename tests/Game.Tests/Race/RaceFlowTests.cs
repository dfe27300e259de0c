using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Race
{
	/// <summary> The race from GameSceneMain's start: lanes, live standings, the goal and its ranking. </summary>
	public sealed class RaceFlowTests
	{
		[Fact]
		public void StandingsFollowPositionAndTheGoalRanksByFinishingTime()
		{
			using (RaceScene race = new RaceScene())
			{
				race.Start();
				NPCharacter[] npcs = race.Npcs;
				// Offline the car starts below the two NPC rows under the start marker; the third NPC below it.
				Assert.Equal(RaceScene.StartY - 3 * 3.5f, race.Player.transform.position.y, 3);
				Assert.Equal(new[] { RaceScene.StartY - 3.5f, RaceScene.StartY - 7f, RaceScene.StartY - 14f }, npcs.Select(n => n.transform.position.y));

				race.Go();
				PlayerLoopHost.RunFrames(120, 1 / 60f);
				Assert.Equal(race.Data.allCharacters.OrderBy(c => c.mgmProperty.Value).Select(c => c.mgmProperty.Value), race.Data.orderedCharacters.Select(c => c.mgmProperty.Value));
				Assert.Equal(new EntityCharacter[] { race.Player }, race.Data.orderedPlayers);
				Assert.True(race.Player.mgmProperty.Value > 0);

				// A car moved ahead leads from the next frame: the leader is last.
				npcs[2].transform.SetXPos(race.Player.transform.position.x + 150f);
				PlayerLoopHost.RunFrames(2, 1 / 60f);
				Assert.Same(npcs[2], race.Data.orderedCharacters.Last());

				// NPC1 finishes first, then the player, then NPC0, which ends furthest along: the ranking goes by time.
				float goal = race.Data.goalPositionX;
				npcs[1].transform.SetXPos(goal + 1f);
				PlayerLoopHost.RunFrames(30, 1 / 60f);
				race.Player.transform.SetXPos(goal + 1f);
				PlayerLoopHost.RunFrames(30, 1 / 60f);
				npcs[0].transform.SetXPos(goal + 300f);
				PlayerLoopHost.RunFrames(30, 1 / 60f);

				Assert.Equal(new[] { npcs[1].name, race.Player.name, npcs[0].name }, race.Data.rankingModels.Select(r => r.name));
				Assert.Equal(new[] { false, true, false }, race.Data.rankingModels.Select(r => r.isOwnPlayer));
				float[] times = race.Data.rankingModels.Select(r => r.goalTime).ToArray();
				Assert.True(times[0] < times[1] && times[1] < times[2]);
				Assert.Same(npcs[0], race.Data.orderedCharacters.Last());

				// A finisher drives on and stops 75 past the goal; another goal adds no row.
				PlayerLoopHost.RunFrames(600, 1 / 60f);
				Assert.True(race.Player.isLock);
				Assert.InRange(race.Player.mgmProperty.Value, goal + 75, goal + 80);
				race.Player.DoGoal();
				Assert.Equal(3, race.Data.rankingModels.Count);
			}
		}
	}
}
