using UnityEngine;

/// <summary> The race scene's set-up comes with its main component and wakes before it. </summary>
[RequireComponent(typeof(GameSceneSetUp))]
public partial class GameSceneMain
{
	/// <summary> The scene's hole drawing, which the set-up gives its hold times. </summary>
	internal DrawHoleManager DrawHoleManager { get { return drawHoleManager; } }
}
