/*
 * Plays the tutorial story as a row of cut objects shown one at a time. Each cut has punch, jump
 * and long effects with their sounds. These methods are public, so they can be called from
 * elsewhere, for example animation events. EndCut moves the tutorial step on and loads the waiting
 * room.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UITutoial : MonoBehaviour
{
	public GameObject[] _StoryCut;

	public GameObject _PunchObj;
	public GameObject _JumpObj;
	public GameObject _LongObj;

	/// <summary>
	/// Indices 0 to 5 are played below, so at least six clips are needed.
	/// </summary>
	public AudioClip[] SoundClip;
	public AudioSource EffectSound;

	public GameObject _CoinEffect;
	public GameObject _Fuck1;
	public GameObject _NonEffect;
	public GameObject _ReFuck;

	private int _nCurCut;
	private byte _PunchCount;
	private byte _FuckCount;
	void Start ()
	{
		// Only the first cut starts visible.
		for (int i = 0; i < _StoryCut.Length; i++) 
		{
			if(i == 0)
			{
				_StoryCut[i].SetActive(true);
			}
			else
			{
				_StoryCut[i].SetActive(false);
			}
		}

		PlayStartSound ();
	}

	public void NextCut()
	{
		// Clears every effect before switching cuts. The current cut must not be the last, because
		// _nCurCut+1 has to be a valid index.
		_PunchObj.SetActive (false);
		_JumpObj.SetActive (false);
		_LongObj.SetActive (false);

		_CoinEffect.SetActive (false);
		_Fuck1.SetActive (false);
		_ReFuck.SetActive (false);
		_NonEffect.SetActive (false);

		_StoryCut [_nCurCut].SetActive (false);
		_StoryCut [_nCurCut+1].SetActive (true);
		_nCurCut++;
	}

	public void ShowPunch()
	{
		_PunchObj.SetActive (true);
	}
	public void PlayPunchSound()
	{
		EffectSound.PlayOneShot (SoundClip [0]);
		// The first two calls place _Fuck1 at two different heights. Later calls only play the
		// sound.
		switch (_FuckCount) 
		{
		case 0:
			_Fuck1.transform.localPosition = new Vector3(-0.613f,-0.362f, -0.082f);
			_Fuck1.SetActive(true);
			break;
		case 1:
			_Fuck1.transform.localPosition = new Vector3(-0.613f,0.268f, -0.082f);
			_Fuck1.SetActive(true);
			break;
		}
		_FuckCount++;
	}

	public void ShowJump()
	{
		_JumpObj.SetActive (true);
	}
	public void PlayJumpSound()
	{
		// The first call plays clip 3 with the coin effect, the second plays clip 1, and later
		// calls play nothing.
		switch(_PunchCount)
		{
		case 0:
			EffectSound.PlayOneShot (SoundClip [3]);
			_CoinEffect.SetActive(true);
			break;
		case 1:
			EffectSound.PlayOneShot (SoundClip [1]);
			break;
		}

		_PunchCount++;
	}

	public void ShowLong()
	{
		_LongObj.SetActive (true);
	}
	public void PlayLongSound()
	{
		EffectSound.PlayOneShot (SoundClip [5]);
		_NonEffect.transform.localPosition = new Vector3(-0.95f,-0.362f, -0.082f);
		_NonEffect.SetActive (true);
		_ReFuck.SetActive (true);
	}

	public void PlayStartSound()
	{
		EffectSound.PlayOneShot (SoundClip [2]);
	}

	public void FinishSound()
	{
		EffectSound.Stop ();
		EffectSound.PlayOneShot (SoundClip [4]);
	}

	public void EndCut()
	{
		// At step 27, a player with level above 1 or any cash skips to step 29; otherwise the step
		// becomes 28. Either choice is saved before the scene loads.
		if(GameDefine.nTutorial ==27)
		{
			if(GameDefine._playerInfo.PlayerLevel > 1 || GameDefine._playerInfo.PlayerGameCash > 0)
			{
				GameDefine.nTutorial =29;
				ObscuredPrefs.SetInt("Tutorial",29);
			}
			else
			{
				GameDefine.nTutorial =28;
				ObscuredPrefs.SetInt("Tutorial",28);
			}
		}
		Application.LoadLevel ("WaitingRoom");
	}
}
