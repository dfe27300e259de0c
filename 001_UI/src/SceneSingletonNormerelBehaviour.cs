using UnityEngine;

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
				instance = FindObjectOfType<T>();
			}
			if (instance == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}

	protected virtual void OnDestroy()
	{
		if (ReferenceEquals(instance, this))
		{
			instance = null;
		}
	}
}
