using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Character carousel in the lobby. _itemList holds the character models ("Character_NN", each
/// with a legacy Animation); _selectEffect is shown on the chosen one.
/// </summary>
public class UIPelnevanCharacterSelector : UIPelnevanCorverFlow
{
	public List<GameObject> _itemList = new List<GameObject>();
	public GameObject _selectEffect;

	protected override int ItemCount
	{
		get { return _itemList.Count; }
	}

	protected override Transform GetItem(int nIndex)
	{
		return _itemList[nIndex] != null ? _itemList[nIndex].transform : null;
	}

	public override void OnInitialize(int nIndex)
	{
		CloseSelectEffect();
		base.OnInitialize(nIndex);
	}

	// Shows the select effect on the item nIndex (it follows the item).
	public void PlaySelectEffect(int nIndex)
	{
		if (_selectEffect == null || nIndex < 0 || nIndex >= _itemList.Count)
			return;

		_selectEffect.transform.parent = _itemList[nIndex].transform;
		_selectEffect.transform.localPosition = Vector3.zero;
		// Off and on again so an effect already showing starts over.
		_selectEffect.SetActive(false);
		_selectEffect.SetActive(true);
	}

	public void CloseSelectEffect()
	{
		if (_selectEffect != null)
			_selectEffect.SetActive(false);
	}
}
