// Stand-in for the online leaderboard (dreamlo) that Analytics counts its events on, which can't be had
// here: it serves <code>/add/<name>/<score> and <code>/pipe-get/<name> on loopback, keeping the scores in
// memory, and prints each request it answers. Run: dotnet run --project stubs/Dreamlo [port]
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Threading;

public class Dreamlo
{
	public readonly ConcurrentDictionary<string, int> scores = new ConcurrentDictionary<string, int>();
	readonly HttpListener listener = new HttpListener();

	public Dreamlo(int port)
	{
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() => listener.Close();

	void Serve()
	{
		try
		{
			while (true)
			{
				var context = listener.GetContext();
				// The path is split, then each part decoded: /lb/<code>/<verb>/<name>[/<score>]
				string[] p = Array.ConvertAll(context.Request.RawUrl.Split('/'), Uri.UnescapeDataString);
				string answer = "";
				if (p.Length == 6 && p[3] == "add" && int.TryParse(p[5], out int score))
				{
					scores[p[4]] = score;
					answer = "OK";
				}
				else if (p.Length == 5 && p[3] == "pipe-get")
				{
					if (scores.TryGetValue(p[4], out int s)) answer = p[4] + "|" + s + "|0||" + DateTime.Now.ToString("M/d/yyyy h:mm:ss tt") + "|0";
				}
				else
				{
					context.Response.StatusCode = 404;
				}
				Console.WriteLine("Dreamlo: " + context.Request.RawUrl + " -> " + answer);
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.OutputStream.Write(body);
				context.Response.Close();
			}
		}
		catch (HttpListenerException) { }
	}

	public static void Main(string[] args)
	{
		new Dreamlo(args.Length > 0 ? int.Parse(args[0]) : 8765);
		Console.WriteLine("Dreamlo stand-in on http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8765") + "/lb/");
		Thread.Sleep(Timeout.Infinite);
	}
}
