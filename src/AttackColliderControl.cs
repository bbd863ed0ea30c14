/*
 * Decides what the player's attack hitbox does to each trigger collider it overlaps. Start caches
 * the Effect and GameManager and shifts the box along z by the beat setting. OnTriggerStay then
 * filters colliders by tag and branches on boss map versus normal stage, on the player's attack
 * mode and on the equipped figure and pet passives. Those branches call into EnemyGroupControl,
 * PlayerController, GameManager, UIGame and the static GameDefine counters. SetPowered is the
 * on/off switch both methods share, and an ordinary swing switches itself off after its first hit.
 */
using UnityEngine;

public class AttackColliderControl : MonoBehaviour {
	
	/// <summary>
	/// Used on every accepted hit for attack mode, health, pet info and the evaluation manager, so
	/// it must be assigned in the Inspector.
	/// </summary>
	public PlayerController player;
	/// <summary>
	/// Falls back in Start to the GameManager on the main camera when left unassigned.
	/// </summary>
	public GameManager gameManager;
	public BoxCollider collider;
	/// <summary>
	/// Start overwrites this with the component on the object tagged Effect, so an Inspector value
	/// is not kept.
	/// </summary>
	public Effect effect;

	/// <summary>
	/// Cached in Start and read for bomb-effect positions and horizontal offsets, so OnTriggerStay
	/// relies on Start having run.
	/// </summary>
	private Transform ColliderTransform;
	
	/// <summary>
	/// Mirrors collider.enabled and is written only through SetPowered.
	/// </summary>
	private bool _powered;

	public bool GetPowered(){ return _powered; }

	/// <summary>
	/// The box starts unpowered, so nothing is hit until another component calls SetPowered(true).
	/// </summary>
	void Start () {
		effect = GameObject.FindGameObjectWithTag("Effect").GetComponent<Effect>();

		SetPowered(false);
		if(gameManager == null){
			gameManager = Camera.main.GetComponent<GameManager>();
		}
		ColliderTransform = transform;
		Vector3 pos = ColliderTransform.localPosition;
		// The int cast drops any fraction of nBeatControl before scaling: a value of 2 moves the
		// box 0.1 units along local z, and 0 leaves it in place.
		pos.z += (int)GameDefine.nBeatControl * 0.05f;
		ColliderTransform.localPosition = pos;
	}
	
