using System.Collections.Generic;

/// <summary>
/// The game's own log base: keeps the latest value of each tag (level, ruby, gold) for the log that is pushed.
/// </summary>
public static class LogPush
{
	static readonly Dictionary<string, int> tags = new Dictionary<string, int>();

	public static void SetTag(string tag, int value)
	{
		tags[tag] = value;
	}
}
