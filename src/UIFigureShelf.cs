/*
 * Runs the figure selection screen over a cover-flow selector that it finds in the scene.
 * Initialize wires the selector's callback, builds the list of figure IDs and creates one info
 * marker per selector item; the markers are made once for all instances because m_bFigureBottom is
 * static. The current index follows the selector's Drop action and is reset to the saved selection
 * on each Show. If SaveWindow was called before going to the description panel, the previous index
 * is kept instead. Selecting a figure plays its animation, stores the choice and closes the shelf
 * after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIFigureShelf : UIBase
{
	public GameObject figureBottom;
	public GameObject figureAddChildObject;
	public GameObject figureBG;
	public WaitingRoomReactionController _reaction;
	public UIPelnevanCharacterSelector _selector;
	public UIPelnevanCorverFlowEvent _event;
	
	/// <summary>
	/// _figureList[i] is the nID of dicCharacterInfo entry i, so selector index i maps to a figure
	/// ID.
	/// </summary>
	List<int> _figureList;
	
	int _nCurFigureIndex;
	bool _bSaveState = false;
	GameObject BGPlane = null;
	public override void Show()
	{
		if (!_bInitialized)
			Initialize();
		// The background is created on the first Show and only reactivated afterwards; OnBack
		// deactivates it.
		if(BGPlane == null)
		{
			BGPlane = Instantiate(figureBG) as GameObject;
		}
		else
		{
			BGPlane.SetActive(true);
		}
		NGUITools.SetActive(this.gameObject, true);
		NetworkManager.Instance.googleAnalytics.LogScreen("Figure Select");
		_selector.gameObject.SetActive(true);
		
		int nTempIndex = _nCurFigureIndex;
		_nCurFigureIndex = (int)GameDefine._playerInfo.PlayerSelectFigure;
		if(_bSaveState)
		{
			_nCurFigureIndex = nTempIndex;
			_bSaveState = false;
		}		
		_selector.OnInitialize(_nCurFigureIndex);
	}
	
	public override void Hide()
	{
		if(_selector != null)
			_selector.gameObject.SetActive(false);
		NGUITools.SetActive(this.gameObject, false);
	}
	
	public override void Initialize()
	{
		_reaction = GameObject.Find("WaitingRoomReaction").GetComponent<WaitingRoomReactionController>();
		_selector = GameObject.Find("Lobby/UIPelnevanCharacterSelector/CharacterSelector").GetComponent<UIPelnevanCharacterSelector>();
		_event._corverFlow = _selector;
		_selector._onAction = OnSelectorAction;
		
		_figureList = new List<int>();
		
		// Entries are read by the keys 0 to Count-1.
		int nCount = GameDefine.dicCharacterInfo.Count;
		for(int i=0; i<nCount;i++)
		{
			_figureList.Add(GameDefine.dicCharacterInfo[i].nID);
		}
		
		_nCurFigureIndex = (int)GameDefine._playerInfo.PlayerSelectFigure;
		
		
		if (!m_bFigureBottom)
		{
			CreatFigureBottom();
		}
		
		_bInitialized = true;
		m_bFigureBottom = true;
	}
	
	#region Action
	
	void OnSelectorAction(int nIndex, UIPelnevanCorverFlow.eActionType eActionType)
	{
		if (eActionType == UIPelnevanCorverFlow.eActionType.Idle)
		{
		}
		else if (eActionType == UIPelnevanCorverFlow.eActionType.Drop)
		{
			_nCurFigureIndex = nIndex;
		}
	}
	
	#endregion
	
	public void OnBack()
	{
		if(BGPlane!=null)
			BGPlane.SetActive(false);
		UIManager.Instance.GetUIComponent<UITopMenu>().BackHomeBtnChange();
		_selector.CloseSelectEffect();
		
		UIManager.Instance.HideUI(UIManager.eUI.UI_FigureShelf);
		_reaction.StartReaction(WaitingRoomReactionController.eActionType.CloseFigureShelf);
	}
	
	void OnBtnCloseFigureShelf( UIPelnevanButton sender )
	{
		OnBack();
	}
	
	public void OnBtnSelect(UIPelnevanButton sender)
	{
		int nIndex = sender._nBtnIndex;
		
		UIWaitingRoom tWaitingRoom = UIManager.Instance.GetUIComponent<UIWaitingRoom>();
		
		if (tWaitingRoom != null)
		{
			// The server and the lobby model are updated only when the chosen figure differs from
			// the one already in the lobby.
			if (_figureList[nIndex] != tWaitingRoom.LobbyCharacterID)
			{
				NetworkManager.Instance.SendLobbySelect ( "SelectedFigureID", _figureList[nIndex].ToString() );
				tWaitingRoom.CreateCharacter(_figureList[nIndex], false);
			}
		}
		
		for(int i=0;i<_selector._itemList.Count; i++)
		{
			// Items are matched by name; for example, button index 3 finds Character_03.
			if(_selector._itemList[i].name.Equals("Character_" + nIndex.ToString("00")))
			{
				_selector.PlaySelectEffect(i);
				GameObject tfigure = _selector._itemList[i];
				string AniClipName = tfigure.animation.clip.name;
				tfigure.animation.Play("Select_Ani");
				tfigure.animation.PlayQueued(AniClipName);
				// SelectAniTime closes the shelf after 2.5 seconds.
				StartCoroutine("SelectAniTime", 2.5f);
				_nCurFigureIndex = i;
				// The chosen index is stored both in the player info and in ObscuredPrefs under
				// SelectedFigureID.
				GameDefine._playerInfo.PlayerSelectFigure = _nCurFigureIndex;
				ObscuredPrefs.SetInt("SelectedFigureID", _nCurFigureIndex);
			}
		}
		
	}
	IEnumerator SelectAniTime(float fAniTime)
	{
		yield return new WaitForSeconds(fAniTime);
		OnBack();
	}
	
	void OnBtnBuy(UIPelnevanButton sender)
	{
	}
	public void ShowFigureDesription()
	{
		SaveWindow();
		
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Flip);
		UIManager.Instance.HideUI(UIManager.eUI.UI_FigureShelf);
		UIManager.Instance.ShowUI(UIManager.eUI.UI_FigureDescription);
		_reaction._figureLight.enabled = false;
		UIFigureDescription tDescription = UIManager.Instance.GetUIComponent<UIFigureDescription>();
		GameObject tTutorialGuard = GameObject.FindGameObjectWithTag("PetGuard");
		if (tTutorialGuard != null)
		{
			GameDefine.nTutorial = 9;
			ObscuredPrefs.SetInt("Tutorial", 9);
			DestroyObject (tTutorialGuard);
			// While the tutorial guard is present, figure 0 is shown whatever the current index
			// is.
			if (tDescription != null )
				tDescription.SetPigureDescription(0);
		}
		else
		{
			if (tDescription != null )
				tDescription.SetPigureDescription(_nCurFigureIndex);
		}
	}
	
	public void SaveWindow()
	{
		_bSaveState = true;
	}
	
	public void ShowFigureCollider()
	{
		_reaction.HideCollider.SetActive(true);
	}
	
	public void HideFigureColloder()
	{
		_reaction.HideCollider.SetActive(false);
	}
	
	public void Update()
	{
		
	}
	/// <summary>
	/// Each marker follows its selector item through UIFollowText and gets its index and this shelf
	/// through UiFigureInfoSet.
	/// </summary>
	void CreatFigureBottom()
	{
		for(int i=0; i<_selector._itemList.Count;i++)
		{
			GameObject Prop = Instantiate(figureBottom) as GameObject;
			Prop.transform.parent = figureAddChildObject.transform;
			Prop.GetComponent<UIFollowText>().target = _selector._itemList[i].gameObject;
			Prop.GetComponent<UiFigureInfoSet>().targetFigure = _selector._itemList[i].gameObject;
			Prop.GetComponent<UiFigureInfoSet>().index = i;
			Prop.GetComponent<UIFollowText>().nIndex = i;
			Prop.transform.localScale = Vector3.one*0.95f;
			Prop.GetComponent<UiFigureInfoSet>().uiFigureShelf = this;
		}
	}
	
	/// <summary>
	/// Static, so a new shelf instance does not create the markers a second time.
	/// </summary>
	static bool m_bFigureBottom = false;
}
