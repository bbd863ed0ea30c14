using UnityEngine;

/// <summary>
/// Tweens UISprite.fillAmount on its object (HP bar, experience bar), in the manner of NGUI's
/// tweens: Begin adds the component when missing and runs from the current fill to the target.
/// Runs in unscaled time like NGUI tweens, so a result screen over a stopped game still fills.
/// </summary>
public class TweenSpriteFillAmount : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public float from;
	public float to;
	public float duration = 1.0f;
	#endregion

	#region PRIVATE_VARIABLES
	private UISprite _sprite;
	private float _fElapsed;
	#endregion

	#region PUBLIC_METHODS
	public static TweenSpriteFillAmount Begin(GameObject go, float duration, float fillAmount)
	{
		TweenSpriteFillAmount tween = go.GetComponent<TweenSpriteFillAmount>();
		if (tween == null)
			tween = go.AddComponent<TweenSpriteFillAmount>();

		tween._sprite = go.GetComponent<UISprite>();
		tween.from = tween._sprite != null ? tween._sprite.fillAmount : fillAmount;
		tween.to = fillAmount;
		tween.duration = duration;
		tween._fElapsed = 0f;
		tween.enabled = true;

		if (duration <= 0f)
			tween.Apply(1f);
		return tween;
	}
	#endregion

	#region MONOBEHAVIOUR_METHODS
	private void Update()
	{
		_fElapsed += Time.unscaledDeltaTime;
		float t = duration > 0f ? Mathf.Clamp01(_fElapsed / duration) : 1f;
		Apply(t);
	}
	#endregion

	#region PRIVATE_METHODS
	private void Apply(float t)
	{
		if (_sprite == null)
			_sprite = GetComponent<UISprite>();
		if (_sprite != null)
			_sprite.fillAmount = Mathf.Lerp(from, to, t);

		if (t >= 1f)
			enabled = false;
	}
	#endregion
}
