using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

#region [Enum ]
/// <summary>
/// Starts at -1 so none is distinct from Login, which takes 0; later members follow in order, so
/// inserting one shifts every value after it.
/// </summary>
public enum NetWorkID{
	none = -1,
	Login,			//로그인시.
	CreatUser,		//새로운 계정 생성시.
	DiviceChange,	//기기 정보 변경시.
	CenterIDChange,	//센터 ID 변경시(계정 통합)
	TicketUsed,		//입장권 사용시.
	TichetCharge,	//입장권 충전시.
	Auth,			//인증코드 인증시.
	TichetPurch,	//입장권 구입시.
	StageStart,
	StageEnd,
	NonStageStart,
	NonStageEnd,
	LobbySelect,
	Reward,
	ReInstall,
	RankReward,
	TnkReward,
	Attendance_Get,//출석보상
	Attendance_Check//출석확인
}

/// <summary>
/// PASSIVE_MAX equals the number of passive entries (43) and serves as a count, not a skill.
/// </summary>
public enum PASSIVE_ENUM{
	PASSIVE_000,
	PASSIVE_001,
	PASSIVE_002,
	PASSIVE_003,
	PASSIVE_004,
	PASSIVE_005,
	PASSIVE_006,
	PASSIVE_007,
	PASSIVE_008,
	PASSIVE_009,
	PASSIVE_010,
	PASSIVE_011,
	PASSIVE_012,
	PASSIVE_013,
	PASSIVE_014,
	PASSIVE_015,
	PASSIVE_016,
	PASSIVE_017,
	PASSIVE_018,
	PASSIVE_019,
	PASSIVE_020,
	PASSIVE_021,
	PASSIVE_022,
	PASSIVE_023,
	PASSIVE_024,
	PASSIVE_025,
	PASSIVE_026,
	PASSIVE_027,
	PASSIVE_028,
	PASSIVE_029,
	PASSIVE_030,
	PASSIVE_031,
	PASSIVE_032,
	PASSIVE_033,
	PASSIVE_034,
	PASSIVE_035,
	PASSIVE_036,
	PASSIVE_037,
	PASSIVE_038,
	PASSIVE_039,
	PASSIVE_040,
	PASSIVE_041,
	PASSIVE_042,
	PASSIVE_MAX,
}

public enum AchievementType 
{
	PlayCount = 0,
	PlayTime = 1,
}

public enum AchievementState{
	LOCK = 0,
	UNLOCK = 1
}

/// <summary>
/// NUM is the count of real grades and NONE marks no judgement; both sit outside the 0 to 5 range
/// used as indices.
/// </summary>
public enum EVALUATION
{
	NONE = -1,
	GOOD = 0,	//굿
	GREAT = 1,	//그레이트
	EXCELLENT=2,//엑셀
	PERFECT = 3,//퍼펙트
	CRITICAL = 4,//크리
	MISS = 5,
	NUM = 6,
	BAD = 7,	// 배드. eval_count(NUM칸) 밖의 값이라 개수는 세지 않는다
}
	
/// <summary>
/// NUM counts the two motions and can size arrays indexed by RIGHT and LEFT.
/// </summary>
public enum ATTACK_MOTION
{
	NONE = -1,
	RIGHT = 0,		// 캐릭터가 오른쪽에서 왼쪽으로 향하는 타격 모션
	LEFT,			// 캐릭터가 왼쪽에서 오른쪽으로 향하는 타격 모션
	NUM,
}

public enum NOTICE_TYPE
{
	MESSAGE_BOX = 0,	// 공통 메시지 박스
	OK_CANCEL = MESSAGE_BOX,	// 같은 값: UIManager는 OK_CANCEL로 공통 메시지 박스를 띄운다
	SHOWTIME_BOX = 1,	// 연출력 메시지 박스
	ADVIEW_BOX = 2,		// 광고 메시지 박스
	BUY_BOX = 3,		// 펫 구매 메시지 박스
	CASH_BUY_BOX = 4,	// 캐쉬사용 메시지 박스
	REWARD_BOX = 5,		// 리워드 메시지 박스
	SIDO_MESSAGE = 6,	// 시도 관련 박스
	TIME_BOX = 7,		// 초간단 알림
	NOCASH_BOX = 8,		// 캐시미구매
	RESTART_BOX = 9,
	REMESSAGE_BOX = 10, //메세지가 계속 뜸
	/// <summary>
	/// MAXCOUNT must stay the last value and equal the number of box kinds, since it serves as a
	/// count.
	/// </summary>
	MAXCOUNT = 11,		// 박스 개수
}

