// Stand-in for the Unity engine (not available here): the player loop on a simulated clock — lifecycle messages, coroutines, Invoke,
// fixed steps with physics, deferred Destroy, scene loading from the host's composition, Instantiate of prefabs and scene objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float due, float rate)> _invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object obj, float due)> _destroyQueue = new List<(Object, float)>();
		static List<Component> _built;
		static int _buildDepth;
		static string _pendingScene;
		static AsyncOperation _pendingLoad;
		static float _fixedAccumulator;

		/// <summary>Set while the host builds a prefab asset: objects made then are assets (no lifecycle, not in the scene).</summary>
		public static bool BuildingAsset;

		/// <summary>Builds the objects of a scene by name (the host's composition); null when there is no such scene.</summary>
		public static Func<string, Action> SceneResolver;

		/// <summary>Raised after each scene load with its name.</summary>
		public static event Action<string> SceneLoaded;

		/// <summary>Number of exceptions logged by game code since start.</summary>
		public static int ExceptionCount;

		public static bool QuitRequested { get; internal set; }

		internal static IEnumerable<GameObject> SceneObjects() { return _objects.ToArray(); }

		internal static void Register(GameObject go)
		{
			if (!go._isAsset) _objects.Add(go);
		}

		// ---------------------------------------------------------------- building (scene, prefab clone)

		/// <summary>Collects new components without running Awake/OnEnable until EndBuild (fields are wired in between, as a scene file would).</summary>
		public static void BeginBuild()
		{
			if (_buildDepth++ == 0) _built = new List<Component>();
		}

		public static void EndBuild()
		{
			if (--_buildDepth > 0) return;
			List<Component> built = _built;
			_built = null;
			foreach (Component c in built) Wake(c);
		}

		/// <summary>Builds a prefab asset: its objects are kept out of the scene and get no lifecycle until instantiated.</summary>
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			try
			{
				GameObject asset = build();
				Placeholders.FillAll(asset);
				return asset;
			}
			finally { BuildingAsset = was; }
		}

		internal static void ComponentAdded(Component c)
		{
			if (c._gameObject._isAsset) return;
			if (_buildDepth > 0) { _built.Add(c); return; }
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (c._destroyed || c._awoken || c._gameObject == null || !c._gameObject.activeInHierarchy) return;
			c._awoken = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				c.OnAwakeInternal();
				return;
			}
			_behaviours.Add(mb);
			_pendingStart.Add(mb);
			Messages.Lifecycle(mb, "Awake");
			if (mb._enabled && !mb._destroyed && mb._gameObject.activeInHierarchy) Messages.Lifecycle(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Transform t in go.transform.AllDescendants())
			{
				GameObject g = t._gameObject;
				if (g._isAsset || g.activeInHierarchy != nowActive) continue;
				foreach (Component c in g._components.ToArray())
				{
					if (c._destroyed) continue;
					if (nowActive)
					{
						if (!c._awoken) { if (_buildDepth == 0) Wake(c); }
						else if (c is MonoBehaviour mb && mb._enabled) Messages.Lifecycle(mb, "OnEnable");
					}
					else if (c is MonoBehaviour mb && mb._awoken)
					{
						if (mb._enabled) Messages.Lifecycle(mb, "OnDisable");
						StopCoroutines(mb, x => true);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb._awoken || mb._destroyed || !mb._gameObject.activeInHierarchy) return;
			Messages.Lifecycle(mb, mb._enabled ? "OnEnable" : "OnDisable");
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?._gameObject;
			if (srcGo == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
			BeginBuild();
			GameObject clone;
			try
			{
				clone = CloneNode(srcGo, null, map, pairs);
				clone.name = srcGo.name + "(Clone)";
				foreach ((Component src, Component dst) in pairs) Cloning.CopyFields(src, dst, map);
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			}
			finally
			{
				EndBuild();
			}
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go._activeSelf = src._activeSelf;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null)
			{
				t._parent = parent;
				parent._children.Add(t);
			}
			map[src] = go;
			map[src.transform] = t;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc._gameObject = go;
				go._components.Add(cc);
				map[c] = cc;
				pairs.Add((c, cc));
				if (!go._isAsset) _built?.Add(cc);
			}
			foreach (Transform child in src.transform._children.ToArray())
				if (!child._destroyed) CloneNode(child._gameObject, t, map, pairs);
			return go;
		}

		// ---------------------------------------------------------------- Destroy

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null) return;
			_destroyQueue.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) ActiveChanged(go, false);
				List<Transform> all = new List<Transform>(go.transform.AllDescendants());
				all.Reverse();
				foreach (Transform t in all)
				{
					foreach (Component c in t._gameObject._components.ToArray()) DestroyComponent(c, false);
					t._gameObject._destroyed = true;
					_objects.Remove(t._gameObject);
				}
				if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
				go.transform._parent = null;
			}
			else if (obj is Transform tr)
				DestroyNow(tr._gameObject);
			else if (obj is Component comp)
				DestroyComponent(comp, true);
			else
				obj._destroyed = true;
		}

		static void DestroyComponent(Component c, bool sendDisable)
		{
			if (c._destroyed) return;
			if (c is MonoBehaviour mb && mb._awoken)
			{
				if (sendDisable && mb._enabled && mb._gameObject.activeInHierarchy) Messages.Lifecycle(mb, "OnDisable");
				Messages.Lifecycle(mb, "OnDestroy");
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
			}
			c._destroyed = true;
			if (!(c is Transform)) c._gameObject._components.Remove(c);
		}

		internal static void KeepOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?._gameObject;
			// Whatever object is passed, this stub keeps its whole root hierarchy; Unity's
			// DontDestroyOnLoad only keeps root objects, or components on them, and logs a warning
			// for anything else.
			if (go != null) go.transform.root._gameObject._keepOnLoad = true;
		}

		// ---------------------------------------------------------------- coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null || owner == null) return null;
			if (!owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { _owner = owner, _routine = routine, _methodName = name };
			_coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c._wait = null;
			bool more;
			try { more = c._routine.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || c._done)
			{
				c._done = true;
				_coroutines.Remove(c);
				return;
			}
			object y = c._routine.Current;
			if (y is WaitForSeconds w)
			{
				c._wait = w;
				c._waitUntil = Time.time + w._seconds;
			}
			else if (y is WWW || y is AsyncOperation || y is Coroutine)
				c._wait = y;
			else if (y is IEnumerator nested)
			{
				c._wait = StartCoroutine(c._owner, nested, null);
			}
			else
				c._readyFrame = Time.frameCount + 1;
		}

		static bool Ready(Coroutine c)
		{
			switch (c._wait)
			{
				case null: return Time.frameCount >= c._readyFrame;
				case WaitForSeconds _: return Time.time >= c._waitUntil;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				case Coroutine child: return child._done && !child._stopped;   // a stopped child never resumes its parent
			}
			return true;
		}

		static void ResumeCoroutines()
		{
			WWW.WaitForAll();
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c._done) continue;
				if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy)
				{
					c._done = true;
					c._stopped = true;
					_coroutines.Remove(c);
					continue;
				}
				if (Ready(c)) Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in _coroutines.ToArray())
				if (c._owner == (object)owner && which(c))
				{
					c._done = true;
					c._stopped = true;
					_coroutines.Remove(c);
				}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			_invokes.Add((owner, method, Time.time + time, rate));
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			for (int k = 0; k < _invokes.Count; k++)
			{
				var inv = _invokes[k];
				if (inv.owner._destroyed) { _invokes.RemoveAt(k--); continue; }
				if (Time.time < inv.due) continue;
				if (inv.rate > 0f) _invokes[k] = (inv.owner, inv.method, inv.due + inv.rate, inv.rate);
				else _invokes.RemoveAt(k--);
				Messages.Invoke(inv.owner, inv.method, null, false);
			}
		}

		// ---------------------------------------------------------------- scenes

		internal static AsyncOperation RequestScene(string name)
		{
			_pendingScene = name;
			_pendingLoad = new AsyncOperation();
			return _pendingLoad;
		}

		/// <summary>Destroys what was not kept with DontDestroyOnLoad and builds the named scene from the host's composition.</summary>
		public static void LoadScene(string name)
		{
			Action build = SceneResolver?.Invoke(name);
			if (build == null)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in _objects.ToArray())
				if (!go._destroyed && go.transform._parent == null && !go._keepOnLoad) DestroyNow(go);
			_destroyQueue.RemoveAll(d => d.obj == null);
			Application._loadedLevelName = name;
			BeginBuild();
			try
			{
				build();
				foreach (Component c in _built.ToArray()) if (!(c is Transform)) Placeholders.Fill(c);
			}
			finally { EndBuild(); }
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (!mb._destroyed && mb.isActiveAndEnabled) Messages.Invoke(mb, "OnLevelWasLoaded", 0);
			SceneLoaded?.Invoke(name);
		}

		// ---------------------------------------------------------------- the frame

		/// <summary>Runs frames on the simulated clock for the given seconds of real (unscaled) time.</summary>
		public static void Advance(float seconds)
		{
			while (seconds > 1e-6f && !QuitRequested)
			{
				float dt = Math.Min(FrameTime, seconds);
				Frame(dt);
				seconds -= dt;
			}
		}

		/// <summary>Length of one frame: 1/targetFrameRate, or 1/60 s when none is set.</summary>
		public static float FrameTime { get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f; } }

		public static void Frame(float dt)
		{
			Time.BeginFrame(dt);
			Input.BeginFrame();
			RunStarts();
			_fixedAccumulator += Time.deltaTime;
			while (_fixedAccumulator >= Time.fixedDeltaTime && Time.timeScale > 0f)
			{
				_fixedAccumulator -= Time.fixedDeltaTime;
				Time.BeginFixed();
				foreach (MonoBehaviour mb in Live()) Messages.HandlersOf(mb).FixedUpdate?.Invoke();
				Physics.Step(Time.fixedDeltaTime);
				Time.EndFixed();
			}
			AudioSource.AdvanceAll(dt);
			RunStarts();
			foreach (MonoBehaviour mb in Live()) Messages.HandlersOf(mb).Update?.Invoke();
			RunInvokes();
			ResumeCoroutines();
			Animation.AdvanceAll(Time.deltaTime);
			foreach (MonoBehaviour mb in Live()) Messages.HandlersOf(mb).LateUpdate?.Invoke();
			EndOfFrame();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (!mb._destroyed && mb._started && mb._enabled && mb._gameObject.activeInHierarchy) yield return mb;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in _pendingStart.ToArray())
			{
				if (mb._destroyed) { _pendingStart.Remove(mb); continue; }
				if (!mb.isActiveAndEnabled) continue;
				_pendingStart.Remove(mb);
				mb._started = true;
				Messages.Lifecycle(mb, "Start");
			}
		}

		static void EndOfFrame()
		{
			foreach (var d in _destroyQueue.ToArray())
				if (Time.time >= d.due)
				{
					_destroyQueue.Remove(d);
					DestroyNow(d.obj);
				}
			_behaviours.RemoveAll(b => b._destroyed);
			if (_pendingScene != null)
			{
				string name = _pendingScene;
				AsyncOperation op = _pendingLoad;
				_pendingScene = null;
				_pendingLoad = null;
				LoadScene(name);
				op.isDone = true;
			}
		}

		/// <summary>Sends OnApplicationQuit to every behaviour and stops the loop (Application.Quit or the host's quit).</summary>
		public static void Quit()
		{
			if (QuitRequested) return;
			Application._cancelQuit = false;
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (!mb._destroyed) Messages.Lifecycle(mb, "OnApplicationQuit");
			if (!Application._cancelQuit) QuitRequested = true;
		}
	}
}
