// Stand-in for the Everyplay gameplay recording SDK (outside code not available here): recording is unsupported, so nothing is ever recorded.
using UnityEngine;

/// <summary>
/// Gameplay video recording. It is not supported here, so StartRecording does not start: nothing is ever recording or
/// paused, stopping, pausing and resuming have nothing to act on, and no video takes metadata.
/// </summary>
public static class Everyplay
{
	public static bool IsRecordingSupported()
	{
		return false;
	}

	public static bool IsRecording()
	{
		return false;
	}

	public static bool IsPaused()
	{
		return false;
	}

	public static void StartRecording()
	{
		Debug.Log("Everyplay: recording is not supported, not started");
	}

	public static void StopRecording() { }

	public static void PauseRecording() { }

	public static void ResumeRecording() { }

	public static void SetMetadata(string key, object value) { }

	public static void ShowSharingModal()
	{
		Debug.Log("Everyplay: no recorded video to share");
	}
}
