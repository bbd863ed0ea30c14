/*
 * Builds the parts the figure and pet shelves need. Shelves adds a camera under the UI root. It
 * builds one bottom-widget prefab per shelf and parents their instances under a "Bottoms" object.
 * It sets the level-bar sprites, fills in the pet shop and hides its five popups, then adds the
 * buy box's price and icon. Grades uses Slots to make three marker objects in a named array field,
 * then reads that field back by reflection to add the stars.
 */
using UnityEngine;

/// <summary>The figure and pet shelves: their carousels' bottom widgets, the description screen's level bar, the grade markers, the
/// buy box.</summary>
public static partial class Composition
{
	static void Shelves(GameObject ui, UIFigureShelf figures, UIFigureDescription desc, UIPetShelf pets, UINoticeBox notice)
	{
		// The camera UIFollowText projects the carousel items through, to put their bottom widgets under them.
		Add<Camera>("Camera", ui);

		// The shelf uses this object as the parent for the bottom widgets it makes from
		// figureBottom.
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

		// Only renames sprites that already exist, so desc._expBar and its _barSprites must be set
		// before this runs, or the loop throws.
		foreach (UISprite bar in desc._expBar._barSprites) bar.spriteName = "level_gauge";
		Grades(desc, "_PetGrid");

		pets.figureAddChildObject = Obj("Bottoms", pets.gameObject);
		pets.figureBottom = Prefab("petBottom", go =>
		{
			go.AddComponent<UIFollowText>().bPet = true;
			UIPetInfoSet info = go.AddComponent<UIPetInfoSet>();
			info._PetName = Label("Name", go);
			info._PetSkill = Label("Skill", go);
			info._PetLevel = Label("Level", go);
			info._PetLevelBar = Bar("LevelBar", go);
			foreach (UISprite bar in info._PetLevelBar._barSprites) bar.spriteName = "level_gauge";
			Grades(info, "_PetGrids");
			UISelectedIndex selected = go.AddComponent<UISelectedIndex>();
			// The shelf points the button's message at itself and gives it the pet's ID.
			selected.selectButton = Button("SelectButton", go, null, null).gameObject;
			// The button itself has no target or function, so this extra component carries the
			// handler name.
			selected.selectButton.AddComponent<UIPelnevanSendMessage>()._functionName = "OnBtnSelect";
			info._SelectButtonText = Label("Text", selected.selectButton);
			selected.selectedButton = Obj("SelectedButton", go);
			info._SelectedButtonText = Label("Text", selected.selectedButton);
		});
		GameObject shop = pets.petShop = Obj("PetShop", pets.gameObject);
		pets.CoinSpaceshipName = Label("CoinName", shop);
		pets.CoinSpaceshipInfo = Label("CoinInfo", shop);
		pets.CashSpaceshipName = Label("CashName", shop);
		pets.CashSpaceshipInfo = Label("CashInfo", shop);
		pets.VCashSpaceshipName = Label("VCashName", shop);
		pets.VCashSpaceshipInfo = Label("VCashInfo", shop);
		pets.PetShopDics = Label("Description", shop);
		pets.abName = Add<TweenAlpha>("CoinShip", shop).gameObject;
		pets.saName = Add<TweenAlpha>("CashShip", shop).gameObject;
		pets.ssName = Add<TweenAlpha>("VCashShip", shop).gameObject;
		pets.CashBtn = Obj("CashButton", shop);
		pets.TicketBtn = Obj("TicketButton", shop);
		pets.TicketCount = Label("Count", pets.TicketBtn);
		pets.petChooseBG = Obj("ChooseShip", pets.gameObject);
		pets.ChooseShipSprite = Add<UISprite>("Ship", pets.petChooseBG);
		pets.GachaPopup = Obj("GachaPopup", pets.gameObject);
		pets.GachaPetName = Label("PetName", pets.GachaPopup);
		pets.Ko_PetBook = Add<Animator>("Ko_PetBook", pets.gameObject).gameObject;
		pets.En_PetBook = Add<Animator>("En_PetBook", pets.gameObject).gameObject;
		Add<UISprite>("Page", pets.Ko_PetBook).spriteName = "petbook_ko";
		Add<UISprite>("Page", pets.En_PetBook).spriteName = "petbook_en";
		// The shop, ship choice, gacha popup and both pet books start inactive; their children
		// exist even while hidden, so the fields above point at real objects.
		foreach (GameObject hidden in new[] { shop, pets.petChooseBG, pets.GachaPopup, pets.Ko_PetBook, pets.En_PetBook }) hidden.SetActive(false);

		// The notice box's array must already hold an entry at the BUY_BOX index, or this index
		// throws before any label is added.
		GameObject buy = notice._NoticeBox[(int)NOTICE_TYPE.BUY_BOX];
		notice._SalePriceText = Label("Price", buy);
		notice._SaleTypeIcon = Add<UISprite>("Icon", buy);
	}

	/// <summary>The grade markers (a figure's or pet's grade 1 to 3 shows the marker at grade - 1): marker i holds i + 1 stars.</summary>
	static void Grades(Component c, string field)
	{
		// Fills the field with three new children named field + 0..2. The cast below requires the
		// field to be a GameObject array.
		Slots(c, field, 3);
		GameObject[] grades = (GameObject[])c.GetType().GetField(field).GetValue(c);
		// For example, marker 0 gets Star1, marker 1 gets Star1 and Star2, and marker 2 gets Star1
		// to Star3, six sprites in all.
		for (int i = 0; i < grades.Length; i++)
			for (int j = 0; j <= i; j++) Add<UISprite>("Star" + (j + 1), grades[i]).spriteName = "grade_star";
	}
}
