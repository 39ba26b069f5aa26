using System;

/// <summary>
/// Measures seconds: Duration since the last read of it, Total since Start.
/// </summary>
public class UnityTimer
{
	readonly DateTime start;
	DateTime last;

	UnityTimer()
	{
		start = last = DateTime.Now;
	}

	public static UnityTimer Start()
	{
		return new UnityTimer();
	}

	public float Duration
	{
		get
		{
			DateTime now = DateTime.Now;
			float seconds = (float)(now - last).TotalSeconds;
			last = now;
			return seconds;
		}
	}

	public float Total
	{
		get { return (float)(DateTime.Now - start).TotalSeconds; }
	}
}
