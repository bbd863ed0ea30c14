// Stand-in for the Unity Ads helper script (outside code not available here): there is no ad content, so no ad is ever shown.
using UnityEngine;

/// <summary>Shows a video ad when one is ready. None is ever ready here.</summary>
public static class UnityAdsHelper
{
	public static void ShowAd()
	{
		Debug.Log("UnityAds: no ad is ready, nothing shown");
	}
}
