/*
 * Runs the lobby screen. It places the chosen character and pet, shows a random tip in a speech
 * box and drives a whale ad button with a cooldown timer. It also routes shelf and button taps to
 * other screens and claims Tapjoy currency. Show subscribes the Tapjoy handlers and Hide removes
 * them, so their callbacks reach this screen only while it is visible. Initialize runs on the
 * first Show and sets up the references Show relies on, such as the shelves and the lobby
 * character. The whale button moves between three states: ready, counting down to _ADTime
 * (persisted as "ADTime"), or sold out once the saved ad count reaches GameDefine.MaxADCount.
 */
using UnityEngine;
using System.Collections;
using ttUIBase;
using ttUIKit;
using CodeStage.AntiCheat.ObscuredTypes;

using System;
using TapjoyUnity;			//Tapjoy 추가

public class UIWaitingRoom : UIBase {

    /// <summary>
    /// Shelf shakers found by path in Initialize; Show turns them on and Hide turns them off
    /// together with the screen.
    /// </summary>
    ShakeShelf _figureShake;
    ShakeShelf _albumShake;

    /// <summary>
    /// Initialize finds this by name and overwrites any assigned value; every shelf, pet and album
    /// trigger plays its transition through it.
    /// </summary>
    public WaitingRoomReactionController _reaction;

    public int _nLobbyCharacterID;

    public int _nLobbyPetID;

    public GameObject _EventTrigger;
    public GameObject _EventObj;
    public UILabel _EventTime;

    public GameObject _Sido_Box;

    public GameObject _NewChar;

    public GameObject _ExitPopup;            // 나가기 팝업

    public UILabel _ExitText;

	public GameObject _NewReward;

    public GameObject _PetTicket;

    public int LobbyCharacterID			{
		get { return _nLobbyCharacterID; } 
	}

	public int LobbyPetID 
	{
		get 
		{
			return _nLobbyPetID; 
		} 
	}

	GameObject _lobbyCharacter;
	public GameObject LobbyCharacter 			{
		get 
		{
			return _lobbyCharacter; 
		}
	}

	GameObject _lobbyPet;
	public GameObject LobbyPet 
	{
		get 
		{
			return _lobbyPet; 
		} 
	}

	/// <summary>
	/// Moment the whale ad button becomes available again. Initialize loads it from the "ADTime"
	/// pref, EventHIde sets it 30 minutes ahead, ADPlay sets it to now, and Update counts down to
	/// it.
	/// </summary>
	DateTime _ADTime;

    public bool _bGoWorldMap;

	/// <summary>
	/// ADPlacement backs the whale button and OfferwallPlacement the free cash offerwall.
	/// NoticePlacement is the launch notice, requested only on the first lobby visit.
	/// </summary>
	private TJPlacement ADPlacement;
	private TJPlacement OfferwallPlacement;		//Tapjoy 추가
	private TJPlacement NoticePlacement;

	/// <summary>
	/// Balance captured in HandleGetCurrencyBalanceResponse and held until the spend answer
	/// arrives. It is then sent as the reward amount and cleared.
	/// </summary>
	int getTabjoyCash = 0;

