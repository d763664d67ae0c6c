/*
 * The four sides, numbered 0 to 3 in declared order.
 */
namespace BelmeRix
{
    public enum CNBBorderType
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
