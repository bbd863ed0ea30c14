/*
 * Drives one notice popup whose child panels, kept at fixed positions in _NoticeBox, are shown one
 * at a time. Each show method calls BoxInit to re-enable the background and hide every panel, then
 * fills one panel's text, activates it and usually plays a flip sound. Purchase prompts store the
 * pending item in fields that the confirm handlers read later, so a show call must come before its
 * confirm call. Coin and figure purchases run as coroutines that first request a token from
 * /auth/gettoken and then post to /lobby/buy, updating player info and ObscuredPrefs when the
 * result is 0. Update counts down timed popups and refreshes an ad cooldown label measured from
 * UIManager.Instance._UnityADTime.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;

public class UINoticeBox : MonoBehaviour
{
	/// <summary>
	/// Panels are addressed by index: 0 plain text, 1 event zone, 2 ad offer, 3 figure purchase, 4
	/// cash purchase, 5 reward, 6 SidoMessage, 7 timed text, 8 no-cash with ad button, 9 restart
	/// without cash, 10 restart. BoxInit needs at least 11 entries.
	/// </summary>
	public GameObject[] _NoticeBox;
	public UILabel _CashPriceText;
	public UILabel _SalePriceText;
	public UISprite _SaleTypeIcon;
	
	/// <summary>
	/// Pending purchase id set by ShowCashBox. BuyCashItem may rewrite it before sending it on, and
	/// it is cleared after a failed balance check or a completed coin buy.
	/// </summary>
	string _CashID;
	byte _SaleType;
	int _SaleCost;
	/// <summary>
	/// Purchase category chosen in ShowCashBox: 0 store item, 1 coins, 2 tickets, 3 the fixed-text
	/// item. BuyCashItem branches on the same values.
	/// </summary>
	int _isCashBuy;

	/// <summary>
	/// Figure chosen in BuyFigure. Its index keys GameDefine.dicCharacterInfo in SendFigureBuy, and
	/// it receives FigureBuyOK after a successful purchase.
	/// </summary>
	UiFigureInfoSet _pSelectFigure = null;
	
	/// <summary>
	/// Seconds left before a TimeBox popup closes itself. Only values above zero are counted down.
	/// </summary>
	float _ShowPopupTime;

	/// <summary>
	/// Compared with the real seconds elapsed since UIManager.Instance._UnityADTime, so the default
	/// allows a new ad every 600 seconds.
	/// </summary>
	public float _EVENTTIME = 10 * 60;// 광고 시간 텀
	/// <summary>
	/// Any inspector value is replaced in Awake by the ADTime label under panel 8.
	/// </summary>
	public UILabel _UnityADTime;
	public UISprite _UnityADBtn;

	/// <summary>
	/// NoticeBG child. RewardPopup with sending and SidoMessage hide it, and BoxInit turns it back
	/// on.
	/// </summary>
	GameObject _BoxBase;

	/// <summary>
	/// Static, so the flag survives between instances. GoEventZone sets it, and the next OnClose
	/// clears it and sends the player to the lobby.
	/// </summary>
	static bool _isShowTimeScene = false;

	void Awake()
	{
		// Child lookups by name, so the hierarchy must contain NoticeBG, and panel 8 must contain
		// ADTime and Button, or these lines throw.
		_BoxBase = transform.FindChild("NoticeBG").gameObject;
		_UnityADTime = _NoticeBox[ 8 ].transform.FindChild( "ADTime" ).GetComponent<UILabel>();
		_UnityADBtn = _NoticeBox[ 8 ].transform.FindChild( "Button" ).GetComponent<UISprite>();
	}

	void Update()
	{
		// Countdown for TimeBox: once the timer passes zero it is clamped to 0, so OnClose runs
		// only once per timed popup.
		if(_ShowPopupTime > 0)
		{
			_ShowPopupTime -= Time.deltaTime;
			if(_ShowPopupTime < 0)
			{
				_ShowPopupTime = 0;
				OnClose();
			}
		}

		// An enabled label means either a running cooldown or the sold-out state set by NoCashBox.
		// The sold-out text is left unchanged here.
		if( _UnityADTime.enabled )
		{
			if( _UnityADTime.text.Equals( "Sold Out" ) )
			{
				return;
			}

			// Example: with _EVENTTIME 600 and 125 seconds elapsed, 475 remain; floor(475/60)=7
			// and floor(475%60)=55 give "7:55".
			float fRemainTime = _EVENTTIME - (Time.realtimeSinceStartup - UIManager.Instance._UnityADTime);
			_UnityADTime.text = string.Format( "{0:0}:{1:00}", Mathf.Floor( fRemainTime / 60f ), Mathf.Floor( fRemainTime % 60f ) );
            // When the cooldown ends the label is hidden and the button gets popup_05. Hiding the
            // label is what lets ShowUnityAD run again.
            if( fRemainTime <= 0 )
			{
				_UnityADTime.enabled = false;
				_UnityADBtn.spriteName = "popup_05";
			}
        }
	}
	
	/// <summary>
	/// Resets to a blank state before any panel is shown. The loop covers indices 0 to 10 and
	/// leaves this component's own GameObject active.
	/// </summary>
	void BoxInit()
	{
		if( _BoxBase != null )
		{
			_BoxBase.SetActive(true);
        }
		
		for(int i = 0; i < 11; ++i)
		{
			_NoticeBox[i].SetActive(false);
		}
	}
	
	public void OnClose()
	{
		// This check has to come before BoxInit, because BoxInit deactivates panel 2 and the check
		// would then always be false.
		if(_NoticeBox[2].activeInHierarchy)
		{
			UIManager.Instance.GetUIComponent<UIWaitingRoom>().EventHIde();
		}
		BoxInit();// 닫을 때 false로 만든다
		// Consumes the flag set by GoEventZone, so the lobby transition happens on the first close
		// after the event zone was entered.
		if( _isShowTimeScene )
		{
			_isShowTimeScene = false;
			GameDefine.nCurStageLevel = StageLevel.LEVEL_LOBBY;
			UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
		}
		// Deactivates the whole popup, so the next show call must be made on an active object;
		// SendReward reactivates it before showing a reward.
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Resolves a localized string id and shows it on panel 0. SetText below does the same with a
	/// literal string.
	/// </summary>
	public void ShowMessageBox(int nStrID)
	{
		BoxInit();
		string strMessage = GameDefine.GetLocalText(nStrID);
		_NoticeBox[0].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strMessage;
		_NoticeBox[0].SetActive(true);
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
	}
	
	public void SetText(string strtext)
	{
		BoxInit();
		_NoticeBox[0].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strtext;
		_NoticeBox[0].SetActive(true);
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
	}
	
	/// <summary>
	/// Uses panel 7 and arms the Update countdown. An fTime of zero or less leaves the popup open
	/// until closed by hand.
	/// </summary>
	public void TimeBox(string strtext, float fTime)
	{
		BoxInit();
		_ShowPopupTime = fTime;
		
		_NoticeBox[ 7 ].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strtext;
		_NoticeBox[ 7 ].SetActive(true);
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
	}

	public void ShowEventZoneBox()
	{
		BoxInit();
		_NoticeBox[ 1 ].SetActive(true);
		string strMessage = GameDefine.GetLocalText( 4 );		
		_NoticeBox[ 1 ].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strMessage;
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
    }

	public void ShowADBox()
	{
		BoxInit();
		string strMessage = GameDefine.GetLocalText( 2 );		
		_NoticeBox[ 2 ].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strMessage;
		_NoticeBox[ 2 ].SetActive(true);
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip );
	}

	public void GoEventZone()
	{
		// Selects the stage one past GameDefine.StageMexCount and loads it as a normal level.
		GameDefine.nCurStageNumber = (int)GameDefine.StageMexCount + 1;
		GameDefine.nCurStageLevel = StageLevel.LEVEL_NORMAL;
		
		UIManager.Instance.HideUI( UIManager.eUI.UI_TopMenu );
		UIManager.Instance.HideUI( UIManager.eUI.UI_WaitingRoom );
		// OnClose runs before the flag is set; otherwise it would consume the flag at once and go
		// straight back to the lobby.
		OnClose();
		SFXController.Instance.StopBGM();
		UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
		_isShowTimeScene = true;
	}

	public void SetShowTimeZone(bool bSet)
	{
		_isShowTimeScene = bSet;
    }

	public void ShowAD()
	{
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);

		// Closes the popup before the waiting room starts its ad.
		OnClose();
		UIManager.Instance.GetUIComponent< UIWaitingRoom >().ADPlay();
	}

	public void ShowUnityAD()
	{
		// Refuses while the label is enabled, which covers both a running cooldown and the
		// sold-out state.
		if( _UnityADTime.enabled )
		{
			return;
		}

		UnityAdsHelper.ShowAd();

		// Persistent view counter that NoCashBox compares with GameDefine.MaxADCount to decide
		// when ads are sold out.
		int count = ObscuredPrefs.GetInt( "UnityADCont" );
		++count;
		ObscuredPrefs.SetInt( "UnityADCont", count );

		// Starts a new cooldown measured in real time since startup, which Update and NoCashBox
		// both read.
		UIManager.Instance._UnityADTime = Time.realtimeSinceStartup;

		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip );

		OnClose();
	}

	/// <summary>
	/// Same counting and cooldown stamping as ShowUnityAD, but without the cooldown gate and
	/// without closing the popup.
	/// </summary>
	public void ShopShowUnityAD()
	{
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip );

		UnityAdsHelper.ShowAd();

		int count = ObscuredPrefs.GetInt( "UnityADCont" );
		++count;
		ObscuredPrefs.SetInt( "UnityADCont", count );
		
		UIManager.Instance._UnityADTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Builds the confirmation text from a fixed id-to-amount table for each category and stores
	/// the id and category for BuyCashItem. An id missing from the table formats an empty amount.
	/// </summary>
	public void ShowCashBox(string strID, int isCash)
	{
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip );

		BoxInit();
		_NoticeBox[ 4 ].SetActive(true);
		_CashID = strID;
		_isCashBuy = isCash;

		string strGet = string.Empty;

		if( _isCashBuy == 0 )
		{
			if( strID.Equals("cash001") )
			{
				strGet = "35";
			}
			else if( strID.Equals("cash002") )
			{
				strGet = "60";
			}
			else if( strID.Equals("cash003") )
			{
				strGet = "130";
			}
			else if( strID.Equals("cash004") )
			{
				strGet = "420";
			}
			else if( strID.Equals("cash005") )
			{
				strGet = "750";
			}
			// Example: "cash003" puts "130" into the format string of localized text 6.
			strGet = string.Format( GameDefine.GetLocalText( 6 ), strGet );
		}
		else if( _isCashBuy == 1 )
		{
			if( strID.Equals("Coin00") )
			{
				strGet = "10,000";
			}
			else if( strID.Equals("Coin01") )
			{
				strGet = "55,000";
			}
			else if( strID.Equals("Coin02") )
			{
				strGet = "132,000";
			}
			else if( strID.Equals("Coin03") )
			{
				strGet = "312,000";
			}
			else if( strID.Equals("Coin04") )
			{
				strGet = "720,000";
			}
			strGet = string.Format( GameDefine.GetLocalText( 8 ), strGet );
		}
		else if( _isCashBuy == 2 )
		{
			if( strID.Equals("Ticket00") )
			{
				strGet = "1";
				// Ticket00 uses its own text (id 44); the other ticket ids share text 30.
				strGet = string.Format( GameDefine.GetLocalText( 44 ), strGet );
			}
			else
			{
				if( strID.Equals("Ticket01") )
				{
					strGet = "6";
				}
				else if( strID.Equals("Ticket02") )
				{
					strGet = "13";
				}
				else if( strID.Equals("Ticket03") )
				{
					strGet = "70";
				}
				else if( strID.Equals("Ticket04") )
				{
					strGet = "150";
				}
				strGet = string.Format( GameDefine.GetLocalText( 30 ), strGet );
			}
		}
		else if( _isCashBuy == 3 )
		{
			strGet = GameDefine.GetLocalText( 45 ); //펫가챠
		}
		_NoticeBox[4].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strGet;
	}
	
	/// <summary>
	/// Confirm handler for ShowCashBox. SetFedeScreen(true) is switched on first, so each failing
	/// branch turns it off again before returning.
	/// </summary>
	public void BuyCashItem()
	{
		NetworkManager.Instance.googleAnalytics.LogEvent( "Shop", "ItemBuy", _CashID, 1 );

		UIManager.Instance.SetFedeScreen( true );

		if( _isCashBuy == 0 )
		{
			// Example: "cash003" becomes "cash_003" before the store request. The stored id itself
			// is changed.
			_CashID = _CashID.Insert( 4, "_" );
			AndroidCashManager.Instance.RequestBuy(_CashID);
		}
		else if( _isCashBuy == 1 )
		{
			string strGetCoin = string.Empty;
			string strPayCash = string.Empty;

			// Each coin pack maps to a cash price and a coin amount, e.g. Coin02 costs 110 cash
			// for 132000 coins.
			if( _CashID.Equals( "Coin00" ) )
			{
				strPayCash = "10";
				strGetCoin = "10000";
			}
			else if( _CashID.Equals( "Coin01" ) )
			{
				strPayCash = "50";
				strGetCoin = "55000";
            }
			else if( _CashID.Equals( "Coin02" ) )
			{
				strPayCash = "110";
				strGetCoin = "132000";
            }
			else if( _CashID.Equals( "Coin03" ) )
			{
				strPayCash = "240";
				strGetCoin = "312000";
			}
			else if( _CashID.Equals( "Coin04" ) )
			{
				strPayCash = "480";
				strGetCoin = "720000";
			}
			
			if( strPayCash != string.Empty && strGetCoin != string.Empty )
			{
				// Local balance check before any network call. With 100 cash, Coin02 (110) fails
				// and shows NoCashBox instead.
				if( ObscuredPrefs.GetInt( "MyCash" ) == 0 || ObscuredPrefs.GetInt( "MyCash" ) < int.Parse( strPayCash ) )
				{
					UIManager.Instance.SetFedeScreen( false );
					NoCashBox();
					_CashID = string.Empty;
					return;
				}
				StartCoroutine( SendCoinBuy( strGetCoin, strPayCash ) );
			}
		}
		else if( _isCashBuy == 2 )
		{
			string strBuyNum = string.Empty;
			string strPayCash = string.Empty;
			string strPayCoin = string.Empty;

			// Ticket00 is paid with 2000 coins; Ticket01 to Ticket04 are paid with cash. Exactly
			// one of strPayCoin and strPayCash is filled.
			if( _CashID.Equals( "Ticket00" ) )
			{
				strPayCoin = "2000";
				strBuyNum = "1";
			}
			else if( _CashID.Equals( "Ticket01" ) )
			{
				strPayCash = "5";
				strBuyNum = "6";
			}
			else if( _CashID.Equals( "Ticket02" ) )
			{
				strPayCash = "10";
				strBuyNum = "13";
			}
			else if( _CashID.Equals( "Ticket03" ) )
			{
				strPayCash = "50";
				strBuyNum = "70";
			}
			else if( _CashID.Equals( "Ticket04" ) )
			{
				strPayCash = "100";
				strBuyNum = "150";
			}
			
			if( strPayCoin != string.Empty && strBuyNum != string.Empty )
			{
				// Not enough coins shows message 10 and leaves the screen unfaded.
				if( (int)ObscuredPrefs.GetInt( "GameCoin" ) < int.Parse( strPayCoin ) )
				{
					UIManager.Instance.SetFedeScreen( false );
					BoxInit();
					ShowMessageBox(10);
					_CashID = string.Empty;
					return;
				}
				NetworkManager.Instance.SendTicketAuth( _CashID, NetWorkID.TichetPurch );
				UIManager.Instance.SetFedeScreen( false );
			}
			else if( strPayCash != string.Empty && strBuyNum != string.Empty )
			{
				if( ObscuredPrefs.GetInt( "MyCash" ) == 0 || ObscuredPrefs.GetInt( "MyCash" ) < int.Parse( strPayCash ) )
				{
					UIManager.Instance.SetFedeScreen( false );
					NoCashBox();
					_CashID = string.Empty;
					return;
				}
				NetworkManager.Instance.SendTicketAuth( _CashID, NetWorkID.TichetPurch );
				UIManager.Instance.SetFedeScreen( false );
            }
		}

		// A separate if, but _isCashBuy holds one value, so at most one category runs. This
		// category passes the id unchanged.
		if( _isCashBuy == 3 )
		{
			AndroidCashManager.Instance.RequestBuy(_CashID);
		}
	}

	/// <summary>
	/// Two-step coin purchase: fetch a token, then post the buy with that token. CoinVal is the
	/// coin amount granted and CashVal the cash price.
	/// </summary>
	IEnumerator SendCoinBuy( string CoinVal, string CashVal )
	{
		System.Collections.Generic.Dictionary<string, string> dicSend = new System.Collections.Generic.Dictionary<string, string>();
		// Uses PlayerID, falls back to the stored CenterID (copied into PlayerID), or sends no
		// userid if neither exists.
		if( GameDefine._playerInfo.PlayerID != ((ObscuredString)string.Empty) )
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else if( ObscuredPrefs.HasKey( "CenterID" ) )
		{
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString( "CenterID" );
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		
		System.DateTime localTime = System.DateTime.Now.ToLocalTime();
		System.TimeSpan localSpan = localTime - new System.DateTime(1970, 1, 1).ToLocalTime();
		// Seconds since 1970 in local time, formatted with the invariant culture so the decimal
		// separator is always a dot.
		string timestamp = localSpan.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
		dicSend.Add("uts", timestamp);
		
		WWW posttoken = NetworkManager.Instance.POST2("/auth/gettoken", dicSend);
		yield return posttoken;
		NetworkManager.Instance.HideNetLoading();
		
		XmlDocument xmlDocVersion = new XmlDocument();
		xmlDocVersion.XmlResolver = null;
		XmlNodeList xmlNodeList = null;
		string Token = string.Empty;
		if(posttoken.error == null)
		{
			xmlDocVersion.LoadXml(posttoken.text);
			XmlNode root = xmlDocVersion.DocumentElement;
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			// Result 0 carries the token; 6 or 7 show notice 5; any other code shows the code with
			// text 26. Every nonzero result stops the purchase.
			if( Result == 0 )
			{
				Token = root.SelectSingleNode("token").InnerText;
			}
			else if( Result == 6 || Result == 7 )
			{
				UIManager.Instance.ShowNoticePopup(5);
			}
			else 
			{
				string strmessage = "Send TicketAuth : "+Result+"\n"+GameDefine.GetLocalText(26);
				UIManager.Instance.ShowMessagePopup(strmessage);
			}
			// 토큰이 없으면 구매를 보내지 않는다
			if( Result != 0 )
			{
				posttoken.Dispose();
				UIManager.Instance.SetFedeScreen(false);
				yield break;
			}
		}
		else
		{
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			UIManager.Instance.SetFedeScreen(false);
			posttoken.Dispose();
			yield break;
		}
		
		posttoken.Dispose();
		dicSend.Clear();
		
		if( GameDefine._playerInfo.PlayerID != ((ObscuredString)string.Empty) )
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else if( ObscuredPrefs.HasKey( "CenterID" ) )
		{
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString( "CenterID" );
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		// itemstring carries the coin amount and amount the cash price, e.g. Coin01 sends
		// itemstring 55000 and amount 50.
		dicSend.Add("itemtype", "coin");
		dicSend.Add("itemid", "1");
		dicSend.Add("itemstring", CoinVal);
		dicSend.Add("payment", "cash");
		dicSend.Add("amount", CashVal);
		dicSend.Add("token", Token);
		WWW postCoinBuy = NetworkManager.Instance.POST2("/lobby/buy", dicSend);
		yield return postCoinBuy;
		NetworkManager.Instance.HideNetLoading();
		UIManager.Instance.SetFedeScreen(false);

		xmlDocVersion.RemoveAll();
		xmlNodeList = null;
		if(postCoinBuy.error == null)
		{
			xmlDocVersion.LoadXml(postCoinBuy.text);
			XmlNode root = xmlDocVersion.DocumentElement;
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			postCoinBuy.Dispose();
			if( Result == 0 )
			{
				// Cash is taken from the server's mycash, but coins are added locally: 5000
				// GameCoin plus "55000" stores 60000, and MyTotalCoin grows by the same amount.
				GameDefine._playerInfo.PlayerGameCash = int.Parse(root.SelectSingleNode("mycash").InnerText);
				ObscuredPrefs.SetInt( "MyCash", (int)GameDefine._playerInfo.PlayerGameCash );
				GameDefine._playerInfo.PlayerGameMoney = (int)ObscuredPrefs.GetInt( "GameCoin" ) + int.Parse( CoinVal );
				ObscuredPrefs.SetInt( "GameCoin", (int)GameDefine._playerInfo.PlayerGameMoney );

				ObscuredInt nTotalCoin = (int)ObscuredPrefs.GetInt( "MyTotalCoin" ) + int.Parse( CoinVal );
				ObscuredPrefs.SetInt( "MyTotalCoin", nTotalCoin );
			}
			else 
			{
				// Result 5 gets the dedicated no-cash popup; other codes show the code.
				if( Result == 5 )
				{
					UIManager.Instance.ShowNoCashPopup();
				}
				else
				{
					string strmessage = "Send CoinBuy : " + Result + "\n" +GameDefine.GetLocalText(26);
					UIManager.Instance.ShowMessagePopup(strmessage);
				}
				yield break;
			}
		}
		else 
		{
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			postCoinBuy.Dispose();
			yield break;
		}
		// Only a successful buy clears the pending id and closes; the error paths above leave the
		// popup and the id as they are.
		UIManager.Instance.SetFedeScreen(false);
		_CashID = string.Empty;
		
		OnClose();
	}
	
	/// <summary>
	/// Stores price, currency and figure for FigureBuyOK and shows panel 3. Example: 12500 is shown
	/// as "12,500". Types 1 and 2 pick the coin and cash icons.
	/// </summary>
	public void BuyFigure(byte byType, int nCost, UiFigureInfoSet pFigure )
	{
		BoxInit();
		
		_SaleType = byType;
		_SaleCost = nCost;
		_pSelectFigure = pFigure;
		_SalePriceText.text = _SaleCost.ToString( "###,##0" );
		
		if(byType == 1)
		{
			_SaleTypeIcon.spriteName = "PopUp_coin";
		}
		else if(byType == 2)
		{
			_SaleTypeIcon.spriteName = "PopUp_cash";
		}
		
		string strMessage = GameDefine.GetLocalText(0);
		_NoticeBox[3].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strMessage;
		_NoticeBox[3].SetActive(true);
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip );
	}
	
	public void FigureBuyOK()
	{
		// Checks the local balance for the stored currency; a type other than 1 or 2 skips the
		// check and goes straight to the network.
		if(_SaleType == 1)
		{
			if( (int)ObscuredPrefs.GetInt( "GameCoin" ) < _SaleCost )
			{
				BoxInit();
				ShowMessageBox(10);
				return;
			}
		}
		else if(_SaleType == 2)
		{
			if( ObscuredPrefs.GetInt( "MyCash" ) == 0 || ObscuredPrefs.GetInt( "MyCash" ) < _SaleCost )
			{
				BoxInit();
				NoCashBox();
				return;
			}
		}

		StartCoroutine( SendFigureBuy() );
	}

	/// <summary>
	/// Same token step as SendCoinBuy, then posts a figure purchase. Failure paths here do not
	/// change the fade screen.
	/// </summary>
	IEnumerator SendFigureBuy()
	{
		System.Collections.Generic.Dictionary<string, string> dicSend = new System.Collections.Generic.Dictionary<string, string>();
		if( GameDefine._playerInfo.PlayerID != ((ObscuredString)string.Empty) )
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else if( ObscuredPrefs.HasKey( "CenterID" ) )
		{
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString( "CenterID" );
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		
		System.DateTime localTime = System.DateTime.Now.ToLocalTime();
		System.TimeSpan localSpan = localTime - new System.DateTime(1970, 1, 1).ToLocalTime();
		string timestamp = localSpan.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
		dicSend.Add("uts", timestamp);
		
		WWW posttoken = NetworkManager.Instance.POST2("/auth/gettoken", dicSend);
		yield return posttoken;
		NetworkManager.Instance.HideNetLoading();
		
		XmlDocument xmlDocVersion = new XmlDocument();
		xmlDocVersion.XmlResolver = null;
		XmlNodeList xmlNodeList = null;
		string Token = string.Empty;
		if(posttoken.error == null)
		{
			xmlDocVersion.LoadXml(posttoken.text);
			XmlNode root = xmlDocVersion.DocumentElement;
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			if( Result == 0 )
			{
				Token = root.SelectSingleNode("token").InnerText;
			}
			else if( Result == 6 || Result == 7 )
			{
				UIManager.Instance.ShowNoticePopup(5);
			}
			else 
			{
				string strmessage = "Send TicketAuth : "+Result+"\n"+GameDefine.GetLocalText(26);
				UIManager.Instance.ShowMessagePopup(strmessage);
			}
			// 토큰이 없으면 구매를 보내지 않는다
			if( Result != 0 )
			{
				posttoken.Dispose();
				yield break;
			}
		}
		else
		{
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			posttoken.Dispose();
			yield break;
		}
		
		posttoken.Dispose();
		dicSend.Clear();
		
		if( GameDefine._playerInfo.PlayerID != ((ObscuredString)string.Empty) )
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else if( ObscuredPrefs.HasKey( "CenterID" ) )
		{
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString( "CenterID" );
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);

		dicSend.Add("itemtype", "figure");
		dicSend.Add("itemid", _pSelectFigure.index.ToString());

		FigureInfo info = GameDefine.dicCharacterInfo[ _pSelectFigure.index ];
		string strFiguerSet = ObscuredPrefs.GetString( "MyFigures" );
		// Marks figure ownership by writing '1' at position info.nID of the MyFigures string.
		// Example: "0100" with nID 2 becomes "0110". The string must be longer than nID or Remove
		// throws.
		strFiguerSet = strFiguerSet.Remove( info.nID, 1 );
		strFiguerSet = strFiguerSet.Insert( info.nID, "1" );

		dicSend.Add("itemstring", strFiguerSet);

		if( _SaleType == 2 )
		{
			dicSend.Add("payment", "cash");	
			dicSend.Add("amount", _SaleCost.ToString() );
		}
		else if( _SaleType == 1 )
		{
			dicSend.Add("payment", "coin");	
			dicSend.Add("amount", _SaleCost.ToString() );
		}
		dicSend.Add("token", Token);
		WWW fgtBuy = NetworkManager.Instance.POST2("/lobby/buy", dicSend);
		yield return fgtBuy;
		NetworkManager.Instance.HideNetLoading();
		
		xmlDocVersion.RemoveAll();
		xmlNodeList = null;
		if(fgtBuy.error == null)
		{
			xmlDocVersion.LoadXml(fgtBuy.text);
			XmlNode root = xmlDocVersion.DocumentElement;
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			fgtBuy.Dispose();
			if( Result == 0 )
			{
				// Unlike the coin buy, both balances are taken from the server response (mycash or
				// gamecoin) instead of being computed locally.
				if( _SaleType == 2 )
				{
					GameDefine._playerInfo.PlayerGameCash = int.Parse(root.SelectSingleNode("mycash").InnerText);
					ObscuredPrefs.SetInt( "MyCash", (int)GameDefine._playerInfo.PlayerGameCash );
				}
				else if( _SaleType == 1 )
				{
					GameDefine._playerInfo.PlayerGameMoney = int.Parse(root.SelectSingleNode("gamecoin").InnerText);
					ObscuredPrefs.SetInt( "GameCoin", (int)GameDefine._playerInfo.PlayerGameMoney );
				}
			}
			else 
			{
				if( Result == 5 )
				{
					UIManager.Instance.ShowNoCashPopup();
				}
				else
				{
					string strmessage = "Send FigureBuy : " + Result + "\n" +GameDefine.GetLocalText(26);
					UIManager.Instance.ShowMessagePopup(strmessage);
				}
				yield break;
			}
		}
		else 
		{
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			fgtBuy.Dispose();
			yield break;
		}
		// The new ownership string is saved only after the server accepts, so a failed purchase
		// leaves local ownership unchanged.
		ObscuredPrefs.SetString( "MyFigures", strFiguerSet );
		_pSelectFigure.FigureBuyOK();
		OnClose();
	}
	
	/// <summary>
	/// Shows panel 5 with an icon, a "+ 1,500" style count and localized text (id 11 by default).
	/// No sound or network call is made. A type other than 1 or 2 keeps the previous icon.
	/// </summary>
	public void RewardPopup(int nType, int count, int nStrID = 11)
	{
		BoxInit();
		
		UISprite pIconSprite = _NoticeBox[5].transform.FindChild("Content/Icon").GetComponent<UISprite>();
		if( nType == 1 )
		{
			pIconSprite.spriteName = "PopUp_coin";
		}
		else if( nType == 2 )
		{
			pIconSprite.spriteName = "PopUp_cash";
		}
		
		_NoticeBox[5].transform.FindChild("Content/Count").GetComponent<UILabel>().text = "+ " + count.ToString( "###,##0" );
		string strMessage = GameDefine.GetLocalText(nStrID); //보상

		_NoticeBox[5].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strMessage;
		_NoticeBox[5].SetActive(true);
	}
	
	/// <summary>
	/// With bSend, the background is hidden, the reward is posted through SendReward, and panel 5
	/// is shown only when the server confirms. Without bSend the panel is shown at once with the
	/// given text.
	/// </summary>
	public void RewardPopup(int nType, int count, string strText, bool bSend = true )
	{
		BoxInit();
		if( bSend && _BoxBase != null )
		{
			_BoxBase.SetActive(false);
		}
		
		UISprite pIconSprite = _NoticeBox[5].transform.FindChild("Content/Icon").GetComponent<UISprite>();
		if( nType == 1 )
		{
			pIconSprite.spriteName = "PopUp_coin";
			if( bSend )
			{
				// Types map to the posted field: 1 coin, 2 cash, 3 ticket, 4 petticket.
				StartCoroutine( SendReward( "coin", count.ToString() ) );
			}
		}
		else if( nType == 2 )
		{
			pIconSprite.spriteName = "PopUp_cash";
			if( bSend )
			{
				StartCoroutine( SendReward( "cash", count.ToString() ) );
			}
		}
		else if( nType == 3 )
		{
			pIconSprite.spriteName = "PopUp_ticket";
			if( bSend )
			{
				StartCoroutine( SendReward( "ticket", count.ToString() ) );
			}
		}
		else if( nType == 4 )
		{
			pIconSprite.spriteName = "PopUp_petgacha";
			if( bSend )
			{
				StartCoroutine( SendReward( "petticket", count.ToString() ) );
			}
		}
		
		_NoticeBox[5].transform.FindChild("Content/Count").GetComponent<UILabel>().text = "+ " + count.ToString( "###,##0" );
		_NoticeBox[5].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;

		if( !bSend )
		{
			_NoticeBox[5].SetActive(true);
			SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip );
		}
	}

	/// <summary>
	/// Posts strFiled=strValue with type quest to /reward/put and applies the server's coin or cash
	/// amount to the local balances.
	/// </summary>
	IEnumerator SendReward( string strFiled, string strValue )
	{
		System.Collections.Generic.Dictionary<string, string> dicSend = new System.Collections.Generic.Dictionary<string, string>();
		if( GameDefine._playerInfo.PlayerID != ((ObscuredString)string.Empty) )
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else if( ObscuredPrefs.HasKey( "CenterID" ) )
		{
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString( "CenterID" );
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		dicSend.Add( strFiled, strValue );
		dicSend.Add("type", "quest");
		
		WWW post = NetworkManager.Instance.POST2("/reward/put", dicSend);
		yield return post;
		NetworkManager.Instance.HideNetLoading();
		
		XmlDocument xmlDocVersion = new XmlDocument();
		xmlDocVersion.XmlResolver = null;
		XmlNodeList xmlNodeList = null;
		if(post.error == null)
		{
			xmlDocVersion.LoadXml(post.text);
			XmlNode root = xmlDocVersion.DocumentElement;
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			if( Result == 0 )
			{
				// The coin node is checked first; cash is read only when coin is empty. Both
				// branches add the server amount to the current balance.
				if( root.SelectSingleNode( "coin" ).InnerText != string.Empty )
				{
					GameDefine._playerInfo.PlayerGameMoney = (int)GameDefine._playerInfo.PlayerGameMoney + int.Parse( root.SelectSingleNode( "coin" ).InnerText );
					ObscuredPrefs.SetInt( "GameCoin", (int)GameDefine._playerInfo.PlayerGameMoney );

					ObscuredInt nTotalCoin = (int)ObscuredPrefs.GetInt( "MyTotalCoin" ) + int.Parse( root.SelectSingleNode( "coin" ).InnerText );
					ObscuredPrefs.SetInt( "MyTotalCoin", nTotalCoin );
					
					UIManager.Instance.GetNoticeBox().gameObject.SetActive(true);
					// Calls the first overload on UIManager's notice box, which runs BoxInit and
					// rewrites panel 5 with the server amount and text 11. The lines below then
					// show the background and panel again.
					UIManager.Instance.GetNoticeBox().RewardPopup( 1, int.Parse( root.SelectSingleNode( "coin" ).InnerText ) );
				}
				else if( root.SelectSingleNode( "cash" ).InnerText != string.Empty )
				{
					GameDefine._playerInfo.PlayerGameCash = (int)GameDefine._playerInfo.PlayerGameCash + int.Parse( root.SelectSingleNode( "cash" ).InnerText );
					ObscuredPrefs.SetInt( "MyCash", (int)GameDefine._playerInfo.PlayerGameCash );
					
					UIManager.Instance.GetNoticeBox().gameObject.SetActive(true);
					UIManager.Instance.GetNoticeBox().RewardPopup( 2, int.Parse( root.SelectSingleNode( "cash" ).InnerText ) );
				}
				_BoxBase.SetActive(true);
				_NoticeBox[5].SetActive(true);
			}
			else 
			{
				string strmessage = "Send Reward : "+Result+"\n"+GameDefine.GetLocalText(26);
				UIManager.Instance.ShowMessagePopup(strmessage);
			}
		}
		else
		{
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
		}
		post.Dispose();
	}
	
	/// <summary>
	/// Shows panel 6 without the background. A nonzero nPrice also posts that amount as a cash
	/// quest reward through NetworkManager.
	/// </summary>
	public void SidoMessage(string strText, int nPrice = 0)		//보상창
	{
		BoxInit();
		if( _BoxBase != null )
		{
			_BoxBase.SetActive(false);
		}
		_NoticeBox[6].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strText;
		_NoticeBox[6].SetActive(true);

		if( nPrice != 0 )
		{
			NetworkManager.Instance.SendReward( "cash", nPrice.ToString(), "quest", null );
		}
	}

	public void NoCashBox()
	{
		BoxInit();
		
		// Three ad button states: the view count has reached GameDefine.MaxADCount (sold out), the
		// cooldown has passed (ready, popup_05), or a cooldown is running.
		if( (int)ObscuredPrefs.GetInt( "UnityADCont" ) >= (int)GameDefine.MaxADCount )
		{
			_UnityADTime.enabled = true;
			// This exact text stops Update from refreshing the label and keeps ShowUnityAD
			// blocked.
			_UnityADTime.text = "Sold Out";
			_UnityADBtn.spriteName = "popup_06";
		}
		else if( Time.realtimeSinceStartup - UIManager.Instance._UnityADTime > _EVENTTIME )
		{
			_UnityADTime.enabled = false;
			_UnityADBtn.spriteName = "popup_05";
		}
		else
		{
			// Example: cooldown stamped at 100 s and now 500 s gives 400 < 600, so this branch
			// shows the label and Update counts down from "3:20".
			_UnityADTime.enabled = true;
			_UnityADBtn.spriteName = "popup_06";
		}
		
		string strMessage = GameDefine.GetLocalText(9);
		_NoticeBox[8].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strMessage;
		_NoticeBox[8].SetActive(true);
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
	}
	
	public void RestartMessageBox(int nStrID)
	{
		BoxInit();
		// The localized text is formatted with 2 in non-stop mode and 1 otherwise.
		string strMessage = string.Format( GameDefine.GetLocalText(nStrID), ((bool)GameDefine.bISNonStopMode)? 2 : 1 );
		_NoticeBox[10].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strMessage;
		_NoticeBox[10].SetActive(true);
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
	}
	
	public void RestartNoCashBox()
	{
		BoxInit();
		string strMessage = GameDefine.GetLocalText(29);
		_NoticeBox[9].transform.FindChild("NoticeText").GetComponent<UILabel>().text = strMessage;
		_NoticeBox[9].SetActive(true);
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
	}
	
	public void GoRestart()
	{		
		// Hides the result screen that matches the mode before the game receives the restart
		// command.
		if( (bool)GameDefine.bISNonStopMode )
		{
			UIManager.Instance.GetUIComponent< UIGame >().ChangeAttackBtn();
			UIManager.Instance.HideUI(UIManager.eUI.UI_NonStopResult);
		}
		else
		{
			UIManager.Instance.HideUI(UIManager.eUI.UI_GameResult);
		}
		UIManager.Instance.GetUIComponent<UIGame>().OnDecisionPauseMenu( UIGamePause.eMenuType.Restart );
		OnClose();
	}

	/// <summary>
	/// Hides the pause menu and tells the game to continue before closing.
	/// </summary>
	public void OnRestartClose()
	{
		UIManager.Instance.HideUI(UIManager.eUI.UI_GamePause);
		UIManager.Instance.GetUIComponent< UIGame >().OnDecisionPauseMenu( UIGamePause.eMenuType.Continue );
		OnClose();
	}

	public void GoWaitingRoom()
	{
		UIManager.Instance.GetUIComponent<UIGame>().StopBeatSound();
		// Restores normal time speed before loading the lobby, in case gameplay left time scaled
		// or stopped.
		Time.timeScale = 1f;
		
		UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
		
		OnClose();
	}
	
	/// <summary>
	/// Scans every entry, not just the first eleven. activeInHierarchy is false for all panels
	/// while this popup object is inactive.
	/// </summary>
	public bool IsShowPopup()
	{
		for( int i = 0; i < _NoticeBox.Length; ++i )
		{
			if( _NoticeBox[i].activeInHierarchy )
			{
				return true;
			}
		}
		return false;
	}
	
	public void OnClickTnk()
	{
		// Closes before opening the offer wall, so the notice popup is already gone when the offer
		// wall appears.
		OnClose();
		UIManager.Instance.GetUIComponent<UIWaitingRoom>().TabjoyShowOfferwall();
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Push );
	}
}
