/*
 * Each late update resets world rotation to identity, which overrides any rotation inherited from
 * the parent.
 */
using UnityEngine;

/// <summary>
/// 回転無効化
/// パーティクルが常にローカル位置を向くようにしてパーティクルバグを回避
/// </summary>
public class NoRotation : ManagedUpdateMonoBehaviour
{
	public override void ManagedLateUpdate()
	{
		transform.rotation = Quaternion.identity;
	}
}
