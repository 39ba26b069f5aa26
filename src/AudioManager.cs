/*
 * Keeps a static instance and plays a clip chosen by name on the AudioSource beside it.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;

	public AudioClip[] clips;

	AudioSource source;

	void Awake()
	{
		Instance = this;
		source = GetComponent<AudioSource>();
	}

	public void Play(string name)
	{
		// The first clip with a matching name is played once; an unknown name only logs a warning.
		foreach (AudioClip clip in clips)
		{
			if (clip.name == name)
			{
				source.PlayOneShot(clip);
				return;
			}
		}
		Debug.LogWarning("No sound named " + name);
	}
}
