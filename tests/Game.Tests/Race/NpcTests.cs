using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Race
{
	/// <summary> The NPCs' decisions as the regulator surveys them and their state machine acts. </summary>
	public sealed class NpcTests
	{
		[Fact]
		public void AnNpcFarAheadOfTheLonePlayerStopsAndWaitsThenRacesOnWhenTheHostCatchesUp()
		{
			using (RaceScene race = new RaceScene())
			{
				// The debug menu's switch that keeps the NPCs from waiting is off.
				GlobalData.Instance.bDebugNPCNoStopWait = false;
				race.Start(1);
				race.Go();
				NPCharacter npc = race.Npcs[0];
				race.Player.isLock = true;
				PlayerLoopHost.RunFrames(20 * 60, 1 / 60f);

				// The camera stays with the held player at the start; the NPC stopped a little over 75 ahead of it.
				float camera = race.Regulator.CamerasParent.transform.position.x;
				Assert.InRange(npc.transform.position.x - camera, 75f, 100f);
				Assert.Equal(Actor.MovingMotion.Stay, npc.actorComponent.currentMovingMotion);
				Assert.Equal(0f, npc.rigidbody2d.velocity.x);

				race.Player.isLock = false;
				Assert.True(PlayerLoopHost.RunUntil(() => npc.rigidbody2d.velocity.x > 0f, 20 * 60, 1 / 60f));
				Assert.InRange(npc.transform.position.x - race.Regulator.CamerasParent.transform.position.x, 0f, 76f);
			}
		}

		/// <summary>
		/// On the course's stratum grid (json/TerrainStratumData1010), a seam at y 15-18 runs sand up to x 500 and
		/// magma from there to the end; below it there is nothing. With the NPCs steering by the strata alone, an
		/// NPC under the sand climbs into it, and one under the magma keeps below it.
		/// </summary>
		[Fact]
		public void TheStrataGridSteersAnNpcIntoTheSandAndNotIntoTheMagma()
		{
			using (RaceScene race = new RaceScene())
			{
				GlobalData.Instance.CurrentSelectCourse = 0;
				GlobalData.Instance.bDebugNPCAvoidStratumOnly = true;
				GlobalData.Instance.bDebugNPCNoBehindRankDash = true;
				race.Start(1);
				race.Go();
				NPCharacter npc = race.Npcs[0];
				race.Player.isLock = true;
				PlayerLoopHost.RunFrames(10 * 60, 1 / 60f);

				npc.transform.position = new Vector3(600f, 13.5f, 0f);
				float highest = 0f;
				for (int frame = 0; frame < 3 * 60; frame++)
				{
					PlayerLoopHost.StepFrame(1 / 60f);
					highest = Mathf.Max(highest, npc.transform.position.y);
				}
				Assert.True(highest < 15f, "went up to " + highest);

				npc.transform.position = new Vector3(300f, 13.5f, 0f);
				Assert.True(PlayerLoopHost.RunUntil(() => npc.transform.position.y > 15f, 60, 1 / 60f));
				PlayerLoopHost.RunFrames(60, 1 / 60f);
				Assert.InRange(npc.transform.position.y, 15f, 18f);
			}
		}

		/// <summary>
		/// On a device whose locale writes a decimal comma, the traps the NPCs steer around are read from the course's
		/// map data (dot decimals) where they stand, and the HUD shows the car's speed in tenths as elsewhere.
		/// </summary>
		[Fact]
		public void UnderADecimalCommaLocaleTheTrapsAndTheHudSpeedReadAsElsewhere()
		{
			CultureInfo previous = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (RaceScene race = new RaceScene())
				{
					race.Start(1);
					race.Go();
					// The course's first pipe, at (450, 30), is the first trap.
					float[] trap = RaceScene.Get<List<float[]>>(race.Regulator, "AvoidTraps")[0];
					Assert.Equal(new[] { 450f, 30f }, trap);

					PlayerLoopHost.RunFrames(5 * 60, 1 / 60f);
					float speed = race.Player.currentSpeedProperty.Value;
					string shown = GameObject.Find("Play(Clone)/Label-int").GetComponent<UILabel>().text;
					Assert.True(speed > 1f);
					Assert.InRange(int.Parse(shown) / 10f, speed * 0.9f, speed * 1.1f);
				}
			}
			finally
			{
				CultureInfo.CurrentCulture = previous;
			}
		}
	}
}
