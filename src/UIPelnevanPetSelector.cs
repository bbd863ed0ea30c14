using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pet carousel in the lobby. The items are the owned pets, made from "Prefabs/Pet/Pet_NN" and
/// named by their index under this object, so "PetSelector/{n}" finds them.
/// </summary>
public class UIPelnevanPetSelector : UIPelnevanCorverFlow
{
	public List<GameObject> _petList = new List<GameObject>();
	public int _nItemTotal = 0;

	private bool _bCreated = false;

	protected override int ItemCount
	{
		get { return _petList.Count; }
	}

	protected override Transform GetItem(int nIndex)
	{
		return _petList[nIndex] != null ? _petList[nIndex].transform : null;
	}

	public override void OnInitialize(int nIndex)
	{
		// 첫 초기화 때 보유 펫으로 아이템을 만든다.
		if (!_bCreated)
		{
			_bCreated = true;
			int nMax = GameDefine._playerInfo.MyPetCount();
			for (int i = 0; i < nMax; i++)
			{
				PetCreat(_nItemTotal, GameDefine._playerInfo.GetMyPetDataByIndex(i).nID);
			}
		}
		base.OnInitialize(nIndex);
	}

	// Adds the pet petID as item idx.
	public void PetCreat(int idx, int petID)
	{
		GameObject pPet = Instantiate(Resources.Load("Prefabs/Pet/Pet_" + petID.ToString("00"))) as GameObject;
		pPet.name = idx.ToString();
		pPet.transform.parent = transform;
		pPet.transform.localPosition = Vector3.zero;
		pPet.transform.localRotation = Quaternion.identity;

		// In the carousel the pet stays in place instead of following the lobby character.
		SmoothFollow tFollow = pPet.GetComponent<SmoothFollow>();
		if (tFollow != null)
			tFollow.enabled = false;
		NGUITools.SetLayer(pPet, gameObject.layer);

		_petList.Add(pPet);
		_nItemTotal = _petList.Count;
		Layout();
	}
}
