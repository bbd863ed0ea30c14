/// <summary>
/// The shop tab of a purchase, passed as int to UIManager.CashBuyBox (UINoticeBox.ShowCashBox reads
/// 0 as in-app cash, 1 as coin, 2 as ticket).
/// </summary>
public enum CASHTYPE
{
	CASH = 0,		// 캐시 (인앱 결제)
	COIN = 1,		// 코인
	TICKET = 2,		// 입장권
}
