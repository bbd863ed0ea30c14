/*
 * Drives the options popup: Awake copies stored settings (volume, app version, language, beat
 * offset, frame-rate choice) into its widgets, and the public handlers wired to those widgets
 * write each change back to GameDefine and ObscuredPrefs. Closing the popup and opening the
 * credits both run the CloseCrea coroutine, which plays the panel's exit animation before hiding
 * anything, and CloseCreadit reverses the credits swap. Other handlers open the community URL,
 * spawn a country-selection child, show the TNK sub-popup or leave for the Tutorial scene.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class UIOptionPopup : MonoBehaviour
{
	public UISlider _SoundContol;
	#region Language
	public GameObject	_EnglishBtn;
	public GameObject	_KoreanBtn;
	#endregion
	#region Banner
	public GameObject	OptionObj;
	public GameObject	_Creadit;
	#endregion
	#region Version
	public UILabel		_version;
	#endregion
	#region Customer Center
	public string		_CommunityURL;
	#endregion
	#region Beat
	public UISlider _BeatContol;
	#endregion
	#region TNK
	public GameObject _TnkPopup;
	public UILabel _TnkPoint;
	#endregion
	#region Country
	public GameObject _CountryAddChildObject;
	public UIToggle _FrameHigh;
	public UIToggle _FrameLow;
	public GameObject	countryPopup;
	#endregion

	void Awake ()
	{
		_SoundContol.value = NGUITools.soundVolume;

		string szVer = ObscuredPrefs.GetString("AppVer");
		// AppVer holds three zero-padded three-digit fields, so "001002003" shows as Ver.1.2.3; a
		// string shorter than nine characters, or one with non-digits, makes Substring or
		// int.Parse throw.
		int	nMajor = int.Parse ( szVer.Substring(0, 3) );
		int	nMinor = int.Parse ( szVer.Substring(3, 3) );
		int	nRevision = int.Parse ( szVer.Substring (6, 3) );

		if ( ObscuredPrefs.HasKey("CenterID") )
			_version.text = string.Format("Ver.{0}.{1}.{2} (ID : {3})", nMajor, nMinor, nRevision, ObscuredPrefs.GetString("CenterID") );
		else
			_version.text = string.Format("Ver.{0}.{1}.{2}", nMajor, nMinor, nRevision);

		if ( GameDefine.bIsKorean )
		{
			_KoreanBtn.SetActive(true);
			_EnglishBtn.SetActive(false);
		}
		else
		{
			_KoreanBtn.SetActive(false);
			_EnglishBtn.SetActive(true);
		}

		// Maps the stored offset -2..2 onto the slider's 0..1 range in quarter steps, so offset 0
		// gives 0.5; OnBeatChange is the inverse.
		_BeatContol.value = ((GameDefine.nBeatControl + 2) * 0.25f);

		_TnkPopup.SetActive(false);
		_TnkPoint.text = "0";

		GameDefine.nFrameCheck = ObscuredPrefs.GetInt("FrameCheck");

        // Any stored value other than 1, including the 0 that GetInt returns for a missing key,
        // selects the low option.
        if ((int)GameDefine.nFrameCheck == 1)
            _FrameHigh.value = true;
        else
            _FrameLow.value = true;
	}
	
	public void OnVolumeChange()
	{
		NGUITools.soundVolume = _SoundContol.value;
		AudioListener.volume = _SoundContol.value;
	}

	public void OnFrameChangeHigh()
	{
		// Toggle callbacks also fire when a toggle is switched off, so only the toggle being
		// turned on writes the setting and the frame rate.
		if (!_FrameHigh.value)
			return;

        GameDefine.nFrameCheck = 1;
		ObscuredPrefs.SetInt("FrameCheck", GameDefine.nFrameCheck);

        Application.targetFrameRate = 60;
	}

    public void OnFrameChangeLow()
    {
		if (!_FrameLow.value)
            return;
		
        GameDefine.nFrameCheck = 0;
        ObscuredPrefs.SetInt("FrameCheck", GameDefine.nFrameCheck);

        Application.targetFrameRate = 45;
    }

    public void OnBeatChange()
	{
		// The cast truncates, so 0.75 gives 3 - 2 = 1, and a slider between steps rounds down,
		// e.g. 0.7 gives 2 - 2 = 0.
		GameDefine.nBeatControl = (int) (_BeatContol.value * 4) - 2;


        ObscuredPrefs.SetInt("BeatControl", GameDefine.nBeatControl);
	}

	public void OnClickClose()
	{
	    // Passing true makes CloseCrea hide the whole popup after the exit animation.
	    StartCoroutine("CloseCrea", true);
	}
	
	#region Language
	public void OnChangeKorean()
	{
		GameDefine.bIsKorean = true;
		// Stores the SystemLanguage value under "Country" and shows only the current language's
		// button.
		ObscuredPrefs.SetInt("Country", (int) SystemLanguage.Korean);
		
		_KoreanBtn.SetActive(true);
		_EnglishBtn.SetActive(false);
	}
	
	public void OnChangeEnglish()
	{
		GameDefine.bIsKorean = false;
		ObscuredPrefs.SetInt("Country", (int) SystemLanguage.English);
		
		_KoreanBtn.SetActive(false);
		_EnglishBtn.SetActive(true);
	}
	#endregion
	
	#region CustomerCenter
	public void OnCustomerCenter()
	{
		Application.OpenURL(_CommunityURL);
	}
	#endregion
	
	#region Creadit
	public void OnCreadit()
	{
	    // Passing false makes CloseCrea swap the option panel for the credits instead.
	    StartCoroutine("CloseCrea", false);
	}

    public void CloseCreadit()
    {
        // The panel is active again before its trigger is set, or the trigger would be lost.
        OptionObj.SetActive(true);
        OptionObj.GetComponent<Animator>().SetTrigger("StartAni");

		_Creadit.SetActive(false);
    }
	#endregion

	#region Skip
	public void TutoScene()
	{
		// When a PetGuard-tagged object exists, tutorial progress is set to 27 in both GameDefine
		// and prefs before the object is destroyed.
		GameObject guard = GameObject.FindGameObjectWithTag("PetGuard");
		if (guard != null)
		{
			GameDefine.nTutorial = 27;
			ObscuredPrefs.SetInt("Tutorial", 27);
			DestroyObject(guard);
		}
		
		
		SFXController.Instance.StopBGM();

		GameDefine.nCurStageNumber = -1;
		
		NGUITools.SetActive(this.gameObject, false);
		UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
		UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
		
		Application.LoadLevel("Tutorial");
	}
	
	#endregion

    private IEnumerator CloseCrea(bool bClose)
    {
        OptionObj.GetComponent<Animator>().SetTrigger("BackAni");

        // The wait lets BackAni play before any object is deactivated; deactivating first would
        // cut the animation off.
        yield return new WaitForSeconds(0.3f);

        if (bClose)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            OptionObj.SetActive(false);
            _Creadit.SetActive(true);
        }
    }

	#region TNK
	public void OnClickTnk()
	{
		_TnkPopup.SetActive(true);

		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Push);
	}

	public void OnClickGetFree()
	{
        if (_TnkPoint.text != "0")
        {
            int nTnkCoin = int.Parse(_TnkPoint.text);

            SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Push);
        }
	}

	public void OnCloseTnk()
	{
		_TnkPopup.SetActive(false);

		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Push);
	}

	public void OnClickTnkList()
	{
		UIManager.Instance.GetUIComponent<UIWaitingRoom>().TabjoyShowOfferwall();
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Push);
	}
	#endregion

	#region Country


	public void OnClickCountry()
	{
		// Each click creates a new instance parented to the popup at unit scale; the field keeps
		// only the latest one.
		countryPopup = (GameObject)Instantiate(_CountryAddChildObject, Vector3.zero, Quaternion.identity);
		countryPopup.transform.parent = transform;
		countryPopup.transform.localScale = Vector3.one;
		countryPopup.transform.localPosition = Vector3.one;
	}
	#endregion
}
