using UnityEngine;

/// <summary>
/// Button of the game's own UI kit. A tap (NGUI's "OnClick" message) sends _functionName to _target
/// with the button itself as the argument, so private receivers such as OnBtnBack(UIPelnevanButton)
/// are reached.
/// </summary>
public class UIPelnevanButton : MonoBehaviour
{
	public int _nBtnIndex;

	// Wired as in the inspector: the receiver and the name of its handler.
	public GameObject _target;
	public string _functionName;

	// A disabled button ignores taps.
	public bool isEnabled = true;

	void OnClick()
	{
		if (isEnabled)
			OnGroupAction();
	}

	// Sends the handler message with this button as argument; UIStartPanel calls it to preselect
	// a difficulty button as if it were tapped.
	public void OnGroupAction()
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
