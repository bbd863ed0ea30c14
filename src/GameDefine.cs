/*
 * Holds the game's global state as static members: table data loaded into keyed dictionaries,
 * session flags and counters, and the player's info object. Per-stage progress is kept as a digit
 * string in `_playerInfo._StageNum`: `GetStageData` parses it, `SaveStageData` rebuilds it and
 * persists it through `ObscuredPrefs`, and the quest and figure checks read it back. During play,
 * `SetSkill` and `SetMission` prepare counters that `CalcSkillCondition` and
 * `CalcStageMissionCondition` count down as events arrive. `QuestCheck` compares quest targets
 * against progress, records results in the private `m_MyQuest` list, and can raise a reward mark
 * on the waiting-room UI. `GetQuestString` and `SaveQuestFile` serialize that list for the
 * network.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

//////// <summary>
//////// 게임 정의 및 Tupple 선언
//////// </summary>
public static class GameDefine
{


	/// <summary>
	/// The enum values line up with the integers stored in `nCurStageLevel`, so a cast converts
	/// between the two.
	/// </summary>
	public enum eStageLevel { Normal = 0, Hard = 1, EX_Hard = 2 }	// nCurStageLevel 값 (0: Normal, 1: Hard, 2: Extreme)


	/// <summary>
	/// The `Obscured*` types come from the anti-cheat library imported above; they convert
	/// implicitly to and from their plain types, which is why later code casts them to `int` before
	/// comparing.
	/// </summary>
	public static ObscuredBool bCenterLogin = false;
	public static ObscuredBool bLogin = false;
	public static ObscuredBool bIsGuest = false;
	public static ObscuredBool bTestCritical = false;
	public static ObscuredBool bUseAssetBundle = false;

	public static ObscuredBool bPlayerDie = false;
	public static ObscuredBool bStopScroll = true;
	public static ObscuredBool bRestartGame = false;
	public static ObscuredBool bDBLoader = false;
	public static ObscuredBool bShowTime = false;
	public static ObscuredBool bTestMap = false;
	public static ObscuredBool bBoss = false;
	public static ObscuredBool bBossDie = false;
	public static ObscuredBool bTestPool = true;
	public static ObscuredInt nTutorial = 0;
	public static ObscuredBool bLoadedUI = false;
	public static ObscuredBool bVungleAD = false;

	public static ObscuredBool bIOSPayments = false;
	public static ObscuredBool bIsKorean = false;
	public static ObscuredBool bIOSAchievementLoad = false;

	public static ObscuredBool bISNonStopMode = false;	

	public static ObscuredBool bRecStart = false;

	public static float nGetGameCoin = 0;
	public static ObscuredInt nComboCount = 0;
	public static ObscuredInt nMaxComboCount = 0;
	public static ObscuredInt nCurStageNumber = 0;
	/// <summary>
	/// The starting value of -1 matches none of the `eStageLevel` values, so `SaveStageData`
	/// updates no star digit until a level has been set.
	/// </summary>
	public static ObscuredInt nCurStageLevel = -1; // 0: Normal, 1: Hard, 2:Extreme
	/// <summary>
	/// Used as the number of stages when the star trophies in `QuestCheck` add up stars, so it must
	/// not exceed the number of entries in `_playerInfo._StageNum`.
	/// </summary>
	public static ObscuredInt StageMexCount = 23;

	public static ObscuredBool goShowTime = false;

	public static ObscuredString AppVersion = "001002009";
	public static ObscuredInt MaxTicket = 5;
	public static DateTime SeverTicketTime;

	public static readonly ObscuredInt MaxADCount = 25;

	public static bool firstLobby = false;
	public static bool VungleADCach = false;
	public static bool bAttendSend = false;
	public static bool bPackageItemView = false;
	public static Sprite _PackagePopupImage = null;

	//캐릭터 데이터 전역 변수
	public static Dictionary<int, FigureInfo> dicCharacterInfo = new Dictionary<int, FigureInfo>();

	//스킬 데이터 전역 변수
	public static readonly Dictionary<int, Skill> dicSkillInfo = new Dictionary<int, Skill>();

	//미션 데이터 전역 변수
	public static readonly Dictionary<int, StageMission> dicStageMissionInfo = new Dictionary<int, StageMission>();

	//수비 스킬 전역 변수
	public static readonly Dictionary<byte, Defense> dicDefenseInfo = new Dictionary<byte, Defense>();

	//크리티컬 스킬 전역 변수
	public static readonly Dictionary<byte, Critical> dicCriticalInfo = new Dictionary<byte, Critical>();
	
	//보너스타임 스킬 전역 변수
	public static readonly Dictionary<byte, BonusTime> dicBonusTimeInfo = new Dictionary<byte, BonusTime>();
	
	//캐릭터 타입별 데이터
	public static readonly Dictionary<byte, FigureType> dicFigureTypeInfo = new Dictionary<byte, FigureType>();

	//패시브 스킬 데이터
	public static readonly Dictionary<byte, Passive> dicPassiveInfo = new Dictionary<byte, Passive>();

	//유저 레벨별 데이터
	public static readonly Dictionary<byte, UserLevel> dicUserLevelInfo = new Dictionary<byte, UserLevel>();

	//다이얼로그 데이터
	public static readonly Dictionary<int, Dialogue> dicDialogueInfo = new Dictionary<int, Dialogue>();

    //스테이지 데이터 
    public static readonly Dictionary<int, stage> dicStageInfo = new Dictionary<int, stage>();
	/// <summary>
	/// Separate from `dicStageInfo` above, and keyed by int with `StageData` values.
	/// </summary>
	public static readonly Dictionary<int, StageData> dicStageInfoData = new Dictionary<int, StageData>();

    //펫  데이터 
	public static readonly Dictionary<int, PetInfo> dicPetInfo = new Dictionary<int, PetInfo>();

	//로컬 텍스트 데이터
	public static readonly Dictionary<int, LocalString> dicLocalText = new Dictionary<int, LocalString>();

	//Trophy 텍스트 데이터
	public static Dictionary<int, TrophyData> dicTrophyData = new Dictionary<int, TrophyData>();

	//Tip 텍스트 데이터	
	public static readonly Dictionary<int, TipData> dicTipData = new Dictionary<int, TipData>();

	//그림 일러스트 데이터
	public static readonly Dictionary<int, Drow> dicDrowInfo = new Dictionary<int, Drow>();

	// 캐릭터 비용
	public static readonly Dictionary<int, FigureCost> dicFigureCostInfo = new Dictionary<int, FigureCost>();

	public static readonly Dictionary<int, string> dicDrowObject = new Dictionary<int, string>();
	
	/// <summary>
	/// Three gacha tables share the `PetGacha` record type and differ only in which table a draw
	/// uses.
	/// </summary>
	public static readonly Dictionary<int, PetGacha> dicPetCoinGacha = new Dictionary<int, PetGacha>();
	public static readonly Dictionary<int, PetGacha> dicPetCashGacha = new Dictionary<int, PetGacha>();
	public static readonly Dictionary<int, PetGacha> dicPet100CashGacha = new Dictionary<int, PetGacha>();


	/// <summary>
	/// Keys are read as 1..Count by `QuestCheck`, so quest ids must be consecutive and start at 1.
	/// </summary>
	public static Dictionary<int, QuestData> dicQuesetData =new Dictionary<int, QuestData>();

	// non-stop node data
	public static List<NonStopInfo> NonstopNonmalList = new List<NonStopInfo>();
	/// <summary>
	/// One non-stop note list per difficulty, in the same order as `eStageLevel`.
	/// </summary>
	public static List<NonStopInfo> NonstopHardList = new List<NonStopInfo>();
	public static List<NonStopInfo> NonstopExHardList = new List<NonStopInfo>();


    //현재 스킬 인덱스
    public static int nSkillIndex = 0;
    //플레이어 스킬
    public static Skill currMySkill;
    //스킬 사용 카운트
	public static byte bySkillCount = 0;
    //스킬 사용 완료 여부
	public static ObscuredBool bSkillUseComplete = false;

    //Beat 오차범위
	public static ObscuredInt nBeatControl = 0;
    //가이드 마크가 지나갈 프레임
	public static ObscuredInt nFrameCheck = 0;

	/// <summary>
	/// Set by `QuestCheck` whenever any quest is complete, whether newly or already; it decides
	/// whether the reward mark is shown.
	/// </summary>
	public static ObscuredBool bQuestComplete = false;

	public static AssetBundle SoundAsset = null;
	public static AssetBundle SFXSoundAsset = null;
	public static AssetBundle ScenesAsset = null;
	public static AssetBundle NonstopNoteAsset = null;
	public static AssetBundle GameTableAsset = null;

	/// <summary>
	/// Per-quest completion state (0, 1 or 2) keyed by `nID`; filled by `AddQuestResult` and
	/// `QuestCheck`, and serialized by `GetQuestString`.
	/// </summary>
	private static List<QuestResult> m_MyQuest = new List<QuestResult>();

	public static PlayerInfo _playerInfo = new PlayerInfo();



	//////// <summary>
	//////// 스킬 셋팅
	//////// </summary>
	//////// <param name='index'>
	//////// 인덱스
	//////// </param>
	//////// <param name='skill'>
	//////// 가져올 스킬
	//////// </param>
	public static void SetSkill(int index, out Skill skill)
	{
		// Remembered so that `CalcSkillCondition` can reload the same skill once all of its
		// counters reach zero.
		nSkillIndex = index;
		// Always returns a fresh object with its own 15-slot counter array, so counting down never
		// changes the template stored in `dicSkillInfo`.
		skill = new Skill();
		// Fixed at 15 slots to match the loop in `CalcSkillCondition`; a template array longer
		// than 15 would overflow it in the copy loop below.
		skill.bySkillCondition = new byte[15];

		Skill OutSkill;
		// If the index is missing, the skill keeps default fields and all-zero counters, so the
		// next `CalcSkillCondition` call finds a sum of 0 and re-runs this lookup.
		if (dicSkillInfo.TryGetValue(index, out OutSkill))
		{

			skill.nID = OutSkill.nID;
			skill.szSkillMaterial = OutSkill.szSkillMaterial;
			skill.fPosY = OutSkill.fPosY;

			// The counters are copied element by element into the new array instead of sharing the
			// template's array, so decrements stay local to `currMySkill`.
			for (int i = 0; i < OutSkill.bySkillCondition.Length; ++i)
			{
                skill.bySkillCondition[i] = OutSkill.bySkillCondition[i];
			}

			skill.szScript = OutSkill.szScript;
		}

	}

    //////// <summary>
    //////// 스킬 성공 또는 미스에 따른 조건 계산
    //////// </summary>
    public static void CalcSkillCondition(SKILLCONDITION skillCondition)
    {
		// Once the skill has been marked used, hits and misses no longer change its counters.
		if (bSkillUseComplete) return;

        // Counters stop at zero, so repeated events of a type that is already satisfied do
        // nothing.
        if (currMySkill.bySkillCondition[(int)skillCondition] > 0)
        {
			currMySkill.bySkillCondition[(int)skillCondition]--;
        }

		// Sums every counter; the skill is ready only when each of the 15 counters is zero. For
		// example, counters {2,0,…} need two events of type 0 before the sum reaches 0.
		byte checkCondition = 0;
        for (int i = 0; i < 15; i++)
        {
			checkCondition += currMySkill.bySkillCondition[i];
        }

        // 버튼 호출
        if (checkCondition == 0)
        {
            // Marks one skill use as available; the reload below then restores the full counters
            // for the next round.
            bySkillCount = 1;
            // 스킬 재설정
            SetSkill(nSkillIndex, out currMySkill);
        }
    }

	/// <summary>
	/// The three missions of the current stage; `byStar[i]` records whether `currStageMission[i]`
	/// has been met.
	/// </summary>
	public static StageMission[] currStageMission = new StageMission[3];
	public static byte[] byStar = new byte[3];

    //////// <summary>
    //////// 미션 셋팅
    //////// </summary>
    //////// <param name='nID'>
    //////// 인덱스
    //////// </param>
    //////// <param name='index'>
    //////// 1~3019
    //////// </param>
    //////// <param name='stageMission'>
    //////// Stage mission.
    //////// </param>
    public static void SetMission(int nID, int index, out StageMission stageMission)
    {
		// 별점 미션 초기화
		byStar[0] = 0;
		// All three stars are cleared before each new mission is set up; otherwise
		// `CalcStageMissionCondition` could return early with stars left over from the previous
		// stage.
		byStar[1] = 0;
		byStar[2] = 0;

        // The result goes only to the out parameter; `currStageMission` is not assigned here.
        stageMission = new StageMission();

        StageMission OutStageMission;
        // An unknown `nID` leaves a default mission with condition 0, which
        // `CalcStageMissionCondition` counts as met on its next call.
        if (dicStageMissionInfo.TryGetValue(nID, out OutStageMission))
        {
            stageMission.nID = OutStageMission.nID;
            stageMission.missionType = OutStageMission.missionType;
            stageMission.name = OutStageMission.name;
            stageMission.szScript = OutStageMission.szScript;
            stageMission.szScript_EN = OutStageMission.szScript_EN;
            // The condition is the remaining count, which `CalcStageMissionCondition` decrements
            // toward 0.
            stageMission.byMissionCondition = OutStageMission.byMissionCondition;
        }
    }

	//////// <summary>
	//////// 미션 성공 또는 미스에 따른 조건 계산
	//////// </summary>
    public static void CalcStageMissionCondition(MISSION missionCondition, string name = null)
    {
        // Nothing changes once all three stars are earned.
        if (byStar[0] == 1 && byStar[1] == 1 && byStar[2] == 1)
            return;

		// Each call updates every mission whose type matches the event, so two missions of the
		// same type both count the same event.
		for (int i = 0; i < 3; ++i)
		{
			// 보스 또는 몬스터 미션(파괴 미션은 몬스터 미션과 동일)
			if (currStageMission[i].missionType == missionCondition.ToString())
			{
				switch (missionCondition)
				{
				    case MISSION.MISSION_Monster:
					{
						// Only kills of the monster named in the mission count; `CompareTo`
						// returns 0 only for an equal name.
						if (currStageMission[i].name.CompareTo(name) == 0)
						{
							if (currStageMission[i].byMissionCondition > 0)
								currStageMission[i].byMissionCondition--;
						}
					}
					break;
					case MISSION.MISSION_Finish:
					{
						// Reaching the finish meets the mission at once, whatever count was left.
						currStageMission[i].byMissionCondition = 0;
					}
					break;
					// Nothing happens here; the star for this type can only come from the
					// condition-zero check below.
					case MISSION.MISSION_NoMiss: //Stage Result 에서 검사
					{
						
					}
					break;
					case MISSION.MISSION_Hit:
					case MISSION.MISSION_Smash:
					case MISSION.MISSION_Perfect:
					{
						if (currStageMission[i].byMissionCondition > 0)
							currStageMission[i].byMissionCondition--;
					}
					break;
					case MISSION.MISSION_Combo:
					{
                        // Met only if the best combo reaches the target. For example, max combo 50
                        // against target 30 sets the condition to 0, while 20 against 30 leaves it
                        // unchanged; a max combo of 0 never counts.
                        if ((int)nMaxComboCount != 0 && (int)nMaxComboCount >= currStageMission[i].byMissionCondition)
                        {
							if (((int)nMaxComboCount - currStageMission[i].byMissionCondition) >= 0)
                            	currStageMission[i].byMissionCondition = 0;
                        }
					}
					break;
					case MISSION.MISSION_Star: 
					{
						//Stage 결과창에 들어오기전 UISongSelect에서 검사
						if (currStageMission[i].byMissionCondition > 0)
							currStageMission[i].byMissionCondition--;
					}
					break;
				}
			}

            // This check runs for every slot, not only matched ones, so a mission that is already
            // at 0 (including an unfound mission) earns its star on any call.
            if (currStageMission[i].byMissionCondition == 0)
            {
                byStar[i] = 1;
            }
		}

    }

    public static string GetStringByCurrency(int nNumber)
    {

        // Groups thousands and shows at least one digit: 1234567 gives "1,234,567" and 0 gives
        // "0"; the separator follows the current culture.
        return string.Format("{0:###,##0}", nNumber);
    }

    public static string GetStreamingAssetDirectoryPath()
    {
        string path;
        // 안드로이드인 경우
        if (Application.platform == RuntimePlatform.Android)
        {
            path = "jar:file://" + Application.dataPath + "!/assets/";
        }
        // 아이폰인 경우
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = "file://" + Application.dataPath + "/Raw/";
        }
        // 나머지는
        else
        {
            path = Application.dataPath + "/StreamingAssets/";
        }
        return path;
    }

    /// <summary>
    /// The stored string is one digit each for normal, hard and extreme stars, followed by the best
    /// score. For example, "3205400" gives stars 3, 2 and 0 with best score 5400.
    /// </summary>
    public static StageInfoData GetStageData(int nStageID)
    {
        StageInfoData Score;

        Score = new StageInfoData();
		// Used when the stage has no saved entry, so an unplayed stage reads as zero stars and
		// score 0.
		string ScoreInfo = "0000";
		// 저장된 StageNumber가 있을 때
		if (!_playerInfo._StageNum[nStageID].Equals(string.Empty))
			ScoreInfo = (string)_playerInfo._StageNum[nStageID];

		// Relies on each star count being exactly one digit; a longer count would shift every
		// field after it.
		Score.NomalStarCont = int.Parse(ScoreInfo.Substring(0, 1));
		Score.HardStarCont = int.Parse(ScoreInfo.Substring(1, 1));
		Score.EXHardStarCont = int.Parse(ScoreInfo.Substring(2, 1));
		Score.BestScore = int.Parse(ScoreInfo.Substring(3));
        return Score;
    }

    /// <summary>
    /// Rebuilds the stage string from the saved values, replacing only the current difficulty's
    /// star digit (when higher) and the best score (when higher). For example, saved "1002000",
    /// normal, 3 stars, score 1500 gives "3002000".
    /// </summary>
    public static void SaveStageData(int nStarCount, int Score)
    {
        StageInfoData stageData = GameDefine.GetStageData((int)nCurStageNumber);
        string strInfo = string.Empty;

        // 노말에서 별 개수가 저장 값보다 높은 경우
        if ((int)nCurStageLevel == StageLevel.LEVEL_NORMAL && stageData.NomalStarCont < nStarCount)
        {
            strInfo = nStarCount.ToString();
        }
        else
        {
            strInfo = stageData.NomalStarCont.ToString();
        }

        // 하드에서 별 개수가 저장 값보다 높은 경우
        if ((int)nCurStageLevel == StageLevel.LEVEL_HARD && stageData.HardStarCont < nStarCount)
        {
            strInfo += nStarCount.ToString();
        }
        else
        {
            strInfo += stageData.HardStarCont.ToString();
        }

        // 익스트림 하드에서 별 개수가 저장 값보다 높은 경우
        if ((int)nCurStageLevel == StageLevel.LEVEL_EXTREAM && stageData.EXHardStarCont < nStarCount)
        {
            strInfo += nStarCount.ToString();
        }
        else
        {
            strInfo += stageData.EXHardStarCont.ToString();
        }

        // Best Score가 저장값보다 큰 경우
        if (stageData.BestScore < Score)
        {
            strInfo += Score.ToString();
        }
        else
        {
            strInfo += stageData.BestScore.ToString();
        }
		
        // Updates the in-memory copy first, so `GetStageData` and `QuestCheck` see the new values
        // without reloading prefs.
        _playerInfo._StageNum[(int)nCurStageNumber] = strInfo;
		// Persisted under the key "stage_" followed by the stage number; the string concatenation
		// uses that number's text form.
		ObscuredPrefs.SetString("stage_" + nCurStageNumber, strInfo);

        _playerInfo.ResetStageClearCount();
	}

	/// <summary>
	/// Picks the Korean or English text based on `bIsKorean`; an id missing from `dicLocalText`
	/// throws from the dictionary indexer.
	/// </summary>
	public static string GetLocalText(int nID)
	{
		string strText = string.Empty;
		if (bIsKorean)
			strText = dicLocalText[nID].StrKorean;
		else
			strText = dicLocalText[nID].StrEnglish;

		return strText;
	}
	
	public static void NewFigureCheck()
	{
		// Each character is the level of the figure whose id equals its position, and "0" means
		// the figure is not owned.
		string strFigure = ObscuredPrefs.GetString("MyFigures");
		
		FigureInfo sFigureInfo;
		
		int count = strFigure.Length;
		for(int i = 0;i<count; i++)
		{
			int nLevel = int.Parse(strFigure.Substring(i,1));
			
			if(nLevel == 0)
			{
				// Looks up `dicCharacterInfo` by every key from 0 to Count-1, so character keys
				// must be exactly those numbers.
				int nCharMaxCount = dicCharacterInfo.Count;
				
				for(int j = 0;j<nCharMaxCount;j++)
				{				
					if(dicCharacterInfo[j].nID == i)
					{
						sFigureInfo = dicCharacterInfo[j];
						bool bUnlock = false;
						
						if(sFigureInfo.szLockType.Equals("stage_normal"))
						{
							// `nLockCount` counts stages from 1, while `GetStageData` indexes from
							// 0, hence the -1. For example, a lock count of 3 checks stage index
							// 2.
							StageInfoData scoreInfo = GetStageData(sFigureInfo.nLockCount-1);
							if(scoreInfo.NomalStarCont > 0)
								bUnlock = true;
						}
						else if(sFigureInfo.szLockType.Equals("stage_hard"))
						{
							StageInfoData scoreInfo = GetStageData(sFigureInfo.nLockCount-1);
							if(scoreInfo.HardStarCont > 0)
								bUnlock = true;
						}
						else if(sFigureInfo.szLockType.Equals("stage_EXhard"))
						{
							StageInfoData scoreInfo = GetStageData(sFigureInfo.nLockCount-1);
							if(scoreInfo.EXHardStarCont > 0)
								bUnlock = true;
						}
						else if(sFigureInfo.szLockType.Equals("user_level") &&
						        sFigureInfo.nLockCount <= ((int)_playerInfo.PlayerLevel))
						{
							bUnlock = true;
						}
						
						if(bUnlock)
						{
							// Stops at the first unowned figure whose condition is met; one mark
							// is enough, so the other figures are not checked.
							UIManager.Instance.GetUIComponent<UIWaitingRoom>().SetNewCharMark();
							
							return;
						}
					}
				}
			}
		}
	}

	public static void SaveQuestFile()
	{	
		// Sends the encoded quest string produced by `GetQuestString` to the lobby under the
		// "quest" key.
		NetworkManager.Instance.SendLobbySelect("quest",GetQuestString());
	}

	public static string GetQuestString()
	{
		// 퀘스트 리스트에 들어가 있는 인덱스 확인하여 파일에 저장
		char[] arrQuest = new char[m_MyQuest.Count + 1];
		// Position 0 is filled with '0', and each quest writes its state at the position equal to
		// its `nID`. For example, quests 1 (state 2) and 2 (state 0) give "020".
		arrQuest[0] = '0';
		for(int i = 0; i < m_MyQuest.Count; i++)
		{
			if(m_MyQuest[i].Complete == 0)
			{	
				// `nID` must fall in 1..Count; a position that no quest writes stays as the '\0'
				// character.
				arrQuest[m_MyQuest[i].nID] = '0';
			}
			else if(m_MyQuest[i].Complete == 1)
			{	
				arrQuest[m_MyQuest[i].nID] = '1';
			}
			else if(m_MyQuest[i].Complete == 2)
			{	
				arrQuest[m_MyQuest[i].nID] = '2';
			}
			else
			{	
				// Any state outside 0..2 is written as '0'.
				arrQuest[m_MyQuest[i].nID] = '0';
			}

		}
		return new string(arrQuest);
	}

	/// <summary>
	/// A coroutine that yields once, for one frame, and then ends without loading anything.
	/// </summary>
	public static IEnumerator LoadQuestFile()
	{	
		yield return null;
	}
	
	// 결과가 0 보다 커야 함
	public static QuestResult FindQuestResult(int nID)
	{
		// Linear search by id; returns the first match, or null if there is none.
		int nLen = m_MyQuest.Count;
		
		for(int i =0; i<nLen;i++)
		{
			if(m_MyQuest[i].nID == nID)
			{
				return m_MyQuest[i];
			}
		}
		
		return null;
	}
	
	public static void AddQuestResult(QuestResult pQR)
	{
		// Appends without checking for an existing entry with the same `nID`.
		m_MyQuest.Add(pQR);
	}
	
	public static void UpdateQuestResult(QuestResult pQR)
	{
		// Replaces the first entry with a matching `nID`; if no entry matches, nothing changes and
		// the result is not added.
		int nLen = m_MyQuest.Count;
		
		for(int i =0; i<nLen;i++)
		{
			if(m_MyQuest[i].nID == pQR.nID)
			{
				m_MyQuest[i] = pQR;
				return;
			}
		}
	}

	
	/// <summary>
	/// Android strips the last folder from the persistent data path; platforms other than iOS and
	/// Android resolve into the project's `Resources/GameTable` folder.
	/// </summary>
	private static string pathForDocumentsFile(string filename)
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			string path = Application.persistentDataPath;

			return Path.Combine(path, filename);
		}
		else if( Application.platform == RuntimePlatform.Android)
		{
			
			// Find the true data path, even if we are mounted on the sdcard
			string path = Application.persistentDataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			
			return Path.Combine(path, filename);
		}
		else
		{
			string path = Application.dataPath + "/Resources/GameTable/";
			return Path.Combine(path, filename);
		}

	}
	
	
	// 퀘스트를 체크할 시점은?
	// 싱글에서는 그 라운드의 결과를 정산했을때
	// 멀티에서는 3라운드의 결과를 정산했을때
	public static void QuestCheck()
	{
		// Walks the quest keys 1..Count. Each quest that is not yet complete is tested against its
		// type's target, and a passing quest is marked complete in both `dicQuesetData` and
		// `m_MyQuest`.
		int nLen = dicQuesetData.Count;
		// Reset on each call, so the mark reflects only this pass.
		bQuestComplete = false;
		for(int i = 0;i<nLen;i++)
		{
			int nIndex = i+1;
			
			// A key missing from 1..Count throws here.
			QuestData pData = dicQuesetData[nIndex];
			
			QuestResult pQR = FindQuestResult(pData.nID);
			
			
			// A quest with no saved result gets a new entry with state 0; it is added to the list
			// only if the quest passes.
			if(pQR == null)
			{
				pQR = new QuestResult();
				pQR.nID = nIndex;
				pQR.Complete = 0;
			}
			
						
			// Quests already marked complete skip the checks and only raise the flag in the else
			// branch below.
			if(pData.bComplete == 0)
			{
				switch(pData.strType)
				{
					// 노말 스테이지 클리어 임지 검사
				case "stage_normal_clear":
					{
                    // `nCount2` is the target stage counted from 1, and `nCount` is the goal
                    // compared against that stage's stored value.
                    string strClearInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
					// A stage that was never saved is skipped, and the quest stays incomplete.
					if (strClearInfo == string.Empty)
						break; 
					int nClearCount = int.Parse(strClearInfo.Substring(0, 1));
					// 노멀 스테이지 클리어 별 개수가 목표보다 같거나 높으면
                    if (pData.nCount <= nClearCount)
					{
						bQuestComplete = true;
						
						pData.bComplete = 1;						
						// The changed record is written back into the dictionary so the stored
						// entry shows it as complete.
						dicQuesetData[nIndex] = pData;

						// `pQR` came from `FindQuestResult`, so it is already in the list and only
						// its state is updated; a freshly created one is added instead.
						if (m_MyQuest.Contains(pQR))
						{
							int i2 = m_MyQuest.IndexOf(pQR);
							m_MyQuest[i2].Complete = 1;
						}
						else
						{
							pQR.Complete = 1;
							m_MyQuest.Add(pQR);
						}

					}
					}
					break;
					// 노말 스테이지 최대 점수
				case "stage_normal_score":
					{				
						string strScoreInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
						if (strScoreInfo == string.Empty)
							break;

						// Score quests read the shared best score after the three star digits, the
						// same value for every difficulty.
						int nScoreCount = int.Parse(strScoreInfo.Substring(3));
						// 노말 스테이지 최고 점수가 목표보다 같거나 높으면
                        if (pData.nCount <= nScoreCount)
                        {
							bQuestComplete = true;
							
                            pData.bComplete = 1;
                            dicQuesetData[nIndex] = pData;

							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
                        }
					}
					break;
					// 노말 스테이지 보스 클리어
				case "stage_normal_boss":
					{
						string strBossInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
                        if (strBossInfo == string.Empty)
                            break;

						// Boss quests read the same normal star digit as the normal clear quest.
						int nBossCount = int.Parse(strBossInfo.Substring(0, 1));
						// 노말 스테이지 보스 클리어 별 개수가 목표보다 같거나 높으면
                        if (pData.nCount <= nBossCount)
                        {
							bQuestComplete = true;
							
                            pData.bComplete = 1;
                            dicQuesetData[nIndex] = pData;

							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
                        }
					}
					break;
					// 하드 스테이지 클리어 유무
				case "stage_hard_clear":
					{
                        string strClearInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
                        if (strClearInfo == string.Empty)
                            break;

						// The second digit holds the hard-level stars.
						int nHardCount = int.Parse(strClearInfo.Substring(1, 1));
						// 하드 스테이지 클리어 별 개수가 목표보다 같거나 높으면
                        if (pData.nCount <= nHardCount)
                        {
							bQuestComplete = true;
							
                            pData.bComplete = 1;
                            dicQuesetData[nIndex] = pData;

							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
                        }
					}
					break;
					// 하드 스테이지 최대 점수
				case "stage_hard_score":
					{
						string strScoreInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
                        if (strScoreInfo == string.Empty)
                            break;

						int nScoreCount = int.Parse(strScoreInfo.Substring(3));
						// 하드 스테이지 최고 점수가 목표보다 같거나 높으면
                        if (pData.nCount <= nScoreCount)
                        {
							bQuestComplete = true;
							
                            pData.bComplete = 1;
                            dicQuesetData[nIndex] = pData;

							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
                        }
					}
					break;
					// 하드 스테이지 보스 클리어
				case "stage_hard_boss":
					{
                        string strBossInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
                        if (strBossInfo == string.Empty)
                            break;

						// Reads the same hard star digit as the hard clear quest.
						int nBossCount = int.Parse(strBossInfo.Substring(1, 1));
						// 하드 스테이지 보스 클리어 별 개수가 목표보다 같거나 높으면
                        if (pData.nCount <= nBossCount)
                        {
							bQuestComplete = true;
							
                            pData.bComplete = 1;
                            dicQuesetData[nIndex] = pData;

							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
                        }
					}
					break;
					// 익스 스테이지 클리어 유무
				case "stage_extreme_clear":
					{
                        string strClearInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
                        if (strClearInfo == string.Empty)
                            break;

						// The third digit holds the extreme-level stars.
						int nExCount = int.Parse(strClearInfo.Substring(2, 1));
						// 익스 스테이지 클리어 별 개수가 목표보다 같거나 높으면
                        if (pData.nCount <= nExCount)
                        {
							bQuestComplete = true;
							
                            pData.bComplete = 1;
                            dicQuesetData[nIndex] = pData;
							

							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
                        }
					}
					break;
					// 익스 스테이지 최대 점수
				case "stage_extreme_score":
					{
                        string strScoreInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
                        if (strScoreInfo == string.Empty)
                            break;

						int nScoreCount = int.Parse(strScoreInfo.Substring(3));
						// 익스 스테이지 최고 점수가 목표보다 같거나 높으면
                        if (pData.nCount <= nScoreCount)
                        {
							bQuestComplete = true;
							
                            pData.bComplete = 1;
                            dicQuesetData[nIndex] = pData;

							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
                        }
					}
					break;
					// 익스 스테이지 보스 클리어
				case "stage_extreme_boss":
					{
                        string strBossInfo = (string)_playerInfo._StageNum[pData.nCount2 - 1];
                        if (strBossInfo == string.Empty)
                            break;

						int nBossCount = int.Parse(strBossInfo.Substring(2, 1));
						// 익스 스테이지 보스 클리어 별 개수가 목표보다 같거나 높으면
                        if (pData.nCount <= nBossCount)
                        {
							bQuestComplete = true;

                            pData.bComplete = 1;
                            dicQuesetData[nIndex] = pData;

							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
                        }
					}
					break;
					
					// 스테이지 최대 별 개수 획득 (일반2/
				case "trophy__stageStar_normal":
					{
						int nStarCount = 0;
						// Adds up one difficulty's stars over the first `StageMexCount` stages;
						// unsaved stages count as 0 through `GetStageData`'s default.
						for (int i2 = 0; i2 < GameDefine.StageMexCount; i2++ )
						{
							StageInfoData sStageData = GameDefine.GetStageData(i2);
							nStarCount += sStageData.NomalStarCont;
						}
						
						// 획득한 별의 총 합이 목표보다 같거나 높으면
						if (pData.nCount <= nStarCount)
						{
							bQuestComplete = true;
							
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;
					// 스테이지 최대 별 개수 획득 (하2)
				case "trophy__stageStar_hard":
					{
						int nStarCount = 0;
						for(int i2=0; i2<GameDefine.StageMexCount; i2++ )
						{
							StageInfoData sStageData = GameDefine.GetStageData(i2);
							nStarCount += sStageData.HardStarCont;
						}
						
						// 획득한 별의 총 합이 목표보다 같거나 높으면
						if (pData.nCount <= nStarCount)
						{
							bQuestComplete = true;
							
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;
					// 스테이지 최대 별 개수 획득 (익2)
				case "trophy__stageStar_extreme":
					{
						int nStarCount = 0;
						for(int i2=0; i2<GameDefine.StageMexCount; i2++ )
						{
							StageInfoData sStageData = GameDefine.GetStageData(i2);
							nStarCount += sStageData.EXHardStarCont;
						}
						
						// 획득한 별의 총 합이 목표보다 같거나 높으면
						if (pData.nCount <= nStarCount)
						{
							bQuestComplete = true;
							
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;

					
					// 캐릭터 획득
				case "trophy_character":
					{
						// Trophy targets are compared with the player's current totals, so they
						// complete as soon as a check runs after the count is reached.
						if (pData.nCount <= _playerInfo.GetMyFigureCount())
						{
							bQuestComplete = true;
	
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;
				case "trophy_character_upgrade":
					{
						if (pData.nCount <= _playerInfo.GetFullUpgradeFigureCont())
						{
							bQuestComplete = true;
							
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;
					
					// 코인 획득
				case "trophy_coin":
					{
						// Compares against the lifetime total kept in prefs under "MyTotalCoin",
						// not against the coins from one game.
						if (pData.nCount <= ObscuredPrefs.GetInt("MyTotalCoin"))
						{
							bQuestComplete = true;
	
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;
					
					// 펫 획득
				case "trophy_pet":
					{
						if (pData.nCount <= _playerInfo.MyPetCount())
						{
							bQuestComplete = true;
	
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;
				case "trophy_pet_upgrade":
					{
						if (pData.nCount <= _playerInfo.GetFullLevelPetCount())
						{
							bQuestComplete = true;
							
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;
					
					
					// 유저 레벨 획득
				case "trophy_user_level":
					{
						if (pData.nCount <= _playerInfo.PlayerLevel)
						{
							bQuestComplete = true;
	
							pData.bComplete = 1;
							dicQuesetData[nIndex] = pData;
							
							if (m_MyQuest.Contains(pQR))
							{
								int i2 = m_MyQuest.IndexOf(pQR);
								m_MyQuest[i2].Complete = 1;
							}
							else
							{
								pQR.Complete = 1;
								m_MyQuest.Add(pQR);
							}
						}
					}
					break;
				} // End of switch(pData.strType)
			} // End of if 검사
            else
            {
                // 검사에 들어가지 않고 이미 1 인 퀘스트가 저장된 경우에 발견 마크 표시
				if(!bQuestComplete && pData.bComplete == 1)
				{	
					// An earlier completion still shows the reward mark.
					bQuestComplete = true;
				}
            }
		} // End of for loop
		
		
		if(bQuestComplete)
		{
			// Shown once per call if any quest passed in this pass or was already complete.
			UIManager.Instance.GetUIComponent<UIWaitingRoom>().SetNewRewardMark();
		}
	}
	
}
