// Stand-in for the Tapjoy SDK (outside code not available here): never connected, no offers or ads, a virtual currency balance of 0.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	/// <summary>
	/// The Tapjoy service. It is not connected here; the player's Tapjoy currency balance is 0 and only
	/// changes by spending, which fails when the balance is short. Answers come through the events.
	/// </summary>
	public static class Tapjoy
	{
		private const string CurrencyName = "Tapjoy currency";
		private static int _balance = 0;

		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;

		public static bool IsConnected
		{
			get { return false; }
		}

		/// <summary>Answers the balance through OnGetCurrencyBalanceResponse.</summary>
		public static void GetCurrencyBalance()
		{
			if (OnGetCurrencyBalanceResponse != null)
				OnGetCurrencyBalanceResponse(CurrencyName, _balance);
		}

		/// <summary>Spends amount: OnSpendCurrencyResponse with the new balance, or the failure event when the balance is short.</summary>
		public static void SpendCurrency(int amount)
		{
			if (amount < 0 || amount > _balance)
			{
				if (OnSpendCurrencyResponseFailure != null)
					OnSpendCurrencyResponseFailure("Balance too low to spend " + amount);
				return;
			}
			_balance -= amount;
			if (OnSpendCurrencyResponse != null)
				OnSpendCurrencyResponse(CurrencyName, _balance);
		}
	}

	/// <summary>
	/// A named place in the game where Tapjoy content (offerwall, video, notice) is shown. No content
	/// exists here: a request fails with a reason, and content is never available nor ready.
	/// </summary>
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;

		private readonly string _name;

		private TJPlacement(string name)
		{
			_name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		public string GetName()
		{
			return _name;
		}

		public void RequestContent()
		{
			if (OnRequestFailure != null)
				OnRequestFailure(this, "No content available for placement " + _name + " (Tapjoy is not connected)");
		}

		public bool IsContentAvailable()
		{
			return false;
		}

		public bool IsContentReady()
		{
			return false;
		}

		public void ShowContent()
		{
			Debug.Log("Tapjoy: no content ready for placement " + _name + ", nothing shown");
		}
	}
}
