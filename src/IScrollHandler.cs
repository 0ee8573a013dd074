/// <summary>
/// A component on a Scroller element that disposes of its element itself: when the Scroller
/// clears the element, it calls Discard instead of destroying it.
/// </summary>
public interface IScrollHandler
{
	void Discard();
}
