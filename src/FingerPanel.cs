using System.Collections;
using UnityEngine;

/// <summary>
/// The pointing finger of the tutorials.
/// </summary>
public class FingerPanel : MonoBehaviour
{
	public static FingerPanel Instance;

	GameObject Finger;

	void Awake()
	{
		Instance = this;
		Finger = GameUtils.DeepChild(gameObject, "Finger");
		Finger.SetActive(false);
	}

	/// <summary>
	/// Shows the finger over the target for the given seconds.
	/// </summary>
	public void Point(GameObject target, float seconds)
	{
		StartCoroutine(PointCR(target, seconds));
	}

	IEnumerator PointCR(GameObject target, float seconds)
	{
		Finger.transform.position = target.transform.position;
		Finger.SetActive(true);
		yield return new WaitForSeconds(seconds);
		Finger.SetActive(false);
	}
}
