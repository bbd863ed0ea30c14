/// <summary>
/// A row of Table_stage (GameDefine.dicStageInfo): the map position of a stage and the nine mission
/// IDs, three per difficulty (1-3 Normal, 4-6 Hard, 7-9 Extreme).
/// </summary>
public struct stage
{
	public int		nID;					// 스테이지 ID.
	public string	szScript;				// 설명.
	public float	fPosX;					// 월드맵 X 위치.
	public float	fPosY;					// 월드맵 Y 위치.
	public int		nStage_Clear_ID;		// 클리어 조건 스테이지.
	public int		nStage_Clear_Mission;	// 클리어 조건 미션.
	public float	fXP_Second;				// 초당 경험치.
	public int		nMission1;				// 노말 미션 1.
	public int		nMission2;				// 노말 미션 2.
	public int		nMission3;				// 노말 미션 3.
	public int		nMission4;				// 하드 미션 1.
	public int		nMission5;				// 하드 미션 2.
	public int		nMission6;				// 하드 미션 3.
	public int		nMission7;				// 익스트림 미션 1.
	public int		nMission8;				// 익스트림 미션 2.
	public int		nMission9;				// 익스트림 미션 3.
}
