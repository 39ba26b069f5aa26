/*
 * Stands in for the engine host: builds the scene, loads it, runs one frame, then reads commands
 * from standard input until end of input or "quit". Run parses one command, acts on the scene
 * through button listeners, toggles, frame steps or a tree dump, and always ends with one more
 * frame before returning its text. Lookups go through GameScene.Roots, so they see only the trees
 * Build registered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: builds the scene, runs frames and takes typed commands until "quit".
/// </summary>
public static class Program
{
	/// <summary>
	/// One frame lasts a thirtieth of a second; every frame step in this file passes this value.
	/// </summary>
	const float FRAME = 1f / 30;

	/// <summary>Whether "wait" and "touch" take real time (tests turn it off).</summary>
	public static bool RealTime = true;

	/// <summary>
	/// The scene is built before it is loaded, so every object and field exists before any script
	/// runs; PlayerPrefs are saved on exit.
	/// </summary>
	public static void Main()
	{
		GameScene.Build();
		Engine.LoadScene();
		Engine.Frame(FRAME);
		Console.WriteLine("Commands: click NAME [N], wait SECONDS, touch SECONDS, show NAME [N], notify, quit");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.Write(Run(line));
		PlayerPrefs.Save();
	}

	/// <summary>Runs one typed command, then a frame, and returns what it prints.</summary>
	public static string Run(string line)
	{
		// Empty entries are dropped, so repeated spaces between words do no harm.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return string.Empty;
		string output = string.Empty;
		switch (words[0])
		{
			case "click":
				// The optional N picks the Nth match by name and defaults to 1.
				output = words.Length > 1 ? Click(words[1], Nth(words, 2)) : "usage: click NAME [N]\n";
				break;
			case "wait":
				Frames(Seconds(words));
				break;
			case "touch":
				// Holds the finger down over the whole span, then releases it before Run's
				// trailing frame.
				Input.fingerDown = true;
				Frames(Seconds(words));
				Input.fingerDown = false;
				break;
			case "show":
				GameObject target = words.Length > 1 ? Find(words[1], Nth(words, 2), false) : null;
				output = target == null ? "no such object\n" : Describe(target.transform, 0);
				break;
			case "notify":
				GachaManager.Instance.FromNotification();
				break;
			default:
				return "unknown command: " + words[0] + "\n";
		}
		Engine.Frame(FRAME);
		return output;
	}

	static int Nth(string[] words, int index)
	{
		int n;
		// A missing or unparsable index gives 1, the first match.
		return words.Length > index && int.TryParse(words[index], out n) ? n : 1;
	}

	static float Seconds(string[] words)
	{
		float s;
		// Seconds are parsed in the invariant culture and default to 1 when missing or unparsable.
		return words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s) ? s : 1;
	}

	static void Frames(float seconds)
	{
		// The frame count rounds up: "wait 0.05" runs ceil(1.5) = 2 frames. With RealTime on, each
		// frame also sleeps (int)33.3 = 33 ms.
		for (int i = 0; i < Mathf.CeilToInt(seconds / FRAME); i++)
		{
			Engine.Frame(FRAME);
			if (RealTime)
				Thread.Sleep((int)(FRAME * 1000));
		}
	}

	static string Click(string name, int n)
	{
		// Only objects active in the hierarchy count, so hidden panels and the prototypes can't be
		// clicked.
		GameObject target = Find(name, n, true);
		if (target == null)
			return "no shown object " + name + "\n";
		Button button = target.GetComponent<Button>();
		Toggle toggle = target.GetComponent<Toggle>();
		// A button is preferred when interactable; a disabled button with no toggle falls through
		// to the "can't be clicked" message.
		if (button != null && button.interactable)
			button.onClick.Invoke();
		else if (toggle != null)
		{
			// The bar's toggles form a group: the others go off first.
			foreach (Toggle other in target.transform.parent.GetComponentsInChildren<Toggle>(true))
				if (other != toggle)
					other.isOn = false;
			// The clicked toggle is set on last, after its siblings, inactive ones included, have
			// been turned off.
			toggle.isOn = true;
		}
		else
			return name + " can't be clicked\n";
		return string.Empty;
	}

	static GameObject Find(string name, int n, bool shownOnly)
	{
		IEnumerable<Transform> all = GameScene.Roots.SelectMany(r => r.transform.GetComponentsInChildren<Transform>(true));
		// Matches are taken in Roots order, then each root's own descendant order; a count of 0 or
		// less skips nothing and so gives the first match.
		return all.Where(t => t.name == name && (!shownOnly || t.gameObject.activeInHierarchy))
			.Select(t => t.gameObject).Skip(n - 1).FirstOrDefault();
	}

	static string Describe(Transform t, int depth)
	{
		StringBuilder sb = new StringBuilder();
		// Each depth level indents by two spaces. "shown" reflects the object's own active flag,
		// so a child under a hidden parent can still print "shown".
		sb.Append(new string(' ', depth * 2)).Append(t.name).Append(t.gameObject.activeSelf ? " shown" : " hidden");
		CanvasGroup group = t.GetComponent<CanvasGroup>();
		if (group != null && group.alpha == 0)
			sb.Append(" faded");
		Text text = t.GetComponent<Text>();
		if (text != null)
			sb.Append(" \"").Append(text.text).Append('"');
		Slider slider = t.GetComponent<Slider>();
		if (slider != null)
			sb.Append(" value=").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
		Image image = t.GetComponent<Image>();
		if (image != null && image.sprite != null)
			sb.Append(" sprite=").Append(image.sprite.name);
		// Only non-white colours are printed, such as the translucent black of GachaOnboardHide.
		if (image != null && image.color.ToHexString() != "FFFFFFFF")
			sb.Append(" color=").Append(image.color.ToHexString());
		RawImage raw = t.GetComponent<RawImage>();
		if (raw != null && raw.texture != null)
			sb.Append(" texture=").Append(raw.texture.name ?? raw.texture.width + "x" + raw.texture.height);
		Animator animator = t.GetComponent<Animator>();
		if (animator != null && animator.parameters.Count > 0)
			sb.Append(" [").Append(string.Join(", ", animator.parameters.Select(p => p.Key + "=" + p.Value))).Append(']');
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++)
			sb.Append(Describe(t.GetChild(i), depth + 1));
		return sb.ToString();
	}
}
