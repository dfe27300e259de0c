using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Null-safe forms of common calls.
/// </summary>
public static class SafeExtention
{
	/// <summary>
	/// Unity's overloaded null test also counts a destroyed GameObject as null, so that call is
	/// skipped too.
	/// </summary>
	public static void SafeSetActive(this GameObject self, bool value)
	{
		if (self != null) { self.SetActive(value); }
	}

	public static void SafeClear<T>(this ICollection<T> self)
	{
		if (self != null) { self.Clear(); }
	}

	public static void SafeAdd<T>(this ICollection<T> self, T item)
	{
		if (self != null) { self.Add(item); }
	}
}
