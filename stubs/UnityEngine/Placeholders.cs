// Stand-in for the Unity engine (not available here): what a scene or prefab file would have wired. When the host's composition
// adds a component, a serialized reference it leaves unset gets a blank placeholder of its type (a child object named after the
// field), null arrays and lists become empty ones and null strings "", as Unity's serializer leaves them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Placeholders
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Fields the code assigns itself at run time and tests against null: left null ("Type.field").</summary>
		public static readonly HashSet<string> LeaveNull = new HashSet<string>
		{
			"UIOptionPopup.countryPopup", "UIFollowText.target", "UIDialogue.firstChar", "UIDialogue.secondChar",
			"UIPelnevanButton._target", "UIPelnevanSendMessage._msgTarget", "AttackColliderControl.gameManager", "EnemyGroupControl.gameManager",
			"PlayerController.petObj"
		};

		public static void Fill(Component c) { Fill(c, 0); }

		static void Fill(Component c, int depth)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine") return;
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.GetCustomAttribute<HideInInspector>() != null) continue;
					if (LeaveNull.Contains(t.Name + "." + f.Name)) continue;
					object value = f.GetValue(c);
					Type ft = f.FieldType;
					if (ft == typeof(string))
					{
						if (value == null) f.SetValue(c, "");
					}
					else if (ft.IsArray)
					{
						if (value == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						if (value == null) f.SetValue(c, Activator.CreateInstance(ft));
					}
					else if (typeof(Object).IsAssignableFrom(ft) && (value == null || (Object)value == null) && depth < 3)
					{
						Object made = Make(ft, f.Name, c.transform, depth);
						if (made != null) f.SetValue(c, made);
					}
				}
			}
		}

		static Object Make(Type type, string name, Transform parent, int depth)
		{
			if (type == typeof(GameObject) || type == typeof(Transform))
			{
				GameObject go = Child(name, parent);
				return type == typeof(GameObject) ? (Object)go : go.transform;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				// Only engine and outside-code parts are made up; the game's own components are wired by the composition.
				if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
				if (type.Assembly != typeof(Object).Assembly) return null;
				GameObject go = Child(name, parent);
				Component made = go.AddComponent(type);
				Fill(made, depth + 1);
				return made;
			}
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D(4, 4) };
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
			if (type == typeof(Mesh)) return new Mesh { name = name };
			return null;
		}

		static GameObject Child(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>Fills every component of the objects under root (children made here are filled too).</summary>
		public static void FillAll(GameObject root)
		{
			List<Component> all = new List<Component>();
			foreach (Transform t in root.transform.AllDescendants()) all.AddRange(t.gameObject._components);
			foreach (Component c in all) if (!(c is Transform)) Fill(c);
		}
	}
}
