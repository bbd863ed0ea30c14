/*
 * Builds the end-of-stage results panel. StartResult is the entry point. It raises the score by
 * the player's level bonus and animates the experience bar. On a clear it counts the stars earned,
 * plays a finish sound, queues reward and notice popups, fills the star and mission labels and
 * saves the stage result. On a death it logs a failure and offers a restart. In both cases it
 * fills the gold, combo and judgement counts, posts the result to the server and activates the
 * panel. Initialize resets stars and badges, and OnBtnConfrim rewinds the tweens and routes to the
 * roulette or the lobby.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIGameResult :UIBase
{
    /// <summary>
    /// Set by StartResult and used by OnBtnReCallenge to pause, so the retry button relies on
    /// StartResult having run first.
    /// </summary>
    GameManager _gameManager;
	public UILabel _scoreLabel;
    public UILabel _levelBounsLabel;
	public UILabel _goldLabel;
	public UILabel _exprienceLabel;
	public UILabel _maxHitLabel;
	/// <summary>
	/// One star sprite per grade. StartResult uses the same index into starMission and
	/// GameDefine.currStageMission, so both need at least as many entries as this array.
	/// </summary>
	public UISprite[] _arrStarGrade;
    public UILabel[] starMission;
    public GameObject _gradeObject;
    /// <summary>
    /// Judgement count labels. StartResult writes indices 0 to 4, so the array needs at least five
    /// slots; a null slot is simply skipped.
    /// </summary>
    public UILabel[] comboAndPanjung;

    public GameObject _exprience;
    public UISprite _ResultTypeTex;

    public GameObject ResultBlockBG;
    public GameObject _AllCombo;
    public GameObject _AllPerfect;
    public GameObject _ReplayBtn;
    public GameObject _NewRecode;
    public GameObject btnRestart;

    public override void Show()
    {
        // Initialize runs on the first Show after each Hide, so every showing starts from the
        // current difficulty's stars with no badge left from an earlier one.
        if (_bInitialized == false)
            Initialize();

        // The replay button appears only when the device supports Everyplay recording and
        // GameDefine.bRecStart is set. The panel itself is activated by StartResult, not here.
        if(Everyplay.IsRecordingSupported() == true && GameDefine.bRecStart)
            _ReplayBtn.SetActive(true);
        else
            _ReplayBtn.SetActive(false);
    }
	
	public override void Hide()
	{
        // Also hides the blocker that ShowBlockBG raised.
        ResultBlockBG.SetActive(false);
		NGUITools.SetActive(gameObject, false);
        _bInitialized = false;
	}

    /// <summary>
    /// Raises the blocking background and starts the scale tweens on the max-combo label and every
    /// judgement label. OnBtnConfrim rewinds these so they play again on the next result.
    /// </summary>
    public void ShowBlockBG()
    {
        ResultBlockBG.SetActive(true);
        _maxHitLabel.GetComponent<TweenScale>().enabled = true;
        for (int i = 0; i < comboAndPanjung.Length; i++)
        {
            comboAndPanjung[i].GetComponent<TweenScale>().enabled = true;
        }
    }

	/// <summary>
	/// Resets the panel for a new result. The score text goes back to "0", which ScoreTweenFinish
	/// later parses as an integer. All stars are hidden, and the badges and restart button are
	/// hidden so that only StartResult or SetNewRecode turns them on.
	/// </summary>
	public override void Initialize()
	{
        _bInitialized = true;

		_scoreLabel.text = "0";
		for(int i = 0; i < _arrStarGrade.Length; i++)
        {
            _arrStarGrade[i].enabled = false;

            // The star sprite follows the current difficulty. For a level matching none of the
            // three, the sprite name is left as it was.
            if((int)GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Normal)
            {
                _arrStarGrade[i].spriteName = "hon_inplay_59";
            }
            else if ((int)GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Hard)
            {
                _arrStarGrade[i].spriteName = "hon_inplay_58";
            }
            else if ((int)GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.EX_Hard)
            {
                _arrStarGrade[i].spriteName = "hon_inplay_26";
            }
        }

        // Plays the panel's scale-in tween from its start (a restart hides this screen without
        // OnBtnConfrim's rewind).
        GetComponent<TweenScale>().ResetToBeginning();
        GetComponent<TweenScale>().enabled = true;

        _AllCombo.SetActive(false);
        _AllPerfect.SetActive(false);
        _NewRecode.SetActive(false);
        btnRestart.SetActive(false);
    }

    void OnBtnBack(UIPelnevanButton sender)
    {
        // Hides the results and lets UILoading show itself and load the waiting room scene after
        // its delay.
        UIManager.Instance.HideUI(UIManager.eUI.UI_GameResult);
        UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
    }

    void OnBtnReCallenge(UIPelnevanButton sender)
    {
        UIManager.Instance.HideUI(UIManager.eUI.UI_GameResult);    
        // Reloads the same stage scene. Scene names are 1-based, so stage index 4 loads "Stage5".
        // _gameManager comes from StartResult and is null until that has run.
        Application.LoadLevel("Stage" + ((int)GameDefine.nCurStageNumber + 1).ToString());
         
        _gameManager.GamePause();
    }

    public void OnBtnConfrim()
    {
        // Rewinds every tween the panel played so the next result starts them from their first
        // frame, then hides the panel and picks the next screen.
        GetComponent<TweenScale>().ResetToBeginning();
        
        _maxHitLabel.GetComponent<TweenScale>().ResetToBeginning();

        for (int i = 0; i < comboAndPanjung.Length; ++i)
            comboAndPanjung[i].GetComponent<TweenScale>().ResetToBeginning();

        for (int i = 0; i < _arrStarGrade.Length; ++i)
        {
            _arrStarGrade[i].GetComponent<TweenScale>().ResetToBeginning();
            _arrStarGrade[i].GetComponent<TweenRotation>().ResetToBeginning();
            _arrStarGrade[i].GetComponent<TweenAlpha>().ResetToBeginning();

            // The star tweens are enabled again right after their rewind. The star sprites
            // themselves are turned back on only by StartResult, for earned grades.
            _arrStarGrade[i].GetComponent<TweenScale>().enabled = true;
            _arrStarGrade[i].GetComponent<TweenRotation>().enabled = true;
            _arrStarGrade[i].GetComponent<TweenAlpha>().enabled = true;
        }
        UIManager.Instance.HideUI(UIManager.eUI.UI_GameResult);
        GameDefine.bStopScroll = true;

        ResultBlockBG.SetActive(false);

        // A survivor goes on to the roulette. After a death, the waiting room is flagged to open
        // the world map and UILoading returns to the lobby.
        if (GameDefine.bPlayerDie == false)
        {
            UIManager.Instance.ShowUI(UIManager.eUI.UI_Roulette);
        }
        else
        {
            UIManager.Instance.GetUIComponent<UIWaitingRoom>()._bGoWorldMap = true;
            UIManager.Instance.GetUIComponent<UILoading>().GoLobby();            
        }
    }

    /// <summary>
    /// Entry point after a stage ends. fScore is the raw score before the level bonus. nGrade is a
    /// starting grade to which completed star missions are added. figureInfo supplies the
    /// passive-table lookup for the experience bonus. The method reads death, stage, difficulty,
    /// player and mission state from GameDefine, and writes stage data, prefs and a server request.
    /// </summary>
    public void StartResult(GameManager gm, float fScore, int nGrade, ref FigureInfo figureInfo )
	{
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // The server user id comes from the player info, or else from the stored CenterID, which
        // is then copied into the player info. If neither is available, no userid is sent.
        if (GameDefine._playerInfo.PlayerID.ToString() != string.Empty)
        {
            parameters.Add("userid", GameDefine._playerInfo.PlayerID);
        }
        else if (ObscuredPrefs.HasKey("CenterID"))
        {
            GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
            parameters.Add("userid", GameDefine._playerInfo.PlayerID);
        }

        parameters.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
        parameters.Add("stagenum", GameDefine.nCurStageNumber.ToString());

        // Recording is stopped before the stage and score metadata are attached to the clip.
        if (Everyplay.IsRecording())
            Everyplay.StopRecording();

        if (Everyplay.IsRecordingSupported() == true)
            Everyplay.SetMetadata("Stage", ((int)GameDefine.nCurStageNumber + 1).ToString() + " Stage");

		_gameManager = gm;
		int i = 0;
        // The grade area is shown only on a clear.
        NGUITools.SetActive(_gradeObject, !GameDefine.bPlayerDie);

        // The level bonus is a percentage taken from the level table for the current level. A 10%
        // bonus turns a score of 1000 into 1100, and this boosted score is what is shown, saved
        // and posted.
        int nLevelBouns = GameDefine.dicUserLevelInfo[(byte)GameDefine._playerInfo.PlayerLevel].nBonusScore;
        if (_levelBounsLabel != null)
        {
            _levelBounsLabel.text = string.Format("Level Bonus {0}%", nLevelBouns);
        }
        fScore = fScore + (fScore * nLevelBouns * 0.01f);

        // The score metadata is the boosted score truncated to an int.
        if (Everyplay.IsRecordingSupported() == true)
            Everyplay.SetMetadata("Score", (int)fScore);

        #region EXP바에 대한 코드
        // Level table entries hold cumulative experience. Key byLevel is the next level and
        // byLevel - 1 the current one; the key is clamped so a player at the last level stays in
        // range. For example, thresholds of 300 (current) and 500 (next) with 350 exp give 50 /
        // 200 = 0.25 fill before the animation.
        byte byLevel = (byte)((byte)GameDefine._playerInfo.PlayerLevel + 1);
        if (byLevel > GameDefine.dicUserLevelInfo.Count)
            byLevel = (byte)GameDefine.dicUserLevelInfo.Count;

        int nMaxExp = (int)GameDefine.dicUserLevelInfo[byLevel].nExp - GameDefine.dicUserLevelInfo[(byte)(byLevel - 1)].nExp;
        int nCurExp = ((int)GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[(byte)(byLevel - 1)].nExp);
        float fResult = (float)nCurExp / (float)nMaxExp;

        _exprience.GetComponent<UISprite>().fillAmount = fResult;

        float fGetExp = 0;
        // Experience is earned only below the last level. At the cap, fGetExp stays 0 and the bar
        // keeps its current fill.
        if ((int)GameDefine._playerInfo.PlayerLevel < GameDefine.dicUserLevelInfo.Count)
        {
            // Note level scales experience by 0.5 per level above 1. Note level 3 gives a factor
            // of 2.0, so 90 seconds of music earns 180 exp.
            float fStageBufExp = 1 + (0.5f * (gm.GetNoteLevel() - 1));

            int nMyExp = (int)GameDefine._playerInfo.PlayerExp;
            fGetExp = gm.GetBGMManager().GetCurMusicTime() * fStageBufExp;

            // Passive id 17 adds a percentage read from the passive table at the figure's level
            // index. A table value of 20 turns 180 exp into 216.
            if (gm.figureInfo.byPassiveA == 17) //[!] 패시브 : 경험치 추가
            {
                float fEXP_UpPer =  fGetExp * (GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1] * 0.01f);
                fGetExp += fEXP_UpPer;
            }

            // The earned amount is floored before being added, matching the playerexp value posted
            // at the end.
            nMyExp += Mathf.FloorToInt(fGetExp);

            // Still below the next threshold, the bar tweens from the old fill to the new one
            // within the same level.
            if (nMyExp < GameDefine.dicUserLevelInfo[byLevel].nExp)
            {
                nMaxExp = (int)GameDefine.dicUserLevelInfo[byLevel].nExp - GameDefine.dicUserLevelInfo[(byte)(byLevel - 1)].nExp;
                nCurExp = nMyExp - GameDefine.dicUserLevelInfo[(byte)(byLevel - 1)].nExp;
                fResult = (float)nCurExp / (float)nMaxExp;

                TweenSpriteFillAmount.Begin(_exprience, 0.5f, fResult);
            }
            else if( nMyExp >= (int)GameDefine.dicUserLevelInfo[byLevel].nExp)  //[!] --도달하면 다음 레벨의 능력치로  
            {
                // At the last level the bar simply fills up. Otherwise it snaps to empty and
                // tweens to the progress inside the next level: thresholds of 500 and 800 with 560
                // exp give 60 / 300 = 0.2.
                if (byLevel >= GameDefine.dicUserLevelInfo.Count)
                {
                    TweenSpriteFillAmount.Begin(_exprience, 0.5f, 1);
                }
                else
                {
                    _exprience.GetComponent<UISprite>().fillAmount = 0;

                    nMaxExp = GameDefine.dicUserLevelInfo[(byte)(byLevel + 1)].nExp - (int)GameDefine.dicUserLevelInfo[byLevel].nExp;
                    nCurExp = nMyExp - (int)GameDefine.dicUserLevelInfo[byLevel].nExp;
                    fResult = (float)nCurExp / (float)nMaxExp;

                    TweenSpriteFillAmount.Begin(_exprience, 0.5f, fResult);
                }
            }
        }
        #endregion

        if(GameDefine.bPlayerDie == false)
        {
            // Adds one grade per star mission completed in order, stopping at the first unmet one.
            // byStar {1,1,0} adds 2, while {1,0,1} adds only 1.
            for (int j = 0; j < 3; j++)
            {
                if (GameDefine.byStar[j] == 1)
                {
                    nGrade++;
                }
                else
                {
                    break;
                }
            }

            // Analytics logs the 1-based stage name with the final grade as its value.
            NetworkManager.Instance.googleAnalytics.LogEvent("Stage", "Clear", "Stage" + ((int)GameDefine.nCurStageNumber + 1).ToString(), nGrade);

            if (Everyplay.IsRecordingSupported() == true)
                Everyplay.SetMetadata("Mission", nGrade);

            gm.playerController._attackCollider.enabled = false;
    		
    		// Stage data is read here, before SaveStageData below, so the star counts tested by
    		// the popups are the ones from before this run.
    		StageInfoData sStageData = GameDefine.GetStageData((int)GameDefine.nCurStageNumber);
    		
    		int nBeforeStarCount = 0;
    		string szStageLevel = string.Empty;
            
            // Difficulty chooses the level name sent as recording metadata. A level matching none
            // of the three leaves it empty.
            if((int)GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Normal)
    		{
    			nBeforeStarCount = sStageData.NomalStarCont;
    			szStageLevel = "Nomal";
    		}
            else if((int)GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Hard)
    		{
    			nBeforeStarCount = sStageData.HardStarCont;
    			szStageLevel = "Hard";
    		}
            else if ((int)GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.EX_Hard)
    		{
    			nBeforeStarCount = sStageData.EXHardStarCont;
    			szStageLevel = "ExHard";
    		}

            if (Everyplay.IsRecordingSupported() == true)
                Everyplay.SetMetadata("StageLevel", szStageLevel);

            // The all-perfect and all-combo badges are exclusive, and each has its own sound.
            if(gm.isAllCombo())
            {
                int noteLv = gm.GetNoteLevel();
                
                if(gm.isAllPerfect())
                {
                    SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.PERFECT_CLEAR);
                    _AllPerfect.SetActive(true);

                    //[!] 라스트 노트 CASE  -- 올퍼펙을 하면  1레벨 일땐 못 받고  3레벨 부터 받된다. 10 다.
                    if (noteLv >= 3)
                    {
                        // All perfect queues a reward box from note level 3 up, priced (noteLv -
                        // 2) * 10. Level 3 gives 10 and level 5 gives 30.
                        UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                        sMessageBoxPopup.StartUI = UIManager.eUI.UI_GameResult;
                        sMessageBoxPopup.nRewardType = 2;
                        sMessageBoxPopup.Type = NOTICE_TYPE.REWARD_BOX;
                        sMessageBoxPopup.nRewardPrice = (((noteLv - 2) * 10));
                        sMessageBoxPopup.strText = GameDefine.GetLocalText(18);
                        sMessageBoxPopup.bNetworkSend = true;
                        UIManager.Instance.AddPopup(sMessageBoxPopup);
                    }
                }
                else
                {
                    SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.ALL_COMBO);
                    _AllCombo.SetActive(true);

                    //[!] 라스트 노트 CASE
                    if(noteLv >= 5)
                    {
                        // All combo without all perfect rewards only from note level 5, with a
                        // price equal to the note level, so level 5 gives 5.
                        UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                        sMessageBoxPopup.StartUI = UIManager.eUI.UI_GameResult;
                        sMessageBoxPopup.nRewardType = 2;
                        sMessageBoxPopup.Type = NOTICE_TYPE.REWARD_BOX;
                        sMessageBoxPopup.nRewardPrice = noteLv;
                        sMessageBoxPopup.strText = GameDefine.GetLocalText(17);
                        sMessageBoxPopup.bNetworkSend = true;
                        UIManager.Instance.AddPopup(sMessageBoxPopup);
                    }
                }
            }
            else
            {
                // With neither badge earned, only the finish sound plays.
                SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Finish_Great);
            }



            //[!] 첫 보스 클리어시 알림 여부 메세지 박스.----------------------------------------------------
            if ( (int)GameDefine.nCurStageNumber == 5 )
            {
                // First-clear notices for stage indices 5, 6, 12, 13, 19 and 20. Each difficulty
                // has its own local text id. A notice is queued only when this run earned at least
                // one star and the stored star count for that difficulty is still 0. The notices
                // are tagged with the waiting room as their start UI.
                if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Normal && nGrade > 0 && sStageData.NomalStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2009);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
                else if(GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Hard && nGrade > 0 && sStageData.HardStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2011);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
                else if(GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.EX_Hard && nGrade > 0 && sStageData.EXHardStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2013);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
            }

            else if ((int)GameDefine.nCurStageNumber == 6)
            {
                if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Normal && nGrade > 0 && sStageData.NomalStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2010);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
                else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Hard && nGrade > 0 && sStageData.HardStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2012);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
                else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.EX_Hard && nGrade > 0 && sStageData.EXHardStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2014);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
            }
            else if ((int)GameDefine.nCurStageNumber == 12)
            {
                if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Normal && nGrade > 0 && sStageData.NomalStarCont == 0)
                {
                    
                      UIManager.sPopupItem sMessageBoxPopup =new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2015);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
                else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Hard && nGrade > 0 && sStageData.HardStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2017);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
                else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.EX_Hard && nGrade > 0 && sStageData.EXHardStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2019);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
            }
            else if ((int)GameDefine.nCurStageNumber == 13)
            {
                if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Normal && nGrade > 0 && sStageData.NomalStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2016);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
                else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Hard && nGrade > 0 && sStageData.HardStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2018);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
                else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.EX_Hard && nGrade > 0 && sStageData.EXHardStarCont == 0)
                {
                    UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                    sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                    sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                    sMessageBoxPopup.strText = GameDefine.GetLocalText(2020);
                    UIManager.Instance.AddPopup(sMessageBoxPopup);
                }
            }
                else if ((int)GameDefine.nCurStageNumber == 19)
                {
                    if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Normal && nGrade > 0 && sStageData.NomalStarCont == 0)
                    {
                        UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                        sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                        sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                        sMessageBoxPopup.strText = GameDefine.GetLocalText(2021);
                        UIManager.Instance.AddPopup(sMessageBoxPopup);
                    }
                    else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Hard && nGrade > 0 && sStageData.HardStarCont == 0)
                    {
                        UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                        sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                        sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                        sMessageBoxPopup.strText = GameDefine.GetLocalText(2023);
                        UIManager.Instance.AddPopup(sMessageBoxPopup);
                    }
                    else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.EX_Hard && nGrade > 0 && sStageData.EXHardStarCont == 0)
                    {
                        UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                        sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                        sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                        sMessageBoxPopup.strText = GameDefine.GetLocalText(2025);
                        UIManager.Instance.AddPopup(sMessageBoxPopup);
                    }
                }
                else if ((int)GameDefine.nCurStageNumber == 20)
                {
                    if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Normal && nGrade > 0 && sStageData.NomalStarCont == 0)
                    {
                        UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                        sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                        sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                        sMessageBoxPopup.strText = GameDefine.GetLocalText(2022);
                        UIManager.Instance.AddPopup(sMessageBoxPopup);
                    }
                    else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.Hard && nGrade > 0 && sStageData.HardStarCont == 0)
                    {
                        UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                        sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                        sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                        sMessageBoxPopup.strText = GameDefine.GetLocalText(2024);
                        UIManager.Instance.AddPopup(sMessageBoxPopup);
                    }
                    else if (GameDefine.nCurStageLevel == (int)GameDefine.eStageLevel.EX_Hard && nGrade > 0 && sStageData.EXHardStarCont == 0)
                    {
                        UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                        sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                        sMessageBoxPopup.Type = NOTICE_TYPE.SIDO_MESSAGE; //[!] 캔슬 버튼만 파는 팝업.
                        sMessageBoxPopup.strText = GameDefine.GetLocalText(2026);
                        UIManager.Instance.AddPopup(sMessageBoxPopup);
                    }
                }
            //=================================================================================================

            if (nGrade > 0 && sStageData.NomalStarCont == 0 && (int)GameDefine._playerInfo.PlayerLevel >= 5)
            {
                UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                sMessageBoxPopup.Type = NOTICE_TYPE.MESSAGE_BOX; //[!] 캔슬 버튼만 파는 팝업.
                sMessageBoxPopup.strText = GameDefine.GetLocalText(34);
                UIManager.Instance.AddPopup(sMessageBoxPopup);
            }

            else if (( (int)GameDefine._playerInfo.PlayerLevel >= 10 ) && nGrade > 0 && sStageData.HardStarCont == 0)
            {
                UIManager.sPopupItem sMessageBoxPopup = new UIManager.sPopupItem();
                sMessageBoxPopup.StartUI = UIManager.eUI.UI_WaitingRoom;
                sMessageBoxPopup.Type = NOTICE_TYPE.MESSAGE_BOX; //[!] 캔슬 버튼만 파는 팝업.
                sMessageBoxPopup.strText = GameDefine.GetLocalText(35);
                UIManager.Instance.AddPopup(sMessageBoxPopup);
            }

            i = 0;

    		
    		// Shows and animates the first nGrade stars and hides the rest, so an nGrade above the
    		// array length just shows all of them. Mission text uses the Korean or the English
    		// script depending on GameDefine.bIsKorean.
    		for(int j = 0; j < _arrStarGrade.Length; ++j)
    		{
    		    if (j < nGrade)
    		    {
                    _arrStarGrade[j].enabled = true;
                    _arrStarGrade[j].GetComponent<TweenScale>().enabled = true;
                    _arrStarGrade[j].GetComponent<TweenRotation>().enabled = true;
                    _arrStarGrade[j].GetComponent<TweenAlpha>().enabled = true;
                }
                else
                {
                    _arrStarGrade[j].enabled = false;
                    _arrStarGrade[j].GetComponent<TweenScale>().enabled = false;
                    _arrStarGrade[j].GetComponent<TweenRotation>().enabled = false;
                    _arrStarGrade[j].GetComponent<TweenAlpha>().enabled = false;
                }

                if(starMission[j] != null)
                {
                    if(GameDefine.bIsKorean == true)
                        starMission[j].text = GameDefine.currStageMission[j].szScript;
                    else
                        starMission[j].text = GameDefine.currStageMission[j].szScript_EN;
                }
    		}

    		// Records the last played stage in prefs and in the player info, then saves this run's
    		// grade and boosted score. The server request below reads stage data after this save.
    		ObscuredPrefs.SetInt("LastPlayStage", (int)GameDefine.nCurStageNumber);
    		GameDefine._playerInfo.PlayerLastPlayStage = GameDefine.nCurStageNumber;
    		GameDefine.SaveStageData(nGrade, (int)fScore);
        }
        else
        {
            // A failure is logged with value 0, and the restart button is offered.
            NetworkManager.Instance.googleAnalytics.LogEvent("Stage", "Fail", "Stage" + ((int)GameDefine.nCurStageNumber + 1).ToString(), 0);
            // Random.Range with int arguments excludes the upper bound, so nSound is 0 or 1 and
            // each defeat sound has an equal chance.
            int nSound = Random.Range(0,2);
            btnRestart.SetActive(true);

            if(nSound == 0)
            {
                SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.GameOver);    
            }
            else
            {
                SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.I_BE_BACK);    
            }
        }   

        if (_scoreLabel != null)
        {
            // The score label counts up to the boosted score, and ScoreTweenFinish then adds digit
            // grouping.
            _scoreLabel.GetComponent<TweenCount>().AddCount((int)fScore);
        }

        int nGold = 0;
        if (_goldLabel != null)
        {
            // Gold collected in the stage is floored, shown, added to the stored total, and reset
            // to 0 so it is not added twice. This happens only when the label is assigned;
            // otherwise 0 is posted as getcoin.
            nGold =  Mathf.FloorToInt(GameDefine.nGetGameCoin);
            _goldLabel.text = GameDefine.GetStringByCurrency(nGold);
            int nSaveGem = ObscuredPrefs.GetInt("MyTotalCoin");
            ObscuredPrefs.SetInt("MyTotalCoin", nSaveGem + nGold);
            GameDefine.nGetGameCoin = 0;
        }

        if (_maxHitLabel != null)
        {
            _maxHitLabel.text = GameDefine.GetStringByCurrency((int)GameDefine.nMaxComboCount);
        }

        if (comboAndPanjung[0] != null) //[!] 하이크리티컬 , 크리티컬 터치.
        {
            // The first label combines the PERFECT and CRITICAL counts. The others each show one
            // evaluation, in the order EXCELLENT, GREAT, GOOD, MISS.
            comboAndPanjung[0].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.PERFECT] + gm.result.eval_count[(int)EVALUATION.CRITICAL]);
        }
        if (comboAndPanjung[1] != null) //[!] 굿터치
        {
            comboAndPanjung[1].text = GameDefine.GetStringByCurrency( gm.result.eval_count[(int)EVALUATION.EXCELLENT] );
        }
        if (comboAndPanjung[2] != null)  //[!] 배드
        {
            comboAndPanjung[2].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.GREAT]);
        }
        if (comboAndPanjung[3] != null)  //[!] 미스 
        {
            comboAndPanjung[3].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.GOOD]);
        }
        if (comboAndPanjung[4] != null)  //[!] 파서 
        {
            comboAndPanjung[4].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.MISS]);
        }

        #region --[!] 서버 결과 저장.
        StageInfoData stageData = GameDefine.GetStageData((int)GameDefine.nCurStageNumber);
        // mission joins the three difficulty star counts, so counts of 3, 1 and 0 give "310".
        // point is the boosted score, and playerexp is the floored experience earned, which is 0
        // at the level cap.
        parameters.Add("mission", string.Format("{0}{1}{2}", stageData.NomalStarCont.ToString(), stageData.HardStarCont.ToString(),
            stageData.EXHardStarCont.ToString()));
        parameters.Add("point", ((int)fScore).ToString());
        parameters.Add("getcoin", nGold.ToString());
        parameters.Add("playerexp", Mathf.FloorToInt(fGetExp).ToString());
        NetworkManager.Instance.POST(NetWorkID.StageEnd, "/stage/end", parameters);
        #endregion

        // The panel is activated only after all labels and tweens are set up. Two seconds later,
        // ScoreSoundStop plays the level-up sound.
        NGUITools.SetActive(gameObject, true);
        Invoke("ScoreSoundStop", 2);
	}

    public void ScoreTweenFinish()
    {
        Debug.Log("Result Finish!!");
        // int.Parse needs the label to hold plain digits. After formatting, a score of 1000 or
        // more reads with a group separator, so this must not run again on the formatted text.
        _scoreLabel.text = string.Format("{0:n0}", int.Parse(_scoreLabel.text));
    }

    void ScoreSoundStop()
    {
        SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.UpgradeLevelUp);
    }

    public void OnShareVideo()
    {
        // Opens Everyplay's sharing dialog for the clip whose recording StartResult stopped.
        Everyplay.ShowSharingModal();
    }

    public void SetNewRecode()
    {
        // Turns on the new-record badge; Initialize hides it again for the next result.
        _NewRecode.SetActive(true);
    }
}
