using UnityEngine;

/// <summary>
/// A behaviour whose per-frame work the ManagedUpdateDriver calls while it is enabled.
/// </summary>
public abstract class ManagedUpdateMonoBehaviour : MonoBehaviour, IManagedUpdate
{
	protected virtual void Awake()
	{
	}

	protected virtual void OnEnable()
	{
		ManagedUpdateDriver.Register(this);
	}

	protected virtual void OnDisable()
	{
		ManagedUpdateDriver.Unregister(this);
	}

	protected virtual void OnDestroy()
	{
	}

	public virtual bool ManagedUpdate()
	{
		return true;
	}

	public virtual void ManagedFixedUpdate()
	{
	}

	public virtual void ManagedLateUpdate()
	{
	}
}
