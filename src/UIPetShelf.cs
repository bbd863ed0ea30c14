/*
 * Runs the pet shelf screen: it shows the owned pets in a selector with one bottom panel per
 * figure, lets the player pick the lobby pet, opens a pet book and runs the pet gacha shop. A
 * gacha runs from a shop button handler through the PetChooseSelect coroutine to GachaStart, which
 * rolls a pet from one of three tables, and then to GachaCreatPet, which gets a token from the
 * server, sends the purchase and applies the result. Owned pet levels live in the "MyPets" prefs
 * string, one digit per pet ID, which that flow reads, edits and sends to the server. Initialize
 * builds _petList before Show uses it, and the bottom panels rely on _petList keeping the same
 * order as the selector's items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System;
using System.Xml;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIPetShelf : UIBase
{
    public WaitingRoomReactionController _reaction;
    public GameObject _dummyDolls; // 피규어에 가려지기 위해.
    public UIPelnevanPetSelector _selector;
    public UIPelnevanCorverFlowEvent _event;

    /// <summary>
    /// Owned pet IDs in ownership order; position i is expected to match item i of the selector,
    /// since bottoms and the figure description index both with the same number.
    /// </summary>
    List<int> _petList;

    /// <summary>
    /// Position in _petList of the figure in front of the selector, not a pet ID once Show has run.
    /// </summary>
    int _nCurFigureIndex;

    public GameObject figureBottom;
    public GameObject figureAddChildObject;

    public GameObject getPets;
    public GameObject petShop;
    public GameObject petChooseBG;
    public GameObject GachaPopup;
    public GameObject SBShop;

    public GameObject abName;
    public GameObject saName;
    public GameObject ssName;

    public UILabel GachaPetName;

    public UILabel CoinSpaceshipName;
    public UILabel CoinSpaceshipInfo;
    public UILabel CashSpaceshipName;
    public UILabel CashSpaceshipInfo;
    public UILabel VCashSpaceshipName;
    public UILabel VCashSpaceshipInfo;

    public GameObject Ko_PetBook;
    public GameObject En_PetBook;

    public GameObject collection_btn;

    public UILabel PetShopDics;

    public GameObject CashBtn;
    public GameObject TicketBtn;
    public UILabel TicketCount;

    public UISprite ChooseShipSprite;

    /// <summary>
    /// Set by SaveWindow so the next Show keeps the current figure instead of jumping back to the
    /// selected pet.
    /// </summary>
    bool _bSaveState;

    GameObject GachaPet;

    /// <summary>
    /// Counts failed rolls within one gacha; static, so it is shared by every instance and is reset
    /// only by OnPetShotSelect or when the limit in GachaStart is hit.
    /// </summary>
    static int _nGachaCont = 0;

    /// <summary>
    /// Static, so the bottom panels are built once, by the first Show, and never rebuilt on later
    /// Show calls.
    /// </summary>
    private static bool _bFigureBottom = false;

    /// <summary>
    /// The numeric values matter: the choose-select handlers pack them as the y of a Vector2 and
    /// PetChooseSelect casts them back.
    /// </summary>
    private enum GachaType
    {
        Coin = 0,
        Cash,
        VCash
    }

    /// <summary>
    /// Set only by the ticket button; it makes a Cash gacha pay with one pet ticket, and is cleared
    /// when the shop opens or a ticket purchase succeeds.
    /// </summary>
    bool _bUseTicket = false;

    public override void Show()
    {
        if(_bInitialized == false)
        {
            Initialize();
        }

        _dummyDolls.SetActive(false);
        NGUITools.SetActive( gameObject, true);

        NetworkManager.Instance.googleAnalytics.LogScreen("Pet Select");

        _selector.gameObject.SetActive( true);

        // porting: c++ value copy for statement below
        int nTemp = _nCurFigureIndex;
        // IndexOf gives -1 when the selected pet ID is not in _petList, and that value goes on to
        // the selector.
        _nCurFigureIndex = _petList.IndexOf(GameDefine._playerInfo.PlayerSelectPet);
        // restore to prev value
        if( _bSaveState)
        {
            _nCurFigureIndex = nTemp;
            _bSaveState = false;
        }
		CoinSpaceshipName.text = GameDefine.GetLocalText(5006);
	    CoinSpaceshipInfo.text = GameDefine.GetLocalText(5007);
		CashSpaceshipName.text = GameDefine.GetLocalText(5008);
	    CashSpaceshipInfo.text = GameDefine.GetLocalText(5009);
		VCashSpaceshipName.text = GameDefine.GetLocalText(5020);
		VCashSpaceshipInfo.text = GameDefine.GetLocalText(5021);
		PetShopDics.text = GameDefine.GetLocalText(5010);
        GachaPopup.SetActive(false);

        collection_btn.SetActive(true);

        // The selector is initialised with the chosen index after the restore above, so it opens
        // on the right figure.
        _selector.OnInitialize(_nCurFigureIndex);

        if( _bFigureBottom == false)
            CreatPetBottom();

        _bFigureBottom = true;
    }

    public override void Hide()
    {
        _selector.gameObject.SetActive( false);
        _dummyDolls.SetActive(true);
        NGUITools.SetActive( gameObject, false);
    }

    public override void Initialize()
    {
        // Scene objects are looked up by name here, so these names must exist in the loaded scene
        // before the first Show.
        _reaction = GameObject.Find("WaitingRoomReaction").GetComponent<WaitingRoomReactionController>();
		_dummyDolls = GameObject.Find("Lobby");
        _selector = GameObject.Find("UIPelnevanPetSelector/PetSelector").GetComponent<UIPelnevanPetSelector>();
        _event._corverFlow = _selector;
        // Routes selector touch and drop events to OnSelectorAction.
        _selector._onAction = OnSelectorAction;

        _petList = new List<int>();

        // _petList is filled in the player's pet-data order; after this it only grows, through
        // GachaCreatPet.
        int nMax = GameDefine._playerInfo.MyPetCount();
        for (int i = 0; i < nMax; ++i)
        {
            _petList.Add(GameDefine._playerInfo.GetMyPetDataByIndex(i).nID);
        }

        // This holds a pet ID, not a list position; Show replaces it with the position unless a
        // saved state is being restored.
        _nCurFigureIndex = GameDefine._playerInfo.PlayerSelectPet;

        _bInitialized = true;
    }

    void OnSelectorAction(int nIndex, UIPelnevanCorverFlow.eActionType eActionType)
    {
        switch (eActionType)
        {
            case UIPelnevanCorverFlow.eActionType.Touch:
                {
                }
                break;
            // Only a drop moves the current figure; a touch changes nothing.
            case UIPelnevanCorverFlow.eActionType.Drop:
                {
                    _nCurFigureIndex = nIndex;
                }
                break;
            default:
                break;
        }
    }

    public void OnBack()
    {
        UIManager.Instance.HideUI(UIManager.eUI.UI_PetShelf);
        UIManager.Instance.GetUIComponent<UITopMenu>().BackHomeBtnChange();
        _reaction.StartReaction(WaitingRoomReactionController.eActionType.ClosePet);
    }
    #region Callback
    private void OnBtnClosePetShelf(UIPelnevanButton sender)
    {
        OnBack();
    }

    /// <summary>
    /// The button index carries a pet ID, since the bottom panels set _nBtnIndex from _petList.
    /// </summary>
    private void OnBtnSelect(UIPelnevanButton sender)
    {
        GameDefine._playerInfo.PlayerSelectPet = sender._nBtnIndex;

        // The choice is stored three ways: in player info, on the server and in the obscured
        // prefs.
        NetworkManager.Instance.SendLobbySelect("SelectedPetID", sender._nBtnIndex.ToString());
        ObscuredPrefs.SetInt("SelectedPetID", sender._nBtnIndex);

		UIWaitingRoom pUIWaitingRoom = UIManager.Instance.GetUIComponent<UIWaitingRoom>();
		// The waiting-room pet is rebuilt only when the chosen ID differs from the one already
		// shown.
		if((pUIWaitingRoom != null ) && (sender._nBtnIndex != pUIWaitingRoom.LobbyPetID))
			pUIWaitingRoom.CreatePet(sender._nBtnIndex, true);


        OnBack();
    }
    #endregion

    #region Callback

    public void ClosePopup()
    {
        // At tutorial step 20, closing the result popup makes the first owned pet the lobby pet
        // and moves the tutorial on to step 21.
        if(GameDefine.nTutorial == 20)
        {
            int nPetID = _petList[0];
            ObscuredPrefs.SetInt("SelectedPetID", nPetID);
            NetworkManager.Instance.SendLobbySelect("SelectedPetID", nPetID.ToString());

            UIWaitingRoom pUIWaitingRoom = UIManager.Instance.GetUIComponent<UIWaitingRoom>();
            pUIWaitingRoom.CreatePet(nPetID, false);

            GameDefine.nTutorial = 21;
            ObscuredPrefs.SetInt("Tutorial", 21);
        }

        // Removes the model copy that GachaCreatPet placed in the popup.
        DestroyObject(GachaPet);
        GachaPopup.SetActive(false);
    }

    public void OnCollectionSelect()
    {
        if(GameDefine.bIsKorean == true)
        {
            Ko_PetBook.SetActive(true);
        }
        else
        {
            En_PetBook.SetActive(true);
        }
        (GameDefine.bIsKorean == true ? Ko_PetBook : En_PetBook).GetComponent<Animator>().SetTrigger("StartAni");
    }

    public void OnCollectionClose()
    {
        if (GameDefine.bIsKorean == true)
        {
            Ko_PetBook.SetActive(false);
        }
        else
        {
            En_PetBook.SetActive(false);
        }
    }

	public void OnPetShotSelect()
	{
        // A "PetGuard" object is there only while the tutorial guards the shop; finding one moves
        // the tutorial to step 19 and removes the guard.
        GameObject gGuard = GameObject.FindGameObjectWithTag("PetGuard");
        if (gGuard != null)
        {
            GameDefine.nTutorial = 19;
            ObscuredPrefs.SetInt("Tutorial", 19);
            DestroyObject(gGuard);
        }

        collection_btn.SetActive(false);

        // Each name tween is re-enabled and rewound so the fade plays again on every shop open.
        abName.GetComponent<TweenAlpha>().enabled = true;
        abName.GetComponent<TweenAlpha>().ResetToBeginning();
        saName.GetComponent<TweenAlpha>().enabled = true;
        saName.GetComponent<TweenAlpha>().ResetToBeginning();
        ssName.GetComponent<TweenAlpha>().enabled = true;
        ssName.GetComponent<TweenAlpha>().ResetToBeginning();

        _bUseTicket = false;

        // With any pet tickets the cash button is swapped for the ticket button and shows the
        // count; the ticket handler itself does not check the balance again.
        if (GameDefine._playerInfo.PlayerPetTicket > 0)
        {
            CashBtn.SetActive(false);
            TicketBtn.SetActive(true);
            TicketCount.text = GameDefine._playerInfo.PlayerPetTicket.ToString();
        }
        else
        {
            CashBtn.SetActive(true);
            TicketBtn.SetActive(false);
        }

		petShop.SetActive (true);

        // Starts the failed-roll count fresh for the next gacha.
        _nGachaCont = 0;

		// The top menu, selector and bottoms are hidden while the shop is open; OnPetShotClose
		// shows them again.
		UIManager.Instance.HideUI (UIManager.eUI.UI_TopMenu);
		_selector.gameObject.SetActive (false);
        figureAddChildObject.SetActive(false);
	}

	public void OnPetShotClose()
	{
        petShop.SetActive(false);
        UIManager.Instance.ShowUI(UIManager.eUI.UI_TopMenu);
        _selector.gameObject.SetActive(true);
        figureAddChildObject.SetActive(true);

        collection_btn.SetActive(true);
    }

	public void OnCoinPetChooseSelect()
	{
        // The coin gacha is the tutorial step: a guard here moves the tutorial to step 20, which
        // GachaStart and ClosePopup check later.
        GameObject gGuard = GameObject.FindGameObjectWithTag("PetGuard");
        if (gGuard != null)
        {
            GameDefine.nTutorial = 20;
            ObscuredPrefs.SetInt("Tutorial", 20);
            DestroyObject(gGuard);
        }

        // 3500 is also the coin amount sent in the buy request; below it the gacha does not start.
        if (GameDefine._playerInfo.PlayerGameMoney < 3500)
        {
            UIManager.Instance.ShowNoticePopup(InGameData.NOTICE_POPUP_TYPE.CANT_GACHA_MATERIAL_MORE_COIN);
            return;
        }

        ChooseShipSprite.spriteName = "pet_gacha_space2";
        petShop.SetActive(false);
        petChooseBG.SetActive(true);
        // x is the wait in seconds before rolling, y the GachaType, here Coin (0).
        Vector2 pVal = new Vector2(3.6f, 0.0f);
        // The string overload is used because it takes one argument, so delay and type travel
        // packed in a Vector2.
        StartCoroutine("PetChooseSelect", pVal);
	}
	

	public void OnCashPetChooseSelect()
	{
        // The second test alone covers zero; 30 matches the cash amount GachaCreatPet sends for a
        // Cash gacha.
        if (ObscuredPrefs.GetInt("MyCash") == 0 || ObscuredPrefs.GetInt("MyCash") < 30)
        {
            UIManager.Instance.ShowNoCashPopup();
            return;
        }

        ChooseShipSprite.spriteName = "pet_gacha_space3";
        petShop.SetActive(false);
        petChooseBG.SetActive(true);
        Vector2 pVal = new Vector2(3.6f, 1.0f);
        StartCoroutine("PetChooseSelect", pVal);
	}

    public void OnTicketPetChooseSelect()
    {
        _bUseTicket = true;

        // A ticket draw uses the Cash table and type (y = 1); only _bUseTicket makes the request
        // pay with a ticket.
        ChooseShipSprite.spriteName = "pet_gacha_space3";
        petShop.SetActive(false);
        petChooseBG.SetActive(true);
        Vector2 pVal = new Vector2(3.6f, 1.0f);
        StartCoroutine("PetChooseSelect", pVal);
    }
    

	public void OnSSCashPetChooseSelect()
	{
        // 100 matches the amount sent for a VCash gacha, the third table (y = 2).
        if (ObscuredPrefs.GetInt("MyCash") == 0 || ObscuredPrefs.GetInt("MyCash") < 100)
        {
            UIManager.Instance.ShowNoCashPopup();
            return;
        }

        ChooseShipSprite.spriteName = "pet_gacha_space4";
        petShop.SetActive(false);
        petChooseBG.SetActive(true);
        Vector2 pVal = new Vector2(3.6f, 2.0f);
        StartCoroutine("PetChooseSelect", pVal);
	}

    IEnumerator PetChooseSelect(Vector2 pVal)
    {
        // The music stops for the choose animation; the later success and failure branches restart
        // the lobby loop.
        SFXController.Instance.StopBGM();
        yield return new WaitForSeconds(pVal.x);
        petChooseBG.SetActive(false);
        collection_btn.SetActive(true);
        // Returns the shelf to its closed-shop state before the result is shown.
        OnPetShotClose();

        int nType = (int)pVal.y;
        GachaStart((GachaType)nType);
    }

    void GachaStart(GachaType bCash)
    {
        string strMypets = ObscuredPrefs.GetString("MyPets");
        int nGachaID = 0;

        // All three branches roll the same way on different tables: pick a random entry, then keep
        // it only if a draw from 1 to 100 is below its nGacha_num. For example, with nGacha_num 25
        // a draw of 20 gives 0.8 and hits, while 40 gives 1.6 and misses, so an entry hits about
        // (nGacha_num - 1) % of the time.
        if (bCash == GachaType.Cash)
        {
            // 총 카운트
            int nMax = GameDefine.dicPetCashGacha.Count;

            // 전체 확률
            float fAll = UnityEngine.Random.Range(1.0f, 100.0f);

            // 선택될 랜덤
            int nRan = UnityEngine.Random.Range(0, nMax);

            // 선택된 가챠 확률
            float fCal = fAll / GameDefine.dicPetCashGacha[nRan].nGacha_num;

            // 잡히면 ID를 저장
            if (fCal < 1.0f)
            {
                nGachaID = GameDefine.dicPetCashGacha[nRan].nPetID;
            }
        }
        else if (bCash == GachaType.VCash)
        {
            // 총 카운트
            int nMax = GameDefine.dicPet100CashGacha.Count;

            // 전체 확률
            float fAll = UnityEngine.Random.Range(1.0f, 100.0f);

            // 선택될 랜덤
            int nRan = UnityEngine.Random.Range(0, nMax);

            // 선택된 가챠 확률
            float fCal = fAll / GameDefine.dicPet100CashGacha[nRan].nGacha_num;

            // 잡히면 ID를 저장
            if (fCal < 1.0f)
            {
                nGachaID = GameDefine.dicPet100CashGacha[nRan].nPetID;
            }
        }
        else
        {
            // 총 카운트
            int nMax = GameDefine.dicPetCoinGacha.Count;

            // 전체 확률
            float fAll = UnityEngine.Random.Range(1.0f, 100.0f);

            // 선택될 랜덤
            int nRan = UnityEngine.Random.Range(0, nMax);

            // 선택된 가챠 확률
            float fCal = fAll / GameDefine.dicPetCoinGacha[nRan].nGacha_num;

            // 잡히면 ID를 저장
            if (fCal < 1.0f)
            {
                nGachaID = GameDefine.dicPetCoinGacha[nRan].nPetID;
            }
        }

        // An ID of 0 means the roll missed, and GachaStart calls itself to roll again.
        if (nGachaID == 0)
        {
            _nGachaCont++;
            // After the 11th straight miss it stops: in tutorial step 20 it grants pet 1 through
            // the coin path, otherwise it restarts the music and reports that no gacha is
            // possible.
            if (_nGachaCont > 10)
            {
                _nGachaCont = 0;

                if(GameDefine.nTutorial == 20)
                {
                    StartCoroutine(GachaCreatPet(1, GachaType.Coin));
                }
                else
                {
                    SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
                    UIManager.Instance.ShowNoticePopup(InGameData.NOTICE_POPUP_TYPE.CANT_GACHA_MORE);
                }

                return;
            }
            GachaStart(bCash);
        }
        else
        {
            // The character at position nGachaID in "MyPets" is that pet's level digit; e.g.
            // "0312" with ID 2 gives level 1.
            int nLevel = System.Int32.Parse(strMypets.Substring(nGachaID, 1));
            // A pet already at level 8 cannot be drawn again, and the gacha ends without a
            // purchase.
            if (nLevel >= 8)
            {
                SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
                UIManager.Instance.ShowNoticePopup(InGameData.NOTICE_POPUP_TYPE.CANT_GACHA_MORE);
                return;
            }

            PetInfo pPet = GameDefine.dicPetInfo[nGachaID];
            StartCoroutine(GachaCreatPet(pPet.nID, bCash));
        }
    }

    IEnumerator GachaCreatPet(int nID, GachaType bCash)
    {
        // A pet already in _petList levels up; a new one is added with level digit "1".
        bool check = _petList.Contains(nID);

        PetInfo pPet = GameDefine.dicPetInfo[nID];
        string strMypets = ObscuredPrefs.GetString("MyPets");

        bool bPetLevelup = false;
        if (check)
        {   // 펫 레벨업 해준다
            // The level digit is replaced in place: "0312" with ID 1 goes from 3 to 4 and becomes
            // "0412".
            int nLevel = System.Int32.Parse(strMypets.Substring(nID, 1));
            if (nLevel < 8)
            {
                nLevel++;
                strMypets = strMypets.Remove(nID, 1);
                strMypets = strMypets.Insert(nID, nLevel.ToString());

                // Only the local string changes here; player data and UI are updated only after
                // the server accepts the buy.
                bPetLevelup = true;
            }
        }
        else
        {   // 가챠로 얻었으니 무조건 레벨 0로 만들어준다
            NetworkManager.Instance.googleAnalytics.LogEvent("Pet", "Buy", pPet.PetName_EN, pPet.nID);

            strMypets = strMypets.Remove(nID, 1);
            strMypets = strMypets.Insert(nID, "1");
        }

        /////////////////////////////////// Auth 받기 ////////////////////////////////
        Dictionary<string, string> dicSend = new Dictionary<string, string>();
        // With no player ID, the saved "CenterID" is used and cached; with neither, the request
        // goes without a user ID.
        if (GameDefine._playerInfo.PlayerID != string.Empty)
        {
            dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
        }
        else if (ObscuredPrefs.HasKey("CenterID"))
        {
            GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
            dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
        }
        dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
        // The timestamp is the seconds since 1970 as a fractional number, formatted with the
        // invariant culture so the decimal separator is always a dot.
        DateTime now = System.DateTime.Now.ToLocalTime();
        TimeSpan span = now - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        string timestamp = span.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
        dicSend.Add("uts", timestamp);

        WWW auth = NetworkManager.Instance.POST2("/auth/gettoken", dicSend);
        yield return auth;
        // Each request's loading indicator is hidden as soon as the response arrives, before any
        // result checks.
        NetworkManager.Instance.HideNetLoading();

        XmlDocument xmlDocVersion = new XmlDocument();
        // A null resolver keeps the XML loader from fetching external resources the response might
        // reference.
        xmlDocVersion.XmlResolver = null;
        XmlNodeList xmlNodeList = null;

        string Token = string.Empty;

        if (auth.error != null)
        {
            SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
            string strmessage = GameDefine.GetLocalText(26);
            UIManager.Instance.ShowMessagePopup(strmessage);
            auth.Dispose();
            yield break;
        }
        else
        {
            xmlDocVersion.LoadXml(auth.text);

            XmlNode root = xmlDocVersion.DocumentElement;

            int Result = int.Parse(root.SelectSingleNode("result").InnerText);

            // Result 0 carries the token; 6 and 7 show a server-data notice, and any other code is
            // shown with its number.
            if (Result == 0)
            {
                Token = root.SelectSingleNode("token").InnerText;
            }
            else if (Result == 6 || Result == 7)
            {
                UIManager.Instance.ShowNoticePopup(InGameData.NOTICE_POPUP_TYPE.SERVERDATAERROR);
            }
            else
            {
                string strmessage = "Send TicketAuth : " + Result.ToString() + "\n" + GameDefine.GetLocalText(26);
                UIManager.Instance.ShowMessagePopup(strmessage);
            }
            // 토큰이 없으면 구매를 보내지 않는다
            if (Result != 0)
            {
                SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
                auth.Dispose();
                yield break;
            }
        }
        auth.Dispose();
        /////////////////////////////////// Buy ////////////////////////////////
        dicSend.Clear();

        if (GameDefine._playerInfo.PlayerID != string.Empty)
        {
            dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
        }
        else if (ObscuredPrefs.HasKey("CenterID"))
        {
            GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
            dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
        }
        dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
        dicSend.Add("itemtype", "pet");
        dicSend.Add("itemid", nID.ToString());       
        // The whole edited "MyPets" string goes with the request, carrying the new level digit for
        // this pet.
        dicSend.Add("itemstring", strMypets);
        // Payment and amount follow the gacha type: one pet ticket or 30 cash for Cash, 100 cash
        // for VCash, 3500 coin for Coin.
        if (bCash == GachaType.Cash)
        {
            if (_bUseTicket == true)
            {
                dicSend.Add("payment", "petticket");
                dicSend.Add("amount", "1");
            }
            else
            {
                dicSend.Add("payment", "cash");
                dicSend.Add("amount", "30");
            }
        }
        else if (bCash == GachaType.VCash)
        {
            dicSend.Add("payment", "cash");
            dicSend.Add("amount", "100");
        }
        else
        {
            dicSend.Add("payment", "coin");
            dicSend.Add("amount", "3500");
        }
        dicSend.Add("token", Token);

        WWW BuySend = NetworkManager.Instance.POST2("/lobby/buy", dicSend);
        yield return BuySend;
        NetworkManager.Instance.HideNetLoading();

        xmlDocVersion.RemoveAll();
        xmlNodeList = null;

        if (BuySend.error != null)
        {
            SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
            string strmessage = GameDefine.GetLocalText(26);
            UIManager.Instance.ShowMessagePopup(strmessage);
            BuySend.Dispose();
            yield break;
        }
        else
        {
            xmlDocVersion.LoadXml(BuySend.text);
            XmlNode root = xmlDocVersion.DocumentElement;

            int Result = int.Parse(root.SelectSingleNode("result").InnerText);

            BuySend.Dispose();

            if (Result == 0)
            {
                // 재화 갱신
                if (bCash == GachaType.Cash || bCash == GachaType.VCash)
                {
                    if (_bUseTicket == true)
                    {
                        GameDefine._playerInfo.PlayerPetTicket = int.Parse(root.SelectSingleNode("mypetticket").InnerText);
                        ObscuredPrefs.SetInt("MyPetTicket", GameDefine._playerInfo.PlayerPetTicket);
                        _bUseTicket = false;
                    }
                    else
                    {
                        GameDefine._playerInfo.PlayerGameCash = int.Parse(root.SelectSingleNode("mycash").InnerText);
                        ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);
                    }
                }
                else if (pPet.Pet_Gacha.Equals("coin"))
                {
                    GameDefine._playerInfo.PlayerGameMoney = int.Parse(root.SelectSingleNode("gamecoin").InnerText);
                    ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
                }
                // 펫 레벨업 해준다
                // 해당 UI_Bottom에서 펫 비활성 혹은 활성 여부를 판단하여 레벨업 처리한다.
                if (bPetLevelup)
                {
                    // 정보 갱신
                    GameDefine._playerInfo.MyPetLevelup(nID);

                    // UI_Bottom도 갱신
                    GameObject pBottom = figureAddChildObject.transform.FindChild(nID.ToString()).gameObject;
                    pBottom.GetComponent<UIPetInfoSet>().PetLevelup();
                    // 알림 팝업창 출력하기
                    UIManager.Instance.ShowNoticePopup(InGameData.NOTICE_POPUP_TYPE.CHANGE_PET_LEVEL);
                }
                else
                {
                    // 펫 리스트에 추가
                    _petList.Add(nID);

                    pPet.nLevel = 1;
                    GameDefine._playerInfo.AddPetList(pPet);

                    // The new figure goes at the selector's current item total; AddPetBottom reads
                    // _petList at this index, so the append above must come first and the index
                    // must line up with the new list slot.
                    int nidx = _selector._nItemTotal;

                    _selector.PetCreat(nidx, nID);

                    //피규어 하단 UI 추가
                    AddPetBottom(nidx);
                }
                // 마이펫에 저장하기
                ObscuredPrefs.SetString("MyPets", strMypets);

                // 가챠 결과 표시
                GachaPopup.SetActive(true);
                GachaPetName.text = GameDefine.bIsKorean ? pPet.PetName : pPet.PetName_EN;

                // The prefab name uses a two-digit ID, e.g. ID 7 loads "Prefabs/Pet/Pet_07".
                string szPath = string.Format("Pet_{0}", nID.ToString("00"));
                GachaPet = Instantiate(Resources.Load("Prefabs/Pet/" + szPath)) as GameObject;
                GachaPet.transform.parent = GachaPopup.transform;
                GachaPet.transform.localPosition = new Vector3(0.0f, -76.0f, -137.0f);
                GachaPet.transform.localRotation = new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);
                GachaPet.transform.localScale = Vector3.one * 800.0f;
                GachaPet.GetComponent<SmoothFollow>().enabled = false;
                // The copy is moved to the "GameUI" layer and scaled by 800 so it is drawn inside
                // the popup.
                NGUITools.SetLayer(GachaPet, LayerMask.NameToLayer("GameUI"));
                GachaPet.SetActive(true);

                SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);

            }
            else
            {
                SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
                // Result 5 opens the no-cash popup; any other code is shown with its number.
                if (Result == 5)
                {
                    UIManager.Instance.ShowNoCashPopup();
                }
                else
                {
                    string strmessage = "Send PetBuy : " + Result.ToString() + "\n" + GameDefine.GetLocalText(26);
                    UIManager.Instance.ShowMessagePopup(strmessage);
                }
            }
        }
    }

    #endregion

    #region Pet Bottom
    void CreatPetBottom()
    {
        // 스폰된 인원수만큼 Bottom UI를 생성한다.
        for (int i = 0; i < _selector._petList.Count; i++)
        {
            GameObject pObj = (GameObject)Instantiate(figureBottom);
            pObj.name = _petList[i].ToString();
            pObj.transform.parent = figureAddChildObject.transform;
            // Index i ties the panel to figure i; the button carries the pet ID that OnBtnSelect
            // stores.
            pObj.GetComponent<UIPetInfoSet>()._PetIndex = i;
            pObj.GetComponent<UIFollowText>().target = _selector._petList[i].gameObject;
            pObj.GetComponent<UIFollowText>().nIndex = i;
            // Button messages from the panel are sent to this object, which holds OnBtnSelect and
            // OnBtnClosePetShelf.
            pObj.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = transform;
            pObj.GetComponentInChildren<UIPelnevanButton>()._nBtnIndex = _petList[i];
            pObj.transform.localScale = new Vector3(0.9f, 1.0f, 1.0f);
        }
    }
    /// <summary>
    /// Builds one panel the same way as CreatPetBottom, for a pet just appended at nIndex.
    /// </summary>
    void AddPetBottom(int nIndex)
    {
        GameObject pObj = (GameObject)Instantiate(figureBottom);
        pObj.name = _petList[nIndex].ToString();
        pObj.transform.parent = figureAddChildObject.transform;
        pObj.GetComponent<UIPetInfoSet>()._PetIndex = nIndex;
        pObj.GetComponent<UIFollowText>().target = _selector._petList[nIndex].gameObject;
        pObj.GetComponent<UIFollowText>().nIndex = nIndex;
        pObj.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = transform;
        pObj.GetComponentInChildren<UIPelnevanButton>()._nBtnIndex = _petList[nIndex];
        pObj.transform.localScale = new Vector3(0.9f, 1.0f, 1.0f);
    }
    #endregion

    public void ShowFigureDesription()
    {
        // Saving first makes the next Show of the shelf return to this figure instead of the
        // selected pet.
        SaveWindow();
        SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);

		UIManager.Instance.HideUI(UIManager.eUI.UI_PetShelf);
		UIManager.Instance.ShowUI(UIManager.eUI.UI_FigureDescription);

        _reaction._figureLight.enabled = false;

		UIFigureDescription fig = UIManager.Instance.GetUIComponent<UIFigureDescription>();
		if(fig != null)
		{
            // The description gets the pet ID at the current figure position.
            fig.SetPetsDescription(_petList[_nCurFigureIndex]);
		}
    }


    /// <summary>
    /// Only raises the flag; Show reads it once and clears it.
    /// </summary>
    public void SaveWindow()
    {
        _bSaveState = true;
    }

}
