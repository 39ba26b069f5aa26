/*
 * Checks the gift panel, the purchase panel and localized labels. Gift tests set the Gift_panel
 * cooldown through Start's callback, then check which locked album items the gift offers and that
 * taking the gift unlocks them across a relaunch. They also check that empty slots hide and that
 * the saved deadline survives Restart. The rest check the purchase panel's close callback, text
 * lookup with a fallback, and menu button rewiring.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GiftTests : SceneTest
{
	/// <summary>
	/// Sets the cooldown unit and length on the scene object passed in; zero seconds lets the gift
	/// show at once.
	/// </summary>
	static void Cooldown(GameObject slimer, Gift_panel.TimeType type, int time)
	{
		Gift_panel gift = slimer.GetComponent<Gift_panel>();
		gift._timeType = type;
		gift.CollingDownTime = time;
	}

	[Fact]
	public void GiftOffersFirstLockedAndUnlocksForGood()
	{
		PlayerPrefs.SetInt("AlbumUnlock.Glossy", 1);
		PlayerPrefs.SetInt("AlbumUnlock.Heart", 1);
		Start(null, s => Cooldown(s, Gift_panel.TimeType.Type_Second, 0));
		Assert.True(Find("GiftPanel").activeSelf);
		// With Glossy and Heart unlocked, the gift offers the still-locked Fluffy, color 1 and
		// Star.
		Assert.Equal("Fluffy", Find("Goods0").GetComponent<Image>().sprite.name);
		Assert.Equal(CreateData.Instance.protoColors[1].color, Find("Color").GetComponent<Image>().color);
		Assert.Equal("Star", Find("Reward2").GetComponent<Image>().sprite.name);

		Find("GetButton").GetComponent<Button>().onClick.Invoke();
		Assert.False(Find("GiftPanel").activeSelf);
		Restart();
		Assert.False(CreateData.Instance.protos[1].IsLocked);
		Assert.False(CreateData.Instance.protoColors[1].IsLocked);
		Assert.False(CreateData.Instance.decos[1].IsLocked);
		Assert.True(CreateData.Instance.decos[3].IsLocked);
	}

	[Fact]
	public void GiftSlotsHideWhereNothingIsLocked()
	{
		foreach (string name in new[] { "Fluffy", "Glossy", "Crunchy", "Star", "Heart", "Bow" })
			PlayerPrefs.SetInt("AlbumUnlock." + name, 1);
		Start(null, s => Cooldown(s, Gift_panel.TimeType.Type_Second, 0));
		// With every type and decoration unlocked, those slots hide and only Goods1 remains.
		Assert.False(Find("Goods0").activeSelf);
		Assert.True(Find("Goods1").activeSelf);
		Assert.False(Find("Reward2").activeSelf);
		// Declining hides the panel, and with no cooldown it comes back after one frame.
		Find("NoButton").GetComponent<Button>().onClick.Invoke();
		Assert.False(Find("GiftPanel").activeSelf);
		Assert.False(Find("GiftGive").activeSelf);
		Frames(1);
		Assert.True(Find("GiftPanel").activeSelf);
	}

	[Fact]
	public void CooldownKeepsSavedDeadlineAcrossLaunches()
	{
		Start(null, s => Cooldown(s, Gift_panel.TimeType.Type_Day, 1));
		Frames(3);
		Assert.False(Find("GiftPanel").activeSelf);
		// A one-day cooldown reads 23:59:59 right after it starts, and a FreeCD deadline one
		// second in the past makes the panel show after Restart.
		Assert.Equal("23:59:59", Gift_panel.instance.GetCoolingDownTime());
		PlayerPrefs.SetString("FreeCD", System.DateTime.Now.AddSeconds(-1).ToString());
		Restart();
		Assert.True(Find("GiftPanel").activeSelf);
	}

	[Fact]
	public void PurchasePanelShowsCardAndCallsBackOnClose()
	{
		Start();
		int calls = 0;
		PurchasePanel.Instance.Show(CreateData.Instance.decos[2], () => calls++);
		AlbumCard card = Find("Card").GetComponent<AlbumCard>();
		Assert.Equal("Heart", card.label.text);
		Assert.True(card.lockedPanel.activeSelf);
		Run("click CloseButton");
		Assert.False(Find("PurchasePanel").activeSelf);
		Assert.Equal(1, calls);
	}

	[Fact]
	public void LabelsAreLocalizedAndMenuButtonsRewired()
	{
		Start();
		Assert.Equal("Get Now", TextOf("GetNowText"));
		Run("click SlimeSelectionButton");
		Assert.Equal("立即获取", TextOf("GetNowText"));
		Assert.Equal("unknown", LocalizationText.GetLocalizeTextByKey("unknown"));
		Assert.Equal("fallback", LocalizationText.GetLocalizeTextByKey("unknown", "fallback"));

		List<string> clicks = new List<string>();
		MainMenu.Instance.SetButtons("A", () => clicks.Add("a1"), "B", () => clicks.Add("b1"));
		// The second SetButtons replaces the first pair of listeners and labels, so the clicks run
		// only a2 and b2.
		MainMenu.Instance.SetButtons("A2", () => clicks.Add("a2"), "B2", () => clicks.Add("b2"));
		Run("click ButtonA", "click ButtonB");
		Assert.Equal(new[] { "a2", "b2" }, clicks);
		Assert.Equal("A2", Find("ButtonA").GetComponent<Button>().GetComponentInChildren<Text>(true).text);
	}
}
