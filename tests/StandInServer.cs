using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>The stand-in game server (stubs/GameServer) in its own process on a free port, with URLS pointed at it.</summary>
public sealed class StandInServer : IDisposable
{
	readonly Process process_;
	readonly List<string> log_ = new List<string>();
	public string Url { get; private set; }
	public string RepliesDir { get; private set; }

	public StandInServer()
	{
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		string dll = RepoFile(Path.Combine("stubs", "GameServer", "bin", config, "net10.0", "GameServer.dll"));
		RepliesDir = Directory.CreateTempSubdirectory("replies").FullName;
		process_ = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --port 0 --replies \"" + RepliesDir + "\"")
		{
			RedirectStandardOutput = true,
			UseShellExecute = false,
		});
		System.Threading.ManualResetEventSlim listening = new System.Threading.ManualResetEventSlim();
		process_.OutputDataReceived += (s, e) =>
		{
			if (e.Data == null) return;
			lock (log_) log_.Add(e.Data);
			if (e.Data.StartsWith("listening on ")) { Url = e.Data.Substring(13); listening.Set(); }
		};
		process_.BeginOutputReadLine();
		if (!listening.Wait(30000)) throw new TimeoutException("the stand-in game server did not start");
		URLS.GAMESERVER_URL = Url;
		URLS.PATCHER_URL = Url + "patch/";
	}

	/// <summary>A file of the repository, by its path from the top.</summary>
	public static string RepoFile(string path)
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
		return Path.Combine(dir, path);
	}

	/// <summary>The reply the server gives for a protocol from now on, as a real server's data would be.</summary>
	public void Reply(string protocol, string json) { Serve(protocol + ".json", text: json); }

	/// <summary>A file the server serves at a path (e.g. "patch/PatchTable") in place of its own.</summary>
	public void Serve(string path, string text)
	{
		string file = Path.Combine(RepliesDir, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
	}

	public void ClearReplies()
	{
		foreach (string file in Directory.GetFiles(RepliesDir)) File.Delete(file);
	}

	/// <summary>Forgets the requests logged so far.</summary>
	public void ClearRequests() { lock (log_) log_.Clear(); }

	/// <summary>The request lines the server logged for a protocol ("POST ReqLogin.php field=value ..."), waiting a little for one still on its way (not at all inside a wait of frames).</summary>
	public string[] Requests(string protocol, double waitSeconds = 2)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (true)
		{
			lock (log_)
			{
				string[] lines = log_.Where(l => l.Contains(" " + protocol + ".php ")).ToArray();
				if (lines.Length > 0 || clock.Elapsed.TotalSeconds >= waitSeconds) return lines;
			}
			System.Threading.Thread.Sleep(10);
		}
	}

	public void Dispose()
	{
		if (!process_.HasExited) process_.Kill();
		process_.WaitForExit();
		Directory.Delete(RepliesDir, true);
	}
}
