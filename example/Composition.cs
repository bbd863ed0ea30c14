using System;
using UnityEngine;

/// <summary>
/// The scenes' and prefabs' composition: the objects, components, names and tags the code looks up, as short as those
/// lookups allow. Whatever a scene would have wired and is not set here gets a blank placeholder from the engine stand-in.
/// </summary>
public static partial class Composition
{
	public const string FirstScene = "Story";

	/// <summary>The builder of a scene by name, or null when the game has no such scene.</summary>
	public static Action Scene(string name)
	{
		switch (name)
		{
			case "Story": return Story;
			case "Intro": return Intro;
			case "WaitingRoom": return WaitingRoom;
			case "Tutorial": return Tutorial;
			case "NonStop": return NonStop;
			case "ShowTime": return ShowTime;
			case string stage when StageNumber(stage) > 0: return () => Stage(StageNumber(stage));
		}
		return null;
	}

	// ------------------------------------------------------------------ helpers

	static GameObject Obj(string name, GameObject parent = null, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		if (tag != null) go.tag = tag;
		return go;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel l = Add<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	static GameObject Prefab(string name, Action<GameObject> build)
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = new GameObject(name);
			build(go);
			return go;
		});
	}

	static UIPelnevanButton Button(string name, GameObject parent, GameObject target, string function, int index = 0)
	{
		UIPelnevanButton b = Add<UIPelnevanButton>(name, parent);
		b._target = target;
		b._functionName = function;
		b._nBtnIndex = index;
		b.gameObject.AddComponent<BoxCollider>();
		return b;
	}

	/// <summary>Sizes an array field the code indexes: n children named after the field, with the element's component.</summary>
	static void Slots(Component c, string field, int n)
	{
		System.Reflection.FieldInfo f = c.GetType().GetField(field);
		System.Type element = f.FieldType.GetElementType();
		System.Array slots = System.Array.CreateInstance(element, n);
		for (int i = 0; i < n; i++)
		{
			GameObject go = Obj(field + i, c.gameObject);
			slots.SetValue(element == typeof(GameObject) ? (object)go : go.AddComponent(element), i);
		}
		f.SetValue(c, slots);
	}

	/// <summary>Prefabs loaded by path from Resources.</summary>
	public static void Register()
	{
		RegisterGuides();
		Resources.RegisterPrefab("Prefabs/GPGS", () =>
		{
			GameObject go = new GameObject("GPGS");
			go.AddComponent<GPGSManager>();
			return go;
		});
		for (int i = 0; i < 40; i++)
		{
			string id = i.ToString("00");
			// Lobby and shelf figures: legacy animation with the clips the screens play.
			Resources.RegisterPrefab("Prefabs/Characters/Character_" + id, () =>
			{
				GameObject go = new GameObject("Character_" + id);
				Animation anim = go.AddComponent<Animation>();
				anim.clip = new AnimationClip { name = "Idle0" };
				foreach (string clip in new[] { "TouchIdle0", "Select_Ani", "Run_legacy" }) anim.AddClip(new AnimationClip { name = clip }, clip);
				// Now and then an idle variation ("Idle" trigger).
				go.AddComponent<Animator>();
				go.AddComponent<PlayAnimationRandom>();
				SkinnedParts(go);
				return go;
			});
			Resources.RegisterPrefab("Prefabs/Pet/Pet_" + id, () =>
			{
				GameObject go = new GameObject("Pet_" + id);
				go.AddComponent<Animator>();
				go.AddComponent<SmoothFollow>();
				return go;
			});
		}
		RegisterStage();
	}

	// ------------------------------------------------------------------ the first scene: story cuts and the country popup

	static void Story()
	{
		GameObject root = Obj("UIRoot");
		UIStory story = Add<UIStory>("Story", root);
		story._StoryCut = new GameObject[3];
		for (int i = 0; i < story._StoryCut.Length; i++)
		{
			story._StoryCut[i] = Obj("Cut" + (i + 1), story.gameObject);
			Add<UISprite>("Image", story._StoryCut[i]).spriteName = "story_cut_0" + (i + 1);
		}
		story._CountryAddChildObject = CountryPopup();
	}

	// ------------------------------------------------------------------ "Intro": loading, tables, login

	static void Intro()
	{
		GameObject ui = Obj("IntroUI");
		GameObject intro = Obj("Intro");
		intro.AddComponent<DBLoader>().AndroidUrl = Host.ServerUrl + "/";
		intro.AddComponent<PlayerData>();
		Intro it = intro.AddComponent<Intro>();
		it._LoadingLabel = Label("LoadingLabel", ui);
		it._LoadingBar = Add<UISlider>("LoadingBar", ui);
		it._LoadingValue = Label("LoadingValue", ui, "0%");
		it._ErrorPopup = Obj("ErrorPopup", ui);
		it._ErrorLabel = Label("ErrorText", it._ErrorPopup);
		Button("OkButton", it._ErrorPopup, intro, "OnClickErrorOK");

		GameObject net = Obj("NetworkManager");
		NetworkManager nm = net.AddComponent<NetworkManager>();
		nm.ServerURL = Host.ServerUrl;
		nm.googleAnalytics = net.AddComponent<GoogleAnalyticsV3>();
		nm._NetLoading = Obj("NetLoading", net);
	}
}
