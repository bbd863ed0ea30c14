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
