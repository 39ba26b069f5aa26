/*
 * Provides static helpers for finding objects by name anywhere below a parent, storing dates in
 * PlayerPrefs, reading keys only in the editor, and showing or hiding CanvasGroups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Lookups in the scene tree, dates in PlayerPrefs, editor-only keys and small UI helpers.
/// </summary>
public static class GameUtils
{
	public static Transform FindInCanvas(string name)
	{
		// Depends on a scene object named "Canvas" being findable through GameObject.Find.
		return DeepChild(GameObject.Find("Canvas").transform, name);
	}

	public static GameObject DeepChild(GameObject parent, string name)
	{
		Transform child = DeepChild(parent.transform, name);
		return child == null ? null : child.gameObject;
	}

	/// <summary>
	/// Breadth-first over every descendant, inactive ones too; null when none has the name.
	/// </summary>
	public static Transform DeepChild(Transform parent, string name)
	{
		// Each level's children are checked before any deeper level, so the shallowest match wins;
		// the parent itself is never compared.
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue(parent);
		while (queue.Count > 0)
		{
			Transform t = queue.Dequeue();
			for (int i = 0; i < t.childCount; i++)
			{
				Transform child = t.GetChild(i);
				if (child.name == name)
					return child;
				queue.Enqueue(child);
			}
		}
		return null;
	}

	public static T DeepChild<T>(GameObject parent, string name)
	{
		return DeepChild<T>(parent.transform, name);
	}

	public static T DeepChild<T>(Transform parent, string name)
	{
		Transform child = DeepChild(parent, name);
		// Null or default is returned when no descendant has the name; when one does, the result
		// is whatever GetComponent gives for it.
		return child == null ? default(T) : child.GetComponent<T>();
	}

	public static GameObject FindDeepChild(GameObject parent, string name)
	{
		return DeepChild(parent, name);
	}

	public static DateTime GetPrefsDate(string key, DateTime defaultValue)
	{
		long binary;
		// The date is stored as DateTime.ToBinary text; a missing or unparsable value returns the
		// default.
		if (long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out binary))
			return DateTime.FromBinary(binary);
		return defaultValue;
	}

	public static void SetPrefsDate(string key, DateTime date)
	{
		PlayerPrefs.SetString(key, date.ToBinary().ToString(CultureInfo.InvariantCulture));
	}

	public static bool isEditorKeyDown(KeyCode key)
	{
		return Application.isEditor && Input.GetKeyDown(key);
	}

	public static bool isEditorLeftControl
	{
		get { return Application.isEditor && Input.GetKey(KeyCode.LeftControl); }
	}

	public static void Enable(CanvasGroup group, bool enable)
	{
		// Alpha 0 also disables interaction and raycasts, and Program.Describe prints such a group
		// as "faded".
		group.alpha = enable ? 1 : 0;
		group.interactable = enable;
		group.blocksRaycasts = enable;
	}

	public static void SafeDestroy(GameObject go)
	{
		if (go != null)
			UnityEngine.Object.Destroy(go);
	}

	public static WWW ReadFromFile(string path)
	{
		return new WWW("file://" + path);
	}
}
