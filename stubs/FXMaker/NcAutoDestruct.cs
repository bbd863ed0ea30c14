// Stand-in for FXMaker's NcAutoDestruct (outside code not available here): destroys its GameObject after a while.
using UnityEngine;

/// <summary>
/// Lets an effect live for lifeTime seconds, then take destroyTime seconds to go (hiding smoothly when
/// smoothHide; nothing is drawn here), and destroys its GameObject at the end. Runs on game time.
/// </summary>
public class NcAutoDestruct : MonoBehaviour
{
	public float m_fLifeTime = 2f;
	public float m_fDestroyTime = 0f;
	public bool m_bSmoothHide = true;

	private float _elapsed = 0f;

	public static NcAutoDestruct CreateAutoDestruct(GameObject baseGameObject, float fLifeTime, float fDestroyTime, bool bSmoothHide)
	{
		NcAutoDestruct auto = baseGameObject.AddComponent<NcAutoDestruct>();
		auto.m_fLifeTime = fLifeTime;
		auto.m_fDestroyTime = fDestroyTime;
		auto.m_bSmoothHide = bSmoothHide;
		return auto;
	}

	protected void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed >= m_fLifeTime + m_fDestroyTime)
		{
			enabled = false;
			Destroy(gameObject);
		}
	}
}
