using UnityEngine;

/// <summary>
/// Carousel base of the character and pet selectors. Items sit in a row along local x,
/// _fItemInterval apart, the current one centred and the others pushed back by their distance.
/// Dragging scrolls the row (Idle is reported while moving); on release it snaps to the nearest
/// item and reports Drop with its index. The listener is the _onAction delegate.
/// </summary>
public class UIPelnevanCorverFlow : MonoBehaviour
{
	public enum eActionType
	{
		Idle,
		Touch,
		Drop,
	}

	public delegate void OnActionDelegate(int nIndex, eActionType eAction);

	public OnActionDelegate _onAction;

	public float _fItemInterval = 1.0f;			// 이웃 아이템 간격 (local x).
	public float _fItemDepth = 0.5f;			// 중앙에서 한 칸 멀어질 때 뒤로 밀리는 양 (local z).
	public float _fDragPixelsPerItem = 200.0f;	// 한 칸 이동에 필요한 드래그 거리 (pixel).
	public float _fSnapSpeed = 6.0f;			// 놓은 뒤 스냅 속도 (칸/초).

	protected float _fPosition = 0.0f;			// 스크롤 위치 (칸 단위, 0 = 첫 아이템 중앙).
	protected int _nCurIndex = 0;
	private bool _bSnapping = false;

	public int CurrentIndex
	{
		get { return _nCurIndex; }
	}

	// The subclasses give the items.
	protected virtual int ItemCount
	{
		get { return 0; }
	}

	protected virtual Transform GetItem(int nIndex)
	{
		return null;
	}

	// Lays the items out centred on nIndex and reports Drop for it.
	public virtual void OnInitialize(int nIndex)
	{
		_nCurIndex = ClampIndex(nIndex);
		_fPosition = _nCurIndex;
		_bSnapping = false;
		Layout();
		Report(_nCurIndex, eActionType.Drop);
	}

	// Touch down: a running snap stops so the drag takes over.
	public void OnPressDown()
	{
		_bSnapping = false;
	}

	// Moves the row by a horizontal drag of fDeltaX pixels (to the right = towards the first item).
	public void OnDrag(float fDeltaX)
	{
		int nCount = ItemCount;
		if (nCount == 0)
			return;

		_bSnapping = false;
		_fPosition = Mathf.Clamp(_fPosition - fDeltaX / _fDragPixelsPerItem, -0.5f, nCount - 0.5f);
		_nCurIndex = ClampIndex(Mathf.RoundToInt(_fPosition));
		Layout();
		Report(_nCurIndex, eActionType.Idle);
	}

	// Release: snaps to the nearest item.
	public void OnRelease()
	{
		if (ItemCount == 0)
			return;
		_nCurIndex = ClampIndex(Mathf.RoundToInt(_fPosition));
		_bSnapping = true;
		Report(_nCurIndex, eActionType.Drop);
	}

	// A tap on an item: reported as Touch.
	public void OnItemTouch(int nIndex)
	{
		Report(nIndex, eActionType.Touch);
	}

	protected void Update()
	{
		if (!_bSnapping)
			return;

		_fPosition = Mathf.MoveTowards(_fPosition, _nCurIndex, _fSnapSpeed * Time.deltaTime);
		if (Mathf.Abs(_fPosition - _nCurIndex) < 0.001f)
		{
			_fPosition = _nCurIndex;
			_bSnapping = false;
		}
		Layout();
	}

	protected void Layout()
	{
		int nCount = ItemCount;
		for (int i = 0; i < nCount; i++)
		{
			Transform tItem = GetItem(i);
			if (tItem == null)
				continue;
			float fOffset = i - _fPosition;
			tItem.localPosition = new Vector3(fOffset * _fItemInterval, tItem.localPosition.y, Mathf.Abs(fOffset) * _fItemDepth);
		}
	}

	protected int ClampIndex(int nIndex)
	{
		int nCount = ItemCount;
		if (nCount == 0)
			return 0;
		return Mathf.Clamp(nIndex, 0, nCount - 1);
	}

	protected void Report(int nIndex, eActionType eAction)
	{
		if (_onAction != null)
			_onAction(nIndex, eAction);
	}
}
