/*
 * Five values: four edges, Left to Bottom, then Middle.
 */
namespace ValtaNo
{
    public enum DALTALINAnimType
    {
        Left,
        Right,
        Top,
        Bottom,
        Middle
    }
}
