using UnityEngine;

/// <summary>The stages' opening and ending story panels with their dialogue boxes (UIDialogue), and stage 5's talk (DialogueNum).</summary>
public static partial class Composition
{
	/// <summary>A story panel shows the story image (a tap goes on); in a stage that talks, its dialogue box runs the lines.</summary>
	static void StoryPanels(UIGame game)
	{
		game.OpenStory = StoryPanel("OpenStory", game, "GameStart");
		game.EndingStory = StoryPanel("EndingStory", game, "EndStory");
		game.EndingStory.AddComponent<TweenScale>();
	}

	static GameObject StoryPanel(string name, UIGame game, string onTap)
	{
		GameObject go = Obj(name, game.gameObject);
		go.AddComponent<UI2DSprite>();
		go.AddComponent<BoxCollider>();
		UIPelnevanButton tap = go.AddComponent<UIPelnevanButton>();
		tap._target = game.gameObject;
		tap._functionName = onTap;
		UIDialogue dialogue = Add<UIDialogue>("Dialogue", go);
		UISprite box = Add<UISprite>("Box", dialogue.gameObject);
		box.spriteName = "dialogue_box";
		dialogue.dialogueSpriteTrans = box.transform;
		dialogue.dialogueLabel = Label("Text", dialogue.gameObject);
		dialogue.nextBtn = Button("DialogueNext", dialogue.gameObject, dialogue.gameObject, "IndexPlus").gameObject;
		go.SetActive(false);
		return go;
	}

	/// <summary>Stage 5 talks before and after play: the two characters' cards (named as the dialogue table's character_ID) and its lines.</summary>
	static void StageDialogue(int n)
	{
		if (n != 5) return;
		DialogueNum talk = Add<DialogueNum>("Dialogue");
		string[] cards = { "Beat", "Boss" };
		talk.charObject = new GameObject[cards.Length];
		for (int i = 0; i < cards.Length; i++)
		{
			talk.charObject[i] = Obj(cards[i], talk.gameObject);
			Add<UISprite>("Card", talk.charObject[i]).spriteName = "card_" + cards[i].ToLowerInvariant();
		}
		talk.DialogueNumber = new[] { 1, 2, 3 };
		talk.SecondDialogueNumber = new[] { 4, 5 };
	}
}
