// Entry point of the leaderboard server stand-in: serves on 127.0.0.1 at the port in LEADERBOARD_PORT (default 5080) until killed.
using System;
using System.Threading;

internal static class Program
{
	static void Main()
	{
		string setting = Environment.GetEnvironmentVariable("LEADERBOARD_PORT");
		int port = string.IsNullOrEmpty(setting) ? 5080 : int.Parse(setting);
		LeaderboardServer server = new LeaderboardServer();
		server.Start(port);
		Console.WriteLine("Leaderboard server stand-in listening on " + server.Url);
		Thread.Sleep(Timeout.Infinite);
	}
}
