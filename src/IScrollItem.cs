/// <summary>
/// A FastScroller item that shows the data it is given.
/// </summary>
public interface IScrollItem
{
	void SetData(object data);
}
