/*
 * Shows a card for one element in a panel that hides itself on Awake, then runs Show's callback
 * when Close hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PurchasePanel : MonoBehaviour 
{
	public static PurchasePanel Instance;
	public AlbumCard Card;
	Action callBack;

	void Awake()
	{
		Instance = this;
		Card = GameUtils.DeepChild<AlbumCard>(gameObject, "Card");
		Card.DisableZoom();
		gameObject.SetActive(false);
	}

	public void Show(CreateElement element, Action callBack = null)
	{
		gameObject.SetActive(true);
		Card.Set (element);
		this.callBack = callBack;
	}

	public void Close()
	{
		gameObject.SetActive(false);
		if (callBack != null)
			callBack ();
	}
}
