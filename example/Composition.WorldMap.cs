using UnityEngine;

/// <summary>The world map screen (UIWorldMap): its scrolling panel with the stage buttons, their stars, the figures; the stage
/// popup beside it under the "UI" root, so that hiding the map does not stop the popup's own closing.</summary>
public static partial class Composition
{
	static void WorldMapScreen(UIWorldMap map)
	{
		GameObject go = map.gameObject;
		go.AddComponent<UIPanel>();
		// [0] is the player's figure, made by Initialize; [1..3] the three bosses.
		map._3DChar = new GameObject[4];
		for (int i = 1; i < 4; i++)
		{
			map._3DChar[i] = Obj("Boss" + i, go);
			map._3DChar[i].AddComponent<Animator>();
		}
		// "WorldMap/Stage1".."Stage23": the buttons lie on the map's panel, which Initialize scrolls to the current one.
		for (int i = 1; i <= GameDefine.StageMexCount; i++)
		{
			GameObject stage = Obj("Stage" + i, go);
			stage.AddComponent<BoxCollider>();
			UIStageStar stars = Add<UIStageStar>("Stars", stage);
			stars.nIndex = i - 1;
			stars.starSprite = new UISprite[3];
			UIStageItem item = stage.AddComponent<UIStageItem>();
			item._Stage_Star = new GameObject[3];
			for (int s = 0; s < 3; s++)
			{
				stars.starSprite[s] = Add<UISprite>("Star" + (s + 1), stars.gameObject);
				item._Stage_Star[s] = stars.starSprite[s].gameObject;
			}
		}
		map._StagePopup = StagePopup(go.transform.parent.gameObject);
	}
}
