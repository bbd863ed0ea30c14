using UnityEngine;

/// <summary>
/// Makes a pet trail its owner. In a stage the owner is the player (tag "Player"); in the lobby
/// it is the lobby character (tag "WaitingRoomCharacter").
/// The pet eases toward owner position + offset every LateUpdate while enabled.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	/* 주인 기준 위치 (플레이어 뒤쪽 위) */
	public Vector3 offset = new Vector3(0.35f, 0.3f, 0f);
	public float damping = 5.0f;
	#endregion

	#region PRIVATE_VARIABLES
	private bool _bInGame = true;
	private Transform _target;
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// bInGame true follows the stage player, false the lobby character. When the owner is
	/// already there, the pet keeps the spacing it was placed at.
	/// </summary>
	public void Init(bool bInGame)
	{
		_bInGame = bInGame;
		_target = null;
		FindTarget();
		if (_target != null)
			offset = transform.position - _target.position;
	}
	#endregion

	#region MONOBEHAVIOUR_METHODS
	private void LateUpdate()
	{
		if (_target == null)
			FindTarget();
		if (_target == null)
			return;

		Vector3 wanted = _target.position + offset;
		float t = Mathf.Clamp01(damping * Time.deltaTime);
		transform.position = Vector3.Lerp(transform.position, wanted, t);
	}
	#endregion

	#region PRIVATE_METHODS
	private void FindTarget()
	{
		GameObject owner = GameObject.FindGameObjectWithTag(_bInGame ? "Player" : "WaitingRoomCharacter");
		if (owner != null)
			_target = owner.transform;
	}
	#endregion
}
