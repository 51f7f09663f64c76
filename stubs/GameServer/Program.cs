// Stand-in for the game's server: the console program that serves it on 127.0.0.1 until Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8765;
			int index = Array.IndexOf(args, "--port");
			if (index >= 0 && index + 1 < args.Length)
			{
				port = int.Parse(args[index + 1]);
			}
			Server server = Server.Start(port);
			Console.WriteLine("Game server listening on " + server.BaseUrl);

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
		}
	}
}
