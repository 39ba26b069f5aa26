using UnityEngine;

/// <summary>
/// Tracks the player's quest progress.
/// </summary>
public class QuestManager : MonoBehaviour
{
	public static QuestManager Instance;

	public int CurrentLevelIndex
	{
		get { return PlayerPrefs.GetInt("CurrentLevelIndex", 0); }
	}

	void Awake()
	{
		Instance = this;
	}
}
