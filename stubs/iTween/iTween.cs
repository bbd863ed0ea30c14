// Stand-in for the iTween animation library (outside code not available here): a component that animates its GameObject in Update and removes itself when done.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One running animation on a GameObject, made by the static ScaleTo / MoveTo / MoveBy / AudioTo calls
/// from a Hashtable of arguments ("time", "delay", "easetype"/"easeType" as EaseType or its name,
/// "looptype"). It runs on game time (Time.deltaTime). A new animation of the same kind on the same
/// object replaces the old one. Without a loop it destroys itself at the end.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutQuad,
		easeInCirc,
		easeOutCirc,
		easeOutExpo,
		bounce,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	private enum Kind
	{
		Scale,
		MoveTo,
		MoveBy,
		Audio,
	}

	private Kind _kind;
	private float _time = 1f;
	private float _delay = 0f;
	private EaseType _easeType = EaseType.easeOutExpo;
	private LoopType _loopType = LoopType.none;

	private bool _started = false;
	private float _elapsed = 0f;
	private bool _reverse = false;

	// ScaleTo
	private Vector3 _scaleFrom;
	private Vector3 _scaleTo;
	// MoveTo: world points, the first one is where the object was when it started.
	private Vector3[] _pathArg;
	private Vector3[] _path;
	// MoveBy: offset along the object's own axes and the part of it already applied.
	private Vector3 _moveAmount;
	private Vector3 _moveApplied;
	// AudioTo
	private AudioSource _audio;
	private bool _hasVolume;
	private bool _hasPitch;
	private float _volumeFrom, _volumeTo, _pitchFrom, _pitchTo;

	#region static API

	/// <summary>Scales to "scale" (Vector3) or to "x"/"y"/"z".</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		args = Lower(args);
		iTween tween = Launch(target, args, Kind.Scale);
		Vector3 scale = target.transform.localScale;
		if (args.Contains("scale"))
			scale = (Vector3)args["scale"];
		tween._scaleTo = AxisArgs(args, scale);
	}

	/// <summary>Moves to "position" (Vector3) or along "path" (Vector3[]), in world space.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		args = Lower(args);
		iTween tween = Launch(target, args, Kind.MoveTo);
		if (args.Contains("path"))
		{
			tween._pathArg = (Vector3[])args["path"];
		}
		else
		{
			Vector3 pos = target.transform.position;
			if (args.Contains("position"))
				pos = (Vector3)args["position"];
			pos = AxisArgs(args, pos);
			tween._pathArg = new Vector3[] { pos };
		}
	}

	/// <summary>Moves by "amount" (Vector3) or by "x"/"y"/"z", along the object's own axes.</summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		args = Lower(args);
		iTween tween = Launch(target, args, Kind.MoveBy);
		Vector3 amount = Vector3.zero;
		if (args.Contains("amount"))
			amount = (Vector3)args["amount"];
		tween._moveAmount = AxisArgs(args, amount);
	}

	/// <summary>Changes "volume" and/or "pitch" of "audiosource" (else the target's AudioSource).</summary>
	public static void AudioTo(GameObject target, Hashtable args)
	{
		args = Lower(args);
		iTween tween = Launch(target, args, Kind.Audio);
		if (args.Contains("audiosource"))
			tween._audio = (AudioSource)args["audiosource"];
		else
			tween._audio = target.GetComponent<AudioSource>();
		if (args.Contains("volume"))
		{
			tween._hasVolume = true;
			tween._volumeTo = ToFloat(args["volume"]);
		}
		if (args.Contains("pitch"))
		{
			tween._hasPitch = true;
			tween._pitchTo = ToFloat(args["pitch"]);
		}
	}

	/// <summary>Moves current toward target by a share of the distance set by speed and this frame's time.</summary>
	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		float share = Mathf.Clamp01(speed * Time.deltaTime);
		return currentValue + (targetValue - currentValue) * share;
	}

	#endregion

	/// <summary>The arguments with their names in lower case, so "easeType" and "easetype" are the same.</summary>
	private static Hashtable Lower(Hashtable args)
	{
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry entry in args)
			lower[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		return lower;
	}

	private static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old != null && old._kind == kind)
				Destroy(old);
		}

		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		if (args.Contains("time"))
			tween._time = ToFloat(args["time"]);
		if (args.Contains("delay"))
			tween._delay = ToFloat(args["delay"]);
		tween._easeType = ToEnum(args["easetype"], tween._easeType);
		tween._loopType = ToEnum(args["looptype"], tween._loopType);
		return tween;
	}

	private static Vector3 AxisArgs(Hashtable args, Vector3 v)
	{
		if (args.Contains("x"))
			v.x = ToFloat(args["x"]);
		if (args.Contains("y"))
			v.y = ToFloat(args["y"]);
		if (args.Contains("z"))
			v.z = ToFloat(args["z"]);
		return v;
	}

	private static float ToFloat(object value)
	{
		return Convert.ToSingle(value);
	}

	/// <summary>An enum argument given as the value or its name; otherwise the current one.</summary>
	private static T ToEnum<T>(object value, T current) where T : struct
	{
		T parsed;
		if (value is T)
			return (T)value;
		return value is string && Enum.TryParse<T>((string)value, true, out parsed) ? parsed : current;
	}

	protected void Update()
	{
		float delta = Time.deltaTime;
		if (!_started)
		{
			_delay -= delta;
			if (_delay > 0f)
				return;
			delta = -_delay;
			BeginValues();
			_started = true;
		}

		_elapsed += delta;
		bool done = false;
		if (_elapsed >= _time)
		{
			if (_loopType == LoopType.none)
			{
				_elapsed = _time;
				done = true;
			}
			else
			{
				_elapsed = _time > 0f ? _elapsed % _time : 0f;
				if (_loopType == LoopType.loop)
					RestartLoop();
				else
					_reverse = !_reverse;
			}
		}

		float t = _time > 0f ? _elapsed / _time : 1f;
		if (_reverse)
			t = 1f - t;
		Apply(Ease(_easeType, t));

		if (done)
			Destroy(this);
	}

	/// <summary>Takes the starting values when the animation starts (after its delay).</summary>
	private void BeginValues()
	{
		Transform trans = transform;
		switch (_kind)
		{
			case Kind.Scale:
				_scaleFrom = trans.localScale;
				break;
			case Kind.MoveTo:
				_path = new Vector3[_pathArg.Length + 1];
				_path[0] = trans.position;
				Array.Copy(_pathArg, 0, _path, 1, _pathArg.Length);
				break;
			case Kind.MoveBy:
				_moveApplied = Vector3.zero;
				break;
			case Kind.Audio:
				if (_audio != null)
				{
					_volumeFrom = _audio.volume;
					_pitchFrom = _audio.pitch;
				}
				break;
		}
	}

	/// <summary>A plain loop jumps back to the start values and plays again.</summary>
	private void RestartLoop()
	{
		if (_kind == Kind.MoveBy)
		{
			// The offset is applied in steps, so jumping back means taking the whole offset off again.
			transform.position -= transform.rotation * _moveApplied;
			_moveApplied = Vector3.zero;
		}
	}

	private void Apply(float v)
	{
		Transform trans = transform;
		switch (_kind)
		{
			case Kind.Scale:
				trans.localScale = LerpUnclamped(_scaleFrom, _scaleTo, v);
				break;
			case Kind.MoveTo:
				trans.position = PathPoint(v);
				break;
			case Kind.MoveBy:
				Vector3 now = _moveAmount * v;
				trans.position += trans.rotation * (now - _moveApplied);
				_moveApplied = now;
				break;
			case Kind.Audio:
				if (_audio != null)
				{
					if (_hasVolume)
						_audio.volume = _volumeFrom + (_volumeTo - _volumeFrom) * v;
					if (_hasPitch)
						_audio.pitch = _pitchFrom + (_pitchTo - _pitchFrom) * v;
				}
				break;
		}
	}

	private static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
	{
		return a + (b - a) * t;
	}

	/// <summary>The point at share v of the path's length (straight lines between the points).</summary>
	private Vector3 PathPoint(float v)
	{
		if (_path.Length == 1)
			return _path[0];
		float total = 0f;
		for (int i = 1; i < _path.Length; i++)
			total += (_path[i] - _path[i - 1]).magnitude;
		if (total <= 0f)
			return _path[_path.Length - 1];
		float along = v * total;
		for (int i = 1; i < _path.Length; i++)
		{
			float length = (_path[i] - _path[i - 1]).magnitude;
			if (along <= length || i == _path.Length - 1)
				return length > 0f ? LerpUnclamped(_path[i - 1], _path[i], along / length) : _path[i];
			along -= length;
		}
		return _path[_path.Length - 1];
	}

	/// <summary>Eased share of the way done at time share t (0..1).</summary>
	private static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutQuad:
				return t * (2f - t);
			case EaseType.easeInCirc:
				return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc:
				return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.bounce:
				return Bounce(t);
		}
		return t;
	}

	/// <summary>Reaches the end at 1/7 of the time, then drops back and reaches it again at 3/7, 5/7 and 1, each drop smaller.</summary>
	private static float Bounce(float t)
	{
		if (t < 1f / 7f)
			return Mathf.Sin(3.5f * Mathf.PI * t);
		return 1f - Mathf.Abs(Mathf.Cos(3.5f * Mathf.PI * t)) * (1f - t) * (1f - t);
	}
}
