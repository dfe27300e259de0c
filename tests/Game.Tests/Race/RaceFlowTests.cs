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

		/// <summary> The control points of the course's top terrain layer after a 20 s drive; its chunks in view carry its tag and layer, those far behind are back in the pool. </summary>
		static Vector3[] DriveAndReadTerrain()
		{
			Terrain2D top;
			RaceScene race = new RaceScene();
			race.Start(0);
			race.Go();
			PlayerLoopHost.RunFrames(20 * 60, 1 / 60f);
			top = RaceScene.Get<TerrainManagerSwitcher>(race.Main, "terrainManagerSwitcher").currentManager.top;
			Vector3[] points = top.ControlPoints.ToArray();
			int chunks = top.transform.childCount - 1;
			Assert.InRange(chunks, 1, (points.Length - 1) / 3 - 1);
			Transform mesh = top.transform.GetChild(top.transform.childCount - 1).Find("Mesh");
			Assert.Equal("Tsuchi", mesh.tag);
			Assert.Equal(10, mesh.gameObject.layer);
			Assert.NotEmpty(mesh.GetComponent<MeshCollider>().sharedMesh.triangles);
			race.Dispose();
			return points;
		}

		[Fact]
		public void TheCourseTerrainStreamsAheadOfTheCameraAndComesOutTheSameOnEveryRun()
		{
			Vector3[] first = DriveAndReadTerrain();
			Vector3[] second = DriveAndReadTerrain();
			Assert.True(first.Length > 10 && first.Length % 3 == 1);
			for (int i = 1; i < first.Length; i++)
				Assert.True(first[i].x > first[i - 1].x);
			Assert.Equal(first.Take(Mathf.Min(first.Length, second.Length)), second.Take(Mathf.Min(first.Length, second.Length)));
		}
	}
}
