using System.IO;
using System.Linq;
using Xunit;

public class ShopTests
{
	/// <summary>A returning player (past the tutorial) goes to the lobby; then the commands; the output split at each `screen`.</summary>
	static string[] Screens(HostRun run, params string[] commands)
	{
		File.WriteAllText(Path.Combine(Directory.CreateDirectory(run.Device()).FullName, "playerprefs.txt"), "Tutorial\t31\n");
		run.Account(run.Device(), 50);
		string output = run.Play(run.Device(), null, HostRun.ToLobby.Concat(commands).ToArray());
		Assert.DoesNotContain("Exception", output);
		return output.Split("> screen");
	}

	static string Buy(string tap) { return tap + "\ntap UINoticeBox.BuyCashItem\nwait 2\nscreen\ntap UINoticeBox.OnClose"; }

	[Fact]
	public void CoinPackTicketsNoCashUnpaidCashAndPackageAndAds()
	{
		using (HostRun run = new HostRun())
		{
			string[] s = Screens(run, string.Join("\n",
				"tap UITopMenu.OnTriggerCoinShop", "wait 1", "screen", Buy("tap UIShop.OnClickCoin Coin00"),
				"tap UITopMenu.OnTriggerTicketShop", Buy("tap UIShop.OnClickTicket Ticket00"), Buy("tap UIShop.OnClickTicket Ticket02"),
				Buy("tap UIShop.OnClickTicket Ticket04"), "tap UITopMenu.OnTriggerShop", Buy("tap UIShop.OnClickCash cash002"),
				"tap UIAttendance.ClosePopup", Buy("tap UIPackagePopup.OnBuy"),
				"tap UIShop.ViewAD", "wait 1", "screen", "tap UIShop.FreeCash", "screen").Split('\n'));
			Assert.Contains("UI/Shop/CoinTab/Page/Title: [shop_coin]", s[1]);
			// Coin00: 10 cash for 10,000 coins.
			Assert.Contains("MoneyLabel: 15,000", s[2]);
			Assert.Contains("CashLabel: 40", s[2]);
			// Ticket00: 2,000 coins for a ticket; Ticket02: 10 cash for 13.
			Assert.Contains("MoneyLabel: 13,000", s[3]);
			Assert.Contains("_UserTicket: 6", s[3]);
			Assert.Contains("Purchase complete.", s[3]);
			Assert.Contains("CashLabel: 30", s[4]);
			Assert.Contains("_UserTicket: 19", s[4]);
			// Ticket04 costs 100 cash: the no-cash box, nothing changes.
			Assert.Contains("NOCASH_BOX/NoticeText: Not enough cash.", s[5]);
			Assert.Contains("CashLabel: 30", s[5]);
			Assert.Contains("_UserTicket: 19", s[5]);
			// The billing answers unpaid: the cancelled notice, no balance change, the fade gone.
			foreach (string unpaid in new[] { s[6], s[7] })
			{
				Assert.Contains("MESSAGE_BOX/NoticeText: Purchase cancelled.", unpaid);
				Assert.Contains("CashLabel: 30", unpaid);
				Assert.DoesNotContain("ScreenFade", unpaid);
			}
			// No ad content: the ad is counted and the cooldown runs; the offerwall shows the not-ready notice.
			Assert.Contains("UnityAds: no ad is ready", s[7]);
			Assert.Matches("_ShopUnityADTime: 9:5\\d", s[8]);
			Assert.Contains("_ViewAdBtn: [popup_06]", s[8]);
			Assert.Contains("No ad is ready right now.", s[9]);
			Assert.Contains("UnityADCont\t1", File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt")));
			string store = File.ReadAllText(run.Store);
			Assert.Contains("gamecoin\t13000", store);
			Assert.Contains("mycash\t30", store);
			Assert.Contains("ticket\t19", store);
			Assert.DoesNotContain("receipt\t", store);
		}
	}

	[Fact]
	public void APaidReceiptTheTestArmedIsCreditedOnce()
	{
		using (HostRun run = new HostRun())
		{
			run.Environment[Host.TestPayNextPurchase] = "1";
			string[] s = Screens(run, ("tap UITopMenu.OnTriggerShop\n" + Buy("tap UIShop.OnClickCash cash002") + "\n" + Buy("tap UIShop.OnClickCash cash002")).Split('\n'));
			Assert.Contains("SoomlaStore: purchase of cash_002 paid (test)", s[0]);
			Assert.Contains("Purchase complete.", s[1]);
			Assert.Contains("CashLabel: 110", s[1]);
			Assert.Contains("Purchase cancelled.", s[2]);
			Assert.Contains("CashLabel: 110", s[2]);
			string store = File.ReadAllText(run.Store);
			Assert.Contains("mycash\t110", store);
			Assert.Single(store.Split('\n'), l => l.StartsWith("receipt\t"));
		}
	}
}
