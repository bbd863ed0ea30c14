using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Value-type record of one owned character; copies are independent, so edits must be written back
/// into the dictionary to take effect.
/// </summary>
public struct PlayerFigure{
	public ObscuredInt _nFigureID;
	public ObscuredInt _nFigureLevel;
	public ObscuredFloat _fFigureExp;

	public PlayerFigure(int nID, int nLv, float fExp)
	{
		_nFigureID = nID;
		_nFigureLevel = nLv;
		_fFigureExp = fExp;
	}
}

/// <summary>
/// Holds the local player's profile; all numeric state uses obscured types so memory values differ
/// from the real numbers.
/// </summary>
public class PlayerInfo
{
	private ObscuredString _UserID;		//유저 아이디.
	private ObscuredString _szName;		//유저 이름.
	private Texture _txSnapShot;		//유저 스냅샷.

	private ObscuredInt _nLevel;		//유저 레벨.
	private ObscuredInt _nExp;			//유저 경험치.

	private ObscuredInt _nGameMoney;	//유저 게임머니.
	private ObscuredInt _nGameCash;		//유저 캐시.
	private ObscuredInt	_nPetTicket;	//캐시 펫 뽑기 티켓.

	private ObscuredInt _nSelectCountry;//유저 국가.
	private Dictionary<int, PlayerFigure> _dicPlayerFigure;

	private List<PetInfo> _MyPetList;	//유저가 소유중인 펫 정보.

	//피규어 선택, 펫 선택 저장
	private ObscuredInt _nSelectFigure;	//유저가 선택한 캐릭터.
	private ObscuredInt _nSelectPet;	//유저가 선택한 펫.

	//그 누리기 도전을 위한 데이터 보정
	private ObscuredInt _nLastMapIndex; //마지막에 플레이 한 맵 
	private ObscuredInt _nLastPlayStage;//마지막에 플레이 한 스테이지
	
	//클리어한 스테이지수를 카운트
	private ObscuredInt _nNomalStageClearCount; //노말
	private ObscuredInt _nHardStageClearCount;  //하드
	private ObscuredInt _nEXHardStageClearCount; //EX하드

	//수치정보는 다 int
	private ObscuredInt _UserDefenseLv;			//사용자 수비력에 대한 레벨
	private ObscuredInt _UserCriticalLv;		//사용자 크리티컬에 대한 레벨
	private ObscuredInt _UserShowTimeLv;		//사용자 연출시간에 대한 레벨

	private ObscuredInt _UserPlayTicket;		//게임입장권
	/// <summary>
	/// Indexed by stage number up to GameDefine.StageMexCount; must be allocated before
	/// ResetStageClearCount runs or that loop throws.
	/// </summary>
	public ObscuredString[] _StageNum;

	public PlayerInfo()
	{
		// Collections are created here so lookups and adds work before any load call.
		_dicPlayerFigure = new Dictionary<int, PlayerFigure>();
		_MyPetList = new List<PetInfo>();
		_StageNum = new ObscuredString[GameDefine.StageMexCount];
	}

	#region Property
	// ID
	public ObscuredString PlayerID
	{
		get{
			return _UserID;
		}
		set{
			_UserID = value;
		}
	}
	// 이름
	public ObscuredString PlayerName
	{
		get{
			return _szName;
		}
		set{
			_szName = value;
		}
	}
	// 스냅샷
	public Texture PlayerSnapShot
	{
		get{
			return _txSnapShot;
		}
		set{
			_txSnapShot = value;
		}
	}
	// 레벨
	public ObscuredInt PlayerLevel
	{
		get{
			return _nLevel;
		}
		set{
			_nLevel = value;
		}
	}
	// 경험치
	public ObscuredInt PlayerExp
	{
		get{
			return _nExp;
		}
		set{
			_nExp = value;
		}
	}
	// 게임머니
	public ObscuredInt PlayerGameMoney
	{
		get{
			return _nGameMoney;
		}
		set{
			// Currency setters clamp negatives to zero, so overspending stores 0 instead of a
			// debt.
			if(value<0)
				value = 0;
			_nGameMoney = value;
		}
	}
	// 캐시재화
	public ObscuredInt PlayerGameCash
	{
		get{
			return _nGameCash;
		}
		set{
			if(value<0)
				value = 0;
			_nGameCash = value;
		}
	}
	//펫 티켓
	public ObscuredInt PlayerPetTicket
	{
		get{
			return _nPetTicket;
		}
		set{
			if(value<0)
				value = 0;
			_nPetTicket = value;
		}
	}
	// 국가
	public ObscuredInt SelectCountry
	{
		get{
			return _nSelectCountry;
		}
		set{
			_nSelectCountry = value;
		}
	}

