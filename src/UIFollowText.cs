/*
 * Keeps a UI object lined up with a 3D target by mapping the target through its camera's viewport
 * into this object's camera, with y fixed at fPosY and z at 0. Without a target, it looks one up
 * every frame: from UiFigureInfoSet in the lobby, or by the path PetSelector/N for pets.
 */
using UnityEngine;

public class UIFollowText : MonoBehaviour {
	public GameObject target = null;
	public float fPosY = 0.0f;
	public bool bLobby = false;
	public bool bPet = false;
	public int nIndex = 0;
	private Transform ObjTrans;
	
	void Start () 
	{
		ObjTrans = transform;	
	    
	}
	
	void Update () 
	{
		if(target)
		{
			var viewObject = NGUITools.FindCameraForLayer(target.layer);
			var viewBase = NGUITools.FindCameraForLayer(gameObject.layer);
			var viewPos = viewObject.WorldToViewportPoint(target.transform.position);
			var basePos = viewBase.ViewportToWorldPoint(viewPos);
			basePos.y = fPosY;
			basePos.z = 0.0f;
			ObjTrans.position = basePos;
		}
		else
		{
			if(bLobby)
			{
				target = gameObject.GetComponent<UiFigureInfoSet>().targetFigure;
			}
			if(bPet)
			{
				string StrPath = string.Format("PetSelector/{0}", nIndex.ToString("0"));
				target = GameObject.Find(StrPath);
			}
		}
	}
}
