using UnityEngine;

/// <summary>
/// Applies the debug settings that take effect at run time.
/// </summary>
public static class DebugService
{
	/// <summary> The log level of each category (indexed by eLogCategory), as last applied. </summary>
	public static readonly eLogLevel[] LogLevels = new eLogLevel[System.Enum.GetNames(typeof(eLogCategory)).Length];

	/// <summary> Applies the saved per-category log levels. </summary>
	public static void SetupLogSwitch()
	{
		int[] levels = GlobalData.Instance.iArrayLogLevel;
		for (int i = 0; i < LogLevels.Length && i < levels.Length; i++)
		{
			LogLevels[i] = LogLevelConv.FromInt[levels[i]];
			Debug.Log(((eLogCategory)i) + " log level: " + LogLevels[i]);
		}
	}
}
