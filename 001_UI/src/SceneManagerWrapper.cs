using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes by build index.
/// </summary>
public static class SceneManagerWrapper
{
	/// <summary> The build indexes (SceneIndex names the same numbers). </summary>
	public enum SCENE
	{
		TITLE = 0,
		MachineSelect = 1,
		RoomSelect = 3,
	}

	public static void LoadScene(int buildIndex)
	{
		SceneManager.LoadScene(buildIndex);
	}

	public static void LoadScene(SCENE scene)
	{
		LoadScene((int)scene);
	}
}
