/// <summary>
/// A player's record of one stage, parsed by GameDefine.GetStageData from the saved string: one
/// digit of stars per difficulty, then the best score.
/// </summary>
public struct StageInfoData
{
	public int		NomalStarCont;			// 노말 별 개수.
	public int		HardStarCont;			// 하드 별 개수.
	public int		EXHardStarCont;			// 익스트림 별 개수.
	public int		BestScore;				// 최고 점수.
}
