using UnityEngine;
using GooglePlayGames;

/// <summary>
/// The game's Google Play Games wrapper, on the "GPGSManager" object UIStory makes from
/// "Prefabs/GPGS" and keeps across scenes. It signs in at start; achievements are only sent or
/// shown for a signed-in player.
/// </summary>
public class GPGSManager : MonoBehaviour
{
	#region PRIVATE_VARIABLES
	private static GPGSManager _instance;
	#endregion

	#region PROPERTY
	/* "GPGSManager" 오브젝트가 없으면 null */
	public static GPGSManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = GameObject.Find("GPGSManager");
				if (go != null)
					_instance = go.GetComponent<GPGSManager>();
			}
			return _instance;
		}
	}
	#endregion

	#region MONOBEHAVIOUR_METHODS
	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		PlayGamesPlatform.Authenticate(OnAuthenticate);
	}
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Reports every trophy the player has unlocked (pref "Ach_ID", loaded into dicTrophyData).
	/// </summary>
	public void SendAchievement()
	{
		if (!PlayGamesPlatform.IsAuthenticated)
		{
			Debug.Log("GPGS : not signed in, no achievement sent");
			return;
		}

		foreach (TrophyData trophy in GameDefine.dicTrophyData.Values)
		{
			AchievementState state = trophy.bComplete ? AchievementState.UNLOCK : AchievementState.LOCK;
			if (state == AchievementState.UNLOCK)
			{
				string strID = trophy.strID;
				PlayGamesPlatform.ReportProgress(strID, 100.0, (bool bSuccess) =>
				{
					Debug.Log("GPGS : achievement " + strID + (bSuccess ? " sent" : " refused"));
				});
			}
		}
	}

	public void ShowAchievement()
	{
		if (!PlayGamesPlatform.IsAuthenticated)
		{
			Debug.Log("GPGS : not signed in, achievements not shown");
			return;
		}

		PlayGamesPlatform.ShowAchievementsUI();
	}
	#endregion

	#region PRIVATE_METHODS
	private void OnAuthenticate(bool bSuccess)
	{
		Debug.Log(bSuccess ? "GPGS : signed in" : "GPGS : sign-in failed");
	}
	#endregion
}
