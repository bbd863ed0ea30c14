using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// NonStop mode from the top menu of a level 5 player: upgrades bought in the popup, a run for two tickets through the four
/// chained charts (data/patch/nonstopnote: normal 8 s, hard 7 s, two EX-hard 7 s; the BGM changes with each), the result
/// (a new record or not), and the ShowTime bonus its collected SHOWTIME letters lead to. No note is struck: the items and letters on the floor are
/// picked up as they pass, the four enemies hurt.
/// </summary>
public class NonStopTests
{
	[Fact]
	public void AnUpgradeThenARunThroughTheChartsToTheResultThenShowTimeAndItsReward()
	{
		using (HostRun run = new HostRun { Options = "--seed 1" })
		{
			string device = run.Returning("a");
			File.WriteAllText(run.Store, HostRun.User("a", 5, 1000));
			string output = run.Play(device, null, HostRun.ToLobby.Concat(new[] { "tap NonStopButton", "wait 1", "screen",
				"tap NonStopStart.OnUpgrade", "wait 3", "screen", "tap Item2", "screen", "tap NonStopStart.OnClose", "wait 1", "tap NonStopButton",
				"wait 1", "tap NonStopStart.OnUpgrade", "wait 3", "screen", "tap NonStopStart.TicketUsed", "wait 6", "sounds", "wait 8", "sounds",
				"screen", "wait 30", "screen", "tap UINonStopResult.OnClickOK", "wait 6", "sounds", "wait 25", "screen",
				"tap UINoticeBox.OnClose", "wait 6", "screen" }).ToArray());
			Assert.DoesNotContain("Exception", output);
			string[] screens = HostRun.Shown(output), sounds = HostRun.Shown(output, "sounds");
			string store = File.ReadAllText(run.Store);

			// The popup: the levels, the selected upgrade's next level and cost; bought, the level goes up and the coins down.
			foreach (string s in new[] { "_MyUpgrade0: LV.1", "_UpgradeLv: LV.2", "_UPgradePrice: 1,000", "MoneyLabel: 5,000" })
				Assert.Contains("UI/TopMenu/" + (s.StartsWith("Money") ? "" : "NonStopPopup/") + s, screens[0]);
			foreach (string s in new[] { "_MyUpgrade0: LV.2", "_UpgradeLv: LV.3", "_UPgradePrice: 1,500", "MoneyLabel: 4,000" })
				Assert.Contains("UI/TopMenu/" + (s.StartsWith("Money") ? "" : "NonStopPopup/") + s, screens[1]);
			// Item2 picks Critical (only it checked), still picked when the popup opens again, and bought.
			foreach (string s in new[] { "_UpgradeName: Critical", "_UpgradeLv: LV.2", "_UPgradePrice: 1,000", "Item2: [x]" })
				Assert.Contains("UI/TopMenu/NonStopPopup/" + s, screens[2]);
			Assert.Single(screens[2].Split('\n'), l => l.EndsWith("[x]"));
			foreach (string s in new[] { "_UpgradeName: Critical", "_MyUpgrade1: LV.2", "_UpgradeLv: LV.3", "Item2: [x]" })
				Assert.Contains("UI/TopMenu/NonStopPopup/" + s, screens[3]);
			Assert.Contains("myupgrade\t002002001", store);

			// The run: the first chart's BGM, then the second's; the first chart's letters lit.
			Assert.Contains("Main Camera: nonstop_01", sounds[0]);
			Assert.Contains("Main Camera: nonstop_02", sounds[1]);
			Assert.Contains("UI/Game/Alphabet/O: [alphabet_O]", screens[4]);
			Assert.DoesNotContain("UI/Game/Alphabet/W", screens[4]);
			// The last chart over, the result: 7 coins of 5, the 240 points of the letters and the star with the level 5 bonus of 4%;
			// the week's first run, a new record.
			foreach (string s in new[] { "Score: 249", "Gold: 35", "Miss: 4", "Bonus: Level Bonus 4%", "NewRecord: [result_newrecord]" })
				Assert.Contains("UI/NonStopResult/" + s, screens[5]);
			Assert.Equal(8, screens[5].Split('\n').Count(l => l.StartsWith("UI/Game/Alphabet/")));
			Assert.Contains("ticket\t3\n", store);
			// 31 s of music at note level 1, 5% more for figure 0's passive 17; the score kept for the week's and season's ranking.
			Assert.Contains("exp\t1032\n", store);
			Assert.Matches(@"week\d+_\d+\t249\n", store);
			Assert.Matches(@"season\d+_\d\t249\n", store);

			// ShowTime: its music, then its coins as a reward; closing the box goes back to the lobby.
			Assert.Contains("Main Camera: SHOWTIME", sounds[2]);
			int bonus = int.Parse(Regex.Match(screens[6], @"UI/NoticeBox/REWARD_BOX/Content/Count: \+ (\d+)").Groups[1].Value);
			Assert.True(bonus > 0);
			// The NonStop coins credited once on the server and on the device, the ShowTime coins once through the reward.
			int coins = 5000 - 2000 + 35 + bonus;
			Assert.Contains("gamecoin\t" + coins + "\n", store);
			Assert.Contains("UI/TopMenu/MoneyLabel: " + coins.ToString("N0", System.Globalization.CultureInfo.InvariantCulture), screens[7]);
			Assert.Contains("UI/TopMenu/_UserTicket: 3", screens[7]);

			// With a week's and season's best of 300, the same run is worse: no mark.
			File.WriteAllText(run.Store, Regex.Replace(File.ReadAllText(run.Store), @"(\d+_\d+)\t249\n", "$1\t300\n"));
			string worse = HostRun.Shown(run.Play(device, null, HostRun.ToLobby.Concat(new[] { "tap NonStopButton", "wait 1",
				"tap NonStopStart.TicketUsed", "wait 44", "screen" }).ToArray()))[0];
			Assert.Contains("UI/NonStopResult/Score: 249", worse);
			Assert.DoesNotContain("NewRecord", worse);

			// A restart from the pause menu that cannot reach the server: the network error notice.
			File.AppendAllText(run.Store, HostRun.User("b", 5, 1000));
			using (FaultyLink link = new FaultyLink(run.Store, (path, n) => path == "/nonstop/start" && n > 1 ? "" : null))
				output = run.Play(run.Returning("b"), link.Url, HostRun.ToLobby.Concat(new[] { "tap NonStopButton", "wait 1", "tap NonStopStart.TicketUsed",
					"wait 6", "tap UIGame.OnBtnPause", "tap UIGamePause.OnBtnRestart", "tap UINoticeBox.GoRestart", "wait 1", "screen" }).ToArray());
			Assert.Contains("MESSAGE_BOX/NoticeText: A network error occurred. Please try again later.", HostRun.Shown(output)[0]);
		}
	}

