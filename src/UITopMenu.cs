/*
 * Drives the top bar shown over the main screens: player picture, name, level and experience bar,
 * money, cash, play tickets with a refill countdown, and the buttons for shops, options, home,
 * quests and links. Show must run first, since it calls Initialize once, which fills the labels,
 * zeroes the cached counters and sets _bInitialized; Update does nothing until then. After that,
 * Update polls GameDefine._playerInfo every frame and pushes any changed value to its label. Hide
 * destroys the quest list items that Show builds, so each Show starts from an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class UITopMenu : UIBase 
{
	private int _nTicket;
	private int _nMoney;
	private int _nCash;
	private int _nPlayTicket;

	public UITexture _playerPicture;
	public UILabel	_playerNameLabel;
	public UILabel	_playerLevelLabel;
	public UILabel	_ticketLabel;
	public UILabel	_moneyLabel;
	public UILabel	_cashLabel;
	public UISlider	_ExpSlider;
	public UILabel	_ExpLabel;

	public GameObject	_BtnOption;
	public GameObject	_BtnHome;
	public GameObject	OptionPopup;

	public GameObject	_NonStopBtn;
	public GameObject	_NonStopPopup;
	public GameObject	_NonStopBG;
	public GameObject	_CummunityBtn;
	public string		_Community_URL;

	public GameObject	_MoreGameObj;
	public string		_MoreGameURL;
	public UISprite		_Achicon;

	public GameObject	_QuestPopup;
	public GameObject	_QuestItem;
	public GameObject	_QuestAddChildObject;

	public WaitingRoomReactionController _reaction;
	public UILabel	_MaxTicket;
	public UILabel	_UserTicket;
	private UIScrollView _QuestScrollView;
	private UIGrid _QuestGrid;

	private float	_TicketSec = 0f;
	/// <summary>
	/// Caches the quest grid and its parent scroll view for OnBtnQuest and CreatQuestItem. On iOS
	/// and the macOS editor it hides the more-games button and swaps the achievement icon sprite.
	/// </summary>
	void Awake()
	{
		_QuestGrid = _QuestAddChildObject.GetComponent<UIGrid> ();
		_QuestScrollView = _QuestAddChildObject.transform.parent.gameObject.GetComponent<UIScrollView> ();

		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXEditor) {
			_MoreGameObj.SetActive(false);
			_Achicon.spriteName="gamecenter_achievements";
		}
	}

	void Update()
	{
		if (_bInitialized)
		{
			// Each counter is compared with its cached copy, so a label is only refreshed when the
			// value changes. Initialize zeroes the caches, so the first frame after it refreshes
			// any value that is not zero.
			if ((int)GameDefine._playerInfo.PlayerGameMoney != _nMoney)
			{
				SetMoney((int)GameDefine._playerInfo.PlayerGameMoney);
			}

			if ((int)GameDefine._playerInfo.PlayerGameCash != _nCash)
			{
				SetCash((int)GameDefine._playerInfo.PlayerGameCash);
			}

			if ((int)GameDefine._playerInfo.PlayerTicket != _nPlayTicket)
			{
				SetPlayTicket((int) GameDefine._playerInfo.PlayerTicket);
			}

			if(UIManager.Instance.GetTicketCont())
			{
				_TicketSec+=Time.deltaTime;
				// The countdown text is refreshed about once per second rather than every frame.
				// Only minutes and seconds are shown, so 4 minutes 7 seconds reads "4:07".
				if(_TicketSec > 1f)
				{
					_TicketSec = 0f;
					TimeSpan TicketTime = UIManager.Instance.GetTicketTime();
					_ticketLabel.text = string.Format("{0:0}:{1:00}", TicketTime.Minutes, TicketTime.Seconds);
					if(TicketTime<= System.TimeSpan.Zero)
					{
						_ticketLabel.text = string.Empty;
					}
				}
			}
		}
	}

	public override void Show ()
	{
		GameDefine.QuestCheck ();
		NGUITools.SetActive(this.gameObject, true);
		_NonStopPopup.SetActive (false);
		if (!_bInitialized)
		{
			Initialize();
		}
		CreatQuestItem ();
	}

	public override void Hide ()
	{
		// Destroy only takes effect at the end of the frame. DetachChildren removes the items from
		// the parent at once, so a later Show or Reposition does not see them.
		for(int i=0; i<_QuestAddChildObject.transform.childCount; i++)
		{
			GameObject.DestroyObject(_QuestAddChildObject.transform.GetChild(i).gameObject);
		}
		_QuestAddChildObject.transform.DetachChildren ();

		NGUITools.SetActive(this.gameObject, false);
	}

	public override void Initialize ()
	{
		// SetPlayerLevel must come before SetPlayerExp, because SetPlayerExp reads the level back
		// from the level label.
		SetPlayerSnapShot(GameDefine._playerInfo.PlayerSnapShot);
		SetPlayerName(GameDefine._playerInfo.PlayerName);
		SetPlayerLevel(GameDefine._playerInfo.PlayerLevel);
		SetPlayerExp(GameDefine._playerInfo.PlayerExp);
		_reaction = GameObject.Find ("WaitingRoomReaction").GetComponent<WaitingRoomReactionController> ();

		_nTicket = 0;
		_nMoney = 0;
		_nCash = 0;
		_nPlayTicket = 0;
		_MaxTicket.text = "/" + GameDefine.MaxTicket.ToString ();
		SetPlayTicket((int) GameDefine._playerInfo.PlayerTicket);

		BackHomeBtnChange ();
		
		OptionPopup.SetActive (false);

		_bInitialized = true;
	}

	public void SetPlayerSnapShot(Texture snapShot)
	{
		if (_playerPicture != null)
		{
			_playerPicture.mainTexture = snapShot;
		}
	}

	public void SetPlayerName(string szName)
	{
		if (_playerNameLabel != null)
		{
			_playerNameLabel.text = szName;
		}
	}

	public void SetPlayerLevel(int nLevel)
	{
		if (_playerLevelLabel != null)
		{
			_playerLevelLabel.text = string.Format("{0}", nLevel);
			
		}
	}

	public void SetPlayerExp(int nCurExp)
	{
		if (_ExpSlider != null)
		{
			// Throws if the level label does not hold a plain number from 0 to 255.
			byte	curLv = byte.Parse(_playerLevelLabel.text);
			// Clamps to the table count, the top level.
			if(curLv >= GameDefine.dicUserLevelInfo.Count)
			{
				curLv =(byte) GameDefine.dicUserLevelInfo.Count;
			}
			// Exp needed to go from curLv to the next level. Example: thresholds 100 and 250 with
			// 175 exp give 75/150 = 0.5, shown as 50%. The top level has no next level: its bar is
			// full once its threshold is reached, and below it the level steps down.
			int	ExpInterver = GameDefine.dicUserLevelInfo[(byte)Mathf.Min(curLv+1, GameDefine.dicUserLevelInfo.Count)].nExp
				- GameDefine.dicUserLevelInfo[curLv].nExp;


			int	remainExp = (int)GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[curLv].nExp;
			float	fValue = ExpInterver > 0 ? (float)remainExp / (float)ExpInterver : (remainExp < 0 ? -1f : 1f);
			// At 100% or more the level goes up one and the method calls itself again. Below 0% it
			// goes down one. This repeats until the fraction is in range or the top level is
			// reached. The final level is written back to the player info and saved under
			// "PlayerLv".
			if(fValue >=1f)
			{
				if( curLv < GameDefine.dicUserLevelInfo.Count)
				{
					curLv++;
					_playerLevelLabel.text = curLv.ToString();
					SetPlayerExp(nCurExp);
					return;
				}
				
				fValue = 1f;
			}
			else if (fValue < 0f)
			{
				curLv--;
				_playerLevelLabel.text = curLv.ToString();
				SetPlayerExp(nCurExp);
				return;
			}

			_ExpLabel.text = string.Format("{0:n0}%", fValue * 100f);
			_ExpSlider.value = fValue;

			GameDefine._playerInfo.PlayerLevel = curLv;
			ObscuredPrefs.SetInt("PlayerLv", (int) GameDefine._playerInfo.PlayerLevel);
		}
	}
	
	public void SetMoney(int nAmount)
	{
		_nMoney = nAmount;

		if (_moneyLabel != null)
		{
			// TweenCount animates the label toward the new total. MoneyTweenFinish then adds
			// thousands separators to the number it leaves.
			_moneyLabel.GetComponent<TweenCount>().AddCount(_nMoney);
		}
	}

	public void MoneyTweenFinish()
	{
		// Reads the plain number the tween wrote, so 1234567 becomes "1,234,567".
		_moneyLabel.text =  string.Format("{0:n0}",int.Parse(_moneyLabel.text));
	}

	public void SetCash(int nAmount)
	{
		_nCash = nAmount;
		if (_cashLabel != null)
		{
			_cashLabel.GetComponent<TweenCount>().AddCount(_nCash);
		}
	}
	
	public void SetPlayTicket(int nAmount)
	{
		_nPlayTicket = nAmount;
		_UserTicket.text = _nPlayTicket.ToString ();
		// At or above the maximum the label shows "MAX" and any running refill countdown is
		// stopped by resetting the server ticket time and clearing the countdown flag. Below the
		// maximum the label is left to Update's countdown.
		if (_nPlayTicket >= GameDefine.MaxTicket) 
		{
			_ticketLabel.text = "MAX";

			if(UIManager.Instance.GetTicketCont())
			{
				GameDefine.SeverTicketTime = new DateTime();
				UIManager.Instance.SetTicketCont(false);
			}
		}
	}

	public void CashTweenFinish()
	{
		_cashLabel.text =  string.Format("{0:n0}",int.Parse(_cashLabel.text));
	}

	/// <summary>
	/// Each shop trigger shows the shop UI first and then passes it 0, 1 or 2 through
	/// SetOpenCashShop.
	/// </summary>
	public void OnTriggerShop()
	{
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
		UIManager.Instance.ShowUI(UIManager.eUI.UI_Shop);
		UIManager.Instance.GetUIComponent<UIShop>().SetOpenCashShop(0);
	}

	void OnTriggerCoinShop()
	{
		UIManager.Instance.ShowUI(UIManager.eUI.UI_Shop);
		UIManager.Instance.GetUIComponent<UIShop> ().SetOpenCashShop (1);
	}

	void OnTriggerTicketShop()
	{
		UIManager.Instance.ShowUI(UIManager.eUI.UI_Shop);
		UIManager.Instance.GetUIComponent<UIShop> ().SetOpenCashShop (2);
	}

	//option버튼 또는 home버튼을 보여줌.
	public void OptionBtnChange()
	{
		// Swaps the option and community buttons for the home button. BackHomeBtnChange reverses
		// this.
		_BtnOption.SetActive (false);
		_CummunityBtn.SetActive (false);
		_BtnHome.SetActive (true);
	}
	public void BackHomeBtnChange()
	{
		_BtnOption.SetActive (true);
		_CummunityBtn.SetActive (true);
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXEditor) 
		{
			_MoreGameObj.SetActive(false);
		}
		_BtnHome.SetActive (false);
	}
	public void OnTriggerBackHome()
	{
		// Closes at most one screen, checked in the order world map, figure shelf, pet shelf. Each
		// branch restores the option buttons.
		if (UIManager.Instance.IsShowUI (UIManager.eUI.UI_WorldMap)) 
		{
			UIManager.Instance.HideUI (UIManager.eUI.UI_WorldMap);
			UIManager.Instance.GetUIComponent<UIWaitingRoom> ()._bGoWorldMap = false;
			BackHomeBtnChange ();
			_reaction.StartReaction(WaitingRoomReactionController.eActionType.CloseAlbum);
		} 
		else if (UIManager.Instance.IsShowUI (UIManager.eUI.UI_FigureShelf))//관장품 진열대
		{
			// If a tutorial guard object is present, the tutorial step is set to 16 (23 for the
			// pet shelf), saved, and the guard is removed.
			GameObject guard=GameObject.FindGameObjectWithTag("PetGuard");
			if(guard != null)
			{
				GameDefine.nTutorial = 16;
				ObscuredPrefs.SetInt("Tutorial", 16);
				GameObject.DestroyObject(guard);
			
			}

			BackHomeBtnChange ();//버튼 체인지 코드
			UIManager.Instance.GetUIComponent<UIFigureShelf>().OnBack();
		}
		else if(UIManager.Instance.IsShowUI(UIManager.eUI.UI_PetShelf))//펫진열대
		{

			GameObject guard=GameObject.FindGameObjectWithTag("PetGuard");
			if(guard != null)
			{
				GameDefine.nTutorial = 23;
				ObscuredPrefs.SetInt("Tutorial", 23);
				GameObject.DestroyObject(guard);
				
			}
			BackHomeBtnChange ();//버튼 체인지 코드
			UIManager.Instance.GetUIComponent<UIPetShelf>().OnBack();
		}
	}
	public void OnBtnOption()
	{
		// The same tutorial guard check as in OnTriggerBackHome, with step 26.
		GameObject guard=GameObject.FindGameObjectWithTag("PetGuard");
		if(guard != null)
		{
			GameDefine.nTutorial = 26;
			ObscuredPrefs.SetInt("Tutorial", 26);
			GameObject.DestroyObject(guard);
			
		}
		OptionPopup.SetActive (true);
	}

	public void ShowNonStopBtn(bool bShow)
	{
		// Below level 5 the button keeps whatever state it had, while the background always
		// follows bShow.
		if ((int)GameDefine._playerInfo.PlayerLevel >= 5) {
			_NonStopBtn.SetActive (bShow);
		} 
		_NonStopBG.SetActive (bShow);
	}

	//Quest버튼 함수
	void OnBtnQuest()
	{
		_QuestPopup.SetActive (true);
		_QuestScrollView.ResetPosition ();
		_QuestGrid.Reposition ();
	}
	//Quest닫기 버튼함수
	public void	QuestClose()
	{
		UIManager.Instance.GetUIComponent<UIWaitingRoom> ().HideNewRewardMark ();
		GameDefine.SaveQuestFile ();
		GameDefine.QuestCheck ();
		_QuestPopup.SetActive (false);
	}

	//퀘스트 아이템을 생성해서 퀘스트 스크롤리스트에 쌓을 함수
	void CreatQuestItem()
	{
		// Builds one item per quest entry. Each is named with a group letter followed by the key
		// padded to three digits. A quest with bComplete 1 and key 7 becomes "a007". Alphabetic
		// sorting therefore lists bComplete 1 first, then 0, then any other value, each group
		// ordered by key.
		foreach(KeyValuePair<int, QuestData> pair in GameDefine.dicQuesetData)
		{
			GameObject questObj =  Instantiate(_QuestItem, Vector3.zero, Quaternion.identity) as GameObject;
			questObj.transform.parent = _QuestAddChildObject.transform;
			questObj.transform.localScale=Vector3.one;
			string	order=string.Empty;
			if(pair.Value.bComplete == 0)
			{
				order="b";
			}
			else if(pair.Value.bComplete == 1)
			{
				order="a";
			}
			else
			{
				order="c";
			}
			questObj.transform.name=order+pair.Key.ToString("000");
			questObj.GetComponent<QuestItem>().SetData(pair.Key);
		}
		_QuestGrid.sorting = UIGrid.Sorting.Alphabetic;
		_QuestGrid.Reposition ();
	}

	public void OnClickNonStopPopup()
	{
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
		_NonStopPopup.SetActive (true);
	}

	public void OnClickCommunityBtn()
	{
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
		Application.OpenURL (_Community_URL);
	}

	public void OnClickMoreGame()
	{
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
		Application.OpenURL (_MoreGameURL);
	}

	public void OnClickAchievement()
	{
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
		if (Application.platform == RuntimePlatform.Android && GPGSManager.Instance != null) 
		{
			GPGSManager.Instance.ShowAchievement ();
		}
	}
}
