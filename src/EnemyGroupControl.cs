/*
 * Drives one enemy, item or boss on a scrolling rhythm lane. SetData places the object by floor
 * and stage and derives run_speed so it reaches the hit point at its note time. FixedUpdate then
 * moves it along +x, and Update runs a NONE→RUN→DEFEATED step machine that starts attack
 * animations, swaps long-note buttons and schedules removal. Player hits call the OnAttacked
 * methods, which fill blowout_vector and request DEFEATED. In OnTriggerStay, a launched object
 * with byKwanTongCount left hits other objects or the boss. Removal either destroys the object or,
 * with GameDefine.bTestPool, resets and deactivates it through PoolObjectHide.
 */
using UnityEngine;
using System.Collections;

public class EnemyGroupControl : MonoBehaviour
{

	/// <summary>
	/// NONE means no pending change. NUM only marks the count of real steps.
	/// </summary>
	enum STEP
	{
		NONE = -1,
		RUN,
		DEFEATED,
		
		NUM
	};
	
	// 플레이어
	public PlayerController player;
	// 카메라
	public GameObject main_camera;
	// 게임매니져
	public GameManager gameManager;

	// 적 몬스터 이동속도
	public float run_speed = 2.0f;
	// `자신!! 포함해 적
	public byte byCount = 1;
	// `동시에 상태이상일수 있는 수치!!
	public byte byKwanTongCount = 0;

	// 적 몬스터 데미지
	public float damage = 10.0f;
	// [공격 상태정보]
	bool _setBack = false;
	/// <summary>
	/// Set once the object has been hit. While it is set, FixedUpdate stops moving the object and
	/// contact no longer damages the player. PoolObjectHide clears it.
	/// </summary>
	bool _setDamage = false;

	// 적 몬스터 공격 위치!!
	private float attackPosX = -1.7f;

	private bool _BeatSoundPlay = false;

	/// <summary>
	/// Becomes true in SetData. Until then FixedUpdate does not move the object, because
	/// tempTransform is only assigned there.
	/// </summary>
	bool _EnemySetData = false;
	
	// 상태변화 관련
	Vector3 _OrgPos;
	Quaternion _OrgRot;
	/// <summary>
	/// Hits shrink the capsule radius to 0.2. PoolObjectHide restores this recorded radius.
	/// </summary>
	float _OrgColliderSize;

	// 보스 몬스터인지
	public bool bBoss;
	// 보스용 체력
	public float bossHealth;

	// 보스전 추가 관련
	public enum  LongnoteType
	{
		NONE = 0,
		First = 1,
		Mid = 2,
		end = 3,
	}

	/// <summary>
	/// First switches the UI to the long-note button as the object nears the hit line. end switches
	/// it back to the attack button.
	/// </summary>
	public LongnoteType _LongNote;

	UIGame _ingameUI;

	// 초기 포지션
	public Vector3 pos;
	public Vector3 offpos;

	public bool bTwoAni;


	public bool bNoneAttack;

	public bool 		bNoneAnimator;
	public bool bDie;
	public bool bNoSpeed;
	public bool bBack;

	public float 		_fTime;
	float step_time = 0.0f;
	float motion_time = 0.0f;

	// 애니매이션 정보
	Animator _animator;
	int _aniNum;

	/// <summary>
	/// Assigned only in SetData. The RUN branch of Update dereferences it, so a non-boss object
	/// needs SetData before its first Update.
	/// </summary>
	Transform tempTransform;

	// 이동상태!!
	STEP step = STEP.NONE;
	STEP next_step = STEP.NONE;

	// 상태이상일때 x,z축이 변경되므로, 속도를 별도로 관리할 변수
	Vector3 blowout_vector = Vector3.zero;
	/// <summary>
	/// blowout_vector is applied as the rigidbody velocity at the moment the step changes to
	/// DEFEATED.
	/// </summary>
	Vector3 blowout_angular_velocity = Vector3.zero;

	// Skill에서 스킬용 캐릭터 숨기도록 설정됬는지!
	public bool _bCharHide = false;
	
