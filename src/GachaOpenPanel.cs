using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//! Handles opening the Gacha envelope
public class GachaOpenPanel : MonoBehaviour
{
	protected static GachaOpenPanel instance;

	protected GameObject OpenButton;
	protected GameObject ClaimButton;
	protected Animator Chest;
	protected Animator CardTransform;
	protected AlbumCard PrizeCard1;
	protected AlbumCard PrizeCard2;
	protected string source = string.Empty;

	public static GachaOpenPanel Instance { get { return instance; } }
	public void Awake()
	{
		instance = this;
		OpenButton = GameUtils.DeepChild(gameObject, "OpenButton");
		ClaimButton = GameUtils.DeepChild(gameObject, "ClaimButton");
		Chest = GameUtils.DeepChild<Animator>(gameObject, "Chest");
		CardTransform = GameUtils.DeepChild<Animator>(gameObject, "CardTransform");
		PrizeCard1 = GameUtils.DeepChild<AlbumCard>(gameObject, "PrizeCard1");
		PrizeCard2 = GameUtils.DeepChild<AlbumCard>(gameObject, "PrizeCard2");

		PrizeCard1.DisableZoom();
		PrizeCard2.DisableZoom();
	}

	public void Show(string source = "")
	{
		this.source = source;
		gameObject.SetActive(true);
		OpenButton.SetActive(true);
		ClaimButton.SetActive(false);
	}

	public void Open()
	{
		// The album state is captured before opening, so the event fires only on the opening that
		// empties it.
		bool hadAnyAlbumUnlocks = CreateData.Instance.AnythingLeftInAlbum();

		// Show the decorations in a "random" order in the gacha
		if (UnityEngine.Random.value < 0.5f)
		{
			GachaManager.Instance.GachaOpened(PrizeCard1, PrizeCard2, source);

		}
		else
		{
			GachaManager.Instance.GachaOpened(PrizeCard2, PrizeCard1, source);
		}

		// openedGachas has already been incremented inside GachaOpened, so this is true on the
		// very first opening.
		if (GachaManager.Instance.openedGachas == 1)
		{
			Slimer.Instance.OnBoardComplete();
		}

		if (hadAnyAlbumUnlocks && !CreateData.Instance.AnythingLeftInAlbum())
		{
			Slimer.AnalyticsEvent("UnlockedAlbum", new Dictionary<string, object>());
		}

		Chest.SetTrigger("ChestOpen");
		CardTransform.SetTrigger("CardReveal");
		OpenButton.SetActive(false);
		ClaimButton.SetActive(true);
	}

	public void Claim()
	{
		gameObject.SetActive(false);
		CreateElement elem = null;
		if (PrizeCard1.Element != null)
		{
			PrizeCard1.Element.IsNew = true;
			elem = PrizeCard1.Element;
		}
		if (PrizeCard2.Element != null)
		{
			PrizeCard2.Element.IsNew = true;
			// If we got a second item, override to the slimee or accessory
			// If we got more than one slimee or accessory, it is not going to 
			// be easy to tell at a glance at the new icons
			if (elem == null ||
				 PrizeCard2.Element.Type == CreateElement.ElemType.proto ||
				 PrizeCard2.Element.Type == CreateElement.ElemType.child)
			{
				elem = PrizeCard2.Element;
			}
		}

		// The sum of both card values is used for the coin fly-in only, since the credits were
		// already added when the envelope was opened.
		int prizeCoins = PrizeCard1.Coins + PrizeCard2.Coins;
		if (prizeCoins > 0)
		{
			CoinCollector.Instance.Fly(ClaimButton, prizeCoins);
		}

		GachaInfoPanel.Instance.Show();
		SlimeGallery.Instance.UpdateSlimeUIElements();
		SlimeGallery.Instance.ScrollToAlbumCard(elem);
	}
}
