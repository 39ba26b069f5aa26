/*
 * Exercises helper extensions: colour-to-hex, position setters that keep other axes, string
 * checks, joins and integer splitting, credit formatting, lookup of children by name, image alpha,
 * prefs date round-trips and screen-height scaling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UtilityTests : SceneTest
{
	[Fact]
	public void ColoursToHex()
	{
		Assert.Equal("FF0000FF", new Color32(255, 0, 0, 255).ToHexString());
		// A 0.5 component becomes 80, because 0.5 × 255 rounds to 128.
		Assert.Equal("FF800000", new Color(1, 0.5f, 0, 0).ToHexString());
		// Out-of-range components are clamped (-1 gives 00, 2 gives FF), and the three-argument
		// Color has alpha 1.
		Assert.Equal("00FF00FF", new Color(-1, 2, 0).ToHexString());
	}

	[Fact]
	public void PositionsKeepTheOtherAxes()
	{
		GameObject parent = new GameObject("P");
		parent.transform.localPosition = new Vector3(10, 10, 10);
		GameObject child = new GameObject("C");
		child.transform.SetParent(parent.transform);
		child.transform.localPosition = new Vector3(1, 1, 1);
		// World x,y of (15,20) minus the parent's (10,10) gives local (5,10); the local z of 1 is
		// kept and 99 is ignored.
		child.transform.SetPosXY(new Vector3(15, 20, 99));
		Assert.Equal(new Vector3(5, 10, 1).ToString(), child.transform.localPosition.ToString());
		child.transform.SetPosZ(12);
		Assert.Equal(new Vector3(15, 20, 12).ToString(), child.transform.position.ToString());
		child.transform.SetLocalPosXY(new Vector3(0, 0, 50));
		child.transform.SetLocalPosZ(-1);
		Assert.Equal(new Vector3(0, 0, -1).ToString(), child.transform.localPosition.ToString());
	}

	[Fact]
	public void StringHelpers()
	{
		Assert.True("abc123".IsAlphaNum());
		Assert.True("史莱姆1".IsAlphaNum());
		Assert.False("a b".IsAlphaNum());
		Assert.False("".IsAlphaNum());
		Assert.False(((string)null).IsAlphaNum());
		Assert.Equal("1, 2, 3", ", ".Join(new[] { 1, 2, 3 }));
		Assert.Equal("", "-".Join(new string[0]));
		Assert.Throws<ArgumentNullException>(() => "-".Join<int>(null));
		// Empty and non-numeric pieces are dropped, not turned into zero.
		Assert.Equal(new List<int> { 1, 3 }, "1,,x,3".SplitToInts());
		Assert.Equal(new List<int> { 4, -5 }, "4;-5".SplitToInts(';'));
		Assert.Empty("".SplitToInts());
		Assert.Equal("12,345", Economics.FormatCredit(12345));
		Assert.Equal("-1,500", Economics.FormatCredit(-1500));
		Assert.Equal("0", Economics.FormatCredit(0));
	}

	[Fact]
	public void ImagesAndChildrenByName()
	{
		GameObject root = new GameObject("X");
		GameObject a = new GameObject("A");
		a.transform.SetParent(root.transform);
		GameObject deep = new GameObject("X");
		deep.transform.SetParent(a.transform);
		deep.SetActive(false);
		GameObject shallow = new GameObject("X");
		shallow.transform.SetParent(root.transform);
		// The root itself counts, so the total is 3; passing false drops the inactive deep child
		// and leaves root and shallow.
		Assert.Equal(3, root.transform.FindChildrenWithName("X").Length);
		Assert.Equal(2, root.transform.FindChildrenWithName("X", false).Length);
		// The root is named X but is not returned; the direct child "shallow" is.
		Assert.Same(shallow.transform, GameUtils.DeepChild(root.transform, "X"));
		// The search below "a" finds the inactive "deep" object.
		Assert.Same(deep, GameUtils.DeepChild(a, "X"));
		Assert.Null(GameUtils.DeepChild<Image>(root, "A"));
		Assert.Null(GameUtils.DeepChild(root, "Missing"));

		Image image = a.AddComponent<Image>();
		image.color = new Color(0.2f, 0.4f, 0.6f, 1);
		image.SetAlpha(0.25f);
		// SetAlpha leaves RGB unchanged, so 0.2, 0.4 and 0.6 stay 33, 66 and 99.
		Assert.Equal("336699", image.color.ToHexString().Substring(0, 6));
		Assert.Equal(0.25f, image.color.a);
	}

	[Fact]
	public void DatesRoundTripAndScreenScaling()
	{
		DateTime local = new DateTime(2026, 12, 13, 10, 20, 30, 456, DateTimeKind.Local).AddTicks(7);
		GameUtils.SetPrefsDate("d", local);
		// The round trip keeps sub-millisecond ticks and DateTimeKind.Local.
		Assert.Equal(local, GameUtils.GetPrefsDate("d", DateTime.MinValue));
		Assert.Equal(DateTimeKind.Local, GameUtils.GetPrefsDate("d", DateTime.MinValue).Kind);
		Assert.Equal(DateTime.MinValue, GameUtils.GetPrefsDate("absent", DateTime.MinValue));

		// At the default height of 1280, GetY returns its second argument.
		Assert.Equal(300f, SizeUtility.GetY(100, 300));
		try
		{
			Screen.height = 640;
			Assert.Equal(100 + SizeUtility.RATIO * 100, SizeUtility.GetY(100, 300), 3);
			Screen.height = 1279;
			Assert.Equal(100 + SizeUtility.RATIO * 1279 * 200 / 1280, SizeUtility.GetY(100, 300), 3);
		}
		finally
		{
			// Restores the default height so later tests see 1280.
			Screen.height = 1280;
		}
	}
}