	//수비력
	public ObscuredInt PlayerDefense
	{
		get{
			return _UserDefenseLv;
		}
		set{
			// Upgrade levels are capped at the number of entries in GameDefine.dicUserLevelInfo;
			// values below zero are not clamped.
			if(value>GameDefine.dicUserLevelInfo.Count)	value=GameDefine.dicUserLevelInfo.Count;
			_UserDefenseLv = value;
		}
	}
	//크리티컬
	public ObscuredInt PlayerCritical
	{
		get{
			return _UserCriticalLv;
		}
		set{
			if(value>GameDefine.dicUserLevelInfo.Count)	value=GameDefine.dicUserLevelInfo.Count;
			_UserCriticalLv = value;
		}
	}
	//연출
	public ObscuredInt PlayerShowTime
	{
		get{
			return _UserShowTimeLv;
		}
		set{
			if(value>GameDefine.dicUserLevelInfo.Count)	value=GameDefine.dicUserLevelInfo.Count;
			_UserShowTimeLv = value;
		}
	}
	// 캐릭터 선택
	public ObscuredInt PlayerSelectFigure
	{
		get{
			return _nSelectFigure;
		}
		set{
			_nSelectFigure = value;
		}
	}

	// 펫 선택
	public ObscuredInt PlayerSelectPet
	{
		get{
			return _nSelectPet;
		}
		set{
			_nSelectPet = value;
		}
	}

	//마지막 플레이 맵
	public ObscuredInt PlayerLastmap
	{
		get { return _nLastMapIndex; }
		set { _nLastMapIndex = value; }
	}

	//마지막 플레이 스테이지
	public ObscuredInt PlayerLastPlayStage
	{
		get { return _nLastPlayStage; }
		set { _nLastPlayStage = value; }
	}

	//클리어한 스테이지 수는 다시 증가위주로
	public ObscuredInt NomalClearCount
	{
		get { return _nNomalStageClearCount; }
		set { _nNomalStageClearCount = value; }
	}
	public ObscuredInt HardClearCount
	{
		get { return _nHardStageClearCount; }
		set { _nHardStageClearCount = value; }
	}
	public ObscuredInt EXHardClearCount
	{
		get { return _nEXHardStageClearCount; }
		set { _nEXHardStageClearCount = value; }
	}

	//게임입장권
	public ObscuredInt PlayerTicket
	{
		get
		{
			return _UserPlayTicket;
		}
		set
		{
            _UserPlayTicket = value;
        }
	}
	#endregion

	// 클리어 정보 카운트 초기화.
	public void ResetStageClearCount()
	{
		// 먼저 초기화 해준다.
		_nNomalStageClearCount = 0;
		_nHardStageClearCount = 0;
		_nEXHardStageClearCount = 0;
		// Counters are zeroed first so a repeated call recounts instead of adding on top of old
		// totals.
		for(int i=0; i<GameDefine.StageMexCount; ++i)
		{
			string key = "stage_" + i;
			if(ObscuredPrefs.HasKey(key) == true)
			{
				string sz = ObscuredPrefs.GetString(key);
				// Writes through the shared GameDefine._playerInfo instance rather than this one,
				// so the cache only matches when this object is that instance.
				GameDefine._playerInfo._StageNum[i] = sz;

				//각각의 스팩 별로 클리어한 횟수 카운트.
				if(int.Parse(sz.Substring(0,1)) > 0) _nNomalStageClearCount++;
				if(int.Parse(sz.Substring(1,1)) > 0) _nHardStageClearCount++;
				if(int.Parse(sz.Substring(2,1)) > 0)  _nEXHardStageClearCount++;
			}
		}
	}

	//Character.

