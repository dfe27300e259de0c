using UnityEngine;
using Xunit;

namespace Game.Tests.Race
{
	/// <summary> The player's speed from the machine's gear tables and the terrain under it, as GameSceneMain probes it. </summary>
	public sealed class SpeedTests
	{
		/// <summary> The terrain the race's +z ray finds first: a mesh of that tag in front of the course's. </summary>
		static void GroundOf(string terrainTag)
		{
			GameObject layer = new GameObject(terrainTag);
			layer.tag = terrainTag;
			layer.transform.position = new Vector3(0f, 0f, -10f);
			layer.AddComponent<MeshCollider>().sharedMesh = new Mesh
			{
				vertices = new[] { new Vector3(-1e4f, -1e4f), new Vector3(-1e4f, 1e4f), new Vector3(1e4f, 1e4f), new Vector3(1e4f, -1e4f) },
				triangles = new[] { 0, 1, 2, 0, 2, 3 },
			};
		}

		static RaceScene Race(eMachineType machine)
		{
			RaceScene race = new RaceScene();
			GlobalData.Instance.iMachineType = (int)machine;
			race.Start();
			race.Go();
			foreach (NPCharacter npc in race.Npcs)
				npc.isLock = true;
			return race;
		}

		static void Drive(float seconds)
		{
			PlayerLoopHost.RunFrames((int)(seconds * 60), 1 / 60f);
		}

		[Fact]
		public void AutomaticCarTakesTopSpeedAndAccelerationFromItsGearRowAndTheTerrain()
		{
			using (RaceScene race = Race(eMachineType.Mogu))
			{
				Actor actor = race.Player.actorComponent;
				GroundOf("Tsuchi");
				Drive(8f);
				// Top speed 30 × the automatic's tsuchi ratio 0.7; acceleration 12 × the speed penalty of ratio 0.7 ×
				// the tsuchi penalty, both from row 0 (the gear number).
				Assert.Equal(eTerrain.tsuchi, race.Player.nowTerrainProperty.Value);
				Assert.Equal(21f, actor.pureMeterPerSecondXchisouMultiplier, 3);
				Assert.Equal(12f * 0.58f * 0.8f, actor.accelerationAfterPenalty, 3);
				Assert.Equal(21f, race.Player.rigidbody2d.velocity.x, 2);

				// Ground already dug counts as none (a hole all along the holes' band, the hole camera's offset); a held
				// brake stops the car.
				GameObject dug = new GameObject("Dug");
				dug.transform.position = new Vector3(0f, Object.FindObjectOfType<CameraManager>().holeCamOffsetPositiony, 0f);
				dug.AddComponent<BoxCollider2D>().size = new Vector2(1e5f, 100f);
				Drive(8f);
				Assert.Equal(30f, race.Player.rigidbody2d.velocity.x, 2);
				race.Player.LeftKeyClickedAuto(true);
				Drive(2f);
				Assert.Equal(0f, race.Player.rigidbody2d.velocity.x, 2);
				race.Player.LeftKeyClickedAuto(false);
				Drive(1f);
				Assert.True(race.Player.rigidbody2d.velocity.x > 0f);
			}
		}

		[Fact]
		public void ManualGearboxShiftsWithinItsGearsAndEachGearHasItsRowForTheTerrain()
		{
			using (RaceScene race = Race(eMachineType.TwinDrillStar))
			{
				PCharacter player = race.Player;
				GroundOf("Nendo");
				Assert.Equal(eGearType.gear_5, player.gearTypeProperty.Value);
				Assert.Equal(1, player.nowGearProperty.Value);
				player.LeftKeyClicked();
				Assert.Equal(1, player.nowGearProperty.Value);
				Drive(8f);
				// Top speed 34 × the first gear's nendo ratio 0.8.
				Assert.Equal(34f * 0.8f, player.rigidbody2d.velocity.x, 2);

				player.RightKeyClicked();
				player.RightKeyClicked();
				Assert.Equal(3, player.nowGearProperty.Value);
				Drive(8f);
				Assert.Equal(34f * 0.5f, player.rigidbody2d.velocity.x, 2);
				for (int i = 0; i < 4; i++)
					player.RightKeyClicked();
				Assert.Equal(5, player.nowGearProperty.Value);
			}
		}
	}
}
