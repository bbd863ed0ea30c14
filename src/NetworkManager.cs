/*
 * Sends each game-server request as a form POST and applies the XML answer to
 * GameDefine._playerInfo and the matching ObscuredPrefs copies. The public Send methods build a
 * form that starts from UserForm and pass it to POST. POST runs the Send coroutine, which waits
 * for the reply, hides the loading indicator, parses the result code and calls the On handler
 * chosen by NetWorkID. Login must finish first, because SetUserData stores the user ID that later
 * forms carry. A ticket purchase chains two requests in one coroutine: a token fetch, then the
 * buy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Talks to the game server. Every request is a form POST to ServerURL + path and every answer is
/// XML whose root holds a result element (0 = success, 5 = not enough balance). POST2 hands the
/// request to the caller, which reads the answer itself; POST and the Send methods read it here,
/// by NetWorkID, and apply it to the player's data. Kept across scene loads.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Set only in Awake, so it stays null until the first NetworkManager in a scene wakes.
	/// </summary>
	private static NetworkManager _instance = null;
	public static NetworkManager Instance {
		get { return _instance; }
	}

	/// <summary>
	/// Every path passed in starts with '/', so plain concatenation gives a full address such as
	/// ServerURL + "/auth/login".
	/// </summary>
	public string ServerURL;					// 서버 주소 (끝에 '/' 없음)
	public GoogleAnalyticsV3 googleAnalytics;
	/// <summary>
	/// POST2 shows this indicator and only HideNetLoading hides it, so a caller of POST2 must call
	/// HideNetLoading after its reply arrives.
	/// </summary>
	public GameObject _NetLoading;				// 통신 중 표시

	// 입장권 구입: 아이디별 결제 수단, 가격, 받는 장수 (UINoticeBox 의 안내 문구와 같은 값)
	private static readonly Dictionary<string, string[]> _TicketItems = new Dictionary<string, string[]> {
		{ "Ticket00", new[] { "coin", "2000", "1" } },
		{ "Ticket01", new[] { "cash", "5", "6" } },
		{ "Ticket02", new[] { "cash", "10", "13" } },
		{ "Ticket03", new[] { "cash", "50", "70" } },
		{ "Ticket04", new[] { "cash", "100", "150" } },
	};

	void Awake()
	{
		// The first instance survives scene loads, and any later copy destroys itself, so Instance
		// always points at one object.
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		if (_NetLoading != null)
			_NetLoading.SetActive(false);
	}

	#region 요청
	// 유저 ID 와 기기 ID
	Dictionary<string, string> UserForm()
	{
		// The form holds userid only when an ID is known, and holds deviceid in every case. On a
		// fresh install with no saved CenterID, the form carries deviceid alone.
		Dictionary<string, string> dicSend = new Dictionary<string, string>();
		// An empty ID and a null ID are both treated as missing, which sends the lookup to the
		// saved CenterID.
		if (GameDefine._playerInfo.PlayerID != (ObscuredString)string.Empty && GameDefine._playerInfo.PlayerID != (ObscuredString)null)
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else if (ObscuredPrefs.HasKey("CenterID"))
		{
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		return dicSend;
	}

	public WWW POST2(string path, Dictionary<string, string> form)
	{
		if (_NetLoading != null)
			_NetLoading.SetActive(true);

		WWWForm wwwForm = new WWWForm();
		foreach (KeyValuePair<string, string> pair in form)
			wwwForm.AddField(pair.Key, pair.Value);
		// Returns the request while it is still in flight; the caller yields on it and reads text
		// or error itself.
		return new WWW(ServerURL + path, wwwForm);
	}

	public void HideNetLoading()
	{
		if (_NetLoading != null)
			_NetLoading.SetActive(false);
	}

	public void POST(NetWorkID id, string path, Dictionary<string, string> form)
	{
		StartCoroutine(Send(id, path, form, null));
	}

	// strType: the reward's type, for NetWorkID.Reward.
	IEnumerator Send(NetWorkID id, string path, Dictionary<string, string> form, string strType)
	{
		WWW www = POST2(path, form);
		// HideNetLoading runs after the wait and before any error check, so the indicator closes
		// on failure too.
		yield return www;
		HideNetLoading();

		if (www.error != null)
		{
			Debug.Log("Send " + id + " : " + www.error);
			// A failed login or account creation goes to the intro screen's error popup, because
			// there is no lobby UI yet.
			if (id == NetWorkID.Login || id == NetWorkID.CreatUser)
				LoginFail();
			else if (UIManager.Instance != null)
				UIManager.Instance.ShowMessagePopup(GameDefine.GetLocalText(26));
			yield break;
		}

		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, external resources named by the reply are not fetched while it is
		// parsed.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(www.text);
		XmlNode root = xmlDoc.DocumentElement;
		// A reply without a result element throws here, which ends the coroutine before any
		// handler runs.
		int Result = int.Parse(root.SelectSingleNode("result").InnerText);
		www.Dispose();

		switch (id)
		{
		case NetWorkID.Login:			OnLogin(Result, root); break;
		case NetWorkID.CreatUser:		OnCreatUser(Result, root); break;
		case NetWorkID.StageStart:		OnStageStart(Result); break;
		case NetWorkID.StageEnd:		OnStageEnd(Result, root); break;
		case NetWorkID.NonStageStart:	OnNonStageStart(Result); break;
		case NetWorkID.NonStageEnd:		OnNonStageEnd(Result, root); break;
		case NetWorkID.Reward:			OnReward(Result, root, strType); break;
		case NetWorkID.TichetCharge:	OnTicketCharge(Result, root); break;
		case NetWorkID.TichetPurch:		OnTicketPurch(Result, root); break;
		case NetWorkID.RankReward:		OnRankReward(Result, root); break;
		case NetWorkID.Attendance_Get:	OnAttendanceGet(Result, root); break;
		// Requests with no handler, such as LobbySelect, surface only a nonzero result and
		// otherwise do nothing.
		default:
			if (Result != 0)
				ResultMessage(id, Result);
			break;
		}
	}

	void ResultMessage(NetWorkID id, int Result)
	{
		if (UIManager.Instance != null)
			UIManager.Instance.ShowMessagePopup("Send " + id + " : " + Result + "\n" + GameDefine.GetLocalText(26));
	}

	static string Text(XmlNode root, string name)
	{
		XmlNode node = root.SelectSingleNode(name);
		// A missing element becomes string.Empty, which lets handlers test whether an optional
		// field such as coin or cash was sent.
		return node == null ? string.Empty : node.InnerText;
	}
	#endregion

	#region 로그인
	// 저장된 ID 로 로그인하고, 없는 기기면 계정을 만든다. 끝나면 GameDefine.bLogin.
	public void Login()
	{
		// Stays false until SetUserData finishes, including on a fail path, so callers can poll
		// it.
		GameDefine.bLogin = false;
		POST(NetWorkID.Login, "/auth/login", UserForm());
	}

	void OnLogin(int Result, XmlNode root)
	{
		if (Result == 0)
		{
			SetUserData(root);
		}
		else if (Result == 1)
		{
			// 등록되지 않은 기기
			Dictionary<string, string> dicSend = UserForm();
			// Gives a default name built from the first four characters of the device ID, so a
			// device ID starting "a1b2" yields "Playera1b2".
			dicSend.Add("nickname", "Player" + SystemInfo.deviceUniqueIdentifier.Substring(0, 4));
			POST(NetWorkID.CreatUser, "/auth/create", dicSend);
		}
		else
		{
			LoginFail();
		}
	}

	void OnCreatUser(int Result, XmlNode root)
	{
		if (Result == 0)
			SetUserData(root);
		else
			LoginFail();
	}

	void LoginFail()
	{
		// Shows nothing when no Intro object is in the scene.
		Intro intro = FindObjectOfType<Intro>();
		if (intro != null)
			intro.OpenErrorPopup("Login Fail");
	}

	void SetUserData(XmlNode root)
	{
		PlayerInfo info = GameDefine._playerInfo;
		info.PlayerID = Text(root, "userid");
		// Saving the ID gives UserForm a fallback on the next launch, before PlayerID is known.
		ObscuredPrefs.SetString("CenterID", info.PlayerID);
		info.PlayerName = Text(root, "nickname");
		info.PlayerLevel = int.Parse(Text(root, "level"));
		ObscuredPrefs.SetInt("PlayerLv", info.PlayerLevel);
		info.PlayerExp = int.Parse(Text(root, "exp"));
		info.PlayerGameMoney = int.Parse(Text(root, "gamecoin"));
		ObscuredPrefs.SetInt("GameCoin", info.PlayerGameMoney);
		info.PlayerGameCash = int.Parse(Text(root, "mycash"));
		ObscuredPrefs.SetInt("MyCash", info.PlayerGameCash);
		info.PlayerPetTicket = int.Parse(Text(root, "mypetticket"));
		ObscuredPrefs.SetInt("MyPetTicket", info.PlayerPetTicket);
		// The ticket count is kept in memory only, unlike the coin, cash and pet-ticket totals
		// saved beside it.
		info.PlayerTicket = int.Parse(Text(root, "ticket"));
		// 최대치 아래면 서버가 알려준 다음 충전 시각부터 로비 타이머가 센다.
		if (info.PlayerTicket < GameDefine.MaxTicket)
			GameDefine.SeverTicketTime = DateTime.Now.AddSeconds(int.Parse(Text(root, "ticketsec")));
		SetQuestState(Text(root, "quest"));
		GameDefine.bLogin = true;
	}

	// 서버에 저장된 퀘스트 상태 (자리 = 퀘스트 ID, 0 진행 중 / 1 완료 / 2 보상 받음)
	void SetQuestState(string strQuest)
	{
		// The string is indexed by quest ID, so position 0 is skipped. For "0120", quest 1 becomes
		// 1, quest 2 becomes 2 and quest 3 becomes 0. Each digit converts by subtracting '0'.
		for (int i = 1; i < strQuest.Length; i++)
		{
			QuestResult pQR = GameDefine.FindQuestResult(i);
			if (pQR == null || !GameDefine.dicQuesetData.ContainsKey(i))
				continue;
			pQR.Complete = strQuest[i] - '0';
			// QuestData is a struct, so the copy is edited and then written back to the
			// dictionary.
			QuestData data = GameDefine.dicQuesetData[i];
			data.bComplete = pQR.Complete;
			GameDefine.dicQuesetData[i] = data;
		}
	}
	#endregion

	#region 로비
	public void SendLobbySelect(string strKey, string strValue)
	{
		Dictionary<string, string> dicSend = UserForm();
		dicSend.Add(strKey, strValue);
		POST(NetWorkID.LobbySelect, "/lobby/select", dicSend);
	}

	public void SendAttendanceGet()
	{
		POST(NetWorkID.Attendance_Get, "/attendance/get", UserForm());
	}

	// 오늘 처음 출석한 경우에만 출석부를 연다.
	void OnAttendanceGet(int Result, XmlNode root)
	{
		if (Result != 0)
		{
			ResultMessage(NetWorkID.Attendance_Get, Result);
			return;
		}
		// Any answer other than "1" means attendance was already counted today, so no popup opens.
		if (Text(root, "today") != "1")
			return;

		UIManager.Instance.AttendPopup.gameObject.SetActive(true);
		UIManager.Instance.AttendPopup.SetAttend(int.Parse(Text(root, "day")));
	}

	public void SendRankReward()
	{
		POST(NetWorkID.RankReward, "/ranking/reward", UserForm());
	}

	// 지난주 랭킹 보상 (받을 것이 없으면 cash 가 비어 있다)
	void OnRankReward(int Result, XmlNode root)
	{
		if (Result != 0)
		{
			ResultMessage(NetWorkID.RankReward, Result);
			return;
		}
		string strCash = Text(root, "cash");
		if (strCash == string.Empty)
			return;

		// The cash element is only the amount shown in the popup; mycash is the new total and
		// replaces the stored value.
		GameDefine._playerInfo.PlayerGameCash = int.Parse(Text(root, "mycash"));
		ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);
		UIManager.Instance._NoticeBox.SetActive(true);
		UIManager.Instance.GetNoticeBox().RewardPopup(2, int.Parse(strCash));
	}

	// 10분 타이머가 끝나면 입장권 1장 충전
	public void SendChargeTicket()
	{
		POST(NetWorkID.TichetCharge, "/ticket/charge", UserForm());
	}

	void OnTicketCharge(int Result, XmlNode root)
	{
		if (Result != 0)
		{
			ResultMessage(NetWorkID.TichetCharge, Result);
			return;
		}
		// 아직 때가 아니었으면 장수는 그대로이고, 서버가 알려준 남은 시간을 다시 센다.
		GameDefine._playerInfo.PlayerTicket = int.Parse(Text(root, "ticket"));
		if (GameDefine._playerInfo.PlayerTicket < GameDefine.MaxTicket)
		{
			GameDefine.SeverTicketTime = DateTime.Now.AddSeconds(int.Parse(Text(root, "ticketsec")));
			UIManager.Instance.SetTicketCont(true);
		}
	}

	// 보상 지급. field 는 coin, cash, ticket, petticket, exp. callback: not used (every caller passes null).
	public void SendReward(string strField, string strValue, string strType, Action callback)
	{
		Dictionary<string, string> dicSend = UserForm();
		dicSend.Add(strField, strValue);
		dicSend.Add("type", strType);
		// Calls Send directly instead of POST, because POST cannot forward strType to OnReward.
		StartCoroutine(Send(NetWorkID.Reward, "/reward/put", dicSend, strType));
	}

	void OnReward(int Result, XmlNode root, string strType)
	{
		if (Result != 0)
		{
			ResultMessage(NetWorkID.Reward, Result);
			return;
		}

		PlayerInfo info = GameDefine._playerInfo;
		if (Text(root, "coin") != string.Empty)
		{
			int nCoin = int.Parse(Text(root, "coin"));
			// Rewards add deltas to the current totals, whereas login replaces them. With 1000
			// coins and a coin element of 200, the total becomes 1200, and MyTotalCoin also rises
			// by 200.
			info.PlayerGameMoney = (int)info.PlayerGameMoney + nCoin;
			ObscuredPrefs.SetInt("GameCoin", info.PlayerGameMoney);
			ObscuredPrefs.SetInt("MyTotalCoin", ObscuredPrefs.GetInt("MyTotalCoin") + nCoin);
		}
		if (Text(root, "cash") != string.Empty)
		{
			info.PlayerGameCash = (int)info.PlayerGameCash + int.Parse(Text(root, "cash"));
			ObscuredPrefs.SetInt("MyCash", info.PlayerGameCash);
		}
		if (Text(root, "ticket") != string.Empty)
		{
			info.PlayerTicket = (int)info.PlayerTicket + int.Parse(Text(root, "ticket"));
		}
		if (Text(root, "petticket") != string.Empty)
		{
			info.PlayerPetTicket = (int)info.PlayerPetTicket + int.Parse(Text(root, "petticket"));
			ObscuredPrefs.SetInt("MyPetTicket", info.PlayerPetTicket);
		}
		if (Text(root, "exp") != string.Empty)
		{
			// The exp element only signals that experience changed; SetExpLevel reads the new
			// totals from level and playerexp.
			SetExpLevel(root);
		}

		// 룰렛은 보상이 도착해야 결과를 보여준다.
		if (strType == "roulette" && UIManager.Instance != null)
			UIManager.Instance.GetUIComponent<UIRoulette>()._bRewardReq = true;

		// 쇼타임 코인은 보상 창으로 알리고, 창을 닫으면 (ShowTimeZone) 로비로 돌아간다.
		if (strType == "ShowTime" && UIManager.Instance != null)
		{
			UIManager.Instance._NoticeBox.SetActive(true);
			// Uses the coin element of the same reply as the amount shown in the reward window.
			UIManager.Instance.GetNoticeBox().RewardPopup(1, int.Parse(Text(root, "coin")));
		}
	}

	// 서버가 준 누적 경험치와 레벨. 레벨이 오르면 레벨업 연출.
	void SetExpLevel(XmlNode root)
	{
		PlayerInfo info = GameDefine._playerInfo;
		int nLevel = int.Parse(Text(root, "level"));
		// The old level is compared before it is overwritten. Going from level 4 to 5 starts
		// LevelupEffect; a reply with the same level does not.
		bool bLevelUp = nLevel > info.PlayerLevel;
		info.PlayerExp = int.Parse(Text(root, "playerexp"));
		info.PlayerLevel = nLevel;
		ObscuredPrefs.SetInt("PlayerLv", nLevel);
		if (bLevelUp && UIManager.Instance != null)
			UIManager.Instance.StartCoroutine("LevelupEffect");
	}
	#endregion

	#region 상점
	// 입장권 구입: 토큰을 받은 뒤 구입한다. 가격은 아이디로 정해진다.
	public void SendTicketAuth(string strID, NetWorkID id)
	{
		StartCoroutine(TicketPurch(strID, id));
	}

	IEnumerator TicketPurch(string strID, NetWorkID id)
	{
		// strID must be a key of _TicketItems; the array holds the payment kind, the price and the
		// ticket count, in that order.
		string[] item = _TicketItems[strID];

		Dictionary<string, string> dicSend = UserForm();
		// Seconds since the Unix epoch, formatted with the invariant culture so the decimal
		// separator is always '.'.
		System.TimeSpan span = System.DateTime.Now.ToLocalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
		dicSend.Add("uts", span.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
		WWW auth = POST2("/auth/gettoken", dicSend);
		yield return auth;
		HideNetLoading();

		if (auth.error != null)
		{
			UIManager.Instance.ShowMessagePopup(GameDefine.GetLocalText(26));
			yield break;
		}
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(auth.text);
		int Result = int.Parse(xmlDoc.DocumentElement.SelectSingleNode("result").InnerText);
		if (Result != 0)
		{
			// Results 6 and 7 from the token request get a dedicated notice; other failures get
			// the generic message.
			if (Result == 6 || Result == 7)
				UIManager.Instance.ShowNoticePopup(5);
			else
				ResultMessage(NetWorkID.Auth, Result);
			yield break;
		}

		// A new form is built because the token request's form also held uts.
		dicSend = UserForm();
		dicSend.Add("itemtype", "ticket");
		dicSend.Add("itemid", strID);
		// For Ticket02, the buy sends payment "cash", amount "10" and itemstring "13".
		dicSend.Add("itemstring", item[2]);
		dicSend.Add("payment", item[0]);
		dicSend.Add("amount", item[1]);
		dicSend.Add("token", xmlDoc.DocumentElement.SelectSingleNode("token").InnerText);
		// Waiting on the inner coroutine keeps this coroutine alive until the buy reply has been
		// handled. The id argument picks the handler, which for tickets is TichetPurch.
		yield return StartCoroutine(Send(id, "/lobby/buy", dicSend, null));
	}

	void OnTicketPurch(int Result, XmlNode root)
	{
		// Result 5 means the balance is too low, and it opens the no-cash popup instead of an
		// error.
		if (Result == 5)
		{
			UIManager.Instance.ShowNoCashPopup();
			return;
		}
		if (Result != 0)
		{
			ResultMessage(NetWorkID.TichetPurch, Result);
			return;
		}

		PlayerInfo info = GameDefine._playerInfo;
		// Server totals replace local ones; gamecoin or mycash is applied only when sent,
		// depending on how the purchase was paid.
		info.PlayerTicket = int.Parse(Text(root, "ticket"));
		if (Text(root, "gamecoin") != string.Empty)
		{
			info.PlayerGameMoney = int.Parse(Text(root, "gamecoin"));
			ObscuredPrefs.SetInt("GameCoin", info.PlayerGameMoney);
		}
		if (Text(root, "mycash") != string.Empty)
		{
			info.PlayerGameCash = int.Parse(Text(root, "mycash"));
			ObscuredPrefs.SetInt("MyCash", info.PlayerGameCash);
		}
		// 최대치 이상이면 충전 타이머는 멈춘다.
		if (info.PlayerTicket >= GameDefine.MaxTicket)
		{
			// A default DateTime clears the next-charge time while the count is at or above the
			// maximum.
			GameDefine.SeverTicketTime = new System.DateTime();
			UIManager.Instance.SetTicketCont(false);
		}
		UIManager.Instance.ShowNoticePopup(1);
	}
	#endregion

	#region 스테이지
	public void SendStageStart(string strStageNum)
	{
		Dictionary<string, string> dicSend = UserForm();
		dicSend.Add("stagenum", strStageNum);
		POST(NetWorkID.StageStart, "/stage/start", dicSend);
	}

	void OnStageStart(int Result)
	{
		if (Result == 5)
		{
			UIManager.Instance.ShowNoticePopup(29);
			return;
		}
		if (Result != 0)
		{
			ResultMessage(NetWorkID.StageStart, Result);
			return;
		}
		// 최대치에서 쓰면 충전 타이머 시작
		if (GameDefine._playerInfo.PlayerTicket == GameDefine.MaxTicket)
		{
			UIManager.Instance.SetTicketCont(true);
			UIManager.Instance.SetTicketStartTime();
		}
		// The count is lowered locally by one, since this reply carries no ticket count. With
		// MaxTicket 5, spending at 5 starts the timer and leaves 4.
		GameDefine._playerInfo.PlayerTicket -= 1;
		UIManager.Instance.GetComponentInChildren<UIStartPanel>().OnBtnGameStart();
	}

	void OnStageEnd(int Result, XmlNode root)
	{
		if (Result != 0)
		{
			ResultMessage(NetWorkID.StageEnd, Result);
			return;
		}
		SetExpLevel(root);
		// 스테이지 모드의 코인은 서버가 더한 값을 받는다.
		GameDefine._playerInfo.PlayerGameMoney = int.Parse(Text(root, "gamecoin"));
		ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
		if (Text(root, "newrecord") == "1")
			UIManager.Instance.GetUIComponent<UIGameResult>().SetNewRecode();
	}

	public void SendNonStageStart()
	{
		POST(NetWorkID.NonStageStart, "/nonstop/start", UserForm());
	}

	void OnNonStageStart(int Result)
	{
		if (Result == 5)
		{
			UIManager.Instance.ShowNoticePopup(29);
			return;
		}
		if (Result != 0)
		{
			ResultMessage(NetWorkID.NonStageStart, Result);
			return;
		}
		// Nonstop costs two tickets, so the timer starts whenever the count falls below the
		// maximum from Max or Max+1. With MaxTicket 5, 6 becomes 4 and 5 becomes 3, and both start
		// the timer.
		if (GameDefine._playerInfo.PlayerTicket == GameDefine.MaxTicket || GameDefine._playerInfo.PlayerTicket == GameDefine.MaxTicket + 1)
		{
			UIManager.Instance.SetTicketCont(true);
			UIManager.Instance.SetTicketStartTime();
		}
		GameDefine._playerInfo.PlayerTicket -= 2;
		UIManager.Instance.GetComponentInChildren<NonStopStart>().OnNonStopStart();
	}

	// 논스톱 코인은 결과 화면에서 이미 더했으므로 경험치와 레벨만 받는다.
	void OnNonStageEnd(int Result, XmlNode root)
	{
		if (Result != 0)
		{
			ResultMessage(NetWorkID.NonStageEnd, Result);
			return;
		}
		// Coins are not touched here, and level and experience come from the reply as in stage
		// mode.
		SetExpLevel(root);
		if (Text(root, "newrecord") == "1")
			UIManager.Instance.GetUIComponent<UINonStopResult>().SetNewRecode();
	}
	#endregion
}
