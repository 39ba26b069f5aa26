using UnityEngine;

/// <summary>
/// Easing curves: the value between from and to at time t of duration.
/// </summary>
public static class Easings
{
	public static float Apply(float from, float to, float t, float duration, EaseFunc func)
	{
		float p = duration <= 0 ? 1 : Mathf.Clamp01(t / duration);
		float k = func == EaseFunc.SineEaseIn
			? 1 - Mathf.Cos(p * Mathf.PI / 2)
			: Mathf.Sin(p * Mathf.PI / 2);
		return from + (to - from) * k;
	}
}
