/// <summary>
/// Values of GameDefine.nCurStageLevel. Int constants, not an enum, because they are compared with
/// and assigned to an ObscuredInt.
/// </summary>
public static class StageLevel
{
	public const int LEVEL_LOBBY = -1;		// 로비 (스테이지 밖)
	public const int LEVEL_NORMAL = 0;		// 노말
	public const int LEVEL_HARD = 1;		// 하드
	public const int LEVEL_EXTREAM = 2;		// 익스트림
}
