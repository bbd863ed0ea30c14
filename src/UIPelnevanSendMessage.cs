using UnityEngine;

/// <summary>
/// Forwards a tap on this object to _msgTarget as the message _functionName, with the
/// UIPelnevanButton on the same object (or null) as the argument. Used on the tutorial guide
/// prefabs and on the pet list items, whose target is set by code.
/// </summary>
public class UIPelnevanSendMessage : MonoBehaviour
{
	public Transform _msgTarget;
	public string _functionName;

	void OnClick()
	{
		if (_msgTarget == null || string.IsNullOrEmpty(_functionName))
			return;

		UIPelnevanButton tButton = GetComponent<UIPelnevanButton>();
		// A disabled button on the same object blocks the tap here too.
		if (tButton != null && !tButton.isEnabled)
			return;

		_msgTarget.SendMessage(_functionName, tButton);
	}
}
