using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest levels, filled in the scene.
/// </summary>
public class QuestData : MonoBehaviour
{
	public static QuestData Instance;

	public List<string> levels = new List<string>();

	void Awake()
	{
		Instance = this;
	}
}