public enum Pet 
{
	None = -1,	// 펫 없음
	Pet_00=0,
	Pet_01,
	Pet_02,
	Pet_03,
	Pet_04,
	Pet_05,
	Pet_06,
	Pet_07,
	Pet_08,
	Pet_09,
	Pet_10,
	Pet_11,
	Pet_12,
	Pet_13,
	Pet_14,
	Pet_15,
	Pet_16,
	Pet_17,
	Pet_18,
	Pet_19,
	Pet_20,
	Pet_21,
	Pet_22,
	Pet_23,
	Pet_24,
	Pet_25,
	Pet_26,
	Pet_27,
	Pet_28,
	Pet_29,
	Pet_30,
	Pet_31,
	Pet_32,
	Pet_33,
	Pet_34,
	Pet_35,
	/// <summary>
	/// Pet_Max equals 36, the number of pet entries, and is a bound rather than a pet.
	/// </summary>
	Pet_Max,
	
}

public enum MISSION 
{
	MISSION_Monster	= 0,//몬스터 10마리 쓰러뜨리기
	MISSION_Finish,		//일정한 스코어로 클리어
	MISSION_NoMiss,		//미스 없이 클리어
	MISSION_Hit,        //N회 두드리기
	MISSION_Smash,      //N회 스매시하기
	MISSION_Perfect,    //N회 퍼펙트 하기
	MISSION_Combo,		//N회 콤보 하기
	MISSION_Star,       //캐릭터별숙련도
	/// <summary>
	/// MISSION_MAX counts mission kinds; new kinds go before it.
	/// </summary>
	MISSION_MAX
}

#endregion

#region [Struct ]
public struct NoteInfo
{
	public int _nFloor;		// 노트 층수.
	public int _nType;		// 노트 타입.
	/// <summary>
	/// Hit time in seconds from the start of the track.
	/// </summary>
	public float _fSec;	// 노트 시간(초). 
}

public struct EvalRate
{
	//평가의 비율 설정
	public float Percefect;
	public float Great;
	public float Good;
}
public struct GameBalanceInfo
{
	public ObscuredFloat _fPlayerMove;	// 플레이어 이동량.
	public int _nPlaySec;	// 플레이 타임. 초단위.
}

public struct FigureInfo
{
	public int		nID;							// ID.
	public string	szCharName;						// 캐릭터 이름.				//한국어
	public string	szCharName_EN;					// 캐릭터 이름.				//영어
	public string	szCharPrefabName;				// 캐릭터 프리팹 명.
	/// <summary>
	/// Stored as byte, so type, level, cost and grade fields each range 0 to 255.
	/// </summary>
	public byte		byType;							// 캐릭터 타입. (GameDefine.MY_CHARACTER_TYPE)
	public byte		byLevel;						// 캐릭터 레벨.(보유시)
	public byte		byCost;                         // 해금 비용.
	public byte		byGrade;                        // 캐릭터 별 단가.
	public byte		byDefensive;					// 캐릭터 기본 방어력 레벨.
	public byte     byCritical;                     // 캐릭터 기본 크리티컬 레벨.
	public byte		byPassiveA;						// 패시브 A.
	public byte		byPassiveB;						// 패시브 B.
	public byte     byPassiveC;                     // 패시브 C.
	public byte     bySkillMotion;                  // 스킬모션. (GameDef.CHAR_MOTION)
	public string	szSkillScript;					// 스킬 스크립트(한글).			//한국어
	public string	szSkillScript_EN;				// 스킬 스크립트.				//영어
	public string	szIntroScript;					// 캐릭터 소개글(한글).			//한국어
	public string	szIntroScript_EN;				// 캐릭터 소개글.				//영어
	public string    szFullLevelGift;                // 만렙 보상 내용.
	public string   szFullLevelImage;				// 만렙 보상 이미지.
	public int      nSaleCost;                      // 판매가격.
	/// <summary>
	/// Only 1, 2 and 3 are described, for gold, cash and pet tickets.
	/// </summary>
	public byte     bySaleType;                     // 판매 가격의 종류. (1: 골드, 2: 캐시, 3: 펫뽑기권)
	
	public string   szLockText_KR;					// 해금방법(한글).				//한국어
	public string   szLockText_EN;					// 해금방법.					//영어
	public string	szLockType;						// 해금 조건 유형. 
	public int      nLockCount;						// 해금 조건 수치.

	/// <summary>
	/// These three grades are display-only and do not feed gameplay values.
	/// </summary>
	public byte		byDefenceGrade;					// 방어력 등급.						//UI표기만
	public byte		byCriticalGrade;				// 크리티컬 등급.					//UI표기만
	public byte		byFigureLevel;					// 난이도.							//UI표기만
}

