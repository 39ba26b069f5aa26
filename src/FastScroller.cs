using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll list: static items (headers) and dynamic items (copies of scrollItemProto that show
/// data), laid out top to bottom; the content's height is the sum of theirs.
/// </summary>
public class FastScroller : MonoBehaviour
{
	public GameObject scrollItemProto;

	List<GameObject> items;
	List<object> itemData;

	void Awake()
	{
		items = new List<GameObject>();
		itemData = new List<object>();
	}

	public void Clear()
	{
		foreach (GameObject item in items)
		{
			item.transform.SetParent(null);
			GameUtils.SafeDestroy(item);
		}
		items.Clear();
		itemData.Clear();
		Layout();
	}

	public GameObject AddStaticItem(GameObject prefab)
	{
		return Add(prefab, null);
	}

	public void AddDynamicItem(object data)
	{
		GameObject item = Add(scrollItemProto, data);
		item.SetActive(true);
		item.GetComponent<IScrollItem>().SetData(data);
	}

	GameObject Add(GameObject prefab, object data)
	{
		GameObject item = Instantiate(prefab, transform);
		items.Add(item);
		itemData.Add(data);
		Layout();
		return item;
	}

	public void Refresh()
	{
		for (int i = 0; i < items.Count; ++i)
			if (itemData[i] != null)
				items[i].GetComponent<IScrollItem>().SetData(itemData[i]);
	}

	/// <summary>
	/// The anchored position of a dynamic item's data or of a static item's GameObject.
	/// </summary>
	public Vector2 GetItemPosition(object item)
	{
		int index = itemData.IndexOf(item);
		if (index < 0)
			index = items.IndexOf(item as GameObject);
		return items[index].GetComponent<RectTransform>().anchoredPosition;
	}

	void Layout()
	{
		float y = 0;
		foreach (GameObject item in items)
		{
			RectTransform rt = item.GetComponent<RectTransform>();
			rt.anchoredPosition = new Vector2(0, -y);
			y += rt.sizeDelta.y;
		}
		RectTransform content = GetComponent<RectTransform>();
		content.sizeDelta = new Vector2(content.sizeDelta.x, y);
	}
}