	/// <summary>
	/// Records the local pose and collider radius that PoolObjectHide restores later, then runs
	/// Init.
	/// </summary>
	void Start()
	{
		_OrgPos = transform.localPosition;
		_OrgRot = transform.localRotation;
		if(GetComponent<CapsuleCollider>() != null)
		{
			_OrgColliderSize = GetComponent<CapsuleCollider>().radius;
		}
		Init();
	}
	
	/// <summary>
	/// Runs on every reactivation of a pooled object. It turns physics back on, since
	/// PoolObjectHide left the body kinematic. It scales animator speed to BPM/120, so 150 BPM
	/// plays at 1.25x. Idle animations are then chosen as in Init.
	/// </summary>
	void OnEnable()
	{
		rigidbody.isKinematic = false;
		if(!bNoneAnimator)
		{
			_animator = GetComponent<Animator>();
			
			if(GameDefine.bISNonStopMode)
			{
				_animator.speed = Camera.main.GetComponent<NonStopMain>()._fBPM / 120.0f;
			}
			else
			{
				_animator.speed = Camera.main.GetComponent<MainManager>()._fBPM / 120.0f;
			}
			if(!bNoneAttack)
			{
				if(bTwoAni)
				{
					if(bBoss)
					{
						_aniNum = 1;
						_animator.SetBool("Idle1", true);
					}
					else
					{
						// The integer Range excludes its maximum, so _aniNum is 0 or 1 with equal
						// odds.
						_aniNum = UnityEngine.Random.Range (0,2);
					
						if(_aniNum == 0)
						{
							_animator.SetBool("Idle0", true);
						}
						else
						{
							_animator.SetBool("Idle1", true);
						}
					}
				}
				else
				{
					_animator.SetBool("Idle0", true);
				}
			}
		}	
		_setBack = false;
	}

