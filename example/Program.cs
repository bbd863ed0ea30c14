using System;
using System.IO;

/// <summary>
/// Starts the game: the server stand-in (unless --server names one), then the first scene, then the typed commands
/// from standard input, one a line: wait SECONDS, tap Component.Method [arg], tap ObjectName, drag ObjectName DX,
/// key escape, screen, sounds, meshes ObjectName, control SECONDS, quit.
/// Options: --device FOLDER (the device's data folder, default run/device), --server URL, --store FILE (the server's users),
/// --seed N (repeatable random draws).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string device = null, server = null, store = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--device") device = args[i + 1];
			else if (args[i] == "--server") server = args[i + 1];
			else if (args[i] == "--store") store = args[i + 1];
			// The device's language: English or Korean (default English).
			else if (args[i] == "--language") UnityEngine.Application.systemLanguage = Enum.Parse<UnityEngine.SystemLanguage>(args[i + 1]);
			else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1]));
		}
		string root = Host.Root;
		device = device ?? Path.Combine(root, "run", "device");
		GameServer.Server local = null;
		if (server == null)
		{
			local = new GameServer.Server(Path.Combine(root, "data", "patch"), store ?? Path.Combine(root, "run", "server-store.txt"));
			server = local.Url;
			Console.WriteLine("server stand-in at " + server);
		}
		Host.Boot(device, server);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!Host.Run(line)) break;
		}
		local?.Dispose();
		return 0;
	}
}
