using UnityEngine;

/// <summary>
/// Button of the game's own UI kit. A tap (NGUI's "OnClick" message) sends _functionName to _target
/// with the button itself as the argument, so private receivers such as OnBtnBack(UIPelnevanButton)
/// are reached. Buttons under one parent that share a non-zero _nGroup work as a radio group.
/// </summary>
public class UIPelnevanButton : MonoBehaviour
{
	public int _nBtnIndex;

	// Wired as in the inspector: the receiver and the name of its handler.
	public GameObject _target;
	public string _functionName;

	// Radio group id; 0 = the button is not part of a group when tapped.
	public int _nGroup = 0;
	// Shown while this button is the selected one of its group.
	public GameObject _selectedMark;

	// A disabled button ignores taps.
	public bool isEnabled = true;

	private bool _bSelected = false;

	public bool isSelected
	{
		get { return _bSelected; }
	}

	void OnClick()
	{
		if (!isEnabled)
			return;

		if (_nGroup != 0)
			OnGroupAction();
		else
			SendAction();
	}

	// Selects this button in its group (the others sharing the group id under the same parent are
	// deselected) and sends the handler message with this button as argument.
	public void OnGroupAction()
	{
		Transform tParent = transform.parent;
		if (tParent != null)
		{
			for (int i = 0; i < tParent.childCount; i++)
			{
				UIPelnevanButton tOther = tParent.GetChild(i).GetComponent<UIPelnevanButton>();
				if (tOther != null && tOther != this && tOther._nGroup == _nGroup)
					tOther.SetSelected(false);
			}
		}
		SetSelected(true);
		SendAction();
	}

	private void SetSelected(bool bSelected)
	{
		_bSelected = bSelected;
		if (_selectedMark != null)
			_selectedMark.SetActive(bSelected);
	}

	private void SendAction()
	{
		if (string.IsNullOrEmpty(_functionName))
			return;
		// Without a wired receiver the message goes up the hierarchy to the first one that has it.
		if (_target == null)
			SendMessageUpwards(_functionName, this, SendMessageOptions.DontRequireReceiver);
		else
			_target.SendMessage(_functionName, this);
	}
}
