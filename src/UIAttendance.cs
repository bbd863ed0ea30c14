/*
 * Builds a 28-slot attendance grid by cloning the hidden CheckMark template, then reveals the
 * marks for earlier days and pops in the current day's mark.
 */
using UnityEngine;

public class UIAttendance : MonoBehaviour
{
	public GameObject CheckMark;
	
	private GameObject[] AttendItem = new GameObject[28];
	
	void Awake()
	{
		CheckMark.SetActive(false);
		AttendItem[0] = CheckMark;
		for(int nCount = 1; nCount < 28; nCount++)
		{
			Transform Parent = CheckMark.transform.parent;
			GameObject Item = Instantiate(CheckMark) as GameObject;
			Item.name = "Day" + nCount.ToString();
			Item.transform.parent = Parent;
			
			Vector3 vPos = Vector3.zero;
			
			// Seven marks per row: each clone steps 118 right of the previous one, and every
			// seventh index starts a new row at x -351, 110 lower. Index 7, for example, opens row
			// two.
			if(nCount % 7 == 0)
			{
				vPos.y = AttendItem[nCount-1].transform.localPosition.y - 110;
				vPos.x = -351f;
			}
			else
			{
				vPos.y = AttendItem[nCount-1].transform.localPosition.y;
				vPos.x = AttendItem[nCount-1].transform.localPosition.x + 118;
			}
			
			Item.transform.localPosition = vPos;
			Item.transform.localScale = Vector3.one;
			Item.SetActive(false);
			AttendItem[nCount] = Item;
		}
	}
	
	/// <summary>
	/// nDay is 1-based and must be 1 to 28. Days before it appear at once; mark nDay-1 scales from
	/// 3x to 1x over 1.5 s.
	/// </summary>
	public void SetAttend(int nDay)
	{
		if(nDay > 1)
		{
			for(int nCount=0; nCount < nDay-1; nCount++)
			{
				AttendItem[nCount].SetActive(true);
			}
		}
		
		TweenScale scale = AttendItem[nDay-1].AddComponent<TweenScale>();
		scale.from = new Vector3(3, 3, 3);
		scale.to = Vector3.one;
		scale.style = UITweener.Style.Once;
		scale.duration = 1.5f;
		AttendItem[nDay-1].SetActive(true);
		scale.PlayForward();
	}
	
	/// <summary>
	/// Closing also requests the rank reward and opens the package popup.
	/// </summary>
	public void ClosePopup()
	{
		gameObject.SetActive(false);
		
		NetworkManager.Instance.SendRankReward();
		UIManager.Instance.ShowPackagePopup();
	}
	
}
