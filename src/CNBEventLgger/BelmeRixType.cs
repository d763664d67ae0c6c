/*
 * A single member, normal, which is also the type's default.
 */
namespace CNBEventLgger
{
    public enum BelmeRixType
    {
        normal
    }
}