    public override void Show()
    {
		//Tapjoy 추가 콜백 상속
		TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
		TJPlacement.OnContentReady += HandlePlacementContentReady;
		TJPlacement.OnContentShow += HandlePlacementContentShow;
		TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

		// Every handler added here has a matching removal in Hide, and the two lists must stay
		// paired so handlers do not pile up across Show and Hide cycles.
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;

		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
		//여기까지 

		ADPlacement = TJPlacement.CreatePlacement("WHALE icon click");
		OfferwallPlacement = TJPlacement.CreatePlacement("FREE CASH botton"); //Tapjoy 추가

		// Placements are created on every Show, but content is requested only while Tapjoy is
		// connected. Without it, ADPlay and TabjoyShowOfferwall find nothing ready and fall back
		// to notice popup 38.
		if( Tapjoy.IsConnected == true )
			{
				if(ADPlacement != null)
					{
						ADPlacement.RequestContent();
					}
				if(OfferwallPlacement != null)
					{
						OfferwallPlacement.RequestContent();
					}
				        
			}//Tapjoy 추가 끝

        NGUITools.SetActive(gameObject, true);
        NetworkManager.Instance.googleAnalytics.LogScreen("Lobby");
        // Initialize has to run before the lines below, which use _lobbyCharacter and the shelf
        // references it fills.
        if (_bInitialized == false)
        {
            UIManager.Instance.ScreenFade(0.2f);
            Initialize();

            GameDefine.bISNonStopMode = false;
        }

		// Each lobby visit checks the Tapjoy balance after a delay, so any pending currency is
		// claimed whenever the lobby opens.
		StartCoroutine("TapjoyReward");

		Animation anim = _lobbyCharacter.GetComponent<Animation>();
		anim.Play ();
        GameDefine.bStopScroll = false;
        _figureShake.Active = true;
        _albumShake.Active = true;
        Resources.UnloadUnusedAssets();
        OnTrggerCharSpeech(_Sido_Box);

        UIManager.Instance.GetUIComponent<UITopMenu>().ShowNonStopBtn(true);

        if((GameDefine._playerInfo.PlayerPetTicket) > 0) {
            _PetTicket.SetActive(true);
        } else {
            _PetTicket.SetActive(false);
        }

        // firstLobby stays false until this branch sets it, so attendance and the launch notice
        // are requested once. Later visits take the else branch instead.
        if(GameDefine.firstLobby == false)
        {
            //3보스까지 클리어 했을때만 출석 큐랜덤 보여줌
            if(GameDefine.nTutorial >= 31)
            {
                GameDefine.bAttendSend = true;
                NetworkManager.Instance.SendAttendanceGet();
            }


            GameDefine.firstLobby = true;
			//어플리케이션 시작

			if(Tapjoy.IsConnected == true)
			{
				// The notice placement name follows the language flag. HandlePlacementContentReady
				// shows the notice as soon as either name reports ready.
				if(GameDefine.bIsKorean)
				{
					NoticePlacement = TJPlacement.CreatePlacement("AppLaunch");	//Tapjoy 추가
				}
				else
				{
					NoticePlacement = TJPlacement.CreatePlacement("AppLaunch_EN");
				}

				if(NoticePlacement != null)
				{
					NoticePlacement.RequestContent();
				}
			}

        }else
        {
            //스테이지맵 들어갔다 돌아오면 앨범 돌리기
            if(_bGoWorldMap) {
                // The flag is cleared before the album opens, so the album turns only once per
                // return from the world map.
                _bGoWorldMap = false;
                OnTriggerAlbumShelf();
            }
        }

        // Catches a player who reaches the tutorial threshold after the first visit; bAttendSend
        // keeps the attendance request to one.
        if(GameDefine.bAttendSend == false && GameDefine.nTutorial >= 31)
        {
            GameDefine.bAttendSend = true;
            NetworkManager.Instance.SendAttendanceGet();
        }
    }

    public override void Hide()
    {
        _figureShake.Active = false;
        _albumShake.Active = false;
        NGUITools.SetActive(gameObject, false);
        UIManager.Instance.GetUIComponent<UITopMenu>().ShowNonStopBtn(false);

		TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady -= HandlePlacementContentReady;
		TJPlacement.OnContentShow -= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;

		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
		
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
    }
    
    /// <summary>
    /// Looks up scene objects by fixed paths, so it depends on those names existing. It restores
    /// the saved character, and the pet only when a pet ID was ever saved, then puts the whale
    /// button into one of three states.
    /// </summary>
    public override void Initialize()
    {
        _figureShake = GameObject.Find("LobbySunBan/sunban_l").GetComponent<ShakeShelf>();
        _albumShake = GameObject.Find("LobbySunBan/sunban_r").GetComponent<ShakeShelf>();
        _reaction = GameObject.Find("WaitingRoomReaction").GetComponent<WaitingRoomReactionController>();

        SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);

