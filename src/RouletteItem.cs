/// <summary>
/// One of the six slots of the reward roulette (UIRoulette). Probabillty is the chance in percent.
/// </summary>
public struct RouletteItem
{
	public string			stItemName;		// 보상 이름.
	public RouletteItemType	stItemType;		// 보상 종류.
	public int				Count;			// 보상 수량.
	public int				Probabillty;	// 확률 (%).
	public string			stItemIcon;		// 아이콘 스프라이트 이름.
}
