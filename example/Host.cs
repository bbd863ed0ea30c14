using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Does Unity's part and no more: points the engine stand-in at the data and the server, builds the scenes from the
/// composition, runs frames on the simulated clock and turns typed commands into the touch screen and the back key.
/// </summary>
public static class Host
{
	/// <summary>The repository root (where data/ is).</summary>
	public static string Root
	{
		get
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "data", "patch"))) return d.FullName;
			throw new DirectoryNotFoundException("data/patch not found above " + AppContext.BaseDirectory);
		}
	}

	public static string ServerUrl;

	/// <summary>Sets the device's data folder and the server, then loads the first scene.</summary>
	public static void Boot(string deviceFolder, string serverUrl)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		ServerUrl = serverUrl;
		Application.DataFolder = Path.GetFullPath(deviceFolder);
		Application.ResourcesFolder = Path.Combine(Root, "data", "Resources");
		PlayerPrefs.Reload();
		Composition.Register();
		Engine.SceneResolver = Composition.Scene;
		Engine.LoadScene(Composition.FirstScene);
		Engine.Advance(0.1f);
	}

	/// <summary>Runs one typed command; returns false on quit.</summary>
	public static bool Run(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
		switch (parts[0])
		{
			case "wait":
				Engine.Advance(float.Parse(parts[1], CultureInfo.InvariantCulture));
				break;
			case "tap":
				Tap(parts[1], parts.Length > 2 ? parts[2] : null);
				Engine.Advance(Engine.FrameTime);
				break;
			case "drag":
				Drag(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture));
				Engine.Advance(Engine.FrameTime);
				break;
			case "key":
				Input.Queue("key:" + (parts[1] == "escape" ? "Escape" : parts[1]));
				Engine.Advance(Engine.FrameTime);
				break;
			case "screen":
				Console.Write(Screen());
				break;
			case "sounds":
				Console.Write(Sounds());
				break;
			case "meshes":
				Console.Write(Meshes(parts[1]));
				break;
			case "control":
				ControlExample(float.Parse(parts[1], CultureInfo.InvariantCulture));
				break;
			case "quit":
				Engine.Quit();
				Engine.Advance(Engine.FrameTime);   // a quit the game holds for an answer (the quest upload) goes through once it comes
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		if (!Engine.QuitRequested) return true;
		Engine.Frame(Engine.FrameTime);   // whoever asked for the quit, the answers to what it sent (the quest upload) are taken in
		return false;
	}

	/// <summary>`tap Component.Method [arg]`: the message the wired button sends; `tap Name`: a tap on that object ("OnClick").</summary>
	public static void Tap(string target, string arg)
	{
		int dot = target.IndexOf('.');
		if (dot < 0)
		{
			GameObject go = GameObject.Find(target);
			if (go == null) { Console.WriteLine("tap: no active object " + target); return; }
			// NGUI's touch reaches an object only through an enabled collider.
			if (go.collider != null && !go.collider.enabled) { Console.WriteLine("tap: " + target + " has its collider off"); return; }
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			return;
		}
		string type = target.Substring(0, dot), method = target.Substring(dot + 1);
		MonoBehaviour mb = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name == type && m.enabled);
		if (mb == null) { Console.WriteLine("tap: no active " + type); return; }
		object value = null;
		if (arg != null) value = int.TryParse(arg, out int n) ? (object)n : arg;
		mb.SendMessage(method, value);
	}

	/// <summary>`drag Name DX`: a finger pressed on that object, moved DX pixels sideways and lifted (NGUI's OnPress/OnDrag).</summary>
	public static void Drag(string target, float dx)
	{
		GameObject go = GameObject.Find(target);
		if (go == null) { Console.WriteLine("drag: no active object " + target); return; }
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDrag", new Vector2(dx, 0f), SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The renderer's stand-in: every active label's text and sprite's name, by object path.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType<UIWidget>())
		{
			if (!w.enabled) continue;
			string shown = w is UILabel l ? l.text : w is UISprite s ? "[" + s.spriteName + "]"
				: w is UI2DSprite d && d.sprite2D != null ? "[" + d.sprite2D.name + "]" : null;
			if (string.IsNullOrEmpty(shown) || shown == "[]") continue;
			sb.Append(PathOf(w.transform)).Append(": ").Append(shown.Replace("\n", " / ")).Append('\n');
		}
		// A slider's thumb position and a toggle's check mark.
		foreach (UIProgressBar bar in UnityEngine.Object.FindObjectsOfType<UIProgressBar>())
			if (bar is UISlider) sb.Append(PathOf(bar.transform)).Append(": ").Append(bar.value.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
		foreach (UIToggle toggle in UnityEngine.Object.FindObjectsOfType<UIToggle>())
			sb.Append(PathOf(toggle.transform)).Append(": ").Append(toggle.value ? "[x]" : "[ ]").Append('\n');
		return sb.ToString();
	}

	/// <summary>The speakers' stand-in: every playing audio source's clip and each source's last one-shot clip, by object path.</summary>
	public static string Sounds()
	{
		StringBuilder sb = new StringBuilder();
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			if (a.enabled && a.isPlaying && a.clip != null) sb.Append(PathOf(a.transform)).Append(": ").Append(a.clip.name).Append('\n');
			if (a.enabled && a.lastOneShot != null) sb.Append(PathOf(a.transform)).Append(": one shot ").Append(a.lastOneShot.name).Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>`meshes Name`: the named object's skinned renderers with their meshes' counts, their material and where they are drawn.</summary>
	public static string Meshes(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) return "meshes: no active object " + name + "\n";
		StringBuilder sb = new StringBuilder();
		foreach (SkinnedMeshRenderer r in go.GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			Mesh m = r.sharedMesh;
			Texture t = r.sharedMaterial?.mainTexture;
			sb.Append(PathOf(r.transform)).Append(": vertices ").Append(m.vertexCount).Append(", triangles ").Append(m.triangles.Length / 3)
				.Append(", submeshes ").Append(m.subMeshCount).Append(", bones ").Append(r.bones.Length).Append(", bone weights ")
				.Append(m.boneWeights.Length).Append(", bind poses ").Append(m.bindposes.Length).Append(", material ")
				.Append(r.sharedMaterial?.shader?.name).Append(t == null ? "" : " " + t.width + "x" + t.height);
			if (m.bindposes.Length > 0)
			{
				// Where the vertices are drawn: each by its bone's world matrix times that bone's bind pose.
				Vector3[] drawn = m.vertices.Select((v, i) => (r.bones[m.boneWeights[i].boneIndex0].localToWorldMatrix
					* m.bindposes[m.boneWeights[i].boneIndex0]).MultiplyPoint3x4(v)).ToArray();
				sb.Append(", drawn ").Append(drawn.Aggregate(Vector3.Min)).Append(" to ").Append(drawn.Aggregate(Vector3.Max));
			}
			sb.Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>`control SECONDS`: the example for Control (no scene carries it): a body with a Rigidbody and Control, one tap
	/// release, then the body's height every 0.1 s.</summary>
	static void ControlExample(float seconds)
	{
		GameObject body = new GameObject("ControlBody");
		body.AddComponent<Rigidbody>();
		body.AddComponent<Control>();
		Input.Queue("mouseup:0");
		for (int i = 1; i <= Math.Round(seconds * 10); i++)
		{
			Engine.Advance(0.1f);
			Console.WriteLine("ControlBody height " + body.transform.position.y.ToString("0.00") + " at " + (i * 0.1f).ToString("0.0") + " s");
		}
		UnityEngine.Object.Destroy(body);
	}

	public static string PathOf(Transform t)
	{
		List<string> names = new List<string>();
		for (; t != null; t = t.parent) names.Insert(0, t.name);
		return string.Join("/", names);
	}
}
