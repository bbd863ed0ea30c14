/// <summary>
/// Index into Skill.bySkillCondition, in the order DBLoader reads the Skill table's columns (0..14).
/// </summary>
public enum SKILLCONDITION
{
	Jump = 0,		// 점프
	JumpAttack,		// 점프 공격
	Hit,			// 피격
	Attack1,		// 공격 1
	Attack2,		// 공격 2
	Attack3,		// 공격 3
	Attack4,		// 공격 4
	Critical,		// 크리티컬
	Perfect,		// 퍼펙트
	Cool,			// 쿨
	Good,			// 굿
	NotAttack,		// 공격 안 함
	Damage,			// 데미지
	Item,			// 아이템
	Death,			// 죽음
}
