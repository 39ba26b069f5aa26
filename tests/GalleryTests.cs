/*
 * Checks the slime gallery: which slimes each tab lists, how saved slime file names are parsed,
 * tab switching and sub-tab sliding, scrolling to categories and album cards, and buying, choosing
 * and deleting slimes. Tests create empty .slm files in the scene's folder before Start and open
 * the gallery by clicking. They then compare visible grid labels, scroll positions, credits and
 * saved state, using Restart to reread what was saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class GalleryTests : SceneTest
{
	/// <summary>
	/// Thirty-two hex digits, which ParseName turns into a 16-byte uuid; replacing one digit gives
	/// other valid uuids, while a 'g' makes the name unparsable.
	/// </summary>
	const string Uuid = "0123456789abcdef0123456789abcdef";

	void AddFile(string name)
	{
		File.WriteAllText(Path.Combine(dir, name + ".slm"), string.Empty);
	}

	/// <summary>
	/// Collects the grid's label texts in hierarchy order, inactive ones included, skipping empty
	/// strings and labels whose parent CanvasGroup is fully transparent, so headers, names and
	/// prices come out together.
	/// </summary>
	static string[] Labels(SlimeGallery.Group group)
	{
		Transform grid = GameUtils.DeepChild(SlimeGallery.Instance.Tabs[group], "SlimeGrid");
		return grid.GetComponentsInChildren<Text>(true)
			.Where(t => t.transform.parent.GetComponent<CanvasGroup>() == null || t.transform.parent.GetComponent<CanvasGroup>().alpha > 0)
			.Select(t => t.text).Where(s => s != string.Empty).ToArray();
	}

	[Fact]
	public void ListsShowSlimesByCategory()
	{
		AddFile("__user_Bob_" + Uuid);
		// The :gift tag files Ann under Gifts from Friends, while the quest file's suffix is a
		// stamp and that slime goes to the quest tab.
		AddFile("__user_Ann_" + Uuid.Replace('0', 'a') + ":gift");
		AddFile("__quest_Lulu_" + Uuid.Replace('1', 'b') + ":20260101");
		Start();
		Run("click SlimeSelectionButton");
		Assert.Equal(new[] { "Classics", "经典史莱姆", "泡泡糖史莱姆", "300", "星空史莱姆", "800", "Sweets", "蜂蜜史莱姆", "500", "薄荷史莱姆", "1,200" },
			Labels(SlimeGallery.Group.Premade));
		Assert.Equal(new[] { "My Slimes", "Bob", "Gifts from Friends", "Ann" }, Labels(SlimeGallery.Group.User));
		Assert.Equal(new[] { "Lu-Lu's Slimes", "Lulu" }, Labels(SlimeGallery.Group.Quest));
		// GetUserSlimeCount gives 2 for these files.
		Assert.Equal(1, SlimeGallery.Instance.GetUserSlimeCount() - 1);
		Assert.True(SlimeGallery.Instance.SlimeUuidExists(Uuid));
		Assert.Equal("__user_Bob_" + Uuid, SlimeGallery.Instance.GetSlimeUIFromUuid(Uuid).name);
		Assert.NotNull(Find("Icon", 1).GetComponent<RawImage>().texture);

		// Yucky stays hidden on a plain relaunch and appears only with ShowYucky=1 in the remote
		// config, while _testslime stays out even then.
		Restart();
		Assert.DoesNotContain("Yucky", Labels(SlimeGallery.Group.Premade));
		Engine.Reset();
		Start("ShowYucky=1\n");
		Assert.Contains("Yucky", Labels(SlimeGallery.Group.Premade));
		Assert.DoesNotContain("_testslime", Labels(SlimeGallery.Group.Premade));
	}

	[Fact]
	public void ParseNameReadsKindNameUuidAndTag()
	{
		byte[] uuid;
		string tag, name, stamp;
		bool cached, inAlbum;
		// Quest names come out cached and in the album, with the text after the colon as the
		// stamp. User names keep their inner underscores and take the suffix as a tag. A name
		// without the prefix fails.
		Assert.True(SlimeUIElement.ParseName("__quest_Lu_" + Uuid + ":123", out uuid, out tag, out cached, out inAlbum, out name, out stamp));
		Assert.Equal(("Lu", "123", true, true, 16), (name, stamp, cached, inAlbum, uuid.Length));
		Assert.True(SlimeUIElement.ParseName("__user_My_Pet_" + Uuid + ":gift", out uuid, out tag, out cached, out inAlbum, out name, out stamp));
		Assert.Equal(("My_Pet", "gift", false, false), (name, tag, cached, inAlbum));
		Assert.False(SlimeUIElement.ParseName("classic", out uuid, out tag, out cached, out inAlbum, out name, out stamp));
		Assert.False(SlimeUIElement.ParseName("__user_X_" + Uuid.Replace('f', 'g'), out uuid, out tag, out cached, out inAlbum, out name, out stamp));
	}

	[Fact]
	public void TabsSwitchAndSubTabsSlide()
	{
		Start();
		Run("click SlimeSelectionButton", "click Toggle-Premade");
		Assert.Equal((int)SlimeGallery.Group.Premade, Find("TabScroller").GetComponent<HorizontalScrollSnap>().CurrentPage);
		Assert.Equal(true, Find("Toggle-Premade").GetComponent<Animator>().parameters["isOn"]);
		Assert.Equal(false, Find("Toggle-User").GetComponent<Animator>().parameters["isOn"]);

		Run("click SlimeStore");
		Assert.Equal(new[] { true, true, false }, GalleryBar.Instance.TouchArea_img.Select(g => g.activeSelf));
		Assert.Equal("收藏", Find("ButtonB").GetComponent<Button>().GetComponentInChildren<Text>(true).text);
		Run("click ButtonB", "wait 0.6");
		// After 0.6 seconds the album sub-tab has slid to -640 and the premade one sits at 0.
		Assert.Equal(-640f, SlimeGallery.Instance.Tabs[SlimeGallery.Group.Album].localPosition.x);
		Assert.Equal(0f, SlimeGallery.Instance.Tabs[SlimeGallery.Group.Premade].localPosition.x);

		GalleryBar.Instance.SetHighlightPos(0.5f);
		Assert.Equal(270f, Find("Highlight").GetComponent<RectTransform>().anchoredPosition.x);

	}

	[Fact]
	public void TappingCurrentTabScrollsToTop()
	{
		Start();
		Run("click SlimeSelectionButton");
		ScrollRect user = SlimeGallery.Instance.Tabs[SlimeGallery.Group.User].GetComponent<ScrollRect>();
		ScrollRect quest = SlimeGallery.Instance.Tabs[SlimeGallery.Group.Quest].GetComponent<ScrollRect>();
		// Both lists start scrolled to 0.2. Tapping Toggle-User brings that list back to the top
		// within 0.3 seconds rather than at once, while the Quest list keeps its 0.2.
		user.normalizedPosition = quest.normalizedPosition = new Vector2(0, 0.2f);
		Run("click Toggle-User");
		Assert.NotEqual(1f, user.normalizedPosition.y);
		Run("wait 0.3", "click Toggle-Quest", "wait 0.3");
		Assert.Equal(1f, user.normalizedPosition.y);
		Assert.Equal(0.2f, quest.normalizedPosition.y);
	}

	[Fact]
	public void CategoryAndAlbumScroll()
	{
		Start();
		Run("click SlimeSelectionButton");
		SlimeGallery.Instance.OnChangeCategory("Sweets");
		Run("wait 0.5");
		// The grid scrolls to 80 + 300 + 300 = 680 to bring Sweets up.
		Assert.Equal(80f + 300 + 300, GameUtils.DeepChild<RectTransform>(SlimeGallery.Instance.Tabs[SlimeGallery.Group.Premade], "SlimeGrid").anchoredPosition.y);

		Assert.Equal(new[] { "Slime Types", "Fluffy", "Glossy", "Crunchy", "Decorations", "Star", "Heart", "Bow", "Slime Colors", "Pink", "Mint", "Sky" },
			Labels(SlimeGallery.Group.Album));
		CreateElement sky = CreateData.Instance.protoColors[3];
		// Scrolling to this card switches to the album at once, and after 1.2 seconds the grid
		// rests at 680; OnFunShow with "play" then leaves the album.
		SlimeGallery.Instance.ScrollToAlbumCard(sky);
		Assert.True(SlimeGallery.IsInAlbum);
		Run("wait 1.2");
		Assert.Equal(680f, GameUtils.DeepChild<RectTransform>(SlimeGallery.Instance.Tabs[SlimeGallery.Group.Album], "SlimeGrid").anchoredPosition.y);
		Slimer.Instance.OnFunShow("play");
		Assert.False(SlimeGallery.IsInAlbum);
	}

	[Fact]
	public void TappingBoughtSlimeChangesItOnce()
	{
		Start();
		Run("click SlimeSelectionButton", "click BackButton", "click SlimeSelectionButton");
		Run("click GallerySlimeItem 1");
		Assert.Equal(2, Slimer.GetEventCount("ChangeSlime"));
		Assert.Equal("经典史莱姆", TextOf("SlimeName"));
		Assert.True(Find("MainUI").activeSelf);
		Assert.Equal("classic", PlayerPrefs.GetString("slime"));
	}

	[Fact]
	public void BuyingSlimesForCreditsOrVideo()
	{
		Start();
		Run("click SlimeSelectionButton", "click GallerySlimeItem 2");
		Assert.True(Find("SlimeAvailablePanel").activeSelf);
		// Bubblegum costs 300, leaving 100 of the 400. Galaxy at 800 is then out of reach, and the
		// slider shows 100 / 800 = 0.125.
		Assert.Equal("300", TextOf("PriceText", 2));
		Run("click BuyButton");
		Assert.Equal(100, Economics.Instance.Credits);
		Assert.False(Find("SlimeAvailablePanel").activeSelf);

		Run("click GallerySlimeItem 3");
		Assert.True(Find("SlimeLockedPanel").activeSelf);
		Assert.Equal(0.125f, Find("CreditSlider").GetComponent<Slider>().value);
		Assert.True(Find("AwardButton").activeSelf);
		Run("click AwardButton");
		Assert.Equal(100, Economics.Instance.Credits);

		Restart();
		Assert.True(SlimeGallery.Instance.SlimeNameToElement("bubblegum").IsPurchased);
		Assert.True(SlimeGallery.Instance.SlimeNameToElement("galaxy").IsPurchased);
		Assert.False(SlimeGallery.Instance.SlimeNameToElement("honey").IsPurchased);
		Assert.Equal("classic", SlimeGallery.Instance.SlimeNameToElement("nothing").name);
		Assert.Equal(2, SlimeGallery.Instance.GetAvailablePremadeSlimeCount());
		// 2800 is the sum of the four premade prices: 300, 800, 500 and 1200.
		Assert.Equal(2800, SlimeGallery.Instance.GetTotalGalleryCost());
		SlimeGallery.Instance.UnlockAllGallerySlimes();
		Assert.Equal(4, SlimeGallery.Instance.GetAvailablePremadeSlimeCount());
	}

	[Fact]
	public void WatchAdsBuysAffordableSlimeFree()
	{
		Start();
		// Watching an ad buys bubblegum while the 400 credits stay untouched.
		Run("click SlimeSelectionButton", "click GallerySlimeItem 2", "click watchAds");
		Assert.Equal(400, Economics.Instance.Credits);
		Assert.True(SlimeGallery.Instance.SlimeNameToElement("bubblegum").IsPurchased);
	}

	[Fact]
	public void DeletingOwnSlimeRemovesFileAndRebuilds()
	{
		AddFile("__user_Bob_" + Uuid);
		File.WriteAllText(SlimeStorage.GetPersistentIconFname("__user_Bob_" + Uuid), string.Empty);
		AddFile("__user_Ann_" + Uuid.Replace('0', 'a') + ":gift");
		Start();
		// Tapping Bob's card removes both his slime file and its icon, and rebuilds the user list
		// without him.
		Run("click SlimeSelectionButton", "click GallerySlimeItem 1");
		Assert.False(File.Exists(SlimeStorage.GetPersistentFname("__user_Bob_" + Uuid)));
		Assert.False(File.Exists(SlimeStorage.GetPersistentIconFname("__user_Bob_" + Uuid)));
		Assert.Equal(new[] { "My Slimes", "Gifts from Friends", "Ann" }, Labels(SlimeGallery.Group.User));
		Assert.False(SlimeGallery.Instance.SlimeUuidExists(Uuid));
	}
}
