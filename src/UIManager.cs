/*
 * Runs the lobby's screens: `_uiList` holds one `UIBase` per `eUI` value, indexed by that value,
 * and `ShowUI`/`HideUI` toggle them while `_eCurrentUI` remembers the last screen shown other than
 * the top menu. `StartLobbyUI` starts the `Initalize` coroutine, which hides stray screens, shows
 * the top menu and the starting screen, grabs the `UINoticeBox` from `_NoticeBox` and then sets
 * `_bDataLoad`. `Update` works through a fixed order every frame: the ticket recharge countdown,
 * then (only after loading) the scripted tutorial steps in `TutoCheck`, then the queued popups in
 * `_PopupList`, and finally the Escape key, which is routed to whichever popup or screen is on
 * top. On quit or pause, `AppQuit` posts the quest data to the server, and a real quit is held
 * back until that post is answered with result 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIManager : MonoBehaviour {
    /// <summary>
    /// Cached singleton; it stays null until a lookup through `Instance` succeeds.
    /// </summary>
    private static UIManager _instance = null;
    /// <summary>
    /// Searches for a GameObject named "UI" and takes the first `UIManager` in it or its children.
    /// When no such object exists, it returns null without caching, so the next access searches
    /// again.
    /// </summary>
    public static UIManager Instance {
        get {
            if(_instance == null) {
                if(GameObject.Find("UI") != null)
                    _instance = GameObject.Find("UI").GetComponentInChildren<UIManager>();
                else
                    return null;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Each value doubles as an index into `_uiList`, so the inspector list must hold the screens
    /// in exactly this order.
    /// </summary>
    public enum eUI {
        UI_TopMenu, UI_WaitingRoom, UI_FigureShelf, UI_FigureDescription, UI_Game, UI_GamePause,
        UI_GameResult, UI_GameLoading, UI_PetShelf, UI_WorldMap, UI_Shop, UI_NonStopResult,
        UI_Roulette, UI_Rank,
        /// <summary>
        /// Not a screen: its value (14) is the number of screens, and `Initalize` uses it as its
        /// loop bound.
        /// </summary>
        UI_Count
    }

    /// <summary>
    /// One queued popup, shown by `Update` only when the player is on `StartUI`. Being a struct, it
    /// is copied out of the list before use.
    /// </summary>
    public struct sPopupItem {
        public eUI StartUI;
        /// <summary>
        /// Selects which `UINoticeBox` call `Update` makes: `OK_CANCEL` shows `strText` as a plain
        /// message, `REWARD_BOX` uses the reward fields, and `SIDO_MESSAGE` uses the text plus
        /// `nRewardPrice`.
        /// </summary>
        public NOTICE_TYPE Type;
        public string strText;
        public int nRewardType;
        /// <summary>
        /// Besides being the reward amount for `REWARD_BOX`, this is passed as the second argument
        /// of `SidoMessage` for `SIDO_MESSAGE` entries.
        /// </summary>
        public int nRewardPrice;
        public bool bNetworkSend;
    };

    /// <summary>
    /// Must contain at least `UI_Count` entries in `eUI` order. `Initalize` and `IsShowUI` index it
    /// without a bounds check.
    /// </summary>
    public List<UIBase> _uiList;
    /// <summary>
    /// Screen shown right after the top menu when the lobby starts; `Initalize` also leaves it
    /// visible if it was already active.
    /// </summary>
    public eUI _eStartingUI;
    public GameObject _ScreenFade;
    public GameObject _NoticeBox;
    public UIOptionPopup _OptionPopup;

    /// <summary>
    /// Created in `Awake`, so `AddPopup` works before the lobby has loaded; entries wait here until
    /// their screen becomes current.
    /// </summary>
    public List<sPopupItem> _PopupList;

    /// <summary>
    /// Last screen shown other than `UI_TopMenu`. Tutorial steps and queued popups are matched
    /// against this value, not against what is actually visible.
    /// </summary>
    private eUI _eCurrentUI;
    private eUI _eSaveUI;

    /// <summary>
    /// Set once at the end of `Initalize`; until then, `Update` runs only the ticket countdown.
    /// </summary>
    private bool _bDataLoad = false;
    /// <summary>
    /// Assigned in `Initalize`. Every popup method and the Escape handler call through it, so they
    /// depend on `StartLobbyUI` having run.
    /// </summary>
    private UINoticeBox _PopupManager;

    //튜토리얼 장애물 화살표
    private GameObject _TutoObject;

    /// <summary>
    /// When true, Escape is ignored completely, before any popup or screen is checked.
    /// </summary>
    public bool _BackButtonHold;

    public GameObject _LevelupEffect;
    private float _TICKETTIME = 300f;
    
    public float _UnityADTime = -10*60;

    public UIAttendance AttendPopup;
    /// <summary>
    /// Hidden when the lobby starts and shown again only by `ShowPackagePopup`.
    /// </summary>
    public UIPackagePopup PackagePopup;
#region 생명주기
    /// <summary>
    /// Makes sure an `AndroidCashManager` sits on this GameObject, adding one only if none is
    /// attached.
    /// </summary>
    private void Awake()
    {
        _PopupList = new List<sPopupItem>();

        if (this.GetComponent<AndroidCashManager>() == null)
            this.gameObject.AddComponent<AndroidCashManager>();

        
        
    }

    void Start()
    {
    }

    /// <summary>
    /// Lobby start-up, run as a coroutine so that `_bDataLoad` becomes true one frame after the
    /// screens are set up.
    /// </summary>
    IEnumerator Initalize()
    {
        int i = 0;
        int max = (int)eUI.UI_Count;

        while (i < max)
        {
            eUI uiType = (eUI)i;
            // Clears each screen's initialised flag so it sets itself up again the next time it is
            // used.
            _uiList[i]._bInitialized = false;

            // Only active screens are hidden, and the starting screen is skipped so it is not
            // hidden and shown again.
            if (uiType != _eStartingUI && this._uiList[i].gameObject.activeInHierarchy)
            {
                _uiList[i].Hide();
            }
            i++;
        }

        // Both lobby popups start closed, whatever state the scene saved them in.
        this.AttendPopup.gameObject.SetActive(false);
        this.PackagePopup.gameObject.SetActive(false);
        
        // The order matters: `SetCurrentUI` ignores the top menu, so `_eCurrentUI` ends up as
        // `_eStartingUI`. If the starting screen is itself `UI_TopMenu`, `_eCurrentUI` keeps its
        // default value, which is also `UI_TopMenu` (0).
        ShowUI(eUI.UI_TopMenu);
        ShowUI(_eStartingUI);
        _PopupManager = _NoticeBox.GetComponent<UINoticeBox>();

        //신규 피규어 데이터 체크
        GameDefine.NewFigureCheck();

        // Waits one frame before enabling `Update`'s tutorial, popup and Escape handling.
        yield return null;
        
        _bDataLoad = true;

        // The achievement call is made only on Android, and only when its manager exists.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (GPGSManager.Instance != null)
            {
                GPGSManager.Instance.SendAchievement();
            }
        }
    }

    //로딩 끝나고 로비 세팅
    public void StartLobbyUI() { 
        StartCoroutine(Initalize());

    }

    /// <summary>
    /// The ticket countdown runs even before loading finishes. After that, `TutoCheck` returning
    /// true ends the frame, so the popup queue and Escape are skipped on any frame a tutorial step
    /// appears.
    /// </summary>
    void Update()
    {
        // `_bTicketCount` is switched on by `GetTicketCont` or `SetTicketCont`. While
        // `SeverTicketTime` holds its default value, nothing accumulates.
        if (_bTicketCount)
        {
            if (GameDefine.SeverTicketTime != default(DateTime))
            {
                _TicketSec += Time.deltaTime;
                //1초마다 확인
                if (_TicketSec > 1.0f)
                {
                    _TicketSec = 0;
                    TimeSpan ct = GetTicketTime();
                    // `GetTicketTime` clamps at zero, so expiry is detected at the first check
                    // after the deadline. The countdown and the stored time are both cleared
                    // before the charge request, so it is sent once per deadline.
                    if (ct <= TimeSpan.Zero)
                    {
                        _bTicketCount = false;
                        GameDefine.SeverTicketTime = default(DateTime);
                        NetworkManager.Instance.SendChargeTicket();
                    }
                }
            }
        }

        //아래는 로딩 끝난 다음 부터 시작한다.
        if (!_bDataLoad)
            return;

        //튜토리얼 체크가 완료가 안되었으면 점핑
        if (TutoCheck())
            return;

        //팝업 체크
        if (_PopupList != null && _PopupList.Count > 0 && _PopupManager.IsShowPopup() == false)
        {
            //켜진 UI 를 확인하여 팝업체크
            for (int i = 0; i < _PopupList.Count; i++)
            {
                // The scan stops at the first entry queued for the current screen. For example, a
                // `REWARD_BOX` queued for `UI_WaitingRoom` stays in the list through other screens
                // and appears once the waiting room becomes current.
                if (_eCurrentUI == _PopupList[i].StartUI)
                {
                    sPopupItem temp = _PopupList[i];
                    if (temp.Type == NOTICE_TYPE.OK_CANCEL)
                    {
                        _NoticeBox.SetActive(true);
                        ShowMessagePopup(temp.strText);
                        // Removing inside the loop is fine because of the `return` that follows;
                        // at most one queued popup is shown per frame, and the next waits until
                        // this one is closed.
                        _PopupList.RemoveAt(i);
                        return;
                    }
                    else if (temp.Type == NOTICE_TYPE.REWARD_BOX)
                    {
                        _NoticeBox.SetActive(true);
                        _PopupManager.RewardPopup(temp.nRewardType, temp.nRewardPrice, temp.strText, temp.bNetworkSend);
                        _PopupList.RemoveAt(i);
                        return;
                    }
                    else if (temp.Type == NOTICE_TYPE.SIDO_MESSAGE)
                    {
                        _NoticeBox.SetActive(true);
                        _PopupManager.SidoMessage(temp.strText, temp.nRewardPrice);
                        _PopupList.RemoveAt(i);
                        return;
                    }
                }
            }
        }
        

        // Back key routing: an open popup is closed first; otherwise the first matching screen in
        // the chain below handles the key. Every branch returns, so one press causes at most one
        // action.
        if (Input.GetKeyDown(KeyCode.Escape))
        {           

            //유니티 팝업 가끔 클릭이 느려서 옵션팝업을 닫을수있음. 이를 방지하기위해
            if (_BackButtonHold)
                return;

            // While a tutorial guide object exists, Escape does nothing, so the guide cannot be
            // skipped with the back key.
            if (_TutoObject != null)
                return;

            if (_PopupManager.IsShowPopup())
            {
                _PopupManager.OnClose();
            }
            else {
                if (IsShowUI(eUI.UI_Roulette))
                {
                    // On the roulette screen, Escape only confirms the result panel when it is
                    // visible; otherwise the key is swallowed.
                    if (((UIRoulette)_uiList[(int)eUI.UI_Roulette]).GetComponent<UIRoulette>().RouletteResult.activeInHierarchy) {
                        ((UIRoulette)_uiList[(int)eUI.UI_Roulette]).OnClickResultOk();
                    }
                    // This return also means the roulette screen is never closed by Escape.
                    return;
                }
                else if (IsShowUI(eUI.UI_FigureShelf))
                {
                    ((UITopMenu)_uiList[(int)eUI.UI_TopMenu]).OnTriggerBackHome();
                    return;
                }
                else if (IsShowUI(eUI.UI_Rank)) {
                    ((UIRank)_uiList[(int)eUI.UI_Rank]).Hide();
                    return;
                }
                else if (GameDefine.bBoss) {
                    if (IsShowUI(eUI.UI_GameResult))
                        ((UIGameResult)_uiList[(int)eUI.UI_GameResult]).OnBtnConfrim();
                    // In boss mode, this branch returns even when no result screen is showing, so
                    // none of the checks below it run while `bBoss` is set.
                    return;
                }
                else if (IsShowUI(eUI.UI_GameResult))
                {
                    ((UIGameResult)_uiList[(int)eUI.UI_GameResult]).OnBtnConfrim();

                    return;
                }
                else if (IsShowUI(eUI.UI_GameLoading))
                {
                    // Escape is swallowed during game loading.
                    return;
                }
                else if (IsShowUI(eUI.UI_NonStopResult))
                {
                    ((UINonStopResult)_uiList[(int)eUI.UI_NonStopResult]).OnClickOK();
                    return;
                }
                else if (IsShowUI(eUI.UI_Game))
                {
                    ((UIGame)_uiList[(int)eUI.UI_Game]).OnBtnPause();
                    // During play, Escape pauses; on the pause screen it resumes, so pressing it
                    // twice toggles back.
                    return;
                }
                else if (IsShowUI(eUI.UI_GamePause))
                {
                    ((UIGamePause)_uiList[(int)eUI.UI_GamePause]).OnBtnContinue();
                    return;
                }
                else if (IsShowUI(eUI.UI_PetShelf))
                {
                    //펫상점
                    if (((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).petShop.activeInHierarchy)
                    {
                        ((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).OnPetShotClose();
                    }
                    //펫선택
                    else if (((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).petChooseBG.activeInHierarchy)
                    {
                    }
                    //펫뽑기
                    else if (((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).GachaPopup.activeInHierarchy)
                    {
                        ((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).ClosePopup();
                    }
                    //펫도감팝업
                    else if (((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).Ko_PetBook.activeInHierarchy)
                    {
                        ((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).OnCollectionClose();
                    }
                    else if (((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).En_PetBook.activeInHierarchy)
                    {
                        ((UIPetShelf)_uiList[(int)eUI.UI_PetShelf]).OnCollectionClose();
                    }

                    else
                    {
                        ((UITopMenu)_uiList[(int)eUI.UI_TopMenu]).OnTriggerBackHome();
                    }
                    // Pet shelf panels are checked innermost first: pet shop, pet choice (which
                    // ignores the key), gacha popup, either pet book, and only then a return home.
                    return;
                }
                else if (IsShowUI(eUI.UI_Shop)) {
                    ((UIShop)_uiList[(int)eUI.UI_Shop]).Hide();
                    return;
                }
                else if (IsShowUI(eUI.UI_FigureDescription))
                {
                    ((UIFigureDescription)_uiList[(int)eUI.UI_FigureDescription]).OnBtnBack();
                    return;
                }
                else if (IsShowUI(eUI.UI_WorldMap))
                {
                    // A stage popup on the world map is closed through the `UIStartPanel` among
                    // this object's children before Escape can leave the map.
                    if (((UIWorldMap)_uiList[(int)eUI.UI_WorldMap])._StagePopup.activeInHierarchy)
                    {
                        GetComponentInChildren<UIStartPanel>().HideAndShowPanel();
                    }
                    else
                    {
                        ((UITopMenu)_uiList[(int)eUI.UI_TopMenu]).OnTriggerBackHome();
                    }
                    return;
                }
                else if (((UITopMenu)_uiList[(int)eUI.UI_TopMenu]).OptionPopup.activeInHierarchy)
                {
                    // The option popup is reached only when none of the screens above is showing.
                    // Inside it, the country list closes first, then the credits, then the popup
                    // itself.
                    if (_OptionPopup.countryPopup != null && _OptionPopup.countryPopup.activeInHierarchy)
                    {
                        _OptionPopup.GetComponentInChildren<UICountry>().CloseCountry();
                    }
                    else if (_OptionPopup._Creadit.activeInHierarchy)
                    {
                        _OptionPopup.CloseCreadit();
                    }
                    else
                    {
                        ((UITopMenu)_uiList[(int)eUI.UI_TopMenu]).OptionPopup.SetActive(false);
                    }
                    return;
                }
                //퀘스트 창
                else if (((UITopMenu)_uiList[(int)eUI.UI_TopMenu])._QuestPopup.activeInHierarchy)
                {
                    ((UITopMenu)_uiList[(int)eUI.UI_TopMenu])._QuestPopup.SetActive(false);
                    return;
                }
                else if (((UITopMenu)_uiList[(int)eUI.UI_TopMenu])._NonStopPopup.activeInHierarchy)
                {
                    // The non-stop popup is closed through the `NonStopStart` among this object's
                    // children, not by deactivating it directly.
                    GetComponentInChildren<NonStopStart>().OnClose();
                    return;
                }
                else if (IsShowUI(eUI.UI_WaitingRoom))
                {
                    ((UIWaitingRoom)_uiList[(int)eUI.UI_WaitingRoom]).OpenExitPopup();
                    // Last fallback: in the waiting room, Escape opens the exit popup. If nothing
                    // in the chain matches, the key does nothing.
                    return;
                }
            }
        }
       
    }
#endregion 생명주기

    /// <summary>
    /// Shows or hides the fade overlay at once, without the tween that `ScreenFade` uses.
    /// </summary>
    public void SetFedeScreen(bool bSet)
    {
        _ScreenFade.SetActive(bSet);
    }

#region UI 표시 및 숨김
    /// <summary>
    /// Out-of-range values are ignored, and a screen counts as current only if it was actually
    /// shown.
    /// </summary>
    public void ShowUI(eUI ui)
    {
        if ((int)ui < _uiList.Count)
        {
            _uiList[(int)ui].Show();
            SetCurrentUI(ui);
        }
    }

    /// <summary>
    /// Hiding a screen leaves `_eCurrentUI` unchanged, so queued popups and tutorial steps still
    /// treat it as current.
    /// </summary>
    public void HideUI(eUI ui)
    {
        if ((int)ui < _uiList.Count)
            _uiList[(int)ui].Hide();
    }

    /// <summary>
    /// The top menu is excluded because it stays up beside other screens; `_eCurrentUI` tracks the
    /// screen underneath it.
    /// </summary>
    public void SetCurrentUI(eUI ui)
    {
        if (ui != eUI.UI_TopMenu)
            _eCurrentUI = ui;
    }

    /// <summary>
    /// Uses `activeInHierarchy`, so a screen whose parent is inactive counts as hidden. Unlike
    /// `ShowUI`, there is no bounds check.
    /// </summary>
    public bool IsShowUI(eUI ui) {
        return this._uiList[(int)ui].gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Linear scan that returns the first list entry of type `T` or a subclass of it, skipping null
    /// entries. It returns null when none matches.
    /// </summary>
    public T GetUIComponent<T>() where T : UIBase
    {
        for(int i =0; i<_uiList.Count; i++)
        {
            UIBase temp = _uiList[i];
            if (temp != null && temp is T)
                return temp as T;
        }
        return null as T;
    }

#endregion UI 표시 및 숨김

#region 팝업메시지
    /// <summary>
    /// Every popup method below activates the notice box before calling `UINoticeBox`, so its
    /// content is set on an active object.
    /// </summary>
    public void ShowMessagePopup(string strNotice) {
        _NoticeBox.SetActive(true);
        _PopupManager.SetText(strNotice);
    }

    /// <summary>
    /// `strID` is a localised-text id, not the text itself.
    /// </summary>
    public void ShowNoticePopup(int strID)
    {
        _NoticeBox.SetActive(true);
        _PopupManager.ShowMessageBox(strID);
    }
    public void ShowNoCashPopup()
    {
        _NoticeBox.SetActive(true);
        _PopupManager.NoCashBox();
    }

    //서버 재시작 관련 팝업
    public void RestartMessagePopup(int strID)
    {
        _NoticeBox.SetActive(true);
        _PopupManager.RestartMessageBox(strID);
    }
    public void RestartPopup()
    {
        _NoticeBox.SetActive(true);
        _PopupManager.RestartNoCashBox();
    }
    
    //타임박스 팝업
    public void TimeNoticePopup(string strtext, float fTime)
    {
        _NoticeBox.SetActive(true);
        _PopupManager.TimeBox(strtext, fTime);
    }

    public void ShowTimeBox()
    {
        _NoticeBox.SetActive(true);
        _PopupManager.ShowEventZoneBox() ;
    }

    //광고보고 보상받기 팝업
    public void ADViewBox()
    {
        _NoticeBox.SetActive(true);
        _PopupManager.ShowADBox();
    }

    //캐시 보유 중 (출석부 스킵, 최초 구매 관련하여 사용)
    public void CashBuyBox(string strID, int isCash)
    {
        _NoticeBox.SetActive(true);
        _PopupManager.ShowCashBox(strID, isCash);
    }


    /// <summary>
    /// Returns null until `Initalize` has run.
    /// </summary>
    public UINoticeBox GetNoticeBox()
    {
        return _PopupManager;
    }

    /// <summary>
    /// Queues without checking for duplicates. The entry is shown by `Update` once its `StartUI` is
    /// current and no other popup is open.
    /// </summary>
    public void AddPopup(sPopupItem pPopup)
    {
        _PopupList.Add(pPopup);
    }
    #endregion 팝업메시지

    #region 화면 페이드 인 / 아웃

    /// <summary>
    /// Starts the coroutine by name, so it can also be stopped by that name.
    /// </summary>
    public void ScreenFade(float fTime)
    {
        StartCoroutine("FadeOut", fTime);
    }

    /// <summary>
    /// Time left until `SeverTicketTime`, measured against local `DateTime.Now`. A deadline 90
    /// seconds ahead returns 1:30; one already passed returns `TimeSpan.Zero` instead of a negative
    /// span.
    /// </summary>
    public TimeSpan GetTicketTime()
    {
        TimeSpan ct = GameDefine.SeverTicketTime.Subtract(DateTime.Now);
        if (ct <= TimeSpan.Zero)
            return TimeSpan.Zero;
        else
            return ct;
    }

    /// <summary>
    /// Static, so every `UIManager` instance shares one countdown flag.
    /// </summary>
    static bool _bTicketCount = false;
    /// <summary>
    /// Starts the countdown automatically whenever a ticket deadline is set. It never switches the
    /// countdown off.
    /// </summary>
    public bool GetTicketCont() {
        if (GameDefine.SeverTicketTime != default(DateTime) && _bTicketCount == false)
        {
            _bTicketCount = true;
        }
        return _bTicketCount;
    }

    /// <summary>
    /// Deadline 10 minutes from now in local time; `Update` sends the charge request once it
    /// passes, if the countdown is on.
    /// </summary>
    public void SetTicketStartTime()
    {
        GameDefine.SeverTicketTime = DateTime.Now.AddMinutes(10);
    }

    /// <summary>
    /// Seconds since the last deadline check in `Update`.
    /// </summary>
    float _TicketSec = 0;
    /// <summary>
    /// Overrides the countdown flag directly, bypassing the deadline check in `GetTicketCont`.
    /// </summary>
    public void SetTicketCont(bool bCheck) {
        _bTicketCount = bCheck;
    }

    /// <summary>
    /// Fades the overlay to alpha 0 over `fTime` seconds, then hides it.
    /// </summary>
    IEnumerator FadeOut(float fTime)
    {
        _ScreenFade.SetActive(true);
        TweenAlpha.Begin(_ScreenFade, fTime, 0);
        yield return new WaitForSeconds(fTime);
        // Rewinding the tween before deactivating means the next fade starts from the overlay's
        // starting alpha, not from 0.
        _ScreenFade.GetComponent<TweenAlpha>().ResetToBeginning();
        _ScreenFade.SetActive(false);
    }

    #endregion 화면 페이드 인 / 아웃
    
    /// <summary>
    /// One second after starting, spawns the level-up effect under this object, plays the level-up
    /// sound, and destroys the effect three seconds later.
    /// </summary>
    IEnumerator LevelupEffect()
    {
        yield return new WaitForSeconds(1);
        //레벨업 효과
        GameObject objEffect = Instantiate(_LevelupEffect) as GameObject;
        objEffect.transform.parent = this.transform;
        objEffect.transform.localPosition = Vector3.zero;
        objEffect.transform.localScale = Vector3.one;
        SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.EffectSound_result_LevelUp);

        yield return new WaitForSeconds(3);
        DestroyObject(objEffect);

        yield break;
    }

#region 튜토리얼 관련
    /// <summary>
    /// Shows at most one tutorial step per call, chosen by `GameDefine.nTutorial` and the current
    /// screen, and returns true if it showed one. While a popup or guide object is up, it returns
    /// false immediately so that no step stacks on another.
    /// </summary>
    bool TutoCheck()
    {
        //팝업이 먼저 표시되지 않게
        if (_PopupManager.IsShowPopup() || _TutoObject != null)
            return false;

        // Message steps show localised text, then advance `nTutorial` by one and store it under
        // "Tutorial" so progress survives a restart. Guide steps spawn a prefab and leave
        // `nTutorial` unchanged.
        switch (GameDefine.nTutorial)
        {
            // For example, with `nTutorial` at 0 and the waiting room current, this shows text 33
            // and sets the step to 1; the next free frame on that screen then shows step 1.
            case 0:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);
                    string msg = GameDefine.GetLocalText(33);
                    _PopupManager.SidoMessage(msg, 0);
                    GameDefine.nTutorial = 1;
                    ObscuredPrefs.SetInt("Tutorial", 1);
                    return true;
                }
                break;
            case 1:
                if (_eCurrentUI == eUI.UI_WaitingRoom)
                {
                    _NoticeBox.SetActive(true);
                    string msg = GameDefine.GetLocalText(2001);
                    _PopupManager.SidoMessage(msg, 0);
                    GameDefine.nTutorial = 2;
                    ObscuredPrefs.SetInt("Tutorial", 2);
                    return true;
                }
                break;
            case 2:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2002);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 3;
                        ObscuredPrefs.SetInt("Tutorial", 3);
                        return true;
                    }
                }
                break;
            case 3:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2003);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 4;
                        ObscuredPrefs.SetInt("Tutorial", 4);
                        return true;
                    }
                }
                break;
            case 4:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        // Guide step: the prefab is parented to this object with position and
                        // scale reset. While `_TutoObject` stays non-null, `TutoCheck` returns
                        // early, so this step is not spawned again.
                        GameObject arrowPref = Resources.Load("Prefabs/UI/Guard1") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        // Points the guide's message component at the waiting-room screen.
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_WaitingRoom].transform;
                       
                        return true;
                    }
                }
                break;
            case 5:
                {
                    if (_eCurrentUI == eUI.UI_FigureShelf)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2004);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 6;                        
                        ObscuredPrefs.SetInt("Tutorial", 6);
                        return true;
                    }
                }
                break;
            case 6:
                {
                    if (_eCurrentUI == eUI.UI_FigureShelf)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2027);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 7;
                        ObscuredPrefs.SetInt("Tutorial", 7);
                        return true;
                    }
                }
                break;
            case 7:
                {
                    if (_eCurrentUI == eUI.UI_FigureShelf)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2028); ;
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 8;
                        ObscuredPrefs.SetInt("Tutorial", 8);
                        return true;
                    }
                }
                break;
            case 8:
                {
                    if (_eCurrentUI == eUI.UI_FigureShelf)
                    {
                        GameObject arrowPref = null;
                        // The guide prefab is picked by language, with a Korean variant and an
                        // English variant.
                        if (GameDefine.bIsKorean) {
                            arrowPref = Resources.Load("Prefabs/UI/Guard2") as GameObject;
                        }
                        else
                        {
                            arrowPref = Resources.Load("Prefabs/UI/Guard2_EN") as GameObject;
                        }
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_FigureShelf].transform;
                        return true;
                    }
                }
                break;
            case 9:
                {
                    if (_eCurrentUI == eUI.UI_FigureDescription)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2029);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 10;
                        ObscuredPrefs.SetInt("Tutorial", 10);
                        return true;
                    }
                }
                break;
            case 10:
                {
                    if (_eCurrentUI == eUI.UI_FigureDescription)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2030);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 11;
                        ObscuredPrefs.SetInt("Tutorial", 11);                      
                        return true;
                    }
                }
                break;
            case 11:
                {
                    if (_eCurrentUI == eUI.UI_FigureDescription)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/Guard3") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        // Unlike the other guides, this one is placed 500 units back on the local
                        // z-axis.
                        _TutoObject.transform.localPosition = new Vector3(0,0,-500f);
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_FigureDescription].transform;
                        return true;
                    }
                }
                break;
            case 12:
                {
                    if (_eCurrentUI == eUI.UI_FigureDescription)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2031);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 13;
                        ObscuredPrefs.SetInt("Tutorial", 13);
                        return true;
                    }
                }
                break;
            case 13:
                {
                    if (_eCurrentUI == eUI.UI_FigureDescription)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2032);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 14;
                        ObscuredPrefs.SetInt("Tutorial", 14);
                        return true;
                    }
                }
                break;
            case 14:
                {                    
                    if (_eCurrentUI == eUI.UI_FigureDescription)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/Guard4") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_FigureDescription].transform;

                        return true;
                    }
                }
                break;
            case 15:
                {
                    if (_eCurrentUI == eUI.UI_FigureShelf)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/PetGuard3") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        // This step fires on the figure shelf, but its guide targets the top menu.
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_TopMenu].transform;
                       
                        return true;
                    }
                }
                break;
            case 16:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2033);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 17;
                        ObscuredPrefs.SetInt("Tutorial", 17);
                        return true;
                    }
                }
                break;
            case 17:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/PetGuard") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_WaitingRoom].transform;

                        return true;
                    }
                }
                break;
            case 18:
                {
                    if (_eCurrentUI == eUI.UI_PetShelf)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/PetGuard1") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_PetShelf].transform;

                        return true;
                    }
                }
                break;
            case 19:
                {
                    if (_eCurrentUI == eUI.UI_PetShelf)
                    {
                        GameObject arrowPref = null;
                        if (GameDefine.bIsKorean)
                        {
                            arrowPref = Resources.Load("Prefabs/UI/PetGuard2") as GameObject;
                        }
                        else
                        {
                            arrowPref = Resources.Load("Prefabs/UI/PetGuard2_EN") as GameObject;
                        }
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_PetShelf].transform;
                        return true;
                    }
                }
                break;
            case 21:
                {
                    if (_eCurrentUI == eUI.UI_PetShelf)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2034);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 22;
                        ObscuredPrefs.SetInt("Tutorial", 22);
                        return true;
                    }
                }
                break;
            case 22:
                {
                    if (_eCurrentUI == eUI.UI_PetShelf)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/PetGuard3") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_TopMenu].transform;
                        return true;
                    }
                }
                break;
            case 23:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2035);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 24;
                        ObscuredPrefs.SetInt("Tutorial", 24);
                        return true;
                    }
                }
                break;
            case 24:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2036);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 25;
                        ObscuredPrefs.SetInt("Tutorial", 25);
                        return true;
                    }
                }
                break;
            case 25:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/Guard5") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_TopMenu].transform;
                        return true;
                    }
                }
                break;
            case 26:
                {
                    // Fires only when the option popup is open over the waiting room, and the
                    // guide targets that popup.
                    if (_eCurrentUI == eUI.UI_WaitingRoom && GetUIComponent<UITopMenu>().OptionPopup.activeInHierarchy)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/Guard6") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = GetUIComponent<UITopMenu>().OptionPopup.transform;
                        return true;
                    }
                }
                break;
            case 28:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2037);
                        // The only message step that passes 10 instead of 0 as the second
                        // argument.
                        _PopupManager.SidoMessage(msg, 10);
                        GameDefine.nTutorial = 29;
                        ObscuredPrefs.SetInt("Tutorial", 29);
                        return true;
                    }
                }
                break;
            case 29:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        _NoticeBox.SetActive(true);
                        string msg = GameDefine.GetLocalText(2038);
                        _PopupManager.SidoMessage(msg, 0);
                        GameDefine.nTutorial = 30;
                        ObscuredPrefs.SetInt("Tutorial", 30);
                        return true;
                    }
                }
                break;
            case 30:
                {
                    if (_eCurrentUI == eUI.UI_WaitingRoom)
                    {
                        GameObject arrowPref = Resources.Load("Prefabs/UI/PetGuard4") as GameObject;
                        _TutoObject = Instantiate(arrowPref) as GameObject;
                        _TutoObject.transform.parent = this.transform;
                        _TutoObject.transform.localPosition = Vector3.zero;
                        _TutoObject.transform.localScale = Vector3.one;
                        _TutoObject.GetComponentInChildren<UIPelnevanSendMessage>()._msgTarget = _uiList[(int)eUI.UI_WaitingRoom].transform;
                        return true;
                    }
                }
                break;
        }
        // Values without a case, such as 20, 27 or anything above 30, and steps whose screen is
        // not current, show nothing.
        return false;
    }
#endregion 튜토리얼 관련

    private bool _bQuitSent = false;   // the quest upload on quit was answered: the quit goes through

    private void OnApplicationQuit()
    {
        if (_bQuitSent)
            return;
        // The quit waits for the upload; AppQuit quits again once the server has answered.
        Application.CancelQuit();
        // `AppQuit` sets `_bQuitSent` only on result 0. After an error, the flag stays false, so
        // the next quit attempt uploads again.
        StartCoroutine(AppQuit(true));
    }

    /// <summary>
    /// Going into the background sends the same upload but never quits.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            StartCoroutine(AppQuit(false));
        }

    }

    /// <summary>
    /// Posts the quest data with the user and device ids. The only exit path that calls
    /// `Application.Quit` is `bQuit` being true and the server answering with result 0.
    /// </summary>
    public IEnumerator AppQuit(bool bQuit)
    {

        string QuestData = GameDefine.GetQuestString();

        Dictionary<string, string> dicSend = new Dictionary<string, string>();
        // The user id comes from the player info, or from the stored "CenterID" if that is empty.
        // If neither exists, the field is left out of the form.
        if ((string)GameDefine._playerInfo.PlayerID != string.Empty)
            dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
        else if (ObscuredPrefs.HasKey("CenterID"))
        {
            // Also copies the stored id back into the player info, so later sends find it there.
            GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
            dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
        }
        dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
        dicSend.Add("quest", QuestData);
        // The coroutine waits on this request and resumes once the response or an error arrives.
        WWW pack = NetworkManager.Instance.POST2("/lobby/select", dicSend);
        NetworkManager.Instance.HideNetLoading();
        yield return pack;

        NetworkManager.Instance.HideNetLoading();

        XmlDocument xmlDocVersion = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities while reading the
        // response.
        xmlDocVersion.XmlResolver = null;
        XmlNodeList xmlNodeList = null;
        // On a transport error, text 26 is shown. On Android, a pending quit is cancelled again
        // and the app stays open.
        if (pack.error != null)
        {
            string strmessage = GameDefine.GetLocalText(26);
            UIManager.Instance.ShowMessagePopup(strmessage);
            if (Application.platform == RuntimePlatform.Android)
            {
                if (bQuit)
                    Application.CancelQuit();
            }
            pack.Dispose();
            yield break;
        }

        xmlDocVersion.LoadXml(pack.text);

        XmlNode root = xmlDocVersion.DocumentElement;
        // The response must have a `result` child whose text parses as an int. Otherwise this line
        // throws and the coroutine ends.
        int Result = int.Parse(root.SelectSingleNode("result").InnerText);
        // Result 0 counts as success; for a pause upload (`bQuit` false), nothing more happens.
        if (Result == 0)
        {
            if (bQuit)
            {
                NetworkManager.Instance.googleAnalytics.StopSession();
                // Set before quitting so that `OnApplicationQuit` lets this second quit through
                // without another upload.
                _bQuitSent = true;
                Application.Quit();

                
            }
            pack.Dispose();
        }
        else
        {
            // The server's non-zero result code is shown in front of text 26.
            string strmessage = "Send AppQuit : " + Result.ToString() +"\n" +GameDefine.GetLocalText(26);
            UIManager.Instance.ShowMessagePopup(strmessage);

            if (Application.platform == RuntimePlatform.Android)
            {
                if (bQuit)
                    Application.CancelQuit();
            }

        }
        pack.Dispose();
    }
    

    /// <summary>
    /// Shows the package popup only when the package flag is on and an image is loaded, setting the
    /// image before activating the popup.
    /// </summary>
    public void ShowPackagePopup()
    {
        if (GameDefine.bPackageItemView) {
            if (GameDefine._PackagePopupImage != null) {
                this.PackagePopup.SetPopupImage();
                this.PackagePopup.gameObject.SetActive(true);
            }
        }
    }
}
