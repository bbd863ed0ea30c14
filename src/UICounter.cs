using UnityEngine;
using System.Collections;

/// <summary>
/// The 3-2-1 count before play and after a pause. It counts in unscaled time because the pause
/// leaves Time.timeScale at 0 and only the finished count resumes the game.
/// </summary>
public class UICounter : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public UILabel _countLabel;

	/* 카운트가 끝나면 호출 (UIGame.FinishCount, GameManager.GameStart) */
	public System.Action _onFinish;
	#endregion

	#region PRIVATE_VARIABLES
	private int _nCount;
	private float _fTime;
	private bool _bCounting;
	#endregion

	#region PUBLIC_METHODS
	public void SetCount(int nCount)
	{
		_nCount = nCount;
		_fTime = 0f;
		_bCounting = true;
		NGUITools.SetActive(gameObject, true);
		if (_countLabel != null)
			NGUITools.SetActive(_countLabel.gameObject, true);
		ShowNumber();

		// 0 이하면 바로 끝난다.
		if (_nCount <= 0)
			Finish();
	}
	#endregion

	#region MONOBEHAVIOUR_METHODS
	private void Update()
	{
		if (!_bCounting)
			return;

		_fTime += Time.unscaledDeltaTime;
		while (_bCounting && _fTime >= 1.0f)
		{
			_fTime -= 1.0f;
			_nCount--;
			if (_nCount <= 0)
				Finish();
			else
				ShowNumber();
		}
	}
	#endregion

	#region PRIVATE_METHODS
	private void ShowNumber()
	{
		if (_countLabel != null)
			_countLabel.text = _nCount.ToString();
	}

	private void Finish()
	{
		_bCounting = false;
		if (_countLabel != null)
		{
			_countLabel.text = string.Empty;
			NGUITools.SetActive(_countLabel.gameObject, false);
		}

		// 스테이지 안에서 스크롤을 다시 풀어주는 곳은 여기뿐이다 (UIGame.Initialize 가 막아둔다).
		GameDefine.bStopScroll = false;

		if (_onFinish != null)
			_onFinish();
	}
	#endregion
}
