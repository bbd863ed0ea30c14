// Stand-in for the Unity engine (not available here): Resources (text files from the resources folder, prefabs from the host's
// composition, blank placeholders for art and sound), asset bundles (a zip of plain files), WWW over real HTTP, Ping.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";

		internal static TextAsset FromBytes(string name, byte[] data)
		{
			string text = Encoding.UTF8.GetString(data);
			if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
			return new TextAsset { name = name, text = text };
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> _prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
		static readonly string[] TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv" };

		/// <summary>The host's composition registers how to build a prefab asset at a Resources path.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) { _prefabBuilders[path] = build; _loaded.Remove(path); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.Name;
			if (_loaded.TryGetValue(key, out Object cached) && cached != null) return cached;
			Object result = Find(path, type);
			if (result != null) _loaded[key] = result;
			return result;
		}

		static Object Find(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if ((type == typeof(Object) || type == typeof(GameObject)) && _prefabBuilders.TryGetValue(path, out Func<GameObject> build))
				return Engine.BuildAsset(build);
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = TextFile(path);
				if (file != null) return TextAsset.FromBytes(name, File.ReadAllBytes(file));
				if (type == typeof(TextAsset)) return null;
			}
			// Sounds, sprites, textures and materials are blank placeholders made for any path,
			// whether or not such an asset exists; Unity returns null for a missing asset.
			if (type == typeof(AudioClip) || (type == typeof(Object) && path.StartsWith("Sound/"))) return new AudioClip { name = name };
			if (type == typeof(Sprite) || (type == typeof(Object) && path.StartsWith("UISprite/"))) return new Sprite { name = name, texture = new Texture2D(4, 4) { name = name } };
			if (typeof(Texture).IsAssignableFrom(type) || (type == typeof(Object) && path.Contains("Textures/"))) return new Texture2D(4, 4) { name = name };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			// A path with nothing registered still gives an empty GameObject named after the file
			// in this stub, unlike Unity, which returns null when no asset is at the path.
			if (type == typeof(Object) || type == typeof(GameObject))
				return Engine.BuildAsset(() => new GameObject(name));
			return null;
		}

		static string TextFile(string path)
		{
			if (Application.ResourcesFolder == null) return null;
			foreach (string ext in TextExtensions)
			{
				string f = Path.Combine(Application.ResourcesFolder, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		/// <summary>
		/// Unloads nothing and is done at once, unlike Unity, which frees assets nothing
		/// references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	/// <summary>An asset bundle is a zip of plain files; assets are found by file name without extension.</summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, (string file, byte[] data)> _entries = new Dictionary<string, (string, byte[])>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static AssetBundle FromZip(byte[] data)
		{
			AssetBundle bundle = new AssetBundle();
			using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				foreach (ZipArchiveEntry e in zip.Entries)
				{
					if (e.FullName.EndsWith("/")) continue;
					using (Stream s = e.Open())
					using (MemoryStream m = new MemoryStream())
					{
						s.CopyTo(m);
						bundle._entries[Path.GetFileNameWithoutExtension(e.Name)] = (e.Name, m.ToArray());
					}
				}
			return bundle;
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			if (!_entries.TryGetValue(name, out var entry)) return null;
			if (!_assets.TryGetValue(name, out Object asset))
				_assets[name] = asset = MakeAsset(name, entry.file, entry.data);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public Object[] LoadAll()
		{
			List<Object> all = new List<Object>();
			foreach (string name in _entries.Keys) all.Add(Load(name));
			return all.ToArray();
		}

		static Object MakeAsset(string name, string file, byte[] data)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			switch (ext)
			{
				case ".ogg": case ".wav": case ".mp3": return new AudioClip { name = name };
				case ".png": case ".jpg": case ".jpeg": return new Texture2D(4, 4) { name = name };
				default: return TextAsset.FromBytes(name, data);
			}
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	/// <summary>Real HTTP (or file://) in the background; a coroutine yielding it resumes when the answer is in.</summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<(byte[] data, string error)> _task;
		AssetBundle _bundle;

		public string url { get; private set; }

		public WWW(string url) : this(url, (HttpContent)null) { }

		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form._fields)) { }

		static readonly List<WWW> _pending = new List<WWW>();

		WWW(string url, HttpContent post)
		{
			this.url = url;
			_task = Fetch(url, post);
			lock (_pending) _pending.Add(this);
		}

		/// <summary>Waits for every request in flight: the simulated clock does not run ahead of the network.</summary>
		internal static void WaitForAll()
		{
			WWW[] all;
			lock (_pending)
			{
				all = _pending.ToArray();
				_pending.Clear();
			}
			foreach (WWW w in all) w.WaitForAnswer();
		}

		static async Task<(byte[], string)> Fetch(string url, HttpContent post)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					string path = Uri.UnescapeDataString(new Uri(url).AbsolutePath);
					return File.Exists(path) ? (File.ReadAllBytes(path), null) : (null, "Couldn't open file " + path);
				}
				using (HttpResponseMessage r = post == null ? await _http.GetAsync(url) : await _http.PostAsync(url, post))
				{
					byte[] body = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) return (body, (int)r.StatusCode + " " + r.ReasonPhrase);
					return (body, null);
				}
			}
			catch (Exception e)
			{
				return (null, e.InnerException != null ? e.InnerException.Message : e.Message);
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached, so each call downloads again, unlike
		/// Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>The simulated clock does not run ahead of the network: the frame waits for the answer (up to the timeout).</summary>
		internal void WaitForAnswer() { _task.Wait(TimeSpan.FromSeconds(35)); }

		public bool isDone { get { return _task.IsCompleted; } }

		/// <summary>
		/// Only 0 or 1 in this stub; Unity's WWW reports partial progress while a download runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }

		public string error { get { return isDone ? _task.Result.error : null; } }

		public byte[] bytes { get { return isDone && _task.Result.data != null ? _task.Result.data : new byte[0]; } }

		public string text
		{
			get
			{
				string t = Encoding.UTF8.GetString(bytes);
				return t.Length > 0 && t[0] == '\uFEFF' ? t.Substring(1) : t;
			}
		}

		/// <summary>
		/// Always a new blank 4x4 texture; the downloaded image is never decoded, unlike Unity.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(4, 4) { name = FileName }; } }

		/// <summary>The file the url names, without the query (the image's name once loaded into a texture).</summary>
		string FileName { get { return Path.GetFileName(url.Split('?')[0]); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (_bundle == null && isDone && error == null)
				{
					try { _bundle = AssetBundle.FromZip(bytes); }
					catch (InvalidDataException) { _bundle = null; }
				}
				return _bundle;
			}
		}

		/// <summary>
		/// Only renames tex; Unity loads the downloaded image into it.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) { tex.name = FileName; }

		public void Dispose() { }
	}

	/// <summary>Pings the address a setting points at (this machine), never the address the game names.</summary>
	public sealed class Ping
	{
		/// <summary>Where every ping goes: this machine, the stand-in's own default (nothing changes it).</summary>
		public static string Target = "127.0.0.1";
		readonly Task<long> _task;

		public Ping(string address)
		{
			_task = Send();
		}

		static async Task<long> Send()
		{
			try
			{
				using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
				{
					var reply = await p.SendPingAsync(Target, 2000);
					return reply.Status == System.Net.NetworkInformation.IPStatus.Success ? reply.RoundtripTime : -1;
				}
			}
			catch (Exception)
			{
				return -1;
			}
		}

		public bool isDone { get { return _task.IsCompleted; } }

		public int time { get { return isDone ? (int)_task.Result : -1; } }
	}
}
