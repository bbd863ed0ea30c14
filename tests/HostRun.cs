using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>Runs the program as its start command does (the host, which starts the server stand-in) with typed commands.</summary>
public sealed class HostRun : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public string Device(string name = "device") { return Path.Combine(Folder, name); }

	public string Store { get { return Path.Combine(Folder, "server-store.txt"); } }

	/// <summary>More options for the program (e.g. "--seed 1").</summary>
	public string Options = "";

	/// <summary>The device of a player past the tutorial, country chosen, with more prefs lines; its id is "device-" + name (see User).</summary>
	public string Returning(string name = "device", params string[] prefs)
	{
		string device = Device(name);
		File.WriteAllText(Path.Combine(Directory.CreateDirectory(device).FullName, "device-id"), "device-" + name);
		File.WriteAllLines(Path.Combine(device, "playerprefs.txt"), new[] { "Tutorial\t31", "SelectCountry\t5" }.Concat(prefs));
		return device;
	}

	/// <summary>The server's record of the player of device `name`, for its store file; 50 cash (a new account has none).</summary>
	public static string User(string name, int level = 1, int exp = 0, int coins = 5000, int tickets = 5, string more = "")
	{
		return "[user]\nuserid\tU" + name + "\ndeviceid\tdevice-" + name + "\nnickname\tP" + name + "\nlevel\t" + level + "\nexp\t" + exp
			+ "\ngamecoin\t" + coins + "\nmycash\t50\nmypetticket\t1\nticket\t" + tickets + "\n" + more;
	}

	/// <summary>A returning player's device (Returning) whom the server knows (User) with its defaults.</summary>
	public string Account(string name = "device", params string[] prefs)
	{
		string device = Returning(name, prefs);
		File.AppendAllText(Store, User(name));
		return device;
	}

	/// <summary>Starts the host on a device folder, types the commands, and returns what it printed.</summary>
	public string Play(string device, string server, params string[] commands)
	{
		string args = "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --device \"" + device + "\"";
		args += (server != null ? " --server " + server : " --store \"" + Store + "\"") + " --seed 1 " + Options;
		ProcessStartInfo info = new ProcessStartInfo("dotnet", args)
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		using (Process p = Process.Start(info))
		{
			string err = "";
			p.ErrorDataReceived += (s, e) => { if (e.Data != null) err += e.Data + "\n"; };
			p.BeginErrorReadLine();
			foreach (string c in commands) p.StandardInput.WriteLine(c);
			p.StandardInput.WriteLine("quit");
			p.StandardInput.Close();
			System.Threading.Tasks.Task<string> output = p.StandardOutput.ReadToEndAsync();
			if (!p.WaitForExit(300000))
			{
				p.Kill(true);
				throw new TimeoutException("the host did not quit in 5 minutes:\n" + output.Result);
			}
			p.WaitForExit();
			return output.Result + err;
		}
	}

	/// <summary>What a play printed, and the device's prefs and the server's store after it.</summary>
	public sealed class Result
	{
		public string Output, Prefs, Store;

		public string[] Screens { get { return Shown(Output); } }
	}

	public Result Played(string device, params string[] commands)
	{
		string output = Play(device, null, commands);
		return new Result { Output = output, Prefs = File.ReadAllText(Path.Combine(device, "playerprefs.txt")), Store = File.ReadAllText(Store) };
	}

	/// <summary>What each run of the typed command (e.g. "screen") printed, in order, the command's line first.</summary>
	public static string[] Shown(string output, string command = "screen")
	{
		return output.Split("\n> ").Where(c => c.StartsWith(command + "\n")).ToArray();
	}

	/// <summary>The story cuts, then the loading and the login, up to the lobby.</summary>
	public static readonly string[] ToLobby = { "wait 2", "tap UIStory.NextCut", "tap UIStory.EndCut", "wait 5" };

	/// <summary>From the lobby to the world map and the story stage's popup; a ticket starts it.</summary>
	public static string[] ToStage(int stage)
	{
		return ToLobby.Concat(new[] { "tap UIWaitingRoom.OnBtnStartGame", "wait 2", "tap UIWorldMap.OnClickStagePopup " + stage, "wait 2",
			"tap UIStartPanel.TicketUsed" }).ToArray();
	}

	public void Dispose()
	{
		try { Directory.Delete(Folder, true); }
		catch (IOException) { }
	}
}

/// <summary>
/// The server stand-in (on the given store) behind a link that can fail: each request's path and how many times it has come
/// go to the fault, which answers null (passed on to the server), "" (503: the request fails as on a network error) or an answer.
/// </summary>
public sealed class FaultyLink : IDisposable
{
	readonly GameServer.Server _server;
	readonly HttpListener _listener = new HttpListener();
	readonly HttpClient _client = new HttpClient();
	readonly Dictionary<string, int> _count = new Dictionary<string, int>();
	readonly Func<string, int, string> _fault;

