using System;
using System.IO;
using UnityEngine;

/// <summary>
/// One slime of the gallery: its name, price, purchase state and what tapping it does.
/// </summary>
public class SlimeUIElement
{
	public static readonly SlimeUIElement EmptyElement = new SlimeUIElement(string.Empty, 0, string.Empty, string.Empty, false);

	public readonly string name;
	public readonly string uuid;
	public readonly bool isUser;
	public readonly bool isLocal;

	readonly int cost;
	readonly string label;
	readonly string parsedName;
	readonly bool awarded;

	public SlimeUIElement(string name, int cost, string label, string prereqs, bool awarded)
	{
		this.name = name;
		this.cost = cost;
		this.label = label;
		this.awarded = awarded;
		byte[] uuidBytes;
		string tag;
		bool useCachedContent;
		bool includeInGameplayAlbumAndStore;
		string cachedTimestamp;
		if (ParseName(name, out uuidBytes, out tag, out useCachedContent, out includeInGameplayAlbumAndStore, out parsedName, out cachedTimestamp))
		{
			uuid = BitConverter.ToString(uuidBytes).Replace("-", string.Empty).ToLowerInvariant();
		}
		else
		{
			uuid = string.Empty;
		}
		isUser = name.StartsWith("__user_");
		isLocal = tag != "gift";
	}

	public string localizedLabel
	{
		get { return label.Length > 0 ? label : parsedName; }
	}

	public Texture2D texture
	{
		get { return SlimeGallery.Instance.GetSlimeImage(name); }
	}

	public int Cost
	{
		get { return cost; }
	}

	public bool IsDeleteable
	{
		get { return isUser && isLocal; }
	}

	public bool IsPurchased
	{
		get { return cost == 0 || awarded || PlayerPrefs.GetInt("SlimePurchased." + name, 0) == 1; }
	}

	/// <summary>
	/// A gift or one of Lu-Lu's quest slimes that the player has not chosen yet.
	/// </summary>
	public bool IsNew
	{
		get { return (!isLocal || name.StartsWith("__quest_")) && PlayerPrefs.GetInt("SlimeChosen." + name, 0) == 0; }
	}

	public void Purchase()
	{
		PlayerPrefs.SetInt("SlimePurchased." + name, 1);
		PlayerPrefs.Save();
	}

	public bool IsAvailable(int credits)
	{
		return credits >= Cost;
	}

	public bool IsBuyLockedVisible()
	{
		return !IsPurchased && !IsAvailable(Economics.Instance.Credits);
	}

	public bool IsBuyAvailableVisible()
	{
		return !IsPurchased && IsAvailable(Economics.Instance.Credits);
	}

	public void OnSelect()
	{
		if (IsPurchased)
		{
			PlayerPrefs.SetInt("SlimeChosen." + name, 1);
			SlimeGallery.Instance.OnBeforeChangeSlime(this);
		}
		else if (IsAvailable(Economics.Instance.Credits))
		{
			SlimeGallery.Instance.OnAvailableSlimeClick(this);
		}
		else
		{
			SlimeGallery.Instance.OnLockedSlimeClick(this);
		}
	}

	public void OnBuyAvailable()
	{
		SlimeGallery.Instance.OnAvailableSlimeClick(this);
	}

	public void OnBuyLocked()
	{
		SlimeGallery.Instance.OnLockedSlimeClick(this);
	}

	/// <summary>
	/// Deletes the slime's file and icon, then rebuilds the lists.
	/// </summary>
	public void OnDelete()
	{
		File.Delete(SlimeStorage.GetPersistentFname(name));
		File.Delete(SlimeStorage.GetPersistentIconFname(name));
		Slimer.AnalyticsEvent("DeleteSlime", new System.Collections.Generic.Dictionary<string, object> { { "slime", name } });
		SlimeGallery.Instance.CreateSlimeList();
		SlimeGallery.Instance.UpdateSlimeUIElements();
	}

	/// <summary>
	/// Names are "kind_slimeName_uuid[:tag]" with a 32-digit hex uuid. Kind "__user" is the
	/// player's own slime (cached, not in album and store), or with tag "gift" a friend's gift (not
	/// cached); kind "__quest" is Lu-Lu's quest slime (cached, in album and store, its tag the
	/// cached timestamp). False when there is no uuid.
	/// </summary>
	public static bool ParseName(string fileName, out byte[] uuid, out string tag, out bool useCachedContent,
		out bool includeInGameplayAlbumAndStore, out string slimeName, out string cachedTimestamp)
	{
		uuid = null;
		tag = string.Empty;
		useCachedContent = false;
		includeInGameplayAlbumAndStore = false;
		slimeName = fileName;
		cachedTimestamp = string.Empty;

		string body = fileName;
		int colon = body.IndexOf(':');
		if (colon >= 0)
		{
			tag = body.Substring(colon + 1);
			body = body.Substring(0, colon);
		}
		int last = body.LastIndexOf('_');
		if (last < 0 || body.Length - last - 1 != 32)
			return false;
		try
		{
			uuid = Convert.FromHexString(body.Substring(last + 1));
		}
		catch (FormatException)
		{
			uuid = null;
			return false;
		}

		string head = body.Substring(0, last);
		slimeName = head;
		if (head.StartsWith("__quest_"))
		{
			slimeName = head.Substring("__quest_".Length);
			useCachedContent = true;
			includeInGameplayAlbumAndStore = true;
			cachedTimestamp = tag;
		}
		else
		{
			if (head.StartsWith("__user_"))
				slimeName = head.Substring("__user_".Length);
			useCachedContent = tag != "gift";
		}
		return true;
	}
}
