using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>
/// Story stage 1 played from the lobby with attacks timed to the chart (see Chart). A note spawns a 4-beat bar ahead, 2 s at
/// the chart's 120 BPM.
/// </summary>
public class StageTests : IClassFixture<StageTests.Runs>
{
	const int Count = 135, Early = -7, Late = 7;		// the 3-2-1 count in frames; tap offsets for GREAT, GOOD (Chart.OnTime: PERFECT)

	readonly Runs _runs;

	public StageTests(Runs runs) { _runs = runs; }

	[Fact]
	public void AStagePlaysFromTheLobbyToTheResultWithTheHudCounting()
	{
		HostRun.Result played = _runs.Played.Value;
		string[] screens = played.Screens;
		Assert.DoesNotContain("Exception", played.Output);
		Assert.Contains("UI/Game/Score: 404", screens[0]);
		Assert.Contains("UI/Game/GameHit/Combo: 1", screens[0]);
		Assert.Contains("UI/Game/Gold: 3", screens[0]);
		// The second enemy passes: it hurts the player and the combo is gone.
		Assert.Contains("Effect/Miss: MISS", screens[1]);
		Assert.DoesNotContain("Combo", screens[1]);
		// Paused for 2 s nothing moves; Continue counts 3 before the music goes on.
		Assert.Equal(screens[4], screens[5]);
		Assert.Contains("UI/Counter/Count: 3", screens[6]);
		string end = screens[7];
		Assert.Contains("UI/Game/Score: 5,685", end);
		Assert.Contains("UI/Game/Gold: 44", end);
		Assert.Contains("UI/Game/GameHit/Combo: 14", end);
		Assert.Contains("UI/GameResult/Score: 5,685", end);
		Assert.Contains("UI/GameResult/MaxCombo: 14", end);
		Assert.Contains("ticket\t4", played.Store);

		// A restart from the pause menu that cannot reach the server: the network error notice.
		using (HostRun run = new HostRun())
		{
			string device = run.Returning(), output;
			using (FaultyLink link = new FaultyLink(run.Store, (path, n) => path == "/stage/start" && n > 1 ? "" : null))
				output = run.Play(device, link.Url, HostRun.ToStage(0).Concat(new[] { "wait 6", "tap UIGame.OnBtnPause", "tap UIGamePause.OnBtnRestart",
					"tap UINoticeBox.GoRestart", "wait 1", "screen" }).ToArray());
			Assert.Contains("MESSAGE_BOX/NoticeText: A network error occurred. Please try again later.", HostRun.Shown(output)[0]);
		}
	}

	[Fact]
	public void TheTimingAgainstTheChartGivesTheJudgement()
	{
		string[] screens = _runs.Played.Value.Screens;
		Assert.Matches("Effect/Perfect: PERFECT|Effect/Critical: CRITICAL", screens[0]);
		Assert.Contains("Effect/Great: GREAT", screens[2]);
		Assert.Contains("Effect/Good: GOOD", screens[3]);
		string end = screens[7];
		foreach (string count in new[] { "Perfect: 13", "Excellent: 0", "Great: 1", "Good: 1", "Miss: 1" })
			Assert.Contains("UI/GameResult/" + count, end);
		Assert.Contains("UI/GameResult/Good: 16", _runs.AllLate.Value.Screens.Last());
	}

	[Fact]
	public void TheScoreIsTheJudgementsWithTheComboBonusAndTheStar()
	{
		// 0 = the missed enemy.
		int[] played = new[] { 400, 0, 200, 100 }.Concat(Enumerable.Repeat(400, 12)).ToArray();
		Assert.Contains("UI/Game/Score: " + Score(played).ToString("N0", CultureInfo.InvariantCulture), _runs.Played.Value.Screens.Last());
		Assert.Contains("UI/Game/Score: " + Score(Enumerable.Repeat(100, 16)).ToString("N0", CultureInfo.InvariantCulture),
			_runs.AllLate.Value.Screens.Last());
	}

	[Fact]
	public void MissionStarsCountFromTheFirstMission()
	{
		// Stage 1's missions: clear, hit 15 times (GREAT or GOOD), a 10 combo. All perfect but two misses the second one:
		// one star; all GOOD: three.
		Assert.Contains("stage_0\t1005685", _runs.Played.Value.Prefs);
		Assert.Contains("mission_0\t100", _runs.Played.Value.Store);
		Assert.Contains("stage_0\t3001761", _runs.AllLate.Value.Prefs);
		Assert.Contains("mission_0\t300", _runs.AllLate.Value.Store);
	}

	static int Score(IEnumerable<int> bases) { return (int)Math.Floor(Chart.Points(bases)); }

	// ------------------------------------------------------------------ the runs

	public sealed class Runs
	{
		public readonly Lazy<HostRun.Result> Played = new Lazy<HostRun.Result>(() =>
		{
			List<double> enemies = Chart.Notes(1);
			Chart s = new Chart(HostRun.ToStage(0))
				.At(enemies[0], "tap UIGame.OnBtnAttack", Chart.OnTime).At(enemies[0] + 0.3, "screen")
				.At(enemies[1] + 0.6, "screen")
				.At(enemies[2], "tap UIGame.OnBtnAttack", Early).At(enemies[2] + 0.3, "screen")
				.At(enemies[3], "tap UIGame.OnBtnAttack", Late).At(enemies[3] + 0.3, "screen")
				.At(8.5, "screen").At(8.5, "tap UIGame.OnBtnPause");
			// Paused 2 s, then Continue: the music goes on from there after the count.
			s.Commands.AddRange(new[] { "wait 2", "screen", "tap UIGamePause.OnBtnContinue", "screen" });
			s.Frame = (int)Math.Round(8.5 * Chart.Fps) - Count + 1;
			return Play(s.Strike(enemies.Skip(4), Chart.OnTime));
		});

		public readonly Lazy<HostRun.Result> AllLate = new Lazy<HostRun.Result>(() => Play(new Chart(HostRun.ToStage(0)).Strike(Chart.Notes(1), Late)));

		/// <summary>Looks once the stage has ended; the device has never selected a pet.</summary>
		static HostRun.Result Play(Chart s)
		{
			using (HostRun run = new HostRun())
				return run.Played(run.Returning(), s.At(36, "screen").Commands.ToArray());
		}
	}
}
