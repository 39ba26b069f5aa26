/*
 * Checks the credit and energy economy through a running scene: finger touches pay credits only on
 * the play screen, remote config values reach Economics, energy is spent, refunded and refilled
 * over time, awards change the balance without touching the counter, and a coin flight updates the
 * counter when it ends. Each test starts the scene, sometimes with remote config lines, drives it
 * with scripted commands or direct Economics calls, and then reads UI text, Animator parameters
 * and PlayerPrefs. Restart checks what survives a relaunch.
 */
using System;
using UnityEngine;
using Xunit;

public class EconomyTests : SceneTest
{
	[Fact]
	public void HeldFingerAndLiftPayCreditsOnlyOnPlayScreen()
	{
		Start();
		Run("touch 11");
		Assert.Equal(425, Economics.Instance.Credits);
		Assert.Equal("425", TextOf("CreditText"));
		Animator anim = Find("InfoPanel").GetComponent<Animator>();
		// The Animator stub counts SetTrigger calls, so 3 means Pop fired three times.
		Assert.Equal(3, anim.parameters["Pop"]);
		Assert.Equal(false, anim.parameters["IsActive"]);

		Run("click SlimeSelectionButton", "touch 6");
		Assert.Equal(425, Economics.Instance.Credits);
		Restart();
		Assert.Equal("425", TextOf("CreditText"));
	}

	[Fact]
	public void RemoteConfigReachesEconomics()
	{
		Start("CreditsMovement=50\nCreditsFingerUp=7\nGachaPrice=2000\nStoreIsActive=1\n");
		Assert.Equal(2000, Economics.Instance.GachaPrice);
		Assert.True(Economics.Instance.StoreIsActive);
		Run("touch 6");
		// From the 400 credits a fresh start shows, 457 is the configured 50 and 7 added once
		// each.
		Assert.Equal(457, Economics.Instance.Credits);
	}

	[Fact]
	public void EnergyIsSpentRefundedAndTimed()
	{
		Start("EnergyActive=1\n");
		Assert.True(Find("Energy").activeSelf);
		Assert.Equal("100", TextOf("EnergyText"));
		Assert.False(Find("EnergyTimerPanel").activeSelf);

		Assert.True(Economics.Instance.EnergyBuyQuest());
		Assert.Equal(90, Economics.Instance.Energy);
		PlayerPrefs.SetInt("CurrentLevelIndex", 10);
		// At level index 10 each quest costs 20: four buys take 90 down to 10, and the fifth fails
		// because 10 is below 20.
		for (int i = 0; i < 4; i++)
			Assert.True(Economics.Instance.EnergyBuyQuest());
		Assert.False(Economics.Instance.EnergyBuyQuest());
		Assert.Equal(10, Economics.Instance.Energy);
		Economics.Instance.EnergyAward();
		Assert.Equal(30, Economics.Instance.Energy);
		Frames(1);
		Assert.True(Find("EnergyTimerPanel").activeSelf);
		Assert.Matches(@"^1[45]:\d\d$", TextOf("EnergyTimer"));
		Assert.InRange(Economics.Instance.TimeToFullEnergy().TotalMinutes, 59, 60);
	}

	[Fact]
	public void EnergyRefillsFromStoredStamp()
	{
		PlayerPrefs.SetInt("energy", 50);
		GameUtils.SetPrefsDate("energyLastRefill", DateTime.UtcNow.AddMinutes(-31));
		Start("EnergyActive=1\n");
		Assert.Equal(90, Economics.Instance.Energy);
		Assert.Matches(@"^14:0\d$", TextOf("EnergyTimer"));
	}

	[Fact]
	public void WithoutEnergyFlagQuestsAreFree()
	{
		Start();
		Assert.Equal(0, Economics.Instance.GetQuestEnergyCost());
		Assert.True(Economics.Instance.EnergyBuyQuest());
		Assert.False(Find("Energy").activeSelf);
	}

	[Fact]
	public void AwardsAddSilentlyAndBalanceRules()
	{
		Start();
		Economics.Instance.QuestCreditAward();
		Economics.Instance.GuessCreditAward();
		Economics.Instance.CreateCreditAward();
		// The three awards add 1750 silently, so the balance reads 2150 while the counter still
		// shows the starting 400.
		Assert.Equal(2150, Economics.Instance.Credits);
		Assert.Equal("400", TextOf("CreditText"));
		Assert.Equal(2150, PlayerPrefs.GetInt("credits"));

		Economics.Instance.AddCredits(-3000);
		Assert.Equal("-850", TextOf("CreditText"));
		Assert.Equal(1, Slimer.GetEventCount("Error"));

		Economics.Instance.AddCredits(10000851, "test", false);
		Economics.Instance.RewardCredits();
		Assert.Equal(0, Economics.Instance.Credits);
	}

	[Fact]
	public void CoinFlightEndsWithBalanceOnCounter()
	{
		Start();
		Economics.Instance.GiftReceiveCreditAward();
		CoinCollector.Instance.Fly(Find("SlimeSelectionButton"), 500);
		Frames(2);
		Assert.True(Find("Coin").activeSelf);
		Assert.Equal("400", TextOf("CreditText"));
		Frames(30);
		Assert.False(Find("Coin").activeSelf);
		Assert.Equal("900", TextOf("CreditText"));
	}
}
