/*
 * Pairs an editable component with a plain struct for four distance and speed-boost settings.
 * SetModel and the struct constructor copy these settings field by field in each direction.
 */
using System;
using UnityEngine;

[Serializable]
public class EditablePlayerDistanceModel : EditableEntityModel {
    [Header("トップとの距離差（開始）")]
	public float startDistance;
	[Header("トップとの距離差（解除）")]
	public float endDistance;
    [Header("最大速度UP率（1.5で1.5倍）")]
	public float upRatio;
    [Header("効果発動wait値（1.5で1.5秒）")]
	public float waitTime;
    public override void SetModel(object clone) {
        // This is an unboxing cast: anything other than a PlayerDistanceModel throws
        // InvalidCastException, and null throws NullReferenceException.
        var model = (PlayerDistanceModel)clone;
        this.startDistance = model.startDistance;
        this.endDistance = model.endDistance;
        this.upRatio = model.upRatio;
        this.waitTime = model.waitTime;
    }
}
[Serializable]
public struct PlayerDistanceModel
{
    public float startDistance;
    public float endDistance;
    public float upRatio;
    public float waitTime;
    public PlayerDistanceModel(EditablePlayerDistanceModel clone) {
        this.startDistance = clone.startDistance;
        this.endDistance = clone.endDistance;
        this.upRatio = clone.upRatio;
        this.waitTime = clone.waitTime;
    }
}
