// Stand-in for the Google Analytics V3 Unity plugin (outside code not available here): nothing is sent anywhere, the hits are only logged.
using UnityEngine;

/// <summary>Analytics tracker component. Hits are written to the log and sent nowhere.</summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogScreen(string title)
	{
		Debug.Log("GoogleAnalytics: screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GoogleAnalytics: event " + eventCategory + "/" + eventAction + "/" + eventLabel + " = " + value);
	}

	public void StopSession()
	{
		Debug.Log("GoogleAnalytics: session stopped");
	}
}
