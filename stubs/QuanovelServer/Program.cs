// Stand-in program; filled by its issue.
internal static class Program
{
	private static void Main(string[] args)
	{
	}
}
