/*
 * Holds the slime elements for one gallery row, starting with an empty list.
 */
using System.Collections.Generic;

public class GallerySlimeRowData
{
	public GallerySlimeRowData()
	{
		elements = new List<SlimeUIElement>();
	}

	public List<SlimeUIElement> elements;
}