	/// <summary>
	/// Unity calls this on every physics step while another collider stays inside the trigger, so
	/// one overlap is handled again on each step unless the box is switched off.
	/// </summary>
	void OnTriggerStay(Collider other){
		if(!_powered) return;
		// Once the boss has died on a boss map, hits are ignored.
		if(GameDefine.bBoss && GameDefine.bBossDie) return; 

		// The big character accepts every tag except Map and Untagged. Otherwise only Enemy, Box,
		// Bomb and SawBlade pass, so the Brick and Item branches below are reached only by the big
		// character.
		if(player.GetBigCharacter()){
			if(other.tag == "Map" || other.tag == "Untagged") return;
		}
		else{
			if(other.tag != "Enemy" && other.tag != "Box" && other.tag != "Bomb" && other.tag != "SawBlade" )
				return;
		}
		
		// Every accepted collider is expected to carry an EnemyGroupControl. Without one, enemyGroupControl
		// is null and the next line throws.
		EnemyGroupControl enemyGroupControl = other.GetComponent<EnemyGroupControl>();
		// The position is read before any branch can hide or destroy the object, and is reused for
		// the hit effect and the defeat offset.
		Vector3 enemyPos = enemyGroupControl.transform.position;
		
		
		if (gameManager.figureInfo.byPassiveA == 19 && other.tag == "SawBlade") {
			// An ordinary swing ends on the blade, so the heal is taken once.
			if(player._longAttack == false && player.GetBigCharacter() == false){
				this.SetPowered(false);
				player.ResetAttackTimer();
			}
			enemyGroupControl.OnAttackedFromPlayer();
			// fLevelValue is indexed from zero by level, so byLevel 1 reads entry 0; byLevel, and
			// the pet's nLevel below, must be at least 1.
			float nHealth = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];		                                         
			player.health += nHealth;
			UIManager.Instance.GetUIComponent<UIGame>().SetHp(player.health);
			UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} HP", nHealth));
			// Pet passive 38 adds score and pet passive 41 adds coin to the static game total; at
			// most one of them applies.
			if (player.pPetInfo.Passive == 38) {
				float nPetScore = GameDefine.dicPassiveInfo[(byte)player.pPetInfo.Passive].fLevelValue[player.pPetInfo.nLevel - 1];
				gameManager.result.score += nPetScore;
				UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)nPetScore));
				UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
			} else if (player.pPetInfo.Passive == 41) {
				float nPetCoin = GameDefine.dicPassiveInfo[(byte)player.pPetInfo.Passive].fLevelValue[player.pPetInfo.nLevel - 1];
				GameDefine.nGetGameCoin += nPetCoin;
				UIManager.Instance.GetUIComponent<UIGame>().DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
				UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} COIN(PetSkill)", (int)nPetCoin));
			}
		} else if (other.tag == "SawBlade"){
			return;
		} else {
			if(GameDefine.bBoss == true){ //보스맵에서 타격시 
				// Boss hits pass a byKwanTongCount of 1 unless a skill sets another value.
				int nKwanTongCount = 1;
				
				// An ordinary swing switches itself off after its first accepted contact and
				// resets the player's attack timer, so each swing lands once. Long attacks and the
				// big character stay powered.
				if(player._longAttack == false && player.GetBigCharacter() == false){
					this.SetPowered(false);
					player.ResetAttackTimer();
				}
				
				if(player._longAttack == true && other.tag == "Enemy")
				{
					// A long attack keeps the box powered, so it goes on hitting for as long as it
					// overlaps.
					this.SetPowered(true);
					
					player.manager.evaluation = EVALUATION.PERFECT;
					player.SetCountPlus();
					
					if (gameManager.figureInfo.byPassiveA == 29)
					{
						// With passive 29, a skill combo of zero or less fires the skill:
						// byKwanTongCount becomes 5, the combo is reset and the player's
						// hideBoxCollider coroutine runs with 1 second. A positive combo gets a
						// normal boss hit instead.
						if (player._nSkillCombo <= 0) {
							effect.playFireSkillEffect();
							
							enemyGroupControl.byKwanTongCount = 5;
							enemyGroupControl.OnAttackedFromPlayerKwanTong();
							
							player.ResetSkillCombo();							
							player.StartCoroutine("hideBoxCollider", 1f);
						} else {
							enemyGroupControl.byKwanTongCount = (byte)nKwanTongCount;
							enemyGroupControl.OnBossAttackedFromPlayer();
						}
					}
					else
					{					
						enemyGroupControl.byKwanTongCount = (byte)nKwanTongCount;				
						enemyGroupControl.OnBossAttackedFromPlayer();
					}
						
					GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect, null);
					// The coin reward depends on note level and is truncated by the int cast.
					// Below 3 it is 1, and level 3 gives 1.5, paid as 1. Levels 4 and 5 give 2.
					// From level 6 on it is 3+0.5*(6-level): 3 at level 6, 2.5 (paid as 2) at
					// level 7 and 2 at level 8.
					int noteLevel = gameManager.GetNoteLevel();
					float rewardCoin = 0;
					if(noteLevel < 3)
					{
						rewardCoin = 1;
					}
					else if(noteLevel == 3)
					{
						rewardCoin = 1.5f;
					}
					else if(noteLevel < 6){
						rewardCoin = 2;
					}
					else if(noteLevel >= 6){
						rewardCoin = 3+0.5f*(6-noteLevel);
					}
					
					player.CoinAdd((int)rewardCoin);
					
					// Each perfect long-attack hit adds a flat 404. Figure passive 20 and pet
					// passive 20 each add their level value, and the UI shows the floored total.
					gameManager.result.score += 404;					
					if (gameManager.figureInfo.byPassiveA == 20)
					{
						float nScore = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
						gameManager.result.score += nScore;
						UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} SCORE", nScore));
					}
					if (player.pPetInfo.Passive == 20)
					{
						float nPetScore = GameDefine.dicPassiveInfo[(byte)player.pPetInfo.Passive].fLevelValue[player.pPetInfo.nLevel - 1];
						gameManager.result.score += nPetScore;
						UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)nPetScore));
					}
					UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
					
					
				} else if(other.tag == "Box"){
					// The box is hidden for reuse when bTestPool is set, and otherwise destroyed
					// after 0.5 seconds.
					enemyGroupControl.SetDie();
					
					if(GameDefine.bTestPool)
						enemyGroupControl.PoolObjectHide();
					else
						Destroy(enemyGroupControl.gameObject, 0.5f);
				} else if (other.tag == "Bomb") {
					// Figure passive 18 turns a bomb into a heal plus pet bonus instead of damage;
					// on the boss map it also runs hideBoxCollider for 0.5 seconds.
					if(gameManager.figureInfo.byPassiveA == 18)
					{
						if (player._EffectSkill != null)
						{
							player._EffectSkill.SetActive(true);
						}
						
						enemyGroupControl.OnAttackedFromPlayer();
						player.StartCoroutine("hideBoxCollider", 0.5f);
						
						float nHealth = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];		                                         
						player.health += nHealth;
						UIManager.Instance.GetUIComponent<UIGame>().SetHp(player.health);
						UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} HP", nHealth));
						if (player.pPetInfo.Passive == 38) {
							float nPetScore = GameDefine.dicPassiveInfo[(byte)player.pPetInfo.Passive].fLevelValue[player.pPetInfo.nLevel - 1];
							gameManager.result.score += nPetScore;
							UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)nPetScore));
						} else if (player.pPetInfo.Passive == 41) {
							float nPetCoin = GameDefine.dicPassiveInfo[(byte)player.pPetInfo.Passive].fLevelValue[player.pPetInfo.nLevel - 1];
							GameDefine.nGetGameCoin += nPetCoin;
							UIManager.Instance.GetUIComponent<UIGame>().DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} COIN(PetSkill)", (int)nPetCoin));
						}
					}
					else
					{
						// Without passive 18, the bomb effect plays at the hitbox position, the
						// player takes the bomb's damage value and the bomb is removed with no
						// delay.
						Vector3 pos = new Vector3();
						pos = ColliderTransform.position;
						effect.playBombEffect(pos);
						
						player.TakeDamage(enemyGroupControl.damage, true);
						
						if(GameDefine.bTestPool)
							enemyGroupControl.PoolObjectHide();
						else
							Destroy(enemyGroupControl.gameObject);
					}
				} else {
					// Reached by an Enemy hit without a long attack, and by the big character's
					// other accepted tags such as Brick or Item.
					player.SetCountPlus();
					
					// nX is the target's horizontal offset from the hitbox; it is positive when
					// the target lies further along world x.
					float nX = other.transform.position.x - ColliderTransform.position.x;
					gameManager.AddDefeatNum(nX);
					if(gameManager.figureInfo.byPassiveA == 29)
					{
						if (player._nSkillCombo <= 0) {
							effect.playFireSkillEffect();
							
							enemyGroupControl.byKwanTongCount = 5;
							enemyGroupControl.OnAttackedFromPlayerKwanTong();
							
							player.ResetSkillCombo();
							player.StartCoroutine("hideBoxCollider", 1f);
						} else {
							enemyGroupControl.byKwanTongCount = (byte)nKwanTongCount;
							enemyGroupControl.OnBossAttackedFromPlayer();
						}
					}
					else
					{
						// With figure passive 26 and a CRITICAL evaluation, the hit gets a
						// byKwanTongCount from the level value, truncated to a byte (3.0 gives 3),
						// and a flat 3000 score.
						if(gameManager.figureInfo.byPassiveA == 26 && player.manager.evaluation == EVALUATION.CRITICAL)
						{
							byte nCount = (byte)GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
							
							GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
							effect.playHitEffect(ref gameManager, enemyPos);
							
							enemyGroupControl.byKwanTongCount = nCount;
							enemyGroupControl.OnAttackedFromPlayerKwanTong();
							
							gameManager.result.score += 3000;							
							UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} SCORE", 3000));
							
							player.StartCoroutine("hideBoxCollider", 1f);
							if (player._EffectSkill != null)
							{
								player._EffectSkill.SetActive(true);
							}
							// This returns early because the mission count and hit effect were
							// already applied above; falling through would apply them a second
							// time.
							return;
						}
						
						enemyGroupControl.byKwanTongCount = (byte)nKwanTongCount;
						enemyGroupControl.OnBossAttackedFromPlayer();
					}
				}
				
			}
			else{
				// The same one-hit rule for ordinary swings as on the boss map.
				if(player._longAttack == false && player.GetBigCharacter() == false){
					this.SetPowered(false);
					player.ResetAttackTimer();
				}
				
				// byCount drops by one on every accepted contact and stays at zero or above. In
				// the Enemy branch, byCount 2 leaves 1 after the first hit, which sets the enemy
				// back; the second hit leaves 0 and lands the attack. byCount 1 or 0 lands on the
				// first hit.
				if (enemyGroupControl.byCount > 0)
				{
					enemyGroupControl.byCount--;
				}
				
				if(player._longAttack == true)
				{				
					this.SetPowered(true);
					
					// A long attack marks every contact PERFECT, whatever the tag.
					player.manager.evaluation = EVALUATION.PERFECT;
					if(other.tag == "Enemy")
					{
						if(gameManager.figureInfo.byPassiveA == 29)
						{
							if (player._nSkillCombo <= 0) {
								effect.playFireSkillEffect();
								
								enemyGroupControl.byKwanTongCount = 5;
								enemyGroupControl.OnAttackedFromPlayerKwanTong();
								player.ResetSkillCombo();								
								player.StartCoroutine("hideBoxCollider", 1f);
							} else {
								enemyGroupControl.OnAttackedFromPlayer();
							}
						}
						else
						{							
							enemyGroupControl.OnAttackedFromPlayer();		
						}
						GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect, null);
						int noteLevel = gameManager.GetNoteLevel();
						float rewardCoin = 0;
						if(noteLevel < 3)
						{
							rewardCoin = 1;
						}
						else if(noteLevel == 3)
						{
							rewardCoin = 1.5f;
						}
						else if(noteLevel < 6){
							rewardCoin = 2;
						}
						else if(noteLevel >= 6){
							rewardCoin = 3+0.5f*(6-noteLevel);
						}
						
						player.CoinAdd((int)rewardCoin);
						
						gameManager.result.score += 404;					
						if (gameManager.figureInfo.byPassiveA == 20)
						{
							float nScore = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
							gameManager.result.score += nScore;
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} SCORE", nScore));
						}
						if (player.pPetInfo.Passive == 20)
						{
							float nPetScore = GameDefine.dicPassiveInfo[(byte)player.pPetInfo.Passive].fLevelValue[player.pPetInfo.nLevel - 1];
							gameManager.result.score += nPetScore;
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)nPetScore));
						}
						UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
					}
					// Bricks and items are handed to physics by turning off isKinematic before the
					// skill hit.
					if(other.tag == "Brick"){
						enemyGroupControl.rigidbody.isKinematic = false;
						enemyGroupControl.OnAttackedFromPlayerSkill(true);
					}
					if(other.tag == "SawBlade"){
						enemyGroupControl.rigidbody.isKinematic = false;
						enemyGroupControl.OnAttackedFromPlayerSkill(true);
					}
					if(other.tag == "Item"){
						enemyGroupControl.rigidbody.isKinematic = false;
						enemyGroupControl.OnAttackedFromPlayerSkill(true);
					}
					// A box hit by a long attack plays the boss perfect effect at its own position
					// and is hidden or destroyed with no delay.
					if(other.tag == "Box"){
						enemyGroupControl.SetDie();
						Vector3 pos = other.transform.position;
						effect.playBossPerfectEffect(pos);
						
						if(GameDefine.bTestPool)
							enemyGroupControl.PoolObjectHide();
						else
							Destroy(enemyGroupControl.gameObject);
					}
				}else if(player.GetBigCharacter() == true){
					// The big character marks every contact PERFECT, but only Enemy targets add to
					// the count and the perfect mission.
					player.manager.evaluation = EVALUATION.PERFECT;
					if (other.tag == "Enemy") {
						player.SetCountPlus();
						enemyGroupControl.OnAttackedFromPlayerSkill(false);
						GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect, null);
					}
					if(other.tag == "Brick"){
						enemyGroupControl.rigidbody.isKinematic = false;
						enemyGroupControl.OnAttackedFromPlayerSkill(true);
					}
					if(other.tag == "SawBlade"){
						enemyGroupControl.rigidbody.isKinematic = false;
						enemyGroupControl.OnAttackedFromPlayerSkill(true);
					}
					if(other.tag == "Item"){
						enemyGroupControl.rigidbody.isKinematic = false;
						enemyGroupControl.OnAttackedFromPlayerSkill(true);
					}
					if(other.tag == "Box"){
						enemyGroupControl.SetDie();
						Vector3 pos = other.transform.position;
						effect.playBossPerfectEffect(pos);
						
						if(GameDefine.bTestPool)
						{
							enemyGroupControl.PoolObjectHide();
						}
						else
							Destroy(enemyGroupControl.gameObject);
					}
					// SetBigCount(1) is called after each contact of any accepted tag.
					player.SetBigCount(1);
				}else if(player.GetBoolKwanTong() == true){
					if(other.tag == "Box"){
						enemyGroupControl.SetDie();
						
						if(GameDefine.bTestPool)
							enemyGroupControl.PoolObjectHide();
						else
							Destroy(enemyGroupControl.gameObject, 0.5f);
					}else{
						player.SetCountPlus();
						enemyGroupControl.byKwanTongCount = 3;
						enemyGroupControl.OnAttackedFromPlayerKwanTong();
					}
				}else if(player.GetBoolPassiveKwanTong() == true){
					if(other.tag == "Box"){
						enemyGroupControl.SetDie();
						
						if(GameDefine.bTestPool)
							enemyGroupControl.PoolObjectHide();
						else
							Destroy(enemyGroupControl.gameObject, 0.5f);
					}else{
						player.SetCountPlus();
						enemyGroupControl.byKwanTongCount = 3;
						enemyGroupControl.OnAttackedFromPlayerKwanTong();
					}
					
					player.SetBoolPassiveKwanTong(false);
				}else if(other.tag == "Enemy"){
					player.SetCountPlus();
					
					// Uses the position read before any branch ran, for the same horizontal offset
					// as on the boss map.
					float nX = enemyPos.x - ColliderTransform.position.x;
					gameManager.AddDefeatNum(nX);
					if(gameManager.figureInfo.byPassiveA == 29)
					{
						if (player._nSkillCombo <= 0) {
							effect.playFireSkillEffect();
							
							enemyGroupControl.byKwanTongCount = 5;
							enemyGroupControl.OnAttackedFromPlayerKwanTong();
							
							player.ResetSkillCombo();
							player.StartCoroutine("hideBoxCollider", 1f);
						} else if( enemyGroupControl.byCount < 1){
							enemyGroupControl.OnAttackedFromPlayer();							
						} else{
							enemyGroupControl.Setback();
						}
					}
					else
					{
						if(gameManager.figureInfo.byPassiveA == 26 && player.manager.evaluation == EVALUATION.CRITICAL)
						{
							byte nCount = (byte)GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
							
							GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
							effect.playHitEffect(ref gameManager, enemyPos);
							
							enemyGroupControl.byKwanTongCount = nCount;
							enemyGroupControl.OnAttackedFromPlayerKwanTong();
							
							gameManager.result.score += 3000;							
							UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} SCORE", 3000));
							
							player.StartCoroutine("hideBoxCollider", 1f);
							if (player._EffectSkill != null)
							{
								player._EffectSkill.SetActive(true);
							}
							return;
						}
						
						if( enemyGroupControl.byCount < 1){
							enemyGroupControl.OnAttackedFromPlayer();
						}else{
							enemyGroupControl.Setback();
						}
					}
				}else if(other.tag == "Box"){
					enemyGroupControl.SetDie();
					if(GameDefine.bTestPool)
						enemyGroupControl.PoolObjectHide();
					else
						GameObject.Destroy(enemyGroupControl.gameObject, 0.5f);
				} else if (other.tag == "Bomb") {
					if(gameManager.figureInfo.byPassiveA == 18)
					{
						if (player._EffectSkill != null)
						{
							player._EffectSkill.SetActive(true);
						}
						
						enemyGroupControl.OnAttackedFromPlayer();
						
						float nHealth = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];		                                         
						player.health += nHealth;
						UIManager.Instance.GetUIComponent<UIGame>().SetHp(player.health);
						UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} HP", nHealth));
						if (player.pPetInfo.Passive == 38) {
							float nPetScore = GameDefine.dicPassiveInfo[(byte)player.pPetInfo.Passive].fLevelValue[player.pPetInfo.nLevel - 1];
							gameManager.result.score += nPetScore;
							UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} SCORE(PetSkill)", (int)nPetScore));
						} else if (player.pPetInfo.Passive == 41) {
							float nPetCoin = GameDefine.dicPassiveInfo[(byte)player.pPetInfo.Passive].fLevelValue[player.pPetInfo.nLevel - 1];
							GameDefine.nGetGameCoin += nPetCoin;
							UIManager.Instance.GetUIComponent<UIGame>().DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format("+ {0} COIN(PetSkill)", (int)nPetCoin));
						}
					}
					else
					{
						Vector3 pos = new Vector3();
						pos = ColliderTransform.position;
						effect.playBombEffect(pos);
						
						player.TakeDamage(enemyGroupControl.damage, true);
						
						if(GameDefine.bTestPool)
							enemyGroupControl.PoolObjectHide();
						else
							Destroy(enemyGroupControl.gameObject);
					}
				}
			}
			
			// Every path in this branch that does not return early, Box and Bomb hits included,
			// records the monster mission under the collider's name and plays the hit effect at
			// the position read earlier.
			GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
			effect.playHitEffect(ref gameManager, enemyPos);
		}
	}
	
	/// <summary>
	/// Switching the collider off also stops its trigger callbacks, and setting the flag at the
	/// same time keeps the two in step.
	/// </summary>
	public void SetPowered(bool pw){
		collider.enabled = pw;
		_powered = pw;
	}
}
