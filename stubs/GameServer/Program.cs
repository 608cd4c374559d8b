// Stand-in for the game's two web hosts (the game server, URLS.GAMESERVER_URL, and the patch download server, URLS.PATCHER_URL): one HttpListener on 127.0.0.1 for runs and tests.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

/// <summary>
/// Usage: GameServer [--port N] [--replies DIR] [--www DIR]. With no port (or 0) a free one is
/// taken. Once listening it prints "listening on http://127.0.0.1:N/".
/// POST or GET /Name.php answers the protocol Name (see Replies). Any other path is a file under
/// the www folder (default: the one shipped beside the program), GET or POST alike, since the
/// client posts its session fields to Notice.txt; a file at the same path under --replies is
/// served instead. Each request is logged on one line.
/// Layout: URLS.GAMESERVER_URL = http://127.0.0.1:N/ (the .php protocols, dratadex/notice.html),
/// URLS.PATCHER_URL = http://127.0.0.1:N/patch/ (PatchTable, PatchNote, DynamicPatchTable,
/// Notice.txt and any bundle a table lists).
/// </summary>
public static class Program
{
	static string www_;
	static string replies_;

	public static int Main(string[] args)
	{
		int port = 0;
		www_ = Path.Combine(AppContext.BaseDirectory, "www");
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (args[i] == "--port" && value != null)
			{
				port = int.Parse(value);
				i++;
			}
			else if (args[i] == "--replies" && value != null)
			{
				replies_ = Path.GetFullPath(value);
				i++;
			}
			else if (args[i] == "--www" && value != null)
			{
				www_ = Path.GetFullPath(value);
				i++;
			}
			else
			{
				Console.Error.WriteLine("usage: GameServer [--port N] [--replies DIR] [--www DIR]");
				return 2;
			}
		}
		if (port == 0)
			port = FreePort();

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		PosixSignalRegistration onInterrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, signal => { signal.Cancel = true; listener.Stop(); });
		PosixSignalRegistration onTerminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, signal => { signal.Cancel = true; listener.Stop(); });
		Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
		Console.WriteLine("www " + www_ + (replies_ != null ? ", replies " + replies_ : ""));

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
			catch (ObjectDisposedException)
			{
				break;
			}
			catch (InvalidOperationException)
			{
				break;
			}
			ThreadPool.QueueUserWorkItem(state => Handle(context));
		}
		onInterrupt.Dispose();
		onTerminate.Dispose();
		Console.WriteLine("stopped");
		return 0;
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static void Handle(HttpListenerContext context)
	{
		HttpListenerRequest http = context.Request;
		string path = Uri.UnescapeDataString(http.Url.AbsolutePath).TrimStart('/');
		try
		{
			if (path.EndsWith(".php", StringComparison.Ordinal) && path.IndexOf('/') < 0)
				AnswerProtocol(context, path.Substring(0, path.Length - ".php".Length));
			else
				ServeFile(context, path);
		}
		catch (Exception e)
		{
			Console.WriteLine(http.HttpMethod + " /" + path + " -> 500 " + e.GetType().Name + ": " + e.Message);
			TrySend(context.Response, 500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("server error"));
		}
	}

	static void AnswerProtocol(HttpListenerContext context, string protocol)
	{
		Request req = Request.Read(protocol, context.Request);
		string source;
		string text = Replies.Reply(req, replies_, out source);
		bool zipped = req["mtcomp"] == "1";
		byte[] body = zipped ? ZipLayout.Zip(text) : Encoding.UTF8.GetBytes(text);
		Send(context.Response, 200, zipped ? "application/octet-stream" : "text/plain; charset=utf-8", body);
		Console.WriteLine(context.Request.HttpMethod + " " + protocol + ".php " + req.Describe()
			+ " -> " + source + ", " + text.Length + " chars" + (zipped ? ", zipped " + body.Length + " bytes" : ""));
	}

	static void ServeFile(HttpListenerContext context, string path)
	{
		string method = context.Request.HttpMethod;
		string fields = method == "POST" ? " " + Request.Read(path, context.Request).Describe() : "";

		string file = null;
		string source = null;
		if (replies_ != null && Inside(replies_, path))
		{
			file = Path.GetFullPath(Path.Combine(replies_, path));
			source = "replies";
		}
		if (file == null || !File.Exists(file))
		{
			file = Inside(www_, path) ? Path.GetFullPath(Path.Combine(www_, path)) : null;
			source = "www";
		}
		if (file == null || !File.Exists(file))
		{
			Send(context.Response, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
			Console.WriteLine(method + " /" + path + fields + " -> 404");
			return;
		}

		byte[] body = File.ReadAllBytes(file);
		Send(context.Response, 200, ContentType(file), body);
		Console.WriteLine(method + " /" + path + fields + " -> " + source + ", " + body.Length + " bytes");
	}

	static bool Inside(string root, string path)
	{
		if (path.Length == 0)
			return false;
		string full = Path.GetFullPath(Path.Combine(root, path));
		return full.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
	}

	static string ContentType(string file)
	{
		switch (Path.GetExtension(file).ToLowerInvariant())
		{
			case ".html": return "text/html; charset=utf-8";
			case ".txt": return "text/plain; charset=utf-8";
			case ".json": return "application/json; charset=utf-8";
			default: return "application/octet-stream";
		}
	}

	static void Send(HttpListenerResponse response, int status, string contentType, byte[] body)
	{
		response.StatusCode = status;
		response.ContentType = contentType;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
		response.OutputStream.Close();
	}

	static void TrySend(HttpListenerResponse response, int status, string contentType, byte[] body)
	{
		try
		{
			Send(response, status, contentType, body);
		}
		catch (Exception)
		{
		}
	}
}
