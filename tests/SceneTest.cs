/*
 * Base class for scene tests. The constructor resets the engine, points
 * Application.persistentDataPath at a fresh temp folder and turns off real time. Start optionally
 * writes a remote config, builds the scene, lets the caller adjust "Slimer", then loads and runs
 * one 1/30 s frame. Restart flushes prefs and resets before starting again. Dispose resets and
 * deletes the folder. Tests run one at a time because they all set static engine and application
 * state.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does: a fresh persistent folder, the scene that example/
/// builds, LoadScene and a frame.
/// </summary>
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// A new GUID per test instance keeps each test's folder separate from every other test's
	/// folder.
	/// </summary>
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "slimetest-" + Guid.NewGuid().ToString("N"));

	protected SceneTest()
	{
		Engine.Reset();
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		Program.RealTime = false;
	}

	protected void Start(string remoteConfig = null, Action<GameObject> beforeLoad = null)
	{
		if (remoteConfig != null)
			File.WriteAllText(Path.Combine(dir, "remote-config.txt"), remoteConfig);
		GameScene.Build();
		beforeLoad?.Invoke(Find("Slimer"));
		Engine.LoadScene();
		Engine.Frame(1f / 30);
	}

	protected void Restart()
	{
		// Prefs are flushed before Reset so the restarted scene can read what this run stored.
		PlayerPrefs.Save();
		Engine.Reset();
		Start();
	}

	protected static string Run(params string[] commands)
	{
		string output = string.Empty;
		foreach (string command in commands)
			output += Program.Run(command);
		return output;
	}

	protected static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Engine.Frame(1f / 30);
	}

	protected static GameObject Find(string name, int n = 1)
	{
		foreach (GameObject root in GameScene.Roots)
			foreach (Transform t in root.transform.GetComponentsInChildren<Transform>(true))
				if (t.name == name && --n == 0)
					return t.gameObject;
		return null;
	}

	protected static string TextOf(string name, int n = 1)
	{
		return Find(name, n).GetComponent<UnityEngine.UI.Text>().text;
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(dir, true);
	}
}
