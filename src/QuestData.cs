/// <summary>
/// A row of the Quest table (GameDefine.dicQuesetData). A struct: GameDefine.QuestCheck edits a copy
/// and writes it back. bComplete: 0 in progress, 1 done (reward to take), 2 reward taken.
/// </summary>
public struct QuestData
{
	public int		nID;					// 퀘스트 ID.
	public string	strID;					// ID 문자열.
	public string	strType;				// 퀘스트 종류.
	public int		nCount;					// 목표 값.
	public int		nCount2;				// 대상 (스테이지 번호 등).
	public string	strContent;				// 내용.					//한국어
	public string	strContent_EN;			// 내용.					//영어
	public string	strReward1Type;			// 보상 종류.
	public int		nReward1;				// 보상 수량.
	public int		bComplete;				// 0: 진행중, 1: 완료, 2: 보상 받음.
}
