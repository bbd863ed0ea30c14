/// <summary>
/// State of a stage run (GameManager.GameState). None is first, so it is the default.
/// </summary>
public enum eGameState
{
	None,			// 시작 전
	Wait,			// 카운트 대기
	Play,			// 플레이 중
	End,			// 종료
	Dialogue,		// 대화 중
}
