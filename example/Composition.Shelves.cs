using UnityEngine;

/// <summary>The figure and pet shelves: their carousels' bottom widgets, the description screen's level bar, the buy box.</summary>
public static partial class Composition
{
	static void Shelves(GameObject ui, UIFigureShelf figures, UIFigureDescription desc, UIPetShelf pets, UINoticeBox notice)
	{
		// The camera UIFollowText projects the carousel items through, to put their bottom widgets under them.
		Add<Camera>("Camera", ui);

		figures.figureAddChildObject = Obj("Bottoms", figures.gameObject);
		figures.figureBottom = Prefab("figureBottom", go =>
		{
			go.AddComponent<UIFollowText>().bLobby = true;
			UiFigureInfoSet info = go.AddComponent<UiFigureInfoSet>();
			info._nameLabel = Label("Name", go);
			info._ownedGroup = Obj("Owned", go);
			info._levelLabel = Label("Level", info._ownedGroup);
			// No receiver wired: the tap goes up to the shelf's OnBtnSelect.
			info._selectButton = Button("SelectButton", info._ownedGroup, null, "OnBtnSelect");
			info._lockGroup = Obj("Lock", go);
			info._lockText = Label("LockText", info._lockGroup);
			info._saleGroup = Obj("Sale", go);
			info._priceLabel = Label("Price", info._saleGroup);
			info._priceIcon = Add<UISprite>("Icon", info._saleGroup);
			Button("BuyButton", info._saleGroup, go, "OnBtnBuy");
		});

		foreach (UISprite bar in desc._expBar._barSprites) bar.spriteName = "level_gauge";

		GameObject buy = notice._NoticeBox[(int)NOTICE_TYPE.BUY_BOX];
		notice._SalePriceText = Label("Price", buy);
		notice._SaleTypeIcon = Add<UISprite>("Icon", buy);
	}
}
