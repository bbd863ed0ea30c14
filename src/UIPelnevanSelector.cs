using UnityEngine;

/// <summary>
/// Flat item selector: its UIPelnevanSelectorItem children sit under SelectorTransForm,
/// _fItemInterval apart. A tapped item is moved to the centre and reported to _onAction the way
/// the carousel reports (Touch, then Drop with the centred index).
/// </summary>
public class UIPelnevanSelector : MonoBehaviour
{
	public Transform SelectorTransForm;
	public float _fItemInterval = 100.0f;

	public UIPelnevanCorverFlow.OnActionDelegate _onAction;

	private int _nCurIndex = 0;

	public int CurrentIndex
	{
		get { return _nCurIndex; }
	}

	public void OnItemClick(int index)
	{
		Report(index, UIPelnevanCorverFlow.eActionType.Touch);

		// The item's own position when it is found, else its place in the row.
		float fItemX = index * _fItemInterval;
		for (int i = 0; i < SelectorTransForm.childCount; i++)
		{
			UIPelnevanSelectorItem tItem = SelectorTransForm.GetChild(i).GetComponent<UIPelnevanSelectorItem>();
			if (tItem != null && tItem._nIndex == index)
			{
				fItemX = tItem.transform.localPosition.x;
				break;
			}
		}

		Vector3 vPos = SelectorTransForm.localPosition;
		vPos.x = -fItemX;
		SelectorTransForm.localPosition = vPos;

		_nCurIndex = index;
		Report(index, UIPelnevanCorverFlow.eActionType.Drop);
	}

	private void Report(int nIndex, UIPelnevanCorverFlow.eActionType eAction)
	{
		if (_onAction != null)
			_onAction(nIndex, eAction);
	}
}
