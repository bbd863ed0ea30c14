/// <summary>
/// A row of the Tip table (GameDefine.dicTipData), shown on the lobby screen.
/// </summary>
public struct TipData
{
	public int		nID;					// 팁 ID.
	public string	Tip_KR;					// 팁.					//한국어
	public string	Tip_EN;					// 팁.					//영어
}
