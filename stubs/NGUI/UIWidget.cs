// Stand-in for NGUI's widgets UIWidget, UILabel, UISprite, UI2DSprite and UITexture (outside code not available here): they hold what they show; nothing is drawn.
using UnityEngine;

/// <summary>
/// Base of everything NGUI draws. It keeps colour (with alpha), depth and width.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth = 0;
	public int width = 100;

	public float alpha
	{
		get { return color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}
}

/// <summary>Text on screen.</summary>
public class UILabel : UIWidget
{
	private string _text = "";

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}
}

/// <summary>A sprite of an atlas, chosen by name; fillAmount is the filled part (0..1) of a filled sprite.</summary>
public class UISprite : UIWidget
{
	private string _spriteName = "";
	private float _fillAmount = 1f;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value ?? ""; }
	}

	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}
}

/// <summary>A widget that shows a Unity Sprite.</summary>
public class UI2DSprite : UIWidget
{
	private Sprite _sprite;

	public Sprite sprite2D
	{
		get { return _sprite; }
		set { _sprite = value; }
	}
}

/// <summary>A widget that shows a whole texture.</summary>
public class UITexture : UIWidget
{
	private Texture _texture;

	public Texture mainTexture
	{
		get { return _texture; }
		set { _texture = value; }
	}
}
