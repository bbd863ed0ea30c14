using UnityEngine;

/// <summary>The options popup's widgets (UIOptionPopup) and the country popup (UICountry) it and the story scene open.</summary>
public static partial class Composition
{
	static void OptionPopup(UIOptionPopup popup)
	{
		GameObject go = popup.gameObject;
		GameObject panel = popup.OptionObj = Obj("Option", go);
		panel.AddComponent<Animator>();
		popup._version = Label("Version", panel);
		// The shown button is the language in use; a tap on it switches to the other one.
		popup._KoreanBtn = Button("KoreanBtn", panel, go, "OnChangeEnglish").gameObject;
		Label("Text", popup._KoreanBtn, "한국어");
		popup._EnglishBtn = Button("EnglishBtn", panel, go, "OnChangeKorean").gameObject;
		Label("Text", popup._EnglishBtn, "English");
		popup._FrameHigh = Add<UIToggle>("FrameHigh", panel);
		popup._FrameLow = Add<UIToggle>("FrameLow", panel);
		popup._FrameHigh.group = popup._FrameLow.group = 3;
		popup._FrameHigh.onChange = on => popup.OnFrameChangeHigh();
		popup._FrameLow.onChange = on => popup.OnFrameChangeLow();
		popup._SoundContol = Add<UISlider>("Volume", panel);
		popup._SoundContol.onChange = popup.OnVolumeChange;
		popup._BeatContol = Add<UISlider>("Beat", panel);
		popup._BeatContol.onChange = popup.OnBeatChange;

		popup._Creadit = Obj("Credit", go);
		Add<UISprite>("Image", popup._Creadit).spriteName = "option_credit";
		popup._Creadit.SetActive(false);
		popup._TnkPopup = Obj("FreeCash", go);
		popup._TnkPoint = Label("Point", popup._TnkPopup, "0");
		popup._CountryAddChildObject = CountryPopup();
	}

	/// <summary>The country picker: its 72 entries send OnSelectCountry up to the popup when tapped.</summary>
	static GameObject CountryPopup()
	{
		return Prefab("CountryPopup", go =>
		{
			UICountry country = go.AddComponent<UICountry>();
			country._countryList = Obj("List", go);
			country._closeBtn = Button("CloseButton", go, go, "CloseCountry").gameObject;
			country._country = Prefab("Country", entry =>
			{
				entry.AddComponent<UIPelnevanButton>()._functionName = "OnSelectCountry";
				entry.AddComponent<BoxCollider>();
				Add<UISprite>("Flag", entry);
			});
		});
	}
}
