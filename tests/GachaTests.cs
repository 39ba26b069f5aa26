/*
 * Checks the envelope (gacha) flow: opening the first envelope during onboarding, claiming its
 * prize and landing in the album, and the schedule of free envelopes. It also covers buying by
 * video and when a first buy is offered, coin-only prizes once the album is full, the
 * every-third-opening rule, the onboarding overlay and opening from a notification. Tests mix
 * scripted clicks with direct GachaManager calls, read counters, prize cards and panel states, and
 * use Restart to confirm what was saved.
 */
using System;
using UnityEngine;
using Xunit;

public class GachaTests : SceneTest
{
	/// <summary>
	/// Gives one of the two prize cards an opening fills; each card holds either an album element
	/// or a coin amount.
	/// </summary>
	static AlbumCard Card(int n) { return Find("PrizeCard" + n).GetComponent<AlbumCard>(); }

	[Fact]
	public void FirstEnvelopeOpensClaimsAndScrollsAlbum()
	{
		Start();
		Assert.Equal("1", TextOf("HomeGachaBadge"));
		Assert.Equal("1", TextOf("GachaCount"));
		Assert.False(Find("GachaCountdown").activeSelf);

		Run("click SlimeSelectionButton", "click OpenGachaButton", "click OpenButton");
		// Either card may hold the proto, so the test picks whichever card has a proto element.
		CreateElement elem = Card(1).Element != null && Card(1).Element.Type == CreateElement.ElemType.proto ? Card(1).Element : Card(2).Element;
		Assert.Equal(CreateElement.ElemType.proto, elem.Type);
		Assert.False(elem.IsLocked);
		// Both cards' coins are paid on top of the starting 400.
		Assert.Equal(400 + Card(1).Coins + Card(2).Coins, Economics.Instance.Credits);
		Assert.Equal(0, GachaManager.Instance.gachaCount);
		Assert.Equal(Slimer.OnboardState.Done, Slimer.Instance.GetOnboardState());
		Assert.False(Find("HomeGachaBadge").activeSelf);

		Run("click ClaimButton");
		Assert.False(Find("GachaOpenPanel").activeSelf);
		Assert.True(Find("GachaInfoPanel").activeSelf);
		Frames(45);
		Assert.True(SlimeGallery.IsInAlbum);
		RectTransform content = GameUtils.DeepChild<RectTransform>(SlimeGallery.Instance.Tabs[SlimeGallery.Group.Album], "SlimeGrid");
		Assert.Equal(80f, content.anchoredPosition.y);
		Assert.Equal(Economics.FormatCredit(Economics.Instance.Credits), TextOf("CreditText"));
		AlbumCard shown = Array.Find(SlimeGallery.Instance.Tabs[SlimeGallery.Group.Album].GetComponentsInChildren<AlbumCard>(), c => c.Element == elem);
		Assert.False(shown.lockedPanel.activeSelf);
		Assert.True(shown.newBadge.activeSelf);

		// A second envelope keeps the Claim button hidden until it is opened.
		Run("click BuyGachaButton", "click OpenGachaButton");
		Assert.False(Find("ClaimButton").activeSelf);
		Run("click OpenButton");
		Assert.True(Find("ClaimButton").activeSelf);

		Restart();
		Assert.False(elem.IsLocked);
		Assert.Equal(2, GachaManager.Instance.openedGachas);
	}

	[Fact]
	public void FreeEnvelopesFollowTheSchedule()
	{
		Start();
		GachaManager gm = GachaManager.Instance;
		gm.GachaOpened(Card(1), Card(2));
		Frames(1);
		// Opening sets the next free envelope about five minutes ahead, and that saved time
		// survives Restart.
		Assert.InRange((gm.nextGachaTime - DateTime.Now).TotalMinutes, 4.9, 5);
		Assert.True(Find("GachaCountdown").activeSelf);
		DateTime scheduled = gm.nextGachaTime;
		Restart();
		gm = GachaManager.Instance;
		Assert.Equal(scheduled, gm.nextGachaTime);

		// Each pass moves the deadline one second into the past and saves it, so the next frame
		// grants one envelope. Clearing the count lets the following frame schedule the next
		// interval, which goes 10, then 30, then stays at 60 minutes.
		foreach (int minutes in new[] { 10, 30, 60, 60 })
		{
			gm.nextGachaTime = DateTime.Now.AddSeconds(-1);
			GameUtils.SetPrefsDate("nextGachaTime", gm.nextGachaTime);
			Frames(1);
			Assert.Equal(1, gm.gachaCount);
			Assert.Equal("1", TextOf("HomeGachaBadge"));
			gm.gachaCount = 0;
			Frames(1);
			Assert.InRange((gm.nextGachaTime - DateTime.Now).TotalMinutes, minutes - 0.1, minutes);
		}
	}

