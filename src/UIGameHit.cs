using UnityEngine;

/// <summary>
/// The combo counter in a stage. It is hidden while the combo is 0 and while show time hides
/// it (SetComboHide is called twice: hide, then restore). A combo broken elsewhere (a hit
/// taken, a missed swing) clears it on the next frame.
/// </summary>
public class UIGameHit : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public UILabel _hitLabel;		// 콤보 수

	public bool _bisHide;			// 쇼타임 동안 숨김
	#endregion

	#region PRIVATE_VARIABLES
	private int _nCombo;
	#endregion

	#region PUBLIC_METHODS
	public void SetHit(int nCombo)
	{
		_nCombo = nCombo;
		if (_hitLabel != null)
			_hitLabel.text = nCombo.ToString();
		Refresh();
	}

	public void SetComboHide()
	{
		_bisHide = !_bisHide;
		Refresh();
	}

	public void ResetHit()
	{
		_nCombo = 0;
		if (_hitLabel != null)
			_hitLabel.text = "0";
		Refresh();
	}
	#endregion

	#region MONOBEHAVIOUR_METHODS
	private void Update()
	{
		// 피격(TakeDamage)이나 헛스윙(ResetCount)은 GameDefine.nComboCount 만 0 으로 만든다.
		if (_nCombo != 0 && GameDefine.nComboCount == 0)
			ResetHit();
	}
	#endregion

	#region PRIVATE_METHODS
	private void Refresh()
	{
		if (_hitLabel != null)
			NGUITools.SetActive(_hitLabel.gameObject, _nCombo > 0 && !_bisHide);
	}
	#endregion
}
