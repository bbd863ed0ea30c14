using UnityEngine;

/// <summary>
/// The stage result's remaining parts (stars with their tweens, mission texts, badges, buttons) and the roulette that
/// follows a cleared stage (the wheel's animator, the stop button, the result popup with its OK).
/// </summary>
public static partial class Composition
{
	static void ResultScreen(UIManager manager, UIGameResult result, UIGamePause pause)
	{
		manager._LevelupEffect = Prefab("LevelupEffect", fx => fx.AddComponent<UISprite>().spriteName = "levelup");
		GameObject go = result.gameObject;
		// The panel's scale-in ends by bringing up the block background, which starts the counts' scale tweens.
		go.GetComponent<TweenScale>().onFinished = result.ShowBlockBG;
		result._levelBounsLabel = Label("LevelBonus", go);
		result._goldLabel = Label("Gold", go);
		result._maxHitLabel = Label("MaxCombo", go);
		Still<TweenScale>(result._maxHitLabel.gameObject);
		foreach (UILabel l in result.comboAndPanjung) Still<TweenScale>(l.gameObject);

		result._gradeObject = Obj("Grade", go);
		result._arrStarGrade = new UISprite[3];
		result.starMission = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			result._arrStarGrade[i] = Add<UISprite>("Star" + (i + 1), result._gradeObject);
			Still<TweenScale>(result._arrStarGrade[i].gameObject);
			Still<TweenRotation>(result._arrStarGrade[i].gameObject);
			Still<TweenAlpha>(result._arrStarGrade[i].gameObject);
			result.starMission[i] = Label("Mission" + (i + 1), result._gradeObject);
		}
		result._AllCombo = Badge("AllCombo", go, "result_allcombo");
		result._AllPerfect = Badge("AllPerfect", go, "result_allperfect");
		result._NewRecode = Badge("NewRecord", go, "result_newrecord");
		result._ReplayBtn = WithSprite(Button("ReplayButton", go, go, "OnShareVideo"), "btn_replay");
		// The fail result's restart asks the pause screen's question (a ticket for a new try); UINoticeBox.GoRestart then
		// hides this screen and restarts through the server.
		result.btnRestart = Add<UISprite>("RestartButton", go).gameObject;
		result.btnRestart.GetComponent<UISprite>().spriteName = "btn_restart";
		ClickCall call = result.btnRestart.AddComponent<ClickCall>();
		call.target = pause;
		call.method = "OnBtnRestart";
		WithSprite(Button("OkButton", go, go, "OnBtnConfrim"), "btn_ok");
		WithSprite(Button("BackButton", go, go, "OnBtnBack"), "btn_back");
	}

	static void RouletteScreen(UIRoulette roulette)
	{
		GameObject go = roulette.gameObject;
		roulette.ItemRoulette = Obj("Wheel", go);
		roulette.ItemRoulette.AddComponent<Animator>();
		roulette.ItemBG = Add<UISprite>("ItemBG", roulette.ItemRoulette).gameObject;
		roulette.StopBtn = WithSprite(Button("StopButton", go, go, "OnClickStop"), "btn_stop");
		roulette.RouletteResult = Obj("Result", go);
		roulette.RewardIcon = Add<UISprite>("RewardIcon", roulette.RouletteResult);
		roulette.RewardText = Label("RewardText", roulette.RouletteResult);
		WithSprite(Button("OkButton", roulette.RouletteResult, go, "OnClickResultOk"), "btn_ok");
	}

	/// <summary>A tween that waits until the code enables it.</summary>
	static void Still<T>(GameObject go) where T : UITweener
	{
		go.AddComponent<T>().enabled = false;
	}

	/// <summary>A button with its sprite, so that `screen` lists it.</summary>
	static GameObject WithSprite(UIPelnevanButton button, string sprite)
	{
		button.gameObject.AddComponent<UISprite>().spriteName = sprite;
		return button.gameObject;
	}

	static GameObject Badge(string name, GameObject parent, string sprite)
	{
		UISprite s = Add<UISprite>(name, parent);
		s.spriteName = sprite;
		return s.gameObject;
	}
}

/// <summary>A button wired through NGUI's On Click list: a tap calls the target's public method directly, even while the
/// target's screen is hidden (where a message would not reach it).</summary>
public sealed class ClickCall : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;

	void OnClick()
	{
		target.GetType().GetMethod(method).Invoke(target, null);
	}
}
