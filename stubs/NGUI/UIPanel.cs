// Stand-in for NGUI's UIPanel, UIScrollView and SpringPanel (outside code not available here): panel alpha/clipping offset and panel movement over time.
using System;
using UnityEngine;

/// <summary>
/// A panel groups widgets. clipOffset is the offset of its clipping region; when the panel's transform is
/// moved to scroll the content, the offset moves the other way so the clipped area stays where it is.
/// </summary>
public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector2 clipOffset = Vector2.zero;

	/// <summary>Moves the panel's content by delta, keeping the clipped region in place.</summary>
	internal void MoveContent(Vector3 delta)
	{
		transform.localPosition = transform.localPosition + delta;
		clipOffset = new Vector2(clipOffset.x - delta.x, clipOffset.y - delta.y);
	}
}

/// <summary>
/// A scrolling panel. Nothing drags it here; ResetPosition brings the content back to where it was
/// when the scroll view started.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	private bool _remembered;
	private Vector3 _startPosition;

	protected void Awake()
	{
		Remember();
	}

	private void Remember()
	{
		if (_remembered)
			return;
		_remembered = true;
		_startPosition = transform.localPosition;
	}

	public void ResetPosition()
	{
		Remember();
		SpringPanel spring = GetComponent<SpringPanel>();
		if (spring != null)
			spring.enabled = false;

		Vector3 delta = _startPosition - transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.MoveContent(delta);
		else
			transform.localPosition = _startPosition;
	}
}

/// <summary>
/// Springs a panel's transform to a target local position: each frame it covers a share of the remaining
/// distance set by strength (real time), and stops when it arrives.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public Action onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	protected void Update()
	{
		float delta = Time.unscaledDeltaTime;
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
		bool arrived = (after - target).magnitude < 0.01f;
		if (arrived)
			after = target;

		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.MoveContent(after - before);
		else
			transform.localPosition = after;

		if (arrived)
		{
			enabled = false;
			if (onFinished != null)
				onFinished();
		}
	}
}
