// Stand-in for the game's score web service (gamestats.php): hands out player ids and records score reports, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public record Registration(int PlayerId, string Ver);
public record Report(string PlayerId, string Result, string Difficulty, string Ver);

public class ScoreServer
{
	private TcpListener listener;
	private int lastPlayerId;

	// Written under a lock on the list itself.
	public readonly List<Registration> Registrations = new List<Registration>();
	public readonly List<Report> Reports = new List<Report>();
	public int Port { get; private set; }

	// Port 0 picks a free port (read it from Port).
	public void Start(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Task.Run(AcceptLoop);
	}

	public void Stop() { listener?.Stop(); }

	private async Task AcceptLoop()
	{
		try {
			while (true) {
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Serve(client));
			}
		}
		catch (Exception) { } // the listener was stopped
	}

	private async Task Serve(TcpClient client)
	{
		using (client)
		using (CancellationTokenSource timeout = new CancellationTokenSource(10000))
		try {
			NetworkStream stream = client.GetStream();
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] requestLine = (await reader.ReadLineAsync(timeout.Token) ?? "").Split(' ');
			if (requestLine[0] == "") return; // the client sent nothing
			while (!string.IsNullOrEmpty(await reader.ReadLineAsync(timeout.Token))) { } // headers
			string target = requestLine.Length > 1 ? requestLine[1] : "/";
			int q = target.IndexOf('?');
			string path = q < 0 ? target : target.Substring(0, q);
			string status = path.EndsWith("/gamestats.php") ? "200 OK" : "404 Not Found";
			string body = status == "200 OK" ? Answer(HttpUtility.ParseQueryString(q < 0 ? "" : target.Substring(q))) : "";
			Console.WriteLine(requestLine[0] + " " + target + " -> " + status + " \"" + body + "\"");
			byte[] data = Encoding.UTF8.GetBytes(body);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
			await stream.WriteAsync(head, timeout.Token);
			await stream.WriteAsync(data, timeout.Token);
		}
		catch (Exception e) { Console.WriteLine("Request failed: " + e.Message); }
	}

	private string Answer(System.Collections.Specialized.NameValueCollection query)
	{
		switch (query["action"]) {
			case "register":
				int id = Interlocked.Increment(ref lastPlayerId);
				lock (Registrations) Registrations.Add(new Registration(id, query["ver"]));
				return id.ToString();
			case "report":
				lock (Reports) Reports.Add(new Report(query["player_id"], query["result"], query["difficulty"], query["ver"]));
				return "OK";
			default:
				return "";
		}
	}
}
