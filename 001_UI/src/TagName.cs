/// <summary>
/// Tag names that the code compares with.
/// </summary>
public static class TagName
{
	/// <summary> The tag of this device's own car. </summary>
	public const string Player = "Player";
}
