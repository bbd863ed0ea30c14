/// <summary>
/// Shared in-game ids.
/// </summary>
public static class InGameData
{
	/// <summary>
	/// PopUp_text ids (GameDefine.GetLocalText) for UIManager.ShowNoticePopup(int).
	/// </summary>
	public static class NOTICE_POPUP_TYPE
	{
		public const int SERVERDATAERROR = 5;					// 서버 인증 오류 (다른 곳의 ShowNoticePopup(5)와 같은 문구)
		public const int CANT_GACHA_MATERIAL_MORE_COIN = 10;	// 코인 부족 (다른 곳의 ShowNoticePopup(10)과 같은 문구)
		public const int CANT_GACHA_MORE = 46;					// 더 이상 뽑을 수 없음 (모든 펫 최대 레벨 / 이 펫은 최대 레벨)
		public const int CHANGE_PET_LEVEL = 47;					// 가지고 있는 펫이 나와 레벨업
	}
}
