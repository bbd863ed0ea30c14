/*
 * A pre-run panel for non-stop mode that shows the player's three upgrades and lets them buy the
 * next level of one before starting. On enable it fills the level labels, shows details for the
 * selected toggle and plays the intro animations. Choosing an upgrade stores _CurUpgradeType and
 * shows the next level and its price. OnUpgrade checks the local coins and runs SendMyUpgrade,
 * which gets a token from /auth/gettoken, posts an edited upgrade string to /lobby/upgrade and
 * applies the coins and levels the server returns. TicketUsed guards the start request with
 * _bNonStopStart, and OnStart switches the UI to game loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NonStopStart : MonoBehaviour
{
	public UILabel _UpgradeName;
	public UILabel _UpgradeLv;
	public UILabel _UPgradePrice;
	public UILabel _UpgradeText;

	public UILabel _UpgradeDisc;
	public UILabel _ItemDisc;

	public UILabel[] _MyUpgrade;
	
	/// <summary>
	/// Indexed in UpgradeType order (defense, critical, show time), matching the index each
	/// SetUpgradeInfo branch uses.
	/// </summary>
	private string[] _UpgradeIconName = { "Defense_Icon", "Critical_Icon", "ShowTime_Icon" };
	public UISprite _UpgradeIcon;
	
	public GameObject _ResultBG;
	public GameObject _ExitBG;
	
	public UIToggle _EveryRecBtn;
	
	/// <summary>
	/// Toggle i is cast to (UpgradeType)i in OnEnable, so the toggles must be ordered like the
	/// enum.
	/// </summary>
	public UIToggle[] _UpgradeItems;
	
	public enum UpgradeType { DefenseUP, CriticalUP, ShowTimeUP }
	/// <summary>
	/// Written by SetUpgradeInfo and read by SendMyUpgrade to pick which three-digit slot to raise
	/// and which details to redraw afterwards.
	/// </summary>
	private UpgradeType _CurUpgradeType;
	
	/// <summary>
	/// Re-entry guard for TicketUsed. It is cleared on enable, on a ticket shortfall and in
	/// OnStart.
	/// </summary>
	private bool _bNonStopStart = false;
	
	void OnEnable()
	{
		// Cleared so a start left pending by an earlier opening cannot block TicketUsed.
		_bNonStopStart = false;
		SetUpgradeLv();
		
		// If several toggles are on, the last one wins. If none is on, the detail labels and
		// _CurUpgradeType keep their previous values.
		for(int i=0; i < _UpgradeItems.Length; i++)
		{
			if(_UpgradeItems[i].value)	// select
				SetUpgradeInfo((UpgradeType)i);
		}
		

		// Only this animator is re-enabled before both backgrounds get the StartAni trigger.
		_ResultBG.GetComponent<Animator>().enabled = true;
		
		_ResultBG.GetComponent<Animator>().SetTrigger("StartAni");
		_ExitBG.GetComponent<Animator>().SetTrigger("StartAni");
		
		_UpgradeDisc.text = GameDefine.GetLocalText(5011);
		_ItemDisc.text = GameDefine.GetLocalText(5012);

		// The recording toggle is shown only where Everyplay reports support, and its state
		// mirrors GameDefine.bRecStart.
		if(Everyplay.IsRecordingSupported())
		{
			_EveryRecBtn.gameObject.SetActive(true);
			_EveryRecBtn.value = (bool)GameDefine.bRecStart;
		}
		else
			_EveryRecBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Writes defense, critical and show time levels into _MyUpgrade slots 0 to 2, so the array
	/// needs at least three labels.
	/// </summary>
	void SetUpgradeLv()
	{
		_MyUpgrade[0].text = string.Format("LV.{0}", GameDefine._playerInfo.PlayerDefense.ToString());
		_MyUpgrade[1].text = string.Format("LV.{0}", GameDefine._playerInfo.PlayerCritical.ToString());
		_MyUpgrade[2].text = string.Format("LV.{0}", GameDefine._playerInfo.PlayerShowTime.ToString());
	}
	
	/// <summary>
	/// For each type, the current level is compared with dicUserLevelInfo.Count as the cap. Below
	/// the cap it shows level+1 and looks up that level's cost. For example, PlayerDefense 4 gives
	/// "LV.5" and dicDefenseInfo[5].udefenseCost, where 12500 prints as "12,500" with a comma group
	/// separator.
	/// </summary>
	void SetUpgradeInfo(UpgradeType nType)
	{
		_CurUpgradeType = nType;
		
		if(nType == UpgradeType.DefenseUP)
		{
			_UpgradeIcon.spriteName = _UpgradeIconName[0];
			_UpgradeName.text = GameDefine.GetLocalText(5017);
			
			// At or above the cap the label reads "LV.MAX" and the price is blank; OnUpgrade
			// refuses on exactly that label text.
			if(GameDefine._playerInfo.PlayerDefense >= GameDefine.dicUserLevelInfo.Count)
			{
				_UpgradeLv.text = "LV.MAX";
				_UPgradePrice.text = string.Empty;
			}
			else
			{
				// The cost tables are keyed by the next level as a byte.
				byte nlevel = (byte)(GameDefine._playerInfo.PlayerDefense+1);
				_UpgradeLv.text = string.Format("LV.{0}", nlevel.ToString());
				_UPgradePrice.text = GameDefine.dicDefenseInfo[nlevel].udefenseCost.ToString("###,##0");
			}

			_UpgradeText.text = GameDefine.GetLocalText(5013);
		}
		else if(nType == UpgradeType.CriticalUP)
		{
			_UpgradeIcon.spriteName = _UpgradeIconName[1];
			_UpgradeName.text = GameDefine.GetLocalText(5018);
			
			if(GameDefine._playerInfo.PlayerCritical >= GameDefine.dicUserLevelInfo.Count)
			{
				_UpgradeLv.text = "LV.MAX";
				_UPgradePrice.text = string.Empty;
			}
			else
			{
				byte nlevel = (byte)(GameDefine._playerInfo.PlayerCritical+1);
				_UpgradeLv.text = string.Format("LV.{0}", nlevel.ToString());
				_UPgradePrice.text = GameDefine.dicCriticalInfo[nlevel].ucriticalCost.ToString("###,##0");
			}

			_UpgradeText.text = GameDefine.GetLocalText(5014);
		}
		else if(nType == UpgradeType.ShowTimeUP)
		{
			_UpgradeIcon.spriteName = _UpgradeIconName[2];
			_UpgradeName.text = GameDefine.GetLocalText(5019);
			
			if(GameDefine._playerInfo.PlayerShowTime >= GameDefine.dicUserLevelInfo.Count)
			{
				_UpgradeLv.text = "LV.MAX";
				_UPgradePrice.text = string.Empty;
			}
			else
			{
				byte nlevel = (byte)(GameDefine._playerInfo.PlayerShowTime+1);
				_UpgradeLv.text = string.Format("LV.{0}", nlevel.ToString());
				_UPgradePrice.text = GameDefine.dicBonusTimeInfo[nlevel].ufeverCost.ToString("###,##0");
			}

			_UpgradeText.text = GameDefine.GetLocalText(5015);
		}
	}
	
	/// <summary>
	/// Button names Item1 to Item3 map to the three types; any other name changes nothing.
	/// </summary>
	public void OnClickUpgradeType(string strName)
	{
		if(strName.Equals("Item1"))
			SetUpgradeInfo(UpgradeType.DefenseUP);
		else if(strName.Equals("Item2"))
			SetUpgradeInfo(UpgradeType.CriticalUP);
		else if(strName.Equals("Item3"))
			SetUpgradeInfo(UpgradeType.ShowTimeUP);
	}
	
	/// <summary>
	/// GameCloseAni hides the panel 0.8 s later, giving the BackAni triggers time to play first.
	/// </summary>
	public void OnClose()
	{
		_ResultBG.GetComponent<Animator>().SetTrigger("BackAni");
		_ExitBG.GetComponent<Animator>().SetTrigger("BackAni");
		
		StartCoroutine("GameCloseAni");
	}

	/// <summary>
	/// Needs at least 2 tickets on the local player info. Below that it shows notice 29 and
	/// releases the guard. Otherwise the guard stays set until OnStart runs, so repeated taps send
	/// only one request.
	/// </summary>
	public void TicketUsed()
	{
		if(_bNonStopStart)
			return;
		
		_bNonStopStart = true;
		
		if(GameDefine._playerInfo.PlayerTicket < 2)
		{
			UIManager.Instance.ShowNoticePopup(29);
			_bNonStopStart = false;
			return;
		}
		
		NetworkManager.Instance.SendNonStageStart();
	}
	
	/// <summary>
	/// OnStart is invoked by name after 0.5 s, so renaming it would silently break this call.
	/// </summary>
	public void OnNonStopStart()
	{
		Invoke ("OnStart", 0.5f);
	}
	
	/// <summary>
	/// Sets non-stop mode, releases the start guard, hides this panel, stops the music and sets the
	/// stage before showing the loading UI.
	/// </summary>
	public void OnStart()
	{
		GameDefine.bISNonStopMode = true;
		
		_bNonStopStart = false;
		
		NGUITools.SetActive(gameObject, false);
		
		SFXController.Instance.StopBGM();
		
		// The stage number is set two past GameDefine.StageMexCount at normal level.
		GameDefine.nCurStageNumber = GameDefine.StageMexCount+2;
		GameDefine.nCurStageLevel = StageLevel.LEVEL_NORMAL;
		
		UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
		UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
		UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
	}
	
	/// <summary>
	/// The price is read back from its label. Commas are stripped before int.Parse, so "12,500"
	/// becomes 12500.
	/// </summary>
	public void OnUpgrade()
	{
		if(_UpgradeLv.text.Equals("LV.MAX"))
			return;
		
		string strCoin = _UPgradePrice.text.Replace(",", string.Empty);
		int nCoin = int.Parse(strCoin);
		
		// Coins are checked against the "GameCoin" pref, not PlayerGameMoney; a shortfall shows
		// notice 10.
		if(ObscuredPrefs.GetInt("GameCoin") < nCoin)
		{
			UIManager.Instance.ShowNoticePopup(10);
			return;
		}
		
		StartCoroutine(SendMyUpgrade(nCoin.ToString()));
	}

	/// <summary>
	/// Runs two requests in sequence: first a token, then the upgrade with that token. Each failure
	/// shows a popup and ends the coroutine, and the panel is redrawn only after the server
	/// accepts.
	/// </summary>
	IEnumerator SendMyUpgrade(string CoinVal)
	{
		// Send Auth
		Dictionary<string, string> dicSend = new Dictionary<string, string>();
		// Falls back to the stored CenterID and caches it into PlayerID. If neither exists, the
		// request is sent without a userid.
		if(GameDefine._playerInfo.PlayerID != string.Empty)
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		else
		{
			if(ObscuredPrefs.HasKey("CenterID"))
			{
				GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
				dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
			}
		}
		
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);

		// Sends the seconds since 1970-01-01 (with the epoch converted to local time like now) as
		// a fractional number. Invariant culture makes the decimal point '.'.
		DateTime now = (System.DateTime.Now).ToLocalTime();
		TimeSpan span = now - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
		
		string timestamp = span.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
		dicSend.Add("uts", timestamp);
		
		WWW auth = NetworkManager.Instance.POST2("/auth/gettoken", dicSend);
				
		// Waits for the WWW request to finish before hiding the network loading indicator.
		yield return auth;
		
		NetworkManager.Instance.HideNetLoading();
		
		XmlDocument xmlDocVersion = new XmlDocument();
		// With no resolver, external references in the response's DTD are not fetched.
		xmlDocVersion.XmlResolver = null;
		XmlNodeList xmlNodeList = null;
		
		string Token = string.Empty;
		
		// A transport error shows message 26, disposes the request and stops.
		if(auth.error != null)
		{
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			auth.Dispose();
			yield break;
		}
		
		xmlDocVersion.LoadXml(auth.text);
		XmlNode root = xmlDocVersion.DocumentElement;
		
		int Result = int.Parse(root.SelectSingleNode("result").InnerText);
		// Only result 0 yields a token; on other results no upgrade is sent.
		if(Result == 0)
		{
			Token = root.SelectSingleNode("token").InnerText;
		}
		else if(Result == 6 || Result == 7)
		{
			UIManager.Instance.ShowNoticePopup(5);
		}
		else
		{
			string strmessage = "Send TicketAuth : " + Result.ToString() + "\n" + GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
		}
		
		auth.Dispose();
		// The request is disposed on every result, but only result 0 continues to the upgrade
		// call.
		if(Result != 0)
			yield break;

		// The same dictionary is reused, so it is cleared to drop the auth-only "uts" field before
		// userid is rebuilt.
		dicSend.Clear();
		
		if(GameDefine._playerInfo.PlayerID != string.Empty)
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		else
		{
			if(ObscuredPrefs.HasKey("CenterID"))
			{
				GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
				dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
			}
		}

		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		
		// The string holds three zero-padded three-digit levels at offsets 0, 3 and 6, so it needs
		// at least nine characters. For example, "004012007" with CriticalUP and PlayerCritical 12
		// becomes "004" + "013" + "007".
		string strUpgrade = ObscuredPrefs.GetString("MyUpgrade");

		int UpVal = 0;
		if(_CurUpgradeType == UpgradeType.DefenseUP)
		{
			UpVal = GameDefine._playerInfo.PlayerDefense+1;
			strUpgrade = strUpgrade.Remove(0,3);
			strUpgrade = strUpgrade.Insert(0, UpVal.ToString("000"));
		}
		else if(_CurUpgradeType == UpgradeType.CriticalUP)
		{
			UpVal = GameDefine._playerInfo.PlayerCritical+1;
			strUpgrade = strUpgrade.Remove(3,3);
			strUpgrade = strUpgrade.Insert(3, UpVal.ToString("000"));
		}
		else if(_CurUpgradeType == UpgradeType.ShowTimeUP)
		{
			UpVal = GameDefine._playerInfo.PlayerShowTime+1;
			strUpgrade = strUpgrade.Remove(6,3);
			strUpgrade = strUpgrade.Insert(6, UpVal.ToString("000"));
		}
		
		dicSend.Add("type", "myupgrade");
		dicSend.Add("upstring", strUpgrade);
		dicSend.Add("coin", CoinVal);
		dicSend.Add("token", Token);

		// Sent with the coin amount fixed when OnUpgrade ran.
		WWW BuySend = NetworkManager.Instance.POST2("/lobby/upgrade", dicSend);
		
		yield return BuySend;
		
		NetworkManager.Instance.HideNetLoading();
		
		xmlDocVersion.RemoveAll();
		xmlNodeList = null;
		
		if(BuySend.error != null)
		{
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			BuySend.Dispose();
			yield break;
		}
		
		xmlDocVersion.LoadXml(BuySend.text);
		root = xmlDocVersion.DocumentElement;
		
		Result = int.Parse(root.SelectSingleNode("result").InnerText);
		
		BuySend.Dispose();
		
		// On success the server's coin count and upgrade string replace the local copies. The
		// three levels are re-read from it, e.g. "005013007" gives 5, 13 and 7.
		if(Result == 0)
		{
			GameDefine._playerInfo.PlayerGameMoney = int.Parse(root.SelectSingleNode("gamecoin").InnerText);
			ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
			
			string strup = root.SelectSingleNode("upstring").InnerText;
			ObscuredPrefs.SetString("MyUpgrade", strup);

			int nLv = int.Parse(strup.Substring(0, 3));
			
			GameDefine._playerInfo.PlayerDefense = nLv;
			
			nLv = int.Parse(strup.Substring(3,3));
			
			GameDefine._playerInfo.PlayerCritical = nLv;
			
			nLv = int.Parse(strup.Substring(6,3));
			
			GameDefine._playerInfo.PlayerShowTime = nLv;
		}
		else
		{
			// Other non-zero results show a message that includes the code.
			if(Result == 5) // cash
			{
				UIManager.Instance.ShowNoCashPopup();
			}
			else
			{
				string strmessage = "Send FigureBuy : "+ Result.ToString() +"\n" + GameDefine.GetLocalText(26);
				UIManager.Instance.ShowMessagePopup(strmessage);
			}
			
			yield break;
		}
		
		// Reached only on success, and redraws the levels and the selected upgrade's next level
		// and price.
		SetUpgradeLv();
		
		SetUpgradeInfo(_CurUpgradeType);
	}
	
	IEnumerator GameCloseAni()
	{	
		yield return new WaitForSeconds(0.8f);
		NGUITools.SetActive(gameObject, false);
	}
	
	/// <summary>
	/// Persists the toggle under "PlayRecOn" along with the runtime flag.
	/// </summary>
	public void OnRecChange()
	{
		GameDefine.bRecStart = _EveryRecBtn.value;
		
		ObscuredPrefs.SetBool("PlayRecOn", (bool)GameDefine.bRecStart);
	}
}