		int charID = ObscuredPrefs.GetInt("LobbyCharacterID");
        CreateCharacter(charID, true);

		if( ObscuredPrefs.HasKey("LobbyPetID") )
		{
			int petID = ObscuredPrefs.GetInt ("LobbyPetID");
			CreatePet (petID, true);
		}

        _EventObj = GameObject.Find("Lobby/whale/plane_2");
        // Places the countdown label over the whale plane in UI space, then nudges it 20 units
        // left and 30 units down.
        NGUIMath.OverlayPosition(_EventTime.transform, _EventObj.transform);
        Vector3 _Position = _EventTime.transform.localPosition;
        _Position.x -= 20f;
        _Position.y -= 30f;
        _EventTime.transform.localPosition = _Position;

        // EventHIde and ADPlay write this string with DateTime.ToString and it is parsed back
        // here, so the pref must hold a parseable date before the lobby first opens.
        _ADTime = DateTime.Parse(ObscuredPrefs.GetString("ADTime"));

        // Sold out is checked before the timer. Once the ad count reaches the limit, the button
        // stays hidden and Update stops at the "Sold Out" text.
        if(ObscuredPrefs.GetInt("VungleCont")>=GameDefine.MaxADCount)
        {
            _EventTrigger.SetActive(false);
            _EventObj.GetComponent<Animator>().enabled = false;
            _EventObj.transform.FindChild("whale_item").gameObject.SetActive(false);
            _EventTime.enabled = true;

            _EventTime.text = "Sold Out";
        }
        else if(_ADTime.CompareTo(DateTime.Now) <= 0)
        {
            // Cooldown has passed: the whale animates, its item shows and the countdown label is
            // hidden.
            _EventTrigger.SetActive(true);
            _EventObj.GetComponent<Animator>().enabled = true;
            _EventObj.transform.FindChild("whale_item").gameObject.SetActive(true);
            _EventTime.enabled = false;
        }
        else
        {
            // Still cooling down: Update counts the label down and switches to the ready state
            // once _ADTime passes.
            _EventTrigger.SetActive(false);
            _EventObj.GetComponent<Animator>().enabled = false;
            _EventObj.transform.FindChild("whale_item").gameObject.SetActive(false);
            _EventTime.enabled = true;
        }

