/*
 * Relays collider entries from its first child to onHit and raises onReset once each time it is
 * disabled, then clears it. On destroy it unhooks the child collider and disposes any stored
 * subscription.
 */
using System;
using UnityEngine;

/// <summary>
/// 魚雷攻撃の前に水面に投げる網
/// </summary>
public class Net : MonoBehaviour
{
	[HideInInspector]
 	public Action<Collider2D> onHit;
	[HideInInspector]
	public Action onReset;
	[HideInInspector]
	public EntityCharacter srcEntityCharacter;
	[HideInInspector]
	public IDisposable disposable;

	[SerializeField]
	Sprite sprite_default;
	[SerializeField]
	Sprite sprite_hokaku;
	SpriteRenderer spriteRenderer;

	void Awake()
	{
		spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();

		transform.GetChild(0).GetComponent<Collider2DEvent>().onCommonEnter = collider2d =>
		{
			onHit.Call(collider2d);
		};
	}

	void OnDisable()
	{
		onReset.Call();
		onReset = null;
	}

	void OnDestroy()
	{
		transform.GetChild(0).GetComponent<Collider2DEvent>().onCommonEnter = null;

		disposable.SafeDispose();
		onHit = null;
	}

    /// <summary>
    /// Write-only: 0 shows sprite_default, and any other value shows sprite_hokaku.
    /// </summary>
    public int mode{ set
        {
            spriteRenderer.sprite = (value == 0 ? sprite_default : sprite_hokaku);
            
        }
    }
}
