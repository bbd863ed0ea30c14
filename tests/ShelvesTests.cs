using System.IO;
using System.Linq;
using Xunit;

/// <summary>A returning player (past the tutorial, so the guide does not drive the shelves) with 50 cash.</summary>
public class ShelvesTests
{
	[Fact]
	public void FigureShelfListsBuysUpgradesAndSelectsCharacters()
	{
		using (HostRun run = new HostRun())
		{
			string output = run.Play(run.Account(), null, HostRun.ToLobby.Concat(new[]
			{
				"tap UIWaitingRoom.OnTriggerPigureShelf", "wait 2", "screen",
				"tap Figure_03/Sale/BuyButton", "tap UINoticeBox.FigureBuyOK", "wait 2", "screen",
				"drag Event -600", "wait 1", "tap UIFigureShelf.ShowFigureDesription", "wait 1", "screen",
				"tap UIFigureDescription.OnBtnLevelUp", "wait 3", "screen",
				"tap UIFigureDescription.OnBtnBack", "wait 1", "tap Figure_01/Sale/BuyButton", "tap UINoticeBox.FigureBuyOK", "wait 1", "screen",
				"tap UINoticeBox.OnClose", "tap Figure_03/Owned/SelectButton", "wait 4"
			}).ToArray());
			Assert.DoesNotContain("Exception", output);
			string[] screens = HostRun.Shown(output);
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
			// Melody's grade 2: its marker's two stars.
			Assert.Contains("UI/FigureDescription/_PetGrid1/Star2: [grade_star]", screens[2]);
			Assert.Equal(2, screens[2].Split('\n').Count(l => l.Contains("_PetGrid")));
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

			// The server refuses the token (result 7): its notice, and no upgrade or buy goes out.
			File.WriteAllText(run.Store, File.ReadAllText(run.Store).Replace("gamecoin\t4000\n", "gamecoin\t9000\n"));
			using (FaultyLink link = new FaultyLink(run.Store, (path, n) => path == "/auth/gettoken" ? "<root><result>7</result></root>" : null))
				output = run.Play(run.Device(), link.Url, HostRun.ToLobby.Concat(new[] { "tap UIWaitingRoom.OnTriggerPigureShelf", "wait 2",
					"tap UIFigureShelf.ShowFigureDesription", "wait 1", "tap UIFigureDescription.OnBtnLevelUp", "wait 3", "screen", "tap UINoticeBox.OnClose",
					"tap UIFigureDescription.OnBtnBack", "wait 1", "tap Figure_01/Sale/BuyButton", "tap UINoticeBox.FigureBuyOK", "wait 1", "screen" }).ToArray());
			foreach (string refused in HostRun.Shown(output))
				Assert.Contains("MESSAGE_BOX/NoticeText: Server authentication failed. Please try again.", refused);
			Assert.Contains("gamecoin\t9000\n", File.ReadAllText(run.Store));
			Assert.Contains("myfigures\t10020000\n", File.ReadAllText(run.Store));
		}
	}

	static readonly string[] Gacha = { "tap UIPetShelf.ClosePopup", "tap UIPetShelf.OnPetShotSelect" };

	/// <summary>The pets' grades (Pet.xml): a pet shows as many grade stars.</summary>
	static int Grade(int pet) { return "111122231213"[pet] - '0'; }

	static int Level(string store, int pet) { return store.Split('\n').First(l => l.StartsWith("mypets\t"))[7 + pet] - '0'; }

