/// <summary>
/// Shared constants: rich-text color format strings that wrap one {0} argument, and a fixed
/// particle size table.
/// </summary>
public static class MyConst
{
    public const string Green = "<color=green>{0}</color>";
    public const string Red = "<color=red>{0}</color>";

    public static readonly int[] ParticleSize = {1, 2, 3};
}
