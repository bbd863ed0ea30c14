/// <summary>
/// A row of Stage_info (GameDefine.dicStageInfoData): names, music, note charts and story images of
/// a stage. NoteLevel_* are shown as labels and their length is the note level; Story_* is "null"
/// when the stage has no story image.
/// </summary>
public struct StageData
{
	public int		nID;					// 스테이지 ID.
	public string	szScript;				// 설명.
	public string	StageName;				// 스테이지 이름.			//한국어
	public string	StageName_EN;			// 스테이지 이름.			//영어
	public string	MusicName;				// 곡 이름.				//한국어
	public string	MusicName_EN;			// 곡 이름.				//영어
	public string	NoteLevel_NM;			// 노말 난이도 표시.
	public string	NoteLevel_HD;			// 하드 난이도 표시.
	public string	NoteLevel_EX;			// 익스트림 난이도 표시.
	public string	MusicNomalTime;			// 노말 곡 길이 표시.
	public string	MusicHardTime;			// 하드 곡 길이 표시.
	public string	MusicExHardTime;		// 익스트림 곡 길이 표시.
	public string	StageBGM;				// BGM 클립 이름.
	public string	NoteNomal;				// 노말 노트 데이터 (NoteData/).
	public string	NoteHard;				// 하드 노트 데이터.
	public string	NoteEXHard;				// 익스트림 노트 데이터.
	public int		StageOpen_cost;			// 스테이지 해금 비용.
	public int		ExhardOpen_cost;		// 익스트림 해금 비용.
	public int		AllCombo_NM;			// 노말 올콤보 수.
	public int		AllCombo_HD;			// 하드 올콤보 수.
	public int		AllCombo_EX;			// 익스트림 올콤보 수.
	public string	Story_Open;				// 시작 스토리 이미지 ("null"이면 없음).
	public string	Story_End;				// 종료 스토리 이미지 ("null"이면 없음).
}
