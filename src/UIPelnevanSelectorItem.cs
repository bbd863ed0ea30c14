using UnityEngine;

/// <summary>
/// Carousel entry that forwards taps to the closest parent UIPelnevanSelector, identified by
/// _nIndex.
/// </summary>
public class UIPelnevanSelectorItem : MonoBehaviour
{
	public int _nIndex;

	public bool depth = false;
	public bool bNonClick = false;

	private Transform _myTrans;

	private UIPelnevanSelector _selector;

	private Vector3 _vOriginScale;
	private Vector3 _vOriginPosition;

    private UISprite _mySprite;

	// Use this for initialization
	void Start ()
	{
		_myTrans = transform;
		_vOriginScale = _myTrans.localScale;
		_vOriginPosition = _myTrans.localPosition;
		// Without a parent selector, _selector stays null, so Update and OnClick do nothing.
		_selector = _myTrans.GetComponentInParent<UIPelnevanSelector>();
        this._mySprite = this.GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if( _selector != null ){
			Vector3 vPosition = (_myTrans.localPosition + _selector.SelectorTransForm.localPosition); 
		
			float f = Mathf.Clamp(Mathf.Abs(vPosition.x) / _selector._fItemInterval, 0f, 1f);
			// f1 is the distance from the selector centre in item intervals, clamped to 0..2. For
			// example, an interval of 100 and x = 150 give 1.5, which truncates to depth 1.
			float f1 = Mathf.Clamp (Mathf.Abs(vPosition.x) / _selector._fItemInterval, 0f, 2f);
		
			_myTrans.localScale = Vector3.one;
			if (depth) {
                // The centred item gets depth 2, one interval away gets 1, and two or more
                // intervals away gets 0.
                _mySprite.depth = 2 - (int)f1;
			}
		
		}
	}

	void OnClick()
	{
		// bNonClick lets an item stay visible without reporting taps.
		if( !bNonClick && _selector != null )
			_selector.OnItemClick( _nIndex );
	}
}
