using UnityEngine;

/// <summary>
/// One album row of the album list: shows a CardRowData on its three cards.
/// </summary>
public class CardRow : MonoBehaviour, IScrollItem
{
	public AlbumCard[] cards;

	public void SetData(object data)
	{
		CardRowData row = data as CardRowData;
		for (int i = 0; i < cards.Length; ++i)
		{
			// Slots beyond the row's cards are hidden, so the last row may hold fewer.
			bool used = i < row.cards.Count;
			cards[i].gameObject.SetActive(used);
			if (used)
				cards[i].Set(row.cards[i]);
		}
	}
}
