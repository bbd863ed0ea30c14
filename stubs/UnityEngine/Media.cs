// Stand-in for the Unity engine (not available here): audio (AudioSource time advances while playing; a placeholder clip never
// ends by itself), Animator and legacy Animation (they keep parameters and report the clip asked for), particles and lights.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; a placeholder clip is long enough never to end during a run.</summary>
		public float length = 3600f;
		public int samples { get { return (int)(length * frequency); } }
		public int frequency = 44100;
		public int channels = 2;
	}

	public class AudioSource : Behaviour
	{
		bool _playing, _paused;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float time;
		public float panLevel, minDistance = 1f, maxDistance = 500f;
		public int priority = 128;

		/// <summary>The last clip given to PlayOneShot (nothing is heard; the host can report it).</summary>
		public AudioClip lastOneShot;

		public bool isPlaying { get { return _playing && !_paused; } }

		internal override void OnAwakeInternal()
		{
			if (playOnAwake && clip != null) Play();
		}

		public void Play()
		{
			if (_paused && _playing) { _paused = false; return; }
			time = 0f;
			_playing = true;
			_paused = false;
		}

		public void Play(ulong delay) { Play(); }

		public void Pause() { if (_playing) _paused = true; }

		public void UnPause() { _paused = false; }

		public void Stop()
		{
			_playing = false;
			_paused = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip c) { lastOneShot = c; }

		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }

		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }

		internal static void AdvanceAll(float dt)
		{
			foreach (AudioSource s in Object.FindObjectsOfType<AudioSource>())
			{
				if (!s.isPlaying || !s._enabled) continue;
				s.time += dt * s.pitch;
				if (s.clip == null || s.time < s.clip.length) continue;
				if (s.loop) s.time %= s.clip.length;
				else s.Stop();
			}
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> _params = new Dictionary<string, object>();
		readonly HashSet<string> _triggers = new HashSet<string>();

		public float speed = 1f;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;

		/// <summary>The last state or trigger asked for.</summary>
		public string lastRequested;

		public void SetBool(string name, bool value) { _params[name] = value; }
		public bool GetBool(string name) { return _params.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { _params[name] = value; }
		public int GetInteger(string name) { return _params.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { _params[name] = value; }
		public float GetFloat(string name) { return _params.TryGetValue(name, out object v) && v is float f ? f : 0f; }

		public void SetTrigger(string name)
		{
			_triggers.Add(name);
			lastRequested = name;
		}

		public void ResetTrigger(string name) { _triggers.Remove(name); }

		/// <summary>Whether the trigger was set and not yet consumed or reset.</summary>
		public bool IsTriggerSet(string name) { return _triggers.Contains(name); }

		public void Play(string stateName) { lastRequested = stateName; }
		public void Play(string stateName, int layer) { lastRequested = stateName; }
		public void CrossFade(string stateName, float t) { lastRequested = stateName; }
		public void Rebind() { _params.Clear(); _triggers.Clear(); }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum QueueMode { CompleteOthers, PlayNow }

	public enum PlayMode { StopSameLayer, StopAll }

	public class AnimationState
	{
		public string name;
		public float speed = 1f, time, weight = 1f, length = 1f, normalizedTime;
		public WrapMode wrapMode;
		public bool enabled;
		public AnimationClip clip;
	}

	/// <summary>Legacy animation: keeps the clips by name, reports the one playing and the queue; nothing is animated.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		readonly Queue<string> _queued = new Queue<string>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		/// <summary>Name of the clip now playing, or null.</summary>
		public string playing;

		public bool isPlaying { get { return playing != null; } }

		public bool IsPlaying(string name) { return playing == name; }

		public AnimationState this[string name]
		{
			get
			{
				if (!_states.TryGetValue(name, out AnimationState s))
					_states[name] = s = new AnimationState { name = name, clip = GetClip(name) };
				return s;
			}
		}

		public void AddClip(AnimationClip c, string name)
		{
			_states[name] = new AnimationState { name = name, clip = c, length = c.length };
		}

		public AnimationClip GetClip(string name)
		{
			if (_states.TryGetValue(name, out AnimationState s) && s.clip != null) return s.clip;
			return clip != null && clip.name == name ? clip : null;
		}

		public int GetClipCount() { return _states.Count; }

		public bool Play() { return Play(clip != null ? clip.name : null); }

		public bool Play(string name)
		{
			_queued.Clear();
			playing = name;
			return name != null;
		}

		public bool Play(PlayMode mode) { return Play(); }

		public bool Play(string name, PlayMode mode) { return Play(name); }

		public AnimationState PlayQueued(string name)
		{
			_queued.Enqueue(name);
			return this[name];
		}

		public AnimationState PlayQueued(string name, QueueMode mode) { return PlayQueued(name); }

		/// <summary>The clips queued after the one playing.</summary>
		public string[] Queued { get { return _queued.ToArray(); } }

		public void CrossFade(string name) { Play(name); }

		public void CrossFade(string name, float fadeLength) { Play(name); }

		public void Stop() { playing = null; _queued.Clear(); }

		public void Stop(string name) { if (playing == name) playing = null; }

		public void Sample() { }

		public IEnumerator GetEnumerator() { return _states.Values.GetEnumerator(); }
	}

	public class ParticleSystem : Component
	{
		bool _playing;

		public bool isPlaying { get { return _playing; } }
		public bool isStopped { get { return !_playing; } }
		public float startDelay, startLifetime = 1f, startSpeed = 1f, startSize = 1f, duration = 1f, playbackSpeed = 1f;
		public Color startColor = Color.white;
		public bool loop = true;
		public bool enableEmission = true;

		public void Play() { _playing = true; }
		public void Play(bool withChildren) { Play(); }
		public void Stop() { _playing = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Pause() { _playing = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
		public LightType type = LightType.Directional;
	}
}
