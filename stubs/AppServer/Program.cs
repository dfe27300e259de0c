// Stand-in of the game's HTTP app server, on loopback: runs StandInAppServer until Ctrl+C.
// dotnet run --project stubs/AppServer [port]   (else the port in APPSERVER_PORT, else 8790; 0 takes a free one)
using System;
using System.Globalization;
using System.Threading;
using AppServerStandIn;

internal static class Program
{
	private const int DefaultPort = 8790;

	private static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("APPSERVER_PORT");
		var server = new StandInAppServer();
		server.Start(string.IsNullOrEmpty(port) ? DefaultPort : int.Parse(port, CultureInfo.InvariantCulture));
		Console.WriteLine("App server stand-in listening on " + server.BaseUrl);

		var stop = new ManualResetEventSlim();
		Console.CancelKeyPress += (sender, e) =>
		{
			e.Cancel = true;
			stop.Set();
		};
		stop.Wait();
		server.Stop();
	}
}
