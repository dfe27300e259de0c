using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's small extension methods: null-safe callback calls and disposal, an eager Do, string helpers and
/// the transform and GameObject shortcuts.
/// </summary>
public static partial class MiscExtention
{
	public static void Call(this Action self)
	{
		if (self != null) { self(); }
	}

	public static void Call<T>(this Action<T> self, T arg)
	{
		if (self != null) { self(arg); }
	}

	public static void Call<T1, T2>(this Action<T1, T2> self, T1 arg1, T2 arg2)
	{
		if (self != null) { self(arg1, arg2); }
	}

	public static void Call<T1, T2, T3>(this Action<T1, T2, T3> self, T1 arg1, T2 arg2, T3 arg3)
	{
		if (self != null) { self(arg1, arg2, arg3); }
	}

	public static void SafeDispose(this IDisposable self)
	{
		if (self != null) { self.Dispose(); }
	}

	/// <summary> Runs the action on every element now and returns the source. </summary>
	public static IEnumerable<T> Do<T>(this IEnumerable<T> self, Action<T> action)
	{
		foreach (T item in self)
		{
			action(item);
		}
		return self;
	}

	public static string Fmt(this string self, params object[] args)
	{
		return string.Format(self, args);
	}

	public static bool IsNullOrEmpty(this string self)
	{
		return string.IsNullOrEmpty(self);
	}

	/// <summary> Back to the parent's origin: local position zero, no rotation, scale one. </summary>
	public static void Reset(this Transform self)
	{
		self.localPosition = Vector3.zero;
		self.localRotation = Quaternion.identity;
		self.localScale = Vector3.one;
	}

	public static void SetXPos(this Transform self, float x)
	{
		var p = self.position; p.x = x; self.position = p;
	}

	public static void SetYPos(this Transform self, float y)
	{
		var p = self.position; p.y = y; self.position = p;
	}

	public static void SetZPos(this Transform self, float z)
	{
		var p = self.position; p.z = z; self.position = p;
	}

	public static void SetLocalXPos(this Transform self, float x)
	{
		var p = self.localPosition; p.x = x; self.localPosition = p;
	}

	public static void SetLocalYPos(this Transform self, float y)
	{
		var p = self.localPosition; p.y = y; self.localPosition = p;
	}

	public static void SetLocalZPos(this Transform self, float z)
	{
		var p = self.localPosition; p.z = z; self.localPosition = p;
	}

	public static void SetEulerZ(this Transform self, float z)
	{
		var e = self.localEulerAngles; e.z = z; self.localEulerAngles = e;
	}

	/// <summary> Keeps the object on the target's position, at depth z, without re-parenting it. </summary>
	public static void ConstraintParent(this Transform self, Transform target, float z)
	{
		var constraint = self.SafeGetOrAddComponent<PositionConstraint>();
		constraint.target = target;
		constraint.z = z;
		constraint.LateUpdate();
	}

	public static T SafeGetOrAddComponent<T>(this GameObject self) where T : Component
	{
		T component = self.GetComponent<T>();
		return component != null ? component : self.AddComponent<T>();
	}

	public static T SafeGetOrAddComponent<T>(this Component self) where T : Component
	{
		return self.gameObject.SafeGetOrAddComponent<T>();
	}

	/// <summary> Depth-first search of the children (not the object itself) by name; null when absent. </summary>
	public static GameObject FindGameObjectInChildren(this GameObject self, string name, bool includeInactive = true)
	{
		foreach (Transform child in self.transform)
		{
			if (!includeInactive && !child.gameObject.activeSelf) { continue; }
			if (child.name == name) { return child.gameObject; }
			GameObject found = child.gameObject.FindGameObjectInChildren(name, includeInactive);
			if (found != null) { return found; }
		}
		return null;
	}

	/// <summary> Follows the target set by ConstraintParent. </summary>
	public sealed class PositionConstraint : MonoBehaviour
	{
		public Transform target;
		public float z;

		public void LateUpdate()
		{
			if (target != null) { transform.position = new Vector3(target.position.x, target.position.y, z); }
		}
	}
}
