/// <summary>
/// The parameters of the link the app was opened through (such as y10, the pre-registration id). The player
/// here is always started directly, never through a link, so there are none.
/// </summary>
public static class DeepLink
{
	/// <summary> Whether the app was opened through a link with parameters. </summary>
	public static bool GetData()
	{
		return false;
	}

	/// <summary> The link's value for the key, or null. </summary>
	public static string GetValue(string key)
	{
		return null;
	}
}
