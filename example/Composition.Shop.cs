/*
 * Builds the shop's and the rank screen's tabs; each tab owns a hidden "Page" child that it shows
 * while on. Shop and Rank then place titles, price labels or rank grids on those pages through
 * Page, which finds the child by name. Shop tabs share group 1 with no callback, while rank tabs
 * share group 2 and also call the screen's request method.
 */
using System;
using UnityEngine;

/// <summary>The shop's and the rank screen's wiring: tab toggles with their pages, price labels, button animators, row prefabs.</summary>
public static partial class Composition
{
	static void Shop(UIShop shop)
	{
		GameObject go = shop.gameObject;
		(shop.ShopBtn = Obj("ShopBtn", go)).AddComponent<Animator>();
		(shop.CloseBtn = Obj("CloseBtn", go)).AddComponent<Animator>();
		// With a null callback, tapping a shop tab only swaps its page.
		shop.CashShopToggle = Tab("CashTab", go, 1, null);
		shop.CoinShopToggle = Tab("CoinTab", go, 1, null);
		shop.TicketShopToggle = Tab("TicketTab", go, 1, null);
		Add<UISprite>("Title", Page(shop.CoinShopToggle)).spriteName = "shop_coin";
		Add<UISprite>("Title", Page(shop.TicketShopToggle)).spriteName = "shop_ticket";
		shop.CashPrices = new UILabel[5];
		// The fixed "00" prefix gives "cash001" to "cash005".
		for (int i = 0; i < shop.CashPrices.Length; i++)
			shop.CashPrices[i] = Label("cash00" + (i + 1), Page(shop.CashShopToggle));
	}

	static void Rank(UIRank rank)
	{
		GameObject go = rank.gameObject;
		// The method group becomes an Action<bool>, so it also runs with false when the tab turns
		// off.
		rank._WeekRankTog = Tab("WeekTab", go, 2, rank.SendWeekRank);
		rank._TotalRankTog = Tab("TotalTab", go, 2, rank.SendTotalRank);
		rank._HonorRankTog = Tab("HonorTab", go, 2, rank.SendHonorRank);
		rank._WeekRankGrid = Add<UIGrid>("Grid", Page(rank._WeekRankTog));
		rank._TotalRankGrid = Add<UIGrid>("Grid", Page(rank._TotalRankTog));
		rank._HonorRankGrid = Add<UIGrid>("Grid", Page(rank._HonorRankTog));
		rank._RankItem = Prefab("RankItem", item => item.AddComponent<UIRankItem>());
		rank._HonorItem = Prefab("HonorItem", item => item.AddComponent<UIHonorRankItem>());
	}

	/// <summary>A tab of a group: its "Page" shows while it is on, then the screen's callback runs.</summary>
	static UIToggle Tab(string name, GameObject parent, int group, Action<bool> changed)
	{
		UIToggle tab = Add<UIToggle>(name, parent);
		GameObject page = Obj("Page", tab.gameObject);
		page.SetActive(false);
		tab.group = group;
		tab.onChange = on =>
		{
			// The page's visibility is set before the callback runs, so the callback sees its page
			// already shown or hidden.
			page.SetActive(on);
			if (changed != null) changed(on);
		};
		return tab;
	}

	/// <summary>
	/// Works only on toggles made by Tab; without a "Page" child, Find returns null and this
	/// throws.
	/// </summary>
	static GameObject Page(UIToggle tab) { return tab.transform.Find("Page").gameObject; }
}
