/// <summary>
/// Difficulty steps of the boss stage, compared with GameDefine.nCurStageLevel (an ObscuredInt) without
/// a cast, so they are int constants rather than an enum.
/// </summary>
public static class VELTALIA_Enum
{
	public const int STAGE_LEVEL_1 = 0;		// 노말
	public const int STAGE_LEVEL_2 = 1;		// 하드
	public const int STAGE_LEVEL_3 = 2;		// 익스트림
}
