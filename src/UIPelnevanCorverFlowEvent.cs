using UnityEngine;

/// <summary>
/// Sits on the carousel's touch collider and forwards NGUI's press / drag / click messages to
/// _corverFlow.
/// </summary>
public class UIPelnevanCorverFlowEvent : MonoBehaviour
{
	public UIPelnevanCorverFlow _corverFlow;

	private bool _bDragged = false;

	void OnPress(bool bPressed)
	{
		if (_corverFlow == null)
			return;

		if (bPressed)
		{
			_bDragged = false;
			_corverFlow.OnPressDown();
		}
		else
		{
			_corverFlow.OnRelease();
		}
	}

	void OnDrag(Vector2 vDelta)
	{
		if (_corverFlow == null)
			return;

		_bDragged = true;
		_corverFlow.OnDrag(vDelta.x);
	}

	// A tap without dragging touches the centred item.
	void OnClick()
	{
		if (_corverFlow == null)
			return;

		if (!_bDragged)
			_corverFlow.OnItemTouch(_corverFlow.CurrentIndex);
		_bDragged = false;
	}
}
