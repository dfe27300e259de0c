using UnityEngine;
using Xunit;

namespace Game.Tests.Race
{
	/// <summary> The tutorial race (scene 7) that a new player plays first. </summary>
	public sealed class TutorialTests
	{
		[Fact]
		public void TheTutorialGoesFromItsMessagesThroughTheMovesUpAndDownAndItsPicturesToLevelOneAndScene1()
		{
			using (RaceScene race = new RaceScene())
			{
				race.Load(7);
				// Messages 1 to 10, then the countdown.
				for (int i = 0; i < 10; i++)
					RaceScene.Tap("GameFlow/Panel/ButtonNext");
				race.Go();
				Assert.Equal(20f, race.Player.transform.position.y, 1);

				// Up above 35, as the held up button drives the car; the OK shows, then the finger points down.
				UI.UITutorialPartsController parts = RaceScene.Get<UI.UITutorialPartsController>(race.Main, "uiTutorialPartsCtrl");
				Assert.True(PlayerLoopHost.RunUntil(() => { race.Player.UpKeyMotionOnUpdate(); return parts.IsShowOK(); }, 20 * 60, 1 / 60f));
				Assert.True(race.Player.transform.position.y > 35f);
				Assert.True(PlayerLoopHost.RunUntil(() => !parts.IsShowOK(), 3 * 60, 1 / 60f));
				Assert.True(PlayerLoopHost.RunUntil(() => { race.Player.DownKeyMotionOnUpate(); return parts.IsShowOK(); }, 20 * 60, 1 / 60f));
				Assert.True(race.Player.transform.position.y < 15f);

				// Messages 11 to 13, then the pictures, page by page to the end.
				GameObject flow = RaceScene.Get<GameObject>(race.Main, "GameFlow");
				Assert.True(PlayerLoopHost.RunUntil(() => flow.activeSelf, 3 * 60, 1 / 60f));
				for (int i = 0; i < 3; i++)
					RaceScene.Tap("GameFlow/Panel/ButtonNext");
				Assert.False(flow.activeSelf);
				for (int i = 0; i < 10; i++)
					RaceScene.Tap("Tutorial/ButtonNext");

				Assert.True(PlayerLoopHost.RunUntil(() => race.LoadedScene == 1, 60, 1 / 60f));
				Assert.Equal(1000, GlobalData.Instance.iGameLevel);
				Assert.False(SaveDataManager.Instance.IsFirstPlay());
			}
		}
	}
}
