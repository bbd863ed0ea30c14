/*
 * Runs the player character: it reads jump and attack input, moves the player with its own gravity
 * through PlayerPhysics, drains and restores health, counts combos and score, and handles item,
 * enemy and hazard contacts. Start must run first, since it creates the audio sources, finds the
 * GameManager, UI, attack collider and StringBuilder, and loads figure and pet passives from
 * GameDefine tables. Each frame Update handles input, the swing timer, the per-second health
 * drain, falls, death saves and gravity, while OnTriggerStay handles pickups, bombs and contact
 * attacks during dash-type skills. Hits go through TakeDamage, which is skipped while flags such
 * as _bArmor, _bDash, _bBigDash, _itemThunderBolt or _bDamageMujuk are set; timed coroutines set
 * those flags and clear them when they end. Combo, coin and death state live in GameDefine
 * statics.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(PlayerPhysics))]
public class PlayerController : MonoBehaviour
{
	#region CONTROLLER_PROPERTY
	/// <summary>
	/// Length in seconds of one attack swing: OnAttack loads _attackTimer with it, Update counts it
	/// down, and GetAttackTimer reports time elapsed against it.
	/// </summary>
	private const float ATTACK_TIME = 0.1f;

	//-----------------------------;
	public AudioClip[] jumpSound;
	public AudioClip landSound;		/*land sound*/
	/// <summary>
	/// Only element 0 is used, and Start overwrites it with a clip loaded from Resources, so the
	/// array needs at least one slot even if left empty in the Inspector.
	/// </summary>
	public AudioClip[] evalSound;
	public AudioClip damageSound;
	
	public AudioClip coinSound;
	public AudioClip boltSound;
	public AudioClip bombSound;
	/// <summary>
	/// playerItemEatSound picks element 0 or 1 at random, so two clips are needed.
	/// </summary>
	public AudioClip[] itemEatSound;
	public AudioClip bigDashSound;
	public AudioClip bigSound;
	public AudioClip dashSound;
	

	/// <summary>
	/// Each AudioSource is added at runtime by Start with its own volume, one per sound kind; they
	/// are null until Start has run.
	/// </summary>
	[HideInInspector] public AudioSource jump_audio;	
	[HideInInspector] public AudioSource land_audio;	
	[HideInInspector] public AudioSource eval_audio;	
	[HideInInspector] public AudioSource damage_audio;	

	[HideInInspector] public AudioSource coin_audio;	
	[HideInInspector] public AudioSource bolt_audio;	
	[HideInInspector] public AudioSource bomb_audio;	
	[HideInInspector] public AudioSource itemEat_audio;	
	[HideInInspector] public AudioSource bigDash_audio;	
	[HideInInspector] public AudioSource big_audio;	
	[HideInInspector] public AudioSource dash_audio;

	//-----------------------------;
	
	[HideInInspector] public float health;
	/// <summary>
	/// Scales damage reduction in TakeDamage: each point removes 1.5% of incoming damage, so 10
	/// points remove 15%.
	/// </summary>
	[HideInInspector] public float defence;
	[HideInInspector] public float critical = 0.0f;
	
	[HideInInspector] public byte jumsuPercent;
	/// <summary>
	/// Set to 100 by a ground jump and 50 by a revival; Update subtracts gravity × deltaTime from
	/// vertical speed on every frame it moves the player.
	/// </summary>
	[HideInInspector] public float gravity;
	/// <summary>
	/// Launch speed for a ground jump, set to 12 by OnJumping; a double jump uses 80% of it.
	/// </summary>
	[HideInInspector] public float jumpHeight;
	public SKILL  skillEnum;
	public GameObject skillObj;
	/// <summary>
	/// Only element 0 is used, and only on the object named honku_skin, where Start makes it pulse
	/// in a loop.
	/// </summary>
	public GameObject[] panjungFX;
	public GameObject runSmoke;			/*runSmoke effect*/
	public GameObject CoinHitEffect;			/*CoinHit Effect*/
	public GameObject HealthPotionEffect;			/*HealthPotion Effect*/
	/// <summary>
	/// Chosen by OnAttack from the parity of _attackCount: even counts give LEFT, odd counts give
	/// RIGHT.
	/// </summary>
	public ATTACK_MOTION attack_motion = ATTACK_MOTION.LEFT;

	public Pet petEnum = Pet.None;
	/// <summary>
	/// Filled from GameDefine.dicPetInfo in Start; its Passive number selects which pet effects
	/// run, and its nLevel (1-based) indexes fLevelValue.
	/// </summary>
	public PetInfo pPetInfo;
	public GameObject petObj;
	#endregion

	[HideInInspector]
	private Transform myTrans;							/*transform*/
	private Vector2 _amountToMove;						/*amount to move in world position frame*/
	/// <summary>
	/// True from a ground jump until Update sees the player grounded again; it also makes OnAttack
	/// use the jump-attack animation.
	/// </summary>
	private bool _jumping = false;							/*jump deferred execution check.*/
	/// <summary>
	/// Armed by a ground jump and spent by the single mid-air jump that OnJumping allows.
	/// </summary>
	private bool _isDoubleJump = false;					/*is double jump?*/
	/// <summary>
	/// While set in the air, Update runs the short hang sequence driven by _jumpTime,
	/// _jumpDeleayTime and _levitationCount.
	/// </summary>
	private bool _jumpAttack = false;					/*jump attack check*/
	/// <summary>
	/// Cycles 0 to 3 in SetCountPlus and picks which Attack0..Attack3 animator bool OnAttack and
	/// ResetAttack touch.
	/// </summary>
	private byte _attackCount = 0;						/*attack count*/
	/// <summary>
	/// Remaining swing time; isAttackInput accepts a new attack only when it is exactly 0.
	/// </summary>
	private float _attackTimer = 0.0f;						/*attack motion timer*/
	private StringBuilder _sb = null;						/*string builder helper*/
	private PlayerPhysics _playerPhysics;						/*collider interaction*/
	private Animator _animator;						/*animator*/
	[HideInInspector]
	public GameManager manager;						/*game manager*/
	[HideInInspector]
	public AttackColliderControl _attackCollider;						/*attack collider controller*/
	/// <summary>
	/// Set by a Fire1 press or OnBtnControllerAttack and consumed by OnAttack, so one press yields
	/// at most one swing.
	/// </summary>
	private bool _bAbleToAttack = false;					/*check a player able to attack.*/
	
	private UIGame _ingameUI;
	/// <summary>
	/// Set for a while by hideBoxCollider; while it is true TakeDamage returns at once, and an
	/// expiring normal swing does not reset the combo.
	/// </summary>
	private bool _bArmor = false;
	private bool _bPiercing = false;
	private bool _bPassivePiercing = false;
	private bool _bBigDash = false;
	private bool _bDash = false;
	private bool _bBigCharacter = false;
	private byte _byBigCount = 0;		/*big skill damage apply count.*/
	private bool _itemMagnet = false;
							/*magnet item - Adsorb 'coin' tagged object*/
	private bool _itemThunderBolt = false;					/*ThunderBolt -Screen shot*/
	/// <summary>
	/// Rise time (0.07 s) counted down before the mid-air hang starts.
	/// </summary>
	private float _jumpTime = 0.0f;
	/// <summary>
	/// Hang time; while it is not exactly 0, Update skips gravity and movement, so the player holds
	/// its height.
	/// </summary>
	private float _jumpDeleayTime = 0.0f;
	/// <summary>
	/// 0 while _jumpTime counts down and 1 while the hang counts down; reset to 0 when the hang
	/// ends or a double jump starts.
	/// </summary>
	private byte _levitationCount = 0;
	/*Decrease Health*/
	private float _healthTime = 0.0f;

	/*Damage - Flicker*/
	private SkinnedMeshRenderer[] _skinRenderer;
	/// <summary>
	/// Set by Flicker for its roughly one-second blink; TakeDamage ignores hits while it is true.
	/// </summary>
	private  bool _bDamageMujuk = false;
	private BoxCollider _myBoxCollider = null;
	/// <summary>
	/// Body collider size read in Start; the skill coroutines and StopCoroutine() put the collider
	/// back to it.
	/// </summary>
	private Vector3 _myBoxSize;
	//////////////////////////////////////////////////
	private bool _bIsShowtimeScene = false;
	/// <summary>
	/// True while a fall revival runs; it suspends both the fall check and gravity in Update.
	/// </summary>
	private bool _bRecover;
	/// <summary>
	/// Armed in Start for pet passive 42 and spent by the first death it prevents.
	/// </summary>
	private bool _bRebirth;
	/// <summary>
	/// Damage taken when a big-character swing ends with _byBigCount at 0; twice this value (20) is
	/// the threshold above which TakeDamage plays the large damage animation.
	/// </summary>
	private readonly float _AttackAndMiss = 10f;
	/// <summary>
	/// Health drained per second in Update: 1.0 in non-stop mode and 0.5 otherwise, set in Start.
	/// </summary>
	private float fHP_decrement = 0.5f;

	// passive skill
	private float _CharMaxHP;
	/// <summary>
	/// Ground jumps since the last figure jump-passive reward; reset when it reaches the level
	/// value.
	/// </summary>
	private int _JumpCount = 0;
	/// <summary>
	/// A separate ground-jump count for pet passive 36, so the figure and pet thresholds run
	/// independently.
	/// </summary>
	private int _JumpPetCount = 0;
	/// <summary>
	/// Counts only the three named star objects in the Score item case; passives 24 and 25 reset it
	/// when it reaches their level value.
	/// </summary>
	private int _StarCount = 0;
	/// <summary>
	/// Reload value for _nSkillCombo, taken from the level table for figure passives 14, 15, 16 and
	/// 29; it stays 0 for other passives.
	/// </summary>
	private int _SkillCont = 0;
	/// <summary>
	/// Remaining saves, shared by fall revival (pet passive 5 or 31) and the health-zero save
	/// (passive 6).
	/// </summary>
	private int _Recovercont = 0;
	/// <summary>
	/// Hits left until the combo passive fires; SetCountPlus decrements it and reloads it from
	/// _SkillCont.
	/// </summary>
	public int _nSkillCombo = 0;
	/// <summary>
	/// True while a long attack is held; Update then freezes _attackTimer.
	/// </summary>
	public bool _longAttack = false;
	public GameObject _EffectAlphabet;
	/// <summary>
	/// While active, the shield absorbs the next hit that gets past the guards in TakeDamage.
	/// </summary>
	public GameObject _Shield;
	/// <summary>
	/// Activated by several passives; while it is active with figure passive 32 or 33, OnAttack
	/// ignores attacks.
	/// </summary>
	public GameObject _EffectSkill;


	public bool GetBoolKwanTong()
	{
		return _bPiercing;
	}

	public void SetBoolKwanTong(bool bValue)
	{
		_bPiercing = bValue;
	}

	public void SetIsShowTimeScene(bool bShowtime)
	{
		_bIsShowtimeScene = bShowtime;
	}

	public bool GetIsShowTimeScene()
	{
		return _bIsShowtimeScene;
	}

	public bool GetBoolPassiveKwanTong()
	{
		return _bPassivePiercing;
	}

	public void SetBoolPassiveKwanTong(bool bValue)
	{
		_bPassivePiercing = bValue;
	}
	
	public bool GetBigCharacter()
	{
		return _bBigCharacter;
	}

	public byte GetBigCount()
	{
		return _byBigCount;
	}
	
	public void SetBigCount(byte Count)
	{
		_byBigCount = Count;
	}

	/// <summary>
	/// Takes the damage.
	/// </summary>
	/// <param name='dmg'>
	/// Dmg.
	/// </param>
	public void TakeDamage(float dmg,bool other)
	{
		// The guards run first: a dead player, any active invulnerability (armor, big dash,
		// thunderbolt, Flicker, dash) or a dead boss ends the call before the shield, combo or
		// health is touched.
		if(GameDefine.bPlayerDie)
			return;

		if(_bArmor) return;
		if(_bBigDash) return;
		if(_itemThunderBolt) return;
		if(_bDamageMujuk) return;
		if(_bDash) return;
		if(GameDefine.bBoss && GameDefine.bBossDie) return;
		// An active shield takes the whole hit: it switches off and hideBoxCollider gives 0.5 s of
		// armor, and no damage, combo reset or miss is recorded.
		if(_Shield.activeInHierarchy) // shield active
		{
			_Shield.SetActive(false);
			
			SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Shield_end);
			
			StartCoroutine("hideBoxCollider",0.5f);
			return;
		}
		
		// Any hit that gets past the shield cancels the passive piercing state.
		if(_bPassivePiercing)
			_bPassivePiercing = false;

		// other is true for hazard hits (a Bomb in OnTriggerStay) and false for the big-character
		// swing penalty from Update; only the true case plays the flicker, miss effect and damage
		// animation and counts a MISS.
		if(other)
		{
			// Flicker sets _bDamageMujuk at once, so the guard above ignores further hits for
			// about the next second.
			StartCoroutine(Flicker());
			_attackCollider.effect.playMiss();
			_ingameUI.SetDamage(ATTACK_TIME);
			// Clears the Attack bool of the swing in progress before the damage animation starts.
			ResetAttack();
			playerDamage();
			manager.ActiveShake();
			// The choice uses the raw damage before defence: above 20 (twice _AttackAndMiss) gives
			// DamageLarge, so 25 plays DamageLarge and 15 plays DamageSmall.
			if(dmg > _AttackAndMiss*2)
			{
				_animator.SetTrigger("DamageLarge");
			}
			else
			{
				_animator.SetTrigger("DamageSmall");	
			}
			manager.result.eval_count[(int)EVALUATION.MISS]++;
			
		}	
		
		// Worked example: dmg 20 with defence 10 gives a reduction of 20 × 0.015 × 10 = 3, leaving
		// 17; a big character then takes 17 × 0.7 = 11.9. The reduction equals the whole hit at a
		// defence of about 66.7.
		float damageReduction  = dmg * 0.015f;
		damageReduction *= defence;
		dmg -= damageReduction;
		
		if(_bBigCharacter)
		{
			dmg =dmg * 0.7f;	
		}
		// Figure passive 28 removes a further level-table percentage, rounded to one decimal: with
		// a level value of 10 and dmg 17, 1.7 is removed, leaving 15.3.
		if(manager.figureInfo.byPassiveA==28)
		{
			// Figure levels are 1-based, hence byLevel-1 as the index; every fLevelValue lookup in
			// this class indexes the same way.
			float plusPer = GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1] * 0.01f;
			dmg -= Mathf.Round(dmg * plusPer* 10.0f) * 0.1f ;
		}

		// Health loses the damage rounded to one decimal place, so 11.94 becomes 11.9.
		health -= Mathf.Round(dmg * 10.0f) * 0.1f;

		// The UI is set before the pet procs and the death check; Update refreshes it again on
		// every Play frame.
		_ingameUI.SetHp(health);

		// Pet passives 4 and 30 share the same proc: the level value is a percent chance compared
		// with a draw from 0 to 99, so a value of 25 raises the shield on draws 0 through 24.
		if(pPetInfo.Passive==4)
		{
			float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
			int rate = Random.Range(0,100);
				
			if(rate < Prop)
			{
				SetShieldActive();
				manager.PetSkillEffect();
			}
		}
		
		if(pPetInfo.Passive==30)
		{
			float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
			int rate = Random.Range(0,100);
				
			if(rate < Prop)
			{
				SetShieldActive();
				manager.PetSkillEffect();
			}
		}

		// Every hit that reaches this point breaks the combo, whether or not other is set.
		GameDefine.nComboCount = 0;
		if (health <= 0)
		{
			// Pet passive 42 prevents one death: health is set to the level value and 3 s of armor
			// follow. Without it, Die runs.
			if(_bRebirth && pPetInfo.Passive==42)
			{
				_bRebirth = false;
				float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
				health = Prop;
				StartCoroutine("hideBoxCollider",3.0f);
				manager.PetSkillEffect();
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.UpgradeLevelUp);
			}
			else
			{
				Die();
			}
		}
	}

	public void Die()
	{
		// Turning off the body collider stops further trigger contacts, and the global flag blocks
		// TakeDamage, jumps and attacks.
		_myBoxCollider.enabled = false;
		GameDefine.bPlayerDie = true;
		// The death pose is skipped during showtime, but the collider and the flag still change.
		if(!_bIsShowtimeScene)
			_animator.SetBool("Die", true);
	}
	#region MONOBEHAVIOUR_METHOD
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	private void Start()
	{
		myTrans = transform;

		// Eleven AudioSources are added, one per sound kind, so the sound methods below work only
		// after Start.
		jump_audio = gameObject.AddComponent<AudioSource>();
		jump_audio.volume = 0.6f;
		land_audio = gameObject.AddComponent<AudioSource>();
		land_audio.volume = 0.6f;
		eval_audio = gameObject.AddComponent<AudioSource>();
		eval_audio.volume = 0.05f;
		damage_audio = gameObject.AddComponent<AudioSource>();
		damage_audio.volume = 0.3f;
		coin_audio = gameObject.AddComponent<AudioSource>();
		coin_audio.volume = 0.6f;
		bolt_audio = gameObject.AddComponent<AudioSource>();
		bolt_audio.volume = 0.6f;
		bomb_audio = gameObject.AddComponent<AudioSource>();
		bomb_audio.volume = 0.6f;
		itemEat_audio = gameObject.AddComponent<AudioSource>();
		itemEat_audio.volume = 1.0f;
		bigDash_audio = gameObject.AddComponent<AudioSource>();
		bigDash_audio.volume = 0.6f;
		big_audio = gameObject.AddComponent<AudioSource>();
		big_audio.volume = 0.6f;
		dash_audio = gameObject.AddComponent<AudioSource>();
		dash_audio.volume = 0.6f;
	
		/*initialize our attack count*/
		_attackCount = 0;

		// _sb is reused by OnAttack and ResetAttack to build the Attack0..Attack3 parameter names.
		_sb = new StringBuilder();
		_playerPhysics = GetComponent<PlayerPhysics>();
		_animator = GetComponent<Animator>();
		
		// The GameManager must sit on the main camera; manager is used throughout the class from
		// here on.
		manager = Camera.main.GetComponent<GameManager>();

		// The Inspector clip in slot 0 is replaced by a clip loaded from Resources, which also
		// becomes eval_audio's clip.
		evalSound[0] = Resources.Load("Sound/Effect/Whip") as AudioClip;
		eval_audio.clip = evalSound[0];

		/*collider initialize*/
		if(null == _attackCollider)
		{
			// If it was not set from outside, the attack collider is taken from a child and given
			// a back reference to this controller.
			_attackCollider = GetComponentInChildren<AttackColliderControl>();
			_attackCollider.player = this;
		}

		// Max HP comes from the figure type's per-level health table (1-based level). In the
		// ShowTime scene it also gains 2.5 × ffeverTime of the player's show-time entry, so
		// ffeverTime 20 adds 50 HP.
		FigureType type = GameDefine.dicFigureTypeInfo[manager.figureInfo.byType];
		_CharMaxHP = type.nLevelHealth[manager.figureInfo.byLevel-1];
		
		if(Application.loadedLevelName.Equals("ShowTime")) 
		{
			_CharMaxHP += GameDefine.dicBonusTimeInfo[(byte)GameDefine._playerInfo.PlayerShowTime].ffeverTime * 2.5f;
		}
		
		health = _CharMaxHP;

		_ingameUI = UIManager.Instance.GetUIComponent<UIGame>();
		if(null != _ingameUI)
		{
			_ingameUI.SetPlayerController(this);
			_ingameUI.SetMaxHealth(health);
			_ingameUI.SetHp(health);
		}
		
		// Every power-up flag starts cleared, so a run begins without invulnerability or size
		// changes.
		_bArmor = false;
		_bPiercing = false;
		_bPassivePiercing = false;
		_bBigDash = false;
		_bDash = false;
		_bBigCharacter = false;

		_jumpTime = 0.0f;
		_jumpDeleayTime = 0.0f;

		/// passive
		_JumpCount = 0;
		_JumpPetCount = 0;
		_StarCount = 0;
		
		// Only for the object named honku_skin: panjungFX[0] starts at scale 1.2 and loops to 0.8
		// with iTween. Each cycle lasts a quarter of the active manager's _fBPS value, taken from
		// the non-stop or the main manager.
		if(panjungFX.Length >0 && name.CompareTo("honku_skin") == 0)
		{
			panjungFX[0].transform.localScale = new Vector3(1.2f,1.2f,1.0f);
			panjungFX[0].SetActive(true);
			
			float fBPS = 0.0f;
			if(GameDefine.bISNonStopMode)
			{
				fBPS = manager.GetNonStopManager()._fBPS * 0.25f;
			}
			else
			{
				fBPS = manager.GetMainManager()._fBPS * 0.25f;
			}
			
			Hashtable ht = new Hashtable();
			
			ht.Add("scale",new Vector3(0.8f,0.8f,1.0f));
			ht.Add("time",fBPS);
			ht.Add("easetype",iTween.EaseType.easeOutCirc);
			ht.Add("looptype",iTween.LoopType.loop);
			iTween.ScaleTo(panjungFX[0],ht);
		}

		/*Damage - Flicker*/
		_skinRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();
		// The body BoxCollider is required here, and its size is remembered so the skill
		// coroutines can put it back.
		_myBoxCollider = GetComponent<BoxCollider>();
		_myBoxSize = _myBoxCollider.size;
		_bDamageMujuk = false;

		// Each effect prefab is instantiated as a child and its field is replaced with the
		// instance, so later FindChild calls play the child's particles. The particles are stopped
		// so they play only on pickup.
		GameObject CoinHit = (GameObject)Instantiate (CoinHitEffect);
		CoinHit.transform.parent = transform;
		CoinHitEffect = CoinHit;
		CoinHitEffect.transform.FindChild("Coin_Stars").particleSystem.Stop();
		
		GameObject HealthPotion = (GameObject)Instantiate (HealthPotionEffect);
		HealthPotion.transform.parent = transform;
		HealthPotionEffect = HealthPotion;
		HealthPotionEffect.transform.FindChild("HealthPotion_Stars").particleSystem.Stop();
		
		GameObject alphabet = (GameObject)Instantiate (_EffectAlphabet);
		alphabet.transform.parent = transform;
		_EffectAlphabet = alphabet;
		_EffectAlphabet.transform.FindChild("Flash").particleSystem.Stop ();
		
		_Shield.SetActive(false);
		
		
		// Without a selected pet (Pet.None) pPetInfo stays empty: passive 0, level 0.
		GameDefine.dicPetInfo.TryGetValue((int)petEnum, out pPetInfo);
		
		// MyPets is read through ObscuredPrefs, and the character at the pet's enum index is its
		// level digit: index 2 of 0310 gives level 1. Pet.None skips parsing and gives level 0.
		string PetLevel = ObscuredPrefs.GetString("MyPets");
		int level = petEnum == Pet.None ? 0 : int.Parse(PetLevel.Substring((int)petEnum,1));
		pPetInfo.nLevel = level;
		
		if(GameDefine.bISNonStopMode)
		{
			fHP_decrement = 1.0f;
		}
		else
		{
			fHP_decrement = 0.5f;
		}
		
		// Figure passives 14, 15, 16 and 29 load the combo countdown from the level table; passive
		// 6 instead loads the number of health-zero saves.
		if(manager.figureInfo.byPassiveA==14)
		{
			_SkillCont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
			_nSkillCombo = _SkillCont;
		}
		else if(manager.figureInfo.byPassiveA==15)
		{
			_SkillCont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
			_nSkillCombo = _SkillCont;
		}
		else if(manager.figureInfo.byPassiveA==16)
		{
			_SkillCont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
			_nSkillCombo = _SkillCont;
		}
		else if(manager.figureInfo.byPassiveA==29)
		{
			_SkillCont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
			_nSkillCombo = _SkillCont;
		}
		else if(manager.figureInfo.byPassiveA==6)
		{
			_Recovercont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
		}
		
		// Pet passives are applied after the figure's, so a pet 5, 31 or 6 overwrites any
		// _Recovercont set by figure passive 6. Passives 34 and 35 schedule repeating calls whose
		// first delay and period are the level value in seconds.
		if(pPetInfo.Passive==5)
		{
			_Recovercont = 1;
		}
		else if(pPetInfo.Passive==31)
		{
			_Recovercont = 1;
		}
		else if(pPetInfo.Passive==6)
		{
			_Recovercont = (int)GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
		}
		else if(pPetInfo.Passive==34)
		{
			float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
			InvokeRepeating("SetShieldActive" , Prop , Prop);
		}
		else if(pPetInfo.Passive==35)
		{
			float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
			InvokeRepeating("SetPetSkillHPAdd" , Prop , Prop);
		}
		else if(pPetInfo.Passive==42)
		{
			_bRebirth = true;
		}
	}
	
	private void Recover()
	{
		_bRecover = false;
	}

	private IEnumerator revival(float duration)
	{
		Vector3 petBasePos = petObj.transform.localPosition;
		// The pet is moved beside the player and both play their revival animations, while iTween
		// lifts the player along a two-point path over 2 s.
		petObj.transform.localPosition = new Vector3(-0.114f,1.439f,0.0f);
		petObj.GetComponent<Animator>().SetTrigger("Skill");
		_animator.SetTrigger("Revival");
		
		runSmoke.SetActive(false);
		
		Vector3 pPos = myTrans.position;
		
		Hashtable ht = new Hashtable();
		Vector3[] pPoint = new Vector3[2];
		
		pPoint[0] = new Vector3(-0.1f,0.5f,0);
		pPoint[1] = new Vector3(-0.1f,1.0f,0);

		ht.Add("path", pPoint);
		ht.Add("time", 2.0f);
		ht.Add("easeType", "easeOutQuad");
		
		iTween.MoveTo(gameObject, ht);
		
		// Update skips gravity while _bRecover is set, so this upward speed of 0.5 and gravity of
		// 50 take effect once the revival ends.
		_amountToMove.y = 0.5f;
		gravity = 50.0f;
		
		// The shield shows during the revival and for 1 s after it; while active it also absorbs
		// one hit.
		_Shield.SetActive(true);
		
		yield return new WaitForSeconds(duration);
		
		// _bRecover is cleared after duration, so falls are checked again. Update started 3 s of
		// armor alongside this routine.
		_bRecover = false;
		petObj.transform.localPosition = new Vector3(myTrans.localPosition.x+0.35f,myTrans.localPosition.y+0.3f,myTrans.localPosition.z);
		yield return new WaitForSeconds(1.0f);
		_Shield.SetActive(false);
	}

	// MonoBehaviour function call order : Update() -> LateUpdate()
	private void Update()
	{
		// bIsCorrectScene is false only during a big dash, which blocks jump and attack input
		// while the dash runs.
		bool bIsCorrectScene = false;
		if(_bBigDash)
		{
			bIsCorrectScene = false;	/*show time*/
		}
		else
		{
			bIsCorrectScene = true;	/*common scene*/
		}
		
		if(Input.GetButtonDown("Jump") && bIsCorrectScene)
		{
			OnJumping();
		}
		
		// Fire1 plays the swing sound and arms one attack unless the UI is in a long-note state;
		// the isAttackInput check in the same frame then starts the swing if the previous one has
		// finished.
		if(Input.GetButtonDown("Fire1"))
		{
			if(bIsCorrectScene && !(_ingameUI.bIsLongNote))
			{
				eval_audio.PlayOneShot(evalSound[0]);
				_bAbleToAttack = true;
				_longAttack = false;
			}
		}

		if(isAttackInput())
		{
			if(bIsCorrectScene)
			{
				OnAttack();				/*attack*/
			}
		}

		// The fall, health drain and death checks run only in the Play state.
		if(manager.GameState == eGameState.Play)
		{
			if(!_bRecover)
			{
				// Falling below y = -1 kills the player unless pet passive 5 or 31 has a save
				// left. A save costs one count, gives 3 s of armor, starts the non-stop manager's
				// saveCollider routine with 5 s, starts a 2 s revival and adds the level value to
				// health.
				if(myTrans.position.y < -1.0f)
				{
					if(pPetInfo.Passive==5 || pPetInfo.Passive==31)
					{
						if(_Recovercont > 0)
						{
							_Recovercont--;
							_bRecover = true;
							
							StartCoroutine("hideBoxCollider",3f);
							
							if(GameDefine.bISNonStopMode)
							{
								manager.GetNonStopManager().StartCoroutine("saveCollider",5f);
							}
							
							StartCoroutine("revival",2.0f);
							
							
							health += GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
						}
						else
						{
							Die();
						}
					}
					else
					{
						Die();
					}
				}
			}

			//health decrease feature check - special benefit
			_healthTime += Time.deltaTime;
			// Health drains once per second, but not while dashing: 5 in the showtime scene,
			// otherwise fHP_decrement reduced by passive 7. With fHP_decrement 0.5 and a figure
			// passive 7 level value of 20, absorb is 0.1 and round(0.4 / 0.1) × 0.1 = 0.4 is
			// drained. A figure and a pet that both have passive 7 add their absorbs.
			if(_healthTime >= 1.0f && !_bDash)
			{
				// _healthTime is zeroed rather than reduced by 1, so any leftover fraction of a
				// second is dropped.
				_healthTime = 0.0f;

				if(_bIsShowtimeScene)
				{
					health -= 5;
				}
				else if(manager.figureInfo.byPassiveA==7 ||pPetInfo.Passive==7)
				{
					float absorb = 0.0f;
					if(manager.figureInfo.byPassiveA==7)
					{
						absorb += fHP_decrement * GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1] * 0.01f;
					}
					if(pPetInfo.Passive==7)
					{
						absorb += fHP_decrement * GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1] * 0.01f;
					}
					health -= Mathf.Round((fHP_decrement-absorb) / 0.1f) * 0.1f ;
				}
				else
				{
					health -= fHP_decrement;
				}
			}

			_ingameUI.SetHp(health);
			// At zero health the saves are tried in order: a passive 6 save restores 35 HP; with
			// none left, a pet 42 rebirth restores the level value with 2 s of armor; otherwise
			// Die runs. Each save is spent once.
			if(health <=0.0f)
			{
				//check passive skill - Second Life
				if(manager.figureInfo.byPassiveA==6 || pPetInfo.Passive==6)
				{
					if(_Recovercont > 0)
					{
						_Recovercont--;
						health = 35f;
						
					}
					else
					{
						if(_bRebirth && pPetInfo.Passive==42)
						{
							_bRebirth = false;
							float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
							health = Prop;
							StartCoroutine("hideBoxCollider",2.0f);
							manager.PetSkillEffect();
							SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.UpgradeLevelUp);
						}
						else
						{
							Die();
						}
					}
				}
				//check pet passive skill - Rebirth
				else
				{
					if(_bRebirth && pPetInfo.Passive==42)
					{
						_bRebirth = false;
						float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
						health = Prop;
						StartCoroutine("hideBoxCollider",2.0f);
						manager.PetSkillEffect();
						SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.UpgradeLevelUp);
					}
					else
					{
						Die();
					}
				}
			}
		}
		
		// The swing timer counts down only outside a long attack. On reaching zero it is clamped
		// to exactly 0, because isAttackInput compares against 0.
		if(!_longAttack)
		{
			if(_attackTimer > 0.0f)
			{
				_attackTimer -= Time.deltaTime;
				if(_attackTimer <= 0.0f)
				{
					_attackTimer = 0.0f;
					// A big character's swing always ends unpowered. If _byBigCount is still 0,
					// the combo resets and 10 damage is taken with other false, so no miss
					// feedback plays.
					if(_bBigCharacter)
					{
						_attackCollider.SetPowered(false);
						ResetAttack();

						if(_byBigCount < 1)
						{
							ResetCount();
							TakeDamage(_AttackAndMiss,false);	
						}
						_byBigCount = 0;
					}
					else
					{
						// A normal swing that is still powered at the end loses power. Unless
						// armor is up, the Attack bool and the combo are then reset, with
						// ResetAttack running before ResetCount so the bool for the current count
						// is the one cleared.
						if(_attackCollider.GetPowered())
						{
							_attackCollider.SetPowered(false);
							if(!_bArmor)
							{
								ResetAttack();
								ResetCount();
							}
						}
					}
				}
			}
		}

		// On the ground vertical speed is zeroed and the run smoke is shown; landing after a jump
		// clears all jump state and the jump animator bools.
		if(_playerPhysics.grounded)
		{
			_amountToMove.y = 0;
			
			runSmoke.SetActive(true);
			if(_jumping)
			{
				_jumpTime = 0.0f;
				_jumpDeleayTime = 0.0f;
				_jumping = false;
				_isDoubleJump = false;
				_animator.SetBool("Jumping", false);
				_animator.SetBool("JumpAttack", false);
			}
		}
		else
		{
			// Jump-attack hang on a non-extreme stage: 0.07 s of rising, then 0.225 s (0.2 on
			// LEVEL_EXTREAM) while _jumpDeleayTime is nonzero and gravity stops, then a normal
			// fall.
			if(_jumpAttack)
			{
				if(_jumpTime > 0.0f)
				{
					_jumpTime -= Time.deltaTime;
				}
				else
				{
					if(_levitationCount==0)
					{
						_jumpTime = 0.0f;

						if(StageLevel.LEVEL_EXTREAM == GameDefine.nCurStageLevel)
						{
							_jumpDeleayTime = 0.2f;
						}
						else
						{
							_jumpDeleayTime = 0.225f;
						}
						_levitationCount++;
						
					}
				}

				if(_levitationCount==1)
				{
					if(_jumpDeleayTime > 0.0f)
					{
						_jumpDeleayTime -= Time.deltaTime;
					}
					else
					{
						// Setting _jumpDeleayTime to exactly 0 is what lets the gravity block
						// below run again.
						_jumpAttack = false;
						_jumpDeleayTime = 0.0f;
						_levitationCount = 0;
					}
				}
			}
		}

		// Vertical speed drops by gravity × deltaTime and PlayerPhysics moves by speed ×
		// deltaTime. With gravity 100 and a launch speed of 12, the rise stops after 0.12 s.
		if(!_bRecover)
		{
			if(_jumpDeleayTime == 0.0f)
			{
				_amountToMove.y -= gravity * Time.deltaTime;
				_playerPhysics.Move(_amountToMove * Time.deltaTime, 0.0f);
			}
		}
	}

	private void FixedUpdate()
	{
		// Once a boss is dead, the body collider is kept off on every physics step.
		if(GameDefine.bBoss && GameDefine.bBossDie)
		{
			_myBoxCollider.enabled = false;
		}
	}
	#endregion

	#region CONTROLLER_METHOD
	/// <summary>
	/// isAttackInput this instance.
	/// </summary>
	private bool isAttackInput()
	{
		bool bReturn = false;
		// An armed attack starts only when no swing is running (timer exactly 0) and the player is
		// alive.
		if(_bAbleToAttack && (0.0f == _attackTimer) && !GameDefine.bPlayerDie)
		{
			bReturn = true;
		}

		return bReturn;
	}

	/// <summary>
	/// Gets the attack timer.
	/// </summary>
	/// <returns>
	/// The attack timer.
	/// </returns>
	public float GetAttackTimer()
	{
		// Returns the time since the swing began: with 0.04 s left it returns 0.06, and with no
		// swing running it returns the full 0.1.
		return ATTACK_TIME - _attackTimer;
	}	

	/// <summary>
	/// Sets the count plus.
	/// </summary>
	public void SetCountPlus()
	{
		// Called here by dash-type contact with an enemy. _attackCount steps through 0, 1, 2, 3
		// and then back to 0.
		_attackCount++;
		
		if(_attackCount > 3)
		{
			_attackCount = 0;
		}
		
		// The global combo rises and the skill countdown falls; when the countdown reaches 0 the
		// figure passive fires and the countdown reloads from _SkillCont.
		GameDefine.nComboCount++;
		_nSkillCombo--;
		
		// Passive 16 triggers a 1.5 s thunderbolt, passive 14 heals 5 HP (plus a pet 38 score or
		// pet 41 coin bonus), and passive 15 adds 500 coins.
		if(manager.figureInfo.byPassiveA==16 && _nSkillCombo <=0)
		{
			StartCoroutine("SetThunderBolt",1.5f);
			_nSkillCombo = _SkillCont;
		}
		if(manager.figureInfo.byPassiveA==14 &&  _nSkillCombo <= 0)
		{
			health += 5.0f;
			_ingameUI.SetHp(health);
			_ingameUI.ShowSkillEffect(string.Format("+ {0} HP", 5));
			_nSkillCombo = _SkillCont;
			
			if(_EffectSkill != null)
			{
				_EffectSkill.SetActive(true);
			}
			
			if(pPetInfo.Passive==38)
			{
				float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
				
				manager.result.score += Prop;
				_ingameUI.ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)Prop));
				_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
			}
			else if(pPetInfo.Passive==41)
			{
				float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
				
				GameDefine.nGetGameCoin += Prop;
				
				_ingameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
				_ingameUI.ShowSkillEffect(string.Format("+ {0} COIN(PetSkill)", (int)Prop));
			}
		}
		if(manager.figureInfo.byPassiveA==15 && _nSkillCombo <=0)
		{
			CoinAdd(500);
			SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Passive12_Sound);
			_ingameUI.ShowSkillEffect(string.Format("+ {0} COIN", 500));
			_nSkillCombo = _SkillCont;
		}


		if(GameDefine.nComboCount > GameDefine.nMaxComboCount)
		{
			GameDefine.nMaxComboCount = GameDefine.nComboCount;
		}

		_ingameUI._gameHit.SetHit(GameDefine.nComboCount);
		// During showtime no voice lines play.
		if(GameDefine.bShowTime)
		{
			return;
		}
		// Every 100th combo plays CRAZY, and other multiples of 30 play one of eight voice lines
		// at random (the int Range excludes 8). So 60, 90 and 120 pick a random line, while 100
		// and 300 play CRAZY.
		if( GameDefine.nComboCount % 100 == 0)
		{
			SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.CRAZY);
		}
		else if(GameDefine.nComboCount % 30 == 0)
		{
			int Idx = Random.Range(0,8);
			if(Idx == 0)
			{
				 SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.HITIT);
			}
			else if(Idx == 1)
			{
				 SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.WOW);
			}
			else if(Idx == 2)
			{
				 SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.YEAH);
			}
			else if(Idx == 3)
			{
				 SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.YES_YES_YO);
			}
			else if(Idx == 4)
			{
				 SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.YO);
			}
			else if(Idx == 5)
			{
				 SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.FV_Yeah);
			}
			else if(Idx == 6)
			{
				 SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.PUT_UR_HANS_UP);
			}
			else if(Idx == 7)
			{
				 SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.FV_Wow);
			}
		}
	}

	/// <summary>
	/// Resets the skill combo.
	/// </summary>
	public void ResetSkillCombo()
	{
		_nSkillCombo = _SkillCont;
	}

	/// <summary>
	/// Occurs when on press con long attack.
	/// </summary>
	public void OnPressConLongAttack()
	{
		// A held long attack powers the attack collider and sets _longAttack, which freezes the
		// swing timer in Update until OnReleaseConLongAttack clears both.
		_attackCollider.effect.playNonModeEffect(myTrans.position);
		
		_longAttack = true;
		_animator.SetBool("LongAttack", true);
		eval_audio.PlayOneShot(evalSound[0]);
		_attackCollider.SetPowered(true);
	}

	public void OnReleaseConLongAttack()
	{
		_longAttack = false;
		_animator.SetBool("LongAttack", false);
		_attackCollider.SetPowered(false);
		
		_attackCollider.effect.StopNonModeEffect();
	}

	/// <summary>
	/// Resets the count.
	/// </summary>
	public void ResetCount()
	{
		// Breaks the combo, reloads the skill countdown and restarts the Attack cycle at 0;
		// outside LEVEL_NORMAL it also costs 3 HP.
		GameDefine.nComboCount = 0;
		ResetSkillCombo();
		
		_attackCount = 0;

		if(GameDefine.nCurStageLevel != StageLevel.LEVEL_NORMAL)
		{
			health -= 3;
		}
		_ingameUI.SetHp(health);	
	}

	private void OnTriggerStay(Collider other)
	{
		// While the attack collider is powered, body contacts are ignored entirely, including
		// items and bombs.
		if(_attackCollider.GetPowered())
			return;

		// With the magnet on, any Coin item overlapping the collider starts the item's own
		// UseAbsorb coroutine toward this object.
		if(_itemMagnet && other.CompareTag("Item") && other.GetComponent<Item>().typeItem == Item.TypeItem.Coin)
		{
			other.GetComponent<Item>().StartCoroutine(other.GetComponent<Item>().UseAbsorb(gameObject));
		}
		
		// Map, attack-collider and untagged contacts are ignored, but only after the magnet check.
		if(other.CompareTag("Map") || other.CompareTag("AttackCollider") || other.CompareTag("Untagged") )
		{
			return;
		}
		
		// During a big dash, thunderbolt or dash, contact itself is the attack: the evaluation
		// becomes PERFECT and an Enemy adds a combo step and 400 score. SawBlade and Box objects
		// are made non-kinematic and passed to their skill-hit handler.
		if(_bBigDash || _itemThunderBolt || _bDash)
		{
			manager.evaluation = EVALUATION.PERFECT;
			
			if(other.CompareTag("Enemy"))
			{
				SetCountPlus();
				manager.result.score += 400;
				_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
				// Against a boss, byKwanTongCount is set to 1 before the boss hit handler runs.
				if(GameDefine.bBoss)
				{
					other.GetComponent<EnemyGroupControl>().byKwanTongCount = 1;
					other.GetComponent<EnemyGroupControl>().OnBossAttackedFromPlayer();
				}
				else
				{
					other.GetComponent<EnemyGroupControl>().OnAttackedFromPlayer();
				}
				
				GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
				
				Vector3 pos = other.transform.position;
				_attackCollider.effect.playPerfectEffect(pos);
			}
			if(other.CompareTag("SawBlade") || other.CompareTag("Box"))
			{
				other.rigidbody.isKinematic = false;
				other.GetComponent<EnemyGroupControl>().OnAttackedFromPlayerSkill(true);
			}
		}
		
		// Items are collected only within 0.4 units of the player's position, not on first
		// collider overlap.
		if(other.CompareTag("Item") && Mathf.Abs(Vector3.Distance(myTrans.position, other.transform.position)) < 0.4f)
		{
			Item pItem = other.GetComponent<Item>();
			switch(pItem.typeItem)
			{
			case Item.TypeItem.Coin:
				playerCoinHit();
				CoinHitEffect.transform.FindChild("Coin_Stars").particleSystem.Play();
				
				other.GetComponent<Item>().ItemGet(0,ref manager);
				
				_ingameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
				break;
			// A Big item first stops any running size or dash skill through StopCoroutine(), then
			// starts a 7.5 s big dash.
			case Item.TypeItem.Big:
				playerItemEatSound();
				StopCoroutine();
				StartCoroutine("SetBigDash",7.5f);
				pItem.HideObj();
				break;
			// A Boom item is handled through the EnemyGroupControl on the same object, not as a
			// pickup.
			case Item.TypeItem.Boom:
				playerItemEatSound();
				EnemyGroupControl pEnemyGroup = other.GetComponent<EnemyGroupControl>();
				other.tag = "KwanTong";
				pEnemyGroup.byKwanTongCount = 1;
				pEnemyGroup.OnAttackedFromPlayerKwanTong();
				playerBombSound();
				break;
			case Item.TypeItem.HealthPotion:
				playerItemEatSound();
				HealthPotionEffect.transform.FindChild("HealthPotion_Stars").particleSystem.Play();
				
				// Figure passive 27 adds a level-table percent of the potion, so increaseLife 10
				// with a level value of 20 heals 12. Health is capped at _CharMaxHP after any pet
				// bonus.
				if(manager.figureInfo.byPassiveA==27)
				{
					float plusPer = GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
					float plushealth = pItem.increaseLife * (plusPer * 0.01f);
							
					health += pItem.increaseLife + plushealth;
							
					_ingameUI.ShowSkillEffect(string.Format(" + {0} BONUS HP", plushealth));
				}
				else
				{
					health += pItem.increaseLife;
				}
				
				if(pPetInfo.Passive==38)
				{
					float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
					
					manager.result.score += Prop;
					_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
					
					_ingameUI.ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)Prop));
				}
				else if(pPetInfo.Passive==41)
				{
					float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
					
					GameDefine.nGetGameCoin += Prop;
					
					_ingameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
					_ingameUI.ShowSkillEffect(string.Format("+ {0} COIN(PetSkill)", (int)Prop));
				}
				
				if(_CharMaxHP <= health)
				{
					health = _CharMaxHP;
				}
				pItem.HideObj();
				break;
			case Item.TypeItem.Magnet:
				playerItemEatSound();
				StartCoroutine("SetItemMagnet",4.0f);
				pItem.HideObj();
				break;
			case Item.TypeItem.ThunderBolt:
				playerItemEatSound();
				StartCoroutine("SetThunderBolt",1.5f);
				pItem.HideObj();
				break;
			case Item.TypeItem.Score:
				playerCoinHit();
				// Only these three object names count toward _StarCount, but any Score item adds
				// its scoreAdd.
				if(other.name.Equals ( "StarItem") || other.name.Equals ( "obj_common_note")|| other.name.Equals ( "obj_common_star_big"))
				{
					_StarCount++;
					CoinHitEffect.transform.FindChild("Coin_Stars").particleSystem.Play();
				}
				
				manager.result.score += pItem.scoreAdd;
				_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
				pItem.HideObj();
				GameDefine.CalcStageMissionCondition(MISSION.MISSION_Star, null);
				
				// Passive 24 gives +100 score each time _StarCount reaches the level value, and
				// passive 25 gives a 1.5 s thunderbolt; the count then restarts at 0.
				if(manager.figureInfo.byPassiveA==24)
				{
					_ingameUI.ShowSkillCount(string.Format("+ {0} STAR", _StarCount));
					int CurCount = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
					if(_StarCount == CurCount)
					{
						_StarCount = 0;
						manager.result.score += 100;
						_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
						_ingameUI.ShowSkillEffect(string.Format("+ {0} SCORE", 100));
					}
				}
				else if(manager.figureInfo.byPassiveA==25)
				{
					int CurCount = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
					if(_StarCount == CurCount)
					{
						_StarCount = 0;
						StartCoroutine("SetThunderBolt",1.5f);
					}
				}
				break;
			case Item.TypeItem.Alphabet:
				_EffectAlphabet.transform.FindChild("Flash").particleSystem.Play ();
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.EffectSound_Play_alphabet);
				// Alphabet items add 20 score when GameDefine.goShowTime is set and 10 otherwise,
				// and pass the item name to OpenAlphabet.
				if(GameDefine.goShowTime)
				{
					manager.result.score += 20;
				}
				else
				{
					manager.result.score += 10;
				}
				_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
				_ingameUI.OpenAlphabet(pItem.name);
				pItem.HideObj();
				break;
			}
		}
		
		// A Bomb hits with its group's damage as a hazard (other true). It is then either hidden
		// for pooling or destroyed, depending on GameDefine.bTestPool.
		if(other.CompareTag("Bomb"))
		{
			EnemyGroupControl pEnemyGroup = other.GetComponent<EnemyGroupControl>();
			TakeDamage(pEnemyGroup.damage,true);
			
			Vector3 pos = other.transform.position;
			_attackCollider.effect.playBombEffect(pos);
			
			if(GameDefine.bTestPool)
			{
				pEnemyGroup.PoolObjectHide();
			}
			else
			{
				Destroy(pEnemyGroup.gameObject);
			}
		}
	}
	
	#region PLAYER_SOUND_METHOD
	/// <summary>
	/// Also calls manager.ActiveShake, which TakeDamage has already called just before this.
	/// </summary>
	private void playerDamage()
	{
		damage_audio.PlayOneShot(damageSound);
		manager.ActiveShake();
	}
	
	private void playerCoinHit()
	{
		coin_audio.PlayOneShot(coinSound);
	}
	
	private void playJumpSound(int index)
	{
		jump_audio.PlayOneShot(jumpSound[index]);
	}

	private void PlayLandingSound()
	{
		land_audio.PlayOneShot(landSound);
	}
	
	//---------------------;
	private void playerBoltSound()
	{
		bolt_audio.PlayOneShot(boltSound);
	}
	
	private void playerBombSound()
	{
		bomb_audio.PlayOneShot(bombSound);
	}
	
	private void playerItemEatSound()
	{
		// Random.Range(0,2) returns 0 or 1, picking either of the two clips evenly.
		int idx = Random.Range(0,2);
		if(0 == idx)
		{
			itemEat_audio.PlayOneShot(itemEatSound[0]);
		}
		else
		{
			itemEat_audio.PlayOneShot(itemEatSound[1]);
		}
	}
	
	private void playerBigDashSound()
	{
		bigDash_audio.PlayOneShot(bigDashSound);
	}
	
	private void stopBigDashSound()
	{
		// Stops the whole big-dash source, cutting off any clip it is playing.
		bigDash_audio.Stop();
	}
	
	private void playerBigSound()
	{
		big_audio.PlayOneShot(bigSound);
	}
	
	private void playerDashSound()
	{
		dash_audio.PlayOneShot(dashSound);
	}
	#endregion
	
	/// <summary>
	/// Resets the attack.
	/// </summary>
	public void ResetAttack()
	{
		// Clears the Attack bool for the current _attackCount, so it must run before anything
		// changes _attackCount; otherwise a different bool is cleared and the one OnAttack set
		// stays on.
		_sb.Remove(0, _sb.Length);
		_sb.AppendFormat("{0}{1}", "Attack", _attackCount);
		_animator.SetBool(_sb.ToString(), false);
	}

	/// <summary>
	/// Resets the attack timer.
	/// </summary>
	public void ResetAttackTimer()
	{
		// Setting exactly 0 lets isAttackInput accept the next armed attack at once.
		_attackTimer = 0.0f;
	}
	
	public void ResetLongAttackTimer()
	{
	}
	
	/// <param name='bApply'>
	/// If set to <c>true</c> b apply.
	/// </param>
	public void SetApplyRootMotion(bool bApply)
	{
		_animator.applyRootMotion = bApply;
	}
	#endregion

	/// <param name='scoreAdd'>
	/// Score add.
	/// </param>
	public void CoinAdd(int scoreAdd)
	{
		int nBonus = 0;
		// During showtime, figure passive 3 adds a flat level-table bonus to every coin gain, so
		// 500 with a level value of 50 adds 550.
		if(GameDefine.bShowTime && manager.figureInfo.byPassiveA==3)
		{
			nBonus = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
			_ingameUI.ShowSkillEffect(string.Format("+ {0} Coin", nBonus));
		}
		
		
		GameDefine.nGetGameCoin += scoreAdd + nBonus;
		
		_ingameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
	}
	
	public void OnJumping()
	{
		// Dead players cannot jump. A grounded press starts the first jump, a mid-air press uses
		// the single double jump, and any further presses do nothing.
		if(GameDefine.bPlayerDie)
			return;

		if(_playerPhysics.grounded)
		{
			_jumpAttack = true; // jump attack
			gravity = 100.0f;
			jumpHeight = 12.0f;
			_jumpTime = 0.07f;
			
			playJumpSound(0);
			runSmoke.SetActive(false);
			_jumping = true;
			_isDoubleJump = true;
			// grounded is cleared at once, so the next press is treated as airborne.
			_playerPhysics.grounded = false;
			_amountToMove.y = jumpHeight;
			_animator.SetBool("Jumping", true);
			
			// Both jump counters count ground jumps only.
			_JumpCount ++;
			_JumpPetCount ++;
			
			// Figure passives 23, 22, 32 and 33 each reward every Nth ground jump, N being the
			// level value. Passive 23 heals 5 HP (with a pet 38 or 41 bonus), 22 raises the
			// shield, and 32 and 33 play Fly and start a 4 s dash (with a pet 40 score bonus).
			if(manager.figureInfo.byPassiveA==23)
			{
				_ingameUI.ShowSkillCount(string.Format("+ {0} Jump", _JumpCount));
				int CurCount = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
				if(_JumpCount == CurCount)
				{
					_JumpCount = 0;
					health += 5f;
					_ingameUI.SetHp(health);
					_ingameUI.ShowSkillEffect(string.Format("+ {0} Hp", 5));
		
					if(_EffectSkill != null)
					{
						_EffectSkill.SetActive(true);
					}
					
					if(pPetInfo.Passive==38)
					{
						float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
						
						manager.result.score += Prop;
						_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
						
						_ingameUI.ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)Prop));
					}
					else if(pPetInfo.Passive==41)
					{
						float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
						
						GameDefine.nGetGameCoin += Prop;
						
						_ingameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
						_ingameUI.ShowSkillEffect(string.Format("+ {0} COIN(PetSkill)", (int)Prop));
					}
				}
			}else if(manager.figureInfo.byPassiveA==22)
			{
				_ingameUI.ShowSkillCount(string.Format("+ {0} Jump", _JumpCount));
				int CurCount = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
				
				if(_JumpCount == CurCount)
				{
					_JumpCount = 0;
					SetShieldActive();
				}
			}else if(manager.figureInfo.byPassiveA==32)
			{
				_ingameUI.ShowSkillCount(string.Format("+ {0} Jump", _JumpCount));
				int CurCount = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
				
				if(_JumpCount == CurCount)
				{
					_JumpCount = 0;
					_animator.SetTrigger("Fly");
					
					if(GameDefine.bISNonStopMode)
					{
						manager.GetNonStopManager().StartCoroutine("saveCollider",6f);
					}
					
					StartCoroutine("SetDash",4.0f);
		
					if(_EffectSkill != null)
					{
						_EffectSkill.SetActive(true);
					}
					
					if(pPetInfo.Passive==40)
					{
						float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
						
						manager.result.score += Prop;
						_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
						
						_ingameUI.ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)Prop));
					}
				}
			}else if(manager.figureInfo.byPassiveA==33)
			{
				_ingameUI.ShowSkillCount(string.Format("+ {0} Jump", _JumpCount));
				int CurCount = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel-1];
				
				if(_JumpCount == CurCount)
				{
					_JumpCount = 0;
					_animator.SetTrigger("Fly");
					
					if(GameDefine.bISNonStopMode)
					{
						manager.GetNonStopManager().StartCoroutine("saveCollider",6f);
					}
					
					SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Passive33_Sound);
					StartCoroutine("SetDash",4.0f);
		
					if(_EffectSkill != null)
					{
						_EffectSkill.SetActive(true);
					}
					
					if(pPetInfo.Passive==40)
					{
						float Prop = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
						
						manager.result.score += Prop;
						_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
						
						_ingameUI.ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)Prop));
					}
				}
			}
			
			// Pet
			if(pPetInfo.Passive==36)
			{
				
				// Pet passive 36 gives 1000 score each time its own jump count reaches the level
				// value.
				int CurCount = (int)GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel-1];
				
				if(_JumpPetCount == CurCount)
				{
					_JumpPetCount = 0;
					manager.result.score += 1000;
					_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
					_ingameUI.ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", 1000));
				}
			}
		}
		else if(_isDoubleJump)
		{
			// The double jump restarts the hang sequence and launches at 80% of jumpHeight: 12 ×
			// 0.8 = 9.6.
			_jumpAttack = true; // jump attack
			_levitationCount = 0;
			_jumpTime = 0.07f;
			_jumpDeleayTime = 0.0f;
			
			_isDoubleJump = false;
			
			playJumpSound(1);
			_animator.SetTrigger("DoubleJump");
			_amountToMove.y = jumpHeight * 0.8f;
		}
	}

	private void OnAttack()
	{
		// Attacks are ignored while _EffectSkill is shown for figure passive 32 or 33, the two
		// passives that start a dash from jumping.
		if(null != _EffectSkill)
		{
			if(_EffectSkill.activeInHierarchy)
			{
				if(manager.figureInfo.byPassiveA==33 || manager.figureInfo.byPassiveA==32)
				{
					return;
				}
			}
		}

		// The armed attack is consumed here, so the next swing needs a new press.
		_bAbleToAttack = false;
		_longAttack = false;
		
		// In the air the JumpAttack trigger plays instead of an Attack bool, and _attackCount is
		// not used.
		if(_jumping)
		{
			_animator.SetBool("Jumping", false);
			_animator.SetTrigger("JumpAttack");
		}
		else
		{
			//Cross Motion
			if(0 == _attackCount % 2)
			{
				attack_motion = ATTACK_MOTION.LEFT;
			}
			else
			{
				attack_motion = ATTACK_MOTION.RIGHT;
			}

			_sb.Remove(0, _sb.Length);
			_sb.AppendFormat("{0}{1}", "Attack", _attackCount);
			_animator.SetBool(_sb.ToString(), true);
		}
		
		// Every swing, on the ground or in the air, runs for ATTACK_TIME with the collider
		// powered; Update ends it.
		_attackTimer = ATTACK_TIME;
		_attackCollider.SetPowered(true);
	}

	public void OnBtnControllerAttack()
	{
		// On-screen button path: the same sound and arming as Fire1, but without the long-note
		// check; isAttackInput still gates it, and Update starts the swing only outside a big
		// dash.
		eval_audio.PlayOneShot(evalSound[0]);
		_bAbleToAttack = true;
	}


	/// <param name='time'>
	/// Time.
	/// </param>
	private IEnumerator hideBoxCollider(float time)
	{
		// Holds _bArmor true for time seconds, so TakeDamage ignores hits; the collider itself is
		// not changed.
		_bArmor = true;
		yield return new WaitForSeconds(time);
		
		_bArmor = false;

		yield return null;
	}

	/// <param name='duration'>
	/// Duration.
	/// </param>
	IEnumerator SetKwanTong(float duration)
	{
		// Holds _bPiercing for duration, then clears GameDefine.bSkillUseComplete.
		_bPiercing = true;
		yield return new WaitForSeconds(duration);
		
		_bPiercing = false;
		
		GameDefine.bSkillUseComplete = false;
		yield return null;	
	}
	
	IEnumerator SetBigDash(float duration)
	{
		// Growth: t rises by deltaTime / 0.3 each frame, so the scale goes from 1 to 3 in about
		// 0.3 s, and the end value is snapped in case the last step fell short. Meanwhile the body
		// collider is set to 1 × 1 × 0.5.
		_bBigDash = true;
		_animator.SetTrigger("Big");
		_attackCollider.effect.playDashCharcter(new Vector3(-6.550046f,0.6666636f,0f));
		
		// The real collider size from Start is put back when the skill ends, even if another skill
		// has the box resized now.
		Vector3 tempSize = _myBoxSize;
		
		playerBigDashSound();		
		
		GetComponent<BoxCollider>().size = new Vector3(1.0f,1.0f,0.5f);
		
		float ftime = 0.3f;
		float t = 0;
		t = 0;
		while (t < 1)
		{
			myTrans.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 3f, t);
			
			yield return null;
			t += Time.deltaTime / ftime;
		}
		if(myTrans.transform.localScale != Vector3.one * 3f)
		{
			myTrans.transform.localScale = Vector3.one * 3f;
		}	
		
		// The routine holds for duration, shrinks back over 0.3 s, waits 0.3 s more, then restores
		// the collider and clears the flag. While _bBigDash is set the player takes no damage and
		// Update ignores jump and attack input.
		yield return new WaitForSeconds(duration);
		
		t = 0;
		
		while (t < 1)
		{
			myTrans.transform.localScale = Vector3.Lerp(Vector3.one * 3f, Vector3.one, t);
			
			yield return null;
			t += Time.deltaTime / ftime;
		}
		if(myTrans.transform.localScale != Vector3.one)
		{
			myTrans.transform.localScale = Vector3.one;
		}	
		
		yield return new WaitForSeconds(ftime);
		
		GetComponent<BoxCollider>().size = tempSize;
		_attackCollider.effect.StopDash();
		
		_bBigDash = false;
		GameDefine.bSkillUseComplete = false;
		
		StopCoroutine("SetBigDash");

		yield return null;	
	}


	IEnumerator EvalRange(float time)
	{
		// Sets the manager's evalRange to 0.01 for time seconds, then back to 0.
		manager.evalRange = 0.01f;
		yield return new WaitForSeconds(time);
		
		manager.evalRange = 0f;
		
		GameDefine.bSkillUseComplete = false;
		yield return null;	
		
		StopCoroutine("EvalRange");
	}	
	
	IEnumerator EvalPlusPoint()
	{
		// Sets the manager's eval_plus_point to 1.3 for 10 s, then back to 1.0.
		manager.eval_plus_point = 1.3f;
		yield return new WaitForSeconds(10.0f);
		
		manager.eval_plus_point = 1.0f;
		
		GameDefine.bSkillUseComplete = false;
		yield return null;	
		
		StopCoroutine("EvalRange");
	}
	
	IEnumerator SetDash(float time)
	{
		// Speeds the whole game to 1.3 × and sets the music pitch to match. WaitForSeconds runs on
		// scaled time, so a 4 s dash lasts about 4 / 1.3 ≈ 3.1 real seconds.
		_bDash = true;
		Time.timeScale = 1.3f;	

		manager.GetBGMManager().SetBGMPitch(Time.timeScale);

		StartCoroutine("SetPlusPoint");
		_attackCollider.effect.playDashCharcter(new Vector3(-6.550046f,0.6666636f,0f));
		
		Vector3 tempSize = _myBoxSize;
		GetComponent<BoxCollider>().size = new Vector3(0.3f,0.6f,0.4f);

		yield return new WaitForSeconds(time);
		
		// After the dash, 1 s of armor starts and speed and pitch return to normal. The collider
		// keeps its dash size for one more second, while _bDash still blocks damage and the health
		// drain.
		StartCoroutine("hideBoxCollider",1f);
		Time.timeScale = 1.0f;
		manager.GetBGMManager().SetBGMPitch(Time.timeScale);

		_attackCollider.effect.StopDash();
		StopCoroutine("SetPlusPoint");
		yield return new WaitForSeconds(1.0f);
		
		GetComponent<BoxCollider>().size = tempSize;
		_bDash = false;
		GameDefine.bSkillUseComplete = false;
		
		StopCoroutine("SetDash");

		yield return null;	
	}
	
	IEnumerator SetPlusPoint()
	{
		// One-time +100 score when a dash starts.
		manager.result.score += 100;
		yield return new WaitForSeconds(0.13f);
		
		GameDefine.bSkillUseComplete = false;
		yield return null;	
		
		StopCoroutine("SetPlusPoint");
	}

	/// <param name='duration'>
	/// Duration.
	/// </param>
	private IEnumerator SetBigCharacter(float duration)
	{
		// While big, TakeDamage cuts damage to 70%, and a swing that ends with _byBigCount at 0
		// costs 10 HP. The attack collider grows to height 1.8 and is afterwards set to 1.2, not
		// to a saved size.
		_bBigCharacter = true;
		BoxCollider pCollider = _attackCollider.collider;
		pCollider.size = new Vector3(1.0f, 1.8f, 1.0f);
		playerBigSound();	
		_animator.SetTrigger("Big");
		float ftime = 0.3f;
		float t = 0;
		_attackCollider.effect.playBigCharcter(Vector3.zero);
		t = 0;
		while (t < 1)
		{
			myTrans.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 3f, t);
			
			yield return null;
			t += Time.deltaTime / ftime;
		}
		if(myTrans.transform.localScale != Vector3.one * 3f)
		{
			myTrans.transform.localScale = Vector3.one * 3f;
		}	
		yield return new WaitForSeconds(duration);
		
		t = 0;
		while (t < 1)
		{
			myTrans.transform.localScale = Vector3.Lerp(Vector3.one * 3f, Vector3.one, t);
			
			yield return null;
			t += Time.deltaTime / ftime;
		}
		if(myTrans.transform.localScale != Vector3.one)
		{
			myTrans.transform.localScale = Vector3.one;
		}	


		pCollider.size = new Vector3(1.0f, 1.2f, 1.0f);
		
		_bBigCharacter = false;
		GameDefine.bSkillUseComplete = false;

		StopCoroutine("SetBigCharacter");

		yield return null;	
	}

	private IEnumerator SetItemMagnet(float duration)
	{
		// Widens the body collider to 1 × 1 × 0.5 for duration, so OnTriggerStay overlaps coins
		// farther away, then restores the size from Start.
		_itemMagnet = true;
		Vector3 tempSize = _myBoxSize;
		GetComponent<BoxCollider>().size = new Vector3(1.0f,1.0f,0.5f);
		
		yield return new WaitForSeconds(duration);

		GetComponent<BoxCollider>().size = tempSize;
		_itemMagnet = false;

		yield return null;	
		StopCoroutine("SetItemMagnet");
	}
	
	/// <param name='duration'>
	/// Duration.
	/// </param>
	private IEnumerator SetThunderBolt(float duration)
	{
		// While _itemThunderBolt is set, TakeDamage ignores hits and OnTriggerStay treats contacts
		// as perfect attacks.
		_itemThunderBolt = true;

		manager.ActiveShake();
		playerBoltSound();
		Vector3 tempSize = _myBoxSize;
		
		_attackCollider.effect.playThunderBoltCharcter(new Vector3(-0.6f,0.72f,0f));
		
		// The hit box widens for the bolt's length and is put back to its real size.
		_myBoxCollider.size = new Vector3(1.0f,1.0f,0.5f);
		
		yield return new WaitForSeconds(duration);

		_myBoxCollider.size = tempSize;
		_itemThunderBolt = false;
		_attackCollider.effect.StopThunderBolt();

		yield return null;	
		StopCoroutine("SetThunderBolt");
	}

	private void StopCoroutine()
	{
		// This is a private overload with no parameters. The calls inside go to MonoBehaviour's
		// StopCoroutine(string), which stops only routines started by name, as the ones here are.
		Debug.Log("Call StopCoroutine()");
		// A stopped routine never reaches its end, so what its end puts back is put back here.
		if(_bBigCharacter)
		{
			StopCoroutine("SetBigCharacter");
			_attackCollider.collider.size = new Vector3(1.0f, 1.2f, 1.0f);
			_bBigCharacter = false;
		}
		if(_bBigDash)
		{
			stopBigDashSound();
			
			StopCoroutine("SetBigDash");
			_myBoxCollider.size = _myBoxSize;
		}
		// Ending a dash early also restores the time scale and music pitch, which the dash's own
		// ending would otherwise do.
		if(_bDash)
		{
			StopCoroutine("SetDash");
			Time.timeScale = 1.0f;
			manager.GetBGMManager().SetBGMPitch(Time.timeScale);
			_myBoxCollider.size = _myBoxSize;
			_bDash = false;
		}
	}

	IEnumerator Flicker()
	{
		// Blinks every skinned renderer between two colors ten times, 0.05 s each, about 1 s in
		// all, and then restores the colors saved at the start; _bDamageMujuk is held for the
		// whole blink.
		int n = 0;
		int i = 0;	

		_bDamageMujuk = true;
		
		Color[] _color = new Color[_skinRenderer.Length];
		
		for(i = 0; i < _skinRenderer.Length; i++)
		{
			_color[i] = _skinRenderer[i].material.color;
		}

		Color whateverColor = new Color32(182,63,63,255);
		Color whiteColor = new Color32(171, 171, 171, 255);
		
		for (n = 0; n < 10; n++)
		{
			
			for(i = 0; i < _skinRenderer.Length; i++)
			{
				_skinRenderer[i].material.color = whiteColor;
			}

			yield return new WaitForSeconds(0.05f);

			for(i = 0; i < _skinRenderer.Length; i++)
			{
				_skinRenderer[i].material.color = whateverColor;
			}

			yield return new WaitForSeconds(0.05f);
		}
		
		_bDamageMujuk = false;

		for(i = 0; i < _skinRenderer.Length; i++)
		{
			_skinRenderer[i].material.color = _color[i];
		}
	}
	
	/// <summary>
	/// Sets the shield active.
	/// </summary>
	public void SetShieldActive()
	{
		// Pet passive 34 shows its pet effect on every call, including the repeating one from
		// Start, even if the shield is already up; the start sound plays only when the shield
		// turns on.
		if(pPetInfo.Passive==34)
		{
			manager.PetSkillEffect();
		}
		
		if(_Shield.activeInHierarchy==false)
		{
			_Shield.SetActive(true);
			
			SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Shield_Start);
		}
	}
	
	/// <summary>
	/// Sets the pet skill HP add.
	/// </summary>
	private void SetPetSkillHPAdd()
	{
		// Repeating heal for pet passive 35: +8 HP capped at _CharMaxHP, with the potion particles
		// and a UI note.
		manager.PetSkillEffect();
		
		
		HealthPotionEffect.transform.FindChild("HealthPotion_Stars").particleSystem.Play();
	
		_ingameUI.ShowSkillEffect(string.Format(" + {0} BONUS HP", 8));
		
		health += 8;
		if(_CharMaxHP <= health)
		{
			health = _CharMaxHP;
		}
		
		_ingameUI.SetHp(health);
	}
}
