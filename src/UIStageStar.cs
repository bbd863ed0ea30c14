/*
 * Holds an array of star sprites and an index, with no behaviour.
 */
using UnityEngine;

public class UIStageStar : MonoBehaviour
{
	public UISprite[] starSprite;
    public int nIndex;	
}
