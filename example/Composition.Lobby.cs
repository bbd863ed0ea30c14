/*
 * Builds the lobby scene's objects: a reaction controller with its light and hide collider, the
 * whale's animated plane, a character selector holding eight idle-animated items, two shelf
 * shakers and the pet selector. When no active object named "UI" is found, it also builds the UI
 * root: a UIManager whose list holds fourteen screens, each filled by builder methods of this
 * class and then hidden except the top menu and waiting room. The popups outside that list (notice
 * box, options, attendance, package) are built afterwards and hidden one by one, and Shelves runs
 * last because it needs the notice box.
 */
using UnityEngine;

/// <summary>The "WaitingRoom" scene: the lobby's 3D objects and, on the first entry, the "UI" root that lives on across scenes.</summary>
public static partial class Composition
{
	/// <summary>
	/// The lobby objects are built on every call, but the root only when GameObject.Find returns
	/// null, so entering again reuses the existing root instead of building a second one.
	/// </summary>
	static void WaitingRoom()
	{
		GameObject reaction = Obj("WaitingRoomReaction");
		WaitingRoomReactionController rc = reaction.AddComponent<WaitingRoomReactionController>();
		rc._figureLight = Add<Light>("FigureLight", reaction);
		rc.HideCollider = Obj("HideCollider", reaction);

		GameObject lobby = Obj("Lobby");
		// The variable named whale is the "plane_2" child of "whale", so both this Animator and
		// the "whale_item" child sit on that inner object.
		GameObject whale = Obj("plane_2", Obj("whale", lobby));
		Obj("whale_item", whale).AddComponent<Animator>();
		whale.AddComponent<Animator>();
		// The selector lives on a child "CharacterSelector" under "UIPelnevanCharacterSelector",
		// and the items are parented to that child.
		UIPelnevanCharacterSelector chars = Add<UIPelnevanCharacterSelector>("CharacterSelector", Obj("UIPelnevanCharacterSelector", lobby));
		for (int i = 0; i < CharacterCount; i++)
		{
			// The "00" format gives "Character_00" to "Character_07"; RegisterStage loops over the
			// same CharacterCount for "Char00".."Char07", so the lobby items and the stage figures
			// match one to one.
			GameObject item = Obj("Character_" + i.ToString("00"), chars.gameObject);
			// The clip is an empty AnimationClip that carries only the name "Idle".
			item.AddComponent<Animation>().clip = new AnimationClip { name = "Idle" };
			chars._itemList.Add(item);
		}

		GameObject sunban = Obj("LobbySunBan");
		Add<ShakeShelf>("sunban_l", sunban);
		Add<ShakeShelf>("sunban_r", sunban);

		Add<UIPelnevanPetSelector>("PetSelector", Obj("UIPelnevanPetSelector"));

		if (GameObject.Find("UI") == null) UIRoot();
	}

	/// <summary>
	/// Sizes both the lobby selector loop and the stage figure registration.
	/// </summary>
	const int CharacterCount = 8;

