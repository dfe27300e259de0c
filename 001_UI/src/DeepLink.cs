using System;
using UnityEngine;

/// <summary>
/// The parameters of the link the app was opened through (Application.absoluteURL), such as y10, the
/// pre-registration id: the values of the link's query.
/// </summary>
public static class DeepLink
{
	/// <summary> Whether the app was opened through a link with parameters. </summary>
	public static bool GetData()
	{
		return Application.absoluteURL.IndexOf('?') >= 0;
	}

	/// <summary> The link's value for the key, or null. </summary>
	public static string GetValue(string key)
	{
		string url = Application.absoluteURL;
		string query = url.Substring(url.IndexOf('?') + 1);
		foreach (string pair in query.Split('&'))
		{
			string[] parts = pair.Split(new[] { '=' }, 2);
			if (Uri.UnescapeDataString(parts[0]) == key)
			{
				return parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
			}
		}
		return null;
	}
}
