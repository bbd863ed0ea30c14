/// <summary>
/// A row of the Skill table (DBLoader.InitSkillInfo). bySkillCondition holds 15 counters indexed by
/// SKILLCONDITION; GameDefine.CalcSkillCondition counts them down and the skill is ready at all zero.
/// </summary>
public struct Skill
{
	public int		nID;					// 스킬 ID.
	public string	szSkillMaterial;		// 스킬 머티리얼 이름.
	public float	fPosY;					// 스킬 연출 Y 위치.
	public byte[]	bySkillCondition;		// 조건별 남은 횟수 (15칸, SKILLCONDITION 순서).
	public string	szScript;				// 스킬 설명.
}

/// <summary>
/// Skill kinds, set in the inspector on the player and the skill colliders. SKILL_006 pulls coins
/// instead of hitting enemies.
/// </summary>
public enum SKILL
{
	SKILL_000,
	SKILL_001,
	SKILL_002,
	SKILL_003,
	SKILL_004,
	SKILL_005,
	SKILL_006,		// 코인 흡수
}
