using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

/// <summary>
/// Story stage 1 played to its end from the start command, every enemy and the box struck on time (see Chart): the result,
/// /stage/end, the roulette and the way back to the world map; a failed stage, its restart and the way back to the lobby.
/// </summary>
public class ResultTests : IClassFixture<ResultTests.Runs>
{
	// A new player on the server: 5000 coins, no cash, 5 tickets, level 1, no exp.
	const int Coins = 5000, Cash = 0, Tickets = 5;
	// All 16 enemies PERFECT.
	static readonly double Points = Chart.Points(Enumerable.Repeat(400, 16));
	static readonly int Score = (int)Points;
	// Exp: the music's seconds at the end (the last note at 32 s plus a bar of 2 s) times 1 + 0.5 per note level above 1
	// (stage 1 normal: "*"), plus figure 0's passive 17 at level 1 (5%), floored.
	static readonly int Gain = (int)Math.Floor(34 * (1 + 0.5 * (1 - 1)) * 1.05);

	readonly Runs _runs;

	public ResultTests(Runs runs) { _runs = runs; }

	[Fact]
	public void AClearedStageShowsItsResultReportsItAndTheRoulettePaysOneRewardBackOnTheWorldMap()
	{
		HostRun.Result run = _runs.Cleared.Value;
		Assert.DoesNotContain("Exception", run.Output);
		string result = run.Screens[0], roulette = run.Screens[1], map = run.Screens[2];
		foreach (string shown in new[] { "Score: " + Score.ToString("N0", CultureInfo.InvariantCulture), "Perfect: 16", "Miss: 0", "MaxCombo: 16",
			"LevelBonus: Level Bonus 0%", "Grade/Star1: [hon_inplay_59]", "Grade/Mission2: Hit enemies 15 times", "AllPerfect: [result_allperfect]",
			"NewRecord: [result_newrecord]" })
			Assert.Contains("UI/GameResult/" + shown, result);
		Assert.DoesNotContain("Grade/Star2", result);
		Assert.DoesNotContain("RestartButton", result);
		int gold = int.Parse(Value(result, "UI/GameResult/Gold"));
		Assert.Equal(Value(result, "UI/Game/Gold"), gold.ToString());
		// One star and the score, in prefs, on the server and on the map.
		Assert.Contains("stage_0\t100" + Score + "\n", run.Prefs);
		Assert.Equal(Score.ToString(), Field(run.Store, "stage_0"));
		Assert.Equal("100", Field(run.Store, "mission_0"));
		Assert.Contains("UI/WorldMap/Stage1/Stars/Star1: [hon_w_20]", map);
		Assert.DoesNotContain("Stage1/Stars/Star2", map);

		// The roulette's one reward (e.g. "500 Coin") on top of the stage's gold and exp.
		string[] reward = Value(roulette, "UI/Roulette/Result/RewardText").Split(' ');
		int amount = int.Parse(reward[0]);
		int coins = Coins + gold + (reward[1] == "Coin" ? amount : 0), exp = Gain + (reward[1] == "Exp" ? amount : 0);
		Assert.Equal(coins.ToString(), Field(run.Store, "gamecoin"));
		Assert.Equal((Cash + (reward[1] == "Cash" ? amount : 0)).ToString(), Field(run.Store, "mycash"));
		Assert.Equal((Tickets - 1 + (reward[1] == "Ticket" ? amount : 0)).ToString(), Field(run.Store, "ticket"));
		Assert.Equal(exp.ToString(), Field(run.Store, "exp"));
		Assert.Equal(LevelOf(exp).ToString(), Field(run.Store, "level"));
		Assert.Equal(coins.ToString("N0", CultureInfo.InvariantCulture), Value(map, "UI/TopMenu/MoneyLabel"));
		Assert.Equal(Field(run.Store, "mycash"), Value(map, "UI/TopMenu/CashLabel"));
		Assert.Equal(Field(run.Store, "ticket"), Value(map, "UI/TopMenu/_UserTicket"));
		Assert.Equal(Field(run.Store, "level"), Value(map, "UI/TopMenu/_playerLevelLabel"));

		// The map shows no stage popup; opened again, it has the new best, one row per ranked player and the own flag (country 05).
		Assert.DoesNotContain("StagePopup", map);
		Assert.Contains("UI/StagePopup/BestScore: " + Score.ToString("N0", CultureInfo.InvariantCulture), run.Screens[3]);
		Assert.Single(run.Screens[3].Split('\n'), l => l.Contains("RankGrid/") && l.Contains("/_nameLabel: "));
		Assert.Contains("UI/StagePopup/MyRank/_nationFlag: [05]", run.Screens[3]);
	}

