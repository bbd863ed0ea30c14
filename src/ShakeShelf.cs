using UnityEngine;

/// <summary>
/// Gently wobbles a lobby shelf ("LobbySunBan/sunban_l", "_r") while the lobby is shown, to
/// invite a tap. Switched off, it goes back to where it rests.
/// </summary>
public class ShakeShelf : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public float _fAmplitude = 0.01f;	// 흔들림 폭
	public float _fSpeed = 6.0f;		// 흔들림 속도 (rad/s)
	#endregion

	#region PRIVATE_VARIABLES
	private bool _bActive;
	private Vector3 _restPos;
	private float _fTime;
	#endregion

	#region PROPERTY
	public bool Active
	{
		get { return _bActive; }
		set
		{
			if (value == _bActive)
				return;
			if (value)
			{
				_restPos = transform.localPosition;
				_fTime = 0f;
			}
			else
			{
				transform.localPosition = _restPos;
			}
			_bActive = value;
		}
	}
	#endregion

	#region MONOBEHAVIOUR_METHODS
	private void Update()
	{
		if (!_bActive)
			return;

		_fTime += Time.deltaTime;
		Vector3 pos = _restPos;
		pos.x += Mathf.Sin(_fTime * _fSpeed) * _fAmplitude;
		transform.localPosition = pos;
	}
	#endregion
}
