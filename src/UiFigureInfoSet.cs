using UnityEngine;

/// <summary>
/// Panel under one figure of the figure shelf: owned, locked (with the unlock text) or on sale
/// (with its price and a buy button that opens the purchase box).
/// </summary>
public class UiFigureInfoSet : MonoBehaviour
{
	public GameObject targetFigure;
	public int index;							// GameDefine.dicCharacterInfo 키.
	public UIFigureShelf uiFigureShelf;

	public UILabel _nameLabel;
	public GameObject _ownedGroup;				// 보유 시 표시 (레벨, 선택 버튼).
	public UILabel _levelLabel;
	public UIPelnevanButton _selectButton;		// UIFigureShelf.OnBtnSelect 로 이 피규어의 index 를 보낸다.
	public GameObject _lockGroup;				// 해금 전 표시.
	public UILabel _lockText;
	public GameObject _saleGroup;				// 해금 후 구매 가능 시 표시 (구매 버튼).
	public UILabel _priceLabel;
	public UISprite _priceIcon;

	private bool _bStarted = false;

	// index is set right after the prefab is made, so the first refresh waits for Start.
	void Start()
	{
		_bStarted = true;
		// 진열대의 하단 UI 는 피규어별로 이름이 붙는다 (펫 하단 UI 가 펫 ID 로 불리듯).
		name = "Figure_" + index.ToString("00");
		_selectButton._nBtnIndex = index;
		SetFigureState();
	}

	void OnEnable()
	{
		if (_bStarted)
			SetFigureState();
	}

	void SetFigureState()
	{
		if (!GameDefine.dicCharacterInfo.ContainsKey(index))
			return;

		FigureInfo info = GameDefine.dicCharacterInfo[index];
		bool bOwned = GameDefine._playerInfo.IsExistFigure(info.nID);
		bool bOnSale = !bOwned && IsOnSale(info);

		_ownedGroup.SetActive(bOwned);
		_saleGroup.SetActive(bOnSale);
		_lockGroup.SetActive(!bOwned && !bOnSale);
		_nameLabel.text = GameDefine.bIsKorean ? info.szCharName : info.szCharName_EN;

		if (bOwned)
		{
			_levelLabel.text = string.Format("Lv.{0}", GameDefine._playerInfo.GetFigureInfo(info.nID)._nFigureLevel);
		}
		else if (bOnSale)
		{
			_priceLabel.text = GameDefine.GetStringByCurrency(info.nSaleCost);
			_priceIcon.spriteName = info.bySaleType == 2 ? "PopUp_cash" : "PopUp_coin";
		}
		else if (!bOwned)
		{
			_lockText.text = GameDefine.bIsKorean ? info.szLockText_KR : info.szLockText_EN;
		}
	}

	// Sold for coin (1) or cash (2) once the unlock rule is met.
	bool IsOnSale(FigureInfo info)
	{
		if (info.bySaleType != 1 && info.bySaleType != 2)
			return false;
		return IsUnlocked(info);
	}

	// The unlock rule as GameDefine.NewFigureCheck reads it; any other lock type has no condition.
	bool IsUnlocked(FigureInfo info)
	{
		string strType = info.szLockType ?? string.Empty;
		if (strType.Equals("user_level"))
			return info.nLockCount <= (int)GameDefine._playerInfo.PlayerLevel;

		if (strType.Equals("stage_normal") || strType.Equals("stage_hard") || strType.Equals("stage_EXhard"))
		{
			// nLockCount is a 1-based stage number.
			int nStage = info.nLockCount - 1;
			if (nStage < 0 || nStage >= GameDefine._playerInfo._StageNum.Length)
				return false;

			StageInfoData stageInfo = GameDefine.GetStageData(nStage);
			if (strType.Equals("stage_normal"))
				return (int)stageInfo.NomalStarCont > 0;
			if (strType.Equals("stage_hard"))
				return (int)stageInfo.HardStarCont > 0;
			return (int)stageInfo.EXHardStarCont > 0;
		}
		return true;
	}

	void OnBtnBuy(UIPelnevanButton sender)
	{
		if (!GameDefine.dicCharacterInfo.ContainsKey(index))
			return;

		FigureInfo info = GameDefine.dicCharacterInfo[index];
		if (GameDefine._playerInfo.IsExistFigure(info.nID) || !IsOnSale(info))
			return;

		UIManager.Instance._NoticeBox.SetActive(true);
		UIManager.Instance.GetNoticeBox().BuyFigure(info.bySaleType, info.nSaleCost, this);
	}

	// UINoticeBox calls this after the server accepted the purchase (MyFigures is already saved).
	public void FigureBuyOK()
	{
		FigureInfo info = GameDefine.dicCharacterInfo[index];
		GameDefine._playerInfo.AddFigure(new PlayerFigure(info.nID, 1, 0f));
		SetFigureState();
	}
}
