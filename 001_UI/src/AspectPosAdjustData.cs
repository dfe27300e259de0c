using System;

/// <summary> One row of UIAspectAdjuster's table: the y offset for an aspect ratio. </summary>
[Serializable]
public class AspectPosYAdjustData
{
	public eAspectRatio AspectRatio;
	public float AddPosYValue;
}

/// <summary> One row of UIAspectAdjuster's table: the x offset for an aspect ratio. </summary>
[Serializable]
public class AspectPosXAdjustData
{
	public eAspectRatio AspectRatio;
	public float AddPosXValue;
}
