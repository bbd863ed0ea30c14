// Stand-in for NGUI's UIProgressBar, UISlider and UIToggle (outside code not available here): they hold their value and tell onChange when it changes.
using System;
using UnityEngine;

/// <summary>A bar whose value runs from 0 to 1; onChange (wired as in the inspector) is called when the value changes.</summary>
public class UIProgressBar : MonoBehaviour
{
	private float _value = 1f;

	public Action onChange;

	public float value
	{
		get { return _value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == _value)
				return;
			_value = v;
			if (onChange != null)
				onChange();
		}
	}
}

/// <summary>A progress bar the player can drag: a finger moved sideways moves the thumb, the bar being length pixels long.</summary>
public class UISlider : UIProgressBar
{
	public float length = 100f;

	protected void OnDrag(Vector2 delta)
	{
		value += delta.x / length;
	}
}

/// <summary>
/// A checkbox; a click on it flips the value. Toggles sharing a non-zero group under one parent work as radio buttons:
/// turning one on turns the others off, and a click on the one that is on leaves it on. onChange is called on each change.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public int group = 0;

	public Action onChange;

	private bool _value = false;

	public bool value
	{
		get { return _value; }
		set
		{
			if (value == _value)
				return;
			_value = value;
			if (value && group != 0 && transform.parent != null)
				foreach (UIToggle other in transform.parent.GetComponentsInChildren<UIToggle>(true))
					if (other != this && other.group == group)
						other.value = false;
			if (onChange != null)
				onChange();
		}
	}

	protected void OnClick()
	{
		if (group != 0 && _value)
			return;
		value = !value;
	}
}
