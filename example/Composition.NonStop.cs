using System.Linq;
using UnityEngine;

/// <summary>
/// NonStop mode: the top menu's NonStop button and popup (NonStopStart), the "NonStop" scene (NonStopMain chains the NonStop
/// charts), the HUD's SHOWTIME letters, the result screen (UINonStopResult) and the "ShowTime" bonus scene it leads to.
/// </summary>
public static partial class Composition
{
	/// <summary>The letters a NonStop run collects for the ShowTime bonus.</summary>
	const string Letters = "SHOWTIME";

	/// <summary>The stage's notes and the letters (types 11..18 of a NonStop chart); a letter's note is "Alphabet_" + letter, as
	/// UIGame.OpenAlphabet reads the 10th character.</summary>
	static void NonStop()
	{
		NonStopMain main = StageScene("NonStop").AddComponent<NonStopMain>();
		main._pAlphabet = Letters.Select(c => Pickup("Alphabet_" + c, Item.TypeItem.Alphabet, 0f, 0)).ToArray();
		main._pfCharacter = StageNotes().Concat(main._pAlphabet).ToArray();
	}

	static void ShowTime()
	{
		StageScene("ShowTime").AddComponent<MainManager>()._pfCharacter = StageNotes();
	}

	/// <summary>The NonStop button (shown from level 5 in the lobby), the popup's backgrounds and its upgrade toggles; the
	/// HUD's letters (lit as they are collected); the result screen's labels and new-record mark.</summary>
	static void NonStopUI(UITopMenu top, NonStopStart popup, UIGame game, UINonStopResult result)
	{
		top._NonStopBtn = Button("NonStopButton", top.gameObject, top.gameObject, "OnClickNonStopPopup").gameObject;
		top._NonStopBtn.SetActive(false);
		popup._ResultBG = Obj("ResultBG", popup.gameObject);
		popup._ResultBG.AddComponent<Animator>();
		popup._ExitBG = Obj("ExitBG", popup.gameObject);
		popup._ExitBG.AddComponent<Animator>();
		// The upgrade choice: one radio group in UpgradeType order, Defense first; a toggle turned on sends its name.
		popup._UpgradeItems = new[] { "Item1", "Item2", "Item3" }.Select(n => Add<UIToggle>(n, popup.gameObject)).ToArray();
		popup._UpgradeItems[0].value = true;
		foreach (UIToggle item in popup._UpgradeItems)
		{
			item.group = 4;
			item.onChange = on => { if (on) popup.OnClickUpgradeType(item.name); };
		}

		GameObject letters = Obj("Alphabet", game.gameObject);
		game._AlphabetObject = Letters.Select(c => Add<UISprite>(c.ToString(), letters)).Select(s => s.gameObject).ToArray();
		foreach (GameObject letter in game._AlphabetObject)
		{
			letter.GetComponent<UISprite>().spriteName = "alphabet_" + letter.name;
			letter.SetActive(false);
		}

		string[] names = { "Score", "Combo", "Perfect", "Excellent", "Great", "Good", "Miss", "Gold", "Bonus" };
		result._Labels = names.Select(n => n == "Score" ? Counter(n, result.gameObject, result.gameObject, "ScoreTweenFinish") : Label(n, result.gameObject)).ToArray();
		result._Exp = Add<UISprite>("ExpBar", result.gameObject);
		result._NewNonRecode = Badge("NewRecord", result.gameObject, "result_newrecord");
	}
}
