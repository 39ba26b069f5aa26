/*
 * Shows a "+amount" label that moves from a start point to the credit counter over 0.6 seconds,
 * then hides it and has Economics add zero credits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flies won coins to the credit counter, which then shows the balance.
/// </summary>
public class CoinCollector : MonoBehaviour
{
	public static CoinCollector Instance;

	const float FLY_SECONDS = 0.6f;

	GameObject Coin;
	Transform CreditText;

	void Awake()
	{
		Instance = this;
		Coin = GameUtils.DeepChild(gameObject, "Coin");
		Coin.SetActive(false);
		CreditText = GameUtils.FindInCanvas("CreditText");
	}

	public void Fly(GameObject from, int amount)
	{
		StartCoroutine(FlyCR(from.transform.position, amount));
	}

	IEnumerator FlyCR(Vector3 from, int amount)
	{
		Coin.GetComponent<Text>().text = "+" + Economics.FormatCredit(amount);
		Coin.SetActive(true);
		// Time advances by each frame's delta, so at 30 frames a second the flight takes about 18
		// frames.
		for (float t = 0; t < FLY_SECONDS; t += Time.deltaTime)
		{
			Coin.transform.position = Vector3.Lerp(from, CreditText.position, t / FLY_SECONDS);
			yield return null;
		}
		// The loop stops with a fraction below 1, so the coin is snapped exactly onto the counter.
		Coin.transform.position = CreditText.position;
		Coin.SetActive(false);
		Economics.Instance.AddCredits(0);
	}
}
