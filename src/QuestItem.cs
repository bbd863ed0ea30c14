using UnityEngine;

/// <summary>
/// One row of the quest list (UITopMenu.CreatQuestItem). bComplete: 0 in progress, 1 done and
/// the reward can be claimed, 2 reward taken.
/// </summary>
public class QuestItem : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public UILabel _contentLabel;		// 퀘스트 내용
	public UILabel _rewardLabel;		// 보상 수량
	public UISprite _rewardIcon;		// 보상 종류 (coin / cash)
	public GameObject _rewardBtn;		// 보상 받기 버튼 (완료 시)
	public GameObject _completeMark;	// 보상 받음 표시
	#endregion

	#region PRIVATE_VARIABLES
	private int _nKey;
	#endregion

	#region PUBLIC_METHODS
	public void SetData(int nKey)
	{
		_nKey = nKey;
		QuestData data = GameDefine.dicQuesetData[nKey];

		if (_contentLabel != null)
			_contentLabel.text = GameDefine.bIsKorean ? data.strContent : data.strContent_EN;
		if (_rewardLabel != null)
			_rewardLabel.text = GameDefine.GetStringByCurrency(data.nReward1);
		if (_rewardIcon != null)
			_rewardIcon.spriteName = data.strReward1Type;

		if (_rewardBtn != null)
			_rewardBtn.SetActive(data.bComplete == 1);
		if (_completeMark != null)
			_completeMark.SetActive(data.bComplete == 2);
	}

	/// <summary>
	/// Reward button: pays a completed quest once, then marks it taken (2).
	/// </summary>
	public void OnBtnReward()
	{
		QuestData data = GameDefine.dicQuesetData[_nKey];
		if (data.bComplete != 1)
			return;

		NetworkManager.Instance.SendReward(data.strReward1Type, data.nReward1.ToString(), "quest", null);

		data.bComplete = 2;
		GameDefine.dicQuesetData[_nKey] = data;

		// DBLoader gives every quest of the table its result.
		GameDefine.FindQuestResult(data.nID).Complete = 2;

		SetData(_nKey);

		// 받은 퀘스트는 목록 맨 뒤("c")로 보낸다.
		name = "c" + _nKey.ToString("000");
		UIGrid grid = transform.parent != null ? transform.parent.GetComponent<UIGrid>() : null;
		if (grid != null)
			grid.Reposition();
	}
	#endregion
}
