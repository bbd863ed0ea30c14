/*
 * Country picker that fills a list with 72 entries cloned from a template, each named and given
 * the sprite "01" to "72". The close button appears only if a country is already set.
 */
using UnityEngine;

public class UICountry : MonoBehaviour
{
	public GameObject	_countryList;

	public GameObject	_country;
	
	public GameObject	_closeBtn;
	
	void Start()
	{
		if(GameDefine._playerInfo.SelectCountry != eUserCountry.None)
			_closeBtn.SetActive(true);
		else
			_closeBtn.SetActive(false);
		
		
		for(int i=0; i<72; i++)
		{
			GameObject obj = Instantiate(_country, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.parent = _countryList.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.one;
			
			string txt = (i+1).ToString("00");
			
			obj.GetComponentInChildren<UISprite>().spriteName = txt;
			obj.name = txt;
		}
	}
	
	// 목록에서 나라를 고르면 PlayerData 와 UIStory 가 읽는 "SelectCountry" 에 저장한다.
	void OnSelectCountry(UIPelnevanButton btn)
	{
		// The button's name is the zero-padded country number, so "07" stores 7.
		GameDefine._playerInfo.SelectCountry = int.Parse(btn.name);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SelectCountry", GameDefine._playerInfo.SelectCountry);
		CloseCountry();
	}

	public void CloseCountry()
	{
		// Destroys the whole picker, including its cloned entries.
		DestroyObject(gameObject);
	}
}