public struct FigureType
{
	public byte byID;					// 피규어 base type.
	public string szName;				// 피규어 base type name.
	public int[] nLevelHealth;			// 체력레벨 base 데이터
}
public struct FigureCost
{
	public int	byID;							// 피규어 base type.
	public string szName;						// 피규어 base type name.
	public int[] nLevelCost;					// 피규어 레벨업 비용 base 데이터
}
internal struct NextStage
{
	// 다음 스테이지를 위한 정보들 저장용
	public string NextBGM;						// 다음 스테이지 BGM
	public string NextNoteName;					// 다음 스테이지 Note명
	public float NextBPS;						// 다음 스테이지 BPS
	public float NextLastTime;					// 다음 스테이지 EndLag
};

public struct PathItem
{
	public string FileName;         // Data파일 이름
	public int Version;             // Data ver
}

public struct NonStopInfo {
	public int nID;
	public string strNoteName;
	public string strBGMName;
}
#endregion	//[Struct ]
//드로우 정보
#region DROW 
public struct Drow 
{
	public int byID;					// Grow 스킬 ID
	public string szName;				// Passive 스킬 이름
	/// <summary>
	/// ID of the object on the pet that this skill applies its effect to.
	/// </summary>
	public int nObjectID;				// Grow가 펫의 물체에게 뿌려주는 이펙트 이펙트 이펙트
	/// <summary>
	/// One value per skill level, read by level index.
	/// </summary>
	public float[] fLevelValue;			// 획득량에 대한 value값
	public string szExplain;			// 드로우 스킬 설명.
	public string szExplain_EN;			// 드로우 스킬 설명.
}
#endregion

//패시브 정보
#region Passive
public struct Passive 
{
	public byte byID;					// Passive 스킬 ID
	public string szName;				// Passive 스킬 이름
	public float[] fLevelValue;			// 획득량에 대한 value값
	public string szExplainPassive;		// Passive 스킬 설명.
	public string szExplainPassive_EN;
}

//피규어에 따로 붙는다.(공격력.)
public struct Critical 
{
	public byte	byLevel;				// 레벨
	public float fcritical;				// 크리티컬 값
	/// <summary>
	/// Currency cost of buying this level.
	/// </summary>
	public uint ucriticalCost;			// 급작스러운 재화 비용 추가
}

//방어력 정보
public struct Defense 
{
	public byte byLevel;				// 레벨
	public float fdefense;				// 실제값
	public uint udefenseCost;			// 급작스러운 재화 비용 추가
}
#endregion

//연출력 정보
#region 공격력UI
public struct BonusTime 
{
	public byte	byLevel;				// 레벨
	/// <summary>
	/// Share of floors that count as fever, given as a percentage.
	/// </summary>
	public float ffeverTime;			// 피버 층수 퍼센티지
	public byte byBonusScore;           // 보너스 점수
	public uint ufeverCost;				// 급작스러운 재화 비용 추가
}
#endregion

#region 다이얼로그 
public struct Dialogue 
{
	public int nIndex;				//번호.
	public string szCharID;			//캐릭터 ID.
	public string dialogue;			//대사.
}
#endregion

#region 펫
public struct PetGacha
{
	public int nID;
	public int nPetID;
	public int nGacha_num;
}

public struct PetInfo 
{
	public int nID;						// PET ID
	public int nGrade;
	/// <summary>
	/// Level 8 counts as full level for pets in PlayerInfo.GetFullLevelPetCount.
	/// </summary>
	public int nLevel;
	public int Cost;
	public int Passive;
	public int Drow;
	public string PetName;				// PET NAME
	public string PetName_EN;			// PET NAME
	public string szScript;
	public string szScript_EN;
	public string strCaption;
	public string strCaption_EN;
	public string Pet_Gacha;
}
#endregion

//로컬 스트링
#region LOCAL STRING
public struct LocalString
{
	public int nID;						// 번호.
	public string StrKorean;			// 한글 문장.
	public string StrEnglish;			// 영어 문장
}
#endregion 부가 설명
#region [명예의 전당]
public struct HonorRankData
{
	public int WeekNum;              //해당 주차.
	/// <summary>
	/// Full name is stored; shortening happens when it is shown.
	/// </summary>
	public string UserName;          //유저명, 출력때 잘라서 사용할것.
	public int NationCode;           //국가 코드.
	/// <summary>
	/// false means Android and true means iOS.
	/// </summary>
	public bool DeviceCode;          //기기 코드. false-Android, true-IOS
}
#endregion
