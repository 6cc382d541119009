/*
 * Names the two layout directions, vertical and horizontal.
 */
namespace GinRummy.View.UI
{
    public enum Orientation
    {
        Vertical = 0,
		Horizontal = 1
    }
}