	static void UIRoot()
	{
		GameObject ui = Obj("UI");
		UIManager manager = ui.AddComponent<UIManager>();
		manager._eStartingUI = UIManager.eUI.UI_WaitingRoom;
		manager._ScreenFade = Obj("ScreenFade", ui);
		manager._ScreenFade.AddComponent<TweenAlpha>();
		manager._ScreenFade.AddComponent<UISprite>().spriteName = "screen_fade";

		UITopMenu top = Add<UITopMenu>("TopMenu", ui);
		GameObject quest = Obj("QuestPopup", top.gameObject);
		top._QuestPopup = quest;
		top._QuestAddChildObject = Obj("Grid", Add<UIScrollView>("ScrollView", quest).gameObject);
		top._QuestAddChildObject.AddComponent<UIGrid>();
		// QuestItemPrefab fills each instance of this row prefab.
		top._QuestItem = Prefab("QuestItem", QuestItemPrefab);
		top._NonStopPopup = Obj("NonStopPopup", top.gameObject);
		NonStopStart nonStop = top._NonStopPopup.AddComponent<NonStopStart>();
		Slots(nonStop, "_MyUpgrade", 3);
		// Both popups are hidden only after their children are built, because the top menu stays
		// active.
		quest.SetActive(false);
		top._NonStopPopup.SetActive(false);

		// Each label starts at "0", and its TweenCount reports back to the top menu through the
		// named finish method.
		top._moneyLabel = Counter("MoneyLabel", top.gameObject, top.gameObject, "MoneyTweenFinish");
		top._cashLabel = Counter("CashLabel", top.gameObject, top.gameObject, "CashTweenFinish");

		UIWaitingRoom room = Add<UIWaitingRoom>("WaitingRoom", ui);
		UIFigureShelf figures = Add<UIFigureShelf>("FigureShelf", ui);
		figures._event = Add<UIPelnevanCorverFlowEvent>("Event", figures.gameObject);
		UIFigureDescription desc = Add<UIFigureDescription>("FigureDescription", ui);
		desc._expBar = Bar("ExpBar", desc.gameObject);
		UIGame game = Add<UIGame>("Game", ui);
		game._counter = Add<UICounter>("Counter", ui);	// awake with the root, so the count ends before a stage's GameManager.Update
		game._gameHit = Add<UIGameHit>("GameHit", game.gameObject);
		// StageHud writes into game._gameHit and game._counter, so both must be assigned before
		// this call.
		StageHud(game);
		StoryPanels(game);
		UIGamePause pause = Add<UIGamePause>("GamePause", ui);
		UIGameResult result = Add<UIGameResult>("GameResult", ui);
		// StageResult must run before ResultScreen, which reads the TweenScale added here and
		// loops over the comboAndPanjung labels filled here; in the other order both would be
		// missing.
		StageResult(result);
		ResultScreen(manager, result, pause);
		UILoading loading = Add<UILoading>("GameLoading", ui);
		UIPetShelf pets = Add<UIPetShelf>("PetShelf", ui);
		pets._event = Add<UIPelnevanCorverFlowEvent>("Event", pets.gameObject);
		UIWorldMap worldMap = Add<UIWorldMap>("WorldMap", ui);
		WorldMapScreen(worldMap);
		UIShop shop = Add<UIShop>("Shop", ui);
		Shop(shop);
		UINonStopResult nonStopResult = Add<UINonStopResult>("NonStopResult", ui);
		UIRoulette roulette = Add<UIRoulette>("Roulette", ui);
		RouletteScreen(roulette);
		UIRank rank = Add<UIRank>("Rank", ui);
		Rank(rank);
		// NonStopUI needs the top menu, the popup component, the game screen and the NonStop
		// result, so it follows all four.
		NonStopUI(top, nonStop, game, nonStopResult);
		manager._uiList = new System.Collections.Generic.List<UIBase>
		{
			top, room, figures, desc, game, pause, result, loading, pets, worldMap, shop, nonStopResult, roulette, rank
		};
		// A scene keeps its screens and popups hidden until they are shown.
		foreach (UIBase screen in manager._uiList)
			if (screen != top && screen != room) screen.gameObject.SetActive(false);
		// The waiting room stays active through the hide loop, so its exit popup is hidden
		// explicitly after being built.
		room._Sido_Box = Label("SidoBox", room.gameObject).gameObject;
		room._Sido_Box.AddComponent<TweenAlpha>();
		room._ExitPopup = Obj("ExitPopup", room.gameObject);
		room._ExitText = Label("ExitText", room._ExitPopup);
		Button("OkButton", room._ExitPopup, room.gameObject, "OnClickExit");
		Button("CancelButton", room._ExitPopup, room.gameObject, "OnClickCancel");
		room._ExitPopup.SetActive(false);

		manager._NoticeBox = NoticeBox(ui);
		manager._OptionPopup = Add<UIOptionPopup>("OptionPopup", ui);
		OptionPopup(manager._OptionPopup);
		top.OptionPopup = manager._OptionPopup.gameObject;
		manager.AttendPopup = Add<UIAttendance>("AttendPopup", ui);
		UISprite stamp = Add<UISprite>("CheckMark", Obj("Stamps", manager.AttendPopup.gameObject));
		stamp.spriteName = "attend_stamp";
		manager.AttendPopup.CheckMark = stamp.gameObject;
		Button("CloseButton", manager.AttendPopup.gameObject, manager.AttendPopup.gameObject, "ClosePopup");
		manager.PackagePopup = Add<UIPackagePopup>("PackagePopup", ui);
		manager.PackagePopup.PopupImage = Add<UI2DSprite>("PopupImage", manager.PackagePopup.gameObject);
		Button("BuyButton", manager.PackagePopup.gameObject, manager.PackagePopup.gameObject, "OnBuy");
		Button("CloseButton", manager.PackagePopup.gameObject, manager.PackagePopup.gameObject, "OnClose");
		// These popups are not in _uiList, so the hide loop skipped them.
		manager._OptionPopup.gameObject.SetActive(false);
		manager.AttendPopup.gameObject.SetActive(false);
		manager.PackagePopup.gameObject.SetActive(false);
		Shelves(ui, figures, desc, pets, manager._NoticeBox.GetComponent<UINoticeBox>());
	}

