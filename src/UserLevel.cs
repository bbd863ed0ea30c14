/// <summary>
/// A row of the UserLevel table, keyed by level in GameDefine.dicUserLevelInfo. nExp is the total
/// experience that reaches this level.
/// </summary>
public struct UserLevel
{
	public byte		byUserLever;			// 유저 레벨.
	public int		nExp;					// 누적 경험치.
	public int		nRewardCash;			// 레벨업 보상 캐시.
	public int		nRewardCoin;			// 레벨업 보상 코인.
	public int		nBonusScore;			// 점수 보너스 (%).
}
