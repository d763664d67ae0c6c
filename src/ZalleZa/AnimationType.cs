/*
 * Two values, coin and diamond, numbered 0 and 1.
 */
namespace ZalleZa
{
    public enum AnimationType
    {
        coin,
        diamond
    }
}