	public readonly string Url;

	public FaultyLink(string store, Func<string, int, string> fault)
	{
		_server = new GameServer.Server(Path.Combine(Host.Root, "data", "patch"), store);
		_fault = fault;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		_listener.Prefixes.Add(Url + "/");
		_listener.Start();
		new Thread(() => { while (_listener.IsListening) Pass(); }) { IsBackground = true }.Start();
	}

	void Pass()
	{
		try
		{
			HttpListenerContext ctx = _listener.GetContext();
			string path = ctx.Request.Url.AbsolutePath;
			_count[path] = _count.GetValueOrDefault(path) + 1;
			string answer = _fault(path, _count[path]);
			if (answer == "") ctx.Response.StatusCode = 503;
			byte[] body = Encoding.UTF8.GetBytes(answer ?? "");
			if (answer == null)
			{
				HttpRequestMessage m = new HttpRequestMessage(new HttpMethod(ctx.Request.HttpMethod), _server.Url + ctx.Request.RawUrl);
				if (ctx.Request.HasEntityBody) m.Content = new StreamContent(ctx.Request.InputStream);
				using (HttpResponseMessage r = _client.Send(m))
				{
					ctx.Response.StatusCode = (int)r.StatusCode;
					body = r.Content.ReadAsByteArrayAsync().Result;
				}
			}
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
		catch (Exception) { }   // the link closed, or the host gone
	}

	public void Dispose()
	{
		_listener.Close();
		_server.Dispose();
	}
}

/// <summary>
/// Typed commands on a stage's music clock (chart normal_1: 16 enemies, a coin, a bomb, a box, a star, a potion), counted in
/// frames from the music's start. The game runs 45 frames a second and a tap takes one. A note reaches the hit line at its
/// second in the chart; a swing lands on the next frame's physics step, so a tap a frame early is on time.
/// </summary>
public sealed class Chart
{
	public const int Fps = 45, OnTime = -1;

	public readonly List<string> Commands;

	/// <summary>The music's frame the next command runs at.</summary>
	public int Frame;

	/// <summary>After the commands, the music starts in that many frames (203 after the ticket tap: the stage panel's 0.5 s,
	/// the loading's 1 s, the 3-2-1 count's 3 s).</summary>
	public Chart(IEnumerable<string> before, int musicStart = 203)
	{
		Commands = before.ToList();
		Frame = -musicStart;
	}

	/// <summary>The command at a music time, moved by some frames.</summary>
	public Chart At(double music, string command, int frames = 0)
	{
		int f = (int)Math.Round(music * Fps) + frames;
		if (f > Frame) Commands.Add("wait " + ((f - Frame) / (double)Fps).ToString("0.000000", CultureInfo.InvariantCulture));
		Frame = Math.Max(f, Frame) + (command.StartsWith("tap") ? 1 : 0);
		Commands.Add(command);
		return this;
	}

	/// <summary>Attacks each enemy at the offset in frames, and the box on time.</summary>
	public Chart Strike(IEnumerable<double> enemies, int frames)
	{
		double box = Notes(3).Single();
		foreach (double sec in enemies)
		{
			if (box < sec) { At(box, "tap UIGame.OnBtnAttack", OnTime); box = double.MaxValue; }
			At(sec, "tap UIGame.OnBtnAttack", frames);
		}
		return this;
	}

	/// <summary>The seconds at which the chart's notes of a type (1 enemy, 3 box) reach the hit line.</summary>
	public static List<double> Notes(int type, string chart = "normal_1")
	{
		string[] lines = File.ReadAllLines(Path.Combine(Host.Root, "data", "Resources", "NoteData", chart + ".txt"));
		return lines.Skip(3).Select(l => l.Split(',')).Where(f => f.Length > 3 && int.Parse(f[1]) == type)
			.Select(f => double.Parse(f[3], CultureInfo.InvariantCulture)).ToList();
	}

	/// <summary>
	/// The score of the struck enemies in order (PERFECT 400, GREAT 200, GOOD 100, each plus 1%; from a combo of 10 half the
	/// combo more; 0 = a missed enemy) and the star item's 100.
	/// </summary>
	public static double Points(IEnumerable<int> bases)
	{
		double score = 100;
		int combo = 0;
		foreach (int b in bases)
		{
			combo = b == 0 ? 0 : combo + 1;
			score += b * 1.01 + (combo >= 10 ? combo * 0.5 : 0);
		}
		return score;
	}
}
