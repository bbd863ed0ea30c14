// Stand-in for NGUI's UITweener, TweenAlpha, TweenScale, TweenPosition and TweenRotation (outside code not available here): values move over time on the engine clock.
using System;
using UnityEngine;

/// <summary>
/// Base of the tweens. While enabled it moves its factor from 0 to 1 over duration (after delay), in
/// real time (the time scale does not slow it), and applies it through OnUpdate. Once (the only style):
/// at the end it disables itself and calls onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
	}

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;

	/// <summary>Called when a Once tween reaches its end (forward: 1, reverse: 0).</summary>
	public Action onFinished;

	private float _factor = 0f;
	private float _direction = 1f;
	private bool _started = false;
	private float _delayLeft = 0f;

	public float tweenFactor
	{
		set
		{
			_factor = Mathf.Clamp01(value);
			OnUpdate(_factor);
		}
	}

	protected void Update()
	{
		float delta = Time.unscaledDeltaTime;
		if (!_started)
		{
			_started = true;
			_delayLeft = delay;
		}
		if (_delayLeft > 0f)
		{
			_delayLeft -= delta;
			if (_delayLeft > 0f)
				return;
			delta = -_delayLeft;
			_delayLeft = 0f;
		}

		float step = duration > 0f ? delta / duration : 1f;
		bool finished = false;
		_factor += step * _direction;
		if (_direction > 0f && _factor >= 1f)
		{
			_factor = 1f;
			finished = true;
		}
		else if (_direction < 0f && _factor <= 0f)
		{
			_factor = 0f;
			finished = true;
		}

		OnUpdate(_factor);

		if (finished)
		{
			enabled = false;
			if (onFinished != null)
				onFinished();
		}
	}

	/// <summary>Rewinds to the start of the current direction (and its delay) and applies it.</summary>
	public void ResetToBeginning()
	{
		_started = false;
		_factor = _direction > 0f ? 0f : 1f;
		OnUpdate(_factor);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void Play(bool forward)
	{
		_direction = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Applies the tween at factor (0 = from, 1 = to).</summary>
	protected abstract void OnUpdate(float factor);

	/// <summary>Gets or adds a tween of type T on go and starts it from the beginning, forward.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
			tween = go.AddComponent<T>();
		tween.style = Style.Once;
		tween.duration = duration;
		tween._direction = 1f;
		tween._factor = 0f;
		tween._started = false;
		tween.enabled = true;
		return tween;
	}
}

/// <summary>Fades the widget (or else the panel) on its GameObject.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
				return widget.alpha;
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null)
				return panel.alpha;
			return 1f;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.alpha = value;
				return;
			}
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null)
				panel.alpha = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>Fades go from its current alpha to alpha over duration.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		if (duration <= 0f)
		{
			tween.tweenFactor = 1f;
			tween.enabled = false;
			if (tween.onFinished != null)
				tween.onFinished();
		}
		return tween;
	}
}

/// <summary>Scales the transform (local scale).</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

/// <summary>Moves the transform (local position).</summary>
public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

/// <summary>Turns the transform (local rotation, given as Euler angles).</summary>
public class TweenRotation : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}
}
