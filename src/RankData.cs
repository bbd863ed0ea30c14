/// <summary>
/// One row of a ranking list (UIRank, UIStartPanel). A struct: the screens write fields of array
/// slots and of a plain field without new.
/// </summary>
public struct RankData
{
	public int		nRank;					// 순위.
	public int		PetID;					// 펫 ID.
	public int		FigureID;				// 캐릭터 ID.
	public int		UserLv;					// 유저 레벨.
	public string	UserName;				// 유저명.
	public int		Score;					// 점수.
	public int		NationCode;				// 국가 코드.
	public bool		DeviceCode;				// 기기 코드. false-Android, true-IOS
}
