/*
 * A short-lived trigger that destroys itself skillTime seconds after Start, 2 by default. While
 * alive, on each physics step it overlaps an Enemy it raises the player's count, applies the
 * KwanTong attack, plays a perfect effect and records the monster mission.
 */
using UnityEngine;

public class KwanTongColliderControl : MonoBehaviour {
	public PlayerController player;
	public BoxCollider collider;
	public ParticleSystem fx_skill;
	public SKILL skillEnum;
	public float skillTime = 2f;
	
	private Effect effect;
	
	void Start () {
		effect = GameObject.FindGameObjectWithTag("Effect").GetComponent<Effect>();
		
		Object.Destroy(gameObject, skillTime);
	}
	
	void OnTriggerStay(Collider other){
		if(other.tag != "Enemy") return;
		player.SetCountPlus();
		EnemyGroupControl enemyGroupControl = other.GetComponent<EnemyGroupControl>();
		enemyGroupControl.OnAttackedFromPlayerKwanTong();
		effect.playPerfectEffect(enemyGroupControl.transform.position);
		GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
	}
}
