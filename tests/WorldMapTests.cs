/*
 * Seeds a returning player's local stage records and a server store that already holds a rival
 * user, then drives the game from the lobby to stage 3's popup on the world map. The first run
 * checks the stars drawn from the saved records, the popup's details and the ranking built from
 * the rival's score, and that starting the stage spends a ticket. The test then edits the player's
 * own server section and plays again to check the locked and selectable difficulties and the
 * refusal to start without tickets.
 */
using System.IO;
using System.Linq;
using Xunit;

public class WorldMapTests
{
	/// <summary>
	/// Every run opens the world map from the lobby and taps stage 3 to bring up its popup.
	/// </summary>
	static readonly string[] ToStage3 = HostRun.ToLobby.Concat(new[] { "tap UIWaitingRoom.OnBtnStartGame", "wait 3", "tap Stage3", "wait 2" }).ToArray();

	[Fact]
	public void MapShowsSavedStarsAndThePopupStartsTheStageWithATicketOnly()
	{
		using (HostRun run = new HostRun())
		{
			// A returning player with records for stages 1 and 3, and a rival on the server with a score on stage 3.
			Directory.CreateDirectory(run.Device());
			File.WriteAllText(Path.Combine(run.Device(), "playerprefs.txt"), "Tutorial\t31\nstage_0\t1000120\nstage_2\t2130450\n");
			File.WriteAllText(run.Store, "[user]\nuserid\tR0001\ndeviceid\tother\nnickname\tRival\nlevel\t7\nexp\t2100\nticket\t5\nSelectCountry\t12\nstage_2\t900\n");

			// Splitting on the echoed screen command leaves the output before the first screen in
			// a[0], so a[1] is the first screen.
			string[] a = run.Play(run.Device(), null, ToStage3.Concat(new[] { "tap HardButton", "screen", "tap UIStartPanel.TicketUsed", "wait 0.2", "screen", "wait 3" }).ToArray()).Split("> screen");
			Assert.Contains("UI/WorldMap/Stage1/Stars/Star1: [hon_w_20]", a[1]);
			Assert.DoesNotContain("Stage1/Stars/Star2", a[1]);
			Assert.DoesNotContain("Stage2/Stars", a[1]);
			Assert.Contains("UI/WorldMap/Stage3/Stars/Star3: [hon_w_04]", a[1]);
			// Level 1: only easy is open, the locked hard button takes no tap.
			foreach (string shown in new[] { "StageTitle: Stage 3", "MusicTitle: Track 3", "MusicLevel: *\n", "BestScore: 450", "Mission1: Clear the stage",
				"StagePopup/Star2: [hon_inplay_59]", "Rank01/_nameLabel: Rival", "Rank01/_scoreLabel: 900", "Rank01/_nationFlag: [12]" })
				Assert.Contains(shown, a[1]);
			// The new player's default of 5 tickets drops to 4 after one start.
			Assert.Contains("_UserTicket: 4", a[2]);
			Assert.Contains("GoogleAnalytics: event Stage/Start/Stage3", a[2]);
			Assert.DoesNotContain("Exception", string.Join("", a));
			// The store begins with a section header, so users[0] is empty, users[1] the rival and
			// users[2] the player created at login.
			string[] users = File.ReadAllText(run.Store).Split("[user]\n");
			Assert.Contains("ticket\t4\n", users[2]);

			// No tickets left, level 10 and a score of its own: hard is preselected, normal can be picked, nothing starts.
			users[2] = users[2].Replace("ticket\t4", "ticket\t0").Replace("level\t1\n", "level\t10\n").Replace("exp\t0\n", "exp\t4500\n") + "stage_2\t800\n";
			File.WriteAllText(run.Store, string.Join("[user]\n", users));
			string[] b = run.Play(run.Device(), null, ToStage3.Concat(new[] { "screen", "tap NomalButton", "screen", "tap UIStartPanel.TicketUsed", "wait 3", "screen" }).ToArray()).Split("> screen");
			Assert.Contains("MusicLevel: ****", b[1]);
			Assert.Contains("MyRank/_rankLabel: 2", b[1]);
			Assert.Contains("MyRank/_scoreLabel: 800", b[1]);
			Assert.Contains("MusicLevel: **\n", b[2]);
			Assert.Contains("StagePopup/Star1: [hon_inplay_58]", b[2]);
			Assert.Contains("NoticeText: Not enough tickets.", b[3]);
			Assert.DoesNotContain("Stage/Start", string.Join("", b));
			Assert.Contains("ticket\t0\n", File.ReadAllText(run.Store).Split("[user]\n")[2]);
		}
	}
}
