using UnityEngine;

/// <summary>
/// Level bar of 8 segments: SetVisibleBar(n) shows the first n and hides the rest.
/// </summary>
public class UIPelnevanBar : MonoBehaviour
{
	public UISprite[] _barSprites = new UISprite[8];

	public void SetVisibleBar(int level)
	{
		for (int i = 0; i < _barSprites.Length; i++)
		{
			if (_barSprites[i] != null)
				_barSprites[i].gameObject.SetActive(i < level);
		}
	}
}
