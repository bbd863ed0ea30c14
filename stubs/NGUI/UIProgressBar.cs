// Stand-in for NGUI's UIProgressBar, UISlider and UIToggle (outside code not available here): they hold their value; a toggle
// tells its callback when it changes.
using UnityEngine;

/// <summary>A bar whose value runs from 0 to 1; onChange (wired as in the inspector) is called when the value changes.</summary>
public class UIProgressBar : MonoBehaviour
{
	private float _value = 1f;

	public System.Action onChange;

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
/// A checkbox; a click on it flips the value. A tab (group != 0) only turns on by a click and turns the group's other tabs
/// off. A change calls onChange with the new value, as the callback the scene wires.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public int group = 0;
	public System.Action<bool> onChange;
	private bool _value = false;

	public bool value
	{
		get { return _value; }
		set
		{
			if (_value == value)
				return;
			_value = value;
			if (value && group != 0)
				foreach (UIToggle t in FindObjectsOfType<UIToggle>())
					if (t != this && t.group == group)
						t.value = false;
			if (onChange != null)
				onChange(value);
		}
	}

	protected void OnClick()
	{
		if (group == 0 || !_value)
			value = !_value;
	}
}
