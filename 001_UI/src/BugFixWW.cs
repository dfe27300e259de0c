/*
 * Each late update moves the object 3 units further along negative local z, so the shift adds up
 * frame by frame.
 */
using UnityEngine;

/// <summary>
/// WWのパーティクルが背景の後ろに回るバグを修正
/// Assets/Prefab/Particle/WW_DieEff.prefab専用
/// 本来は共通Scriptを用いて回避するべき案件
/// </summary>
public class BugFixWW : ManagedUpdateMonoBehaviour
{
	public override void ManagedLateUpdate()
	{
		transform.SetLocalZPos(transform.localPosition.z - 3.0f);
	}
}
