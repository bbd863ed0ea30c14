/// <summary>
/// Difficulty, compared as (int) with GameDefine.nCurStageLevel (0: Normal, 1: Hard, 2: Extreme).
/// </summary>
public enum eSTAGE_TYPE
{
	Normal = 0,		// 노말
	Hard = 1,		// 하드
	Extreme = 2,	// 익스트림
}
