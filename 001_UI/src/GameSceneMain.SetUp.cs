using UnityEngine;

/// <summary> The race scene's set-up comes with its main component and wakes before it. </summary>
[RequireComponent(typeof(GameSceneSetUp))]
public partial class GameSceneMain
{
}