	[Fact]
	public void AFailedStageShowsTheFailResultRestartsForATicketAndGoesBackToTheLobby()
	{
		HostRun.Result run = _runs.Failed.Value;
		Assert.DoesNotContain("Exception", run.Output);
		Assert.Contains("UI/GameResult/Miss: 10", run.Screens[0]);
		Assert.Contains("UI/GameResult/Score: 0", run.Screens[0]);
		Assert.Contains("UI/GameResult/RestartButton: [btn_restart]", run.Screens[0]);
		Assert.DoesNotContain("UI/GameResult/Grade", run.Screens[0]);
		Assert.Contains("NoticeText: Restart? This uses 1 ticket(s).", run.Screens[1]);
		// The restart reloads the stage: the HUD from zero, no result, a second start on the server.
		Assert.Equal(2, run.Output.Split("GameManager Start!").Length - 1);
		Assert.Contains("UI/Game/Score: 0", run.Screens[2]);
		Assert.DoesNotContain("UI/GameResult", run.Screens[2]);
		Assert.Contains("UI/GameResult/Miss: 10", run.Screens[3]);
		Assert.Equal((Tickets - 2).ToString(), Field(run.Store, "ticket"));
		// OK: the lobby (top menu), then the map without stars; nothing saved.
		Assert.Contains("UI/TopMenu/_UserTicket: " + (Tickets - 2), run.Screens[4]);
		Assert.DoesNotContain("UI/GameResult", run.Screens[4]);
		Assert.DoesNotContain("Stage1/Stars", run.Screens[4]);
		Assert.DoesNotContain("stage_0", run.Prefs);
		Assert.DoesNotContain("stage_0", run.Store);
		Assert.Equal("000", Field(run.Store, "mission_0"));
		// A fail, its restart, then a clear: the cleared result without the restart button, with its badge.
		string cleared = _runs.FailedThenCleared.Value.Screens[1];
		Assert.Contains("UI/GameResult/AllPerfect: [result_allperfect]", cleared);
		Assert.DoesNotContain("RestartButton", cleared);
	}

	[Fact]
	public void TheBossFallsToTheEnemiesStruckIntoItButNotWhenMostPass()
	{
		// Stage 7's chart boss_normal: 34 enemies, the boss 500 HP; its death (25 struck) ends the stage, meets mission 1 (a star)
		// and, all struck perfect, shows the all-perfect badge.
		HostRun.Result all = Runs.Boss(1), few = Runs.Boss(3);
		Assert.DoesNotContain("Exception", all.Output + few.Output);
		Assert.Contains("UI/Game/_bossHpSlider: 0.00", all.Screens[0]);
		Assert.Contains("UI/GameResult/Grade/Star1: [hon_inplay_59]", all.Screens[0]);
		Assert.Contains("UI/GameResult/AllPerfect: [result_allperfect]", all.Screens[0]);
		Assert.Equal("100", Field(all.Store, "mission_6"));
		Assert.Matches(@"_bossHpSlider: 0\.[1-9]", few.Screens[0]);
		Assert.DoesNotContain("Grade/Star1", few.Screens[0]);
		Assert.DoesNotContain("UI/GameResult/All", few.Screens[0]);

		// On extreme (level 10, hard cleared) all perfect pays 20 cash; its reward request cut off: the network error notice.
		using (HostRun run = new HostRun())
		{
			string device = run.Returning("device", "stage_6\t1100000"), output;
			File.WriteAllText(run.Store, HostRun.User("device", 10, 4500));
			Chart chart = new Chart(HostRun.ToStage(6));
			foreach (double sec in Chart.Notes(1, "boss_exhard")) chart.At(sec, "tap UIGame.OnBtnAttack", Chart.OnTime);
			using (FaultyLink link = new FaultyLink(run.Store, (path, n) => path == "/reward/put" ? "" : null))
				output = run.Play(device, link.Url, chart.Commands.Concat(new[] { "wait 8", "screen" }).ToArray());
			string extreme = HostRun.Shown(output)[0];
			Assert.Contains("UI/GameResult/AllPerfect: [result_allperfect]", extreme);
			Assert.Contains("MESSAGE_BOX/NoticeText: A network error occurred. Please try again later.", extreme);
		}
	}

	[Fact]
	public void StarsAndTheBestScoreAreKeptWhenThePlayDoesWorse()
	{
		// Saved: 3 stars and 9999 on normal; this play: 1 star, less.
		HostRun.Result run = _runs.Seeded.Value;
		Assert.Contains("stage_0\t3009999\n", run.Prefs);
		Assert.Equal("9999", Field(run.Store, "stage_0"));
		Assert.Equal("300", Field(run.Store, "mission_0"));
		Assert.DoesNotContain("NewRecord", run.Screens[0]);
	}

