using System;
using System.Collections;
using UniRx;
using UnityEngine;

/// <summary>
/// Reads the game's JSON data files from Resources ("Json/X.json" is the text asset Json/X) into their classes.
/// A file that is not there gives the type's default.
/// </summary>
public static class JsonUtilityWrapper
{
	public static T LoadFromJson<T>(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(ResourcePath(path));
		if (asset == null)
		{
			return default(T);
		}
		return JsonUtility.FromJson<T>(asset.text);
	}

	/// <summary> Loads as a coroutine step (yield return StartCoroutine(...)) and hands the data to done. </summary>
	public static IEnumerator LoadFromJsonAsync<T>(string path, Action<T> done)
	{
		done(LoadFromJson<T>(path));
		yield break;
	}

	/// <summary> The data as one item, or an error when the file is not there. </summary>
	public static UniRx.IObservable<T> LoadFromJsonAsyncObservable<T>(string path)
	{
		var subject = new ReplaySubject<T>();
		T data = LoadFromJson<T>(path);
		if (data == null)
		{
			subject.OnError(new System.IO.FileNotFoundException("no data at Resources/" + path, path));
		}
		else
		{
			subject.OnNext(data);
			subject.OnCompleted();
		}
		return subject;
	}

	static string ResourcePath(string path)
	{
		return path.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - ".json".Length) : path;
	}
}
