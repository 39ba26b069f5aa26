/*
 * Stores 1234 credits, then checks the formatted credit text, the default slime name, a visible
 * main UI and a hidden selection panel.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
	[Fact]
	public void PlayScreenShowsStoredCreditsAndDefaultSlime()
	{
		PlayerPrefs.SetInt("credits", 1234);
		Start();
		Frames(1);
		Assert.Equal("1,234", TextOf("CreditText"));
		Assert.Equal("经典史莱姆", TextOf("SlimeName"));
		Assert.True(Find("MainUI").activeInHierarchy);
		Assert.False(Find("SlimeSelectPanel").activeSelf);
	}
}
