/*
 * Five object kinds; a field of this type defaults to Brick.
 */
namespace BelmeRix
{
    public enum BelmeRixObjectType
    {
        Brick,
        Bullet,
        Border,
        GunCarriage,
        Collection
    }
}
