/// <summary>
/// Picks the Easings.Apply curve: sine ease-in, or sine ease-out.
/// </summary>
public enum EaseFunc
{
	SineEaseIn,
	SineEaseOut
}
