using UnityEngine;

/// <summary>
/// One object of the type per scene, reached through Instance: the scene's own, or one made on first use.
/// </summary>
public abstract class SceneSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindOrCreate();
			}
			return instance;
		}
	}

	internal static T FindOrCreate()
	{
		T found = FindObjectOfType<T>();
		return found != null ? found : new GameObject(typeof(T).Name).AddComponent<T>();
	}

	protected virtual void OnDestroy()
	{
		if (ReferenceEquals(instance, this))
		{
			instance = null;
		}
	}
}
