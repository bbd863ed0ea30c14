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

	public int _nMaxNameLength = 12;		// 이름은 출력할 때 잘라서 사용.
	public string _androidIconName = "icon_android";
	public string _iosIconName = "icon_ios";

	public void SetRankItem(HonorRankData data)
	{
		if (GameDefine.bIsKorean)
			_weekLabel.text = string.Format("{0}주차", data.WeekNum);
		else
			_weekLabel.text = string.Format("Week {0}", data.WeekNum);

		string strName = data.UserName ?? string.Empty;
		if (strName.Length > _nMaxNameLength)
			strName = strName.Substring(0, _nMaxNameLength) + "..";
		_nameLabel.text = strName;

		// Flags are named "01".."72" as in UICountry; 0 = no country chosen.
		_nationFlag.spriteName = data.NationCode.ToString("00");
		_nationFlag.gameObject.SetActive(data.NationCode > 0);

		// false = Android, true = iOS.
		_deviceIcon.spriteName = data.DeviceCode ? _iosIconName : _androidIconName;
	}
}
