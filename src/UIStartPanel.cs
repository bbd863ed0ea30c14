/*
 * Runs the pre-game panel for one stage. SetStageInfo fills the titles and best score, unlocks
 * difficulty buttons from the star counts and player level, picks the highest open difficulty, and
 * starts a coroutine that fetches and lists the stage ranking. Choosing a difficulty through
 * OnSelectorAction redraws the missions and clear stars from the shared _StageInfo, _StageData and
 * _nStageNum. Starting copies the stage and level into GameDefine and plays an exit animation
 * before switching to the loading UI; closing plays the same animation and returns to the world
 * map. Both exit paths deactivate the panel and clear the ranking rows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIStartPanel : MonoBehaviour 
{	
	public UILabel[] missionExplain;
    public UILabel StageTitle;
    public UILabel BestScore;
    public UILabel MusicTitle;
	public UILabel MusicLevel;
	public UILabel MusicPlayTime;
	public GameObject EasyButton;
	public GameObject NomalButton;
	public GameObject HardButton;
	public GameObject[] ClearStar;

	public GameObject ResultBG;
	public GameObject ExitButton;

	public UIToggle _RecBtn;

	public UIRankItem _myRank;
	public UIGrid _RankGrid;
	public GameObject _RankItem;

    /// <summary>
    /// Shared by every method here; SetStageInfo sets it before any other method reads it.
    /// </summary>
    private int _nStageNum;
	/// <summary>
	/// 0, 1 or 2, matching the Easy, Normal and Hard buttons and the star counts used in
	/// ClearStarSetting.
	/// </summary>
	private int _nStageLevel;
	private StageInfoData _StageData;
	
	private StageData _StageInfo;
	/// <summary>
	/// Blocks repeat ticket requests until the next SetStageInfo.
	/// </summary>
	private bool _isGameStart;

	RankData _MyRankData;
    List<RankData> _RankList = new List<RankData>();

    private void SetStageInfo(int nStageID)
    {
		// Hidden until SendRankList receives ranking data, so a failed or empty reply leaves no
		// stale row from the previous stage.
		_myRank.gameObject.SetActive(false);

        StartCoroutine(SendRankList(nStageID));
        
        _nStageNum = nStageID;

		_isGameStart = false;
		
		_StageInfo = GameDefine.dicStageInfoData[nStageID];
        StageTitle.text = GameDefine.bIsKorean ? _StageInfo.StageName : _StageInfo.StageName_EN;
        MusicTitle.text = GameDefine.bIsKorean ? _StageInfo.MusicName : _StageInfo.MusicName_EN;
        
		_StageData = GameDefine.GetStageData(_nStageNum);
		ResultBG.GetComponent<Animator> ().enabled = true;
		ResultBG.GetComponent<Animator> ().SetTrigger ("StartAni");
		ExitButton.GetComponent<Animator> ().SetTrigger ("StartAni");
		
		// Stars earned on a level unlock the next one: NomalStarCont opens button 1, and
		// HardStarCont opens button 2. For example, NomalStarCont 2, HardStarCont 0 and
		// PlayerLevel 12 open Normal, lock Hard, and select level 1.
		if (_StageData.NomalStarCont > 0 && GameDefine._playerInfo.PlayerLevel >= 5)
		{
			NomalButton.gameObject.collider.enabled = true;
			NomalButton.transform.FindChild("Lock").gameObject.SetActive(false);
			_nStageLevel = 1;
			NomalButton.GetComponent<UIPelnevanButton>().isEnabled = true;
			NomalButton.GetComponent<UIPelnevanButton>().OnGroupAction();
		}
		else
		{
			 NomalButton.gameObject.collider.enabled = false;
		     NomalButton.transform.FindChild("Lock").gameObject.SetActive(true);
             _nStageLevel = 0;
             EasyButton.GetComponent<UIPelnevanButton>().isEnabled = true;
			 EasyButton.GetComponent<UIPelnevanButton>().OnGroupAction();
		}
		
		if (_StageData.HardStarCont > 0 && GameDefine._playerInfo.PlayerLevel >= 10)
		{
			HardButton.gameObject.collider.enabled = true;
			HardButton.transform.FindChild("Lock").gameObject.SetActive(false);
			// This block runs after the Normal block, so an open Hard button overrides the Normal
			// selection.
			_nStageLevel =2;
			HardButton.GetComponent<UIPelnevanButton>().isEnabled = true;
			HardButton.GetComponent<UIPelnevanButton>().OnGroupAction();
		}
		else
		{
			HardButton.gameObject.collider.enabled = false;
			HardButton.transform.FindChild("Lock").gameObject.SetActive(true);
		}
		
		// Both calls rely on _StageInfo and _StageData assigned above.
		SetStageData(_nStageLevel);
		ClearStarSetting(_nStageLevel);
		
		BestScore.text = GameDefine.GetStringByCurrency(_StageData.BestScore);

		// The record toggle appears only where Everyplay supports recording, and shows the saved
		// preference.
		if (Everyplay.IsRecordingSupported())
		{
			_RecBtn.gameObject.SetActive(true);
			_RecBtn.value = GameDefine.bRecStart;
        }
        else
        {
			_RecBtn.gameObject.SetActive(false);
        }
    }
    
    public void HideAndShowPanel()
    {
		ExitButton.GetComponent<Animator> ().SetTrigger ("BackAni");
		ResultBG.GetComponent<Animator> ().SetTrigger ("BackAni");
		// The coroutine gives the BackAni triggers time to play before the panel is deactivated.
		StartCoroutine ("GameCloseAni");
    }

	public void TicketUsed()
	{
		if (_isGameStart)
			return;

		_isGameStart = true;
		// The flag is reset on a failed ticket check so the player can try again. After a
		// successful send it stays set.
		if (GameDefine._playerInfo.PlayerTicket < 1)
		{
			// Ticket 없다고 팝업
			UIManager.Instance.ShowNoticePopup(29);
			_isGameStart = false;
			return;
		}

		NetworkManager.Instance.SendStageStart(_nStageNum.ToString());
	}
	
    public void OnBtnGameStart()
    {
		if (GameDefine.bPlayerDie) 
		{
			GameDefine.bPlayerDie = false;
		}
		// Restores normal speed in case play was paused or slowed.
		if(Time.timeScale == 0 || Time.timeScale != 1f)
		{
			Time.timeScale = 1f;
		}

		GameDefine.nCurStageNumber = _nStageNum;
		GameDefine.nCurStageLevel = _nStageLevel;		
		// The last played stage is stored only once HardClearCount reaches StageMexCount. It is
		// written both to player info and to ObscuredPrefs under "LastPlayStage".
		if (GameDefine._playerInfo.HardClearCount >= GameDefine.StageMexCount) {
						GameDefine._playerInfo.PlayerLastPlayStage = GameDefine.nCurStageNumber;
						ObscuredPrefs.SetInt ("LastPlayStage", GameDefine.nCurStageNumber);				
				}


		ExitButton.GetComponent<Animator> ().SetTrigger ("BackAni");
		ResultBG.GetComponent<Animator> ().SetTrigger ("BackAni");
		StartCoroutine ("GameStartAni");


    }
	IEnumerator GameStartAni()
	{
		// The first wait lets the exit animations play; the second lets the loading UI appear
		// before the panel turns itself off.
		yield return new WaitForSeconds(0.5f);
		SFXController.Instance.StopBGM ();
		UIManager.Instance.HideUI (UIManager.eUI.UI_TopMenu);
		UIManager.Instance.HideUI (UIManager.eUI.UI_WorldMap);

        UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
		RankDataClear();
	}
	IEnumerator GameCloseAni()
	{
		yield return new WaitForSeconds(0.8f);
		UIManager.Instance.GetUIComponent<UIWorldMap> ().Show3DChar ();
		gameObject.SetActive(false);
		RankDataClear();
	}
	void RankDataClear()
	{
		_myRank.gameObject.SetActive (false);
		_RankList.Clear ();
		// Destroy takes effect later in the frame, so DetachChildren removes the rows from the
		// grid at once and a later Reposition will not lay them out.
		for(int i=0;i<_RankGrid.transform.childCount;i++)
		{
			GameObject.DestroyObject(_RankGrid.transform.GetChild(i).gameObject);
		}
		_RankGrid.transform.DetachChildren ();
	}
    
	void OnSelectorAction(UIPelnevanButton btn)
	{
		// The pressed button's _nBtnIndex becomes the level, so button indices must be 0, 1 and 2
		// to match SetStageData and ClearStarSetting.
		_nStageLevel = btn._nBtnIndex;
		SetStageData (_nStageLevel);
		ClearStarSetting (_nStageLevel);
	}
	
	void SetStageData(int nLevel)
	{
		// Level 0 shows missions 1 to 3, level 1 shows missions 4 to 6, and any other value shows
		// missions 7 to 9. Each mission id is looked up in dicStageMissionInfo and shown in the
		// language chosen by bIsKorean.
		if (nLevel == 0)
		{
			MusicLevel.text = _StageInfo.NoteLevel_NM;
			MusicPlayTime.text = _StageInfo.MusicNomalTime;
			int missionid = GameDefine.dicStageInfo[_nStageNum].nMission1;
			missionExplain[0].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
			missionid = GameDefine.dicStageInfo[_nStageNum].nMission2;
			missionExplain[1].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
			missionid = GameDefine.dicStageInfo[_nStageNum].nMission3;
			missionExplain[2].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
		}
		else if (nLevel == 1)
		{
			MusicLevel.text = _StageInfo.NoteLevel_HD;
			MusicPlayTime.text = _StageInfo.MusicHardTime;
			int missionid = GameDefine.dicStageInfo[_nStageNum].nMission4;
			missionExplain[0].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
			missionid = GameDefine.dicStageInfo[_nStageNum].nMission5;
			missionExplain[1].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
			missionid = GameDefine.dicStageInfo[_nStageNum].nMission6;
			missionExplain[2].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
		}
		else
		{
			MusicLevel.text = _StageInfo.NoteLevel_EX;
			MusicPlayTime.text = _StageInfo.MusicExHardTime;
			int missionid = GameDefine.dicStageInfo[_nStageNum].nMission7;
			missionExplain[0].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
			missionid = GameDefine.dicStageInfo[_nStageNum].nMission8;
			missionExplain[1].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
			missionid = GameDefine.dicStageInfo[_nStageNum].nMission9;
			missionExplain[2].text = GameDefine.bIsKorean ? GameDefine.dicStageMissionInfo[missionid].szScript : GameDefine.dicStageMissionInfo[missionid].szScript_EN;
		}
		
	}

	void ClearStarSetting(int nStageLevel)
	{
		string strSpriteName = string.Empty;
		int nStarNum = 0;
		if (nStageLevel == 0)
		{
			strSpriteName = "hon_inplay_59";
			nStarNum = _StageData.NomalStarCont;
		}
		else if(nStageLevel == 1)
		{
			strSpriteName = "hon_inplay_58";
			nStarNum = _StageData.HardStarCont;
		}
		else
		{
			strSpriteName = "hon_inplay_26";
			nStarNum = _StageData.EXHardStarCont;
		}
		// Star i is shown when i + 1 <= nStarNum. For example, a count of 2 shows stars 0 and 1
		// and hides star 2. ClearStar needs three entries.
		for (int Index = 0; Index < 3; ++Index)
		{
			ClearStar[Index].GetComponent<UISprite>().spriteName = strSpriteName;

			if (Index + 1 <= nStarNum)
			{
				ClearStar[Index].SetActive(true);
			}
			else
			{
				ClearStar[Index].SetActive(false);
			}
		}
	}

	public void OnRecChange()
	{
		GameDefine.bRecStart = _RecBtn.value;
		// Also persisted, so the choice survives into later sessions.
		ObscuredPrefs.SetBool("PlayRecOn",GameDefine.bRecStart);
	}

	IEnumerator SendRankList(int stageID)
	{
		Dictionary<string, string> dicSend = new Dictionary<string, string>();
		
		// userid comes from player info or, failing that, from the saved "CenterID", which is also
		// copied back into player info. If neither exists, the field is omitted. deviceid and
		// stagenum are always sent.
		if (GameDefine._playerInfo.PlayerID != (string.Empty))
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else
		{
			if(ObscuredPrefs.HasKey("CenterID"))
			{
				GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
				dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
			}
		}
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);		
		dicSend.Add("stagenum", stageID.ToString());
		
		WWW auth = NetworkManager.Instance.POST2 ("/ranking/stage", dicSend);
		// Yielding the WWW suspends the coroutine until the request finishes.
		yield return auth;
		NetworkManager.Instance.HideNetLoading ();

		XmlDocument xmlDocVersion = new XmlDocument();
		XmlNodeList xmlNodeList = null;

		if (auth.error == null)
		{
		
			xmlDocVersion.LoadXml(auth.text);
			XmlNode root = xmlDocVersion.DocumentElement;
			// A result of 0 means success. Any other code is shown in the error popup below.
			int Result = int.Parse(root.SelectSingleNode ("result").InnerText);

			auth.Dispose();

			if(Result == 0)
			{
				if(!root.SelectSingleNode("rankdata").HasChildNodes)
				{
					//랭킹 정보 없음
					yield break;
				}
				else
				{
					// The player's own entry is expected as the first child of rankdata. Each of
					// its empty fields falls back to a local value, and a rank of "-" becomes 0.
					if(root.SelectSingleNode("rankdata").FirstChild.Name.Equals("userranking"))
					{
						XmlNode mydata = root.SelectSingleNode("rankdata").FirstChild;
						
						if(mydata.SelectSingleNode("rank").InnerText == "-")
						{
							_MyRankData.nRank = 0;
						}
						else
						{
							_MyRankData.nRank = int.Parse(mydata.SelectSingleNode("rank").InnerText);
						}
						
						if(mydata.SelectSingleNode("pet").InnerText == string.Empty)
						{
							_MyRankData.PetID = ObscuredPrefs.GetInt("LobbyPetID");
						}
						else
						{
							_MyRankData.PetID = int.Parse(mydata.SelectSingleNode("pet").InnerText);
						}
						
						if(mydata.SelectSingleNode("figure").InnerText == string.Empty)
						{
							_MyRankData.FigureID = ObscuredPrefs.GetInt("LobbyCharacterID");
						}
						else
						{
							_MyRankData.FigureID = int.Parse(mydata.SelectSingleNode("figure").InnerText);
						}
						
						if(mydata.SelectSingleNode("playerlv").InnerText == string.Empty)
						{
							_MyRankData.UserLv = GameDefine._playerInfo.PlayerLevel;
						}
						else
						{
							_MyRankData.UserLv = int.Parse(mydata.SelectSingleNode("playerlv").InnerText);
						}
						
						if(mydata.SelectSingleNode("nickname").InnerText == string.Empty)
						{
							_MyRankData.UserName = GameDefine._playerInfo.PlayerName;
						}
						else
						{
							_MyRankData.UserName = mydata.SelectSingleNode("nickname").InnerText;
						}
						
						if(mydata.SelectSingleNode("point").InnerText == string.Empty)
						{
							_MyRankData.Score = 0;
						}
						else
						{
							_MyRankData.Score = int.Parse(mydata.SelectSingleNode("point").InnerText);
						}

						if(mydata.SelectSingleNode("nation").InnerText == string.Empty)
						{
							_MyRankData.NationCode = GameDefine._playerInfo.SelectCountry;
						}
						else
						{
							_MyRankData.NationCode = int.Parse(mydata.SelectSingleNode("nation").InnerText);
						}
						
						if(mydata.SelectSingleNode("devicetype").InnerText == string.Empty)
						{
							if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) 
							{
								_MyRankData.DeviceCode = false;
							}
							else
							{
								_MyRankData.DeviceCode = true;                
							}
						}
						else
						{
							// devicetype "1" maps to true. When the field is empty, Android and
							// the Windows editor give false and other platforms give true.
							_MyRankData.DeviceCode = mydata.SelectSingleNode("devicetype").InnerText.Equals("1");
						}

						_myRank.gameObject.SetActive(true);
					}
					else
					{
						// No own entry from the server: the row is built entirely from local data
						// with rank 0 and score 0, and shown.
						_MyRankData.nRank = 0;
						_MyRankData.PetID = ObscuredPrefs.GetInt("LobbyPetID");
						_MyRankData.FigureID = ObscuredPrefs.GetInt("LobbyCharacterID");
						_MyRankData.UserLv = GameDefine._playerInfo.PlayerLevel;
						_MyRankData.UserName = GameDefine._playerInfo.PlayerName;
						_MyRankData.Score = 0;
						_MyRankData.NationCode = GameDefine._playerInfo.SelectCountry;

						if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) 
						{
							_MyRankData.DeviceCode = false;
						}
						else
						{
							_MyRankData.DeviceCode = true;                
						}

						_myRank.gameObject.SetActive(true);
					}
					_myRank.SetRankItem(_MyRankData, true);

					// Unlike the player's own entry, these fields have no fallbacks. Every value
					// except nickname and devicetype goes straight through int.Parse, and a
					// non-numeric value throws and ends the coroutine.
					XmlNodeList RankList = root.SelectSingleNode ("rankdata").SelectNodes ("ranking");
					
					if(RankList.Count == 0)
					{
						yield break;
					}
					else
					{
						// Cleared first so that only this reply's rows are listed.
						_RankList.Clear();
						
						for (int i = 0; i < RankList.Count; i++)
						{
							RankData pData = new RankData();
							pData.nRank = int.Parse(RankList[i].SelectSingleNode("rank").InnerText);
							pData.PetID = int.Parse(RankList[i].SelectSingleNode("pet").InnerText);
							pData.FigureID = int.Parse(RankList[i].SelectSingleNode("figure").InnerText);
							pData.UserLv = int.Parse(RankList[i].SelectSingleNode("playerlv").InnerText);
							pData.UserName = RankList[i].SelectSingleNode("nickname").InnerText;
							pData.Score = int.Parse(RankList[i].SelectSingleNode("point").InnerText);
							pData.NationCode = int.Parse(RankList[i].SelectSingleNode("nation").InnerText);
							pData.DeviceCode = RankList[i].SelectSingleNode("devicetype").InnerText.Equals("1");
							_RankList.Add(pData);
						}
						
						CreateRankList();
					}
				}
			}
			else
			{
				string strmessage = "Send Rank : " + Result.ToString()+ "\n" + GameDefine.GetLocalText(26);
				UIManager.Instance.ShowMessagePopup(strmessage);
				yield break;
			}
		}
		else
		{
			string strmessage = GameDefine.GetLocalText(26);
			UIManager.Instance.ShowMessagePopup(strmessage);
			auth.Dispose();
			yield break;
		}
	}

	void CreateRankList()
	{
		if (_RankList.Count == 0)
		{
			return;
		}

		for (int i = 0; i<_RankList.Count; i++) 
		{
			GameObject obj = Instantiate(_RankItem, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.parent = _RankGrid.transform;
			obj.transform.localScale = new Vector3 (0.692f, 0.89f, 1.0f);
			// Padding the rank to two digits makes the grid's alphabetic sort follow rank order:
			// "Rank03" comes before "Rank10", while "Rank3" would sort after it.
			obj.transform.name = "Rank" + _RankList[i].nRank.ToString("00");
			obj.GetComponent<UIRankItem>().SetRankItem(_RankList[i], false);

		}

		_RankGrid.sorting =  UIGrid.Sorting.Alphabetic;
		_RankGrid.Reposition();
	}
}