	public bool IsExistFigure(int nCheckID)
	{
		return _dicPlayerFigure.ContainsKey(nCheckID);
	}
	//피규어를 추가해준다.
	public void AddFigure(PlayerFigure figure)
	{
		//해당 캐릭터가 없다면 캐릭터를 추가한다.
		if(IsExistFigure(figure._nFigureID)==false)
		{
			_dicPlayerFigure.Add(figure._nFigureID, figure);
		
		}
	}
	//피규어 복수리스트.
	public void AddFigures(PlayerFigure[] arrFigure)
	{
		for(int i=0; i<arrFigure.Length; ++i)
		{
			AddFigure(arrFigure[i]);	
		}
	}
	//특정 ID에 해당하는 피규어 정보를 리턴
	public PlayerFigure GetFigureInfo(int nID)
	{
		if(IsExistFigure(nID))
			return _dicPlayerFigure[nID];

		// Unknown IDs yield a default struct with ID, level and exp all zero; callers cannot tell
		// this apart from figure 0 at level 0.
		return new PlayerFigure();
	}
	//나의 피규어의 개수
	public ObscuredInt GetMyFigureCount()
	{
		return _dicPlayerFigure.Count;
	}
	//강화 완료시 캐릭터의 레벨을 높인다.
	public void FigureLevelup(int nID)
	{
		// Throws KeyNotFoundException when the ID is not owned.
		PlayerFigure pFigure = _dicPlayerFigure[nID];
		pFigure._nFigureLevel = pFigure._nFigureLevel+1;

		//교체 
		_dicPlayerFigure[nID] = pFigure;
	}

	//맥스로 강화된 캐릭터의 수
	public int GetFullUpgradeFigureCont()
	{
		int nCount = 0;

		//딕셔너리 순회
		foreach(KeyValuePair<int, PlayerFigure> idx in _dicPlayerFigure)
		{
			// Level 8 is treated as fully upgraded; a level above 8 is not counted.
			if(idx.Value._nFigureLevel == 8)
				nCount++;
		}

		return nCount;
	}

	/// <summary>
	/// Rebuilds owned figures from a digit string where the character index is the figure ID and
	/// the digit is its level; "0305" adds figure 1 at level 3 and figure 3 at level 5. Levels
	/// above 9 cannot be stored in this format.
	/// </summary>
	public void ResetMyFigure()
	{
		//내 피규어 파싱
		string sMyFigure = ObscuredPrefs.GetString("MyFigures");
	
		for(int i=0, j=sMyFigure.Length; i<j; ++i)
		{
			// A non-digit character throws FormatException.
			int nLevel = int.Parse(sMyFigure.Substring(i, 1));
			if(nLevel != 0)
				AddFigure(new PlayerFigure(i, nLevel, 0));
		}
	}

	//소유중인 펫 정보 추가.
	public void AddPetList(PetInfo pPet)
	{
		bool bExist = false;

		for(int i=0; i< _MyPetList.Count; ++i)
		{
			//이미 추가되어져있나?
			if(_MyPetList[i].nID == pPet.nID)
			{
				bExist = true;
				break;
			}
		}

		//없다면
		if(bExist == false)
			_MyPetList.Add(pPet);
	}

	//보유중인 펫의 수.
	public int MyPetCount()
	{
		return _MyPetList.Count;
	}

	//보유한 펫 정보(ID)
	public PetInfo GetMyPetDataByID(int nID)
	{
		// Returns a default PetInfo with nID 0 when no pet matches, since the element is a struct.
		return _MyPetList.Find(obj=> obj.nID == nID);
	}

	//보유한 펫 정보(Index)
	public PetInfo GetMyPetDataByIndex(int nIndex)
	{
		return _MyPetList[nIndex];
	}

	//강화 완료시 펫의 레벨을 높인다.
	public void MyPetLevelup(int nID)
	{
		for(int i=0; i<_MyPetList.Count; ++i)
		{
			if(_MyPetList[i].nID == nID)
			{
				// PetInfo is a struct, so the copy is changed and then written back into the list
				// slot.
				PetInfo tmpInfo = _MyPetList[i];
				tmpInfo.nLevel++;

				_MyPetList[i] = tmpInfo;
				break;
			}
		}
	}

	//맥스로 강화된 펫의 수
	public int GetFullLevelPetCount()
	{
		int nCount = 0;

		for(int i=0; i<_MyPetList.Count; ++i)
		{
			// Same level 8 cap as figures.
			if(_MyPetList[i].nLevel == 8)
				nCount++;
		}

		return nCount;
	}


}
