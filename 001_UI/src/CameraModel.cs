/*
 * Holds the camera tuning values in two forms: EditableCameraModel, a component whose public
 * fields can be edited, and CameraModel, a struct that keeps the same twelve values in short-named
 * serialized fields behind read-only properties. The CameraModel constructor copies the component
 * into a struct, and SetModel copies a struct back into the component, so the values round-trip
 * one field at a time. A new setting has to be added to both types, to both copy routines and as a
 * property.
 */
using System;
using UnityEngine;


[Serializable]
public class EditableCameraModel : EditableEntityModel {
    public float defaultOrthgraphicSize;
	public float cameraZoomStartSpeedRatio;
	public float maxZoomOutMultiplierForSpeed;
    public float maxZoomOutMultiplierForMissile;
    public float missileZoomDuration;
	public float maxZoomOutMultiplierForJump;
    public float horizontalMeterOffsetX;
	public float heightWhenMaxZoomOutForJumpIsApplied;
	public float cameraZoomSpeed;
	public float cameraMoveSpeed;
    public float minPositionY;
    public float maxPositionY;

    /// <summary>
    /// The argument must be a boxed CameraModel, and the cast unboxes it. Any other type throws
    /// InvalidCastException, and null throws NullReferenceException. After the copy, the component
    /// holds its own copy of every value.
    /// </summary>
    public override void SetModel(object clone) {
        CameraModel model = (CameraModel)clone;
        this.defaultOrthgraphicSize = model.defaultOrthgraphicSize;
        this.cameraZoomStartSpeedRatio = model.cameraZoomStartSpeedRatio;
	    this.maxZoomOutMultiplierForSpeed = model.maxZoomOutMultiplierForSpeed;
        this.maxZoomOutMultiplierForMissile = model.maxZoomOutMultiplierForMissile;
        this.missileZoomDuration = model.missileZoomDuration;
	    this.maxZoomOutMultiplierForJump = model.maxZoomOutMultiplierForJump;
        this.horizontalMeterOffsetX = model.horizontalMeterOffsetX;
	    this.heightWhenMaxZoomOutForJumpIsApplied = model.heightWhenMaxZoomOutForJumpIsApplied;
	    this.cameraZoomSpeed = model.cameraZoomSpeed;
	    this.cameraMoveSpeed = model.cameraMoveSpeed;
        this.minPositionY = model.minPositionY;
        this.maxPositionY = model.maxPositionY;
    }
}

[Serializable]
public struct CameraModel {
    /// <summary>
    /// Unity serializes these private fields under their short names. Renaming one changes its
    /// stored key, and data already serialized under the old name no longer loads into it.
    /// </summary>
    [SerializeField]private float d;
    [SerializeField]private float zr;
    [SerializeField]private float mzs;
    [SerializeField]private float mzm;
    [SerializeField]private float mzd;
    [SerializeField]private float mzj;
    [SerializeField]private float o;
    [SerializeField]private float h;
    [SerializeField]private float zs;
    [SerializeField]private float ms;
    [SerializeField]private float min;
    [SerializeField]private float max;
	/// <summary>
	/// The properties have only getters, so a value cannot be changed through them. A
	/// default(CameraModel) has every value at zero, including both position bounds.
	/// </summary>
	public CameraModel(EditableCameraModel clone) {
        this.d = clone.defaultOrthgraphicSize;
        this.zr = clone.cameraZoomStartSpeedRatio;
	    this.mzs = clone.maxZoomOutMultiplierForSpeed;
        this.mzm = clone.maxZoomOutMultiplierForMissile;
        this.mzd = clone.missileZoomDuration;
	    this.mzj = clone.maxZoomOutMultiplierForJump;
        this.o = clone.horizontalMeterOffsetX;
	    this.h = clone.heightWhenMaxZoomOutForJumpIsApplied;
	    this.zs = clone.cameraZoomSpeed;
	    this.ms = clone.cameraMoveSpeed;
        this.min = clone.minPositionY;
        this.max = clone.maxPositionY;
    }
	public float defaultOrthgraphicSize {
        get {
            return d;
        }
    }
    public float cameraZoomStartSpeedRatio {
        get {
            return zr;
        }
    }
	public float maxZoomOutMultiplierForSpeed {
        get {
            return mzs;
        }
    }
    public float maxZoomOutMultiplierForMissile {
        get {
            return mzm;
        }
    }
    public float missileZoomDuration {
        get {
            return mzd;
        }
    }
	public float maxZoomOutMultiplierForJump {
        get {
            return mzj;
        }
    }
    public float horizontalMeterOffsetX {
        get {
            return o;
        }
    }
	public float heightWhenMaxZoomOutForJumpIsApplied {
        get {
            return h;
        }
    }
	public float cameraZoomSpeed {
        get {
            return zs;
        }
    }
	public float cameraMoveSpeed {
        get {
            return ms;
        }
    }
    public float minPositionY { 
        get {
            return min;
        }
    }
    public float maxPositionY {
        get {
            return max;
        }
    }

}
