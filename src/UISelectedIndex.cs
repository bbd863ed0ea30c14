/*
 * Each frame, shows the selected button and hides the select button when the player's chosen pet
 * id equals this object's name parsed as an integer, and the reverse otherwise.
 */
using UnityEngine;

public class UISelectedIndex : MonoBehaviour {
	public GameObject selectButton;
	public GameObject selectedButton;

	UIPetInfoSet _uiPetinfo;

	void Start()
	{
		_uiPetinfo = gameObject.GetComponent <UIPetInfoSet>(); 
	}
	void Update () {
		if(GameDefine._playerInfo.PlayerSelectPet == int.Parse(_uiPetinfo.name))
		{
			selectButton.SetActive(false);
			selectedButton.SetActive(true);
		}

		else
		{
			selectButton.SetActive(true);
			selectedButton.SetActive(false);
		}
	}
}
