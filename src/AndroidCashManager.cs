/*
 * Runs Android in-app purchases through the Soomla store and confirms each one with the game
 * server. Start registers the store event handlers and initializes the store with CashStoreAssets.
 * RequestBuy starts a market purchase and ignores new requests until the market reports completion
 * or cancellation. On completion, the saved product ID picks one of two coroutines. Each coroutine
 * fetches an auth token, posts the market receipt with that token, and copies the balances the
 * server returns into GameDefine._playerInfo and ObscuredPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Soomla.Store;
using CodeStage.AntiCheat.ObscuredTypes;

using System.Xml;

public class AndroidCashManager : MonoBehaviour 
{
	private static AndroidCashManager _instance = null;

	/// <summary>
	/// The instance is found lazily under the object named "UI" and cached once found; until then
	/// each access repeats the search and may return null.
	/// </summary>
	public static AndroidCashManager Instance {
		get {
			if( _instance == null ) {
				_instance = GameObject.Find("UI").GetComponentInChildren<AndroidCashManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Holds the product ID of the purchase in progress; OnMarketPurchase reads this value, not the
	/// item it is passed, to choose between the package and cash requests.
	/// </summary>
	string buyID;
	/// <summary>
	/// Set by RequestBuy and cleared by the purchase and cancellation events or by an exception
	/// from BuyItem; while it is set, RequestBuy ignores calls.
	/// </summary>
	bool onRequest;

	void Start()
	{
		// Handlers are attached before Initialize so that the initialized event, which starts the
		// billing service, is not missed.
		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		
		SoomlaStore.Initialize(new CashStoreAssets());
	}

	public void RequestBuy(string productID)
	{
		if (!onRequest) {
			try {
				onRequest = true;

				buyID = productID;

				// An exception thrown here clears onRequest below so a later call can try again;
				// otherwise the outcome arrives only through the store events.
				StoreInventory.BuyItem (buyID);

			} catch (Exception ex) {
				onRequest = false;
				Debug.Log("Exception : " + ex.Message);
			}
		}
	}

	public void OnSoomlaStoreInitialized() {
		SoomlaStore.StartIabServiceInBg();        
	}
	
	/// <summary>
	/// Stops the background billing service and detaches the three handlers attached in Start.
	/// </summary>
	void OnDisable(){
		SoomlaStore.StopIabServiceInBg ();
		
		StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
	}
	//구매 완료
	public void OnMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> payload) {
		onRequest = false;

		// Example: after RequestBuy("package_001"), buyID equals CASH006_ID and the package
		// request runs; any other ID, such as "cash_003", goes to the cash request. Both send the
		// payload's originalJson entry as the receipt.
		if( CashStoreAssets.CASH006_ID.Equals( buyID ) )
		{	//패키지
			StartCoroutine( SendInappPackage( payload["originalJson"] ) );
		}
		else
		{	//캐쉬
			StartCoroutine( SendInapp( payload["originalJson"] ) );
		}
	}

	/// <summary>
	/// Makes two server round trips: /auth/gettoken returns a token, then /lobby/inapp_buy receives
	/// the receipt with that token and, on result 0, returns the new cash balance.
	/// </summary>
	IEnumerator SendInapp( string receipt )
	{
		Dictionary<string, string> dicSend = new Dictionary<string, string>();
		
		// The user ID comes from the loaded player info, or else from the stored CenterID, which
		// is also copied into the player info; with neither, no userid field is sent.
		if( GameDefine._playerInfo.PlayerID != (ObscuredString)""){
			dicSend.Add("userid",(string)GameDefine._playerInfo.PlayerID);
		}else if(ObscuredPrefs.HasKey("CenterID")){
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
			dicSend.Add("userid",(string)GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid",SystemInfo.deviceUniqueIdentifier);

		// Computes seconds since 1970: the 1970 value has unspecified kind and is converted to
		// local time like now, so the local offset cancels in the subtraction. TotalSeconds keeps
		// its fraction and is formatted with the current culture.
		System.DateTime UTC1970 = new System.DateTime(1970, 01, 1, 0, 0, 0, 0);
		System.DateTime now = System.DateTime.Now.ToLocalTime();
		System.TimeSpan span = now - UTC1970.ToLocalTime();
		
		string timestamp = span.TotalSeconds.ToString();
		
		dicSend.Add("uts",timestamp);
		
		WWW auth = NetworkManager.Instance.POST2("/auth/gettoken",dicSend);
		yield return auth;
		
		NetworkManager.Instance.HideNetLoading();
		
		XmlDocument xmlDocVersion = new XmlDocument();
		// With no resolver set, LoadXml does not fetch external resources that the response refers
		// to.
		xmlDocVersion.XmlResolver = null;
		XmlNodeList xmlNodeList = null;
		string Token = string.Empty;
		
		// On a transport error the fade screen is cleared here and the purchase request is never
		// sent.
		if(auth.error != null){
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			UIManager.Instance.SetFedeScreen(false);
			yield break;
		}else{
			xmlDocVersion.LoadXml(auth.text);
			
			XmlNode root = xmlDocVersion.DocumentElement;
			
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			
			// Only result 0 sets Token; after the popups for other results, Token keeps its empty
			// value for the request below.
			if (Result == 0){
				Token = root.SelectSingleNode("token").InnerText;					
			}else if(Result == 6 || Result == 7){	// 약관동의 안함 or 동의 내역 삭제
				UIManager.Instance.ShowNoticePopup(5);
			}else{
				string strmessage = "Send TicketAuth : " + Result.ToString() + "\n" + GameDefine.GetLocalText(26);
				UIManager.Instance.ShowMessagePopup(strmessage);
			}
		}
		
		auth.Dispose();
		
		// The dictionary is cleared because Add throws on a key already present, and the same
		// fields are rebuilt with the receipt and token added.
		dicSend.Clear();
		
		
		if( GameDefine._playerInfo.PlayerID != (ObscuredString)""){
			dicSend.Add("userid",(string)GameDefine._playerInfo.PlayerID);
		}else if(ObscuredPrefs.HasKey("CenterID")){
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
			dicSend.Add("userid",(string)GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid",SystemInfo.deviceUniqueIdentifier);
		dicSend.Add("receipt",receipt);
		dicSend.Add("token",Token);
		
		WWW BuySend = NetworkManager.Instance.POST2("/lobby/inapp_buy",dicSend);
		yield return BuySend;
		
		NetworkManager.Instance.HideNetLoading();
		
		xmlDocVersion.RemoveAll();
		xmlNodeList = null;
		
		// The fade screen is cleared here whatever the second response holds.
		UIManager.Instance.SetFedeScreen(false);
		
		if(BuySend.error != null){
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			
			BuySend.Dispose();
			
			yield break;
		}else{
			xmlDocVersion.LoadXml(BuySend.text);
			
			XmlNode root = xmlDocVersion.DocumentElement;
			
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			
			// The response is already parsed into xmlDocVersion, so the request can be disposed
			// before its nodes are read.
			BuySend.Dispose();
			
			if (Result == 0){
				// The server's mycash value replaces the local balance rather than adding to it,
				// and is saved under MyCash.
				GameDefine._playerInfo.PlayerGameCash = int.Parse(root.SelectSingleNode("mycash").InnerText);
				ObscuredPrefs.SetInt("MyCash",(int)GameDefine._playerInfo.PlayerGameCash);
				
				UIManager.Instance.ShowNoticePopup(1);
			}else{
				// Only result 5 shows a message; any other nonzero result ends without one.
				if(Result == 5){
					string strmessage = "Send Inapp : " + Result.ToString() + "\n" + GameDefine.GetLocalText(26);
					UIManager.Instance.ShowMessagePopup(strmessage);
				}
				yield break;
			}
		}
	}


	/// <summary>
	/// Follows the same token-then-receipt sequence as SendInapp but posts to /lobby/inapp_package.
	/// On success it refreshes tickets, pet tickets, cash, game coins and figures from the
	/// response; any nonzero result shows its code in the popup.
	/// </summary>
	IEnumerator SendInappPackage( string receipt )
	{
		Dictionary<string, string> dicSend = new Dictionary<string, string>();
		
		if( GameDefine._playerInfo.PlayerID != (ObscuredString)""){
			dicSend.Add("userid",(string)GameDefine._playerInfo.PlayerID);
		}else if(ObscuredPrefs.HasKey("CenterID")){
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
			dicSend.Add("userid",(string)GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid",SystemInfo.deviceUniqueIdentifier);

		System.DateTime UTC1970 = new System.DateTime(1970, 01, 1, 0, 0, 0, 0);
		System.DateTime now = System.DateTime.Now.ToLocalTime();
		System.TimeSpan span = now - UTC1970.ToLocalTime();
		
		string timestamp = span.TotalSeconds.ToString();
		
		dicSend.Add("uts",timestamp);
		
		WWW auth = NetworkManager.Instance.POST2("/auth/gettoken",dicSend);
		yield return auth;
		
		NetworkManager.Instance.HideNetLoading();
		
		XmlDocument xmlDocVersion = new XmlDocument();
		xmlDocVersion.XmlResolver = null;
		XmlNodeList xmlNodeList = null;
		string Token = string.Empty;
		
		if(auth.error != null){
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			UIManager.Instance.SetFedeScreen(false);
			yield break;
		}else{
			xmlDocVersion.LoadXml(auth.text);
			
			XmlNode root = xmlDocVersion.DocumentElement;
			
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			
			if (Result == 0){
				Token = root.SelectSingleNode("token").InnerText;					
			}else if(Result == 6 || Result == 7){	// 약관동의 안함 or 동의 내역 삭제
				UIManager.Instance.ShowNoticePopup(5);
			}else{
				string strmessage = "Send TicketAuth : " + Result.ToString() + "\n" + GameDefine.GetLocalText(26);
				UIManager.Instance.ShowMessagePopup(strmessage);
			}
		}
		
		auth.Dispose();
		
		dicSend.Clear();
		
		
		if( GameDefine._playerInfo.PlayerID != (ObscuredString)""){
			dicSend.Add("userid",(string)GameDefine._playerInfo.PlayerID);
		}else if(ObscuredPrefs.HasKey("CenterID")){
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
			dicSend.Add("userid",(string)GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid",SystemInfo.deviceUniqueIdentifier);
		dicSend.Add("receipt",receipt);
		dicSend.Add("token",Token);
		
		WWW BuySend = NetworkManager.Instance.POST2("/lobby/inapp_package",dicSend);
		yield return BuySend;
		
		NetworkManager.Instance.HideNetLoading();
		
		xmlDocVersion.RemoveAll();
		xmlNodeList = null;
		
		UIManager.Instance.SetFedeScreen(false);
		
		if(BuySend.error != null){
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			
			BuySend.Dispose();
			
			yield break;
		}else{
			xmlDocVersion.LoadXml(BuySend.text);
			
			XmlNode root = xmlDocVersion.DocumentElement;
			
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			
			BuySend.Dispose();
			
			if (Result == 0){
				GameDefine._playerInfo.PlayerTicket = int.Parse(root.SelectSingleNode("ticket").InnerText);
				// SeverTicketTime is reset to the default DateTime before the ticket display is
				// updated.
				GameDefine.SeverTicketTime = new DateTime();
				UIManager.Instance.SetTicketCont(false);
				
				GameDefine._playerInfo.PlayerPetTicket = int.Parse(root.SelectSingleNode("mypetticket").InnerText);
				ObscuredPrefs.SetInt("MyPetTicket",(int)GameDefine._playerInfo.PlayerPetTicket);
				
				GameDefine._playerInfo.PlayerGameCash = int.Parse(root.SelectSingleNode("mycash").InnerText);
				ObscuredPrefs.SetInt("MyCash",(int)GameDefine._playerInfo.PlayerGameCash);
				
				GameDefine._playerInfo.PlayerGameMoney = int.Parse(root.SelectSingleNode("gamecoin").InnerText);
				ObscuredPrefs.SetInt("GameCoin",(int)GameDefine._playerInfo.PlayerGameMoney);
				
				ObscuredPrefs.SetString("MyFigures", root.SelectSingleNode("myfigures").InnerText);
				GameDefine._playerInfo.ResetMyFigure();
				
				UIManager.Instance.ShowNoticePopup(1);
			}else{
				string strmessage = "Send Inapp package: " + Result.ToString() + "\n" + GameDefine.GetLocalText(26);
				UIManager.Instance.ShowMessagePopup(strmessage);
				
				yield break;
			}
		}
	}


	//구매 취소/보류
	public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi){
		// Releases onRequest so that RequestBuy accepts a new purchase after the cancellation
		// notice.
		UIManager.Instance.SetFedeScreen(false);
		
		UIManager.Instance.ShowNoticePopup(7);
		
		onRequest = false;
	}
}
