// Stand-in for the game's online server: starts GameServer on 127.0.0.1 and serves until ended.
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		int i = Array.IndexOf(args, "--port");
		int port = int.Parse(i >= 0 ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080");
		using (GameServer server = new GameServer(port))
		{
			Console.WriteLine("game server stand-in listening on " + server.baseUrl);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
