/*
 * Defines the catalog that AndroidCashManager passes to SoomlaStore.Initialize: six single-use
 * goods, each bought through the market under its product ID. Currencies, currency packs and
 * categories are empty, so the store keeps no balance; cash comes from server responses.
 */
using UnityEngine;
using Soomla.Store;

public class CashStoreAssets : IStoreAssets 
{
	public const string CASH001_ID				= "cash_001";
	public const string CASH002_ID				= "cash_002";
	public const string CASH003_ID				= "cash_003";
	public const string CASH004_ID				= "cash_004";
	public const string CASH005_ID				= "cash_005";
	/// <summary>
	/// The package ID; AndroidCashManager compares the pending purchase with it to send the package
	/// request instead of the cash request.
	/// </summary>
	public const string CASH006_ID				= "package_001";

	/// <summary>
	/// Each good uses its product ID both as item ID and as market product ID; the second
	/// PurchaseWithMarket argument is the listed price.
	/// </summary>
	public static VirtualGood CASH001 			= new SingleUseVG("35 Cash", "35 Cash", CASH001_ID, new PurchaseWithMarket(CASH001_ID, 3300));
	public static VirtualGood CASH002 			= new SingleUseVG("60 Cash", "60 Cash", CASH002_ID, new PurchaseWithMarket(CASH002_ID, 5500));
	public static VirtualGood CASH003 			= new SingleUseVG("130 Cash", "130 Cash", CASH003_ID, new PurchaseWithMarket(CASH003_ID, 11000));
	public static VirtualGood CASH004 			= new SingleUseVG("420 Cash", "420 Cash", CASH004_ID, new PurchaseWithMarket(CASH004_ID, 29700));
	public static VirtualGood CASH005 			= new SingleUseVG("750 Cash", "750 Cash", CASH005_ID, new PurchaseWithMarket(CASH005_ID, 49500));
	public static VirtualGood CASH006 			= new SingleUseVG("Start Package", "Start Package", CASH006_ID, new PurchaseWithMarket(CASH006_ID, 5500));

	#region IStoreAssets implementation
	public int GetVersion ()
	{
		return 0;
	}

	public VirtualCurrency[] GetCurrencies ()
	{
		return new VirtualCurrency[]{};
	}

	public VirtualGood[] GetGoods ()
	{
		return new VirtualGood[] {CASH001, CASH002, CASH003, CASH004, CASH005, CASH006};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks ()
	{
		return new VirtualCurrencyPack[]{};
	}

	public VirtualCategory[] GetCategories ()
	{
		return new VirtualCategory[]{};
	}
	#endregion
}
