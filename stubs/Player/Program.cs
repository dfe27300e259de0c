// Stand-in of the Unity player: starts the game (see UnityPlayer).
// dotnet run --project stubs/Player [frames]   (no count: runs until Ctrl+C)
using System;
using System.Globalization;
using System.Threading;
using PlayerStandIn;

internal static class Program
{
	private static void Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
		var cancel = new CancellationTokenSource();
		Console.CancelKeyPress += (sender, e) =>
		{
			e.Cancel = true;
			cancel.Cancel();
		};
		using (UnityPlayer player = UnityPlayer.Start())
		{
			player.Run(frames, cancel.Token);
		}
	}
}
