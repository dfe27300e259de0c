using System;

/// <summary> Top speed ratio of one gear on each terrain (a row per gear, from the gear data). </summary>
[Serializable]
public class GearMaxSpeedRatioModel
{
	public float none, suna, tsuchi, nendo, magma;
}

/// <summary> Acceleration multiplier of one gear by the speed ratio reached, in steps of 0.1. </summary>
[Serializable]
public class GearSpeedPenaltyModel
{
	public float penalty10, penalty20, penalty30, penalty40, penalty50, penalty60, penalty70, penalty80, penalty90, penalty100;
}

/// <summary> Acceleration multiplier of one gear on each terrain. </summary>
[Serializable]
public class GearChisouPenltyModel
{
	public float none, suna, tsuchi, nendo, magma;
}

/// <summary> A gear data file (Gear0/3/5, GearSpeedPenalty, GearChisouPenalty): its rows, by gear. </summary>
[Serializable]
public class GearTable<T>
{
	public T[] models;
}