	/// <summary>
	/// Resets the object for a new run. Missing references are looked up, and a boss gets health by
	/// stage level: 500, 750 or 1000. The animator is set up and RUN is queued.
	/// SetDelayTimeActiveFalse also calls this before hiding the object.
	/// </summary>
	void Init()
	{
		if(rigidbody.isKinematic)
		{
			rigidbody.isKinematic = false;
		}
		if(!gameManager)
		{
			gameManager = Camera.main.GetComponent<GameManager>();
		}
		// A boss does not look up the tagged Player object.
		if(!player && !bBoss)
		{
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		}

		_ingameUI = UIManager.Instance.GetUIComponent<UIGame>();

		if(bBoss)
		{
			if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_1)
			{
				bossHealth = 500.0f;
			}
			else if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_2)
			{
				bossHealth = 750.0f;
			}
			else if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_3)
			{
				bossHealth = 1000.0f;
			}
			
			if(_ingameUI != null)
			{
				_ingameUI.SetBossMaxHealth(bossHealth);
				_ingameUI.SetBossHp(bossHealth);
			}
		}
		
		
		rigidbody.maxAngularVelocity = Mathf.Infinity;
		rigidbody.centerOfMass = new Vector3(0.0f, 0.1f, 0.0f);
		if(!bNoneAnimator)
		{
			_animator = GetComponent<Animator>();
			
			if(GameDefine.bISNonStopMode)
			{
				_animator.speed = Camera.main.GetComponent<NonStopMain>()._fBPM / 120.0f;
			}
			else
			{
				_animator.speed = Camera.main.GetComponent<MainManager>()._fBPM / 120.0f;
			}
			if(!bNoneAttack)
			{
				if(bTwoAni)
				{
					if(bBoss)
					{
						_aniNum = 1;
						_animator.SetBool("Idle1", true);
					}
					else
					{
						_aniNum = UnityEngine.Random.Range (0,2);
					
						if(_aniNum == 0)
						{
							_animator.SetBool("Idle0", true);
						}
						else
						{
							_animator.SetBool("Idle1", true);
						}
					}
				}
				else
				{
					_animator.SetBool("Idle0", true);
				}
			}
		}	
		// With step NONE and RUN pending, the next Update enters RUN.
		step = STEP.NONE;
		next_step = STEP.RUN;
		_setBack = false;
		byKwanTongCount = 0;
	}

	void Update()
	{
		if(!bBoss)
		{
			switch(step)
			{
			case STEP.NONE:
				next_step = STEP.RUN;
				break;
			}
			// A pending step is applied once and then cleared. Only the change to DEFEATED has a
			// side effect: it launches the body with blowout_vector.
			if(next_step != STEP.NONE)
			{
				switch(next_step)
				{
				case STEP.DEFEATED:
					rigidbody.velocity = blowout_vector;
					rigidbody.angularVelocity = blowout_vector;

					break;
				}
				step = next_step;
				
				next_step = STEP.NONE;
			}

			switch(step)
			{
			case STEP.RUN:
				// Past x = 0, a Bomb beyond 0.35 explodes and is removed at once. Any other object
				// is removed 0.5 s later.
				if(tempTransform.position.x > 0.0f)
				{
					if(tempTransform.position.x > 0.35f && tag.Equals("Bomb"))	// 떨어지는 폭탄 맞으면 데미지
					{
						player._attackCollider.effect.playBombEffect(transform.position);
						if(GameDefine.bTestPool)
						{
							PoolObjectHide();
						}
						else
						{
							Destroy(gameObject);
						}
					}
					else	// 적 처리
					{
						StartCoroutine("SetDelayTimeActiveFalse", 0.5f);
					}
				}
				// Inside the window -1 < x < 0, a First long note switches the UI to the long-note
				// button, unless the UI is already in that mode.
				if(_LongNote == LongnoteType.First)
				{
					if(!_ingameUI.bIsLongNote)
					{
						if(tempTransform.position.x > -1.0f)
						{
							if(tempTransform.position.x < 0.0f)
							{
								_ingameUI.ChangeLongNoteBtn();
							}
						}
					}
				}
				if(_LongNote == LongnoteType.end)
				{
					if(_ingameUI.bIsLongNote)
					{
						if(tempTransform.position.x > 0.0f)
						{
							_ingameUI.ChangeAttackBtn();
						}
					}
				}
				if(!bNoneAttack && !bNoneAnimator )
				{
					// Once x passes attackPosX (-1.7), the attack flag for the current idle set is
					// raised. The GetBool check sets it only once.
					if(tempTransform.position.x > attackPosX)
					{
						if(bTwoAni)
						{
							if(_aniNum == 0)
							{
								if(!_animator.GetBool("Attack0"))
								{
									_animator.SetBool("Attack0", true);
								}
							}
							else
							{
								if(!_animator.GetBool("Attack1"))
								{
									_animator.SetBool("Attack1", true);
								}
							}
						}
						else
						{
							if(!_animator.GetBool("Attack0"))
							{
								_animator.SetBool("Attack0", true);
							}
						}
					}
				}
				break;
				
			case STEP.DEFEATED:
				// A defeated object is removed once it has no byKwanTongCount left or has flown
				// back below x = -1.5.
				if(byKwanTongCount <= 0 || tempTransform.position.x < -1.5f)
				{
					StartCoroutine("SetDelayTimeActiveFalse", 0.5f);
				}
				break;
			}
		}
		else
		{
			// A boss does not move. Every 5 s it fires the attack trigger of its current idle set,
			// and every 10 s it swaps between idle sets 0 and 1.
			step_time += Time.deltaTime;
			motion_time += Time.deltaTime;
			if(step_time > 5.0f)
			{
				step_time = 0.0f;
				if(_aniNum == 1)
				{
					_animator.SetTrigger("Attack1");
				}
				else
				{
					_animator.SetTrigger("Attack0");
				}
			}
			
			if(motion_time > 10.0f)
			{
				motion_time = 0.0f;
				if(_aniNum == 1)
				{
					_animator.SetBool("Idle1", false);
					_animator.SetBool("Idle0", true);
					_aniNum = 0;
				}
				else
				{
					_animator.SetBool("Idle0", false);
					_animator.SetBool("Idle1", true);
					_aniNum = 1;
				}
			}
		}
	}
	
	/// <summary>
	/// 물리용 프레임 
	/// </summary>
	void FixedUpdate()
	{
		// Each physics step advances x by run_speed × fixedDeltaTime. For example, 2.0 × 0.02
		// moves it 0.04. A pending setback instead moves it back 20 × 0.02 = 0.4 once and clears
		// the flag.
		if(!bBoss && _EnemySetData)
		{
			if(_setDamage)
			{
				return;
			}
			Vector3 temp = tempTransform.position;
			if(_setBack == true)
			{
				temp.x -= 20.0f * Time.fixedDeltaTime;
				tempTransform.position = temp;
				_setBack = false;
			}
			else
			{
				temp.x += run_speed * Time.fixedDeltaTime;
				tempTransform.position = temp;
			}
		}
	}

	/// <summary>
	/// A Thief or CoinBox pays out and is removed at once. Any other object gets a one-step
	/// pushback, is shown again if hidden, and may play its Back animation.
	/// </summary>
	public void Setback()
	{
		gameManager.playerController = player;
		if(name.Equals("Thief") || name.Equals("CoinBox"))
		{
			player._attackCollider.effect.playThiefEffect(transform.localPosition);
			if(name.Equals("Thief"))
			{
				// A Thief pays 10 coins and a CoinBox pays 20.
				gameManager.playerController.CoinAdd(10);
			}
			else if(name.Equals("CoinBox"))
			{
				gameManager.playerController.CoinAdd(20);
			}
			if(GameDefine.bTestPool)
			{
				PoolObjectHide();
			}
			else
			{
				Destroy(gameObject);
			}
		}
		else
		{
			_setBack = true;
			if(_bCharHide)
			{
				SetCharHideOff();
			}
			if(bBack)
			{
				_animator.SetBool("Back", true);
			}
		}
	}
	// 단타 공격으로 적 처지받음!
	public void OnAttackedFromPlayer()
	{
		if(name.Equals("Thief") || name.Equals("CoinBox"))
		{
			player._attackCollider.effect.playThiefEffect(transform.localPosition);
			if(name.Equals("Thief"))
			{
				gameManager.playerController.CoinAdd(10);
			}
			else if(name.Equals("CoinBox"))
			{
				gameManager.playerController.CoinAdd(20);
			}
			if(GameDefine.bTestPool)
			{
				PoolObjectHide();
			}
			else
			{
				Destroy(gameObject);
			}
		}
		else
		{
			if(_LongNote == LongnoteType.end)
			{
				_ingameUI.ChangeAttackBtn();
			}
			if(_bCharHide)
			{
				SetCharHideOff();
			}
			// SetDelay fills blowout_vector from the hit grade and requests DEFEATED.
			StartCoroutine("SetDelay");
		}
		
	}

	public void OnAttackedFromPlayerSkill(bool bBox)
	{
		StartCoroutine("SetSkillDelay", bBox);
	}

	/// <summary>
	/// 콰통 처리
	/// </summary>
	public void OnAttackedFromPlayerKwanTong()
	{
		// Shrinks the collider and counts the defeat at this note time. The object is then
		// launched back with x velocity -7 and a y velocity of its current height + 1.2.
		GetComponent<CapsuleCollider>().radius = 0.2f;
		gameManager.playerController = player;
		gameManager.AddSkillDefeatNum(_fTime);

		// 오른쪽으로 띠운다!!
		blowout_vector = new Vector3(-7.0f,transform.localPosition.y + 1.2f,0);
		blowout_angular_velocity = new Vector3(0.0f,0.0f,0.0f);
		next_step = STEP.DEFEATED;
	}
	
	// 보스의 처리!!
	public void OnBossAttackedFromPlayer()
	{
		// Boss-mode hit. The default and lower grades launch the object randomly: x between -6 and
		// -2, y between 4 and 7, and z to one side or the other depending on the player's attack
		// motion.
		GetComponent<CapsuleCollider>().radius = 0.2f;
		_setDamage = true;
		gameManager.playerController = player;
		if(name.Equals("Thief") || name.Equals("CoinBox"))
		{
			player._attackCollider.effect.playThiefEffect(transform.localPosition);
			if(name.Equals("Thief"))
			{
				gameManager.playerController.CoinAdd(10);
			}
			else if(name.Equals("CoinBox"))
			{
				gameManager.playerController.CoinAdd(20);
			}
			if(GameDefine.bTestPool)
			{
				PoolObjectHide();
			}
			else
			{
				Destroy(gameObject);
			}
		}
		else
		{
			if(_LongNote == LongnoteType.end)
			{
				_ingameUI.ChangeAttackBtn();
			}

			switch(gameManager.evaluation)
			{
			case EVALUATION.BAD:
			case EVALUATION.GOOD:
			case EVALUATION.GREAT:
			case EVALUATION.EXCELLENT:
			default:
				if(player.attack_motion == 0)
				{
					blowout_vector.z = UnityEngine.Random.Range(-2.0f,-6.0f);
				}
				else
				{
					blowout_vector.z = UnityEngine.Random.Range(2.0f,6.0f);
				}
				blowout_vector.x = UnityEngine.Random.Range(-2.0f,-6.0f);
				blowout_vector.y = UnityEngine.Random.Range(4.0f,7.0f);
				break;
				
			case EVALUATION.PERFECT:
			case EVALUATION.CRITICAL:
				// The y velocity steers the object toward mid-height. It is 2 when below 0, -1.5
				// when above 1, and otherwise 1.
				float ypos = 1.0f;
				if(transform.localPosition.y < 0.0f)
				{
					ypos = 2.0f;
				}
				else if(transform.localPosition.y > 1.0f)
				{
					ypos = -1.5f;
				}
				
				blowout_vector = new Vector3(-7.0f, ypos,-1.0f);
				blowout_angular_velocity = new Vector3(0.0f,0.0f,0.0f);
				break;
			}
			next_step = STEP.DEFEATED;
		}
	}
	
	/// <summary>
	/// Does nothing outside the Play state. During a live boss fight, launched objects damage the
	/// boss and chain through running enemies. Otherwise, contact hurts the player and a launched
	/// object knocks down others.
	/// </summary>
	void OnTriggerStay(Collider c)
	{
		if(gameManager.GameState != eGameState.Play)
		{
			return;
		}
		// 보스 관련된 공격 처리!!
		if(GameDefine.bBoss && !GameDefine.bBossDie)
		{
			if(c.tag == "Boss" )
			{
				// Setting the count to 0 first makes one launched object hit the boss only once.
				// damage above 10 picks the perfect effect over the smash effect.
				if(byKwanTongCount > 0)
				{
					byKwanTongCount = 0;
					if(damage > 10.0f)
					{
						player._attackCollider.effect.playBossPerfectEffect(c.transform.position);
					}
					else
					{
						player._attackCollider.effect.playBossSmashEffect(c.transform.position);
					}

					c.gameObject.GetComponent<EnemyGroupControl>().bossHealth -= damage;
					c.gameObject.GetComponent<EnemyGroupControl>()._ingameUI.SetBossHp(c.gameObject.GetComponent<EnemyGroupControl>().bossHealth);
					// `잠시 높이 띄우기 및 좌우로 움직임 처리!!
					c.gameObject.GetComponent<EnemyGroupControl>().SetDamage();
				}
			}
			
			if(c.tag == "Player")
			{
				if(!_setDamage)
				{
					if(gameObject.tag == "Enemy" || gameObject.tag == "Box" || gameObject.tag == "SawBlade")
					{
						c.GetComponent<PlayerController>().TakeDamage(damage, true);
					}
				}
			}
			
			if(c.tag == "Enemy")
			{
				// A chain needs more than 1 here, and each chained enemy is left with a count of
				// 1. That lets it hit the boss but not chain further. For example, a count of 3
				// chains two enemies (3→2→1).
				if(byKwanTongCount > 1)
				{
					if(c.GetComponent<EnemyGroupControl>().step == STEP.RUN )
					{
						if(c.GetComponent<EnemyGroupControl>()._LongNote == LongnoteType.NONE)
						{
							byKwanTongCount -= 1;
							player.SetCountPlus();
							player._attackCollider.effect.playPerfectEffect(c.transform.position);
							c.GetComponent<EnemyGroupControl>().byKwanTongCount = 1;
							c.GetComponent<EnemyGroupControl>().OnBossAttackedFromPlayer();
						}
					}
				}
			}
		}
		else
		{
			if(c.tag == "Player")
			{
				if(!_setDamage)
				{
					if(gameObject.tag == "Enemy" || gameObject.tag == "Box" || gameObject.tag == "SawBlade")
					{
						c.GetComponent<PlayerController>().TakeDamage(damage, true);
						if(_bCharHide)
						{
							SetCharHideOff();
						}
					}
				}
			}

			// Outside the boss fight, every point of byKwanTongCount knocks down one more target.
			// Enemy targets get the Damage animation, while boxes and saw blades do not.
			if(c.tag == "Enemy" || c.tag == "Box" || c.tag == "SawBlade")
			{
				if(byKwanTongCount > 0)
				{
					// Only enemies still running (not yet defeated) that are not long notes can
					// absorb a pierce, so no target is counted twice.
					if(c.GetComponent<EnemyGroupControl>().step == STEP.RUN )
					{
						if(c.GetComponent<EnemyGroupControl>()._LongNote == LongnoteType.NONE)
						{
							byKwanTongCount -= 1;
							player.SetCountPlus();
							player._attackCollider.effect.playPerfectEffect(c.transform.position);
							if(c.tag == "Enemy")
								c.GetComponent<EnemyGroupControl>().OnAttackedFromPlayerSkill(false);
							else
								c.GetComponent<EnemyGroupControl>().OnAttackedFromPlayerSkill(true);
						}
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Only an object tagged exactly Enemy plays Damage. Lower grades send it forward with x = +3,
	/// and PERFECT or CRITICAL send it back with x = -5.
	/// </summary>
	IEnumerator SetDelay()
	{
		_setDamage = true;
		// Only a regular enemy (tagged exactly "Enemy") plays Damage here.
		if(tag.CompareTo("Enemy") == 0)
		{
			_animator.SetTrigger("Damage");
		}
		gameManager.playerController = player;
		switch(gameManager.evaluation)
		{
		case EVALUATION.BAD:
		case EVALUATION.GOOD:
		case EVALUATION.GREAT:
		case EVALUATION.EXCELLENT:
		default:
			blowout_vector.z = 0.0f;
			blowout_vector.x = 3.0f;
			blowout_vector.y = 5.0f;
			break;
			
		case EVALUATION.PERFECT:
		case EVALUATION.CRITICAL:
			blowout_vector.z = 1.0f;
			blowout_vector.x = -5.0f;
			blowout_vector.y = 3.0f;
			break;
		}

		next_step = STEP.DEFEATED;

		yield return null;
	}

	/// <summary>
	/// A Thief or CoinBox pays out and is removed. Long notes are treated as boxes, so they skip
	/// the Damage animation. The defeat is counted, and the object is launched with random x
	/// between -8 and -2, y between 7 and 10, and z between -8 and -3.
	/// </summary>
	IEnumerator SetSkillDelay( bool bBox )
	{
		if(name.Equals("Thief") || name.Equals("CoinBox"))
		{
			if(name.Equals("Thief"))
			{
				gameManager.playerController.CoinAdd(10);
			}
			else if(name.Equals("CoinBox"))
			{
				gameManager.playerController.CoinAdd(20);
			}

			player._attackCollider.effect.playThiefEffect(transform.localPosition);
			if(GameDefine.bTestPool)
			{
				PoolObjectHide();
			}
			else
			{
				Destroy(gameObject);
			}
			yield return null;
		}
		if(_LongNote != LongnoteType.NONE)
		{
			bBox = true;
		}
		_setDamage = true;
		if(!bBox)
		{
			_animator.SetTrigger("Damage");
		}
		gameManager.playerController = player;
		gameManager.AddSkillDefeatNum(_fTime, bBox);
		blowout_vector.z = UnityEngine.Random.Range(-3.0f,-8.0f);
		blowout_vector.x = UnityEngine.Random.Range(-2.0f,-8.0f);
		blowout_vector.y = UnityEngine.Random.Range(7.0f,10.0f);
		next_step = STEP.DEFEATED;
		yield return null;
	}
	
	
	/// <summary>
	/// The global bBossDie flag lets only the first call act. That call stops coroutines, plays the
	/// death, records the mission and ends the game state.
	/// </summary>
	public void Die()
	{
		if(GameDefine.bBossDie)
		{
			return;
		}
		StopAllCoroutines();
		GameDefine.bBossDie = true;
		_animator.SetTrigger("Die");
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.VOICE_BOSS_No);

		// 보스 죽음으로 미션 처리
		GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, name);
		gameManager.GameState = eGameState.End;
	}
	
	IEnumerator SetDelayTime(float time)
	{
		yield return new WaitForSeconds(time);
	}
	
	/// <summary>
	/// After the delay, the object is destroyed outright if play has ended. Otherwise it is reset
	/// by Init and then hidden for pooling or destroyed.
	/// </summary>
	IEnumerator SetDelayTimeActiveFalse( float time )
	{
		yield return new WaitForSeconds(time);
		if(gameManager.GameState != eGameState.Play)
		{
			Destroy(gameObject);
			yield break;
		}
		Init();
		if(GameDefine.bTestPool)
		{
			PoolObjectHide();
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Returns the object to its pooled state. The hit flag and collider radius are reset, a
	/// running iTween is removed, and the object is deactivated. Motion is zeroed, the body is made
	/// kinematic, and the pose recorded in Start is restored.
	/// </summary>
	public void PoolObjectHide()
	{
		_setDamage = false;
		if(GetComponent<CapsuleCollider>() != null)
		{
			GetComponent<CapsuleCollider>().radius = _OrgColliderSize;
		}
		if(GetComponent<iTween>() != null)
		{
			Destroy(GetComponent<iTween>());
		}
		
		gameObject.SetActive(false);

		blowout_vector = Vector3.zero;
		if(rigidbody.velocity != Vector3.zero)
		{
			rigidbody.velocity = Vector3.zero;
		}
		if(rigidbody.angularVelocity != Vector3.zero)
		{
			rigidbody.angularVelocity = Vector3.zero;
		}
		rigidbody.maxAngularVelocity = Mathf.Infinity;

		rigidbody.isKinematic = true;
		
		transform.localPosition = _OrgPos;
		transform.localRotation = _OrgRot;
	}
	
	/// <summary>
	/// Plays the damage animation for the current idle set. For a boss in Play, it also calls Die
	/// once health has reached 0 or below.
	/// </summary>
	public void SetDamage()
	{
		if(_aniNum == 1)
		{
			_animator.SetTrigger("Damage1");
		}
		else
		{
			_animator.SetTrigger("Damage0");
		}
		if(bBoss)
		{
			if(gameManager.GameState == eGameState.Play)
			{
				if(bossHealth <= 0.0f)
				{
					Die();
				}
			}
		}
	}
	
	/// <summary>
	/// time is the note's hit time and curTime is now. The y position comes from the floor. x is
	/// either fItemX when it is nonzero or pos.x shifted by a stage offset. run_speed is set so the
	/// object covers its distance in the remaining time. Finally, index is incremented for the
	/// caller.
	/// </summary>
	public void SetData(float time, int floor, ref float bps, ref int index, float curTime, float fItemX = 0.0f)	// 중첩 되면서.. 뒤로 갔다..
	{
		if(tag.Equals("Enemy") && _LongNote == LongnoteType.NONE)
		{
			// A plain Enemy that is not a long note schedules the beat sound for its hit time,
			// plus 0.026 s.
			StartCoroutine("BeatSoundPlay", time - curTime + 0.026f);
		}
		_fTime = time;

		tempTransform = transform;

		float tempPosX = pos.x;
		
		// 아이템 튀는 연출!
		if(tag.Equals("Item"))
		{
			// Each floor adds a fixed height step. For example, floor 3 gives -0.5 + 2 × 0.224 =
			// -0.052, plus offpos.y.
			pos.y = -0.5f + (floor - 1) * 0.224f + offpos.y;
		}
		else if(tag.Equals("Untagged"))
		{
			pos.y = -0.5f + (floor - 1) * 0.235f + offpos.y;
		}
		else if(floor == 3)
		{
			pos.y = -0.5f + (floor - 1) * 0.224f + offpos.y;
		}
		else if(floor == 2)
		{
			pos.y = -0.5f + (floor - 1) * 0.235f + offpos.y;
		}
		else
		{
			pos.y = -0.5f + (floor - 1) * 0.2f + offpos.y;
		}


		if(GameDefine.bISNonStopMode)
		{
			// 생성되는 폭탄이 x 값이 틀림!
			if(fItemX !=  0.0f)
				pos.x = fItemX;
			else
			{
				if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_1)
				{
					pos.x -= 2.0f;
				}
				else if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_2)
				{
					pos.x -= 2.7f;
				}
				else if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_3)
				{
					pos.x -= 3.0f;
				}
			}
		}
		else
		{
			if(fItemX !=  0.0f)
				pos.x = fItemX;
			else
			{
				if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_1)
				{
					pos.x -= 1.65f;
				}
				else if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_2)
				{
					pos.x -= 2.0f;
				}
				else if(GameDefine.nCurStageLevel == VELTALIA_Enum.STAGE_LEVEL_3)
				{
					pos.x -= 2.7f;
				}
			}
		}

		// bps shifts the target point: at bps 2.6 the offset is 0, so dis is |pos.x + 0.9|; at bps
		// 2.2 fBpsOffset is 0.1 and dis becomes |pos.x + 1.0|.
		float fBpsOffset = ((2.6f - bps) * 0.25f);
		
		// Worked example: pos.x 0 in stage 1, not NonStop, gives pos.x -1.65. With bps 2.6, dis is
		// |-1.65 + 0.9| = 0.75. If 1.5 s remain, run_speed is 0.5.
		float dis = Mathf.Abs(pos.x + (0.9f + fBpsOffset));
		
		run_speed = dis / (_fTime - curTime);
		
		transform.position = pos;
		_EnemySetData = true;
		
		
		// A Skykong bobs 0.6 up and down in a ping-pong loop, 0.18 s per leg, after a 0.06 s
		// delay.
		if(this.name.Equals("Skykong"))
		{
			int nTemp = UnityEngine.Random.Range(0, 2);
			float nTemp1 = 0.35f;
			if(nTemp == 1)
			{
				nTemp1 = 0.45f;
			}
			Hashtable hash = new Hashtable();
			hash.Add("y", 0.6f);
			hash.Add("time", 0.18f);
			hash.Add("delay", 0.06f);
			hash.Add("easetype", iTween.EaseType.easeOutCirc);
			hash.Add("looptype", iTween.LoopType.pingPong);
			iTween.MoveBy(gameObject, hash);
		}

		// Restoring pos.x keeps later SetData calls from stacking the stage offset.
		pos.x = tempPosX;

		index=index+1;
	}
	
	/// <summary>
	/// Waits until the hit time, then asks the game manager to play the beat sound.
	/// </summary>
	IEnumerator BeatSoundPlay(float ftime)
	{
		yield return new WaitForSeconds(ftime);
		gameManager.BeatSoundPlay();
	}
	
	/// <summary>
	/// Sets the Die bool, unlike Die, which fires the Die trigger.
	/// </summary>
	public void SetDie()
	{
		_animator.SetBool("Die", true);
	}

	/// <summary>
	/// 스킬 조우 시 캐릭터 감추기....
	/// </summary>
	public void SetCharHideStart()
	{
		// Hides both Soldier children and shows the effect object. SetCharHideOff reverses this
		// when the object is hit or touches the player.
		_bCharHide = true;
		transform.FindChild("Soldier").gameObject.SetActive(false);
		transform.FindChild("Soldier_01").gameObject.SetActive(false);
		transform.FindChild("Soldier_effect").gameObject.SetActive(true);
	}
	
	public void SetCharHideOff()
	{
		_bCharHide = false;
		transform.FindChild("Soldier").gameObject.SetActive(true);
		transform.FindChild("Soldier_01").gameObject.SetActive(true);
		transform.FindChild("Soldier_effect").gameObject.SetActive(false);
	}
}
