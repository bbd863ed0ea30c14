// Stand-in for NGUI's NGUITools and NGUIMath helpers (outside code not available here).
using UnityEngine;

/// <summary>Helpers for activating objects, layers, cameras and the UI sound volume.</summary>
public static class NGUITools
{
	private const string SoundKey = "Sound";

	/// <summary>Volume of the UI sounds (0..1), kept in PlayerPrefs under "Sound" (1 when never set).</summary>
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat(SoundKey, 1f); }
		set { PlayerPrefs.SetFloat(SoundKey, value); }
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	/// <summary>Puts go and everything under it on layer.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null)
			return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>The camera that draws layer: the main camera if it does, else the first enabled camera that does, else null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0)
			return main;

		Camera[] cameras = Camera.allCameras;
		for (int i = 0; i < cameras.Length; i++)
		{
			Camera cam = cameras[i];
			if (cam != null && cam.enabled && (cam.cullingMask & mask) != 0)
				return cam;
		}
		return null;
	}
}

/// <summary>Math helpers of NGUI.</summary>
public static class NGUIMath
{
	/// <summary>
	/// Puts trans over target on screen: target's world position goes to the viewport through the camera
	/// that draws target's layer, and back to the world through the camera that draws trans's layer.
	/// The local depth (z) of trans is kept at 0.
	/// </summary>
	public static void OverlayPosition(Transform trans, Transform target)
	{
		Camera worldCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
		Camera uiCam = NGUITools.FindCameraForLayer(trans.gameObject.layer);
		Vector3 pos = target.position;
		if (worldCam != null && uiCam != null)
			pos = uiCam.ViewportToWorldPoint(worldCam.WorldToViewportPoint(pos));
		trans.position = pos;
		Vector3 local = trans.localPosition;
		local.z = 0f;
		trans.localPosition = local;
	}
}