	/// <summary>One row of the quest list: text, reward, the claim button (when complete) and the taken mark.</summary>
	static void QuestItemPrefab(GameObject go)
	{
		// The claim button below sends "OnBtnReward" to this same row object, where the QuestItem
		// receives it.
		QuestItem item = go.AddComponent<QuestItem>();
		item._contentLabel = Label("Content", go);
		item._rewardLabel = Label("Reward", go);
		item._rewardIcon = Add<UISprite>("RewardIcon", go);
		UIPelnevanButton claim = Button("RewardButton", go, go, "OnBtnReward");
		claim.gameObject.AddComponent<UISprite>().spriteName = "quest_reward";
		item._rewardBtn = claim.gameObject;
		UISprite taken = Add<UISprite>("CompleteMark", go);
		taken.spriteName = "quest_complete";
		item._completeMark = taken.gameObject;
	}

	/// <summary>A label that counts up to a new amount (TweenCount) and tells the screen when it is done.</summary>
	static UILabel Counter(string name, GameObject parent, GameObject receiver, string finished)
	{
		// The TweenCount calls `finished` on `receiver` once its count ends.
		UILabel label = Label(name, parent, "0");
		TweenCount count = label.gameObject.AddComponent<TweenCount>();
		count.eventReceiver = receiver;
		count.callWhenFinished = finished;
		return label;
	}

	static UIPelnevanBar Bar(string name, GameObject parent)
	{
		UIPelnevanBar bar = Add<UIPelnevanBar>(name, parent);
		// The array size and the loop bound are both 8, giving segments "Bar1".."Bar8"; they must
		// change together.
		bar._barSprites = new UISprite[8];
		for (int i = 0; i < 8; i++) bar._barSprites[i] = Add<UISprite>("Bar" + (i + 1), bar.gameObject);
		return bar;
	}

	/// <summary>The popup's eleven boxes, indexed by NOTICE_TYPE, each with its "NoticeText".</summary>
	static GameObject NoticeBox(GameObject ui)
	{
		UINoticeBox notice = Add<UINoticeBox>("NoticeBox", ui);
		GameObject go = notice.gameObject;
		Obj("NoticeBG", go);
		// Length comes from NOTICE_TYPE.MAXCOUNT, and each box is named by its enum value's
		// ToString, so index i and the box name always agree.
		notice._NoticeBox = new GameObject[(int)NOTICE_TYPE.MAXCOUNT];
		for (int i = 0; i < notice._NoticeBox.Length; i++)
		{
			GameObject box = Obj(((NOTICE_TYPE)i).ToString(), go);
			Label("NoticeText", box);
			notice._NoticeBox[i] = box;
			box.SetActive(false);
		}
		// Only the NOCASH_BOX entry gets an ad-time label and a button, and only REWARD_BOX gets a
		// Content holder with an icon and a count.
		Label("ADTime", notice._NoticeBox[(int)NOTICE_TYPE.NOCASH_BOX]);
		Add<UISprite>("Button", notice._NoticeBox[(int)NOTICE_TYPE.NOCASH_BOX]);
		GameObject content = Obj("Content", notice._NoticeBox[(int)NOTICE_TYPE.REWARD_BOX]);
		Add<UISprite>("Icon", content);
		Label("Count", content);
		go.SetActive(false);
		return go;
	}

	/// <summary>The world map's stage popup (UIStartPanel), with its difficulty buttons and ranking rows.</summary>
	static GameObject StagePopup(GameObject ui)
	{
		UIStartPanel panel = Add<UIStartPanel>("StagePopup", ui);
		GameObject go = panel.gameObject;
		string[] names = { "EasyButton", "NomalButton", "HardButton" };
		GameObject buttons = Obj("Level", go);
		// Each button sends "OnSelectorAction" to the panel with its loop index (0 easy, 1 normal,
		// 2 hard) and gets a "Lock" child.
		for (int i = 0; i < 3; i++)
			Obj("Lock", Button(names[i], buttons, go, "OnSelectorAction", i).gameObject);
		// The fields are looked up by name under "Level", so these strings must match the names
		// array above.
		panel.EasyButton = buttons.transform.Find("EasyButton").gameObject;
		panel.NomalButton = buttons.transform.Find("NomalButton").gameObject;
		panel.HardButton = buttons.transform.Find("HardButton").gameObject;
		panel.missionExplain = new UILabel[3];
		panel.ClearStar = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// The mission label and the star at the same index belong to the same mission.
			panel.missionExplain[i] = Label("Mission" + (i + 1), go);
			panel.ClearStar[i] = Obj("Star" + (i + 1), go);
			panel.ClearStar[i].AddComponent<UISprite>();
		}
		panel.ResultBG = Obj("ResultBG", go);
		panel.ResultBG.AddComponent<Animator>();
		panel.ExitButton = Obj("ExitButton", go);
		panel.ExitButton.AddComponent<Animator>();
		panel._myRank = Add<UIRankItem>("MyRank", go);
		panel._RankGrid = Add<UIGrid>("RankGrid", go);
		panel._RankItem = Prefab("RankItem", item => item.AddComponent<UIRankItem>());
		go.SetActive(false);
		return go;
	}
}
