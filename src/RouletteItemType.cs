/// <summary>
/// Kind of a roulette reward; UIRoulette sends each to the server as "coin", "ticket", "exp",
/// "cash" (CASH and CASH_JACKPOT) or "petticket".
/// </summary>
public enum RouletteItemType
{
	COIN,			// 코인
	PLAY_TICKET,	// 입장권
	EXP,			// 경험치
	CASH,			// 캐시
	CASH_JACKPOT,	// 캐시 잭팟
	PET_TICKET,		// 펫 티켓
}
