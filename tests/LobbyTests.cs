/*
 * Starts the host through HostRun on returning-player devices, types commands up to and past the
 * lobby, and checks the printed screens and the server store file afterwards. Each test works in a
 * fresh temporary folder that HostRun deletes on dispose. Later plays in a test reuse the same
 * device and store, so they see what earlier plays saved.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class LobbyTests
{
	/// <summary>
	/// Splits the store at "[user]" and takes the first record whose device line matches. The
	/// trailing newline keeps "device-t1" from matching "device-t10". It throws if no record
	/// matches.
	/// </summary>
	static string StoreUser(HostRun run, string device)
	{
		return File.ReadAllText(run.Store).Split("[user]").First(u => u.Contains("deviceid\tdevice-" + device + "\n"));
	}

	[Fact]
	public void LobbyShowsThePlayerAttendanceThenPackageQuestRewardPaysAndBackKeyAsksToExit()
	{
		using (HostRun run = new HostRun())
		{
			// No User record is written, so the asserted labels are a new account's: 5,000 coins
			// and no cash, unlike User's 50.
			string device = run.Returning("d", "MyFigures\t11000000");
			string output = run.Play(device, null, HostRun.ToLobby.Concat(new[] { "screen", "tap UIAttendance.ClosePopup", "screen",
				"tap UIPackagePopup.OnClose", "tap UITopMenu.OnBtnQuest", "tap a007/RewardButton", "wait 2", "screen",
				"tap UITopMenu.QuestClose", "key escape", "screen", "tap OkButton" }).ToArray());
			Assert.DoesNotContain("Exception", output);
			// s[0] is the lobby with attendance, s[1] after closing it, s[2] the quests after the
			// reward (5,000 + 2,000 = 7,000), and s[3] the exit popup.
			string[] s = HostRun.Shown(output);
			Assert.Matches(@"UI/WaitingRoom/SidoBox: \S", s[0]);
			foreach (string shown in new[] { "_playerLevelLabel: 1", "_ExpLabel: 0%", "MoneyLabel: 5,000", "CashLabel: 0", "_UserTicket: 5",
				"_ticketLabel: MAX", "UI/AttendPopup/Stamps/CheckMark: [attend_stamp]" })
				Assert.Contains(shown, s[0]);
			Assert.DoesNotContain("Stamps/Day1", s[0]);
			Assert.DoesNotContain("PackagePopup", s[0]);
			Assert.Contains("UI/PackagePopup/PopupImage: [event_en.png]", s[1]);
			Assert.DoesNotContain("AttendPopup", s[1]);
			Assert.Equal(8, s[2].Split('\n').Count(l => l.Contains("QuestPopup/ScrollView/Grid/") && l.Contains("/Content: ")));
			Assert.Contains("Grid/c007/CompleteMark", s[2]);
			Assert.Contains("MoneyLabel: 7,000", s[2]);
			Assert.Contains("UI/WaitingRoom/ExitPopup/ExitText: Do you want to exit the game?", s[3]);
			Assert.Contains("gamecoin\t7000\n", StoreUser(run, "d"));

			// Left through the exit popup's OK; the same day again: no attendance (so no package popup), the reward stays taken.
			string again = HostRun.Shown(run.Play(device, null, HostRun.ToLobby.Concat(new[] { "tap UITopMenu.OnBtnQuest", "screen" }).ToArray()))[0];
			Assert.DoesNotContain("AttendPopup", again);
			Assert.DoesNotContain("PackagePopup", again);
			Assert.Contains("Grid/c007/CompleteMark", again);
			Assert.Contains("MoneyLabel: 7,000", again);

			// Left while the quest upload cannot reach the server: the game stays, with the network error notice.
			using (FaultyLink link = new FaultyLink(run.Store, (path, n) => path == "/lobby/select" ? "" : null))
				s = HostRun.Shown(run.Play(device, link.Url, HostRun.ToLobby.Concat(new[] { "key escape", "tap OkButton", "screen" }).ToArray()));
			Assert.Contains("MESSAGE_BOX/NoticeText: A network error occurred. Please try again later.", Assert.Single(s));
		}
	}

	[Fact]
	public void QuestsCompleteByStageStarsAndScoreOwnedCharactersAndLevel()
	{
		using (HostRun run = new HostRun())
		{
			// Local date of the day before, so today's login is the next day and advances
			// attendance from day 2 to the third stamp.
			string yesterday = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
			// Stage 1: 2 normal stars, 1 hard star, best score 500; stage 3: 3 normal stars; two characters owned.
			string device = run.Returning("q", "stage_0\t2100500", "stage_2\t3000000", "MyFigures\t11000000");
			// Replaces the store so it holds only this player, at level 5.
			File.WriteAllText(run.Store, HostRun.User("q", 5, 1000, more: "attend_day\t2\nattend_date\t" + yesterday + "\n"));
			string s = HostRun.Shown(run.Play(device, null, HostRun.ToLobby.Concat(new[] { "tap UITopMenu.OnBtnQuest", "screen" }).ToArray()))[0];
			// 1 stage 1 normal clear, 2 stage 3 three stars, 5 stage 1 hard clear, 7 two characters, 8 level 5 are complete;
			// 3 score 10,000, 4 boss of stage 7, 6 ten normal stars are not.
			foreach (string item in new[] { "a001", "a002", "b003", "b004", "a005", "b006", "a007", "a008" })
				Assert.Contains("Grid/" + item + "/Content: ", s);
			// Complete quests carry an "a" prefix, and each of the five shows a reward button.
			Assert.Equal(5, s.Split('\n').Count(l => l.EndsWith("/RewardButton: [quest_reward]")));
			// Attendance the next day: the third stamp.
			Assert.Contains("Stamps/CheckMark: ", s);
			Assert.Contains("Stamps/Day1: ", s);
			Assert.Contains("Stamps/Day2: ", s);
			Assert.DoesNotContain("Stamps/Day3", s);
		}
	}

	[Fact]
	public void TicketsComeBackOneEachTenMinutesUpToTheMaximum()
	{
		using (HostRun run = new HostRun())
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// The folder does not exist until Returning runs, and the store is written before
			// that.
			Directory.CreateDirectory(run.Folder);
			// One player's next ticket was due 5 minutes ago, the other's 50 minutes ago.
			File.WriteAllText(run.Store, HostRun.User("t1", tickets: 3, more: "ticketdue\t" + (now - 300) + "\n")
				+ HostRun.User("t2", tickets: 4, more: "ticketdue\t" + (now - 3000) + "\n"));
			string one = HostRun.Shown(run.Play(run.Returning("t1"), null, HostRun.ToLobby.Concat(new[] { "wait 3", "screen" }).ToArray()))[0];
			Assert.Contains("_UserTicket: 4", one);
			Assert.Matches(@"_ticketLabel: [0-4]:\d\d", one);
			Assert.Contains("ticket\t4\n", StoreUser(run, "t1"));

			string full = HostRun.Shown(run.Play(run.Returning("t2"), null, HostRun.ToLobby.Concat(new[] { "wait 3", "screen" }).ToArray()))[0];
			Assert.Contains("_UserTicket: 5", full);
			Assert.Contains("_ticketLabel: MAX", full);
			Assert.Contains("ticket\t5\n", StoreUser(run, "t2"));
			Assert.DoesNotContain("ticketdue", StoreUser(run, "t2"));
		}
	}
}
