using UnityEngine;

/// <summary>
/// Counts a UILabel's number up (or down) to a target, writing plain integer text, then sends
/// the finish message to the wired receiver (e.g. UITopMenu.MoneyTweenFinish, which re-formats
/// the label). Runs in unscaled time, as NGUI tweens do.
/// </summary>
public class TweenCount : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public float duration = 1.0f;

	/* 끝났을 때 SendMessage 받을 대상과 함수 이름 */
	public GameObject eventReceiver;
	public string callWhenFinished;
	#endregion

	#region PRIVATE_VARIABLES
	private UILabel _label;
	private int _nFrom;
	private int _nTo;
	private float _fElapsed;
	private bool _bPlaying;
	#endregion

	#region PUBLIC_METHODS
	public void AddCount(int nTarget)
	{
		if (_label == null)
			_label = GetComponent<UILabel>();

		_nFrom = _label != null ? ParseNumber(_label.text) : 0;
		_nTo = nTarget;
		_fElapsed = 0f;
		_bPlaying = true;

		if (duration <= 0f)
			Step(1f);
	}
	#endregion

	#region MONOBEHAVIOUR_METHODS
	private void Update()
	{
		if (!_bPlaying)
			return;

		_fElapsed += Time.unscaledDeltaTime;
		Step(duration > 0f ? Mathf.Clamp01(_fElapsed / duration) : 1f);
	}
	#endregion

	#region PRIVATE_METHODS
	private void Step(float t)
	{
		int nValue = t >= 1f ? _nTo : (int)Mathf.Lerp(_nFrom, _nTo, t);
		if (_label != null)
			_label.text = nValue.ToString();

		if (t >= 1f)
		{
			_bPlaying = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished);
		}
	}

	/// <summary>
	/// The label may already be formatted ("12,500") by the finish callback; only digits and a
	/// leading minus count.
	/// </summary>
	private static int ParseNumber(string text)
	{
		if (string.IsNullOrEmpty(text))
			return 0;

		long value = 0;
		bool bNegative = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '-' && value == 0)
				bNegative = true;
			else if (c >= '0' && c <= '9' && value < int.MaxValue)
				value = value * 10 + (c - '0');
		}
		if (value > int.MaxValue)
			value = int.MaxValue;
		return bNegative ? -(int)value : (int)value;
	}
	#endregion
}
