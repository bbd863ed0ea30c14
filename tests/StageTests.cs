using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Story stage 1 (chart normal_1: 16 enemies, a coin, a bomb, a box, a star, a potion) played from the lobby with attacks
/// timed to the chart. A note reaches the hit line at its second in the chart (it spawns a 4-beat bar ahead, 2 s at the
/// chart's 120 BPM). The game runs 45 frames a second and a tap takes one; the music starts 203 frames after the ticket
/// tap (the stage panel's 0.5 s, the loading's 1 s, the 3-2-1 count's 3 s). A swing lands on the next frame's physics step.
/// </summary>
public class StageTests : IClassFixture<StageTests.Runs>
{
	const int Fps = 45, MusicStart = 203, Count = 135;
	const int OnTime = -1, Early = -7, Late = 7;		// tap offsets in frames: PERFECT, GREAT, GOOD

	readonly Runs _runs;

	public StageTests(Runs runs) { _runs = runs; }

	[Fact]
	public void AStagePlaysFromTheLobbyToTheResultWithTheHudCounting()
	{
		Run played = _runs.Played.Value;
		List<string> screens = played.Screens;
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
	}

	[Fact]
	public void TheTimingAgainstTheChartGivesTheJudgement()
	{
		List<string> screens = _runs.Played.Value.Screens;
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
		// PERFECT 400, GREAT 200, GOOD 100, each plus 1%; from a combo of 10 half the combo more; 0 = the missed enemy.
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

	static int Score(IEnumerable<int> bases)
	{
		double score = 100;		// the star item
		int combo = 0;
		foreach (int b in bases)
		{
			combo = b == 0 ? 0 : combo + 1;
			score += b * 1.01 + (combo >= 10 ? combo * 0.5 : 0);
		}
		return (int)Math.Floor(score);
	}

	// ------------------------------------------------------------------ the runs

	public sealed class Run
	{
		public string Output, Prefs, Store;

		/// <summary>What each `screen` printed, in order.</summary>
		public List<string> Screens
		{
			get { return Output.Split("\n> ").Where(c => c.StartsWith("screen")).ToList(); }
		}
	}

	public sealed class Runs
	{
		public readonly Lazy<Run> Played = new Lazy<Run>(() =>
		{
			List<double> enemies = Notes(1);
			Schedule s = new Schedule()
				.At(enemies[0], "tap UIGame.OnBtnAttack", OnTime).At(enemies[0] + 0.3, "screen")
				.At(enemies[1] + 0.6, "screen")
				.At(enemies[2], "tap UIGame.OnBtnAttack", Early).At(enemies[2] + 0.3, "screen")
				.At(enemies[3], "tap UIGame.OnBtnAttack", Late).At(enemies[3] + 0.3, "screen")
				.At(8.5, "screen").Pause(8.5, 2);
			return Play(BoxAndAll(s, enemies.Skip(4), OnTime));
		});

		public readonly Lazy<Run> AllLate = new Lazy<Run>(() => Play(BoxAndAll(new Schedule(), Notes(1), Late)));

		/// <summary>Taps each enemy at the offset and strikes the box on time, then looks once the stage has ended.</summary>
		static Schedule BoxAndAll(Schedule s, IEnumerable<double> enemies, int frames)
		{
			double box = Notes(3).Single();
			foreach (double sec in enemies)
			{
				if (box < sec) { s.At(box, "tap UIGame.OnBtnAttack", OnTime); box = double.MaxValue; }
				s.At(sec, "tap UIGame.OnBtnAttack", frames);
			}
			return s.At(36, "screen");
		}

		static Run Play(Schedule s)
		{
			using (HostRun run = new HostRun())
			{
				Directory.CreateDirectory(run.Device());
				File.WriteAllText(Path.Combine(run.Device(), "playerprefs.txt"), "Tutorial\t31\n");		// a returning player
				Run r = new Run { Output = run.Play(run.Device(), null, s.Commands.ToArray()) };
				r.Prefs = File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt"));
				r.Store = File.ReadAllText(run.Store);
				return r;
			}
		}
	}

	/// <summary>The seconds at which the chart's notes of a type reach the hit line.</summary>
	static List<double> Notes(int type)
	{
		string[] lines = File.ReadAllLines(Path.Combine(Host.Root, "data", "Resources", "NoteData", "normal_1.txt"));
		return lines.Skip(3).Select(l => l.Split(',')).Where(f => f.Length > 3 && int.Parse(f[1]) == type)
			.Select(f => double.Parse(f[3], CultureInfo.InvariantCulture)).ToList();
	}

	/// <summary>Typed commands on the music's clock, counted in frames from the music's start.</summary>
	sealed class Schedule
	{
		public readonly List<string> Commands = HostRun.ToLobby.Concat(new[]
			{ "tap UIWaitingRoom.OnBtnStartGame", "wait 2", "tap UIWorldMap.OnClickStagePopup 0", "wait 2", "tap UIStartPanel.TicketUsed" }).ToList();
		int _frame = -MusicStart;

		public Schedule At(double music, string command, int frames = 0)
		{
			int f = (int)Math.Round(music * Fps) + frames;
			if (f > _frame) Commands.Add("wait " + ((f - _frame) / (double)Fps).ToString("0.000000", CultureInfo.InvariantCulture));
			_frame = Math.Max(f, _frame) + (command.StartsWith("tap") ? 1 : 0);
			Commands.Add(command);
			return this;
		}

		/// <summary>Pauses at a music time, looks after some seconds, continues: the music goes on from there after the count.</summary>
		public Schedule Pause(double music, double seconds)
		{
			At(music, "tap UIGame.OnBtnPause");
			Commands.AddRange(new[] { "wait " + seconds.ToString(CultureInfo.InvariantCulture), "screen", "tap UIGamePause.OnBtnContinue", "screen" });
			_frame = (int)Math.Round(music * Fps) - Count + 1;
			return this;
		}
	}
}
