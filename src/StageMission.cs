/// <summary>
/// A row of the Mission table. GameDefine.SetMission copies one into currStageMission[0..2] and
/// CalcStageMissionCondition counts byMissionCondition down to 0, which earns the star.
/// </summary>
public struct StageMission
{
	public int		nID;					// 미션 ID.
	public string	missionType;			// MISSION 이름 (MISSION.X.ToString()).
	public string	szScript;				// 미션 설명.					//한국어
	public string	szScript_EN;			// 미션 설명.					//영어
	public string	name;					// 대상 몬스터 이름 (MISSION_Monster).
	public int		byMissionCondition;		// 남은 횟수 / 목표 값.
}
