using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lobby music and one-shot interaction sounds, kept alive across scenes.
/// Clips are named after eSoundType: the SFX asset bundle DBLoader downloads is tried first,
/// then Resources "Sound/Effect/" (the folder the game's other effect sounds come from).
/// </summary>
public class SFXController : MonoBehaviour
{
	public enum eSoundType
	{
		// 로비 BGM
		LB_BGMLoop,
		LB_BGMLoop2,

		// UI
		Flip,
		Push,
		UpgradeLevelUp,
		EffectSound_result_LevelUp,
		EffectSound_Play_alphabet,
		Roulette_Start,
		Roulette_Item,
		Roulette_Btn,

		// 인게임
		Shield_Start,
		Shield_end,
		Passive12_Sound,
		Passive33_Sound,
		VOICE_BOSS_No,

		// 보이스
		CRAZY,
		HITIT,
		WOW,
		YEAH,
		YES_YES_YO,
		YO,
		FV_Fever,
		FV_Wow,
		FV_Yeah,
		PUT_UR_HANS_UP,
		SWAG,

		// 결과
		ALL_COMBO,
		PERFECT_CLEAR,
		Finish_Great,
		GameOver,
		I_BE_BACK,
	}

	#region PUBLIC_VARIABLES
	public AudioSource _bgmAudio;			// 루프 BGM
	public AudioSource _effectAudio;		// 원샷 효과음
	#endregion

	#region PRIVATE_VARIABLES
	private static SFXController _instance;

	private Dictionary<eSoundType, AudioClip> _clips = new Dictionary<eSoundType, AudioClip>();
	#endregion

	#region PROPERTY
	public static SFXController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SFXController>();
				if (_instance == null)
				{
					GameObject go = new GameObject("SFXController");
					_instance = go.AddComponent<SFXController>();
				}
			}
			return _instance;
		}
	}
	#endregion

	#region MONOBEHAVIOUR_METHODS
	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			// 씬에 하나만 남긴다.
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		// Instance adds the component to a new active object, so Awake has run before any call.
		if (_bgmAudio == null)
			_bgmAudio = gameObject.AddComponent<AudioSource>();
		if (_effectAudio == null)
			_effectAudio = gameObject.AddComponent<AudioSource>();
	}
	#endregion

	#region PUBLIC_METHODS
	public void PlayBGM(eSoundType type)
	{
		AudioClip clip = GetClip(type);
		if (clip == null)
			return;

		// 같은 곡이 이미 돌고 있으면 처음부터 다시 틀지 않는다.
		if (_bgmAudio.clip == clip && _bgmAudio.isPlaying)
			return;

		_bgmAudio.Stop();
		_bgmAudio.clip = clip;
		_bgmAudio.loop = true;
		_bgmAudio.Play();
	}

	public void StopBGM()
	{
		_bgmAudio.Stop();
	}

	public void PlayInteractionSound(eSoundType type)
	{
		PlayOneShot(type);
	}

	public void PlayOpencloseSound(eSoundType type)
	{
		PlayOneShot(type);
	}
	#endregion

	#region PRIVATE_METHODS
	private void PlayOneShot(eSoundType type)
	{
		AudioClip clip = GetClip(type);
		if (clip != null)
			_effectAudio.PlayOneShot(clip);
	}

	private AudioClip GetClip(eSoundType type)
	{
		AudioClip clip;
		if (_clips.TryGetValue(type, out clip) && clip != null)
			return clip;

		string name = type.ToString();
		clip = null;
		if (GameDefine.SFXSoundAsset != null)
			clip = GameDefine.SFXSoundAsset.Load(name, typeof(AudioClip)) as AudioClip;
		if (clip == null)
			clip = Resources.Load("Sound/Effect/" + name) as AudioClip;

		if (clip == null)
			Debug.Log("SFXController : no clip " + name);
		else
			_clips[type] = clip;
		return clip;
	}
	#endregion
}
