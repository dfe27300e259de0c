// Stand-in of the Unity player: starts the game (see UnityPlayer), taking the user's taps and typing as commands
// on standard input (see TouchScreen).
// dotnet run --project stubs/Player [--url URL] [frames [scene]]   (no count or 0: runs until Ctrl+C; the scene by
// build index or name, else scene 1; URL: the link the app is opened through)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using PlayerStandIn;

internal static class Program
{
	private static int Main(string[] arguments)
	{
		List<string> args = new List<string>(arguments);
		string url = "";
		int option = args.IndexOf("--url");
		if (option >= 0 && option + 1 < args.Count)
		{
			url = args[option + 1];
			args.RemoveRange(option, 2);
		}
		int frames = args.Count > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
		int scene = 1;
		if (args.Count > 1 && !UnityPlayer.FindScene(args[1], out scene))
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
		using (UnityPlayer player = UnityPlayer.Start(scene, url))
		{
			player.Run(frames, cancel.Token, touchScreen);
		}
		return 0;
	}
}
