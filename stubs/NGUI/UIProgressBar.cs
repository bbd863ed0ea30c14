// Stand-in for NGUI's UIProgressBar, UISlider and UIToggle (outside code not available here): they hold their value; a toggle
// tells its callback when it changes.
using UnityEngine;

/// <summary>A bar whose value runs from 0 to 1.</summary>
public class UIProgressBar : MonoBehaviour
{
	private float _value = 1f;

	public float value
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}
}

/// <summary>A progress bar the player can drag.</summary>
public class UISlider : UIProgressBar
{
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
