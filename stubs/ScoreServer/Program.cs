// Runs the score web service stand-in on 127.0.0.1:PORT until standard input closes or Ctrl+C.
using System;
using System.Threading;
using System.Threading.Tasks;

internal static class Program
{
	private static int Main(string[] args)
	{
		if (args.Length < 1 || !int.TryParse(args[0], out int port)) {
			Console.Error.WriteLine("usage: ScoreServer PORT");
			return 2;
		}
		ScoreServer server = new ScoreServer();
		server.Start(port);
		Console.WriteLine("Score server on http://127.0.0.1:" + server.Port + "/gamestats.php?action=");
		ManualResetEventSlim quit = new ManualResetEventSlim();
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
		Task.Run(() => { while (Console.In.ReadLine() != null) { } quit.Set(); });
		quit.Wait();
		server.Stop();
		return 0;
	}
}
