// Stand-in for the Soomla Store billing (outside code not available here): there is no market, so every purchase answers unpaid.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Soomla.Store
{
	/// <summary>The store's events, raised by SoomlaStore and StoreInventory.</summary>
	public static class StoreEvents
	{
		public static event Action OnSoomlaStoreInitialized;
		/// <summary>(item, developer payload, extra info: "originalJson" is the market's receipt).</summary>
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;

		internal static void RaiseSoomlaStoreInitialized()
		{
			if (OnSoomlaStoreInitialized != null)
				OnSoomlaStoreInitialized();
		}

		internal static void RaiseMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
		{
			if (OnMarketPurchase != null)
				OnMarketPurchase(pvi, payload, extra);
		}

		internal static void RaiseMarketPurchaseCancelled(PurchasableVirtualItem pvi)
		{
			if (OnMarketPurchaseCancelled != null)
				OnMarketPurchaseCancelled(pvi);
		}
	}

	/// <summary>
	/// The store. Initialize takes the game's goods; the billing service can be started and stopped.
	/// No market is reachable here, so a purchase is never paid, except the one a test arms with
	/// PayNextPurchaseForTest. Paid receipts are recorded so the game server can check them with IsPaid.
	/// </summary>
	public static class SoomlaStore
	{
		private static readonly object _lock = new object();
		private static readonly Dictionary<string, PurchasableVirtualItem> _items = new Dictionary<string, PurchasableVirtualItem>();
		// purchase token -> (order id, product id) of each receipt this billing recorded as paid
		private static readonly Dictionary<string, KeyValuePair<string, string>> _paidReceipts = new Dictionary<string, KeyValuePair<string, string>>();
		private static bool _initialized = false;
		private static bool _payNext = false;

		public static bool Initialize(IStoreAssets storeAssets)
		{
			lock (_lock)
			{
				_items.Clear();
				foreach (VirtualGood good in storeAssets.GetGoods())
					_items[good.ItemId] = good;
				foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks())
					_items[pack.ItemId] = pack;
				_initialized = true;
			}
			Debug.Log("SoomlaStore: initialized with " + _items.Count + " items (version " + storeAssets.GetVersion() + ")");
			StoreEvents.RaiseSoomlaStoreInitialized();
			return true;
		}

		// No market: the billing service has nothing to start or stop.
		public static void StartIabServiceInBg() { }

		public static void StopIabServiceInBg() { }

		/// <summary>For tests only: the next StoreInventory.BuyItem is paid (once).</summary>
		public static void PayNextPurchaseForTest()
		{
			lock (_lock)
				_payNext = true;
		}

		/// <summary>True when originalJson is a receipt this billing recorded as paid (same token, order and product).</summary>
		public static bool IsPaid(string originalJson)
		{
			string orderId, productId, token;
			if (!ReadReceipt(originalJson, out orderId, out productId, out token))
				return false;
			lock (_lock)
			{
				KeyValuePair<string, string> paid;
				return _paidReceipts.TryGetValue(token, out paid) && paid.Key == orderId && paid.Value == productId;
			}
		}

		/// <summary>Reads orderId, productId and purchaseToken of a receipt; false when it isn't one.</summary>
		public static bool ReadReceipt(string originalJson, out string orderId, out string productId, out string purchaseToken)
		{
			orderId = productId = purchaseToken = null;
			if (string.IsNullOrEmpty(originalJson))
				return false;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(originalJson))
				{
					JsonElement root = doc.RootElement;
					JsonElement value;
					if (root.ValueKind != JsonValueKind.Object)
						return false;
					if (root.TryGetProperty("orderId", out value) && value.ValueKind == JsonValueKind.String)
						orderId = value.GetString();
					if (root.TryGetProperty("productId", out value) && value.ValueKind == JsonValueKind.String)
						productId = value.GetString();
					if (root.TryGetProperty("purchaseToken", out value) && value.ValueKind == JsonValueKind.String)
						purchaseToken = value.GetString();
				}
			}
			catch (JsonException)
			{
				return false;
			}
			return orderId != null && productId != null && purchaseToken != null;
		}

		/// <summary>Buys itemId: cancelled (unpaid) unless a test armed a paid purchase.</summary>
		internal static void Buy(string itemId)
		{
			PurchasableVirtualItem pvi;
			bool pay;
			lock (_lock)
			{
				if (!_initialized)
					throw new InvalidOperationException("SoomlaStore is not initialized");
				if (itemId == null || !_items.TryGetValue(itemId, out pvi))
					throw new ArgumentException("No virtual item with id " + itemId);
				pay = _payNext;
				_payNext = false;
			}

			if (!pay)
			{
				Debug.Log("SoomlaStore: no market here, purchase of " + itemId + " not paid");
				StoreEvents.RaiseMarketPurchaseCancelled(pvi);
				return;
			}

			PurchaseWithMarket market = pvi.PurchaseType as PurchaseWithMarket;
			string productId = market != null ? market.ProductId : pvi.ItemId;
			string token = Guid.NewGuid().ToString();
			string orderId = "GPA." + Guid.NewGuid().ToString("N");
			string json = JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "orderId", orderId },
				{ "productId", productId },
				{ "purchaseToken", token },
			});
			lock (_lock)
				_paidReceipts[token] = new KeyValuePair<string, string>(orderId, productId);

			Dictionary<string, string> extra = new Dictionary<string, string>();
			extra["originalJson"] = json;
			Debug.Log("SoomlaStore: purchase of " + itemId + " paid (test)");
			StoreEvents.RaiseMarketPurchase(pvi, "", extra);
		}
	}

	/// <summary>Buying and owning the store's items.</summary>
	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			SoomlaStore.Buy(itemId);
		}
	}
}
