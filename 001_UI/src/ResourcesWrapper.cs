using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads assets from Resources; for a component type, the component on the prefab's root.
/// </summary>
public static class ResourcesWrapper
{
	public static T Load<T>(string path) where T : UnityEngine.Object
	{
		return Resources.Load<T>(path);
	}

	/// <summary> Loads as a coroutine step (yield return StartCoroutine(...)) and hands the asset to done. </summary>
	public static IEnumerator LoadAsync<T>(string path, Action<T> done) where T : UnityEngine.Object
	{
		done(Load<T>(path));
		yield break;
	}
}
