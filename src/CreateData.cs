using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The elements of the create screen, filled in the scene, and the album unlocks over them.
/// </summary>
public class CreateData : MonoBehaviour
{
	public static CreateData Instance;

	public List<CreateElement> protos = new List<CreateElement>();
	public List<CreateElement> decos = new List<CreateElement>();
	public List<CreateElement> protoColors = new List<CreateElement>();

	void Awake()
	{
		Instance = this;
		protos.ForEach(e => e.Type = CreateElement.ElemType.proto);
		decos.ForEach(e => e.Type = CreateElement.ElemType.child);
		protoColors.ForEach(e => e.Type = CreateElement.ElemType.color);
	}

	IEnumerable<CreateElement> AllElements()
	{
		foreach (CreateElement e in protos)
			yield return e;
		foreach (CreateElement e in decos)
			yield return e;
		foreach (CreateElement e in protoColors)
			yield return e;
	}

	public void ZeroAllCosts()
	{
		foreach (CreateElement e in AllElements())
			e.cost = 0;
	}

	public int GetTotalCost()
	{
		int total = 0;
		foreach (CreateElement e in AllElements())
			total += e.cost;
		return total;
	}

	public bool AnythingLeftInAlbum()
	{
		foreach (CreateElement e in AllElements())
			if (e.name != "None" && e.IsLocked)
				return true;
		return false;
	}

	/// <summary>
	/// Unlocks a random locked album element of the given types for good; null when none is left.
	/// </summary>
	public CreateElement RandomAlbumUnlock(params CreateElement.ElemType[] types)
	{
		List<CreateElement> locked = new List<CreateElement>();
		foreach (CreateElement e in AllElements())
			if (e.name != "None" && e.IsLocked && System.Array.IndexOf(types, e.Type) >= 0)
				locked.Add(e);
		if (locked.Count == 0)
			return null;
		CreateElement elem = locked[Mathf.Min((int)(Random.value * locked.Count), locked.Count - 1)];
		PlayerPrefs.SetInt("AlbumUnlock." + elem.name, 1);
		return elem;
	}
}
