/*
 * Fills one card from either a create element or a coin amount; the two setters are exclusive,
 * since SetCoins clears Element and Set zeroes Coins.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card that shows an album element or a coin amount.
/// </summary>
public class AlbumCard : MonoBehaviour
{
	public Image icon;
	public Text label;
	public GameObject lockedPanel;
	public GameObject newBadge;

	public CreateElement Element { get; private set; }
	public int Coins { get; private set; }

	public void Set(CreateElement element)
	{
		Element = element;
		Coins = 0;
		bool isColor = element.Type == CreateElement.ElemType.color;
		// Colour elements show their colour as a tint with no sprite; other elements show their
		// sprite on white.
		icon.sprite = isColor ? null : element.buttonImage;
		icon.color = isColor ? element.color : Color.white;
		// The label is the localized text looked up with the element's name as the key.
		label.text = LocalizationText.GetLocalizeTextByKey(element.name);
		lockedPanel.SetActive(element.IsLocked);
		newBadge.SetActive(element.IsNew);
	}

	public void SetCoins(int coins)
	{
		Element = null;
		Coins = coins;
		icon.sprite = null;
		icon.color = Color.white;
		label.text = Economics.FormatCredit(coins);
		lockedPanel.SetActive(false);
		newBadge.SetActive(false);
	}

	public void DisableZoom()
	{
		GetComponent<Button>().interactable = false;
	}
}
