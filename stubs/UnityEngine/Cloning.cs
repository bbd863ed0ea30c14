// Stand-in for the Unity engine (not available here): what Instantiate copies. Game components get their serialized fields
// (public or [SerializeField]) copied and the rest left at their initial values, as Unity's serializer does; references that point
// into the copied hierarchy are pointed at the copy. Engine and outside-code components copy all their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloning
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
		}

		internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			bool all = src.GetType().Assembly == typeof(Object).Assembly;
			if (src is Behaviour b) ((Behaviour)dst)._enabled = b._enabled;
			for (Type t = src.GetType(); !IsBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsStatic || f.IsLiteral) continue;
					if (!all && !IsSerialized(f)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, all));
				}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return t.IsSerializable;
		}

		static object Copy(object value, Dictionary<Object, Object> map, bool all)
		{
			switch (value)
			{
				// A null field whose type is a serializable class stays null in this stub, while
				// Unity's serializer gives such a field a new, default instance on the copy.
				case null: return null;
				case string _: return value;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case Array a:
					{
						Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, all), i);
						return copy;
					}
				case Delegate _: return value;
			}
			Type t = value.GetType();
			if (t.IsValueType) return value;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(Copy(item, map, all));
				return copy;
			}
			if (all && value is IDictionary dict)
				return Activator.CreateInstance(t, dict);
			if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(Flags))
						if (!f.IsStatic && !f.IsNotSerialized) f.SetValue(copy, Copy(f.GetValue(value), map, all));
				return copy;
			}
			return value;
		}
	}
}
