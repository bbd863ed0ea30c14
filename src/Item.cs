/*
 * Pickup component whose only active behavior is for coins. ItemGet keeps the first GameManager it
 * is given, and for Coin items adds scoreAdd plus a bonus to the global coin total, doubled in the
 * ShowTime scene. UseAbsorb is a coroutine that pulls the item toward a target each frame until it
 * is within 0.1 units, then hides it. HideObj moves the object far off-screen and then either
 * deactivates it for pooling or destroys it.
 */
using UnityEngine;
using System.Collections;

public class Item : MonoBehaviour 
{
	public int			itemID;

	public float		scoreAdd;
	
	public int			increaseLife;
	public int			decreaseLife;
	
	public float		duration;

	private GameManager	 gm;

	public TypeItem		 typeItem;
	[HideInInspector]
	public bool			 useAbsorb;

	public enum TypeItem
	{
		Null			= 0,
		Coin			= 1,
		Big				= 2,
		Boom			= 3,

		HealthPotion	= 4,
		Magnet			= 5,
		ThunderBolt		= 6,
		Score			= 7,
		Alphabet		= 8,
	}
	// Use this for initialization
	void Start () 
	{
			
	}
	
	public void ItemGet(int nPlusPoint, ref GameManager manager)
	{

		if(gm == null)
		{
			gm = manager;
		}

		if(typeItem == TypeItem.Coin)
		{
			HitCoin(nPlusPoint);
		}
	}


    private void HitCoin(int nPlusPoint)
    {
        // Example: scoreAdd 1 and nPlusPoint 2 give 3, which becomes 6 in ShowTime.
        float fAddCoin = scoreAdd + nPlusPoint;

        // 쇼타임 모드일때 더블 획득
        if (Application.loadedLevelName.Equals("ShowTime"))
        {
            fAddCoin *=2;
        }
        
        GameDefine.nGetGameCoin += fAddCoin;
        
        HideObj();
    }
    private void HitObstacle()
    {
    }
    private void initEffect(GameObject prefab)
    {
        
    }
	public IEnumerator UseAbsorb(GameObject targetObj)
	{
        bool isLoop = true;
        useAbsorb = true;

        while (isLoop)
        {
            // Each frame covers a smoothDeltaTime fraction of the remaining gap, so the approach
            // slows near the target and only the 0.1 distance check ends the loop.
            transform.position = Vector3.Lerp(transform.position, targetObj.transform.position, 1f * Time.smoothDeltaTime);

            // 도착하면 불러오는것을 끝낸다
            if (Vector3.Distance(transform.position, targetObj.transform.position) < 0.1f)
            {
                isLoop = false;
                useAbsorb = false;
                HideObj();
            }

            yield return 0;
        }

        StopCoroutine("UseAbsorb");        
		yield return 0;
	}

	public void HideObj()
	{
        // Test용. := 스폰 활성화할 시
        transform.localPosition = new Vector3 ( -100, -100, -100 );
        
        if (GameDefine.bTestPool)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
	}

    public void Reset()
    {
        transform.position = new Vector3(-100, -100, -100);

        transform.parent = null;
        useAbsorb = false;
    }
}
