/*
 * Drives the game host through scripted command lists and checks what it printed and saved. It
 * covers a new player's guided tutorial and its cash gift, options saved and read back across two
 * runs with the back key closing each screen, and stage 5's dialogue around a played chart.
 * Commands flattens loose strings and string arrays into one script, and Guide builds each guide
 * step. HostRun.Shown splits the output into one entry per screen command, so each asserted index
 * follows the order of screen commands in its script.
 */
using System.IO;
using System.Linq;
using Xunit;

public class OptionsTests
{
	/// <summary>
	/// Dismisses one message box and waits 0.2 seconds; Guide repeats this pair once per message
	/// before the guide arrow shows.
	/// </summary>
	static readonly string[] Close = { "tap UINoticeBox.OnClose", "wait 0.2" };

	static string[] Commands(params object[] parts)
	{
		// Each part is either one command or a string array spliced in place, so Commands("a",
		// new[] { "b", "c" }) gives a, b, c; a part of any other type fails the cast and throws.
		return parts.SelectMany(p => p is string s ? new[] { s } : (string[])p).ToArray();
	}

	/// <summary>The step's messages closed, the guide on screen, a tap on what it points at.</summary>
	static string[] Guide(int messages, string wait)
	{
		// Every call issues exactly one screen command. Guide(2, "1") yields seven commands: two
		// Close pairs, screen, the guide tap and wait 1. With zero messages only the last three
		// remain.
		return Enumerable.Repeat(Close, messages).SelectMany(c => c).Concat(new[] { "screen", "tap GuideButton", "wait " + wait }).ToArray();
	}