	[Fact]
	public void TheButtonNeedsLevel5AndAnUpgradeOrARunItsCoinsOrTwoTickets()
	{
		using (HostRun run = new HostRun())
		{
			string lowDevice = run.Returning("low"), poorDevice = run.Returning("poor");
			File.WriteAllText(run.Store, HostRun.User("low", 4, 600) + HostRun.User("poor", 5, 1000, 900, 1));
			string low = run.Play(lowDevice, null, HostRun.ToLobby.Concat(new[] { "tap NonStopButton" }).ToArray());
			Assert.Contains("tap: no active object NonStopButton", low);
			string poor = run.Play(poorDevice, null, HostRun.ToLobby.Concat(new[] { "tap NonStopButton", "wait 1",
				"tap NonStopStart.OnUpgrade", "wait 1", "screen", "tap UINoticeBox.OnClose", "tap NonStopStart.TicketUsed", "wait 1",
				"screen" }).ToArray());
			string[] screens = HostRun.Shown(poor);
			Assert.Contains("UI/NoticeBox/MESSAGE_BOX/NoticeText: Not enough coins.", screens[0]);
			Assert.Contains("UI/TopMenu/NonStopPopup/_UpgradeLv: LV.2", screens[0]);
			Assert.Contains("UI/NoticeBox/MESSAGE_BOX/NoticeText: Not enough tickets.", screens[1]);
			string store = File.ReadAllText(run.Store);
			Assert.Contains("gamecoin\t900\n", store);
			Assert.Contains("ticket\t1\n", store);
		}
	}
}
