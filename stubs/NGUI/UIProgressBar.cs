// Stand-in for NGUI's UIProgressBar, UISlider and UIToggle (outside code not available here): they hold their value.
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

/// <summary>A checkbox; a click on it flips the value.</summary>
public class UIToggle : MonoBehaviour
{
	public bool value = false;

	protected void OnClick()
	{
		value = !value;
	}
}
