using System;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the program as its start command does (the host, which starts the server stand-in) with typed commands.</summary>
public sealed class HostRun : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public string Device(string name = "device") { return Path.Combine(Folder, name); }

	public string Store { get { return Path.Combine(Folder, "server-store.txt"); } }

	/// <summary>More options for the program (e.g. "--seed 1").</summary>
	public string Options = "";

	/// <summary>Variables set in the host's environment (e.g. the test-only billing switch named in Host.cs).</summary>
	public readonly System.Collections.Generic.Dictionary<string, string> Environment = new System.Collections.Generic.Dictionary<string, string>();

	/// <summary>A player the server already knows on that device, with that much cash (a new account starts with none).</summary>
	public void Account(string device, int cash)
	{
		string id = "device-" + Path.GetFileName(device);
		File.WriteAllText(Path.Combine(Directory.CreateDirectory(device).FullName, "device-id"), id);
		File.AppendAllText(Store, "[user]\nuserid\tU" + id + "\ndeviceid\t" + id + "\nnickname\tP" + id + "\nlevel\t1\nexp\t0\ngamecoin\t5000\nmycash\t"
			+ cash + "\nmypetticket\t1\nticket\t5\n");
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
		foreach (var v in Environment) info.Environment[v.Key] = v.Value;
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

	/// <summary>The story cuts, then the loading and the login, up to the lobby.</summary>
	public static readonly string[] ToLobby = { "wait 2", "tap UIStory.NextCut", "tap UIStory.EndCut", "wait 5" };

	public void Dispose()
	{
		try { Directory.Delete(Folder, true); }
		catch (IOException) { }
	}
}
