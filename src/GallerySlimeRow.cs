/*
 * Shows one row of the gallery's scroll list with two GallerySlimeItem cells. Through IScrollItem,
 * SetData receives a GallerySlimeRowData, builds the cells on first use, and fills or hides each
 * cell.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GallerySlimeRow : MonoBehaviour, IScrollItem
{
	public GameObject GallerySlimeItem;

	public void Init()
	{
		gameObject.SetActive(true);
		buttons = new List<GallerySlimeItem>();
		// Each row holds two cells; row elements past the second are never shown.
		for (int i = 0; i < 2; ++i)
		{
			var b = GameObject.Instantiate(GallerySlimeItem, transform);
			buttons.Add(b.GetComponent<GallerySlimeItem>());
			b.SetActive(true);
		}
	}

	public void Hide()
	{
		GameUtils.Enable(GetComponent<CanvasGroup>(), false);
	}
    
	public void SetData (object data)
	{
		// Any other data type gives null here, and the later access to its elements then throws.
		GallerySlimeRowData rowData = data as GallerySlimeRowData;
		if (buttons == null)
			Init();

		GameUtils.Enable(GetComponent<CanvasGroup>(), true);
		for (int i = 0; i < buttons.Count; ++i)
		{
			// A cell is hidden when the row is short or holds EmptyElement. Example: a one-element
			// row hides the second cell.
			if (rowData.elements.Count <= i || rowData.elements[i].Equals(SlimeUIElement.EmptyElement) == true)
			{
				buttons[i].Hide();
			}
			else
			{
				buttons[i].CopyParams(rowData.elements[i]);
			}
		}
	}

	private List<GallerySlimeItem> buttons;
}
