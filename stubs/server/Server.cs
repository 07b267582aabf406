// Stand-in for the game's news feed server and its login server, which can't be had here.
// Listens on 127.0.0.1 only:
//   GET /news          the news feed, read from the file given with --news (the form NewsReader reads:
//                      <news><item><text>..</text><link>..</link></item></news>)
//   GET /login?m=...   the login endpoint; it always refuses: the answer is "refused;0;2" (email, number,
//                      response code FAIL) in Base64 made safe for a URL, as LoginController decodes it.
// Usage: dotnet run --project stubs/server -- [--port 8765] [--news file] [--seconds N]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class Server
{
	public static int Main(string[] args)
	{
		int port = 8765;
		string newsFile = Path.Combine(AppContext.BaseDirectory, "news.xml");
		int seconds = 0;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--port": port = int.Parse(args[i + 1]); break;
				case "--news": newsFile = args[i + 1]; break;
				case "--seconds": seconds = int.Parse(args[i + 1]); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("stand-in server on http://127.0.0.1:" + port + "/ (news from " + newsFile + ")");
		if (seconds > 0)
		{
			new Timer(_ => listener.Stop(), null, seconds * 1000, Timeout.Infinite);
		}

		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (HttpListenerException)
			{
				break;
			}
			Answer(context, newsFile);
		}
		return 0;
	}

	private static void Answer(HttpListenerContext context, string newsFile)
	{
		string path = context.Request.Url.AbsolutePath;
		string body;
		int status = 200;
		if (path == "/news" && File.Exists(newsFile))
		{
			body = File.ReadAllText(newsFile);
			context.Response.ContentType = "text/xml";
		}
		else if (path == "/login")
		{
			body = Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes("refused;0;2")));
		}
		else
		{
			status = 404;
			body = "not found";
		}
		Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status);
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
