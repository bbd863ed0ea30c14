using UnityEngine;

/// <summary>
/// One row of the hall of fame: week, name, nation flag and device icon.
/// </summary>
public class UIHonorRankItem : MonoBehaviour
{
	public UILabel _weekLabel;
	public UILabel _nameLabel;
	public UISprite _nationFlag;
	public UISprite _deviceIcon;

	public void SetRankItem(HonorRankData data)
	{
		if (GameDefine.bIsKorean)
			_weekLabel.text = string.Format("{0}주차", data.WeekNum);
		else
			_weekLabel.text = string.Format("Week {0}", data.WeekNum);

		_nameLabel.text = data.UserName;

		// Flags are named "01".."72" as in UICountry; 0 = no country chosen.
		_nationFlag.spriteName = data.NationCode.ToString("00");
		_nationFlag.gameObject.SetActive(data.NationCode > 0);

		// false = Android, true = iOS.
		_deviceIcon.spriteName = data.DeviceCode ? "icon_ios" : "icon_android";
	}
}
