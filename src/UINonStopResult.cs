/*
 * Runs the results screen at the end of a non-stop run. StartResult fills the labels from the game
 * manager's evaluation counts and applies the level bonus to the score. It also credits coins to
 * the player and saved prefs, animates the experience bar, posts the result to the server and then
 * activates the panel. Hide clears _bInitialized, so the next Show calls Initialize again.
 * OnClickOK loads either the ShowTime scene or the lobby and resets the shared GameDefine mode
 * flags.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UINonStopResult : UIBase
{
	/// <summary>
	/// Values are the slots of _Labels used by StartResult; Max equals the number of slots before
	/// it.
	/// </summary>
	private enum LabelType
	{
		Score = 0,
		Combo = 1,
		Perfect = 2,
		Excellent = 3,
		Great = 4,
		Good = 5,
		Miss = 6,
		Gold = 7,
		Bonus = 8,
		Max = 9
	}

	/// <summary>
	/// StartResult reads slots 0 to 8 and skips null entries, so the array needs at least nine
	/// elements even when some are unassigned.
	/// </summary>
	public UILabel[] _Labels;

	public UISprite _Exp;

	public GameObject _ReplayBtn;

	public GameObject _NewNonRecode;

	public override void Show()
	{
		if (!_bInitialized)
		{
			Initialize();
		}
		// The replay button shows only when the device supports recording and the bRecStart flag
		// is set.
		if (Everyplay.IsRecordingSupported() && (bool)GameDefine.bRecStart)
		{
			_ReplayBtn.SetActive(true);
		}
		else
		{
			_ReplayBtn.SetActive(false);
		}
	}

	public override void Hide()
	{
		NGUITools.SetActive(gameObject, false);
		// Clearing the flag makes the next Show rerun Initialize, which hides the new-record
		// marker again.
		_bInitialized = false;
	}

	public override void Initialize()
	{
		_bInitialized = true;
		_NewNonRecode.SetActive(false);
	}

	public void OnClickOK()
	{
		StopAllCoroutines();
		UIManager.Instance.HideUI(UIManager.eUI.UI_NonStopResult);
		if ((bool)GameDefine.goShowTime)
		{
			// The game UI is hidden and marked uninitialized before the scene load, and the stage
			// number is set one past StageMexCount.
			UIManager.Instance.HideUI(UIManager.eUI.UI_Game);
			UIManager.Instance.GetUIComponent<UIGame>()._bInitialized = false;
			GameDefine.goShowTime = false;
			GameDefine.nCurStageNumber = (int)GameDefine.StageMexCount + 1;
			GameDefine.nCurStageLevel = StageLevel.LEVEL_NORMAL;
			UIManager.Instance.GetNoticeBox().SetShowTimeZone(true);
			Application.LoadLevel("ShowTime");
		}
		else
		{
			UIManager.Instance.GetUIComponent<UILoading>().GoLobby();
		}
		GameDefine.bStopScroll = true;
		GameDefine.bISNonStopMode = false;
		GC.Collect();
	}

	public void StartResult(GameManager gm, float fScore, ref FigureInfo figureInfo)
	{
		StopAllCoroutines();
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// The user id comes from the in-memory id, then from the saved "CenterID", which is also
		// cached; if neither exists, the request carries no userid.
		if (GameDefine._playerInfo.PlayerID != string.Empty)
		{
			parameters.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else if (ObscuredPrefs.HasKey("CenterID"))
		{
			GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
			parameters.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		parameters.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		if (Everyplay.IsRecording())
		{
			Everyplay.StopRecording();
		}
		if (Everyplay.IsRecordingSupported())
		{
			Everyplay.SetMetadata("Stage", "NonStop Stage");
		}
		int nLevelBouns = GameDefine.dicUserLevelInfo[(byte)(int)GameDefine._playerInfo.PlayerLevel].nBonusScore;
		if (_Labels[8] != null)
		{
			_Labels[8].text = string.Format("Level Bonus {0}%", nLevelBouns);
		}
		// Example: a score of 10000 with a bonus of 5 gives 10000 + 10000 * 5 * 0.01 = 10500.
		fScore += fScore * nLevelBouns * 0.01f;
		if (Everyplay.IsRecordingSupported())
		{
			Everyplay.SetMetadata("Score", (int)fScore);
		}
		if (_Labels[0] != null)
		{
			_Labels[0].GetComponent<TweenCount>().AddCount((int)fScore);
		}
		if (_Labels[1] != null)
		{
			_Labels[1].text = GameDefine.GetStringByCurrency((int)GameDefine.nMaxComboCount);
		}
		if (_Labels[2] != null)
		{
			_Labels[2].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.PERFECT] + gm.result.eval_count[(int)EVALUATION.CRITICAL]);
		}
		if (_Labels[3] != null)
		{
			_Labels[3].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.EXCELLENT]);
		}
		if (_Labels[4] != null)
		{
			_Labels[4].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.GREAT]);
		}
		if (_Labels[5] != null)
		{
			_Labels[5].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.GOOD]);
		}
		if (_Labels[6] != null)
		{
			_Labels[6].text = GameDefine.GetStringByCurrency(gm.result.eval_count[(int)EVALUATION.MISS]);
		}
		int nGold = 0;
		// Coins are credited only when the gold label exists; otherwise nGold stays 0 and 0 is
		// posted. Zeroing nGetGameCoin keeps the same coins from being added twice.
		if (_Labels[7] != null)
		{
			nGold = Mathf.FloorToInt(GameDefine.nGetGameCoin);
			_Labels[7].text = GameDefine.GetStringByCurrency(nGold);
			GameDefine._playerInfo.PlayerGameMoney = (ObscuredInt)((int)GameDefine._playerInfo.PlayerGameMoney + nGold);
			ObscuredPrefs.SetInt("GameCoin", (int)GameDefine._playerInfo.PlayerGameMoney);
			ObscuredInt nSaveGem = ObscuredPrefs.GetInt("MyTotalCoin");
			ObscuredPrefs.SetInt("MyTotalCoin", (int)nSaveGem + nGold);
			GameDefine.nGetGameCoin = 0f;
		}
		// byLevel is the next level, capped at the table count. The bar shows progress between the
		// thresholds of byLevel - 1 and byLevel: with thresholds 200 and 500 and 350 exp, it fills
		// (350 - 200) / 300 = 0.5.
		byte byLevel = (byte)((int)GameDefine._playerInfo.PlayerLevel + 1);
		if (byLevel >= GameDefine.dicUserLevelInfo.Count)
		{
			byLevel = (byte)GameDefine.dicUserLevelInfo.Count;
		}
		float fGetExp = 0f;
		if (_Exp != null)
		{
			float fMaxExp = GameDefine.dicUserLevelInfo[byLevel].nExp - GameDefine.dicUserLevelInfo[(byte)(byLevel - 1)].nExp;
			float fCurExp = (int)GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[(byte)(byLevel - 1)].nExp;
			_Exp.fillAmount = fCurExp / fMaxExp;
			if ((int)GameDefine._playerInfo.PlayerLevel < GameDefine.dicUserLevelInfo.Count)
			{
				// A note level of 1 gives a multiplier of 1.0 and a note level of 3 gives 2.0;
				// gained exp is music time times this.
				float fStageBufExp = 1f + 0.5f * (gm.GetNoteLevel() - 1);
				fGetExp = gm.GetBGMManager().GetCurMusicTime() * fStageBufExp;
				// Passive 17 adds a percentage taken from the passive table at the figure's level.
				if (gm.figureInfo.byPassiveA == 17)
				{
					float fEXP_UpPer = fGetExp * (GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1] * 0.01f);
					fGetExp += fEXP_UpPer;
				}
				if ((int)GameDefine._playerInfo.PlayerExp < GameDefine.dicUserLevelInfo[byLevel].nExp)
				{
					float fToMaxExp = GameDefine.dicUserLevelInfo[byLevel].nExp - GameDefine.dicUserLevelInfo[(byte)(byLevel - 1)].nExp;
					float fToCurExp = (int)GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[(byte)(byLevel - 1)].nExp;
					TweenSpriteFillAmount.Begin(_Exp.gameObject, 0.5f, fToCurExp / fToMaxExp);
				}
				else if ((int)GameDefine._playerInfo.PlayerExp >= GameDefine.dicUserLevelInfo[byLevel].nExp)
				{
					if (byLevel >= GameDefine.dicUserLevelInfo.Count)
					{
						TweenSpriteFillAmount.Begin(_Exp.gameObject, 0.5f, 1f);
					}
					else
					{
						_Exp.fillAmount = 0f;
						float fNextMaxExp = GameDefine.dicUserLevelInfo[(byte)(byLevel + 1)].nExp - GameDefine.dicUserLevelInfo[byLevel].nExp;
						float fNextCurExp = (int)GameDefine._playerInfo.PlayerExp - GameDefine.dicUserLevelInfo[byLevel].nExp;
						TweenSpriteFillAmount.Begin(_Exp.gameObject, 0.5f, fNextCurExp / fNextMaxExp);
					}
				}
			}
		}
		parameters.Add("point", ((int)fScore).ToString());
		parameters.Add("getcoin", nGold.ToString());
		parameters.Add("playerexp", Mathf.FloorToInt(fGetExp).ToString());
		// Exp is only reported here and not added to PlayerExp locally.
		NetworkManager.Instance.POST(NetWorkID.NonStageEnd, "/nonstop/end", parameters);
		NGUITools.SetActive(gameObject, true);
		Invoke("ScoreSoundStop", 2f);
	}

	public void ScoreTweenFinish()
	{
		// Called when the score count tween ends; the label must hold a plain integer, which is
		// reformatted with group separators.
		_Labels[0].text = string.Format("{0:n0}", int.Parse(_Labels[0].text));
	}

	private void ScoreSoundStop()
	{
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.UpgradeLevelUp);
	}

	public void OnShareVideo()
	{
		Everyplay.ShowSharingModal();
	}

	public void SetNewRecode()
	{
		// Initialize hides this marker again on the next Show.
		_NewNonRecode.SetActive(true);
	}
}