        _bInitialized = true;
    }


    /// <summary>
    /// Ticks only in the cooldown state, where the button is hidden and the label is shown. The
    /// sold-out text is checked first so it is never overwritten.
    /// </summary>
    public void Update()
    {
        if(_EventTime.text.Equals("Sold Out")) {
            return;
        }
        if(!_EventTrigger.activeInHierarchy && _EventTime.enabled) {
            if(_ADTime.CompareTo(DateTime.Now) <= 0)
            {
                _EventTime.enabled = false;
                _EventTrigger.SetActive(true);
                _EventObj.GetComponent<Animator>().enabled = true;
                _EventObj.transform.FindChild("whale_item").gameObject.SetActive(true);
            }

            // Example: _ADTime 12:30:00 and now 12:05:15 gives 24 minutes 45 seconds, which is
            // shown as "24:45".
            TimeSpan m_overTime = _ADTime-DateTime.Now;
            _EventTime.text = string.Format("{0:0}:{1:00}", m_overTime.Minutes, m_overTime.Seconds);
        }
    }

    public void OpenExitPopup()
    {
        // Toggles the popup, and refills its text with local text 20 each time it opens.
        if(_ExitPopup.activeInHierarchy == false) {
            _ExitText.text = GameDefine.GetLocalText(20); 
            _ExitPopup.SetActive(true);
        } else {
            _ExitPopup.SetActive(false);
        }
        
    }

    // 종료 버튼 이벤트
    public void OnClickExit()
    {
        Application.Quit();
    }

    // 취소 버튼 이벤트
    public void OnClickCancel()
    {
        if(_ExitPopup.activeInHierarchy == true) {
            _ExitPopup.SetActive(false);
        }
    }

	/// <summary>
	/// Replaces any current pet. The ID is zero-padded to two digits, so 3 loads
	/// "Prefabs/Pet/Pet_03" and 12 loads "Pet_12". Saving it as "LobbyPetID" makes Initialize
	/// restore this pet next time.
	/// </summary>
	public void CreatePet( int nPetID, bool bActive )
	{
		if(_lobbyPet != null)
		{
			// Destroy takes effect only at the end of the frame, so the old object is also
			// deactivated to hide it at once.
			GameObject.Destroy(_lobbyPet);
			_lobbyPet.SetActive(false);
		}
		string PrefabPath = string.Format("Prefabs/Pet/Pet_{0}", nPetID.ToString("00"));

		_lobbyPet = Instantiate(Resources.Load(PrefabPath), new Vector3(0.221f, 0.159f, 0f), Quaternion.identity) as GameObject;
		// SmoothFollow is initialised and then disabled, so its per-frame update does not run
		// while the pet stands in the lobby.
		_lobbyPet.GetComponent<SmoothFollow> ().Init (false);
		_lobbyPet.GetComponent<SmoothFollow> ().enabled = false;
		_lobbyPet.transform.localScale = Vector3.one * 0.8f;
		_lobbyPet.name = "LobbyPet";
		_nLobbyPetID = nPetID;
		ObscuredPrefs.SetInt("LobbyPetID", _nLobbyPetID);

		_lobbyPet.SetActive(bActive);
	}

	/// <summary>
	/// Uses the same replace-and-save steps as CreatePet, with "Prefabs/Characters/Character_NN"
	/// and the "LobbyCharacterID" pref. UIWorldMap reads that same pref to build its map marker.
	/// </summary>
	public void CreateCharacter(int nCharacterID, bool bActive)
	{
		if(_lobbyCharacter != null)
		{
			GameObject.Destroy(_lobbyCharacter);
			_lobbyCharacter.SetActive(false);
		}
		string PrefabPath = string.Format("Prefabs/Characters/Character_{0}", nCharacterID.ToString("00"));

		_lobbyCharacter = Instantiate(Resources.Load(PrefabPath) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
		_lobbyCharacter.tag = "WaitingRoomCharacter";
		_lobbyCharacter.name = "LobbyCharacter";
		_lobbyCharacter.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        _nLobbyCharacterID = nCharacterID;
		ObscuredPrefs.SetInt("LobbyCharacterID", _nLobbyCharacterID);

		_lobbyCharacter.SetActive(bActive);
	}

    /// <summary>
    /// Hides the lobby and lets the reaction controller play the album opening, switching to the
    /// second lobby BGM loop.
    /// </summary>
    void OnTriggerAlbumShelf()
    {
        UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);//앨범 돌아감
        UIManager.Instance.GetUIComponent<UITopMenu>().OptionBtnChange();
        _reaction.StartReaction(WaitingRoomReactionController.eActionType.OpenAlbum);
        SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop2);

    }

    void OnTriggerPigureShelf()
    {
        // Pet 튜토리얼 진행중 탭하면 튜토리얼 종료
        GameObject PetGuard  = GameObject.FindGameObjectWithTag("PetGuard");
        // A PetGuard-tagged object marks a running tutorial. Tapping skips to a step, saved under
        // "Tutorial": 5 here, 18 in OnTriggerOpenPet and 31 in OnBtnStartGame.
        if (PetGuard != null)
        {
            GameDefine.nTutorial = 5;
            ObscuredPrefs.SetInt("Tutorial", 5);
            GameObject.DestroyObject(PetGuard);
        }

		UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
        UIManager.Instance.GetUIComponent<UITopMenu>().OptionBtnChange();
        _reaction.StartReaction(WaitingRoomReactionController.eActionType.OpenFigureShelf);
    }

    void OnTrggerCharSpeech(GameObject obj)
    {
        int Count = GameDefine.dicTipData.Count;
        // Random.Range with ints excludes the upper bound, so TipNum runs from 0 to Count-1. The
        // lookup therefore relies on dicTipData keys covering exactly that range.
        int TipNum = UnityEngine.Random.Range(0, Count);

       SidoSpeechBox((GameDefine.bIsKorean) ? GameDefine.dicTipData[TipNum].Tip_KR : GameDefine.dicTipData[TipNum].Tip_EN);
        
    }
    void SidoSpeechBox(string strText)
    {
        // Rewinding the tween before enabling it replays the fade from the start each time new
        // text is shown.
        _Sido_Box.GetComponent<TweenAlpha>().ResetToBeginning();
        _Sido_Box.SetActive(true);
        _Sido_Box.GetComponent<UILabel>().text = strText;
        _Sido_Box.GetComponent<TweenAlpha>().enabled = true;
    }

    void OnTriggerEvent()
    {
        UIManager.Instance.ADViewBox();
    }

    /// <summary>
    /// Starts a 30-minute cooldown. For example, at 14:10 the pref gets 14:40, the whale hides, and
    /// Update shows the countdown until then.
    /// </summary>
    public void EventHIde()
    {
        DateTime _Change = DateTime.Now;
        _Change = _Change.AddMinutes(30.0);
        _ADTime = _Change;
        ObscuredPrefs.SetString("ADTime", _Change.ToString());

        _EventTrigger.SetActive(false);
        _EventObj.GetComponent<Animator>().enabled = false;
        _EventObj.transform.FindChild("whale_item").gameObject.SetActive(false);
        _EventTime.enabled = true;
    }

    public void SpeechBoxHide(GameObject obj)
    {
        // Rewinds the fade so the next SidoSpeechBox starts it from the beginning.
        obj.GetComponent<TweenAlpha>().ResetToBeginning();
        obj.SetActive(false);
    }
    void OnTrggerCharTouch()
    {

        // The current default clip is queued after TouchIdle0, so the character goes back to its
        // idle animation when the touch animation ends.
        string idleName = _lobbyCharacter.animation.clip.name;
        _lobbyCharacter.animation.Play("TouchIdle0");
        _lobbyCharacter.animation.PlayQueued(idleName);
    }

    void OnTriggerOpenPet()
    {
        // Pet 튜토리얼 진행중 탭하면 튜토리얼 종료
        GameObject PetGuard  = GameObject.FindGameObjectWithTag("PetGuard");
        if (PetGuard != null)
        {
            GameDefine.nTutorial = 18;
            ObscuredPrefs.SetInt("Tutorial", 18);
            GameObject.DestroyObject(PetGuard);
        }

        UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
        UIManager.Instance.GetUIComponent<UITopMenu>().OptionBtnChange();
        _reaction.StartReaction(WaitingRoomReactionController.eActionType.OpenPet);

    }

    void OnBtnSelectedCharacter(UIPelnevanButton sender)
    {
        OnTriggerPigureShelf();
    }

    void OnBtnNonStopPlay()
    {
        // Stops the lobby music and hides the top menu and lobby before the loading screen opens.
        SFXController.Instance.StopBGM();
        GameDefine.nCurStageNumber = GameDefine.StageMexCount + 2;// 무한모드
        UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
        UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
        UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
    }

    void OnBtnRanking()
    {
        UIManager.Instance.ShowUI(UIManager.eUI.UI_Rank);
    }

    void OnBtnStartGame(UIPelnevanButton sender)
    {
        // Worldmap 튜토리얼 진행중 탭하면 튜토리얼 종료
        GameObject PetGuard = GameObject.FindGameObjectWithTag("PetGuard");
        if (PetGuard != null)
        {
            GameDefine.nTutorial = 31;
			ObscuredPrefs.SetInt("Tutorial", 31);
            GameObject.DestroyObject(PetGuard);
        }
        
        OnTriggerAlbumShelf();
    }

    public void OnShop()
    {
        UIManager.Instance.GetUIComponent<UITopMenu>().OnTriggerShop();
    }

    public void ADPlay()
    {
        // A view is counted in "VungleCont" before the ad is shown, and Initialize reports sold
        // out once that count reaches GameDefine.MaxADCount. If nothing is ready, _ADTime becomes
        // now, which reads as an elapsed cooldown, and notice 38 is shown.
        if(ADPlacement.IsContentAvailable() && ADPlacement.IsContentReady())
        {
            SFXController.Instance.StopBGM();
            int nADCount = ObscuredPrefs.GetInt("VungleCont");
            nADCount++;
            ObscuredPrefs.SetInt("VungleCont", nADCount);
            ADPlacement.ShowContent();
        }
        else
        {
            _ADTime = DateTime.Now;
            ObscuredPrefs.SetString("ADTime", _ADTime.ToString());
            UIManager.Instance.ShowNoticePopup(38);
        }
    }

    public void SetNewCharMark()
    {
        _NewChar.SetActive(true);
    }

    public void HideNewCharMark()
    {
        _NewChar.SetActive(false);
    }

    public void SetNewRewardMark()
    {
        _NewReward.SetActive(true);
    }

    public void HideNewRewardMark()
    {
        _NewReward.SetActive(false);
    }

	public void TabjoyShowOfferwall()
	{
		// When the offerwall is not ready, notice 38 is shown and content is requested again, so a
		// later tap can open it.
		if(OfferwallPlacement.IsContentAvailable() && OfferwallPlacement.IsContentReady())
		{
			OfferwallPlacement.ShowContent();
		}
		else
		{
			UIManager.Instance.ShowNoticePopup(38);
			OfferwallPlacement.RequestContent();
		}
	}
	//Tapjoy Placement/게임 화면 콜백 처리
	public void HandlePlacementRequestSuccess (TJPlacement placement)
	{
	}
	
	public void HandlePlacementRequestFailure (TJPlacement placement, string error)
	{
	}
	
	public void HandlePlacementContentReady (TJPlacement placement)
	{
		// Only the launch notice placements are shown automatically; the ad and offerwall wait for
		// ADPlay and TabjoyShowOfferwall.
		if(placement.GetName().Equals("AppLaunch") || placement.GetName().Equals("AppLaunch_EN"))
		{
			NoticePlacement.ShowContent();
		}

		
	}
	
	public void HandlePlacementContentShow (TJPlacement placement)
	{
	}
	
	public void HandlePlacementContentDismiss (TJPlacement placement)
	{
		// Closing any placement restores the lobby BGM that ADPlay stopped and rechecks the
		// balance, which is how ad and offerwall earnings get claimed.
		SFXController.Instance.PlayBGM(SFXController.eSoundType.LB_BGMLoop);
		StartCoroutine("TapjoyReward");
	}
	
	IEnumerator TapjoyReward()
	{
		yield return new WaitForSeconds(5.0f);
		Tapjoy.GetCurrencyBalance();
		
	}
	
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		// Spends the whole positive balance at once. A balance of 50 is spent and remembered, and
		// HandleSpendCurrencyResponse then sends 50 as a "cash" reward; zero or less does nothing.
		if(balance > 0)
		{
			Tapjoy.SpendCurrency(balance);
			getTabjoyCash = balance;
			
		}
	}
	
	public void HandleGetCurrencyBalanceResponseFailure(string error)
	{
	}
	
	public void HandleEarnedCurrency(string currencyName, int amount)
	{
	}
	
	public void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		// Sends the amount remembered from the balance response, not the balance argument of this
		// callback.
		NetworkManager.Instance.SendReward("cash", getTabjoyCash.ToString(), "freecharge", null);
		getTabjoyCash = 0;
	}
	
	public void HandleSpendCurrencyResponseFailure(string error)
	{
	}
 }