	[Fact]
	public void ANewPlayerIsLedThroughTheGuidesAndStep28PaysTenCash()
	{
		using (HostRun run = new HostRun())
		{
			string output = run.Play(run.Device(), null, Commands(new[] { "wait 2", "tap 05" }, HostRun.ToLobby,
				Guide(4, "2"), Guide(3, "1"), Guide(2, "3"), Guide(2, "1"), Guide(0, "2"), Guide(1, "2"), Guide(0, "1"),
				Guide(0, "6"), "tap UIPetShelf.ClosePopup", "wait 0.5", Guide(1, "2"), Guide(2, "0.5"), Guide(0, "1"),
				"screen", "tap NextButton", "tap NextButton", "tap NextButton", "tap EndButton", "wait 5", "screen", Guide(2, "2")));
			Assert.DoesNotContain("Exception", output);
			// Screens 0 to 10 come from the eleven Guide calls before the tutorial, 11 from the
			// first cut, 12 from after EndButton and 13 from the trailing Guide.
			string[] screens = HostRun.Shown(output);
			// Lobby, figure shelf, description (level up, back), top menu home, pet house, pet shop, coin draw, home, options, tutorial.
			string[] guides = { "Guard1", "Guard2_EN", "Guard3", "Guard4", "PetGuard3", "PetGuard", "PetGuard1", "PetGuard2_EN", "PetGuard3", "Guard5", "Guard6" };
			// guides has eleven entries, matching the eleven Guide calls that come before the
			// tutorial cuts.
			for (int i = 0; i < guides.Length; i++)
				Assert.Contains("GuideButton/Arrow: [" + guides[i] + "]", screens[i]);
			Assert.Contains("UIRoot/Tutorial/Cut1/Image: [tutorial_cut_01]", screens[11]);
			Assert.Contains("SIDO_MESSAGE/NoticeText: Tutorial complete! Here are 10 cash as a gift.", screens[12]);
			Assert.Contains("CashLabel: 10", screens[12]);
			Assert.Contains("GuideButton/Arrow: [PetGuard4]", screens[13]);
			Assert.Contains("GoogleAnalytics: screen WorldMap", output);
			Assert.Contains("mycash\t10\n", File.ReadAllText(run.Store));
			Assert.Contains("Tutorial\t31\n", File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt")));
		}
	}

	[Fact]
	public void OptionsAreSavedReadBackAfterARestartAndTheBackKeyClosesEachScreen()
	{
		using (HostRun run = new HostRun())
		{
			// A player past the tutorial, on a Korean-language device.
			run.Options = "--language Korean";
			// The first run starts from a returning player's device, and a[0] shows the exit popup
			// in Korean. The two escapes before a[2] leave no option popup and show the exit
			// popup, which is in English after the KoreanBtn tap.
			string first = run.Play(run.Returning(), null, Commands(HostRun.ToLobby,
				"key escape", "screen", "key escape", "tap UITopMenu.OnBtnOption", "screen",
				"tap KoreanBtn", "tap FrameHigh", "drag Volume -70", "drag Beat 25", "tap UIOptionPopup.OnClickCountry", "tap UI/OptionPopup/CountryPopup(Clone)/List/12",
				"key escape", "key escape", "screen", "key escape", "screen"));
			string[] a = HostRun.Shown(first);
			Assert.Contains("ExitPopup/ExitText: 게임을 종료하시겠습니까?", a[0]);
			Assert.Contains("UI/OptionPopup/Option/KoreanBtn/Text: 한국어", a[1]);
			Assert.Contains("UI/OptionPopup/Option/FrameLow: [x]", a[1]);
			Assert.Contains("ExitPopup/ExitText: Do you want to exit the game?", a[2]);
			Assert.DoesNotContain("OptionPopup", a[2]);
			Assert.DoesNotContain("ExitPopup", a[3]);
			string prefs = File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt"));
			// The second run must read these stored values back; b[1] checks them as the option
			// popup shows them.
			foreach (string saved in new[] { "Country\t10\n", "FrameCheck\t1\n", "Sound\t0.3\n", "BeatControl\t1\n", "SelectCountry\t12\n" })
				Assert.Contains(saved, prefs);

			// After a restart: English stays, the settings are read back; the back key closes the country popup, the credits, the
			// options, the quest list, the ranking, the stage popup and the map, the description and the figure shelf, the pet shop
			// and the pet shelf, the shop and the NonStop popup. Tutorial replay plays the Tutorial scene and comes back.
			string output = run.Play(run.Device(), null, Commands(HostRun.ToLobby,
				"key escape", "screen", "key escape", "tap UITopMenu.OnBtnOption", "screen",
				"tap UIOptionPopup.OnClickCountry", "key escape", "screen", "tap UIOptionPopup.OnCreadit", "wait 0.5", "screen", "key escape", "screen", "key escape",
				"tap UITopMenu.OnBtnQuest", "key escape", "tap UIWaitingRoom.OnBtnRanking", "wait 1", "key escape", "tap UIWaitingRoom.OnBtnStartGame", "wait 2",
				"tap Stage1", "wait 1", "screen", "key escape", "wait 1", "screen", "key escape", "wait 2",
				"tap UIWaitingRoom.OnTriggerPigureShelf", "wait 2", "tap UIFigureShelf.ShowFigureDesription", "wait 1", "key escape", "wait 1", "screen",
				"key escape", "wait 2", "tap UIWaitingRoom.OnTriggerOpenPet", "wait 2", "tap UIPetShelf.OnPetShotSelect", "key escape", "key escape", "wait 2",
				"tap UITopMenu.OnTriggerShop", "wait 1", "key escape", "tap UITopMenu.OnClickNonStopPopup", "wait 1", "key escape", "wait 1", "screen",
				"tap UITopMenu.OnClickAchievement", "tap UITopMenu.OnBtnOption", "tap UIOptionPopup.TutoScene", "wait 1", "screen", "sounds",
				"tap NextButton", "wait 1", "screen", "sounds", "wait 0.5", "sounds", "tap NextButton", "wait 1", "screen", "sounds",
				"tap NextButton", "wait 1", "sounds", "tap EndButton", "wait 5", "screen"));
			string[] b = HostRun.Shown(output);
			Assert.Contains("ExitPopup/ExitText: Do you want to exit the game?", b[0]);
			foreach (string shown in new[] { "EnglishBtn/Text: English", "FrameHigh: [x]", "FrameLow: [ ]", "Option/Volume: 0.30", "Option/Beat: 0.75" })
				Assert.Contains(shown, b[1]);
			Assert.DoesNotContain("CountryPopup", b[2]);
			Assert.Contains("Option/Version", b[2]);
			Assert.Contains("Credit/Image: [option_credit]", b[3]);
			Assert.DoesNotContain("Option/Version", b[3]);
			Assert.Contains("Option/Version", b[4]);
			// The stage popup closes, the map stays; the description goes back to the shelf.
			Assert.Contains("UI/StagePopup/", b[5]);
			Assert.DoesNotContain("StagePopup", b[6]);
			Assert.DoesNotContain("UI/WaitingRoom/", b[6]);
			Assert.Contains("UI/FigureShelf/Bottoms/", b[7]);
			Assert.DoesNotContain("FigureDescription", b[7]);
			foreach (string closed in new[] { "UI/OptionPopup", "QuestPopup", "UI/Rank/", "UI/FigureShelf", "UI/PetShelf", "UI/Shop/", "NonStopPopup" })
				Assert.DoesNotContain(closed, b[8]);
			Assert.Contains("UI/WaitingRoom/SidoBox", b[8]);
			// Passing a command to Shown selects that command's output rather than a screen's; the
			// achievement tap prints the sign-in notice there.
			Assert.Contains("GPGS : not signed in, achievements not shown", HostRun.Shown(output, "tap UITopMenu.OnClickAchievement")[0]);
			Assert.Contains("UIRoot/Tutorial/Cut1/Image: [tutorial_cut_01]", b[9]);
			// The cuts' animations show each demo and its effects and play the handlers' clips, in order.
			string[] demos = { "1/_PunchObj 1/_Fuck1", "2/_JumpObj 2/_CoinEffect", "3/_LongObj 3/_NonEffect 3/_ReFuck" };
			// For i = 0 this checks "UIRoot/Tutorial/Cut1/_PunchObj: [tutorial_" and
			// "UIRoot/Tutorial/Cut1/_Fuck1: [tutorial_" in b[9], the first cut's screen.
			for (int i = 0; i < demos.Length; i++)
				foreach (string demo in demos[i].Split(' ')) Assert.Contains("UIRoot/Tutorial/Cut" + demo + ": [tutorial_", b[9 + i]);
			// Five sounds commands give five outputs. From each, the character right after the
			// first "UIRoot/Tutorial: one shot Tutorial" is taken, and the five are joined in
			// command order.
			Assert.Equal("03154", string.Concat(HostRun.Shown(output, "sounds").Select(s => s.Split("UIRoot/Tutorial: one shot Tutorial")[1][0])));
			// b[12] is back in the lobby after EndButton and the five-second wait.
			Assert.Contains("UI/TopMenu/_playerLevelLabel: 1", b[12]);
			Assert.DoesNotContain("Exception", first + output);
			Assert.Contains("Tutorial\t31\n", File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt")));
		}
	}

	[Fact]
	public void Stage5TalksBeforeAndAfterPlayWithTheDialogueTablesLines()
	{
		using (HostRun run = new HostRun())
		{
			// The last line starts the 3-2-1 count; the music starts 134 frames later. Each enemy and the box struck on time.
			Chart chart = new Chart(Commands(HostRun.ToStage(4), "wait 3", "screen", "tap DialogueNext", "wait 1", "screen", "tap DialogueNext", "wait 1",
				"tap DialogueNext"), 134).Strike(Chart.Notes(1), Chart.OnTime);
			// After the chart's commands, the ending dialogue is shown in s[2], and two
			// DialogueNext taps lead to the result in s[3].
			string output = run.Play(run.Returning(), null, chart.Commands.Concat(new[] { "wait 5", "screen", "tap DialogueNext", "wait 1", "tap DialogueNext", "wait 3", "screen" }).ToArray());
			Assert.DoesNotContain("Exception", output);
			string[] s = HostRun.Shown(output);
			Assert.Contains("UI/Game/OpenStory/Dialogue/Text: The music has started. Are you ready?", s[0]);
			Assert.Contains("Dialogue/Beat/Card: [card_beat]", s[0]);
			// While the last opening line is still unshown, the 3-2-1 counter has not appeared.
			Assert.DoesNotContain("Counter/Count", s[0]);
			Assert.Contains("OpenStory/Dialogue/Text: Nobody gets past my stage off the beat!", s[1]);
			Assert.Contains("Dialogue/Boss/Card: [card_boss]", s[1]);
			Assert.DoesNotContain("Beat/Card", s[1]);
			Assert.Contains("UI/Game/EndingStory/Dialogue/Text: That rhythm... I lost.", s[2]);
			Assert.Contains("UI/GameResult/Perfect: 16", s[3]);
			// The result screen replaces the game UI, so no UI/Game/ path remains in s[3].
			Assert.DoesNotContain("UI/Game/", s[3]);
			Assert.Contains("GoogleAnalytics: event Stage/Clear/Stage5", output);
		}
	}
}
