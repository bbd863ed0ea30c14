/*
 * On start, if the main camera has a MainManager, loops an iTween scale of this object toward half
 * size in x and y over a quarter of _fBPS, e.g. 2 gives 0.5 s.
 */
using System.Collections;
using UnityEngine;

public class UIAni : MonoBehaviour
{
	private Animator 		_animator;
	
	private MainManager		_mainmgr;

	// Use this for initialization
	void Start () {
		_animator = GetComponent<Animator>();
		
		_mainmgr = Camera.main.GetComponent<MainManager>();
		
		if(_mainmgr != null)
		{
			float time = _mainmgr._fBPS * 0.25f;
			Hashtable hs = new Hashtable();
			hs.Add("scale", new Vector3(0.5f, 0.5f, 1.0f));
			hs.Add("time", time);
			hs.Add("easetype", iTween.EaseType.easeInCirc);
			hs.Add("looptype", iTween.LoopType.loop);
			
			iTween.ScaleTo(gameObject, hs);	
		}
	}
}
