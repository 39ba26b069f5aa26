/*
 * Assembles the whole UI tree and the controller object in code, then hooks up the buttons, so
 * Program can drive the game without a scene file. Build first clears the static singletons and
 * the Roots list, then makes the Canvas branch with every panel, a hidden Prefabs branch holding
 * row prototypes, and a Slimer object carrying the managers. It then attaches the panel scripts
 * and, last, adds the click listeners, which need both the buttons and the scripts to exist. Only
 * Canvas, Prefabs and Slimer go through Root, so they are the three trees Program.Find searches.
 * Each helper creates one named GameObject under a parent and adds the component that a script
 * later looks up by that name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;

/// <summary>
/// Builds the game's scene as Unity would load it: the objects that the scripts look up, their
/// public fields, and the buttons wired as the scene's inspector would. Scripts are added in the
/// order they wake.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Top-level objects of the current scene. Build assigns a new list rather than clearing this
	/// one, so an earlier scene's objects drop out of Program's lookups.
	/// </summary>
	public static List<GameObject> Roots = new List<GameObject>();

	public static void Build()
	{
		// A new scene: the old one's singletons are gone.
		Economics.Instance = null;
		// IsInAlbum is static state kept beside the instance, so it is reset with it and a rebuilt
		// scene starts outside the album.
		SlimeGallery.Instance = null;
		SlimeGallery.IsInAlbum = false;
		Roots = new List<GameObject>();

		// The canvas must be a root named exactly "Canvas", because GameUtils.FindInCanvas reaches
		// it through GameObject.Find by that name.
		Transform canvas = Root("Canvas").transform;

		GameObject mainUI = Make("MainUI", canvas);
		Button selectionButton = AddButton("SlimeSelectionButton", mainUI.transform);
		AddText("HomeGachaBadge", mainUI.transform, "0");
		AddText("SlimeName", mainUI.transform, string.Empty);

		GameObject infoPanel = Make("InfoPanel", canvas);
		infoPanel.AddComponent<Animator>();
		Make("InfoPanelBG", infoPanel.transform);
		AddButton("BackButton", infoPanel.transform);
		// The credit and energy counters each get a CreditTextView on their Text, which writes
		// numbers through Economics.FormatCredit.
		AddText("CreditText", Make("CoinsPanel", infoPanel.transform).transform, "0").gameObject.AddComponent<CreditTextView>();
		GameObject energy = Make("Energy", infoPanel.transform);
		AddText("EnergyText", energy.transform, "0").gameObject.AddComponent<CreditTextView>();
		AddText("EnergyTimer", Make("EnergyTimerPanel", energy.transform).transform, string.Empty);
		AddButton("GetCoinsBtn", infoPanel.transform);

		// The gallery
		GameObject selectPanel = Make("SlimeSelectPanel", canvas);
		GameObject tabScroller = Make("TabScroller", selectPanel.transform);
		// The five pages made below become children of this snap scroller, in the order listed.
		tabScroller.AddComponent<HorizontalScrollSnap>();
		GameObject prefabs = Root("Prefabs");
		// Deactivating the Prefabs root keeps every prototype under it out of sight, and out of
		// Program's "click", which only finds objects active in the hierarchy.
		prefabs.SetActive(false);
		// The slime row prototype is built before the tabs so that each grid can be handed a
		// reference to it.
		GameObject slimeRow = BuildSlimeRowPrefab(prefabs.transform);
		// Each of the five pages, GridContainer included, gets a ScrollRect and a SlimeGrid
		// FastScroller whose dynamic items are copies of the slime row.
		foreach (string tab in new[] { "Tab.Main", "Tab.Factory", "Tab.Exhibition", "Tab.Store", "GridContainer" })
		{
			GameObject t = Make(tab, tabScroller.transform);
			t.AddComponent<ScrollRect>();
			Make("SlimeGrid", t.transform).AddComponent<FastScroller>().scrollItemProto = slimeRow;
		}
		// The Find succeeds because the loop above has just made Tab.Main as a direct child of the
		// scroller.
		Transform tabMain = tabScroller.transform.Find("Tab.Main");
		Button slimeFactory = AddButton("SlimeFactory", tabMain);
		Button slimeExhibitionArea = AddButton("SlimeExhibitionArea", tabMain);
		Button slimeStore = AddButton("SlimeStore", tabMain);

		GameObject bar = Make("GalleryBar", selectPanel.transform);
		bar.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 100);
		// The highlight is 180 wide, a quarter of the bar's 720, and four toggles follow it in the
		// bar.
		Make("Highlight", bar.transform).GetComponent<RectTransform>().sizeDelta = new Vector2(180, 100);
		List<Toggle> toggles = new List<Toggle>();
		// Toggle order is User, Quest, Album, Premade; all four share the bar as parent, which
		// Program.Click treats as one toggle group.
		foreach (string group in new[] { "User", "Quest", "Album", "Premade" })
		{
			GameObject toggle = Make("Toggle-" + group, bar.transform);
			toggle.AddComponent<Animator>();
			toggles.Add(toggle.AddComponent<Toggle>());
		}
		// Three touch areas named TouchArea1 to TouchArea3, in the same order as the indexes 0 to
		// 2 passed by the three Tab.Main buttons below.
		GameObject[] touchAreas = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			touchAreas[i] = Make("TouchArea" + (i + 1), bar.transform);
			touchAreas[i].AddComponent<Image>();
		}

		GameObject mainMenu = Make("MainMenu", selectPanel.transform);
		// ButtonA and ButtonB each carry a child Text and are handed to MainMenu further down.
		Button buttonA = AddButton("ButtonA", mainMenu.transform);
		AddText("Text", buttonA.transform, string.Empty);
		Button buttonB = AddButton("ButtonB", mainMenu.transform);
		AddText("Text", buttonB.transform, string.Empty);

		GameObject gachaInfo = Make("GachaInfoPanel", selectPanel.transform);
		AddText("GachaCountdown", gachaInfo.transform, string.Empty);
		AddText("GachaCount", gachaInfo.transform, string.Empty);
		// The buy and open buttons live inside separate unavailable and available panels under the
		// gacha info panel.
		Button buyGacha = AddButton("BuyGachaButton", Make("GachaUnavailablePanel", gachaInfo.transform).transform);
		Button openGacha = AddButton("OpenGachaButton", Make("GachaAvailablePanel", gachaInfo.transform).transform);
		// A translucent black overlay: alpha 0.6 over black.
		Make("GachaOnboardHide", gachaInfo.transform).AddComponent<Image>().color = new Color(0, 0, 0, 0.6f);
		Make("PlusBadge", gachaInfo.transform);
		// Localized stores the key as the Text's initial content and puts a LangaugeLocalize
		// beside it.
		Localized("GetNowText", gachaInfo.transform, "Get Now");
		Make("EnvelopeIcon", gachaInfo.transform).AddComponent<Image>().sprite = new Sprite("envelope");
		Make("gachaButton", gachaInfo.transform).AddComponent<DOTweenAnimation>();

		Make("ListQuestButton", canvas);
		Make("CreateButton", canvas);
		Make("SlimeAwardedPanel", canvas);

		// The locked panel's close button is kept so it can be wired to hide only this panel.
		GameObject locked = Make("SlimeLockedPanel", canvas);
		AddText("PriceText", locked.transform, string.Empty);
		Make("CreditSlider", locked.transform).AddComponent<Slider>();
		GameObject lockedCanister = Make("CanisterHolder", locked.transform);
		// CanisterHolder.Set later fills the first RawImage under its holder, which is this child.
		Make("RawImage", lockedCanister.transform).AddComponent<RawImage>();
		AddButton("AwardButton", locked.transform);
		Localized("Description", locked.transform, "Not enough coins");
		Localized("DescriptionAward", locked.transform, "Watch a video to get it");
		Button lockedClose = AddButton("CloseButton", locked.transform);

		GameObject available = Make("SlimeAvailablePanel", canvas);
		GameObject availableCanister = Make("CanisterHolder", available.transform);
		Make("RawImage", availableCanister.transform).AddComponent<RawImage>();
		AddText("PriceText", available.transform, string.Empty);
		AddButton("BuyButton", available.transform);
		AddButton("watchAds", available.transform);
		Button availableClose = AddButton("CloseButton", available.transform);

		GameObject openPanel = Make("GachaOpenPanel", canvas);
		// The gacha open panel starts hidden along with everything under it.
		openPanel.SetActive(false);
		Button openButton = AddButton("OpenButton", openPanel.transform);
		Localized("Text", openButton.transform, "Open");
		Button claimButton = AddButton("ClaimButton", openPanel.transform);
		Localized("Text", claimButton.transform, "Claim");
		// Of the two buttons, only OpenButton starts shown; ClaimButton is made inactive here.
		claimButton.gameObject.SetActive(false);
		Make("Chest", openPanel.transform).AddComponent<Animator>();
		Make("CardTransform", openPanel.transform).AddComponent<Animator>();
		// Two prize cards, each built with the child objects and fields that AlbumCard needs.
		AddAlbumCard("PrizeCard1", openPanel.transform);
		AddAlbumCard("PrizeCard2", openPanel.transform);

		GameObject purchase = Make("PurchasePanel", canvas);
		AddAlbumCard("Card", purchase.transform);
		Button purchaseClose = AddButton("CloseButton", purchase.transform);

		GameObject giftPanel = Make("GiftPanel", canvas);
		// The gift panel and the GiftGive panel both start hidden; their image arrays are passed
		// to Gift_panel below.
		giftPanel.SetActive(false);
		Image[] goods = GiftImages(giftPanel.transform, "Goods");
		Button getButton = AddButton("GetButton", giftPanel.transform);
		Localized("Text", getButton.transform, "Get");
		Button noButton = AddButton("NoButton", giftPanel.transform);
		Localized("Text", noButton.transform, "No");
		GameObject giftGive = Make("GiftGive", canvas);
		giftGive.SetActive(false);
		Image[] goodsReward = GiftImages(giftGive.transform, "Reward");

		// FingerPanel's Awake finds this Finger child by name and hides it.
		Make("Finger", Make("FingerPanel", canvas).transform);
		// CoinCollector's Awake finds the Coin text by name and also looks up CreditText in the
		// canvas, which already exists at this point.
		GameObject coinCollector = Make("CoinCollector", canvas);
		AddText("Coin", coinCollector.transform, string.Empty);
		Make("BusyPanel", canvas);

		// The game's controller and its managers
		GameObject slimerObject = Root("Slimer");
		Slimer slimer = slimerObject.AddComponent<Slimer>();
		// The three lists assigned next are the ones CreateData's Awake walks to tag each element
		// with its type.
		CreateData createData = slimerObject.AddComponent<CreateData>();
		// Each list starts with a free "None" entry, so this gives None 0, Fluffy 100, Glossy 200
		// and Crunchy 300.
		createData.protos = Elements("Fluffy", 100, "Glossy", 200, "Crunchy", 300);
		createData.decos = Elements("Star", 100, "Heart", 150, "Bow", 200);
		createData.protoColors = Elements("Pink", 50, "Mint", 50, "Sky", 80);
		// Indexes 1 to 3 are the three named colours, since index 0 is the "None" entry added by
		// Elements.
		createData.protoColors[1].color = new Color(1, 0.6f, 0.8f);
		createData.protoColors[2].color = new Color(0.6f, 1, 0.8f);
		createData.protoColors[3].color = new Color(0.5f, 0.8f, 1);
		QuestData questData = slimerObject.AddComponent<QuestData>();
		// Twelve level names, "Level 1" to "Level 12".
		for (int i = 1; i <= 12; i++)
			questData.levels.Add("Level " + i);
		slimerObject.AddComponent<QuestManager>();
		SlimeGallery gallery = slimerObject.AddComponent<SlimeGallery>();
		// Album prefabs also live under the hidden Prefabs root; an album row is 220 tall and each
		// header 80, heights that FastScroller sums when it lays items out.
		gallery.albumRowPrefab = BuildAlbumRowPrefab(prefabs.transform);
		gallery.albumHeaderPrefab = Make("AlbumHeader", prefabs.transform);
		gallery.albumHeaderPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 80);
		AddText("HeaderText", gallery.albumHeaderPrefab.transform, string.Empty);
		gallery.gallerySlimeHeaderPrefab = Make("GallerySlimeHeader", prefabs.transform);
		gallery.gallerySlimeHeaderPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 80);
		AddText("Text", gallery.gallerySlimeHeaderPrefab.transform, string.Empty);
		Make("Icon", gallery.gallerySlimeHeaderPrefab.transform).AddComponent<RawImage>();
		slimerObject.AddComponent<Economics>();
		GachaManager gachaManager = slimerObject.AddComponent<GachaManager>();
		// The AudioSource is added first because AudioManager's Awake fetches it with GetComponent
		// on the same object.
		slimerObject.AddComponent<AudioSource>();
		// The only clip is named BuyDIYElement, and AudioManager.Play matches clips by name.
		slimerObject.AddComponent<AudioManager>().clips = new[] { new AudioClip("BuyDIYElement") };
		Gift_panel gift = slimerObject.AddComponent<Gift_panel>();
		gift._timeType = Gift_panel.TimeType.Type_Second;
		// With Type_Second set above, the cooldown value is 24.
		gift.CollingDownTime = 24;
		// Gift_panel gets direct references to both gift panels, the create data, both image
		// arrays and the selection panel instead of finding them itself.
		gift.gift_panel = giftPanel;
		gift.Gift_Give = giftGive;
		gift.createData = createData;
		gift.goods = goods;
		gift.goodsReward = goodsReward;
		gift.SlimeSelectPanel = selectPanel;

		// The panels
		infoPanel.AddComponent<InfoPanel>();
		GalleryBar galleryBar = bar.AddComponent<GalleryBar>();
		// The bar receives the three touch-area objects in creation order.
		galleryBar.TouchArea_img = touchAreas;
		gachaInfo.AddComponent<GachaInfoPanel>();
		GachaOpenPanel gachaOpen = openPanel.AddComponent<GachaOpenPanel>();
		PurchasePanel purchasePanel = purchase.AddComponent<PurchasePanel>();
		MainMenu menu = mainMenu.AddComponent<MainMenu>();
		menu.buttonA = buttonA;
		menu.buttonB = buttonB;
		// Both holders get a CanisterHolder, each showing a slime in the RawImage made under it.
		lockedCanister.AddComponent<CanisterHolder>();
		availableCanister.AddComponent<CanisterHolder>();
		// Transform.Find only looks at direct children, and FingerPanel was made directly under
		// the canvas.
		canvas.Find("FingerPanel").gameObject.AddComponent<FingerPanel>();
		coinCollector.AddComponent<CoinCollector>();

		// The inspector's wiring
		selectionButton.onClick.AddListener(slimer.OnClickSlimeSelection);
		foreach (Toggle toggle in toggles)
		{
			// Each listener passes its own toggle to the gallery and ignores the bool, so the
			// gallery sees which toggle changed.
			Toggle t = toggle;
			t.onValueChanged.AddListener(delegate (bool on) { gallery.OnChangeSelectionTab(t); });
		}
		// The three area buttons call the bar with indexes 0, 1 and 2.
		slimeFactory.onClick.AddListener(delegate () { galleryBar.TouchArea_iamge(0); });
		slimeExhibitionArea.onClick.AddListener(delegate () { galleryBar.TouchArea_iamge(1); });
		slimeStore.onClick.AddListener(delegate () { galleryBar.TouchArea_iamge(2); });
		buyGacha.onClick.AddListener(gachaManager.BuyGahca);
		openGacha.onClick.AddListener(delegate () { gachaOpen.Show(); });
		// The two close buttons only deactivate their own panel and call no script.
		lockedClose.onClick.AddListener(delegate () { locked.SetActive(false); });
		availableClose.onClick.AddListener(delegate () { available.SetActive(false); });
		// Open and Claim both go to the GachaOpenPanel script attached above.
		openButton.onClick.AddListener(gachaOpen.Open);
		claimButton.onClick.AddListener(gachaOpen.Claim);
		purchaseClose.onClick.AddListener(purchasePanel.Close);
		// The gift panel's Get and No buttons call into Gift_panel.
		getButton.onClick.AddListener(gift.GoodsGet);
		noButton.onClick.AddListener(gift.OnclickNo);
	}

	/// <summary>
	/// Creates a parentless object and records it in Roots; anything not made through here is found
	/// only as a descendant of one of these roots.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		Roots.Add(go);
		return go;
	}

	/// <summary>
	/// Creates a named object and parents it, so its place in the tree comes from the caller.
	/// </summary>
	static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		return go;
	}

	static Text AddText(string name, Transform parent, string text)
	{
		Text t = Make(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// Creates a Text whose content is the key, with a LangaugeLocalize component added beside it.
	/// </summary>
	static void Localized(string name, Transform parent, string key)
	{
		AddText(name, parent, key).gameObject.AddComponent<LangaugeLocalize>();
	}

	static Button AddButton(string name, Transform parent)
	{
		return Make(name, parent).AddComponent<Button>();
	}

	/// <summary>
	/// Creates the icon, label, Locked and New children and hands them to the AlbumCard fields; the
	/// Button is required because AlbumCard.DisableZoom fetches it with GetComponent.
	/// </summary>
	static AlbumCard AddAlbumCard(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<Button>();
		AlbumCard card = go.AddComponent<AlbumCard>();
		card.icon = Make("Icon", go.transform).AddComponent<Image>();
		card.label = AddText("Label", go.transform, string.Empty);
		card.lockedPanel = Make("Locked", go.transform);
		card.newBadge = Make("New", go.transform);
		// Both markers start hidden; AlbumCard.Set shows them from the element's IsLocked and
		// IsNew.
		card.lockedPanel.SetActive(false);
		card.newBadge.SetActive(false);
		return card;
	}

	/// <summary>
	/// Makes three Images named prefix0 to prefix2 under the parent; only the middle one, at index
	/// 1, gets a child Image named Color.
	/// </summary>
	static Image[] GiftImages(Transform parent, string prefix)
	{
		Image[] images = new Image[3];
		for (int i = 0; i < 3; i++)
			images[i] = Make(prefix + i, parent).AddComponent<Image>();
		Make("Color", images[1].transform).AddComponent<Image>();
		return images;
	}

	/// <summary>
	/// Expects alternating name and cost pairs; the casts and the i + 1 read mean an odd count or a
	/// wrong type would throw.
	/// </summary>
	static List<CreateElement> Elements(params object[] namesAndCosts)
	{
		// The "None" entry has cost 0, so CreateElement.IsLocked never reports it as locked.
		List<CreateElement> list = new List<CreateElement> { new CreateElement { name = "None" } };
		for (int i = 0; i < namesAndCosts.Length; i += 2)
		{
			string name = (string)namesAndCosts[i];
			// Each element gets a sprite named after the element.
			list.Add(new CreateElement { name = name, cost = (int)namesAndCosts[i + 1], buttonImage = new Sprite(name) });
		}
		return list;
	}

	/// <summary>
	/// An album row with exactly three cards; CardRow hides cards beyond the number its data holds.
	/// </summary>
	static GameObject BuildAlbumRowPrefab(Transform prefabs)
	{
		GameObject row = Make("AlbumRow", prefabs);
		row.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 220);
		CardRow cardRow = row.AddComponent<CardRow>();
		cardRow.cards = new AlbumCard[3];
		for (int i = 0; i < 3; i++)
			cardRow.cards[i] = AddAlbumCard("AlbumCard" + (i + 1), row.transform);
		return row;
	}

	/// <summary>
	/// Builds a slime item with its panels as CanvasGroups, then a 300-tall row that refers to the
	/// item. The item is a sibling under Prefabs, not a child of the row.
	/// </summary>
	static GameObject BuildSlimeRowPrefab(Transform prefabs)
	{
		GameObject item = Make("GallerySlimeItem", prefabs);
		GallerySlimeItem slimeItem = item.AddComponent<GallerySlimeItem>();
		item.AddComponent<Button>();
		slimeItem.main = item.AddComponent<CanvasGroup>();
		slimeItem.slimeImage = Make("SlimeImage", item.transform).AddComponent<RawImage>();
		slimeItem.label = Make("Label", item.transform).AddComponent<CanvasGroup>();
		slimeItem.text = AddText("Text", slimeItem.label.transform, string.Empty);
		slimeItem.deleteBtn = Make("DeleteButton", item.transform).AddComponent<CanvasGroup>();
		slimeItem.giftIndicator = Make("GiftIndicator", item.transform).AddComponent<CanvasGroup>();
		slimeItem.priceLabel = Make("PriceLabel", item.transform).AddComponent<CanvasGroup>();
		slimeItem.priceText = AddText("PriceText", slimeItem.priceLabel.transform, string.Empty);
		slimeItem.lockedPanel = Make("LockedPanel", item.transform).AddComponent<CanvasGroup>();
		// The locked and available panels are themselves buttons that call back into the item.
		slimeItem.lockedPanel.gameObject.AddComponent<Button>().onClick.AddListener(slimeItem.OnBuyLocked);
		slimeItem.availablePanel = Make("AvailablePanel", item.transform).AddComponent<CanvasGroup>();
		slimeItem.availablePanel.gameObject.AddComponent<Button>().onClick.AddListener(slimeItem.OnBuyAvailable);
		slimeItem.newPanel = Make("NewPanel", item.transform).AddComponent<CanvasGroup>();

		GameObject row = Make("GallerySlimeRow", prefabs);
		// FastScroller stacks items by height, so a header followed by two of these rows sits at y
		// 0, -80 and -380, with content 680 tall.
		row.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 300);
		row.AddComponent<CanvasGroup>();
		row.AddComponent<GallerySlimeRow>().GallerySlimeItem = item;
		return row;
	}
}
