using System.Linq;
using UnityEngine;

/// <summary>The lobby tutorial's guide prefabs (UIManager.TutoCheck) and the "Tutorial" scene (UITutoial).</summary>
public static partial class Composition
{
	/// <summary>
	/// Each guide points at one thing on a screen: the root is tagged "PetGuard" (the screens find and destroy it when the step
	/// is done), its "GuideButton" child forwards a tap to the screen TutoCheck sets as _msgTarget, with the handler named here.
	/// </summary>
	static readonly string[,] Guides =
	{
		{ "Guard1", "OnTriggerPigureShelf" },			// lobby: the figure shelf
		{ "Guard2", "ShowFigureDesription" },			// figure shelf: the detail view
		{ "Guard2_EN", "ShowFigureDesription" },
		{ "Guard3", "OnBtnLevelUp" },					// figure detail: level up
		{ "Guard4", "OnBtnBack" },						// figure detail: back
		{ "PetGuard3", "OnTriggerBackHome" },			// top menu: home
		{ "PetGuard", "OnTriggerOpenPet" },				// lobby: the pet house
		{ "PetGuard1", "OnPetShotSelect" },				// pet shelf: the pet shop
		{ "PetGuard2", "OnCoinPetChooseSelect" },		// pet shop: coin draw
		{ "PetGuard2_EN", "OnCoinPetChooseSelect" },
		{ "Guard5", "OnBtnOption" },					// top menu: options
		{ "Guard6", "TutoScene" },						// options: tutorial
		{ "PetGuard4", "OnBtnStartGame" },				// lobby: start (world map)
	};

	static void RegisterGuides()
	{
		for (int i = 0; i < Guides.GetLength(0); i++)
		{
			string name = Guides[i, 0], handler = Guides[i, 1];
			Resources.RegisterPrefab("Prefabs/UI/" + name, () =>
			{
				GameObject go = Obj(name, null, "PetGuard");
				UIPelnevanSendMessage send = Add<UIPelnevanSendMessage>("GuideButton", go);
				send._functionName = handler;
				send.gameObject.AddComponent<BoxCollider>();
				Add<UISprite>("Arrow", send.gameObject).spriteName = name;
				return go;
			});
		}
	}

	/// <summary>Each cut's demos (UITutoial's fields, hidden until shown) and its animation's events, 0.5 s apart from 0.25 s: the
	/// demo shows, then its sounds and effects; the last cut's finish sound.</summary>
	static readonly string[] CutDemos = { "_PunchObj _Fuck1", "_JumpObj _CoinEffect", "_LongObj _NonEffect _ReFuck", "" };
	static readonly string[] CutEvents =
	{
		"ShowPunch PlayPunchSound PlayPunchSound", "ShowJump PlayJumpSound PlayJumpSound", "ShowLong PlayLongSound", "FinishSound"
	};

	/// <summary>"Tutorial": the story tutorial's cuts; each has a next button, the last one the end button.</summary>
	static void Tutorial()
	{
		GameObject root = Obj("UIRoot");
		UITutoial tutorial = Add<UITutoial>("Tutorial", root);
		GameObject go = tutorial.gameObject;
		tutorial._StoryCut = new GameObject[4];
		for (int i = 0; i < tutorial._StoryCut.Length; i++)
		{
			GameObject cut = tutorial._StoryCut[i] = Obj("Cut" + (i + 1), go);
			Add<UISprite>("Image", cut).spriteName = "tutorial_cut_0" + (i + 1);
			bool last = i == tutorial._StoryCut.Length - 1;
			Button(last ? "EndButton" : "NextButton", cut, go, last ? "EndCut" : "NextCut");
			foreach (string demo in CutDemos[i].Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
			{
				UISprite s = Add<UISprite>(demo, cut);
				s.spriteName = "tutorial" + demo.ToLower();
				s.gameObject.SetActive(false);
				typeof(UITutoial).GetField(demo).SetValue(tutorial, s.gameObject);
			}
			AnimationEvent[] events = CutEvents[i].Split(' ').Select((f, k) => new AnimationEvent { time = 0.25f + 0.5f * k, functionName = f }).ToArray();
			cut.AddComponent<Animation>().clip = new AnimationClip { name = cut.name, events = events };
			cut.AddComponent<TutorialCut>().tutorial = tutorial;
		}
		tutorial.SoundClip = new AudioClip[6];
		for (int i = 0; i < tutorial.SoundClip.Length; i++) tutorial.SoundClip[i] = new AudioClip { name = "Tutorial" + i };
		tutorial.EffectSound = go.AddComponent<AudioSource>();
	}
}

/// <summary>A cut's animation events reach the cut's own scripts, as Unity's do: this one passes them on to the tutorial.</summary>
public sealed class TutorialCut : MonoBehaviour
{
	public UITutoial tutorial;

	void ShowPunch() { tutorial.ShowPunch(); }
	void PlayPunchSound() { tutorial.PlayPunchSound(); }
	void ShowJump() { tutorial.ShowJump(); }
	void PlayJumpSound() { tutorial.PlayJumpSound(); }
	void ShowLong() { tutorial.ShowLong(); }
	void PlayLongSound() { tutorial.PlayLongSound(); }
	void FinishSound() { tutorial.FinishSound(); }
}
