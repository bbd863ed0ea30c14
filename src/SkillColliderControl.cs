/*
 * Handles the trigger volume of a player skill, which destroys its own object skillTime seconds
 * after Start. While a collider overlaps the volume, one skill type pulls coin items toward the
 * player. Every other type attacks enemies and counts the hit for the player and for stage
 * missions.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class SkillColliderControl : MonoBehaviour
{	//스킬 지속시간
	public PlayerController player;
	public BoxCollider collider;
	public ParticleSystem fx_skill;
	public SKILL skillEnum;
	public float skillTime = 2.0f;

	void Start()
	{
		Destroy(gameObject, skillTime);
	}

	void OnTriggerStay(Collider other)
	{	
		// Unity's bool test also fails for a destroyed collider, so with it unassigned or
		// destroyed no hits are handled.
		if (!(collider))
			return;

		if (skillEnum == SKILL.SKILL_006)
		{
			if (other.CompareTag("Item") && other.GetComponent<Item>().typeItem == Item.TypeItem.Coin)
			{
				other.GetComponent<Item>().StartCoroutine( other.GetComponent<Item>().UseAbsorb(player.gameObject) );
			}
		}
		else
		{
			if (other.CompareTag("Enemy"))
			{
				EnemyGroupControl enemyGroupControl = other.GetComponent<EnemyGroupControl>();

				player.SetCountPlus();
				
				// Disabling the collider stops further trigger callbacks from this volume, so this
				// branch hits once; the other branch runs on each physics step the enemy stays
				// inside.
				if (player.GetBoolKwanTong() == true) {
					collider.enabled = false;
					enemyGroupControl.byKwanTongCount=3;
					enemyGroupControl.OnAttackedFromPlayerKwanTong();
				}
				else
				{
					enemyGroupControl.OnAttackedFromPlayerSkill(false);
				}
				
				player._attackCollider.effect.playPerfectEffect(enemyGroupControl.transform.position);
				
				GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
			}
		}
	}
}
