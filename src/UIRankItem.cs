using UnityEngine;

/// <summary>
/// One row of a ranking list: rank, name, score, level, pet and figure icons, nation flag and
/// device icon; the player's own row is highlighted.
/// </summary>
public class UIRankItem : MonoBehaviour
{
	public UILabel _rankLabel;
	public UILabel _nameLabel;
	public UILabel _scoreLabel;
	public UILabel _levelLabel;
	public UISprite _petIcon;
	public UISprite _figureIcon;
	public UISprite _nationFlag;
	public UISprite _deviceIcon;
	public GameObject _myMark;				// 내 순위 강조.

	public void SetRankItem(RankData data, bool isMine)
	{
		// 순위 0 = 순위 없음.
		_rankLabel.text = data.nRank > 0 ? data.nRank.ToString() : "-";
		_nameLabel.text = data.UserName;
		_scoreLabel.text = GameDefine.GetStringByCurrency(data.Score);
		_levelLabel.text = string.Format("LV {0}", data.UserLv.ToString());

		// Sprite names end in the id as two digits.
		_petIcon.spriteName = "Pet_" + data.PetID.ToString("00");
		_figureIcon.spriteName = "Figure_" + data.FigureID.ToString("00");

		// Flags are named "01".."72" as in UICountry; 0 = no country chosen.
		_nationFlag.spriteName = data.NationCode.ToString("00");
		_nationFlag.gameObject.SetActive(data.NationCode > 0);

		// false = Android, true = iOS.
		_deviceIcon.spriteName = data.DeviceCode ? "icon_ios" : "icon_android";

		_myMark.SetActive(isMine);
	}
}
