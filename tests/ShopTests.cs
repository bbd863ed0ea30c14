using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using Xunit;

public class ShopTests
{
	/// <summary>A returning player with 50 cash goes to the lobby; then the commands.</summary>
	static string Play(HostRun run, params string[] commands)
	{
		string output = run.Play(run.Account(), null, HostRun.ToLobby.Concat(commands).ToArray());
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	static string Buy(string tap) { return tap + "\ntap UINoticeBox.BuyCashItem\nwait 2\nscreen\ntap UINoticeBox.OnClose"; }

	[Fact]
	public void CoinPackTicketsNoCashUnpaidCashAndPackageAndAds()
	{
		using (HostRun run = new HostRun())
		{
			string output = Play(run, string.Join("\n",
				"tap UITopMenu.OnTriggerCoinShop", "wait 1", "screen", Buy("tap UIShop.OnClickCoin Coin00"),
				"tap UITopMenu.OnTriggerTicketShop", Buy("tap UIShop.OnClickTicket Ticket00"), Buy("tap UIShop.OnClickTicket Ticket02"),
				Buy("tap UIShop.OnClickTicket Ticket04"), "tap UITopMenu.OnTriggerShop", Buy("tap UIShop.OnClickCash cash002"),
				"tap UIAttendance.ClosePopup", Buy("tap UIPackagePopup.OnBuy"),
				"tap UIShop.ViewAD", "wait 1", "screen", "tap UIShop.FreeCash", "screen").Split('\n'));
			string[] s = HostRun.Shown(output);
			Assert.Contains("UI/Shop/CoinTab/Page/Title: [shop_coin]", s[0]);
			// Coin00: 10 cash for 10,000 coins.
			Assert.Contains("MoneyLabel: 15,000", s[1]);
			Assert.Contains("CashLabel: 40", s[1]);
			// Ticket00: 2,000 coins for a ticket; Ticket02: 10 cash for 13.
			Assert.Contains("MoneyLabel: 13,000", s[2]);
			Assert.Contains("_UserTicket: 6", s[2]);
			Assert.Contains("Purchase complete.", s[2]);
			Assert.Contains("CashLabel: 30", s[3]);
			Assert.Contains("_UserTicket: 19", s[3]);
			// Ticket04 costs 100 cash: the no-cash box, nothing changes.
			Assert.Contains("NOCASH_BOX/NoticeText: Not enough cash.", s[4]);
			Assert.Contains("CashLabel: 30", s[4]);
			Assert.Contains("_UserTicket: 19", s[4]);
			// The billing answers unpaid: the cancelled notice, no balance change, the fade gone.
			foreach (string unpaid in new[] { s[5], s[6] })
			{
				Assert.Contains("MESSAGE_BOX/NoticeText: Purchase cancelled.", unpaid);
				Assert.Contains("CashLabel: 30", unpaid);
				Assert.DoesNotContain("ScreenFade", unpaid);
			}
			// No ad content: the ad is counted and the cooldown runs; the offerwall shows the not-ready notice.
			Assert.Contains("UnityAds: no ad is ready", output);
			Assert.Matches("_ShopUnityADTime: 9:5\\d", s[7]);
			Assert.Contains("_ViewAdBtn: [popup_06]", s[7]);
			Assert.Contains("No ad is ready right now.", s[8]);
			Assert.Contains("UnityADCont\t1", File.ReadAllText(Path.Combine(run.Device(), "playerprefs.txt")));
			string store = File.ReadAllText(run.Store);
			Assert.Contains("gamecoin\t13000", store);
			Assert.Contains("mycash\t30", store);
			Assert.Contains("ticket\t19", store);
			Assert.DoesNotContain("receipt\t", store);

			// The server refuses the token (result 7): its notice, no buy, the fade gone.
			using (FaultyLink link = new FaultyLink(run.Store, (path, n) => path == "/auth/gettoken" ? "<root><result>7</result></root>" : null))
				s = HostRun.Shown(run.Play(run.Device(), link.Url, HostRun.ToLobby.Concat(Buy("tap UITopMenu.OnTriggerCoinShop\nwait 1\ntap UIShop.OnClickCoin Coin00").Split('\n')).ToArray()));
			Assert.Contains("MESSAGE_BOX/NoticeText: Server authentication failed. Please try again.", s[0]);
			Assert.DoesNotContain("ScreenFade", s[0]);
			Assert.Contains("mycash\t30", File.ReadAllText(run.Store));
		}
	}

	/// <summary>The one purchase the test arms itself is paid: it runs the program in this process (the server stand-in, Host.Boot,
	/// the billing's switch, the typed commands) and reads what `screen` printed.</summary>
	[Fact]
	public void APaidReceiptTheTestArmedIsCreditedOnce()
	{
		using (HostRun run = new HostRun())
		{
			string device = run.Account();
			StringWriter printed = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(printed);
			try
			{
				using (GameServer.Server server = new GameServer.Server(Path.Combine(Host.Root, "data", "patch"), run.Store))
				{
					Host.Boot(device, server.Url);
					SoomlaStore.PayNextPurchaseForTest();
					string commands = "tap UITopMenu.OnTriggerShop\n" + Buy("tap UIShop.OnClickCash cash002") + "\n" + Buy("tap UIShop.OnClickCash cash002");
					foreach (string c in HostRun.ToLobby.Concat(commands.Split('\n')).Append("quit"))
					{
						printed.Write("> " + c + "\n");
						if (!Host.Run(c)) break;
					}
				}
			}
			finally { Console.SetOut(console); }
			string output = printed.ToString();
			string[] s = HostRun.Shown(output);
			Assert.DoesNotContain("Exception", output);
			Assert.Contains("SoomlaStore: purchase of cash_002 paid (test)", output);
			Assert.Contains("Purchase complete.", s[0]);
			Assert.Contains("CashLabel: 110", s[0]);
			Assert.Contains("Purchase cancelled.", s[1]);
			Assert.Contains("CashLabel: 110", s[1]);
			string store = File.ReadAllText(run.Store);
			Assert.Contains("mycash\t110", store);
			Assert.Single(store.Split('\n'), l => l.StartsWith("receipt\t"));
		}
	}
}
