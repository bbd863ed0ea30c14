using System.IO;
using System.Linq;
using Xunit;

public class ShelvesTests
{
	/// <summary>A returning player (past the tutorial), so the guide does not drive the shelves.</summary>
	static string Returning(HostRun run, string prefs = "")
	{
		Directory.CreateDirectory(run.Device());
		File.WriteAllText(Path.Combine(run.Device(), "playerprefs.txt"), "Tutorial\t31\n" + prefs);
		return run.Device();
	}

	static string[] Screens(string output) { return output.Split("> screen").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray(); }

	[Fact]
	public void FigureShelfListsBuysUpgradesAndSelectsCharacters()
	{
		using (HostRun run = new HostRun())
		{
			string output = run.Play(Returning(run), null, HostRun.ToLobby.Concat(new[]
			{
				"tap UIWaitingRoom.OnTriggerPigureShelf", "wait 2", "screen",
				"tap Figure_03/Sale/BuyButton", "tap UINoticeBox.FigureBuyOK", "wait 2", "screen",
				"drag Event -600", "wait 1", "tap UIFigureShelf.ShowFigureDesription", "wait 1", "screen",
				"tap UIFigureDescription.OnBtnLevelUp", "wait 3", "screen",
				"tap UIFigureDescription.OnBtnBack", "wait 1", "tap Figure_01/Sale/BuyButton", "tap UINoticeBox.FigureBuyOK", "wait 1", "screen",
				"tap UINoticeBox.OnClose", "tap Figure_03/Owned/SelectButton", "wait 4"
			}).ToArray());
			Assert.DoesNotContain("Exception", output);
			string[] screens = Screens(output);
			string shelf = "UI/FigureShelf/Bottoms/Figure_0";
			// Every character of the table: owned (MyFigures), on sale, or locked by its rule (stage, level).
			Assert.Contains(shelf + "0/Owned/Level: Lv.1", screens[0]);
			Assert.Contains(shelf + "1/Sale/Price: 5,000", screens[0]);
			Assert.Contains(shelf + "3/Sale/Icon: [PopUp_cash]", screens[0]);
			Assert.Contains(shelf + "2/Lock/LockText: Clear Stage 3 on Normal to unlock", screens[0]);
			Assert.Contains(shelf + "5/Lock/LockText: Reach level 5 to unlock", screens[0]);
			Assert.Equal(8, screens[0].Split('\n').Count(l => l.Contains("/Name: ")));
			// Bought with 30 of the 50 cash.
			Assert.Contains(shelf + "3/Owned/Level: Lv.1", screens[1]);
			Assert.Contains("CashLabel: 20", screens[1]);
			// The carousel dragged to Melody; its upgrade to level 2 costs 1,000 coins.
			Assert.Contains("_nameLabel: Melody", screens[2]);
			Assert.Contains("_LevelPrice: 1,000", screens[2]);
			Assert.Contains("_levelLabel: Lv.2", screens[3]);
			Assert.Contains("ExpBar/Bar2: [level_gauge]", screens[3]);
			Assert.Contains("MoneyLabel: 4,000", screens[3]);
			// 4,000 coins do not buy Rhythm (5,000): nothing changes.
			Assert.Contains("MESSAGE_BOX/NoticeText: Not enough coins.", screens[4]);

			string store = File.ReadAllText(run.Store);
			Assert.Contains("gamecoin\t4000\n", store);
			Assert.Contains("mycash\t20\n", store);
			Assert.Contains("myfigures\t10020000\n", store);
			Assert.Contains("SelectedFigureID\t3\n", store);
			string prefs = File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt"));
			Assert.Contains("LobbyCharacterID\t3\n", prefs);
			Assert.Contains("MyFigures\t10020000\n", prefs);
		}
	}
}
