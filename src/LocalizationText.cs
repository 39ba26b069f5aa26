/*
 * Builds a key-to-text table on the first lookup, then answers each lookup from it. An unknown or
 * null key gives the fallback, or the key itself when there is no fallback.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Localized texts from StreamingAssets/Localization.txt, one "key=text" a line.
/// </summary>
public static class LocalizationText
{
	static Dictionary<string, string> texts;

	public static string GetLocalizeTextByKey(string key, string fallback = null)
	{
		if (texts == null)
		{
			texts = new Dictionary<string, string>();
			WWW w = GameUtils.ReadFromFile(Path.Combine(Application.streamingAssetsPath, "Localization.txt"));
			foreach (string line in w.text.Split('\n'))
			{
				int i = line.IndexOf('=');
				// Lines without '=' or starting with it are skipped, a repeated key keeps its last
				// text, and Trim drops the '\r' of Windows line ends.
				if (i > 0)
					texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
			}
		}
		string text;
		if (key != null && texts.TryGetValue(key, out text))
			return text;
		return fallback ?? key;
	}
}
