/// <summary>
/// A row of the Trophy table (GameDefine.dicTrophyData). bComplete comes from the "Ach_"+nID pref.
/// </summary>
public struct TrophyData
{
	public int		nID;					// 업적 ID.
	public string	strID;					// ID 문자열 ("0000").
	public string	strType;				// 업적 종류.
	public int		nCount;					// 목표 횟수.
	public string	strTitle;				// 제목.
	public string	strContent;				// 내용.
	public string	strReward1Type;			// 보상 종류.
	public int		nReward1;				// 보상 수량.
	public bool		bComplete;				// 달성 여부.
}
