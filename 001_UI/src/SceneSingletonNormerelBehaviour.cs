/// <summary>
/// One networked object of the type, reached through Instance: the scene's own, or one made on first use.
/// </summary>
public abstract class SceneSingletonNormerelBehaviour<T> : PelnoTia.MonoBehaviour where T : UnityEngine.MonoBehaviour
{
	protected static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = SceneSingletonMonoBehaviour<T>.FindOrCreate();
			}
			return instance;
		}
	}
}
