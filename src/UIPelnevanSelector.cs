using UnityEngine;

/// <summary>
/// Flat item selector: its UIPelnevanSelectorItem children sit under SelectorTransForm,
/// _fItemInterval apart. A tapped item is moved to the centre.
/// </summary>
public class UIPelnevanSelector : MonoBehaviour
{
	public Transform SelectorTransForm;
	public float _fItemInterval = 100.0f;

	public void OnItemClick(int index)
	{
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
	}
}
