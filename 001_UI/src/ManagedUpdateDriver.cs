using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the managed-update driver calls on a behaviour.
/// </summary>
public interface IManagedUpdate
{
	bool ManagedUpdate();
	void ManagedFixedUpdate();
	void ManagedLateUpdate();
}

/// <summary>
/// Calls the managed updates of every enabled managed behaviour, in the order they were enabled: ManagedUpdate
/// once a frame, ManagedFixedUpdate once a physics step, ManagedLateUpdate after all updates. The behaviours
/// register in OnEnable and leave in OnDisable; the driver object is made on the first registration and kept
/// across scene loads. The result of ManagedUpdate only serves the subclasses' own chains.
/// </summary>
public sealed class ManagedUpdateDriver : MonoBehaviour
{
	static ManagedUpdateDriver instance;
	static readonly List<IManagedUpdate> items = new List<IManagedUpdate>();

	public static void Register(IManagedUpdate item)
	{
		if (instance == null)
		{
			instance = new GameObject(typeof(ManagedUpdateDriver).Name).AddComponent<ManagedUpdateDriver>();
			DontDestroyOnLoad(instance.gameObject);
		}
		if (!items.Contains(item))
		{
			items.Add(item);
		}
	}

	public static void Unregister(IManagedUpdate item)
	{
		items.Remove(item);
	}

	void Update()
	{
		foreach (var item in Snapshot())
		{
			if (items.Contains(item)) { item.ManagedUpdate(); }
		}
	}

	void FixedUpdate()
	{
		foreach (var item in Snapshot())
		{
			if (items.Contains(item)) { item.ManagedFixedUpdate(); }
		}
	}

	void LateUpdate()
	{
		foreach (var item in Snapshot())
		{
			if (items.Contains(item)) { item.ManagedLateUpdate(); }
		}
	}

	// A behaviour may enable or disable others from its update; those left are skipped, those added wait a frame.
	static IManagedUpdate[] Snapshot()
	{
		return items.ToArray();
	}
}
