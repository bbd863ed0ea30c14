using UnityEngine;

/// <summary>
/// Moves the player and keeps it standing on the floor. The world scrolls past the player, so
/// in practice only y moves. A floor is any enabled, solid (non-trigger) collider in the scene
/// that is not one of the game's targets; the player's feet are its transform position.
/// With nothing under it the player falls (PlayerController treats y &lt; -1 as a fall death).
/// </summary>
public class PlayerPhysics : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public bool grounded;

	/* 발 밑을 이만큼 파고들어도 바닥 위로 올려준다 */
	public float _skin = 0.1f;
	#endregion

	#region PRIVATE_VARIABLES
	/* 바닥이 아닌 태그(공격 대상, 아이템, 플레이어 자신) */
	private static readonly string[] _notFloorTags = {
		"Enemy", "Item", "Bomb", "Box", "SawBlade", "Boss", "Brick",
		"Player", "AttackCollider", "Effect",
	};
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Moves by moveAmount. Downward motion stops on the highest floor top the feet pass.
	/// moveDirX is the input direction along x; the player never steers in x here.
	/// </summary>
	public void Move(Vector2 moveAmount, float moveDirX)
	{
		Vector3 pos = transform.position;
		float dy = moveAmount.y;
		bool bLanded = false;

		if (dy <= 0f)
		{
			float fFeet = pos.y;
			float fNext = pos.y + dy;
			float fMinX, fMaxX;
			GetFootSpan(pos, out fMinX, out fMaxX);

			float fTop = float.MinValue;
			Collider[] colliders = FindObjectsOfType<Collider>();
			for (int i = 0; i < colliders.Length; i++)
			{
				Collider c = colliders[i];
				if (!IsFloor(c))
					continue;

				Bounds b = c.bounds;
				if (b.max.x < fMinX || b.min.x > fMaxX)
					continue;
				if (pos.z < b.min.z || pos.z > b.max.z)
					continue;

				// 이번 이동에서 발이 바닥 윗면을 지나가거나 윗면에 서 있는 경우
				if (fFeet >= b.max.y - _skin && fNext <= b.max.y && b.max.y > fTop)
					fTop = b.max.y;
			}

			if (fTop > float.MinValue)
			{
				dy = fTop - pos.y;
				bLanded = true;
			}
		}

		grounded = bLanded;
		transform.position = new Vector3(pos.x + moveAmount.x, pos.y + dy, pos.z);
	}
	#endregion

	#region PRIVATE_METHODS
	private bool IsFloor(Collider c)
	{
		if (c == null || !c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy)
			return false;
		// 플레이어 자신과 자식(공격 콜라이더 등)은 제외
		if (c.transform == transform || c.transform.IsChildOf(transform))
			return false;
		for (int i = 0; i < _notFloorTags.Length; i++)
		{
			if (c.CompareTag(_notFloorTags[i]))
				return false;
		}
		return true;
	}

	/// <summary>
	/// The x range the feet cover: the player's own box width when it has one, else a point.
	/// </summary>
	private void GetFootSpan(Vector3 pos, out float fMinX, out float fMaxX)
	{
		Collider own = GetComponent<Collider>();
		if (own != null && own.enabled)
		{
			Bounds b = own.bounds;
			fMinX = b.min.x;
			fMaxX = b.max.x;
		}
		else
		{
			fMinX = pos.x;
			fMaxX = pos.x;
		}
	}
	#endregion
}
