using System;
using UnityEngine;

/// <summary>
/// Passes the contacts of the Collider2D beside it on: onCommonEnter on a trigger or a collision entering, and
/// whether any contact lasts.
/// </summary>
public class Collider2DEvent : MonoBehaviour
{
	public Action<Collider2D> onCommonEnter;

	Collider2D cacheCollider;
	int contactCount;

	public Collider2D mycollider
	{
		get
		{
			if (cacheCollider == null) { cacheCollider = GetComponent<Collider2D>(); }
			return cacheCollider;
		}
	}

	public bool IsColliding
	{
		get { return contactCount > 0; }
	}

	public bool IsTrigger
	{
		set { mycollider.isTrigger = value; }
	}

	public void ClearCallBackReference()
	{
		onCommonEnter = null;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		contactCount++;
		onCommonEnter.Call(other);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		contactCount = Mathf.Max(0, contactCount - 1);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		contactCount++;
		onCommonEnter.Call(collision.collider);
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		contactCount = Mathf.Max(0, contactCount - 1);
	}

	void OnDisable()
	{
		contactCount = 0;
	}
}
