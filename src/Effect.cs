using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In-stage particle effects, on the object tagged "Effect". Each effect is an inspector object
/// that is moved to the asked position and switched on; one-shot effects switch off again after
/// their time, looping ones (long note, dash, thunder bolt) when their Stop method is called.
/// </summary>
public class Effect : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	/* 판정 이펙트 */
	public GameObject _hitGood;
	public GameObject _hitGreat;
	public GameObject _hitExcellent;
	public GameObject _hitPerfect;
	public GameObject _hitCritical;

	public GameObject _missEffect;
	public GameObject _perfectEffect;		// 관통/스킬 처치
	public GameObject _bombEffect;
	public GameObject _fireSkillEffect;
	public GameObject _bossPerfectEffect;
	public GameObject _bossSmashEffect;
	public GameObject _thiefEffect;			// 도둑/코인박스
	public GameObject _petSkillEffect;
	public GameObject _feverEffect;

	/* 지속형 이펙트 */
	public GameObject _nonModeEffect;		// 롱노트
	public GameObject _dashEffect;
	public GameObject _bigEffect;
	public GameObject _thunderBoltEffect;

	/* 한번 재생 이펙트가 켜져 있는 시간 */
	public float _effectTime = 1.0f;
	/* 피버 이펙트는 쇼타임(7초) 동안 켜둔다 */
	public float _feverTime = 7.0f;
	#endregion

	#region PRIVATE_VARIABLES
	/* 같은 이펙트가 다시 재생되면 이전 끄기 예약은 무시한다 */
	private Dictionary<GameObject, int> _playSerial = new Dictionary<GameObject, int>();
	#endregion

	#region PUBLIC_METHODS
	public void playHitEffect(ref GameManager gameManager, Vector3 pos)
	{
		GameObject fx = null;
		switch (gameManager.evaluation)
		{
		case EVALUATION.GOOD:		fx = _hitGood;		break;
		case EVALUATION.GREAT:		fx = _hitGreat;		break;
		case EVALUATION.EXCELLENT:	fx = _hitExcellent;	break;
		case EVALUATION.PERFECT:	fx = _hitPerfect;	break;
		case EVALUATION.CRITICAL:	fx = _hitCritical;	break;
		}
		// 판정이 없으면(NONE, MISS) 표시할 것이 없다.
		if (fx != null)
			Play(fx, pos, _effectTime);
	}

	public void playMiss()
	{
		Play(_missEffect, PosOf(_missEffect), _effectTime);
	}

	public void playPerfectEffect(Vector3 pos)		{ Play(_perfectEffect, pos, _effectTime); }
	public void playBombEffect(Vector3 pos)			{ Play(_bombEffect, pos, _effectTime); }
	public void playBossPerfectEffect(Vector3 pos)	{ Play(_bossPerfectEffect, pos, _effectTime); }
	public void playBossSmashEffect(Vector3 pos)	{ Play(_bossSmashEffect, pos, _effectTime); }
	public void playThiefEffect(Vector3 pos)		{ Play(_thiefEffect, pos, _effectTime); }
	public void playPetSkillEffect(Vector3 pos)		{ Play(_petSkillEffect, pos, _effectTime); }
	public void playFeverEffect(Vector3 pos)		{ Play(_feverEffect, pos, _feverTime); }
	public void playBigCharcter(Vector3 pos)		{ Play(_bigEffect, pos, _effectTime); }

	public void playFireSkillEffect()
	{
		Play(_fireSkillEffect, PosOf(_fireSkillEffect), _effectTime);
	}

	// 롱노트를 누르고 있는 동안
	public void playNonModeEffect(Vector3 pos)		{ Play(_nonModeEffect, pos, 0f); }
	public void StopNonModeEffect()					{ Stop(_nonModeEffect); }

	public void playDashCharcter(Vector3 pos)		{ Play(_dashEffect, pos, 0f); }
	public void StopDash()							{ Stop(_dashEffect); }

	public void playThunderBoltCharcter(Vector3 pos){ Play(_thunderBoltEffect, pos, 0f); }
	public void StopThunderBolt()					{ Stop(_thunderBoltEffect); }
	#endregion

	#region PRIVATE_METHODS
	private Vector3 PosOf(GameObject fx)
	{
		return fx != null ? fx.transform.position : transform.position;
	}

	/// <summary>
	/// Moves the effect to pos and restarts it. fTime above 0 switches it off after that time.
	/// </summary>
	private void Play(GameObject fx, Vector3 pos, float fTime)
	{
		if (fx == null)
			return;

		int serial = 0;
		_playSerial.TryGetValue(fx, out serial);
		serial++;
		_playSerial[fx] = serial;

		fx.transform.position = pos;
		// 꺼졌다 켜지면서 파티클이 처음부터 다시 재생된다.
		fx.SetActive(false);
		fx.SetActive(true);

		if (fTime > 0f)
			StartCoroutine(HideAfter(fx, serial, fTime));
	}

	private void Stop(GameObject fx)
	{
		if (fx == null)
			return;

		int serial = 0;
		_playSerial.TryGetValue(fx, out serial);
		_playSerial[fx] = serial + 1;
		fx.SetActive(false);
	}

	private IEnumerator HideAfter(GameObject fx, int serial, float fTime)
	{
		yield return new WaitForSeconds(fTime);

		int cur;
		if (fx != null && _playSerial.TryGetValue(fx, out cur) && cur == serial)
			fx.SetActive(false);
	}
	#endregion
}