	[Fact]
	public void PetGachaSelectUpgradeAndBook()
	{
		using (HostRun run = new HostRun { Options = "--seed 1" })
		{
			string output = run.Play(run.Account(), null, HostRun.ToLobby.Concat(new[]
			{
				"tap UIWaitingRoom.OnTriggerOpenPet", "wait 2", "tap UIPetShelf.OnPetShotSelect", "tap UIPetShelf.OnCoinPetChooseSelect", "wait 6", "screen",
				Gacha[0], Gacha[1], "tap UIPetShelf.OnTicketPetChooseSelect", "wait 6",
				Gacha[0], Gacha[1], "tap UIPetShelf.OnCashPetChooseSelect", "wait 6",
				Gacha[0], Gacha[1], "tap UIPetShelf.OnCoinPetChooseSelect", "wait 1", "screen",
				"tap UINoticeBox.OnClose", "tap UIPetShelf.OnPetShotClose", "screen",
				"tap SelectButton", "wait 2", "tap UIWaitingRoom.OnTriggerOpenPet", "wait 2", "tap UIPetShelf.ShowFigureDesription", "wait 1", "screen",
				"tap UIFigureDescription.OnBtnLevelUp", "wait 3", "screen", "tap UIFigureDescription.OnBtnBack", "wait 1", "tap UIPetShelf.OnCollectionSelect", "screen"
			}).ToArray());
			Assert.DoesNotContain("Exception", output);
			string[] screens = HostRun.Shown(output);
			string store = File.ReadAllText(run.Store);
			// A coin draw (3,500 of 5,000 coins) gives a pet of the coin table.
			Assert.Contains("MoneyLabel: 1,500", screens[0]);
			Assert.Contains("GachaPopup/PetName: ", screens[0]);
			// Then the pet ticket and 30 cash draw from the cash table; 1,500 coins are short for another coin draw.
			Assert.Contains("MESSAGE_BOX/NoticeText: Not enough coins.", screens[1]);
			Assert.Contains("mycash\t20\n", store);
			Assert.Contains("mypetticket\t0\n", store);
			int[] pets = screens[2].Split('\n').Where(l => l.Contains("Bottoms/") && l.Contains("/Name: ")).Select(l => int.Parse(l.Split('/')[3])).ToArray();
			Assert.Contains(pets[0], new[] { 1, 2, 3, 8, 10 });
			Assert.All(pets.Skip(1), p => Assert.Contains(p, new[] { 4, 5, 6, 7, 9, 11 }));
			// Each pet's grade in stars: the coin table's 1, the cash table's 2 or 3.
			Assert.All(pets, p => Assert.Equal(Grade(p), screens[2].Split('\n').Count(l => l.Contains("Bottoms/" + p + "/_PetGrids"))));
			// Each draw adds a pet or a level, and the upgrade below one more.
			Assert.Equal(4, Enumerable.Range(0, 12).Sum(p => Level(store, p)));
			// The first pet selected: the lobby pet and the stage pet follow; its description upgrades it for 300 coins.
			string prefs = File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt"));
			Assert.Contains("LobbyPetID\t" + pets[0] + "\n", prefs);
			Assert.Contains("SelectedPetID\t" + pets[0] + "\n", prefs);
			Assert.Contains("SelectedPetID\t" + pets[0] + "\n", store);
			string name = screens[2].Split('\n').First(l => l.Contains("Bottoms/" + pets[0] + "/Name: ")).Split(": ")[1];
			Assert.Contains("_nameLabel: " + name, screens[3]);
			Assert.Contains("_levelLabel: Lv.1", screens[3]);
			Assert.Equal(Grade(pets[0]), screens[3].Split('\n').Count(l => l.Contains("FigureDescription/_PetGrid")));
			Assert.Contains("_levelLabel: Lv.2", screens[4]);
			Assert.Contains("ExpBar/Bar2: [level_gauge]", screens[4]);
			Assert.Contains("MoneyLabel: 1,200", screens[4]);
			Assert.Contains("gamecoin\t1200\n", store);
			Assert.Equal(2, Level(store, pets[0]));
			Assert.Contains("Bottoms/" + pets[0] + "/LevelBar/Bar2: [level_gauge]", screens[5]);
			Assert.Contains("En_PetBook/Page: [petbook_en]", screens[5]);
		}
	}

	[Fact]
	public void GachaLevelsUpADrawnPetAndCannotDrawAPetAtLevelEight()
	{
		// The coin table's pets (1, 2, 3, 8, 10) at level 8, the cash table's (4, 5, 6, 7, 9, 11) at level 1.
		using (HostRun run = new HostRun { Options = "--seed 1" })
		{
			string output = run.Play(run.Account("device", "MyPets\t0888111181810000000000000"), null, HostRun.ToLobby.Concat(new[]
			{
				"tap UIWaitingRoom.OnTriggerOpenPet", "wait 2", "tap UIPetShelf.OnPetShotSelect", "tap UIPetShelf.OnCoinPetChooseSelect", "wait 6", "screen",
				"tap UINoticeBox.OnClose", "tap UIPetShelf.OnPetShotSelect", "tap UIPetShelf.OnTicketPetChooseSelect", "wait 6", "screen"
			}).ToArray());
			string[] screens = HostRun.Shown(output);
			Assert.Contains("MESSAGE_BOX/NoticeText: You cannot draw any more pets.", screens[0]);
			Assert.Contains("MESSAGE_BOX/NoticeText: You got a pet you already have. Its level went up!", screens[1]);
			string store = File.ReadAllText(run.Store);
			Assert.Contains("gamecoin\t5000\n", store);
			Assert.Contains("mypetticket\t0\n", store);
			Assert.Equal(40, new[] { 1, 2, 3, 8, 10 }.Sum(p => Level(store, p)));
			Assert.Equal(7, new[] { 4, 5, 6, 7, 9, 11 }.Sum(p => Level(store, p)));
			Assert.Equal(11, screens[1].Split('\n').Count(l => l.Contains("Bottoms/") && l.Contains("/Name: ")));
		}
	}
}
