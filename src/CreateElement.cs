using System;
using UnityEngine;

/// <summary>
/// One thing the player can create with: a slime type (proto), a decoration (child) or a colour.
/// </summary>
[Serializable]
public class CreateElement
{
	public enum ElemType { proto, child, color }

	public string name;
	public int cost;
	public Sprite buttonImage;
	public Color color = Color.white;

	[NonSerialized] public ElemType Type;
	[NonSerialized] public bool IsNew;
	[NonSerialized] public CardRowData albumRow;

	/// <summary>
	/// Free elements are never locked; the rest unlock for good through the album or the gift video.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			return cost > 0
				&& PlayerPrefs.GetInt("AlbumUnlock." + name, 0) == 0
				&& PlayerPrefs.GetInt("AdUnlock." + name, 0) == 0;
		}
	}
}
