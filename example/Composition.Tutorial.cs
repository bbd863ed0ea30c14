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
		}
		tutorial.SoundClip = new AudioClip[6];
		for (int i = 0; i < tutorial.SoundClip.Length; i++) tutorial.SoundClip[i] = new AudioClip { name = "Tutorial" + i };
		tutorial.EffectSound = go.AddComponent<AudioSource>();
	}
}
