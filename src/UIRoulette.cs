/*
 * Runs a reward roulette whose outcome is fixed before the player stops it. Initialize fills six
 * slots from the table for the current stage level, and RouletteStart draws CurID by weighted
 * rejection sampling. OnClickStop then runs OnRouletteStop, which plays the matching animation,
 * sends the reward request, waits for _bRewardReq and shows the result panel. OnClickResultOk
 * closes the panel and either stamps today's date for the waiting room or sends the player back to
 * the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRoulette : UIBase 
{
	public GameObject RouletteResult;

	public UISprite RewardIcon;
	public UILabel RewardText;

	public GameObject ItemRoulette;
	public GameObject ItemBG;
	public GameObject StopBtn;

	private Animator _animator;		

	/// <summary>
	/// Gate for the result panel; Show clears it and OnRouletteStop waits until it turns true.
	/// </summary>
	public bool _bRewardReq = false;

	private RouletteItem[] RouletteItems = new RouletteItem[6];
	/// <summary>
	/// -1 means no outcome has been drawn yet; OnClickStop ignores taps in that state.
	/// </summary>
	private int CurID = -1;

	public override void Show ()
	{
		StopBtn.SetActive( true);
		NGUITools.SetActive( gameObject, true);
		_bRewardReq = false;

		_animator = ItemRoulette.GetComponent<Animator>();

		if( !_bInitialized)
			Initialize();
	}

	public override void Hide ()
	{
		NGUITools.SetActive( gameObject, false);
	}

	public override void Initialize ()
	{
		RouletteResult.SetActive( false);
		ItemBG.SetActive( true);

		// Stage levels without their own table, including the lobby, use the hard table.
		if( GameDefine.nCurStageLevel == StageLevel.LEVEL_NORMAL)
		{
			NomalRouletteSetting();
		}
		else if( GameDefine.nCurStageLevel == StageLevel.LEVEL_HARD)
		{
			HardRouletteSetting();
		}
		else if( GameDefine.nCurStageLevel == StageLevel.LEVEL_EXTREAM)
		{
			ExHardRouletteSetting();
		}
		else
		{
			HardRouletteSetting();
		}		

		SFXController.Instance.PlayBGM( SFXController.eSoundType.Roulette_Start);

		// The outcome is drawn here, before the stop button can be pressed.
		RouletteStart();
	}

	public void OnClickStop()
	{
		if( CurID == -1)
			return;

		StopBtn.SetActive( false);
		ItemBG.SetActive( false);
		
		// Started by name with a three-second value, which becomes OnRouletteStop's delay before
		// the result appears.
		StartCoroutine( "OnRouletteStop", 3.0f);
	}

	IEnumerator OnRouletteStop( float duration)
	{
		// Tweens the BGM pitch down to 0 over two seconds so the music winds down with the wheel;
		// pitch is set back to 1 after the result shows.
		Hashtable hash = new Hashtable();
		hash.Add("pitch", 0f);
		hash.Add("time", 2f);
		hash.Add("audiosource", SFXController.Instance._bgmAudio);
		iTween.AudioTo( SFXController.Instance.gameObject, hash);		

		// Each item type maps to its own animator trigger and reward kind string; CASH_JACKPOT
		// sends the same cash kind as CASH and differs only in its animation.
		if( RouletteItems[CurID].stItemType == RouletteItemType.COIN)
		{
			_animator.SetTrigger( "Roulette_Coin");

			NetworkManager.Instance.SendReward( "coin", RouletteItems[CurID].Count.ToString(), "roulette", null);
		}
		else if( RouletteItems[CurID].stItemType == RouletteItemType.CASH)
		{
			_animator.SetTrigger( "Roulette_Cash");

			NetworkManager.Instance.SendReward( "cash", RouletteItems[CurID].Count.ToString(), "roulette", null);
		}
		else if( RouletteItems[CurID].stItemType == RouletteItemType.PET_TICKET)
		{
			_animator.SetTrigger( "Roulette_PetFree");

			NetworkManager.Instance.SendReward( "petticket", RouletteItems[CurID].Count.ToString(), "roulette", null);
		}
		else if( RouletteItems[CurID].stItemType == RouletteItemType.EXP)
		{
			_animator.SetTrigger( "Roulette_Exp");

			NetworkManager.Instance.SendReward( "exp", RouletteItems[CurID].Count.ToString(), "roulette", null);
		}
		else if( RouletteItems[CurID].stItemType == RouletteItemType.CASH_JACKPOT)
		{
			_animator.SetTrigger( "Roulette_Jackpot");

			NetworkManager.Instance.SendReward( "cash", RouletteItems[CurID].Count.ToString(), "roulette", null);
		}
		else if(  RouletteItems[CurID].stItemType == RouletteItemType.PLAY_TICKET)
		{
			_animator.SetTrigger( "Roulette_Ticket");

			NetworkManager.Instance.SendReward( "ticket", RouletteItems[CurID].Count.ToString(), "roulette", null);
		}

		yield return new WaitForSeconds( duration);

		// After the delay, checks once per frame until _bRewardReq turns true; within this class
		// it is only ever set to false, in Show.
		while( !_bRewardReq)
			yield return null;

		RewardIcon.spriteName = RouletteItems[CurID].stItemIcon;
		RewardText.text = RouletteItems[CurID].stItemName;

		RouletteResult.SetActive( true);

		SFXController.Instance.StopBGM();
		SFXController.Instance.PlayOpencloseSound( SFXController.eSoundType.Roulette_Item);
		SFXController.Instance._bgmAudio.pitch = 1.0f;

		if( GameDefine.nCurStageLevel == StageLevel.LEVEL_LOBBY)
		{
			SFXController.Instance.PlayBGM( SFXController.eSoundType.LB_BGMLoop);
		}

		yield return null;
	}

	public void OnClickResultOk()
	{
		RouletteResult.SetActive( false);
		Hide();

		if( UIManager.Instance.IsShowUI( global::UIManager.eUI.UI_WaitingRoom))
		{
			// Stored as an eight-digit year-month-day string under RouletteTime when the result is
			// closed from the waiting room.
			string today = System.DateTime.Today.ToString( "yyyyMMdd");

			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString( "RouletteTime", today);

			UIManager.Instance.GetUIComponent<UIWaitingRoom>().EventHIde();
		}
		else
		{
			// Outside the waiting room, closing the result resets the stage level to the lobby,
			// flags the waiting room to go on to the world map and loads the lobby.
			GameDefine.nCurStageLevel = StageLevel.LEVEL_LOBBY;
			UIManager.Instance.GetUIComponent<UIWaitingRoom>()._bGoWorldMap = true;
			UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
		}
		
		SFXController.Instance.PlayOpencloseSound( SFXController.eSoundType.Roulette_Btn);
	}

	/// <summary>
	/// Rejection sampling picks a slot uniformly, then keeps it only if its Probabillty is at least
	/// a random integer from 1 to 99, else tries again by recursion. A slot survives a try with
	/// chance Probabillty/99, so final odds follow the weights: with 40, 25, 20, 12, 2, 1, slot 0
	/// wins 40 times in 100. A try succeeds with chance 100/594, about six tries on average.
	/// </summary>
	private void RouletteStart()
	{  
		float selectnum = Random.Range(1, 100);  
		int selectid = Random.Range( 0, RouletteItems.Length);  

		if( RouletteItems[selectid].Probabillty >= selectnum)     
		{        
            CurID = selectid;    
		}  
		else  
		{   
			RouletteStart();    
            return;    
		} 
	}

	/// <summary>
	/// Each table fills all six slots, and its weights sum to 100, so each reads as a percent
	/// chance; slots 4 and 5 are the rare prizes.
	/// </summary>
	private void NomalRouletteSetting()
	{
		Debug.Log( "NomalRouletteSetting()");

		RouletteItems[0].stItemName = "300 Coin";
		RouletteItems[0].stItemType = RouletteItemType.COIN;
		RouletteItems[0].Count = 300;
		RouletteItems[0].Probabillty = 40;
		RouletteItems[0].stItemIcon = "Rowlett_5";

		RouletteItems[1].stItemName = "1 Ticket";
		RouletteItems[1].stItemType = RouletteItemType.PLAY_TICKET;
		RouletteItems[1].Count = 1;
		RouletteItems[1].Probabillty = 25;
		RouletteItems[1].stItemIcon = "Rowlett_10";

		RouletteItems[2].stItemName = "500 Coin";
		RouletteItems[2].stItemType = RouletteItemType.COIN;
		RouletteItems[2].Count = 500;
		RouletteItems[2].Probabillty = 20;
		RouletteItems[2].stItemIcon = "Rowlett_5";

		RouletteItems[3].stItemName = "150 Exp";
		RouletteItems[3].stItemType = RouletteItemType.EXP;
		RouletteItems[3].Count = 150;
		RouletteItems[3].Probabillty = 12;
		RouletteItems[3].stItemIcon = "Rowlett_7";

		RouletteItems[4].stItemName = "1 Cash";
		RouletteItems[4].stItemType = RouletteItemType.CASH;
		RouletteItems[4].Count = 1;
		RouletteItems[4].Probabillty = 2;
		RouletteItems[4].stItemIcon = "Rowlett_6";

		RouletteItems[5].stItemName = "700 Coin";
		RouletteItems[5].stItemType = RouletteItemType.COIN;
		RouletteItems[5].Count = 700;
		RouletteItems[5].Probabillty = 1;
		RouletteItems[5].stItemIcon = "Rowlett_5";
	}

	/// <summary>
	/// The hard table uses the same weights but puts cash, a cash jackpot and a pet ticket in the
	/// rarer slots.
	/// </summary>
	private void HardRouletteSetting()
	{
		Debug.Log( "HardRouletteSetting()");

		RouletteItems[0].stItemName = "500 Coin";
		RouletteItems[0].stItemType = RouletteItemType.COIN;
		RouletteItems[0].Count = 500;
		RouletteItems[0].Probabillty = 40;
		RouletteItems[0].stItemIcon = "Rowlett_5";

		RouletteItems[1].stItemName = "1 Ticket";
		RouletteItems[1].stItemType = RouletteItemType.PLAY_TICKET;
		RouletteItems[1].Count = 1;
		RouletteItems[1].Probabillty = 25;
		RouletteItems[1].stItemIcon = "Rowlett_10";

		RouletteItems[2].stItemName = "1 Cash";
		RouletteItems[2].stItemType = RouletteItemType.CASH;
		RouletteItems[2].Count = 1;
		RouletteItems[2].Probabillty = 20;
		RouletteItems[2].stItemIcon = "Rowlett_6";

		RouletteItems[3].stItemName = "300 Exp";
		RouletteItems[3].stItemType = RouletteItemType.EXP;
		RouletteItems[3].Count = 300;
		RouletteItems[3].Probabillty = 12;
		RouletteItems[3].stItemIcon = "Rowlett_7";

		RouletteItems[4].stItemName = "5 Cash JackPot";
		RouletteItems[4].stItemType = RouletteItemType.CASH_JACKPOT;
		RouletteItems[4].Count = 5;
		RouletteItems[4].Probabillty = 2;
		RouletteItems[4].stItemIcon = "Rowlett_8";

		RouletteItems[5].stItemName = "Pet Ticket";
		RouletteItems[5].stItemType = RouletteItemType.PET_TICKET;
		RouletteItems[5].Count = 1;
		RouletteItems[5].Probabillty = 1;
		RouletteItems[5].stItemIcon = "Rowlett_9";
	}

	/// <summary>
	/// Same weights again; slots 0, 1, 4 and 5 keep the hard table's types, with larger coin and
	/// jackpot amounts, e.g. the jackpot goes from 5 to 10 cash.
	/// </summary>
	private void ExHardRouletteSetting()
	{
		Debug.Log( "ExHardRouletteSetting()");

		RouletteItems[0].stItemName = "700 Coin";
		RouletteItems[0].stItemType = RouletteItemType.COIN;
		RouletteItems[0].Count = 700;
		RouletteItems[0].Probabillty = 40;
		RouletteItems[0].stItemIcon = "Rowlett_5";

		RouletteItems[1].stItemName = "1 Ticket";
		RouletteItems[1].stItemType = RouletteItemType.PLAY_TICKET;
		RouletteItems[1].Count = 1;
		RouletteItems[1].Probabillty = 25;
		RouletteItems[1].stItemIcon = "Rowlett_10";

		RouletteItems[2].stItemName = "1000 Coin";
		RouletteItems[2].stItemType = RouletteItemType.COIN;
		RouletteItems[2].Count = 1000;
		RouletteItems[2].Probabillty = 20;
		RouletteItems[2].stItemIcon = "Rowlett_5";
		
		RouletteItems[3].stItemName = "2 Cash";
		RouletteItems[3].stItemType = RouletteItemType.CASH;
		RouletteItems[3].Count = 2;
		RouletteItems[3].Probabillty = 12;
		RouletteItems[3].stItemIcon = "Rowlett_6";
		
		RouletteItems[4].stItemName = "10 Cash JackPot";
		RouletteItems[4].stItemType = RouletteItemType.CASH_JACKPOT;
		RouletteItems[4].Count = 10;
		RouletteItems[4].Probabillty = 2;
		RouletteItems[4].stItemIcon = "Rowlett_8";
		
		RouletteItems[5].stItemName = "Pet Ticket";
		RouletteItems[5].stItemType = RouletteItemType.PET_TICKET;
		RouletteItems[5].Count = 1;
		RouletteItems[5].Probabillty = 1;
		RouletteItems[5].stItemIcon = "Rowlett_9";
	}
}
