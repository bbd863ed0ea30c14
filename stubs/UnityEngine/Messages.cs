// Stand-in for the Unity engine (not available here): finds a behaviour's message methods by name, private ones included, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> _cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal sealed class Handlers
		{
			internal Action Update, FixedUpdate, LateUpdate;
		}

		/// <summary>The methods of that name, most derived first (one per declaring type).</summary>
		internal static MethodInfo[] Find(Type type, string name)
		{
			lock (_cache)
			{
				if (_cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Flags))
						if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters) list.Add(m);
				found = list.ToArray();
				_cache[(type, name)] = found;
				return found;
			}
		}

		static MethodInfo Pick(MonoBehaviour target, string name, object value, bool hasValue)
		{
			MethodInfo zero = null;
			foreach (MethodInfo m in Find(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				if (ps.Length == 1 && hasValue && value != null && ps[0].ParameterType.IsValueType && IsConvertible(value, ps[0].ParameterType)) return m;
				if (ps.Length == 0 && zero == null) zero = m;
			}
			return zero;
		}

		static bool IsConvertible(object value, Type to)
		{
			return (value is IConvertible) && (to.IsPrimitive || to.IsEnum);
		}

		static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return null;
			if (value != null && !ps[0].ParameterType.IsInstanceOfType(value))
				value = ps[0].ParameterType.IsEnum ? Enum.ToObject(ps[0].ParameterType, value) : Convert.ChangeType(value, ps[0].ParameterType);
			return new[] { value };
		}

		/// <summary>Calls the message on the behaviour; false when it has no such method. Exceptions are logged, as Unity does.</summary>
		internal static bool Invoke(MonoBehaviour target, string name, object value, bool hasValue = true)
		{
			MethodInfo m = Pick(target, name, value, hasValue);
			if (m == null) return false;
			object result = Call(target, m, Args(m, value));
			if (result is IEnumerator routine && target._gameObject != null && target._gameObject.activeInHierarchy)
				Engine.StartCoroutine(target, routine, name);
			return true;
		}

		internal static IEnumerator CallEnumerator(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = Pick(target, name, value, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
			return Call(target, m, Args(m, value)) as IEnumerator;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static Action Bind(MonoBehaviour target, string name)
		{
			foreach (MethodInfo m in Find(target.GetType(), name))
				if (m.GetParameters().Length == 0)
				{
					Action call = (Action)Delegate.CreateDelegate(typeof(Action), target, m);
					return () =>
					{
						try { call(); }
						catch (Exception e) { Debug.LogException(e); }
					};
				}
			return null;
		}

		internal static Handlers HandlersOf(MonoBehaviour target)
		{
			if (target._handlers == null)
				target._handlers = new Handlers
				{
					Update = Bind(target, "Update"),
					FixedUpdate = Bind(target, "FixedUpdate"),
					LateUpdate = Bind(target, "LateUpdate")
				};
			return target._handlers;
		}

		/// <summary>Calls a lifecycle message (Awake, Start, OnEnable...) if the behaviour has it; IEnumerator ones (Start) run as coroutines.</summary>
		internal static void Lifecycle(MonoBehaviour target, string name)
		{
			foreach (MethodInfo m in Find(target.GetType(), name))
			{
				if (m.GetParameters().Length != 0) continue;
				object result = Call(target, m, null);
				if (result is IEnumerator routine) Engine.StartCoroutine(target, routine, name);
				return;
			}
		}
	}
}
