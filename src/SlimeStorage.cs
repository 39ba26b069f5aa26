/*
 * Builds slime file paths: each slime's .slm file and .png icon in the persistent data folder, and
 * its bundled icon under StreamingAssets/Icons. Names starting with '_' count as internal.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Where slime files and icons are kept.
/// </summary>
public static class SlimeStorage
{
	public static string GetPersistentFilePath()
	{
		return Application.persistentDataPath;
	}

	public static string GetPersistentFname(string name)
	{
		return Path.Combine(GetPersistentFilePath(), name + ".slm");
	}

	public static string GetPersistentIconFname(string name)
	{
		return Path.Combine(GetPersistentFilePath(), name + ".png");
	}

	public static string GetAssetIconFname(string name)
	{
		return Path.Combine(Application.streamingAssetsPath, "Icons", name + ".png");
	}

	public static bool IsSlimeInternal(string name)
	{
		return name.StartsWith("_");
	}
}
