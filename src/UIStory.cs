/*
 * Runs the opening story scene. Start sets the Korean-language flag from the saved or system
 * language, loads the saved country or opens a country popup after a delay, and records the app
 * version. It then creates a persistent GPGS object if none exists, shows the first story cut, and
 * times a ping. NextCut steps through the cuts, and EndCut loads the Intro scene. BIPlay repeats
 * the language and country setup after a logo delay.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIStory : MonoBehaviour 
{
    public GameObject[] _StoryCut;
    public GameObject _BILogo;
	public GameObject _CountryAddChildObject;

    private int _nCurCut;

	// Use this for initialization
	void Start () 
    {
		//나라 언어 저장만 해야함
		if(ObscuredPrefs.HasKey("Country"))
		{
			// "Country" stores a SystemLanguage value. It is written only on the first run, so
			// later runs keep that first language even if the device language changes.
			if(ObscuredPrefs.GetInt("Country") == (int)SystemLanguage.Korean)
			{
				GameDefine.bIsKorean = true;
			}
			else
			{
				GameDefine.bIsKorean = false;
			}
		}
		else
		{
			ObscuredPrefs.SetInt("Country", (int)Application.systemLanguage);
			if(Application.systemLanguage == SystemLanguage.Korean)
			{
				GameDefine.bIsKorean = true;
			}
			else
			{
				GameDefine.bIsKorean = false;
			}
		}
		
		if (ObscuredPrefs.HasKey ("SelectCountry"))
		{
			GameDefine._playerInfo.SelectCountry = ObscuredPrefs.GetInt("SelectCountry");
		}
		else
		{
			StartCoroutine("OnClickCountry");
		}

		//저장된 버전과 다를 시 초기화
		if(ObscuredPrefs.HasKey("AppVer"))
		{
			string SaveVer = ObscuredPrefs.GetString("AppVer");
			// The stored version is replaced only when it sorts before the current one, not when
			// it is equal or later.
			if(SaveVer.CompareTo(GameDefine.AppVersion) == -1)
			{
				ObscuredPrefs.SetString("AppVer", GameDefine.AppVersion);
			}
		}
		else
		{
			ObscuredPrefs.SetString("AppVer", GameDefine.AppVersion);
		}

		// The object survives scene loads, so the name lookup keeps a return to this scene from
		// creating a second copy.
		if(GameObject.Find("GPGSManager") == null)
		{
			GameObject GPGSPrefabs = Resources.Load ("Prefabs/GPGS") as GameObject;
			GameObject GPGSObject = Instantiate(GPGSPrefabs) as GameObject;
			GPGSObject.name = "GPGSManager";
			GameObject.DontDestroyOnLoad(GPGSObject);
		}
        
        // _nCurCut starts at 0, matching the single cut shown here.
        for(int Index=0; Index<_StoryCut.Length; ++Index)
        {
            _StoryCut[Index].SetActive(false);
        }
        _StoryCut[0].SetActive(true);

		StartCoroutine("PingCheck");
	}

	IEnumerator PingCheck()
	{
		Ping PingTest = new Ping("203.0.113.10");
		// Polls once per frame until the ping completes. Ping.time is in milliseconds, so 120 is
		// logged as 0.12 s.
		while(!PingTest.isDone)
		{
			yield return 0;
		}
		Debug.Log("Ping Test Time = " + PingTest.time * 0.001f + "s");
	}

    IEnumerator BIPlay()
    {
        yield return new WaitForSeconds(1.6f);
        
        _StoryCut[0].SetActive(true);
        _BILogo.SetActive(false);

		//나라 언어 저장만 해야함
		if(ObscuredPrefs.HasKey("Country"))
		{
			if(ObscuredPrefs.GetInt("Country") == (int)SystemLanguage.Korean)
			{
				GameDefine.bIsKorean = true;
			}
			else
			{
				GameDefine.bIsKorean = false;
			}
		}
		else
		{
			ObscuredPrefs.SetInt("Country", (int)Application.systemLanguage);
			if(Application.systemLanguage == SystemLanguage.Korean)
			{
				GameDefine.bIsKorean = true;
			}
			else
			{
				GameDefine.bIsKorean = false;
			}
		}
		if (ObscuredPrefs.HasKey ("SelectCountry"))
		{
			GameDefine._playerInfo.SelectCountry = ObscuredPrefs.GetInt("SelectCountry");
		}
		else
		{
			StartCoroutine("OnClickCountry");
		}

    }

    public void NextCut()
    {
        _StoryCut[_nCurCut].SetActive(false);
        // Needs _nCurCut + 1 to be less than _StoryCut.Length.
        _StoryCut[_nCurCut + 1].SetActive(true);
        _nCurCut++;
    }

    public void EndCut()
    {
        Application.LoadLevel("Intro");
    }

	IEnumerator OnClickCountry()
	{
		// The popup is created under this object with unit scale after the same 1.6 s delay used
		// in BIPlay.
		yield return new WaitForSeconds(1.6f);

		GameObject countryPopup = Instantiate(_CountryAddChildObject, Vector3.zero, Quaternion.identity) as GameObject;
		countryPopup.transform.parent = transform;
		countryPopup.transform.localScale = Vector3.one;
		countryPopup.transform.localPosition = Vector3.one;
	}
}
