using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

public class RankTests
{
	static readonly string[] RankTabs = { "tap UIWaitingRoom.OnBtnRanking", "wait 1", "screen", "tap TotalTab", "wait 1", "screen", "tap HonorTab", "wait 1", "screen" };

	/// <summary>A returning player's device goes to the lobby, then the commands; what each `screen` printed.</summary>
	static string[] Screens(HostRun run, string device, params string[] commands)
	{
		string prefs = Path.Combine(Directory.CreateDirectory(run.Device(device)).FullName, "playerprefs.txt");
		if (!File.Exists(prefs)) File.WriteAllText(prefs, "Tutorial\t31\n");
		string output = run.Play(run.Device(device), null, HostRun.ToLobby.Concat(commands).ToArray());
		Assert.DoesNotContain("Exception", output);
		return HostRun.Shown(output);
	}

	/// <summary>The store's NonStop score lines: the ISO week's best, and the quarter's when season is given.</summary>
	static string Scores(DateTime d, int week, int season = 0)
	{
		string lines = "week" + ISOWeek.GetYear(d) + "_" + ISOWeek.GetWeekOfYear(d) + "\t" + week + "\n";
		return season == 0 ? lines : lines + "season" + d.Year + "_" + ((d.Month - 1) / 3 + 1) + "\t" + season + "\n";
	}

	[Fact]
	public void WeeklySeasonAndHallOfFameListTwoDevicesNonStopScores()
	{
		using (HostRun run = new HostRun())
		{
			// No scores yet: every tab shows the empty state.
			string[] empty = Screens(run, "a", RankTabs);
			foreach (string tab in empty)
			{
				Assert.Contains("UI/Rank/_MyRank: -", tab);
				Assert.Contains("UI/Rank/_MyScore: 0", tab);
				Assert.DoesNotContain("Page/Grid/", tab);
			}

			// A second device is a second user; the NonStop scores are put in the server's store.
			Screens(run, "b");
			DateTime now = DateTime.Now;
			string store = File.ReadAllText(run.Store);
			string[] names = store.Split('\n').Where(l => l.StartsWith("nickname\t")).Select(l => l.Substring(9)).ToArray();
			store = store.Replace("userid\tU0001\n", "userid\tU0001\n" + Scores(now, 1200, 5200) + Scores(now.AddDays(-7), 900))
				.Replace("userid\tU0002\n", "userid\tU0002\n" + Scores(now, 3400, 3400));
			File.WriteAllText(run.Store, store);

			string[] s = Screens(run, "a", RankTabs);
			Assert.Contains("Week01/_nameLabel: " + names[1], s[0]);
			Assert.Contains("Week01/_scoreLabel: 3,400", s[0]);
			Assert.Contains("Week02/_nameLabel: " + names[0], s[0]);
			Assert.Contains("Week02/_scoreLabel: 1,200", s[0]);
			Assert.Contains("UI/Rank/_MyRank: 2", s[0]);
			Assert.Contains("UI/Rank/_MyScore: 1200", s[0]);

			Assert.Contains("total01/_nameLabel: " + names[0], s[1]);
			Assert.Contains("total01/_scoreLabel: 5,200", s[1]);
			Assert.Contains("total02/_nameLabel: " + names[1], s[1]);
			Assert.Contains("UI/Rank/_MyRank: 1", s[1]);
			Assert.DoesNotContain("WeekTab/Page", s[1]);

			// Each week's best, newest first.
			Assert.Contains("Honor00/_weekLabel: Week " + ISOWeek.GetWeekOfYear(now), s[2]);
			Assert.Contains("Honor00/_nameLabel: " + names[1], s[2]);
			Assert.Contains("Honor01/_weekLabel: Week " + ISOWeek.GetWeekOfYear(now.AddDays(-7)), s[2]);
			Assert.Contains("Honor01/_nameLabel: " + names[0], s[2]);
		}
	}
}