	[Fact]
	public void TheLevelBonusRaisesTheScoreAndTheExpGainLevelsUpByTheTable()
	{
		// Level 2 (1% bonus) at 280 exp: the gain passes level 3's threshold.
		HostRun.Result run = _runs.Seeded.Value;
		int bonus = int.Parse(Levels().Single(l => l.Level == 2).Row.Element("BonusScore").Value);
		float score = (float)Points;
		Assert.Contains("UI/GameResult/LevelBonus: Level Bonus " + bonus + "%", run.Screens[0]);
		Assert.Contains("UI/GameResult/Score: " + ((int)(score + score * bonus * 0.01f)).ToString("N0", CultureInfo.InvariantCulture), run.Screens[0]);
		Assert.Equal((280 + Gain).ToString(), Field(run.Store, "exp"));
		Assert.Equal(3, LevelOf(280 + Gain));
		Assert.Equal("3", Field(run.Store, "level"));
		Assert.Contains("PlayerLv\t3\n", run.Prefs);
		Assert.Contains("UI/LevelupEffect(Clone): [levelup]", run.Screens[0]);
	}

	// ------------------------------------------------------------------ helpers

	static IEnumerable<(int Level, XElement Row)> Levels()
	{
		return XDocument.Load(Path.Combine(Host.Root, "data", "patch", "gametable", "UserLevel.xml")).Root.Elements("Class")
			.Select(r => (int.Parse(r.Element("UserLevel").Value), r));
	}

	/// <summary>The highest level whose EXP threshold the total reaches.</summary>
	static int LevelOf(int exp)
	{
		return Levels().Where(l => int.Parse(l.Row.Element("EXP").Value) <= exp).Max(l => l.Level);
	}

	static string Value(string screen, string path)
	{
		return screen.Split('\n').Single(l => l.StartsWith(path + ": ")).Substring(path.Length + 2);
	}

	/// <summary>A field of the player (the store's only user).</summary>
	static string Field(string store, string key)
	{
		return store.Split('\n').Single(l => l.StartsWith(key + "\t")).Substring(key.Length + 1);
	}

	public sealed class Runs
	{
		static readonly string[] AllOnTime = new Chart(HostRun.ToStage(0)).Strike(Chart.Notes(1), Chart.OnTime).Commands.ToArray();

		public readonly Lazy<HostRun.Result> Cleared = new Lazy<HostRun.Result>(() => Play(null, AllOnTime.Concat(new[] { "wait 4.5", "screen",
			"tap UI/GameResult/OkButton", "wait 1", "tap StopButton", "wait 4", "screen", "tap UI/Roulette/Result/OkButton", "wait 6", "screen",
			"tap UIWorldMap.OnClickStagePopup 0", "wait 2", "screen" })));

		public readonly Lazy<HostRun.Result> Failed = new Lazy<HostRun.Result>(() => Play(null, HostRun.ToStage(0).Concat(new[] { "wait 40", "screen",
			"tap RestartButton", "screen", "tap UINoticeBox.GoRestart", "wait 5", "screen", "wait 40", "screen", "tap UI/GameResult/OkButton", "wait 5", "screen" })));

		public readonly Lazy<HostRun.Result> FailedThenCleared = new Lazy<HostRun.Result>(() => Play(null, new Chart(HostRun.ToStage(0)
			.Concat(new[] { "wait 40", "screen", "tap RestartButton", "tap UINoticeBox.GoRestart" }), 135).Strike(Chart.Notes(1), Chart.OnTime)
			.Commands.Concat(new[] { "wait 4.5", "screen" })));

		public readonly Lazy<HostRun.Result> Seeded = new Lazy<HostRun.Result>(() => Play(run =>
		{
			run.Play(run.Device(), null, HostRun.ToLobby);
			File.AppendAllText(Path.Combine(run.Device(), "playerprefs.txt"), "stage_0\t3009999\n");
			string store = File.ReadAllText(run.Store).Replace("level\t1\n", "level\t2\n").Replace("exp\t0\n", "exp\t280\n");
			File.WriteAllText(run.Store, store + "stage_0\t9999\nmission_0\t300\n");
		}, AllOnTime.Concat(new[] { "wait 4.5", "screen" })));

		/// <summary>Stage 7 (the first boss) with every n-th enemy of its chart struck on time.</summary>
		public static HostRun.Result Boss(int n)
		{
			Chart chart = new Chart(HostRun.ToStage(6));
			foreach (double sec in Chart.Notes(1, "boss_normal").Where((sec, i) => i % n == 0)) chart.At(sec, "tap UIGame.OnBtnAttack", Chart.OnTime);
			return Play(null, chart.Commands.Concat(new[] { "wait 8", "screen" }));
		}

		static HostRun.Result Play(Action<HostRun> before, IEnumerable<string> commands)
		{
			using (HostRun run = new HostRun { Options = "--seed 7" })
			{
				run.Returning();
				if (before != null) before(run);
				return run.Played(run.Device(), commands.ToArray());
			}
		}
	}
}
