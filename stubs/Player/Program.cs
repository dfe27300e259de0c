// Stand-in of the Unity player: starts the game (see UnityPlayer), taking the user's taps and typing as commands
// on standard input (see TouchScreen).
// dotnet run --project stubs/Player [frames [scene]]   (no count or 0: runs until Ctrl+C; the scene by build index
// or name, else scene 1)
using System;
using System.Globalization;
using System.Threading;
using PlayerStandIn;

internal static class Program
{
	private static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
		int scene = 1;
		if (args.Length > 1 && !UnityPlayer.FindScene(args[1], out scene))
		{
			Console.Error.WriteLine("Player: no scene " + args[1] + " in the build");
			return 2;
		}
		var cancel = new CancellationTokenSource();
		Console.CancelKeyPress += (sender, e) =>
		{
			e.Cancel = true;
			cancel.Cancel();
		};
		// reading starts first, so that the commands of a file are there before the first frame
		TouchScreen touchScreen = TouchScreen.FromConsole();
		using (UnityPlayer player = UnityPlayer.Start(scene))
		{
			player.Run(frames, cancel.Token, touchScreen);
		}
		return 0;
	}
}