	[Fact]
	public void BuyingByVideoAndFirstBuyConditions()
	{
		PlayerPrefs.SetInt("credits", 1000);
		PlayerPrefs.SetInt("onboardState", (int)Slimer.OnboardState.Done);
		Start();
		GachaManager gm = GachaManager.Instance;
		// The envelope already on hand blocks the offer; with none, 1000 credits and onboarding
		// done, it is available.
		Assert.False(gm.IsFirstGachaBuyAvailable());
		gm.gachaCount = 0;
		Assert.True(gm.IsFirstGachaBuyAvailable());
		Run("click SlimeSelectionButton");
		Assert.True(Find("GachaUnavailablePanel").activeSelf);
		Assert.True(Find("Finger").activeSelf);
		Run("click BuyGachaButton");
		Assert.Equal(1, gm.gachaCount);
		Assert.Equal(1, gm.boughtGachas);
		gm.gachaCount = 0;
		Assert.False(gm.IsFirstGachaBuyAvailable());
		gm.boughtGachas = 0;
		PlayerPrefs.SetInt("onboardState", 0);
		Assert.False(gm.IsFirstGachaBuyAvailable());
		Slimer.Instance.OnBoardComplete();
		// One credit below this balance turns the offer off and restoring the credit turns it on
		// again, while zeroing every cost in CreateData turns it off.
		Economics.Instance.AddCredits(-1);
		Assert.False(gm.IsFirstGachaBuyAvailable());
		Economics.Instance.AddCredits(1);
		Assert.True(gm.IsFirstGachaBuyAvailable());
		CreateData.Instance.ZeroAllCosts();
		Assert.False(gm.IsFirstGachaBuyAvailable());
	}

	[Fact]
	public void EmptyAlbumGivesCoinsAtOnce()
	{
		Start();
		foreach (var list in new[] { CreateData.Instance.protos, CreateData.Instance.decos, CreateData.Instance.protoColors })
			foreach (CreateElement e in list)
				PlayerPrefs.SetInt("AlbumUnlock." + e.name, 1);
		Assert.False(CreateData.Instance.AnythingLeftInAlbum());
		GachaManager.Instance.GachaOpened(Card(1), Card(2));
		Assert.Null(Card(1).Element);
		// With every album element unlocked, both cards carry only coins, 900 to 1100 each, paid
		// at once.
		Assert.InRange(Card(1).Coins, 900, 1100);
		Assert.InRange(Card(2).Coins, 900, 1100);
		Assert.Equal(400 + Card(1).Coins + Card(2).Coins, Economics.Instance.Credits);
	}

	[Fact]
	public void EveryThirdOpeningGivesProtoOrChild()
	{
		Start();
		foreach (CreateElement e in CreateData.Instance.protos)
			PlayerPrefs.SetInt("AlbumUnlock." + e.name, 1);
		// With two envelopes already opened this is the third, and since every proto is unlocked
		// it yields a child.
		PlayerPrefs.SetInt("openedGachas", 2);
		GachaManager.Instance.GachaOpened(Card(1), Card(2));
		Assert.Equal(CreateElement.ElemType.child, Card(1).Element.Type);
		Assert.Equal(3, GachaManager.Instance.lastProtoDecoIndex);
	}

	[Fact]
	public void OnboardingCoversPanelAndPointsAtEnvelope()
	{
		Start("StoreIsActive=1\nShowGetCoinsInGallery=1\n");
		Run("click SlimeSelectionButton");
		Assert.False(Find("GetCoinsBtn").activeSelf);
		// Ready is true only around Show, so the Get Coins button stays visible after Ready goes
		// false.
		IAPManager.Instance.Ready = true;
		GachaInfoPanel.Instance.Show();
		IAPManager.Instance.Ready = false;
		Assert.True(Find("GetCoinsBtn").activeSelf);
		Assert.True(Find("GachaOnboardHide").activeSelf);
		Assert.True(Find("Finger").activeSelf);
		Assert.True(Find("GachaAvailablePanel").activeSelf);
		Assert.False(Find("Energy").activeSelf);
		Run("wait 3.1");
		Assert.False(Find("Finger").activeSelf);
		Assert.Equal(0.6f, Find("GachaOnboardHide").GetComponent<UnityEngine.UI.Image>().color.a, 3);
	}

	[Fact]
	public void NotificationOpensAlbumAndEnvelope()
	{
		Start();
		Find("SlimeLockedPanel").SetActive(true);
		Run("notify", "wait 0.2");
		Assert.False(Find("SlimeLockedPanel").activeSelf);
		Assert.False(Find("MainUI").activeSelf);
		Assert.True(Find("SlimeSelectPanel").activeSelf);
		Assert.True(SlimeGallery.IsInAlbum);
		Assert.True(Find("GachaOpenPanel").activeSelf);
		Assert.False(Find("BusyPanel").activeSelf);
	}
}
