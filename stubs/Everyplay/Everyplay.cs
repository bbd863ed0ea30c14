// Stand-in for the Everyplay gameplay recording SDK (outside code not available here): recording is unsupported, so nothing is ever recorded.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gameplay video recording. It is not supported here, so StartRecording does not start; the
/// recording/paused state stays plain and consistent, and metadata is kept for a video that never comes.
/// </summary>
public static class Everyplay
{
	private static bool _recording = false;
	private static bool _paused = false;
	private static readonly Dictionary<string, object> _metadata = new Dictionary<string, object>();

	public static bool IsRecordingSupported()
	{
		return false;
	}

	public static bool IsRecording()
	{
		return _recording;
	}

	public static bool IsPaused()
	{
		return _paused;
	}

	public static void StartRecording()
	{
		if (!IsRecordingSupported())
		{
			Debug.Log("Everyplay: recording is not supported, not started");
			return;
		}
		_recording = true;
		_paused = false;
		_metadata.Clear();
	}

	public static void StopRecording()
	{
		_recording = false;
		_paused = false;
	}

	public static void PauseRecording()
	{
		if (_recording)
			_paused = true;
	}

	public static void ResumeRecording()
	{
		_paused = false;
	}

	public static void SetMetadata(string key, object value)
	{
		_metadata[key] = value;
	}

	public static void ShowSharingModal()
	{
		Debug.Log("Everyplay: no recorded video to share");
	}
}
