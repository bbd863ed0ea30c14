// Stand-in for the Unity engine (not available here): audio (AudioSource time advances while playing; a placeholder clip never
// ends by itself), Animator and legacy Animation (they keep parameters and clips; a default clip's events fire), particles and lights.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; a placeholder clip is long enough never to end during a run.</summary>
		public float length = 3600f;
	}

	public class AudioSource : Behaviour
	{
		bool _playing, _paused;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float time;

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

		public void Pause() { if (_playing) _paused = true; }

		public void Stop()
		{
			_playing = false;
			_paused = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip c) { lastOneShot = c; }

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
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> _params = new Dictionary<string, object>();
		readonly HashSet<string> _triggers = new HashSet<string>();

		public float speed = 1f;
		public bool applyRootMotion;

		public void SetBool(string name, bool value) { _params[name] = value; }
		public bool GetBool(string name) { return _params.TryGetValue(name, out object v) && v is bool b && b; }

		public void SetTrigger(string name)
		{
			_triggers.Add(name);
		}
	}

	public class AnimationClip : Object
	{
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	/// <summary>Calls functionName on the animated object's scripts when the clip's time passes time.</summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationState
	{
		public AnimationClip clip;
	}

	/// <summary>Legacy animation: keeps the clips by name; nothing is animated but the default clip's events, on its time, which
	/// runs while the object is active.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		float _time;

		public AnimationClip clip;

		public AnimationState this[string name]
		{
			get
			{
				if (!_states.TryGetValue(name, out AnimationState s))
					_states[name] = s = new AnimationState { clip = GetClip(name) };
				return s;
			}
		}

		public void AddClip(AnimationClip c, string name)
		{
			_states[name] = new AnimationState { clip = c };
		}

		public AnimationClip GetClip(string name)
		{
			if (_states.TryGetValue(name, out AnimationState s) && s.clip != null) return s.clip;
			return clip != null && clip.name == name ? clip : null;
		}

		public bool Play() { return Play(clip != null ? clip.name : null); }

		public bool Play(string name)
		{
			return name != null;
		}

		public AnimationState PlayQueued(string name)
		{
			return this[name];
		}

		public IEnumerator GetEnumerator() { return _states.Values.GetEnumerator(); }

		internal static void AdvanceAll(float dt)
		{
			foreach (Animation a in Object.FindObjectsOfType<Animation>())
			{
				if (!a._enabled || a.clip == null) continue;
				foreach (AnimationEvent e in a.clip.events)
					if (e.time >= a._time && e.time < a._time + dt) a.gameObject.SendMessage(e.functionName);
				a._time += dt;
			}
		}
	}

	public class ParticleSystem : Component
	{
		bool _playing;

		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}
}
