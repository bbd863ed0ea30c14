using System.IO;
using System.Linq;
using Xunit;

public class OptionsTests
{
	static readonly string[] Close = { "tap UINoticeBox.OnClose", "wait 0.2" };

	static string[] Commands(params object[] parts)
	{
		return parts.SelectMany(p => p is string s ? new[] { s } : (string[])p).ToArray();
	}

	[Fact]
	public void OptionsAreSavedReadBackAfterARestartAndTheBackKeyClosesEachScreen()
	{
		using (HostRun run = new HostRun())
		{
			// A player past the tutorial, on a Korean-language device.
			Directory.CreateDirectory(run.Device());
			File.WriteAllText(Path.Combine(run.Device(), "playerprefs.txt"), "Tutorial\t31\n");
			run.Options = "--language Korean";
			string[] a = run.Play(run.Device(), null, Commands(HostRun.ToLobby,
				"key escape", "screen", "key escape", "tap UITopMenu.OnBtnOption", "screen",
				"tap KoreanBtn", "tap FrameHigh", "drag Volume -70", "drag Beat 25", "tap UIOptionPopup.OnClickCountry", "tap UI/OptionPopup/CountryPopup(Clone)/List/12",
				"key escape", "key escape", "screen", "key escape", "screen")).Split("> screen");
			Assert.Contains("ExitPopup/ExitText: 게임을 종료하시겠습니까?", a[1]);
			Assert.Contains("UI/OptionPopup/Option/KoreanBtn/Text: 한국어", a[2]);
			Assert.Contains("UI/OptionPopup/Option/FrameLow: [x]", a[2]);
			Assert.Contains("ExitPopup/ExitText: Do you want to exit the game?", a[3]);
			Assert.DoesNotContain("OptionPopup", a[3]);
			Assert.DoesNotContain("ExitPopup", a[4]);
			string prefs = File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt"));
			foreach (string saved in new[] { "Country\t10\n", "FrameCheck\t1\n", "Sound\t0.3\n", "BeatControl\t1\n", "SelectCountry\t12\n" })
				Assert.Contains(saved, prefs);

			// After a restart: English stays, the settings are read back; the back key closes the country popup, the credits, the
			// options, the quest list, the ranking and the world map. Tutorial replay plays the Tutorial scene and comes back.
			string[] b = run.Play(run.Device(), null, Commands(HostRun.ToLobby,
				"key escape", "screen", "key escape", "tap UITopMenu.OnBtnOption", "screen",
				"tap UIOptionPopup.OnClickCountry", "key escape", "screen", "tap UIOptionPopup.OnCreadit", "wait 0.5", "screen", "key escape", "screen", "key escape",
				"tap UITopMenu.OnBtnQuest", "key escape", "tap UIWaitingRoom.OnBtnRanking", "wait 1", "key escape", "tap UIWaitingRoom.OnBtnStartGame", "wait 2",
				"key escape", "wait 2", "screen",
				"tap UITopMenu.OnClickAchievement", "tap UITopMenu.OnBtnOption", "tap UIOptionPopup.TutoScene", "wait 1", "screen",
				"tap NextButton", "tap NextButton", "tap NextButton", "tap EndButton", "wait 5", "screen")).Split("> screen");
			Assert.Contains("ExitPopup/ExitText: Do you want to exit the game?", b[1]);
			foreach (string shown in new[] { "EnglishBtn/Text: English", "FrameHigh: [x]", "FrameLow: [ ]", "Option/Volume: 0.30", "Option/Beat: 0.75" })
				Assert.Contains(shown, b[2]);
			Assert.DoesNotContain("CountryPopup", b[3]);
			Assert.Contains("Option/Version", b[3]);
			Assert.Contains("Credit/Image: [option_credit]", b[4]);
			Assert.DoesNotContain("Option/Version", b[4]);
			Assert.Contains("Option/Version", b[5]);
			Assert.DoesNotContain("UI/OptionPopup", b[6]);
			Assert.DoesNotContain("QuestPopup", b[6]);
			Assert.DoesNotContain("UI/Rank/", b[6]);
			Assert.Contains("UI/WaitingRoom/SidoBox", b[6]);
			Assert.Contains("GPGS : not signed in, achievements not shown", b[6]);
			Assert.Contains("UIRoot/Tutorial/Cut1/Image: [tutorial_cut_01]", b[7]);
			Assert.Contains("UI/TopMenu/_playerLevelLabel: 1", b[8]);
			Assert.DoesNotContain("Exception", string.Join("", a.Concat(b)));
			Assert.Contains("Tutorial\t31\n", File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt")));
		}
	}
}
