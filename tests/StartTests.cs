using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
	[Fact]
	public void StoryLoadingAndLoginReachTheLobbyWithTheServersBalances()
	{
		using (HostRun run = new HostRun())
		{
			string first = run.Play(run.Device(), null, new[] { "wait 2", "tap 07" }.Concat(HostRun.ToLobby).Append("screen").ToArray());
			Assert.Contains("UI/TopMenu/_playerLevelLabel: 1", first);
			Assert.DoesNotContain("Exception", first);
			Assert.Contains("SelectCountry\t7", File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt")));

			// The server's answer decides the balances: change them in its store, and the same user comes back with them.
			string store = File.ReadAllText(run.Store);
			string user = store.Split('\n').First(l => l.StartsWith("nickname\t")).Substring(9);
			File.WriteAllText(run.Store, store.Replace("gamecoin\t5000", "gamecoin\t1234").Replace("mycash\t0", "mycash\t77")
				.Replace("level\t1", "level\t3").Replace("exp\t0", "exp\t450").Replace("ticket\t5", "ticket\t2"));
			string second = run.Play(run.Device(), null, HostRun.ToLobby.Append("screen").ToArray());
			Assert.Contains("_playerNameLabel: " + user, second);
			Assert.Contains("MoneyLabel: 1,234", second);
			Assert.Contains("CashLabel: 77", second);
			Assert.Contains("_playerLevelLabel: 3", second);
			Assert.Contains("_UserTicket: 2", second);
			Assert.Contains("_ExpLabel: 50%", second);

			// At the table's top level (21) with its exp, the bar is full.
			File.WriteAllText(run.Store, File.ReadAllText(run.Store).Replace("level\t3", "level\t21").Replace("exp\t450", "exp\t99999999"));
			string top = run.Play(run.Device(), null, HostRun.ToLobby.Append("screen").ToArray());
			Assert.DoesNotContain("Exception", top);
			Assert.Contains("_playerLevelLabel: 21", top);
			Assert.Contains("_ExpLabel: 100%", top);
		}
	}

	[Fact]
	public void WithTheServerStoppedTheLoadingErrorPopupShowsAndItsOkQuits()
	{
		using (HostRun run = new HostRun())
		{
			string output = run.Play(run.Device(), "http://127.0.0.1:9", HostRun.ToLobby.Concat(new[] { "screen", "tap OkButton", "screen" }).ToArray());
			Assert.Contains("ErrorPopup/ErrorText: Patch File Load Fail", output);
			Assert.DoesNotContain("Exception", output);
			// Its OK button quits: the last command is not run.
			Assert.Single(HostRun.Shown(output));

			// A bundle that cannot be downloaded stops the loading the same way: the scenes' one, the game tables' one.
			foreach (string bundle in new[] { "scenes ScenesAsset", "gametable GameTable" })
			{
				using (FaultyLink link = new FaultyLink(run.Store, (path, n) => path == "/" + bundle.Split(' ')[0] + ".unity3d" ? "" : null))
					output = run.Play(run.Device(), link.Url, HostRun.ToLobby.Concat(new[] { "screen", "tap OkButton", "screen" }).ToArray());
				Assert.Contains("ErrorPopup/ErrorText: " + bundle.Split(' ')[1] + " Down Fail", output);
				Assert.DoesNotContain("Exception", output);
				Assert.Single(HostRun.Shown(output));
			}
		}
	}
}
